using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// The data (main part) of an SendImMessageSnac.
	/// </summary>
	public sealed class IcbmChannel4Data : IByteConvertible
	{
		private uint uin;
		private MessageType type;
		private MessageFlags flags;
		private string message;

		/// <summary>
		/// Initializes a new IcbmChannel4Data object.
		/// </summary>
		/// <param name="uin">ICQ UIN.</param>
		/// <param name="type">Message type.</param>
		/// <param name="flags">Flags.</param>
		/// <param name="message">The message.</param>
		public IcbmChannel4Data(uint uin, MessageType type, MessageFlags flags, string message)
		{
			// Assigning through the properties applies the Message null check, so a null message
			// throws ArgumentNullException here.
			Uin = uin;
			Type = type;
			Flags = flags;
			Message = message;
		}

		/// <summary>
		/// Create the IcbmChannel4Data object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public IcbmChannel4Data(byte[] data) : this(data, 0, data.Length)
		{
		}

		/// <summary>
		/// Create the IcbmChannel4Data object from binary data in the specified byte array.
		/// </summary>
		public IcbmChannel4Data(byte[] data, int index, int count)
		{
			// Fields are read in the same order that WriteBytes writes them. The UIN is four
			// little-endian bytes, and type and flags take one byte each.
			int offset = index;

			uin = LEBitConverter.ToUInt32(data, offset);
			offset += 4;
			type = (MessageType) data[offset++];
			flags = (MessageFlags) data[offset++];
			message = MirabilisTlv.ReadString(data, ref offset);
		}

		/// <summary>
		/// Returns the binary lenght of the IcbmChannel4Data instance.
		/// </summary>
		public int GetByteLength()
		{
		    // Each string costs 3 bytes beyond its encoded text, the same as the other types that
		    // use EncodeString. A message that encodes to 5 bytes gives 4 + 1 + 1 + 5 + 3 = 14.
		    return 4 + 1 + 1 + Tlv.Encoding.GetByteCount(message) + 3;
		}
		
		/// <summary>
		/// Writes the binary representation of the IcbmChannel4Data to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			stream.Write(LEBitConverter.GetBytes(uin), 0, 4);
			// Only the low eight bits of each enum value go on the wire.
			stream.WriteByte((byte) type);
			stream.WriteByte((byte) flags);
			MirabilisTlv.EncodeString(stream, message);
		}

		/// <summary>
		/// ICQ UIN.
		/// </summary>
		public uint Uin
		{
			get { return uin; }
			set { uin = value; }
		}

		/// <summary>
		/// Message type.
		/// </summary>
		public MessageType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Flags.
		/// </summary>
		public MessageFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}
		
		/// <summary>
		/// The message.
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
	}
}
