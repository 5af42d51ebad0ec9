/*
 * Channel numbers a FLAP frame can carry, each stored as one byte.
 */
namespace Cynovo.NOscar
{
public enum FlapChannel : byte {
	Unknown = 0,
	Login = 1,
	Snac = 2,
	Error = 3,
	ConnectionClose = 4,
	KeepAlive = 5
}
}
