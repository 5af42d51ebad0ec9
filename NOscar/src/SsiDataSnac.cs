using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a SNAC containing the serverside buddy list.
	/// </summary>
	public sealed class SsiDataSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;
		
		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x0006;
		
		byte version;
		SsiItem[] items;
		DateTime lastModification;
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataSnac"/> class.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="lastModification"></param>
		public SsiDataSnac(SsiItem[] items, DateTime lastModification)
			: base(SnacFamily, SnacType)
		{
			// Version defaults to 0 for a SNAC built locally.
			Version = 0;
			Items = items;
			LastModification = lastModification;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public SsiDataSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiDataSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int dataIndex = index + base.GetByteLength();
			// Only the version byte and the 2-byte item count are checked here. The timestamp's
			// offset is known only after the items have been parsed.
			if (count < 0 || index + count > data.Length || index + count - dataIndex < 3)
				throw new ArgumentOutOfRangeException("count");
			this.version = data[dataIndex++];
			// The array size comes from the 2-byte count in the data. Each item checks its own
			// bounds as it is parsed.
			items = new SsiItem[NetworkBitConverter.ToUInt16(data, dataIndex)];
			dataIndex += 2;
			for (int i = 0; i < items.Length; i++) {
				// Passes the remaining byte count so that an item cannot read past the body.
				items[i] = new SsiItem(data, dataIndex, count + index - dataIndex);
				dataIndex += items[i].GetByteLength();
			}
			// The 4-byte timestamp follows the last item.
			if (index + count - dataIndex < 4)
				throw new ArgumentOutOfRangeException("count");
			lastModification = Tlv.NullDate.AddSeconds(NetworkBitConverter.ToUInt32(data, dataIndex)).ToLocalTime();
			dataIndex += 4;
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// Version byte, 2-byte item count and 4-byte timestamp, plus the items.
			int size = base.GetByteLength() + 1 + 2 + 4;  
			foreach (SsiItem item in items) {
				size += item.GetByteLength();
			}
			return size;
		}
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			stream.WriteByte(version);
			// The count is cast to 16 bits, so at most 65535 items round-trip.
			stream.Write(NetworkBitConverter.GetBytes((ushort)items.Length), 0, 2);
			foreach (SsiItem item in items) {
				item.WriteBytes(stream);
			}
			stream.Write(NetworkBitConverter.GetBytes((int)lastModification.ToUniversalTime().Subtract(Tlv.NullDate).TotalSeconds), 0, 4);
		}
		
		/// <summary>
		/// Gets or sets the version of this SNAC.
		/// </summary>
		public byte Version
		{
			get { return version; }
			set { version = value; }
		}
		
		/// <summary>
		/// Gets or sets the items of the serverside buddy list.
		/// </summary>
		public SsiItem[] Items
		{
			get { return items; }
			set {
				if (value == null) throw new ArgumentNullException("items");
				items = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the last modification date.
		/// </summary>
		public DateTime LastModification
		{
			get { return lastModification; }
			set { lastModification = value; }
		}
	}
}
