/*
 * Message flag bits; AutoMessage (0x3) includes the NormalMessage bit (0x1).
 */
using System;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{

[Flags]
public enum MessageFlags : byte {
	None = 0x0,
	NormalMessage = 0x1,
	AutoMessage = 0x3,
	MultipleRecipients = 0x80
}
}
