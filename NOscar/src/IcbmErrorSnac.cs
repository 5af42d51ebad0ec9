namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the SNAC(04,01) - ICBM Error
	/// </summary>
	public sealed class IcbmErrorSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0001;

		IcbmErrorCode errorCode;

		/// <summary>
		/// Creates a new IcbmErrorSnac object.
		/// </summary>
		public IcbmErrorSnac(IcbmErrorCode errorCode)
			: base (SnacFamily, SnacType) {
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Creates a new IcbmErrorSnac object.
		/// </summary>
		public IcbmErrorSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new IcbmErrorSnac object.
		/// </summary>
		public IcbmErrorSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// The error code follows the SNAC header. base.GetByteLength is used because the
			// override would add the 2 code bytes.
			int pos = index + base.GetByteLength();
			errorCode = (IcbmErrorCode)NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// Plus 2 for the error code.
			return base.GetByteLength() + 2;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(System.IO.Stream stream) {
			base.WriteBytes(stream);
			// Written big-endian, in the same place the parser reads it.
			stream.Write(NetworkBitConverter.GetBytes((ushort)errorCode), 0, 2);
		}

		/// <summary>
		/// Gets/sets the error code.
		/// </summary>
		public IcbmErrorCode ErrorCode
		{
			get { return errorCode; }
			set { errorCode = value; }
		}
	}

	/// <summary>
	/// Represents the SNAC(04,0C) - Ack ICBM
	/// </summary>
	public sealed class ImAckSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x000C;

		/// <summary>
		/// Creates a new ImAckSnac object.
		/// </summary>
		public ImAckSnac() : base(SnacFamily, SnacType) { }

		/// <summary>
		/// Creates a new ImAckSnac object.
		/// </summary>
		public ImAckSnac(byte[] data) : this(data, 0, data.Length) { }

		/// <summary>
		/// Creates a new ImAckSnac object.
		/// </summary>
		public ImAckSnac(byte[] data, int index, int count) : base(data, index, count) { }
	}
}
