using System;
using System.IO;

namespace Cynovo.NOscar {
	/// <summary>
	/// Represensts a SNAC-family with its version number.
	/// </summary>
	public sealed class FamilyVersion : IByteConvertible {
		/// <summary>
		/// Size of this instance in bytes.
		/// </summary>
		public const int FixedSize = 4;

		private ushort family;
		private ushort version;

		/// <summary>
		/// Creates a new object of type <see cref="FamilyVersion"/>.
		/// </summary>
		public FamilyVersion (ushort family, ushort version) { 
			Family = family; Version = version; 
			}

		/// <summary>
		/// Creates a new object of type <see cref="FamilyVersion"/> out of data.
		/// </summary>
		/// <param name="data">The bytes of this object.</param>
		public FamilyVersion (byte[] data) : this (data, 0, data.Length) {}

		/// <summary>
		/// Creates a new object of type <see cref="FamilyVersion"/> out of data.
		/// </summary>
		public FamilyVersion (byte[] data, int index, int count)
			{
			// count is not consulted. Exactly four bytes are read from index, and
			// NetworkBitConverter throws if they are not all inside data.
			int i = index;

			// Both halves are big-endian: bytes 00 01 00 04 give family 1 and version 4.
			family = NetworkBitConverter.ToUInt16 (data, i); i += 2;
			version = NetworkBitConverter.ToUInt16 (data, i); i += 2;
			}
		
		/// <summary>
		/// Gets the byte length of this instance.
		/// </summary>
		public int GetByteLength() { return FixedSize; }

		/// <summary>
		/// Writes this instance's data in byte form to the stream.
		/// </summary>
		/// <param name="stream">The stream to write to.</param>
		public void WriteBytes(System.IO.Stream stream)
			{
			// Each field is written as 2 bytes in network order, matching FixedSize of 4 and the
			// parsing constructor.
			stream.Write (NetworkBitConverter.GetBytes (family), 0, 2);
			stream.Write (NetworkBitConverter.GetBytes (version), 0, 2);
			}

		public ushort Family {
			get { return family; }
			set { family = value; }
			}

		public ushort Version {
			get { return version; }
			set { version = value; }
			}
		}
}
