using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// An IcqMoreUserInformation object contains the information of an ICQ user.
	/// </summary>
	public sealed class IcqMoreUserInformation : IByteConvertible
	{
		private ushort age;
		private byte gender;
		private string homepage;
		private ushort birthdayYear;
		private byte birthdayMonth;
		private byte birthdayDay;
		private byte language1;
		private byte language2;
		private byte language3;
		private ushort unknown;
		private string fromCity;
		private string fromState;
		private ushort fromCountry;
		private byte timezone;

		/// <summary>
		/// Initializes a new IcqMoreUserInformation object.
		/// </summary>
		public IcqMoreUserInformation(byte gender)
		{
			// Only gender is given by the caller. Numbers start at zero and strings start empty,
			// so the object can be written without further setup.
			Age = 0;
			Gender = gender;
			Homepage = "";
			BirthdayYear = 0;
			BirthdayMonth = 0;
			BirthdayDay = 0;
			Language1 = 0;
			Language2 = 0;
			Language3 = 0;
			Unknown = 0;
			FromCity = "";
			FromState = "";
			FromCountry = 0;
			Timezone = 0;
		}

		/// <summary>
		/// Create the IcqMoreUserInformation object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public IcqMoreUserInformation(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the IcqMoreUserInformation object from binary data in the specified byte array.
		/// </summary>
		public IcqMoreUserInformation(byte[] data, int index, int count)
		{
			// Three length-prefixed strings sit between fixed fields, so the later positions
			// depend on the text lengths. This read order has to stay in step with WriteBytes.
			int offset = index;
			
			age = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			gender = data[offset++];
			homepage = MirabilisTlv.ReadString(data, ref offset);
			birthdayYear = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			birthdayMonth = data[offset++];
			birthdayDay = data[offset++];
			language1 = data[offset++];
			language2 = data[offset++];
			language3 = data[offset++];
			// These two bytes are kept as read, so writing the object back reproduces them.
			unknown = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			fromCity = MirabilisTlv.ReadString(data, ref offset);
			fromState = MirabilisTlv.ReadString(data, ref offset);
			fromCountry = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			timezone = data[offset++];
		}

		/// <summary>
		/// Returns the binary lenght of the IcqMoreUserInformation instance.
		/// </summary>
		public int GetByteLength()
		{
		    // The fixed fields total 2 + 1 + 2 + 1 + 1 + 1 + 1 + 1 + 2 + 2 + 1 = 15 bytes, and
		    // each string adds 3 bytes plus its encoded text. A 10-byte homepage, a 4-byte city
		    // and a 2-byte state give 15 + 13 + 7 + 5 = 40.
		    return 2 + 1 + (3 + Tlv.Encoding.GetByteCount(homepage)) + 2 + 1 + 1 + 1 + 1 + 1 + 2
				+ (3 + Tlv.Encoding.GetByteCount(fromCity)) + (3 + Tlv.Encoding.GetByteCount(fromState))
				+ 2 + 1;
		}

		/// <summary>
		/// Writes the binary representation of the IcqMoreUserInformation to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			// All 2-byte values are little-endian, matching LEBitConverter on the reading side.
			stream.Write(LEBitConverter.GetBytes(age), 0, 2);
			stream.WriteByte(gender);
			MirabilisTlv.EncodeString(stream, homepage);
			stream.Write(LEBitConverter.GetBytes(birthdayYear), 0, 2);
			stream.WriteByte(birthdayMonth);
			stream.WriteByte(birthdayDay);
			stream.WriteByte(language1);
			stream.WriteByte(language2);
			stream.WriteByte(language3);
			stream.Write(LEBitConverter.GetBytes(unknown), 0, 2);
			MirabilisTlv.EncodeString(stream, fromCity);
			MirabilisTlv.EncodeString(stream, fromState);
			stream.Write(LEBitConverter.GetBytes(fromCountry), 0, 2);
			stream.WriteByte(timezone);
		}
		
		/// <summary>
		/// age.
		/// </summary>
		public ushort Age
		{
			get { return age; }
			set { age = value; }
		}
		
		/// <summary>
		/// gender.
		/// </summary>
		public byte Gender
		{
			get { return gender; }
			set { gender = value; }
		}
		
		/// <summary>
		/// homepage.
		/// </summary>
		public string Homepage
		{
			get { return homepage; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("homepage");
				homepage = value;
			}
		}
		
		/// <summary>
		/// birthday year.
		/// </summary>
		public ushort BirthdayYear
		{
			get { return birthdayYear; }
			set { birthdayYear = value; }
		}
		
		/// <summary>
		/// birthday month.
		/// </summary>
		public byte BirthdayMonth
		{
			// No range check is made, so any byte value is stored as given.
			get { return birthdayMonth; }
			set { birthdayMonth = value; }
		}

		/// <summary>
		/// birthday day.
		/// </summary>
		public byte BirthdayDay
		{
			get { return birthdayDay; }
			set { birthdayDay = value; }
		}

		/// <summary>
		/// language 1.
		/// </summary>
		public byte Language1
		{
			get { return language1; }
			set { language1 = value; }
		}
		
		/// <summary>
		/// language 2.
		/// </summary>
		public byte Language2
		{
			get { return language2; }
			set { language2 = value; }
		}

		/// <summary>
		/// language 3.
		/// </summary>
		public byte Language3
		{
			get { return language3; }
			set { language3 = value; }
		}

		/// <summary>
		/// unknown.
		/// </summary>
		public ushort Unknown
		{
			get { return unknown; }
			set { unknown = value; }
		}

		/// <summary>
		/// from city.
		/// </summary>
		public string FromCity
		{
			get { return fromCity; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("fromCity");
				fromCity = value;
			}
		}
		
		/// <summary>
		/// from state.
		/// </summary>
		public string FromState
		{
			get { return fromState; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("fromState");
				fromState = value;
			}
		}

		/// <summary>
		/// from country.
		/// </summary>
		public ushort FromCountry
		{
			get { return fromCountry; }
			set { fromCountry = value; }
		}

		/// <summary>
		/// timezone.
		/// </summary>
		public byte Timezone
		{
			get { return timezone; }
			set { timezone = value; }
		}
	}
}
