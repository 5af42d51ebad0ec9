/*
 * Status flag values; online is zero, and eat (0x2001) contains the away bit (0x0001).
 */
using System;

namespace Cynovo.NOscar
{

[Flags]
public enum IcqStatus : uint {
	away = 0x0001,
	cruel = 0x3000,
	depr = 0x4000,
	DND = 0x0002,
	eat = 0x2001,
	FFC = 0x0020,
	home = 0x5000,
	invisible = 0x0100,
	NA = 0x0004,
	Occupied = 0x0010,
	offline = 0xffff,
	online = 0x0000,
	unknow = 0xfffe,
	working = 0x6000,
}
}
