using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Notifed typing state within a chat session.
	/// </summary>
	public sealed class SendTypingStateSnac : Snac
	{
		/// <summary>
		/// SNAC family constant for SendTypingStateSnac.
		/// </summary>
		public static ushort SnacFamily = 0x04;

		/// <summary>
		/// SNAC type constant for SendTypingStateSnac.
		/// </summary>
		public static ushort SnacType = 0x14;
		
		private byte[] nulls;
		private ushort code;
		private string screenname;
		private ushort state;

		/// <summary>
		/// Initializes a new SendTypingStateSnac object.
		/// </summary>
		public SendTypingStateSnac(string screenname, ushort state) : base(SnacFamily, SnacType)
		{
			// The defaults are eight zero bytes and code 1. Only the screenname and state come
			// from the caller.
			Nulls = new byte[8];
			Code = 0x1;
			Screenname = screenname;
			State = state;
		}

		/// <summary>
		/// Create the SendTypingStateSnac object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public SendTypingStateSnac(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the SendTypingStateSnac object from binary data in the specified byte array.
		/// </summary>
		public SendTypingStateSnac(byte[] data, int index, int count) : base(data, index, count)
		{
			// The payload starts right after the SNAC header that the base constructor has parsed.
			int offset = index + base.GetByteLength();
			
			nulls = new byte[8];
			for (int i = 0; i < nulls.Length; ++i)
				nulls[i] = data[offset++];
			// Unlike the ICQ info types, the multi-byte values here are big-endian (network
			// order).
			code = NetworkBitConverter.ToUInt16(data, offset);
			offset += 2;
			// A single length byte comes before the screenname text, and that many bytes are
			// decoded after it.
			screenname = Tlv.Encoding.GetString(data, offset + 1, data[offset]);
			offset += 1 + data[offset];
			state = NetworkBitConverter.ToUInt16(data, offset);
			offset += 2;
		}

		/// <summary>
		/// Returns the binary lenght of the SendTypingStateSnac instance.
		/// </summary>
		public override int GetByteLength()
		{
		    // A screenname that encodes to 6 bytes adds 8 + 2 + 1 + 6 + 2 = 19 bytes to the header
		    // length.
		    return base.GetByteLength() + 8 + 2 + 1 + Tlv.Encoding.GetByteCount(screenname) + 2;
		}

		/// <summary>
		/// Writes the binary representation of the SendTypingStateSnac to the specified stream.
		/// </summary>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			
			foreach (byte b in nulls)
				stream.WriteByte(b);
			stream.Write(NetworkBitConverter.GetBytes(code), 0, 2);
			byte[] screenname_data = Tlv.Encoding.GetBytes(screenname);
			// The length has to fit in this one byte, which limits the encoded screenname to 255
			// bytes.
			stream.WriteByte((byte) screenname_data.Length);
			stream.Write(screenname_data, 0, screenname_data.Length);
			stream.Write(NetworkBitConverter.GetBytes(state), 0, 2);
		}
		
		/// <summary>
		/// null.
		/// </summary>
		public byte[] Nulls
		{
			get { return nulls; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("nulls");
				// Exactly eight bytes are required, because GetByteLength counts a fixed 8 and
				// WriteBytes writes the whole array.
				if (value.Length != 8)
					throw new ArgumentException("The array Nulls must have exactly 8 elements.", "nulls");
				nulls = value;
			}
		}
		
		/// <summary>
		/// 1.
		/// </summary>
		public ushort Code
		{
			get { return code; }
			set { code = value; }
		}
		
		/// <summary>
		/// Screenname of the user.
		/// </summary>
		public string Screenname
		{
			get { return screenname; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("screenname");
				screenname = value;
			}
		}

		/// <summary>
		/// State code of the user.
		/// </summary>
		public ushort State
		{
			get { return state; }
			set { state = value; }
		}
	}
}
