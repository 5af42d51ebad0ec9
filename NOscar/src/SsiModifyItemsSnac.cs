using System;
using System.IO;
using System.Collections;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Modify one or more serverside ssi items
	/// </summary>
	public sealed class SsiModifyItemsSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;
		
		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x0009;
		
		SsiItem[] items;
		
		/// <summary>
		/// Create a new instance of the <see cref="SsiModifyItemsSnac"/> class.
		/// </summary>
		/// <param name="items">One or more SsiItems to modify</param>
		public SsiModifyItemsSnac(SsiItem[] items)
			: base(SnacFamily, SnacType)
		{
			// Set through the property so that a null array is rejected.
			Items = items;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiModifyItemsSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public SsiModifyItemsSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiModifyItemsSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiModifyItemsSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// Items follow the header back to back without a count and are read until the body
			// ends.
			int dataIndex = index + base.GetByteLength();
			ArrayList newItems = new ArrayList();
			while(dataIndex < index + count) {
				// Each item is handed the bytes still remaining so that it can bound its own
				// reads.
				newItems.Add(new SsiItem(data, dataIndex, count + index - dataIndex));
				// Advances by the item's computed size, which has to match the bytes it consumed.
				dataIndex += ((SsiItem)newItems[newItems.Count-1]).GetByteLength();			
			}
			// An empty body produces an empty array.
			items = (SsiItem[])newItems.ToArray(typeof(SsiItem));
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// Header plus the encoded items; no count is written.
			int size = base.GetByteLength();
			foreach (SsiItem item in items)
			{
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
			foreach (SsiItem item in items)
			{
				item.WriteBytes(stream);
			}
		}

		/// <summary>
		/// Gets or sets the items to modify.
		/// </summary>
		public SsiItem[] Items
		{
			get { return items; }
			set {
				if (value == null) throw new ArgumentNullException("items");
				items = value;
			}
		}
	}
}
