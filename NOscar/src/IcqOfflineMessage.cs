using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Class for an offline message on an ICQ account.
	/// </summary>
	public sealed class IcqOfflineMessage : IByteConvertible
	{
		private uint senderUin;
		private ushort year;
		private byte month;
		private byte day;
		private byte hour;
		private byte minute;
		private byte type;
		private byte flags;
		private string message;

		/// <summary>
		/// Initializes a new IcqOfflineMessage object.
		/// </summary>
		public IcqOfflineMessage(uint senderUin, ushort year, byte month, byte day, byte hour, byte minute, byte type, byte flags, string message)
		{
			// Values go through the properties, so a null message throws. The date and time parts
			// are not checked against calendar ranges.
			SenderUin = senderUin;
			Year = year;
			Month = month;
			Day = day;
			Hour = hour;
			Minute = minute;
			Type = type;
			Flags = flags;
			Message = message;
		}

		/// <summary>
		/// Create the IcqOfflineMessage object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public IcqOfflineMessage(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the IcqOfflineMessage object from binary data in the specified byte array.
		/// </summary>
		public IcqOfflineMessage(byte[] data, int index, int count)
		{
			// The layout is a 4-byte sender UIN and a 2-byte year, both little-endian, then six
			// single bytes (month, day, hour, minute, type, flags), with the length-prefixed
			// message last.
			int offset = index;
			
			senderUin = LEBitConverter.ToUInt32(data, offset);
			offset += 4;
			year = LEBitConverter.ToUInt16(data, offset);
			offset += 2;
			month = data[offset++];
			day = data[offset++];
			hour = data[offset++];
			minute = data[offset++];
			type = data[offset++];
			flags = data[offset++];
			message = MirabilisTlv.ReadString(data, ref offset);
		}

		/// <summary>
		/// Returns the binary lenght of the IcqOfflineMessage instance.
		/// </summary>
		public int GetByteLength()
		{
		    // There are 12 fixed bytes, plus 3 for the string prefix and the text itself. A
		    // message that encodes to 20 bytes gives 12 + 23 = 35.
		    return 4 + 2 + 1 + 1 + 1 + 1 + 1 + 1 + (3 + Tlv.Encoding.GetByteCount(message));
		}

		/// <summary>
		/// Writes the binary representation of the IcqOfflineMessage to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			// The write order must stay identical to the parsing constructor, because the message
			// is found only after all the fixed bytes.
			stream.Write(LEBitConverter.GetBytes(senderUin), 0, 4);
			stream.Write(LEBitConverter.GetBytes(year), 0, 2);
			stream.WriteByte(month);
			stream.WriteByte(day);
			stream.WriteByte(hour);
			stream.WriteByte(minute);
			stream.WriteByte(type);
			stream.WriteByte(flags);
			MirabilisTlv.EncodeString(stream, message);
		}
		#region public properties
		
		/// <summary>
		/// ICQ UIN of the user that sent the offline message.
		/// </summary>
		public uint SenderUin
		{
			get { return senderUin; }
			set { senderUin = value; }
		}
		
		/// <summary>
		/// The year (together with <see cref="Month"/> and <see cref="Day"/>) in which the message was originally sent.
		/// </summary>
		public ushort Year
		{
			get { return year; }
			set { year = value; }
		}
		
		/// <summary>
		/// The month (together with <see cref="Year"/> and <see cref="Day"/>) in which the message was originally sent.
		/// </summary>
		public byte Month
		{
			get { return month; }
			set { month = value; }
		}
		
		/// <summary>
		/// The day (together with <see cref="Year"/> and <see cref="Month"/>) in which the message was originally sent.
		/// </summary>
		public byte Day
		{
			get { return day; }
			set { day = value; }
		}
		
		/// <summary>
		/// The hour (together with <see cref="Minute"/>) in which the message was originally sent.
		/// </summary>
		public byte Hour
		{
			get { return hour; }
			set { hour = value; }
		}
		
		/// <summary>
		/// The minute (together with <see cref="Hour"/>) in which the message was originally sent.
		/// </summary>
		public byte Minute
		{
			get { return minute; }
			set { minute = value; }
		}
		
		/// <summary>
		/// Message type of this offline message.
		/// </summary>
		public byte Type
		{
			// This is a raw byte here, while IcbmChannel4Data carries the type as a MessageType
			// enum.
			get { return type; }
			set { type = value; }
		}
		
		/// <summary>
		/// Flags of this offline message.
		/// </summary>
		public byte Flags
		{
			get { return flags; }
			set { flags = value; }
		}
		
		/// <summary>
		/// The actual offline message.
		/// </summary>
		public string Message
		{
			get { return message; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("message");
				message = value;
			}
		}
		#endregion
	}
}
