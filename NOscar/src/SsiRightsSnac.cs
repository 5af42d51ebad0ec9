using System;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(13,03) - Simple Buddy List (SSI) Rights.
	/// </summary>
	public sealed class SsiRightsSnac : TlvBasedSnac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0013;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0003;

		/// <summary>
		/// Creates a new SsiRightsSnac object.
		/// </summary>
		public SsiRightsSnac(byte[] data) : base(SnacFamily, SnacType) {
			// The single-array constructor builds a new SNAC and stores the bytes as TLV type 4.
			// It does not parse wire data, so use the three-argument form for parsing.
			Data = data;
		}

		/// <summary>
		/// Creates a new SsiRightsSnac object.
		/// </summary>
		public SsiRightsSnac(byte[] data, int index, int count) : base(data, index, count) { }

		/// <summary>
		/// Gets the data from this structure.
		/// </summary>
		public byte[] Data {
			// The data lives only in the chain under TLV type 4, and no separate field is kept.
			get { return Chain.GetData(4); }
			set {
				if (value == null)
					throw new ArgumentNullException("data");
				Chain.SetData(4, value);
			}
		}
	}
}
