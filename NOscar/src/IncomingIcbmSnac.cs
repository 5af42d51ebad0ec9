using System;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(04,07) - Incoming ICBM.
	/// </summary>
	public sealed class IncomingIcbmSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0007;

		byte[] icbmID;
		ushort channel;
		UserInfo userInfo;
		TlvChain dataChain;

		/// <summary>
		/// Creates a new IncomingIcbmSnac object.
		/// </summary>
		public IncomingIcbmSnac(ushort channel, UserInfo userInfo, TlvChain dataChain) : base (SnacFamily, SnacType) {
			// A newly built SNAC starts with an 8-byte cookie of zeros, because the IcbmID setter
			// accepts only exactly 8 bytes.
			IcbmID = new byte[8];
			Channel = channel;
			UserInfo = userInfo;
			DataChain = dataChain;
		}

		/// <summary>
		/// Creates a new IncomingIcbmSnac object.
		/// </summary>
		public IncomingIcbmSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new IncomingIcbmSnac object.
		/// </summary>
		public IncomingIcbmSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// Layout after the header: an 8-byte cookie, a 2-byte channel, the user info, and then
			// a TLV chain that runs to the end of the slice.
			int pos = index + base.GetByteLength();
			icbmID = new byte[8];
			for (int i = 0; i < icbmID.Length; i++)
				icbmID[i] = data[pos++];
			channel = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			userInfo = new UserInfo(data, pos, count + index - pos);
			// The chain starts wherever the user info reports that it ended, so
			// UserInfo.GetByteLength must equal the bytes it consumed.
			pos += userInfo.GetByteLength();
			dataChain = new TlvChain(data, pos, count + index - pos);
			pos += dataChain.GetByteLength();
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// 8 cookie bytes plus 2 channel bytes plus the two variable parts. This must mirror
			// WriteBytes.
			return base.GetByteLength() + 8 + 2 + userInfo.GetByteLength() + dataChain.GetByteLength();
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(System.IO.Stream stream) {
			base.WriteBytes(stream);
			foreach (byte b in icbmID) // msg cookie
				stream.WriteByte(b);
			stream.Write(NetworkBitConverter.GetBytes(channel), 0, 2); // channel id
			userInfo.WriteBytes(stream);
			dataChain.WriteBytes(stream);
		}

		/// <summary>
		/// Gets/sets the ICBM ID.
		/// </summary>
		public byte[] IcbmID {
			get { return icbmID; }
			set {
				if (value == null)
					throw new ArgumentNullException("icbmID");
				// The cookie is written byte by byte with no length prefix, so any length other
				// than 8 would shift every later field.
				if (value.Length != 8)
					throw new ArgumentException("The array IcbmID must have exactly 8 elements.", "icbmID");
				icbmID = value;
			}
		}

		/// <summary>
		/// Gets/sets the channel.
		/// </summary>
		public ushort Channel {
			get { return channel; }
			set { channel = value; }
		}

		/// <summary>
		/// Gets/sets the user info.
		/// </summary>
		public UserInfo UserInfo {
			get { return userInfo; }
			set {
				if (value == null)
					throw new ArgumentNullException("userInfo");
				userInfo = value;
			}
		}

		/// <summary>
		/// Gets/sets the TLV data chain.
		/// </summary>
		public TlvChain DataChain {
			get { return dataChain; }
			set {
				if (value == null)
					throw new ArgumentNullException("dataChain");
				dataChain = value;
			}
		}
	}
}
