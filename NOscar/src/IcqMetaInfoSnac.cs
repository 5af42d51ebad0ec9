/*
 * Builds and parses the ICQ meta-info payload of SNAC family 0x15, which is kept as entry 1 of the
 * SNAC's Chain. The payload is little endian: a length word, the owner UIN, the info type, a
 * sequence number, an optional sub-type, and then the data. Outgoing data is held either as bytes
 * or as an IByteConvertible that is serialized only when needed. WriteBytes encodes the payload
 * into the chain just before the base class writes the SNAC. GetByteLength removes the stale chain
 * entry, so the base length leaves it out and the fresh size is added.
 */
using System;
using System.IO;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{

public class IcqMetaInfoSnac : TlvBasedSnac
{
	public static ushort SnacFamily = 0x15;
	
	/// <summary>
	/// Shared across all instances. The constructor advances it under a lock on the type, so the
	/// first SNAC gets 1 and 65535 wraps to 0.
	/// </summary>
	static ushort activeSequenceNumber = 0;
	
	int ownerUin;
	IcqMetaInfoType infoType;
	ushort infoSequenceNumber;
	ushort infoSubType;
	byte[] infoData;
	IByteConvertible infoDataConvertible;
	
	private IcqMetaInfoSnac(int ownerUin, IcqMetaInfoType infoType, ushort snacType) : base(SnacFamily, snacType)
	{
		lock (typeof(IcqMetaInfoSnac)) {
			if (activeSequenceNumber == ushort.MaxValue)
				activeSequenceNumber = 0;
			else
				activeSequenceNumber++;
			InfoSequenceNumber = activeSequenceNumber;
		}
		OwnerUin = ownerUin;
		InfoType = infoType;
	}
	
	public IcqMetaInfoSnac(int ownerUin, IcqMetaInfoType infoType, IByteConvertible infoData, ushort snacType) : this(ownerUin, infoType, snacType)
	{
		this.infoDataConvertible = infoData;
	}
	
	public IcqMetaInfoSnac(int ownerUin, IcqMetaInfoType infoType, byte[] infoData, ushort snacType) : this(ownerUin, infoType, snacType)
	{
		InfoData = infoData;
	}
	
	/// <summary>
	/// Reads chain entry 1. The UIN is at offset 2, the info type at 6 and the sequence number at
	/// 8. With a sub-type, the sub-type is at 10 and the data starts at 12; without one, the data
	/// starts at 10. For example, a 16-byte request chunk yields 4 data bytes.
	/// </summary>
	public IcqMetaInfoSnac(byte[] data, int index, int count) : base(data, index, count)
	{
		if (!BitConverter.IsLittleEndian)
			throw new NotImplementedException("IcqMetaInfoSnac is only implemented for little endian machines!");
		byte[] chunk = Chain[1];
		this.ownerUin = LEBitConverter.ToInt32(chunk, 2);
		this.infoType = (IcqMetaInfoType)LEBitConverter.ToUInt16(chunk, 6);
		this.infoSequenceNumber = LEBitConverter.ToUInt16(chunk, 8);
		if (HasSubType) {
			this.infoSubType = LEBitConverter.ToUInt16(chunk, 10);
			this.infoData = SliceArray(chunk, 12, chunk.Length - 12);
		} else {
			this.infoData = SliceArray(chunk, 10, chunk.Length - 10);
		}
	}
	
	/// <summary>
	/// Meta information requests and responses carry a sub-type before their data.
	/// </summary>
	bool HasSubType {
		get { return infoType == IcqMetaInfoType.MetaInformationRequest || infoType == IcqMetaInfoType.MetaInformationResponse; }
	}
	
	/// <summary>
	/// Copies the bytes into a new array; a chunk shorter than the header gives a negative length,
	/// and the allocation then throws.
	/// </summary>
	byte[] SliceArray(byte[] data, int start, int length)
	{
		byte[] newData = new byte[length];
		Array.Copy(data, start, newData, 0, length);
		return newData;
	}
	
	/// <summary>
	/// Adds 4 bytes plus the full payload to the base length.
	/// </summary>
	public override int GetByteLength()
	{
		//delete old SNAC data
		Chain.Remove(1);
		return base.GetByteLength() + 4 + GetDataLength();
	}
	
	/// <summary>
	/// Payload size including its 2-byte length word: 10 header bytes, plus 2 for a sub-type, plus
	/// the data. For example, a request with 6 data bytes gives 12 + 6 = 18.
	/// </summary>
	private int GetDataLength()
	{
		int dataLength = (infoDataConvertible != null) ? infoDataConvertible.GetByteLength() : infoData.Length;
		if (HasSubType)
			return 12 + dataLength;
		return 10 + dataLength;
	}
	
	/// <summary>
	/// Rebuilds the payload on every call, and the length word excludes itself (18 becomes 16). A
	/// convertible is written through a fixed-size MemoryStream over the same buffer, placed after
	/// the header, so writing more than its GetByteLength reported throws. SetData must come before
	/// base.WriteBytes so the fresh payload is the one sent.
	/// </summary>
	public override void WriteBytes(Stream stream)
	{
		byte[] buffer = new byte[GetDataLength()];
		// store length…
		LEBitConverter.PutBytes(buffer, 0, (ushort)(buffer.Length - 2));
		// store owner uin…
		LEBitConverter.PutBytes(buffer, 2, ownerUin);
		// store type…
		LEBitConverter.PutBytes(buffer, 6, (ushort)infoType);
		// store sequence number
		LEBitConverter.PutBytes(buffer, 8, infoSequenceNumber);
		if (infoDataConvertible != null) {
			using (MemoryStream m = new MemoryStream(buffer, true)) {
				if (HasSubType) {
					LEBitConverter.PutBytes(buffer, 10, infoSubType);
					m.Position = 12;
				} else {
					m.Position = 10;
				}
				infoDataConvertible.WriteBytes(m);
			}
		} else {
			if (HasSubType) {
				LEBitConverter.PutBytes(buffer, 10, infoSubType);
				infoData.CopyTo(buffer, 12);
			} else {
				infoData.CopyTo(buffer, 10);
			}
		}
		Chain.SetData(1, buffer);
		
		base.WriteBytes(stream);
	}
	
	public int OwnerUin {
		get { return ownerUin; }
		set { ownerUin = value; }
	}
	
	public IcqMetaInfoType InfoType {
		get { return infoType; }
		set { infoType = value; }
	}
	
	public ushort InfoSequenceNumber {
		get { return infoSequenceNumber; }
		set { infoSequenceNumber = value; }
	}
	
	public ushort InfoSubType {
		get { return infoSubType; }
		set { infoSubType = value; }
	}
	
	/// <summary>
	/// Reading serializes a pending convertible once into bytes and drops it, so later reads and
	/// WriteBytes use those bytes; setting rejects null and also discards any pending convertible.
	/// </summary>
	public byte[] InfoData {
		get {
			if (infoDataConvertible != null) {
				infoData = new byte[infoDataConvertible.GetByteLength()];
				using (MemoryStream ms = new MemoryStream(infoData, true)) {
					infoDataConvertible.WriteBytes(ms);
				}
				infoDataConvertible = null;
			}
			return infoData;
		}
		set {
			if (value == null)
				throw new ArgumentNullException("infoData");
			infoData = value;
			infoDataConvertible = null;
		}
	}
	
	/// <summary>
	/// RequestID is shown in hex; the sub-type is shown in hex when present, otherwise the info
	/// type by name.
	/// </summary>
	public override string ToString()
	{
		if (HasSubType) {
			return string.Format("[{2} RequestID = {0:x} InfoSubType = {1:x}]", RequestID, infoSubType, GetType().Name);
		} else {
			return string.Format("[{2} RequestID = {0:x} InfoType = {1}]", RequestID, infoType, GetType().Name);
		}
	}
}
}
