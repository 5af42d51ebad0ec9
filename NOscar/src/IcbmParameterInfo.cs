using System;
using System.IO;


namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents the ICBM parameters.
	/// </summary>
	public sealed class IcbmParameterInfo : IByteConvertible
	{
		/// <summary>
		/// The length of this structure in the binary protocol representation.
		/// </summary>
		public const int FixedSize = 16;

		/// <summary>
		/// Fields are read and written in this order: 2 + 4 + 2 + 2 + 2 + 4 bytes, which totals the
		/// 16-byte FixedSize.
		/// </summary>
		ushort maxChannel;
		uint flags;
		ushort maxMessageLength;
		ushort maxSenderWarning;
		ushort maxReceiverWarning;
		uint minMessageInterval;

		/// <summary>
		/// Creates a new IcbmParameterInfo object.
		/// </summary>
		public IcbmParameterInfo()
		{
			// These defaults are what a new object holds before any field is set.
			MaxChannel = 0;
			Flags = 3;
			MaxMessageLength = 8000;
			MaxSenderWarning = 999;
			MaxReceiverWarning = 999;
			MinMessageInterval = 0;
		}

		/// <summary>
		/// Creates a new IcbmParameterInfo object.
		/// </summary>
		public IcbmParameterInfo(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new IcbmParameterInfo object.
		/// </summary>
		public IcbmParameterInfo(byte[] data, int index, int count)
		{
			// Reads exactly FixedSize bytes from index and never consults count, so the caller
			// must make sure 16 bytes are available.
			int pos = index;

			maxChannel = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			flags = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			maxMessageLength = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			maxSenderWarning = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			maxReceiverWarning = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			minMessageInterval = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public int GetByteLength()
		{
			return FixedSize;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public void WriteBytes(Stream stream) {
			// The write order must match the read order in the parsing constructor, or a written
			// structure will not parse back.
			stream.Write(NetworkBitConverter.GetBytes(maxChannel), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(flags), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(maxMessageLength), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(maxSenderWarning), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(maxReceiverWarning), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(minMessageInterval), 0, 4);
		}

		/// <summary>
		/// Gets/sets the max channel
		/// </summary>
		public ushort MaxChannel {
			get { return maxChannel; }
			set { maxChannel = value; }
		}

		/// <summary>
		/// Gets/sets the flags
		/// </summary>
		public uint Flags {
			get { return flags; }
			set { flags = value; }
		}

		/// <summary>
		/// Gets/sets the maximum message length
		/// </summary>
		public ushort MaxMessageLength {
			get { return maxMessageLength; }
			set { maxMessageLength = value; }
		}

		/// <summary>
		/// Gets/sets the maximum sender warning level
		/// </summary>
		public ushort MaxSenderWarning {
			get { return maxSenderWarning; }
			set { maxSenderWarning = value; }
		}

		/// <summary>
		/// Gets/sets the maximum receiver warning level
		/// </summary>
		public ushort MaxReceiverWarning {
			get { return maxReceiverWarning; }
			set { maxReceiverWarning = value; }
		}

		/// <summary>
		/// Gets/sets the minimum message interval
		/// </summary>
		public uint MinMessageInterval
		{
			get { return minMessageInterval; }
			set { minMessageInterval = value; }
		}
	}
}
