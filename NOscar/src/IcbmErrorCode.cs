/*
 * Sixteen-bit error codes used with ICBM traffic, with None as zero.
 */
namespace Cynovo.NOscar
{
public enum IcbmErrorCode : ushort {
	None = 0x0000,
	SendingTooQuickly = 0x0003,
	TargetIsOffline = 0x0004,
	SorryTooSoon = 0x0005,
	Undefined = 0x0006,
	MessageNotSupportedByClient = 0x0009,
	MessageIsInvalid = 0x000E,
	Blocked = 0x0010
}
}
