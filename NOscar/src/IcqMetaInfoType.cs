/*
 * Meta-info payload types; only the MetaInformation request and response carry a sub-type.
 */
namespace Cynovo.NOscar
{
public enum IcqMetaInfoType : ushort {
	OfflineMessageRequest = 0x003C,
	DeleteOfflineMessages = 0x003E,
	OfflineMessageResponse = 0x0041,
	EndOfOfflineMessages = 0x0042,
	
	MetaInformationRequest = 0x07D0,
	MetaInformationResponse = 0x07DA
}
}
