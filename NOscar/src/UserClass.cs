/*
 * User class bits as flags, which combine, so Away with Mobile gives 0xA0.
 */
using System;

namespace Cynovo.NOscar
{

[Flags]
public enum UserClass : uint {
Away = 0x20,
AccountInactive = 0x01,
/// <summary>aol admin</summary>
AolAdministrator = 0x02,
NotAolMember = 0x10,
/// <summary>mobile user</summary>
Mobile = 0x80,
ActiveBuddyRobot = 0x0400
}
}
