using System;
using System.Collections;
using System.IO;


namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents information about one rateclass.
	/// </summary>
	public sealed class RateClassInfo : IByteConvertible
	{
		/// <summary>
		/// The length of this structure in the binary protocol representation.
		/// </summary>
		public const int FixedSize = 30;
		/// <summary>
		/// Wire order: a 2-byte class and seven 4-byte values, 2 + 7 × 4 = 30 bytes, which equals
		/// FixedSize.
		/// </summary>
		ushort rateClass;
		uint windowSize;
		uint clearAverage;
		uint warnAverage;
		uint limitedAverage;
		uint disconnectAverage;
		uint currentAverage;
		uint maximalAverage;

		/// <summary>
		/// Creates a new RateClassInfo object.
		/// </summary>
		public RateClassInfo(ushort rateClass, uint windowSize, uint clearAverage,
			uint warnAverage, uint limitedAverage, uint disconnectAverage, uint currentAverage,
			uint maximalAverage)
		{
			RateClass = rateClass;
			WindowSize = windowSize;
			ClearAverage = clearAverage;
			WarnAverage = warnAverage;
			LimitedAverage = limitedAverage;
			DisconnectAverage = disconnectAverage;
			CurrentAverage = currentAverage;
			MaximalAverage = maximalAverage;
		}

		/// <summary>
		/// Creates a new RateClassInfo object.
		/// </summary>
		public RateClassInfo(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new RateClassInfo object.
		/// </summary>
		public RateClassInfo(byte[] data, int index, int count)
		{
			// Reads exactly 30 bytes from index and never consults count. The caller checks that
			// enough data remains.
			int pos = index;

			rateClass = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			windowSize = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			clearAverage = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			warnAverage = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			limitedAverage = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			disconnectAverage = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			currentAverage = NetworkBitConverter.ToUInt32(data, pos);
			pos += 4;
			maximalAverage = NetworkBitConverter.ToUInt32(data, pos);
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
		public void WriteBytes(Stream stream)
		{
			// The write order must match the read order in the parsing constructor.
			stream.Write(NetworkBitConverter.GetBytes(rateClass), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(windowSize), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(clearAverage), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(warnAverage), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(limitedAverage), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(disconnectAverage), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(currentAverage), 0, 4);
			stream.Write(NetworkBitConverter.GetBytes(maximalAverage), 0, 4);
		}

		/// <summary>
		/// Gets/sets the rate class ID
		/// </summary>
		public ushort RateClass {
			get { return rateClass; }
			set { rateClass = value; }
		}

		/// <summary>
		/// Gets/sets the window size
		/// </summary>
		public uint WindowSize {
			get { return windowSize; }
			set { windowSize = value; }
		}

		/// <summary>
		/// Gets/sets the clear level
		/// </summary>
		public uint ClearAverage {
			get { return clearAverage; }
			set { clearAverage = value; }
		}

		/// <summary>
		/// Gets/sets the warning level
		/// </summary>
		public uint WarnAverage {
			get { return warnAverage; }
			set { warnAverage = value; }
		}

		/// <summary>
		/// Gets/sets the limit level
		/// </summary>
		public uint LimitedAverage {
			get { return limitedAverage; }
			set { limitedAverage = value; }
		}

		/// <summary>
		/// Gets/sets the disconnect level
		/// </summary>
		public uint DisconnectAverage {
			get { return disconnectAverage; }
			set { disconnectAverage = value; }
		}

		/// <summary>
		/// Gets/sets the current level
		/// </summary>
		public uint CurrentAverage {
			get { return currentAverage; }
			set { currentAverage = value; }
		}

		/// <summary>
		/// Gets/sets the maximal level
		/// </summary>
		public uint MaximalAverage {
			get { return maximalAverage; }
			set { maximalAverage = value; }
		}
	}

	/// <summary>
	/// Represents a family/type datatype used in RateClassCommand
	/// </summary>
	public sealed class FamilyType : IByteConvertible
	{
		/// <summary>
		/// The length of this structure in the binary protocol representation.
		/// </summary>
		public const int FixedSize = 4;
		/// <summary>
		/// Two 16-bit fields, 4 bytes in total, which equals FixedSize.
		/// </summary>
		ushort family;
		ushort type;

		/// <summary>
		/// Creates a new FamilyType object.
		/// </summary>
		public FamilyType(ushort family, ushort type)
		{
			Family = family;
			Type = type;
		}

		/// <summary>
		/// Creates a new FamilyType object.
		/// </summary>
		public FamilyType(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new FamilyType object.
		/// </summary>
		public FamilyType(byte[] data, int index, int count) {
			// Reads exactly 4 bytes from index and never consults count.
			int pos = index;

			family = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			type = NetworkBitConverter.ToUInt16(data, pos);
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
		public void WriteBytes(Stream stream) {
			stream.Write(NetworkBitConverter.GetBytes(family), 0, 2);
			stream.Write(NetworkBitConverter.GetBytes(type), 0, 2);
		}

		/// <summary>
		/// Gets/sets the family.
		/// </summary>
		public ushort Family {
			get { return family; }
			set { family = value; }
		}

		/// <summary>
		/// Gets/sets the type.
		/// </summary>
		public ushort Type
		{
			get { return type; }
			set { type = value; }
		}
	}

	/// <summary>
	/// Represents the command blocks for one rateclass.
	/// </summary>
	public sealed class RateClassCommand : IByteConvertible
	{
		/// <summary>
		/// Wire form: a 2-byte class ID, a 2-byte command count, and then that many 4-byte
		/// FamilyType entries.
		/// </summary>
		ushort rateClass;
		FamilyType[] commands;

		/// <summary>
		/// Creates a new RateClassCommand object.
		/// </summary>
		public RateClassCommand(ushort rateClass, FamilyType[] commands)
		{
			RateClass = rateClass;
			Commands = commands;
		}

		/// <summary>
		/// Creates a new RateClassCommand object.
		/// </summary>
		public RateClassCommand(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new RateClassCommand object.
		/// </summary>
		public RateClassCommand(byte[] data, int index, int count) {
			int pos = index;

			rateClass = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			int commandCount = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			// The count is checked before allocating, so an oversized count throws instead of
			// creating a large array. For example, 3 commands need 12 bytes after the two header
			// fields.
			if (commandCount * FamilyType.FixedSize > count + index - pos)
				throw new ArgumentException("The command count exceeds the available data.", "data");
			commands = new FamilyType[commandCount];

			for (int i = 0; i < commands.Length; i++) {
				commands[i] = new FamilyType(data, pos, count + index - pos);
				pos += commands[i].GetByteLength();
			}
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public int GetByteLength()
		{
			// 4 header bytes plus 4 per FamilyType. For example, 3 commands give 16 bytes.
			return 4 + commands.Length * 4;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public void WriteBytes(Stream stream) {
			stream.Write(NetworkBitConverter.GetBytes(rateClass), 0, 2);
			// The count is written as a ushort, so at most 65535 commands fit.
			stream.Write(NetworkBitConverter.GetBytes((ushort)commands.Length), 0, 2); // commands length
			foreach (FamilyType command in commands)
				command.WriteBytes(stream);
		}
		/// <summary>
		/// Gets/sets the command blocks
		/// </summary>
		public FamilyType[] Commands
		{
			get { return commands; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("commands");
				commands = value;
			}
		}

		/// <summary>
		/// Gets/sets the rate class ID
		/// </summary>
		public ushort RateClass
		{
			get { return rateClass; }
			set { rateClass = value; }
		}
	}

	/// <summary>
	/// Represents the SNAC(01,07) - Rate guidelines for connection.
	/// </summary>
	public sealed class RateInfoSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0001;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0007;

		/// <summary>
		/// Wire form: a 2-byte info count, the info blocks, and then command blocks with no count
		/// of their own.
		/// </summary>
		RateClassInfo[] infoBlocks;
		RateClassCommand[] commandsBlocks;

		/// <summary>
		/// Creates a new RateInfoSnac object.
		/// </summary>
		public RateInfoSnac(RateClassInfo[] infoBlocks, RateClassCommand[] commandsBlocks) : base (SnacFamily, SnacType) {
			InfoBlocks = infoBlocks;
			CommandsBlocks = commandsBlocks;
		}

		/// <summary>
		/// Creates a new RateInfoSnac object.
		/// </summary>
		public RateInfoSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new RateInfoSnac object.
		/// </summary>
		public RateInfoSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int pos = index + base.GetByteLength();

			int infoCount = NetworkBitConverter.ToUInt16(data, pos);
			pos += 2;
			// Each info block is 30 bytes. For example, a count of 2 needs 60 bytes after the
			// count field, or this throws.
			if (infoCount * RateClassInfo.FixedSize > count + index - pos)
				throw new ArgumentException("The rate class count exceeds the available data.", "data");
			infoBlocks = new RateClassInfo[infoCount];
			for (int i = 0; i < infoBlocks.Length; i++) {
				infoBlocks[i] = new RateClassInfo(data, pos, count + index - pos);
				pos += infoBlocks[i].GetByteLength();
			}

			// The number of command blocks is not sent. Blocks are read until the slice ends, and
			// each block's own length advances pos.
			ArrayList ar = new ArrayList();
			while (pos < index + count) {
				ar.Add(new RateClassCommand(data, pos, count + index - pos));
				pos += ((RateClassCommand)ar[ar.Count - 1]).GetByteLength();
			}
			commandsBlocks = (RateClassCommand[])ar.ToArray(typeof(RateClassCommand));
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// Running total: the header, the 2-byte info count, 30 bytes per info block, and then
			// each command block's own length.
			int icbmParameterInfo = base.GetByteLength() + 2 + infoBlocks.Length * RateClassInfo.FixedSize;

			foreach (RateClassCommand rcc in commandsBlocks)
				icbmParameterInfo += rcc.GetByteLength();

			return icbmParameterInfo;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(Stream stream) {
			base.WriteBytes(stream);
			// Only the info blocks get a count. Command blocks follow with no count, matching the
			// parser, which reads them to the end.
			stream.Write(NetworkBitConverter.GetBytes((ushort)infoBlocks.Length), 0, 2);
			foreach (RateClassInfo info in infoBlocks)
				info.WriteBytes(stream);
			foreach (RateClassCommand com in commandsBlocks)
				com.WriteBytes(stream);
		}

		/// <summary>
		/// Gets/sets the info blocks.
		/// </summary>
		public RateClassInfo[] InfoBlocks
		{
			get { return infoBlocks; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("infoBlocks");
				infoBlocks = value;
			}
		}

		/// <summary>
		/// Gets/sets the command blocks.
		/// </summary>
		public RateClassCommand[] CommandsBlocks
		{
			get { return commandsBlocks; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("commandsBlocks");
				commandsBlocks = value;
			}
		}
	}

	/// <summary>
	/// Represents the SNAC(01,08) - Rate guidelines response.
	/// </summary>
	public sealed class RateAckSnac : Snac
	{
		/// <summary>
		/// Indicates which SNAC family this structure is used for.
		/// </summary>
		public static ushort SnacFamily = 0x0001;

		/// <summary>
		/// Indicates which SNAC subtype this structure is used for.
		/// </summary>
		public static ushort SnacType = 0x0008;

		ushort[] classes;

		/// <summary>
		/// Creates a new RateAckSnac object.
		/// </summary>
		public RateAckSnac(ushort[] classes) : base(SnacFamily, SnacType) {
			Classes = classes;
		}

		/// <summary>
		/// Creates a new RateAckSnac object.
		/// </summary>
		public RateAckSnac(byte[] data)
			: this(data, 0, data.Length)
		{ }

		/// <summary>
		/// Creates a new RateAckSnac object.
		/// </summary>
		public RateAckSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			int pos = index + base.GetByteLength();

			// No count is sent, so the number of classes is the remaining bytes divided by 2. For
			// example, 7 bytes give 3 classes and the odd byte is ignored.
			this.classes = new ushort[(count + index - pos) / 2];
			for (int i = 0; i < classes.Length; i++) {
				classes[i] = NetworkBitConverter.ToUInt16(data, pos);
				pos += 2;
			}
		}

		/// <summary>
		/// Gets the length of this structure in the binary protocol representation.
		/// </summary>
		public override int GetByteLength() {
			// 2 bytes per class after the header.
			return base.GetByteLength() + classes.Length * 2;
		}

		/// <summary>
		/// Writes this object to a stream.
		/// </summary>
		public override void WriteBytes(Stream stream) {
			base.WriteBytes(stream);
			foreach (ushort cl in classes)
				stream.Write(NetworkBitConverter.GetBytes(cl), 0, 2);
		}

		/// <summary>
		/// Gets/sets the classes.
		/// </summary>
		public ushort[] Classes
		{
			get { return classes; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("classes");
				classes = value;
			}
		}
	}
}
