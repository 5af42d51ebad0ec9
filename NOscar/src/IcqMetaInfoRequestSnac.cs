/*
 * Request form of the ICQ meta-info SNAC, with SNAC type 0x02; all encoding and parsing comes from
 * IcqMetaInfoSnac.
 */
using Cynovo.NOscar;

namespace Cynovo.NOscar
{
public class IcqMetaInfoRequestSnac : IcqMetaInfoSnac
{
	public static ushort SnacType = 0x02;
	
	public IcqMetaInfoRequestSnac(int ownerUin, IcqMetaInfoType infoType, byte[] infoData) : base(ownerUin, infoType, infoData, SnacType)
	{
	}
	
	public IcqMetaInfoRequestSnac(int ownerUin, IcqMetaInfoType infoType, IByteConvertible infoData) : base(ownerUin, infoType, infoData, SnacType)
	{
	}
	
	/// <summary>
	/// Fixes the info type to MetaInformationRequest, so HasSubType holds and the sub-type is
	/// written at payload offset 10.
	/// </summary>
	public IcqMetaInfoRequestSnac(int ownerUin, IcqMetaRequestSubType infoSubType, byte[] infoData) : this(ownerUin, IcqMetaInfoType.MetaInformationRequest, infoData)
	{
		InfoSubType = infoSubType;
	}
	
	public IcqMetaInfoRequestSnac(int ownerUin, IcqMetaRequestSubType infoSubType, IByteConvertible infoData) : this(ownerUin, IcqMetaInfoType.MetaInformationRequest, infoData)
	{
		InfoSubType = infoSubType;
	}
	
	public IcqMetaInfoRequestSnac(byte[] data, int index, int count) : base(data, index, count)
	{
		
	}
	
	/// <summary>
	/// Hides the base ushort property behind a typed view; the plain cast lets numbers outside the
	/// enum pass through unchanged.
	/// </summary>
	public new IcqMetaRequestSubType InfoSubType {
		get { return (IcqMetaRequestSubType)base.InfoSubType; }
		set { base.InfoSubType = (ushort)value; }
	}
}
}
