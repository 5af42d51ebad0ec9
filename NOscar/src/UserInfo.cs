using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents info about a user.
	/// </summary>
	public sealed class UserInfo : IByteConvertible
	{
		/// <summary>
		/// TLV chain carrying the flags, idle time and status values below.
		/// </summary>
		TlvChain chain;
		string screenname;
		ushort warningLevel;
		
		/// <summary>
		/// Creates a new instance of the <see cref="UserInfo"/> class.
		/// </summary>
		/// <param name="screenname">The screenname.</param>
		public UserInfo(string screenname)
		{
			// Set through the property so that a null screenname is rejected.
			Screenname = screenname;
			chain = new TlvChain();
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="UserInfo"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public UserInfo(byte[] data, int index, int count)
		{
			int dataIndex = index;
			int end = index + count;
			// Requires the length byte, the screenname, the 2-byte warning level and the 2-byte
			// count field. E.g. a 4-byte name needs at least 1 + 4 + 4 = 9 bytes.
			if (index < 0 || count < 1 || end > data.Length || end - dataIndex - 1 < data[dataIndex] + 4)
				throw new ArgumentOutOfRangeException("count");
			screenname = Tlv.Encoding.GetString(data, dataIndex + 1, data[dataIndex]);
			dataIndex += 1 + data[dataIndex];
			warningLevel = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
			// The 2-byte field holds the number of TLV entries, matching what WriteBytes writes.
			chain = TlvChain.FromData(data, dataIndex + 2, NetworkBitConverter.ToUInt16(data, dataIndex));
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public int GetByteLength()
		{
			// 1 length byte, the screenname, 2-byte warning level and 2-byte entry count, then the
			// chain bytes.
			return 1 + Tlv.Encoding.GetByteCount(screenname) + 4 + chain.GetByteLength();
		}
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public void WriteBytes(Stream stream)
		{
			byte[] temp = Tlv.Encoding.GetBytes(screenname);
			// A single length byte, so the encoded screenname must stay within 255 bytes.
			stream.WriteByte((byte)temp.Length);
			stream.Write(temp, 0, temp.Length);
			stream.Write(NetworkBitConverter.GetBytes(warningLevel), 0, 2);
			// note: entry count is not the number of bytes in the
			// list's GetByteLength(), but its Count.
			stream.Write(NetworkBitConverter.GetBytes((ushort)chain.Count), 0, 2);
			chain.WriteBytes(stream);
		}
		
		/// <summary>
		/// Gets or sets the screenname.
		/// </summary>
		public string Screenname
		{
			get { return screenname; }
			set {
				if (value == null) throw new ArgumentNullException("screenname");
				screenname = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the warning level.
		/// </summary>
		public ushort WarningLevel
		{
			get { return warningLevel; }
			set { warningLevel = value; }
		}
		
		/// <summary>
		/// Gets or sets the user flags.
		/// </summary>
		public UserClass UserFlags {
			get {
				// Flags are stored as a 32-bit value in TLV 0x01.
				return (UserClass)chain.GetInt(0x01);
			}
			set {
				chain.SetInt(0x01, (uint)value);
			}
		}
		
		/// <summary>
		/// Gets or sets the idle time in minutes.
		/// </summary>
		public ushort IdleMins {
			get {
				// Idle minutes are stored as a 16-bit value in TLV 0x04.
				return chain.GetShort(0x04);
			}
			set {
				chain.SetShort(0x04, value);
			}
		}
		
		/// <summary>
		/// Gets or sets the ICQ status.
		/// <see cref="IcqStatus.None"/> is returned if the user is not an ICQ.
		/// </summary>
		public IcqStatus IcqStatus {
			get {
				// Status is stored as a 32-bit value in TLV 0x06.
				return (IcqStatus)chain.GetInt(0x06);
			}
			set {
				chain.SetInt(0x06, (uint)value);
			}
		}
	}
}
