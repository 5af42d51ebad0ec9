using System;
using System.IO;
using System.Text;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Simple acknowledgment that last changes were committed
	/// </summary>
	public sealed class SsiAckSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0013;
		
		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x000E;
		
		/// <summary>
		/// Each result occupies two bytes on the wire, with no count prefix.
		/// </summary>
		SsiAckSnacResult[] results;

		/// <summary>
		/// Creates a new instance of the <see cref="SsiAckSnac"/> class.
		/// </summary>
		/// <param name="results"></param>
		public SsiAckSnac(SsiAckSnacResult[] results)
			: base(SnacFamily, SnacType)
		{
			// Set through the property so that a null array is rejected.
			Results = results;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiAckSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public SsiAckSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="SsiAckSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public SsiAckSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int dataIndex = index + base.GetByteLength();
			// An empty body is accepted and yields an empty result array.
			if (count < 0 || index + count > data.Length || index + count - dataIndex < 0)
				throw new ArgumentOutOfRangeException("count");
			// The body length is halved and rounded down, so a trailing odd byte is ignored. E.g.
			// 7 body bytes give 3 results.
			results = new SsiAckSnacResult[(count + index - dataIndex) / 2];
			for (int i = 0; i < results.Length; i++) {
				results[i] = (SsiAckSnacResult)NetworkBitConverter.ToUInt16(data, dataIndex);
				dataIndex += 2;
			}
		}
		
		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// Two bytes per result after the SNAC header.
			return base.GetByteLength() + results.Length*2;
		}
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			foreach (SsiAckSnacResult result in results) {
				stream.Write(NetworkBitConverter.GetBytes((ushort)result), 0, 2);
			}
		}
		
		/// <summary>
		/// Gets or sets the results.
		/// </summary>
		public SsiAckSnacResult[] Results
		{
			get { return results; }
			set {
				if (value == null) throw new ArgumentNullException("results");
				results = value;
			}
		}
	}
}
