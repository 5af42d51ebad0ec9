using System;


namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a SNAC(04,05) - ICBM Parameters response.
	/// </summary>
	public sealed class IcbmParameterInfoSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0005;

		IcbmParameterInfo parameterInfo;

		/// <summary>
		/// Creates a new IcbmParameterInfoSnac object.
		/// </summary>
		public IcbmParameterInfoSnac(IcbmParameterInfo parameterInfo) : base (SnacFamily, SnacType) {
			ParameterInfo = parameterInfo;
		}

		/// <summary>
		/// Creates a new IcbmParameterInfoSnac object.
		/// </summary>
		public IcbmParameterInfoSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new IcbmParameterInfoSnac object.
		/// </summary>
		public IcbmParameterInfoSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// The payload starts right after the SNAC header. count + index - pos is the number of
			// bytes left in the slice.
			int pos = index + base.GetByteLength();
			parameterInfo = new IcbmParameterInfo(data, pos, count + index - pos);
			pos += parameterInfo.GetByteLength();
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// The length comes from FixedSize rather than from the object, so it is always the
			// header plus 16 bytes.
			return base.GetByteLength() + IcbmParameterInfo.FixedSize;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(System.IO.Stream stream) {
			base.WriteBytes(stream);
			parameterInfo.WriteBytes(stream);
		}

		/// <summary>
		/// Gets/sets the parameter info
		/// </summary>
		public IcbmParameterInfo ParameterInfo {
			get { return parameterInfo; }
			set {
				// Null is rejected so that WriteBytes always has a structure to write.
				if (value == null)
					throw new ArgumentNullException("parameterInfo");
				parameterInfo = value;
			}
		}
	}
}
