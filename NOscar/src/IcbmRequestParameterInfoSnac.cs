namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(04,04) - Requests ICBM parameters.
	/// </summary>
	public sealed class IcbmRequestParameterInfoSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0004;

		/// <summary>
		/// Creates a new IcbmRequestParameterInfoSnac object.
		/// </summary>
		public IcbmRequestParameterInfoSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new IcbmRequestParameterInfoSnac object.
		/// </summary>
		public IcbmRequestParameterInfoSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new IcbmRequestParameterInfoSnac object.
		/// </summary>
		public IcbmRequestParameterInfoSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
