/*
 * Result codes of an SSI acknowledgement, with Success as zero.
 */
namespace Cynovo.NOscar
{
public enum SsiAckSnacResult : ushort {
	Success = 0x0000,
	NoSuchItem = 0x0002,
	ItemAlreadyExists = 0x0003,
	ErrorAddingItem = 0x000A,
	ItemLimitExceeded = 0x000C,
	IcqUserCannotBeAddedToAimBuddyList = 0x000D,
	AuthorizationRequired = 0x000E
}
}
