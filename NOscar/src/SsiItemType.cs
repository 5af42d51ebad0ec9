/*
 * Sixteen-bit item type codes for SSI entries; the values are not contiguous, with gaps such as 6
 * to 8.
 */
namespace Cynovo.NOscar
{
public enum SsiItemType : ushort {
	Buddy = 0x0000,
	BuddyGroup = 0x0001,
	AllowEntry = 0x0002,
	BlockEntry = 0x0003,
	PermissionSettings = 0x0004,
	PresenceSettings = 0x0005,
	ICQPreferences = 0x0009,
	IgnoreList = 0x000E,
	BuddyIconInformation = 0x0014,
	RecentBuddiesList = 0x0015,
	LinkedScreenNamesList = 0x0017,
	LinkedScreenName = 0x0018
}
}
