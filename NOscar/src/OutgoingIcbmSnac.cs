using System;
using System.IO;
using System.Text;


namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a family/toolversion datatype used by ClientReadySnac
	/// </summary>
	public sealed class FamilyToolVersion : IByteConvertible
	{
		/// <summary>
		/// The length of this structure in the binary protocol representation.
		/// </summary>
		public const int FixedSize = 8;

		/// <summary>
		/// Four 16-bit fields in wire order, 8 bytes in total, which equals FixedSize.
		/// </summary>
		ushort family;
		ushort version;
		ushort toolID;
		ushort toolVersion;

		/// <summary>
		/// Creates a new FamilyToolVersion object.
		/// </summary>
		public FamilyToolVersion(ushort family, ushort version,
			ushort toolID, ushort toolVersion)
		{
			Family = family;
			Version = version;
			ToolID = toolID;
			ToolVersion = toolVersion;
		}

		/// <summary>
		/// Creates a new FamilyToolVersion object.
		/// </summary>
		public FamilyToolVersion(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new FamilyToolVersion object.
		/// </summary>
		public FamilyToolVersion(byte[] data, int index, int count)
		{
			// Reads exactly 8 bytes from index and never consults count. The caller must make sure
			// they are available.
			int pos = index;

			family = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			version = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			toolID = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			toolVersion = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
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
		public void WriteBytes(Stream stream)
		{
			stream.Write(NetworkBitConverter.GetBytes(family), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(version), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(toolID), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(toolVersion), 0, 2);
		}

		/// <summary>
		/// Gets/sets the family.
		/// </summary>
		public ushort Family {
			get { return family; }
			set { family = value; }
		}

		/// <summary>
		/// Gets/sets the version.
		/// </summary>
		public ushort Version {
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Gets/sets the tool ID.
		/// </summary>
		public ushort ToolID {
			get { return toolID; }
			set { toolID = value; }
		}

		/// <summary>
		/// Gets/sets the tool version.
		/// </summary>
		public ushort ToolVersion {
			get { return toolVersion; }
			set { toolVersion = value; }
		}
	}

	/// <summary>
	/// Represents a SNAC(01,02) - Client Ready.
	/// </summary>
	public sealed class ClientReadySnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0001;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0002;

		FamilyToolVersion[] tools;

		/// <summary>
		/// Creates a new ClientReadySnac object.
		/// </summary>
		public ClientReadySnac(FamilyToolVersion[] tools) : base(SnacFamily, SnacType) {
			Tools = tools;
		}

		/// <summary>
		/// Creates a new ClientReadySnac object.
		/// </summary>
		public ClientReadySnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new ClientReadySnac object.
		/// </summary>
		public ClientReadySnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int pos = index + base.GetByteLength();

			// No count is sent, so the number of entries is the remaining bytes divided by 8. For
			// example, 37 bytes give 4 entries and the 5 left-over bytes are ignored.
			tools = new FamilyToolVersion[(count + index - pos) / 8];
			for (int i = 0; i < tools.Length; i++) {
				tools[i] = new FamilyToolVersion(data, pos, count + index - pos);
				pos += tools[i].GetByteLength();
			}
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// Only whole 8-byte entries are counted, so a re-serialized SNAC drops any left-over
			// bytes that were ignored while parsing.
			return base.GetByteLength() + tools.Length * FamilyToolVersion.FixedSize;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(Stream stream) {
			base.WriteBytes(stream);
			foreach (FamilyToolVersion ftv in tools)
				ftv.WriteBytes(stream);
		}

		/// <summary>
		/// Gets/sets the tool versions.
		/// </summary>
		public FamilyToolVersion[] Tools
		{
			get { return tools; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("tools");
				tools = value;
			}
		}
	}


	/// <summary>
	/// Represents a message fragment TLV structure.
	/// </summary>
	public sealed class MessageFragment : IByteConvertible
	{
		/// <summary>
		/// Wire form: a 1-byte identifier, a 1-byte version, a 2-byte data length, and then the
		/// data.
		/// </summary>
		byte identifier;
		byte version;
		byte[] data;

		/// <summary>
		/// Creates a new MessageFragment object.
		/// </summary>
		public MessageFragment(byte identifier, byte[] data) {
			Identifier = identifier;
			// Fragments built here always get version 0x01. Parsed fragments keep whatever version
			// was received.
			Version = 0x01;
			Data = data;
		}

		/// <summary>
		/// Creates a new MessageFragment object.
		/// </summary>
		public MessageFragment(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new MessageFragment object.
		/// </summary>
		public MessageFragment(byte[] data, int index, int count) {
			int pos = index;

			this.identifier = data[pos++];
			this.version = data[pos++];
			int length = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			// The length is checked against the bytes left after the 4-byte fragment header. For
			// example, if 10 bytes remain in the slice, a declared length of 7 leaves 6 bytes and
			// throws.
			if (length > count + index - pos)
				throw new ArgumentException("The fragment length exceeds the available data.", "data");
			this.data = new byte[length];
			for (int i = 0; i < this.data.Length; i++)
				this.data[i] = data[pos++];
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public int GetByteLength() {
			// 4 header bytes plus the data.
			return 4 + this.data.Length;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public void WriteBytes(Stream stream) {
			stream.WriteByte(this.identifier); // MessageFragment identifier
			stream.WriteByte(this.version); // MessageFragment version
			// The length prefix is a ushort, so data must be at most 65535 bytes for the prefix to
			// match the bytes that follow.
			stream.Write(NetworkBitConverter.GetBytes((ushort)this.data.Length), 0, 2); // data length
			foreach (byte b in data)
				stream.WriteByte(b);
		}

		/// <summary>
		/// Gets/sets the fragment identifier.
		/// </summary>
		public byte Identifier {
			get { return identifier; }
			set { identifier = value; }
		}

		/// <summary>
		/// Gets/sets the fragment version.
		/// </summary>
		public byte Version {
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Gets/sets the fragment data.
		/// </summary>
		public byte[] Data {
			get { return data; }
			set {
				if (value == null)
					throw new ArgumentNullException("data");
				this.data = value;
			}
		}
	}

	/// <summary>
	/// Represents the SNAC(04,06) - Outgoing ICBM Datagram.
	/// </summary>
	public sealed class OutgoingIcbmSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0004;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0006;

		byte[] icbmID;
		ushort channel;
		string screenname;
		TlvChain dataChain;

		/// <summary>
		/// Creates a new OutgoingIcbmSnac object.
		/// </summary>
		public OutgoingIcbmSnac(ushort channel, string screenname, TlvChain dataChain) : base (SnacFamily, SnacType) {
			// A newly built SNAC starts with an 8-byte cookie of zeros, because the IcbmID setter
			// accepts only exactly 8 bytes.
			IcbmID = new byte[8];
			Channel = channel;
			Screenname = screenname;
			DataChain = dataChain;
		}

		/// <summary>
		/// Creates a new OutgoingIcbmSnac object.
		/// </summary>
		public OutgoingIcbmSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new OutgoingIcbmSnac object.
		/// </summary>
		public OutgoingIcbmSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// Layout after the header: an 8-byte cookie, a 2-byte channel, a 1-byte screenname
			// length, the screenname in Tlv.Encoding, and then a TLV chain to the end of the
			// slice.
			int pos = index + base.GetByteLength();
			icbmID = new byte[8];
			for (int i = 0; i < icbmID.Length; i++)
				icbmID[i] = data[pos++];
			channel = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			// The length prefix is a single byte, so the screenname is at most 255 encoded bytes.
			int screennameLength = data[pos];
			// The 1 counts the length byte itself, since pos still points at it.
			if (1 + screennameLength > count + index - pos)
				throw new ArgumentException("The screenname length exceeds the available data.", "data");
			screenname = Tlv.Encoding.GetString(data, pos + 1, screennameLength);
			pos += 1 + screennameLength;
			dataChain = new TlvChain(data, pos, count + index - pos);
			pos += dataChain.GetByteLength();
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// Uses the encoded byte count, not the string length, so that the result matches what
			// WriteBytes emits for multi-byte characters.
			return base.GetByteLength() + 8 + 2 + (1 + Tlv.Encoding.GetByteCount(screenname)) +
				dataChain.GetByteLength();
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(Stream stream) {
			base.WriteBytes(stream);
			foreach (byte b in icbmID) // msg cookie
				stream.WriteByte(b);
			stream.Write(NetworkBitConverter.GetBytes(channel), 0, 2); // channel id
			byte[] temp = Tlv.Encoding.GetBytes(screenname);
			// The cast keeps only the low 8 bits, so the encoded screenname must be at most 255
			// bytes for the prefix to match the bytes written.
			stream.WriteByte((byte)temp.Length); // screenname length
			stream.Write(temp, 0, temp.Length); // screenname
			dataChain.WriteBytes(stream);
		}

		/// <summary>
		/// Gets/sets the ICBM ID.
		/// </summary>
		public byte[] IcbmID {
			get { return icbmID; }
			set {
				if (value == null)
					throw new ArgumentNullException("icbmID");
				if (value.Length != 8)
					throw new ArgumentException("The array IcbmID must have exactly 8 elements.", "icbmID");
				icbmID = value;
			}
		}

		/// <summary>
		/// Gets/sets the channel.
		/// </summary>
		public ushort Channel {
			get { return channel; }
			set { channel = value; }
		}

		/// <summary>
		/// Gets/sets the screenname.
		/// </summary>
		public string Screenname
		{
			get { return screenname; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("screenname");
				screenname = value;
			}
		}

		/// <summary>
		/// Gets/sets the TLV data chain.
		/// </summary>
		public TlvChain DataChain
		{
			get { return dataChain; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("dataChain");
				dataChain = value;
			}
		}
	}
}
