namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(13,02) - Simple Buddy List (SSI) Rights Request.
	/// </summary>
	public sealed class SsiRightsRequestSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0013;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0002;

		/// <summary>
		/// Creates a new SsiRightsRequestSnac object.
		/// </summary>
		public SsiRightsRequestSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new SsiRightsRequestSnac object.
		/// </summary>
		public SsiRightsRequestSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new SsiRightsRequestSnac object.
		/// </summary>
		public SsiRightsRequestSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
