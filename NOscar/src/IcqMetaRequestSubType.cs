/*
 * Sub-type codes written after the header of a MetaInformationRequest payload, given in decimal;
 * IcqMetaInfoRequestSnac exposes them through its typed InfoSubType. The list is not ordered by
 * value: SendSms (5250) sits among the 10xx codes.
 */
namespace Cynovo.NOscar
{
public enum IcqMetaRequestSubType : ushort {
	SetUserBasicInfo = 1002,
	SetUserWorkInfo = 1011,
	SetUserMoreInfo = 1021,
	SetUserNotesInfo = 1030,
	SetUserExtendedEMailInfo = 1035,
	SetUserInterestsInfo = 1040,
	SetUserAffilationsInfo = 1050,
	SetUserPermissionsInfo = 1060,
	ChangeUserPassword = 1070,
	SendSms = 5250,
	SetUserHomepageCategory = 1090,
	
	RequestFullUserInfo = 1202,
	RequestShortUserInfo = 1210,
	UnregisterUser = 1220,
	SendSpamReport = 8200,
	RequestFullUserInfo2 = 1264,
	
	SearchByDetailsPlain = 1301,
	SearchByUinPlain = 1311,
	SearchByEMailPlain = 1321,
	SearchWhitepagesPlain = 1331,
	SearchByDetailsPlainWildcard = 1341,
	SearchByEMailPlainWildcard = 1351,
	SearchByUinTlv = 1385,
	SearchByEMailTlv = 1395,
	SearchWhitepagesTlv = 1375,
	SearchWhitepagesPlainWildcard = 1361,
	SearchRandomChatUser = 1870,
	RequestXmlServerVariable = 2200,
	SendRegistrationStatsReport = 2725,
	SendShortcutBarStatsReport = 2735,
	SaveInfoTlv = 3130,
}
}
