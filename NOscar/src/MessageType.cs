/*
 * One-byte message type codes; the Auto entries form a separate block from 0xE8 to 0xEC, each
 * named after a status.
 */
using Cynovo.NOscar;

namespace Cynovo.NOscar
{
public enum MessageType : byte {
	Unknown = 0x00,
	PlainText = 0x01,
	ChatRequest = 0x02,
	FileRequest = 0x03,
	URLMessage = 0x04,
	AuthorizationRequest = 0x06,
	AuthorizationDenied = 0x07,
	AuthorizationGiven = 0x08,
	ServerMessage = 0x09,
	YouWereAdded = 0x0c,
	WebPagerMessage = 0x0D,
	EmailExpressMessage = 0x0E,
	ContactListMessage = 0x13,
	PluginMessage = 0x1A,
	
	AutoAwayMessage = 0xE8,
	AutoOccupiedMessage = 0xE9,
	AutoNotAvailableMessage = 0xEA,
	AutoDoNotDisturbMessage = 0xEB,
	AutoFreeForChatMessage = 0xEC
}
}
