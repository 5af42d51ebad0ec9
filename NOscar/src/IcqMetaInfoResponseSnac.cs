/*
 * Response form of the ICQ meta-info SNAC, with SNAC type 0x03; parsing and encoding come from
 * IcqMetaInfoSnac.
 */
using Cynovo.NOscar;

namespace Cynovo.NOscar
{
public class IcqMetaInfoResponseSnac : IcqMetaInfoSnac
{
	public static ushort SnacType = 0x03;
	
	public IcqMetaInfoResponseSnac(int ownerUin, IcqMetaInfoType infoType, byte[] infoData) : base(ownerUin, infoType, infoData, SnacType)
	{
	}

	/// <summary>
	/// Uses MetaInformationResponse as the info type, which makes the base class read and write the
	/// sub-type.
	/// </summary>
	public IcqMetaInfoResponseSnac(int ownerUin, IcqMetaResponseSubType infoSubType, byte[] infoData) : this(ownerUin, IcqMetaInfoType.MetaInformationResponse, infoData)
	{
		InfoSubType = infoSubType;
	}
	
	public IcqMetaInfoResponseSnac(byte[] data, int index, int count) : base(data, index, count)
	{
		
	}
	
	public new IcqMetaResponseSubType InfoSubType {
		get { return (IcqMetaResponseSubType)base.InfoSubType; }
		set { base.InfoSubType = (ushort)value; }
	}
}
}
