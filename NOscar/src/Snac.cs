using System;
using System.IO;

namespace Cynovo.NOscar {
	/// <summary>
	/// Represents a SNAC: the 10-byte header (family, type, flags, request id) and its body.
	/// </summary>
	public class Snac : IByteConvertible {
		/// <summary>
		/// This counter is shared by every SNAC built for sending, and Interlocked.Increment keeps
		/// ids unique across threads. The first id is 1. Past int.MaxValue the counter turns
		/// negative, which the uint cast maps to values above 0x7FFFFFFF.
		/// </summary>
		static int lastRequestID;

		private ushort family;
		private ushort type;
		private ushort flags;
		private uint requestID;

		/// <summary>
		/// Creates a new SNAC which takes the next request id.
		/// </summary>
		public Snac (ushort family, ushort type)
			{
			this.family = family;
			this.type = type;
			requestID = (uint) System.Threading.Interlocked.Increment (ref lastRequestID);
			}

		/// <summary>
		/// Reads the SNAC header from data.
		/// </summary>
		public Snac (byte[] data, int index, int count)
			{
			// The header holds family, type and flags of 2 bytes each and a 4-byte request id, all
			// big-endian. Fewer than 10 bytes throws.
			if (count < 10) throw new ArgumentOutOfRangeException ("count");
			family = NetworkBitConverter.ToUInt16 (data, index);
			type = NetworkBitConverter.ToUInt16 (data, index + 2);
			flags = NetworkBitConverter.ToUInt16 (data, index + 4);
			requestID = NetworkBitConverter.ToUInt32 (data, index + 6);
			}

		/// <summary>
		/// This counts only the header; subclasses add their body.
		/// </summary>
		public virtual int GetByteLength () { return 10; }

		public virtual void WriteBytes (Stream stream)
			{
			stream.Write (NetworkBitConverter.GetBytes (family), 0, 2);
			stream.Write (NetworkBitConverter.GetBytes (type), 0, 2);
			stream.Write (NetworkBitConverter.GetBytes (flags), 0, 2);
			stream.Write (NetworkBitConverter.GetBytes (requestID), 0, 4);
			}

		public ushort Family {
			get { return family; }
			}

		public ushort Type {
			get { return type; }
			}

		public uint RequestID {
			get { return requestID; }
			set { requestID = value; }
			}

		/// <summary>
		/// The server sets this flag on every reply but the last.
		/// </summary>
		public bool MoreFollowing {
			get { return (flags & 0x0001) != 0; }
			// Only bit 0 changes, and the other flag bits are kept.
			set { flags = (ushort) (value ? flags | 0x0001 : flags & ~0x0001); }
			}

		public override string ToString ()
			{
			return string.Format ("[{0} RequestID = {1:x}]", GetType ().Name, requestID);
			}
		}

	/// <summary>
	/// A SNAC whose body is a TLV chain.
	/// </summary>
	public class TlvBasedSnac : Snac {
		private TlvChain chain;

		public TlvBasedSnac (ushort family, ushort type) : base (family, type)
			{ chain = new TlvChain (); }

		public TlvBasedSnac (byte[] data, int index, int count) : base (data, index, count)
			{ chain = new TlvChain (data, index + 10, count - 10); }

		public TlvChain Chain {
			get { return chain; }
			}

		public override int GetByteLength () { return base.GetByteLength () + chain.GetByteLength (); }

		public override void WriteBytes (Stream stream)
			{
			base.WriteBytes (stream);
			chain.WriteBytes (stream);
			}
		}

	/// <summary>
	/// Any SNAC that the factory does not know; it keeps its bytes.
	/// </summary>
	public sealed class DataSnac : Snac {
		private byte[] body;

		public DataSnac (byte[] data, int index, int count) : base (data, index, count)
			{
			// The body is everything after the header, copied so later changes to data do not
			// reach it.
			body = new byte [count - 10];
			Array.Copy (data, index + 10, body, 0, body.Length);
			}

		public override int GetByteLength () { return base.GetByteLength () + body.Length; }

		public override void WriteBytes (Stream stream)
			{
			base.WriteBytes (stream);
			stream.Write (body, 0, body.Length);
			}

		public override string ToString ()
			{
			return string.Format ("[DataSnac Family = {0:x} Type = {1:x} RequestID = {2:x}]", Family, Type, RequestID);
			}
		}
}
