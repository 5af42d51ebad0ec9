using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// An IcqSaveBasicUserInformation object contains the basic user information.
	/// </summary>
	public sealed class IcqSaveBasicUserInformation : IByteConvertible
	{
		/// <summary>
		/// The string layout is the same as IcqBasicUserInformation, but only the country code, GMT
		/// offset and publish flag follow. The authorization, web-aware and direct-connection bytes
		/// are absent, so the two types are not interchangeable on the wire.
		/// </summary>
		private string nickname;
		private string firstName;
		private string lastName;
		private string eMail;
		private string homeCity;
		private string homeState;
		private string homePhone;
		private string homeFax;
		private string homeAddress;
		private string cellPhone;
		private string homeZipCode;
		private ushort homeCountryCode;
		private byte gmtOffset;
		private byte publishPrimaryEMail;

		/// <summary>
		/// Initializes a new IcqSaveBasicUserInformation object.
		/// </summary>
		public IcqSaveBasicUserInformation(string nickname, string firstName, string lastName)
		{
			// Only the three names come from the caller. The other strings start empty rather than
			// null, and the numeric fields start at zero.
			Nickname = nickname;
			FirstName = firstName;
			LastName = lastName;
			EMail = "";
			HomeCity = "";
			HomeState = "";
			HomePhone = "";
			HomeFax = "";
			HomeAddress = "";
			CellPhone = "";
			HomeZipCode = "";
			HomeCountryCode = 0;
			GmtOffset = 0;
			PublishPrimaryEMail = 0x00;
		}

		/// <summary>
		/// Create the IcqSaveBasicUserInformation object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public IcqSaveBasicUserInformation(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the IcqSaveBasicUserInformation object from binary data in the specified byte array.
		/// </summary>
		public IcqSaveBasicUserInformation(byte[] data, int index, int count)
		{
			// There are eleven length-prefixed strings and then four fixed bytes. The read order
			// must mirror WriteBytes, since every string's length shifts all later fields.
			int offset = index;
			
			nickname = MirabilisTlv.ReadString(data, ref offset);
			firstName = MirabilisTlv.ReadString(data, ref offset);
			lastName = MirabilisTlv.ReadString(data, ref offset);
			eMail = MirabilisTlv.ReadString(data, ref offset);
			homeCity = MirabilisTlv.ReadString(data, ref offset);
			homeState = MirabilisTlv.ReadString(data, ref offset);
			homePhone = MirabilisTlv.ReadString(data, ref offset);
			homeFax = MirabilisTlv.ReadString(data, ref offset);
			homeAddress = MirabilisTlv.ReadString(data, ref offset);
			cellPhone = MirabilisTlv.ReadString(data, ref offset);
			homeZipCode = MirabilisTlv.ReadString(data, ref offset);
			// The country code is little-endian, matching WriteBytes.
			homeCountryCode = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			gmtOffset = data[offset++];
			publishPrimaryEMail = data[offset++];
		}

		/// <summary>
		/// Returns the binary lenght of the IcqSaveBasicUserInformation instance.
		/// </summary>
		public int GetByteLength()
		{
		    // Eleven strings cost 3 bytes each plus their text, then 2 + 1 + 1 = 4 fixed bytes
		    // follow. If every string encodes to 2 bytes, the length is 11 × 5 + 4 = 59.
		    return (3 + Tlv.Encoding.GetByteCount(nickname)) + (3 + Tlv.Encoding.GetByteCount(firstName))
				+ (3 + Tlv.Encoding.GetByteCount(lastName)) + (3 + Tlv.Encoding.GetByteCount(eMail)) + (3 + Tlv.Encoding.GetByteCount(homeCity))
				+ (3 + Tlv.Encoding.GetByteCount(homeState)) + (3 + Tlv.Encoding.GetByteCount(homePhone)) + (3 + Tlv.Encoding.GetByteCount(homeFax))
				+ (3 + Tlv.Encoding.GetByteCount(homeAddress)) + (3 + Tlv.Encoding.GetByteCount(cellPhone)) + (3 + Tlv.Encoding.GetByteCount(homeZipCode))
				+ 2 + 1 + 1;
		}

		/// <summary>
		/// Writes the binary representation of the IcqSaveBasicUserInformation to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			// This order defines the wire layout, so the parsing constructor and GetByteLength
			// must change together with it.
			MirabilisTlv.EncodeString(stream, nickname);
			MirabilisTlv.EncodeString(stream, firstName);
			MirabilisTlv.EncodeString(stream, lastName);
			MirabilisTlv.EncodeString(stream, eMail);
			MirabilisTlv.EncodeString(stream, homeCity);
			MirabilisTlv.EncodeString(stream, homeState);
			MirabilisTlv.EncodeString(stream, homePhone);
			MirabilisTlv.EncodeString(stream, homeFax);
			MirabilisTlv.EncodeString(stream, homeAddress);
			MirabilisTlv.EncodeString(stream, cellPhone);
			MirabilisTlv.EncodeString(stream, homeZipCode);
			stream.Write(LEBitConverter.GetBytes(homeCountryCode), 0, 2);
			stream.WriteByte(gmtOffset);
			stream.WriteByte(publishPrimaryEMail);
		}
		
		/// <summary>
		/// nick name.
		/// </summary>
		public string Nickname
		{
			get { return nickname; }
			set
			{
				// Every string setter rejects null, because GetByteLength and WriteBytes use each
				// string without checking it.
				if (value == null)
					throw new ArgumentNullException("nickname");
				nickname = value;
			}
		}

		/// <summary>
		/// first name.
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
		/// last name.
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
		/// e-mail.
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
		/// home city.
		/// </summary>
		public string HomeCity
		{
			get { return homeCity; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homeCity");
				homeCity = value;
			}
		}
		
		/// <summary>
		/// home state.
		/// </summary>
		public string HomeState
		{
			get { return homeState; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homeState");
				homeState = value;
			}
		}
		
		/// <summary>
		/// home phone.
		/// </summary>
		public string HomePhone
		{
			get { return homePhone; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homePhone");
				homePhone = value;
			}
		}

		/// <summary>
		/// home fax.
		/// </summary>
		public string HomeFax
		{
			get { return homeFax; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homeFax");
				homeFax = value;
			}
		}
		
		/// <summary>
		/// home address.
		/// </summary>
		public string HomeAddress
		{
			get { return homeAddress; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homeAddress");
				homeAddress = value;
			}
		}
		
		/// <summary>
		/// cell phone.
		/// </summary>
		public string CellPhone
		{
			get { return cellPhone; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("cellPhone");
				cellPhone = value;
			}
		}

		/// <summary>
		/// home zip code.
		/// </summary>
		public string HomeZipCode
		{
			get { return homeZipCode; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homeZipCode");
				homeZipCode = value;
			}
		}

		/// <summary>
		/// home country code.
		/// </summary>
		public ushort HomeCountryCode
		{
			get { return homeCountryCode; }
			set { homeCountryCode = value; }
		}
		
		/// <summary>
		/// GMT offset.
		/// </summary>
		public byte GmtOffset
		{
			get { return gmtOffset; }
			set { gmtOffset = value; }
		}

		/// <summary>
		/// publish primary email.
		/// </summary>
		public byte PublishPrimaryEMail
		{
			get { return publishPrimaryEMail; }
			set { publishPrimaryEMail = value; }
		}
	}
}
