namespace Cynovo.NOscar
{
	/// <summary>
	/// Indicates no changes since last fetch.
	/// </summary>
	public sealed class SsiUnchangedSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;

		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x000F;

		/// <summary>
		/// Create a new instance of this SNAC
		/// </summary>
		public SsiUnchangedSnac()
			: base(SnacFamily, SnacType)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiUnchangedSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public SsiUnchangedSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiUnchangedSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiUnchangedSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
		}
	}
}
