using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents an item in the serverside buddy list.
	/// </summary>
	public class SsiItem : IByteConvertible
	{
		string name;
		ushort groupID;
		ushort buddyID;
		SsiItemType type;
		
		/// <summary>
		/// TLV chain holding the item's additional attributes.
		/// </summary>
		TlvChain data;

		/// <summary>
		/// Creates a new instance of the <see cref="SsiItem"/> class.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="groupID"></param>
		/// <param name="buddyID"></param>
		/// <param name="type"></param>
		public SsiItem(string name, ushort groupID, ushort buddyID, SsiItemType type)
		{
			// No null check here. GetByteLength and WriteBytes encode name, so it must not be
			// null.
			this.buddyID = buddyID;
			this.groupID = groupID;
			this.name = name;
			this.type = type;
			data = new TlvChain();
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiItem"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiItem(byte[] data, int index, int count)
		{
			int dataIndex = index;
			int end = index + count;
			// At least the 2-byte name length must be present.
			if (index < 0 || count < 2 || end > data.Length)
				throw new ArgumentOutOfRangeException("count");
			ushort nameLength = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
			// The name plus four 2-byte fields must fit: group ID, buddy ID, type and data length,
			// 8 bytes in all.
			if (end - dataIndex < nameLength + 8)
				throw new ArgumentOutOfRangeException("count");
			name = Tlv.Encoding.GetString(data, dataIndex, nameLength);
			dataIndex += nameLength;
			groupID = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
			buddyID = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
			type = (SsiItemType)NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
			// Reuses nameLength to hold the length of the TLV data block.
			nameLength = NetworkBitConverter.ToUInt16(data, dataIndex);
			// The data block must fit after its 2-byte length field.
			if (end - dataIndex - 2 < nameLength)
				throw new ArgumentOutOfRangeException("count");
			this.data = new TlvChain(data, dataIndex + 2, nameLength);
		}
		
		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name
		{
			get { return name; }
		}
		
		/// <summary>
		/// Gets the group ID.
		/// </summary>
		public ushort GroupID
		{
			get { return groupID; }
		}
		
		/// <summary>
		/// Gets the buddy ID.
		/// </summary>
		public ushort BuddyID
		{
			get { return buddyID; }
		}
		
		/// <summary>
		/// Gets the type.
		/// </summary>
		public SsiItemType Type
		{
			get { return type; }
		}
		
		/// <summary>
		/// Gets the data chain.
		/// </summary>
		public TlvChain Data
		{
			get { return data; }
		}

		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SsiItem.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public int GetByteLength()
		{
			// 2-byte name length, name, four 2-byte fields, then the chain bytes. E.g. a 4-byte
			// name with an empty chain is 14 bytes.
			return 2 + Tlv.Encoding.GetByteCount(name) + 8 + data.GetByteLength();
		}

		/// <summary>
		/// Writes the binary representation of this SsiItem to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SsiItem will be written to.</param>
		public void WriteBytes(Stream stream)
		{
			byte[] tempBuf = Tlv.Encoding.GetBytes(name);
			stream.Write(NetworkBitConverter.GetBytes((ushort)tempBuf.Length), 0, 2);
			stream.Write(tempBuf, 0, tempBuf.Length);
			stream.Write(NetworkBitConverter.GetBytes(groupID), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(buddyID), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes((ushort)type), 0, 2);
			// The chain's byte length is cast to 16 bits, so it must stay within 65535 bytes.
			stream.Write(NetworkBitConverter.GetBytes((ushort)data.GetByteLength()), 0, 2);
			data.WriteBytes(stream);
		}

		/// <summary>
		/// Returns a readable representation of this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Placeholder order differs from argument order: {1} is groupID and {0} is buddyID.
			return string.Format("[SsiItem: gid={1}, id={0}, type={3}, name='{2}']", buddyID, groupID, name, type);
		}
	}
}
