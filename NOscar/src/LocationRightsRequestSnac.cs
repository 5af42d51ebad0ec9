namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(02,02) - Request location rights.
	/// </summary>
	public sealed class LocationRightsRequestSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0002;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0002;

		/// <summary>
		/// Creates a new LocationRightsRequestSnac object.
		/// </summary>
		public LocationRightsRequestSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new LocationRightsRequestSnac object.
		/// </summary>
		public LocationRightsRequestSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new LocationRightsRequestSnac object.
		/// </summary>
		public LocationRightsRequestSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
