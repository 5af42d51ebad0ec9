using System;
using System.IO;
using System.Text;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Used to request authorization and to respond to an authorization request
	/// </summary>
	public sealed class AuthorizationRequestSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;

		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x0018;

		string screenname;
		string reason;
		ushort unknown;
		
		/// <summary>
		/// Create a new instance of the <see cref="AuthorizationRequestSnac"/> class.
		/// </summary>
		/// <param name="screenname">The target screenname.</param>
		/// <param name="reason">The reason of the request.</param>
		public AuthorizationRequestSnac(string screenname, string reason)
			: base(SnacFamily, SnacType)
		{
			// Assigned through the properties so that null arguments are rejected.
			Screenname = screenname;
			Reason = reason;
			Unknown = 0;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="AuthorizationRequestSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public AuthorizationRequestSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="AuthorizationRequestSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public AuthorizationRequestSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// Body layout after the SNAC header: 1-byte screenname length, screenname, 2-byte
			// reason length, reason, then a 2-byte trailing value.
			int dataIndex = index + base.GetByteLength();
			int end = index + count;
			// Requires the length byte, then the screenname plus the 2-byte reason length. E.g. a
			// 5-byte screenname needs at least 1 + 5 + 2 = 8 body bytes.
			if (count < 0 || end > data.Length || end - dataIndex < 1 || end - dataIndex - 1 < data[dataIndex] + 2)
				throw new ArgumentOutOfRangeException("count");
			screenname = Tlv.Encoding.GetString(data, dataIndex + 1, data[dataIndex]);
			dataIndex += 1 + data[dataIndex];
			// Requires the reason and the trailing 2-byte value to fit after the reason length
			// field.
			if (end - dataIndex - 2 < NetworkBitConverter.ToUInt16(data, dataIndex) + 2)
				throw new ArgumentOutOfRangeException("count");
			reason = Tlv.Encoding.GetString(data, dataIndex + 2, NetworkBitConverter.ToUInt16(data, dataIndex));
			dataIndex += 2 + NetworkBitConverter.ToUInt16(data, dataIndex);
			unknown = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// Adds 1 screenname length byte, 2 reason length bytes and 2 trailing bytes to the
			// encoded strings.
			return base.GetByteLength() + 1 + Tlv.Encoding.GetByteCount(screenname) + 2 + Tlv.Encoding.GetByteCount(reason) + 2;
		}
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			byte[] temp = Tlv.Encoding.GetBytes(screenname);
			// The length is a single byte, so the encoded screenname must stay within 255 bytes
			// for it to read back correctly.
			stream.WriteByte((byte)temp.Length);
			stream.Write(temp, 0, temp.Length);
			temp = Tlv.Encoding.GetBytes(reason);
			// The reason gets a 2-byte length prefix, so its encoded form must stay within 65535
			// bytes.
			stream.Write(NetworkBitConverter.GetBytes((ushort)temp.Length), 0, 2);
			stream.Write(temp, 0, temp.Length);
			stream.Write(NetworkBitConverter.GetBytes(unknown), 0, 2);
		}
		
		/// <summary>
		/// Gets or sets the target screenname.
		/// </summary>
		/// <remarks>This is the buddy you want to send the request to.</remarks>
		public string Screenname
		{
			get { return screenname; }
			set {
				if (value == null) throw new ArgumentNullException("screenname");
				screenname = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the reason of the request.
		/// </summary>
		/// <remarks>This can be any string you want.</remarks>
		public string Reason
		{
			get { return reason; }
			set {
				if (value == null) throw new ArgumentNullException("reason");
				reason = value;
			}
		}
		
		/// <summary>
		/// Gets or sets 0x0000.
		/// </summary>
		public ushort Unknown
		{
			get { return unknown; }
			set { unknown = value; }
		}
	}
}
