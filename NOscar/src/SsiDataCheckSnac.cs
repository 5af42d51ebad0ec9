using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Used for reading the serverside buddy list.
	/// </summary>
	public sealed class SsiDataCheckSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;
		
		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x0005;
		
		/// <summary>
		/// Held in local time. On the wire it is whole seconds since Tlv.NullDate in UTC.
		/// </summary>
		DateTime lastModification;
		ushort itemCount;
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataCheckSnac"/> class.
		/// </summary>
		/// <param name="lastModification"></param>
		/// <param name="itemCount"></param>
		public SsiDataCheckSnac(DateTime lastModification, ushort itemCount)
			: base(SnacFamily, SnacType)
		{
			// Neither value is validated; any date and count are accepted.
			LastModification = lastModification;
			ItemCount = itemCount;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataCheckSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public SsiDataCheckSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiDataCheckSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiDataCheckSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int dataIndex = index + base.GetByteLength();
			// The body must hold at least the 4-byte timestamp and the 2-byte item count.
			if (count < 0 || index + count > data.Length || index + count - dataIndex < 6)
				throw new ArgumentOutOfRangeException("count");
			// Read as an unsigned seconds count from Tlv.NullDate, then converted to local time.
			// E.g. 3600 is one hour after Tlv.NullDate.
			this.lastModification = Tlv.NullDate.AddSeconds(NetworkBitConverter.ToUInt32(data, dataIndex)).ToLocalTime();
			dataIndex += 4;
			this.itemCount = NetworkBitConverter.ToUInt16(data, dataIndex);
			dataIndex += 2;
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// 4-byte timestamp plus 2-byte item count.
			return base.GetByteLength() + 4 + 2; 
		}
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			// Converted back to UTC before subtracting so that a round trip keeps the same seconds
			// count. Fractional seconds are dropped by the cast.
			stream.Write(NetworkBitConverter.GetBytes((int)lastModification.ToUniversalTime().Subtract(Tlv.NullDate).TotalSeconds), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(itemCount), 0, 2);
		}
		
		/// <summary>
		/// Gets or sets the last modification date.
		/// </summary>
		public DateTime LastModification
		{
			get { return lastModification; }
			set { lastModification = value; }
		}
		
		/// <summary>
		/// Gets or sets the number of items in the serverside buddy list.
		/// </summary>
		public ushort ItemCount
		{
			get { return itemCount; }
			set { itemCount = value; }
		}
	}
}
