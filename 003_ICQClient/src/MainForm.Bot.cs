using System;
using Cynovo.NOscar;
using API.ChatManager;

namespace ICQClient
{
	public partial class MainForm
	{
		/// <summary>
		/// Обрабатывает сообщение, пришедшее чат-боту.
		/// </summary>
		void ReceiveIcbm(IncomingIcbmSnac snac)
		{
			string source = snac.UserInfo.Screenname;
			string text = new MessageBlock(snac.DataChain[0x0002]).GetText();
			int uin = Convert.ToInt32(source);
			richTextBox4.AppendText(source + ": " + text + "\n");
			foreach (Interface.IPlugin plugin in plugins.Values)
			{
				plugin.Command(this, uin, text);
			}
			for (var i = 0; i < listBox11.Count; i++)
			{
				if (listBox11[i].StartsWith(source + "|")) listBox11[i] = source + "|0";
			}
		}

		/// <summary>
		/// Комната, в которой находится пользователь, или null, если его нет в чате.
		/// </summary>
		string UserRoom(int uin)
		{
			for (var i = 0; i < listBox7.Count; i++)
			{
				string[] t = listBox7[i].Split('|');
				if (t[0] == Convert.ToString(uin)) return t[1];
			}
			return null;
		}

		/// <summary>
		/// Подставляет в сообщение данные пользователя.
		/// </summary>
		string UserWord(string text, int uin)
		{
			string[] user = ModuleAPI.getUser(uin);
			return text.Replace("<user:uin>", user[0]).Replace("<user:groop>", user[1]).Replace("<user:nick>", user[2])
				.Replace("<user:id>", user[3]).Replace("<user:name>", user[4]).Replace("<user:sex>", user[5])
				.Replace("<user:city>", user[6]).Replace("<user:money>", user[7]).Replace("<user:status>", user[8])
				.Replace("<user:house>", user[9]);
		}
	}
}
