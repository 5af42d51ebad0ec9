using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Cynovo.NOscar
{
	/// <summary>
	/// A TLV type-length-value) is servlet data formatted as a two byte type,
	/// two byte length, and then the value (of length 'Length').
	/// There are several predefined TLVs, some of which are flags only (with no value section).
	/// This class is a variable sized collection of them. It is comparable to a Hashtable.
	/// </summary>
	[Serializable()]
	public sealed class TlvChain : IEnumerable, IByteConvertible
	{
		/// <summary>
		/// Used to cache empty byte arrays and save some memory.
		/// Make sure that you never return this array to an outside caller.
		/// </summary>
		public static readonly byte[] EmptyByteArray = new byte[0];
		
		/// <summary>
		/// TLVs are keyed by boxed ushort type, so each type holds one value. ListDictionary keeps
		/// insertion order, and that order is the write order.
		/// </summary>
		ListDictionary hash = new ListDictionary();
		
		/// <summary>
		/// Creates a new, empty TlvChain.
		/// </summary>
		public TlvChain()
		{
		}
		
		/// <summary>
		/// Creates a TlvChain containing all tlvs in the data.
		/// </summary>
		public TlvChain(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a TlvChain containing all tlvs in the specified range of a byte array.
		/// </summary>
		/// <param name="data">The array containing the tlv chain.</param>
		/// <param name="index">The index in the array where the data begins.</param>
		/// <param name="byteCount">How many bytes of tlv data exist in the array.
		/// This is (NOT the number of tlvs) * 4 + (sum of all data lengths).
		/// </param>
		public TlvChain(byte[] data, int index, int byteCount)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (index < 0 || index > data.Length) throw new ArgumentOutOfRangeException("index");
			// The range is checked against data.Length - index, so index + byteCount cannot
			// overflow.
			if (byteCount < 0 || byteCount > data.Length - index) throw new ArgumentOutOfRangeException("byteCount");
			int i = index;
			int end = index + byteCount;
			while (i < end) {
				// A trailing header shorter than 4 bytes, or a value cut short, ends parsing
				// without an error. TLVs read before that point are kept. For example, 00 01 00 02
				// AA BB gives type 1 with value {AA, BB} and uses 6 bytes.
				if (end - i < 4) break;
				ushort type = NetworkBitConverter.ToUInt16(data, i);
				i += 2;
				ushort length = NetworkBitConverter.ToUInt16(data, i);
				i += 2;
				if (length > end - i) break;
				byte[] value = new byte[length];
				Array.Copy(data, i, value, 0, length);
				i += length;
				// If a type appears twice, the later value replaces the earlier one.
				hash[type] = value;
			}
		}
		
		/// <summary>
		/// Creates a TlvChain containing all tlvs in the specified range of a byte array.
		/// </summary>
		/// <param name="data">The array containing the tlv chain.</param>
		/// <param name="index">The index in the array where the data begins.</param>
		/// <param name="tlvCount">How many tlv's the array contains.</param>
		public static TlvChain FromData(byte[] data, int index, int tlvCount)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (index < 0 || index > data.Length) throw new ArgumentOutOfRangeException("index");
			TlvChain chain = new TlvChain();
			// Reading stops after tlvCount TLVs or at the end of the array, whichever comes first.
			// A zero or negative count gives an empty chain. The caller cannot learn how many
			// bytes were used.
			for(int i = 0; i < tlvCount; ++i) {
				if (data.Length - index < 4) break;
				ushort type = NetworkBitConverter.ToUInt16(data, index);
				index += 2;
				ushort length = NetworkBitConverter.ToUInt16(data, index);
				index += 2;
				if (length > data.Length - index) break;
				byte[] value = new byte[length];
				Array.Copy(data, index, value, 0, length);
				index += length;
				chain.hash[type] = value;
			}
			return chain;
		}
		
		/// <summary>
		/// Gets or sets an indexed type value.
		/// Returns null if not type is not included in this chain.
		/// </summary>
		public byte[] this[ushort type] {
			// The getter returns the stored array itself, and the setter stores the caller's
			// reference. Changes to either array show up in the chain.
			get { return (byte[])hash[type]; }
			set {
				if (value == null)
					hash.Remove(type);
				else
					hash[type] = value;
			}
		}
		
		#region Interface Implementations
		IEnumerator IEnumerable.GetEnumerator()
		{
			return hash.Values.GetEnumerator();
		}
		#endregion
		
		#region Explicit TLV Getters and Setters
		/// <summary>
		/// Gets the indexed TLV value as a byte array.
		/// </summary>
		public byte[] GetData(ushort type)
		{
			return this[type];
		}
		
		/// <summary>
		/// Sets the indexed TLV value as a byte array. Null values are removed.
		/// </summary>
		public void SetData(ushort type, byte[] value)
		{
			this[type] = value;
		}
		
		/// <summary>
		/// Sets the indexed TLV value as a byte array of length 0.
		/// </summary>
		public void SetFlag(ushort type)
		{
			// A zero-length value is written as a 4-byte header with no value bytes.
			this[type] = EmptyByteArray;
		}
		
		/// <summary>
		/// Removes the TLV.
		/// </summary>
		public void Remove(ushort type)
		{
			this[type] = null;
		}
		
		/// <summary>
		/// Gets the indexed TLV value as a String. Returns null if not found.
		/// </summary>
		public string GetString(ushort type)
		{
			byte[] data = this[type];
			if (data == null) return null;
			return Tlv.Encoding.GetString(data);
		}
		
		/// <summary>
		/// Sets the indexed TLV value as a String. Nulls are removed.
		/// </summary>
		public void SetString(ushort type, string value)
		{
			if (value == null)
				this[type] = null;
			else
				this[type] = Tlv.Encoding.GetBytes(value);
		}
		
		/// <summary>
		/// Gets the indexed TLV value as a Short. Returns 0 if not found.
		/// </summary>
		public ushort GetShort(ushort type)
		{
			byte[] data = this[type];
			// Values shorter than 2 bytes read as 0, and bytes past the first two are ignored. The
			// same rule applies to GetInt with 4 bytes.
			if (data == null || data.Length < 2) return 0;
			return NetworkBitConverter.ToUInt16(data, 0);
		}
		
		/// <summary>
		/// Sets the indexed TLV value as a Short.
		/// </summary>
		public void SetShort(ushort type, ushort value)
		{
			this[type] = NetworkBitConverter.GetBytes(value);
		}
		
		/// <summary>
		/// Gets the indexed TLV value as an Int. Returns 0 if not found.
		/// </summary>
		public uint GetInt(ushort type)
		{
			byte[] data = this[type];
			if (data == null || data.Length < 4) return 0;
			return NetworkBitConverter.ToUInt32(data, 0);
		}
		
		/// <summary>
		/// Sets the indexed TLV value as an Int.
		/// </summary>
		public void SetInt(ushort type, uint value)
		{
			this[type] = NetworkBitConverter.GetBytes(value);
		}
		#endregion
		
		/// <summary>
		/// Gets the amount of bytes needed to write the complete chain.
		/// </summary>
		public int GetByteLength()
		{
			int length = 0;
			foreach (byte[] data in hash.Values) {
				// Each TLV needs a 4-byte header plus its value. The checked addition throws
				// OverflowException instead of wrapping.
				length = checked(length + (4 + data.Length));
			}
			return length;
		}
		
		/// <summary>
		/// Gets the number of TLV's in this chain.
		/// </summary>
		public int Count => hash.Count;
		
		/// <summary>
		/// Writes this TLV chain to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			foreach (DictionaryEntry en in hash) {
				byte[] data = (byte[])en.Value;
				Tlv.Write((ushort)en.Key, data, stream);
			}
		}
		
		/// <summary>
		/// Returns a byte array containing all tlvs of this chain.
		/// </summary>
		public byte[] ToByteArray()
		{
			// The buffer is sized exactly because the MemoryStream cannot expand past it.
			byte[] b = new byte[GetByteLength()];
			using (MemoryStream w = new MemoryStream(b, true)) {
				WriteBytes(w);
			}
			return b;
		}
	}
	
	public sealed class Tlv
	{
		/// <summary>
		/// ISO 8859-1 maps every byte from 0 to 255 to one character, so any value decodes and
		/// round-trips through GetString and SetString.
		/// </summary>
		internal static Encoding Encoding = Encoding.GetEncoding("ISO8859-1");
		private Tlv() {}
		
		/// <summary>
		/// The DateTime value 1970-1-1.
		/// This is used by AIM as 'null' DateTime.
		/// </summary>
		public static readonly DateTime NullDate = new DateTime(1970, 1, 1);
		
		public static void Write(ushort type, byte[] data, Stream target)
		{
			if (data == null) throw new ArgumentNullException("data");
			byte[] buffer = new byte[4];
			NetworkBitConverter.PutBytes(buffer, 0, type);
			// A value longer than 65535 bytes throws before anything is written to the stream. For
			// example, type 5 with a 3-byte value writes 00 05 00 03 followed by the 3 value
			// bytes.
			NetworkBitConverter.PutBytes(buffer, 2, checked((ushort)data.Length));
			target.Write(buffer, 0, buffer.Length);
			target.Write(data, 0, data.Length);
		}
	}
}
