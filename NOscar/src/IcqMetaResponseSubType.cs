/*
 * Sub-type codes of MetaInformationResponse payloads, read through the typed InfoSubType of
 * IcqMetaInfoResponseSnac.
 */
using Cynovo.NOscar;

namespace Cynovo.NOscar
{
public enum IcqMetaResponseSubType : ushort {
	ProcessingError = 1,

	SetUserBasicInfoAck = 100,
	SetUserWorkInfoAck = 110,
	SetUserMoreInfoAck = 120,
	SetUserNotesInfoAck = 130,
	SetUserExtendedEMailInfoAck = 135,
	SetUserInterestsInfoAck = 140,
	SetUserAffilationsInfoAck = 150,
    
	/// <summary>
	/// Shares the value 150 with SetUserAffilationsInfoAck, so a parsed 150 equals both names and
	/// ToString may show either.
	/// </summary>
	SendSmsAck = 150,
	
	SetUserPermissionsInfoAck = 160,
	ChangeUserPasswordAck = 170,
	UnregisterUserAck = 180,
	SetUserHomepageCategoryAck = 190,
	
	UserBasicInfoReply = 200,
	UserWorkInfoReply = 210,
	UserMoreInfoReply = 220,
	UserNotesInfoReply = 230,
	UserExtendedEMailInfoReply = 235,
	UserInterestsInfoReply = 240,
	UserAffilationsInfoReply = 250,
	ShortUserInfoReply = 260,
	UserHomepageCategoryReply = 270,
	
	SearchUserFoundReply = 420,
	SearchLastUserFoundReply = 430,
	SendSpamReportAck = 8210,
	RegistrationStatsReportAck = 770,
	RandomChatUserReply = 870,
	
	XmlServerVariableReply = 2210,
	
	SaveInfoTlvAck = 3135
}
}
