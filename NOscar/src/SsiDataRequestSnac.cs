namespace Cynovo.NOscar
{
	/// <summary>
	/// Request the complete server side list.
	/// </summary>
	public sealed class SsiDataRequestSnac : Snac
	{
		/// <summary>
		/// SNAC family constant for SsiDataRequestSnac.
		/// </summary>
		public static ushort SnacFamily = 0x13;

		/// <summary>
		/// SNAC type constant for SsiDataRequestSnac.
		/// </summary>
		public static ushort SnacType = 0x04;
		
		/// <summary>
		/// Initializes a new SsiDataRequestSnac object.
		/// </summary>
		public SsiDataRequestSnac() : base(SnacFamily, SnacType)
		{
		}
		
		/// <summary>
		/// Create the SsiDataRequestSnac object from binary data.
		/// </summary>
		/// <param name="data">The binary data.</param>
		public SsiDataRequestSnac(byte[] data) : this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Create the SsiDataRequestSnac object from binary data in the specified byte array.
		/// </summary>
		public SsiDataRequestSnac(byte[] data, int index, int count) : base(data, index, count)
		{
		}
	}
}
