using System.Net.Sockets;


namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(01,0E) - Request own user info.
	/// </summary>
	public sealed class MyInfoRequestSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0001;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x000E;

		/// <summary>
		/// Creates a new MyInfoRequestSnac object.
		/// </summary>
		public MyInfoRequestSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new MyInfoRequestSnac object.
		/// </summary>
		public MyInfoRequestSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new MyInfoRequestSnac object.
		/// </summary>
		public MyInfoRequestSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
