using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// An IcqMetaInfoSearchResult object contains a search result.
	/// </summary>
	public sealed class IcqMetaInfoSearchResult : IByteConvertible
	{
		private uint uin;
		private string nickname;
		private string firstName;
		private string lastName;
		private string eMail;
		private byte authorization;
		private ushort onlineStatus;
		private byte gender;
		private ushort age;

		/// <summary>
		/// Initializes a new IcqMetaInfoSearchResult object.
		/// </summary>
		public IcqMetaInfoSearchResult(uint uin, string nickname, string firstName, string lastName, string eMail, byte authorization, ushort onlineStatus, byte gender, ushort age)
		{
			// All values pass through the properties, so any null string throws
			// ArgumentNullException.
			Uin = uin;
			Nickname = nickname;
			FirstName = firstName;
			LastName = lastName;
			EMail = eMail;
			Authorization = authorization;
			OnlineStatus = onlineStatus;
			Gender = gender;
			Age = age;
		}

		/// <summary>
		/// Create the IcqMetaInfoSearchResult object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public IcqMetaInfoSearchResult(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the IcqMetaInfoSearchResult object from binary data in the specified byte array.
		/// </summary>
		public IcqMetaInfoSearchResult(byte[] data, int index, int count)
		{
			// The layout is a 4-byte UIN, four length-prefixed strings, then authorization (1),
			// online status (2), gender (1) and age (2). Multi-byte values are little-endian. The
			// order must match WriteBytes.
			int offset = index;
			
			uin = LEBitConverter.ToUInt32(data, offset);
			offset += 4;
			nickname = MirabilisTlv.ReadString(data, ref offset);
			firstName = MirabilisTlv.ReadString(data, ref offset);
			lastName = MirabilisTlv.ReadString(data, ref offset);
			eMail = MirabilisTlv.ReadString(data, ref offset);
			authorization = data[offset++];
			onlineStatus = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			gender = data[offset++];
			age = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
		}

		/// <summary>
		/// Returns the binary lenght of the IcqMetaInfoSearchResult instance.
		/// </summary>
		public int GetByteLength()
		{
		    // The fixed part is 4 + 1 + 2 + 1 + 2 = 10 bytes, and each string adds 3 bytes plus
		    // its text. With each string encoding to 3 bytes, the length is 10 + 4 × 6 = 34.
		    return 4 + (3 + Tlv.Encoding.GetByteCount(nickname)) + (3 + Tlv.Encoding.GetByteCount(firstName))
				+ (3 + Tlv.Encoding.GetByteCount(lastName)) + (3 + Tlv.Encoding.GetByteCount(eMail))
				+ 1 + 2 + 1 + 2;
		}

		/// <summary>
		/// Writes the binary representation of the IcqMetaInfoSearchResult to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			// Fields are written in the same order the constructor reads them, and GetByteLength
			// must follow any change.
			stream.Write(LEBitConverter.GetBytes(uin), 0, 4);
			MirabilisTlv.EncodeString(stream, nickname);
			MirabilisTlv.EncodeString(stream, firstName);
			MirabilisTlv.EncodeString(stream, lastName);
			MirabilisTlv.EncodeString(stream, eMail);
			stream.WriteByte(authorization);
			stream.Write(LEBitConverter.GetBytes(onlineStatus), 0, 2);
			stream.WriteByte(gender);
			stream.Write(LEBitConverter.GetBytes(age), 0, 2);
		}
		
		/// <summary>
		/// ICQ user identification number.
		/// </summary>
		public uint Uin
		{
			get { return uin; }
			set { uin = value; }
		}
		
		/// <summary>
		/// The nick name of this ICQ user.
		/// </summary>
		public string Nickname
		{
			get { return nickname; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("nickname");
				nickname = value;
			}
		}

		/// <summary>
		/// The first name of this ICQ user.
		/// </summary>
		public string FirstName
		{
			get { return firstName; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("firstName");
				firstName = value;
			}
		}
		
		/// <summary>
		/// The last name of this ICQ user.
		/// </summary>
		public string LastName
		{
			get { return lastName; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("lastName");
				lastName = value;
			}
		}
		
		/// <summary>
		/// The e-mail address of this ICQ user.
		/// </summary>
		public string EMail
		{
			get { return eMail; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("eMail");
				eMail = value;
			}
		}
		
		/// <summary>
		/// 0x00: authorization required, 0x01: authorization not required.
		/// </summary>
		public byte Authorization
		{
			get { return authorization; }
			set { authorization = value; }
		}
		
		/// <summary>
		/// The online status of this ICQ user.
		/// </summary>
		public ushort OnlineStatus
		{
			get { return onlineStatus; }
			set { onlineStatus = value; }
		}
		
		/// <summary>
		/// 0x00: not specified, 0x01: female, 0x02: male.
		/// </summary>
		public byte Gender
		{
			get { return gender; }
			set { gender = value; }
		}
		
		/// <summary>
		/// The age of this ICQ user.
		/// </summary>
		public ushort Age
		{
			get { return age; }
			set { age = value; }
		}
	}
}
