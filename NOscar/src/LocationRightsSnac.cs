namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(02,03) - Location rights reply.
	/// </summary>
	public sealed class LocationRightsSnac : TlvBasedSnac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0002;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0003;

		/// <summary>
		/// Creates a new LocationRightsSnac object.
		/// </summary>
		public LocationRightsSnac(ushort maxInfoLength) : base(SnacFamily, SnacType) {
			// The value is not kept in a field. It is stored in the TLV chain as type 1.
			MaxInfoLength = maxInfoLength;
		}

		/// <summary>
		/// Creates a new LocationRightsSnac object.
		/// </summary>
		public LocationRightsSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new LocationRightsSnac object.
		/// </summary>
		public LocationRightsSnac(byte[] data, int index, int count) : base(data, index, count) { }

		/// <summary>
		/// Gets/sets the maximum info length.
		/// </summary>
		public ushort MaxInfoLength {
			// Both accessors go through the chain, so this property and TLV type 1 always show the
			// same value.
			get { return Chain.GetShort(1); }
			set { Chain.SetShort(1, value); }
		}
	}
}
