/*
 * Declares what the bot host gives a plug-in: account settings, sending a message to one user, a
 * room or everyone, adding and removing online users, the online list and tray balloons.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Interface {
    /// <summary>
    /// What the chat bot offers its plug-ins.
    /// </summary>
    public interface IResult {
        string Title { get; set; }
        string ICQ { get; set; }
        string Password { get; set; }
        void Message(int uin, string text);
        void MessageToRoom(int uin, string room, string text);
        void MessageToAll(int uin, string text);
        bool AddUserOnline(int uin, string room);
        bool DeleteUserOnline(int uin);
        List<string[]> Users();
        void NotifyIcon(int timeout, string title, string text, ToolTipIcon icon);
    }
}
