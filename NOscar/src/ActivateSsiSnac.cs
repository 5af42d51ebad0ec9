namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(13,07) - Simple buddy list activation.
	/// </summary>
	public sealed class ActivateSsiSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0013;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0007;

		/// <summary>
		/// Creates a new ActivateSsiSnac object.
		/// </summary>
		public ActivateSsiSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new ActivateSsiSnac object.
		/// </summary>
		public ActivateSsiSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new ActivateSsiSnac object.
		/// </summary>
		public ActivateSsiSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
