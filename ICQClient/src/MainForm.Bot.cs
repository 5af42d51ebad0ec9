/*
 * ReceiveIcbm handles each incoming ICQ message for the chat bot. It logs the message, hands it to
 * every plug-in, then reads the first word as a command and the rest as its parameter.
 * Unregistered senders can only register, banned senders are refused, and users filling in their
 * profile have each message taken as an answer. Otherwise the command is matched against the alias
 * lists. If nothing matches, the text becomes a chat line for the sender's room and is checked
 * against the running quiz. The helper methods fill "<user:…>", "<room:…>" and "<house:…>"
 * placeholders from records split on "<string>", and they share the "uin|room" entries of
 * userRooms.
 */
using System;
using System.IO;
using Cynovo.NOscar;
using API.ChatManager;

namespace ICQClient
{
	public partial class MainForm
	{
		/// <summary>
		/// Пользователи, заполняющие анкету: уин и номер вопроса.
		/// </summary>
		System.Collections.Generic.Dictionary<int, int> cinfoStep = new System.Collections.Generic.Dictionary<int, int>();

		/// <summary>
		/// Обрабатывает сообщение, пришедшее чат-боту.
		/// </summary>
		void ReceiveIcbm(IncomingIcbmSnac snac)
		{
			string source = snac.UserInfo.Screenname;
			// The message body comes from the TLV of type 0x0002 in the ICBM data chain.
			string text = new MessageBlock(snac.DataChain[0x0002]).GetText();
			// The screen name must be all digits, or Convert.ToInt32 throws and the message is
			// dropped.
			int uin = Convert.ToInt32(source);
			richTextBox4.AppendText(source + ": " + text + "\n");
			// Plug-ins see every message before the bot's own handling, including those from
			// unregistered or banned senders, and nothing they do stops that handling.
			foreach (Interface.IPlugin plugin in plugins.Values)
			{
				plugin.Command(this, uin, text);
			}
			// For example, "/Nick  Bob" gives command "/nick" and param "Bob". A one-word message
			// gives an empty param.
			string command = text.Split(' ')[0].ToLower();
			string param = text.Length > command.Length ? text.Substring(command.Length).Trim() : "";
			// The fields follow UserWord's mapping: 0 uin ("unknown" when unregistered), 1 group,
			// 2 nick, 3 ID, 7 money, 9 house.
			string[] user = ModuleAPI.getUser(uin);
			// Null means the sender is not in the chat.
			string room = UserRoom(uin);
			if (user[0] == "unknown")
			{
				bool isreg = false;
				// A registration is accepted under any of the max aliases.
				for (int i = 0; i < max; i++) if (command == reg[i].ToLower()) isreg = true;
				if (!isreg) SendMessage(requesreg, source);
				else if (NickError(param, source)) { }
				else
				{
					// The new ID is one more than the largest field 3 among record lines. With IDs
					// 1, 4 and 2 the new user gets 5; an empty file gives 1.
					int id = 0;
					foreach (string line in File.ReadAllLines(@".\data\users.txt"))
					{
						if (line.Contains("<string>")) id = Math.Max(id, Convert.ToInt32(line.Split(new string[] { "<string>" }, StringSplitOptions.None)[3]));
					}
					// The field order matches UserWord: uin, group 0, nick, ID, then name, sex and
					// city "unknown", money 0, status "unknown", house 0.
					File.AppendAllText(@".\data\users.txt", source + "<string>0<string>" + param + "<string>" + (id + 1) + "<string>unknown<string>unknown<string>unknown<string>0<string>unknown<string>0\r\n");
					updateuserslist();
					SendMessage(UserWord(thankreg, uin), source);
					SendMessage(UserWord(moreinfofromreg, uin), source);
					MessageToAll(uin, UserWord(userregofchat, uin));
				}
				return;
			}
			// Group "-1" is the mark the ban command writes.
			if (user[1] == "-1")
			{
				SendMessage(UserWord(youban, uin), source);
				return;
			}
			// This resets the sender's idle counter. The "|" in the prefix keeps uin 123 from
			// matching an entry for 1234.
			for (var i = 0; i < idleMinutes.Count; i++)
			{
				if (idleMinutes[i].StartsWith(source + "|")) idleMinutes[i] = source + "|0";
			}
			// During the profile questionnaire the whole text is the answer, so commands are not
			// parsed. Step 0 stores NAME, 1 SEX and 2 CITY. After step 2 the entry is removed and
			// thanks are sent.
			if (cinfoStep.ContainsKey(uin))
			{
				int step = cinfoStep[uin];
				ModuleAPI.giveUser(new string[] { "NAME", "SEX", "CITY" }[step], text, uin);
				if (step < 2) cinfoStep[uin] = step + 1; else cinfoStep.Remove(uin);
				SendMessage(UserWord(new string[] { yoursex, yourcity, thankchangeinfo }[step], uin), source);
				return;
			}
			// For example, param "15 hello there" gives parts[0] "15" (usually a target ID) and
			// rest "hello there".
			string[] parts = param.Split(new char[] { ' ' }, 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			// Each pass checks the i-th alias of every command, and the first match returns.
			for (int i = 0; i < max; i++)
			{
				if (command == reg[i].ToLower())
				{
					SendMessage(UserWord(useralready, uin), source);
					return;
				}
				if (command == enter[i].ToLower())
				{
					if (room != null) { SendMessage(UserWord(authalready, uin), source); return; }
					// Room "0" means no room chosen yet. It is used when checkBox3 is checked, and
					// the room list is then sent with the reply.
					room = checkBox3.Checked ? "0" : Convert.ToString(numericUpDown5.Value);
					AddUserOnline(uin, room);
					SendMessage(RoomWord(UserWord(authaccept, uin), room) + (room == "0" ? "\n" + roomselect + "\n" + RoomList() : ""), source);
					MessageToRoom(uin, room, RoomWord(UserWord(userenterchat, uin), room));
					return;
				}
				if (command == help[i].ToLower() || command == news[i].ToLower())
				{
					string file = command == help[i].ToLower() ? @".\data\help.txt" : @".\data\news.txt";
					string content = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
					SendMessage(content == "" ? nonews : RegularWord(content), source);
					return;
				}
				if (command == info[i].ToLower())
				{
					int target = TargetUin(param);
					SendMessage(target == 0 ? usernotextis : UserWord(userinfo, target), source);
					return;
				}
				if (command == minfo[i].ToLower())
				{
					SendMessage(UserWord(yourinfo, uin), source);
					return;
				}
				if (command == cinfo[i].ToLower())
				{
					// This starts the questionnaire at step 0. The next message from this user is
					// taken as the name.
					cinfoStep[uin] = 0;
					SendMessage(UserWord(yourname, uin), source);
					return;
				}
				if (command == nick[i].ToLower())
				{
					if (NickError(param, source)) return;
					ModuleAPI.giveUser("NICK", param, uin);
					updateuserslist();
					SendMessage(UserWord(nickedited, uin), source);
					if (room != null) MessageToRoom(uin, room, RoomWord(UserWord(userchangenick, uin), room));
					return;
				}
				if (command == rooms[i].ToLower())
				{
					SendMessage(RoomList(), source);
					return;
				}
				// These commands need the sender to be in a room. When that holds, control falls
				// through to the checks below instead of returning.
				if (command == exit[i].ToLower() || command == online[i].ToLower() || command == allonline[i].ToLower() || command == room1[i].ToLower() || command == wear[i].ToLower() || command == croom[i].ToLower() || command == pm[i].ToLower() || command == topicroom[i].ToLower())
				{
					if (room == null) { SendMessage(UserWord(requestauth, uin), source); return; }
				}
				// The required group is 1 for kick and topic, and 2 for delivery, ban, access,
				// room deletion and restart. For example, a group-1 user sending the ban alias
				// gets "ignore".
				int need = command == kicked[i].ToLower() || command == topicroom[i].ToLower() ? 1 : command == delivery[i].ToLower() || command == ban[i].ToLower() || command == access[i].ToLower() || command == deleteroom[i].ToLower() || command == restart[i].ToLower() ? 2 : 0;
				if (Convert.ToInt32(user[1]) < need)
				{
					SendMessage(UserWord(ignore, uin), source);
					return;
				}
				int number;
				if (command == pm[i].ToLower() || command == toadmin[i].ToLower())
				{
					// A pm sends rest to the user whose ID is parts[0]. A message to the admin
					// needs only param, which is stored as a complaint.
					bool ls = command == pm[i].ToLower();
					int other = TargetUin(parts[0]);
					if ((ls ? rest : param) == "") SendMessage(entertextls, source);
					else if (ls && other == 0) SendMessage(usernotextis, source);
					else
					{
						if (ls) SendMessage(UserWord(lstitle, uin).Replace("<message:text>", rest), Convert.ToString(other));
						else
						{
							// Line breaks become "<line:new>" so each complaint stays on one line
							// of complaints.txt.
							string complaint = param.Replace("\r", "").Replace("\n", "<line:new>");
							File.AppendAllText(@".\data\complaints.txt", source + "<string>" + complaint + "\r\n");
							listView3.Items.Add(source).SubItems.Add(complaint);
						}
						SendMessage(UserWord(lssended, uin), source);
					}
					return;
				}
				if (command == invite[i].ToLower())
				{
					// Param must be a numeric UIN, and the invitation goes straight to it.
					if (!int.TryParse(param, out number)) SendMessage(errorid, source);
					else
					{
						SendMessage(UserWord(invidationtext, uin), param);
						SendMessage(UserWord(invitationok, uin), source);
					}
					return;
				}
				if (command == status[i].ToLower())
				{
					ModuleAPI.giveUser("STATUS", param, uin);
					SendMessage(UserWord(thankchangeinfo, uin), source);
					return;
				}
				if (command == delivery[i].ToLower())
				{
					// The text is sent to the uin in field 0 of every record line except the
					// sender's.
					foreach (string line in File.ReadAllLines(@".\data\users.txt"))
					{
						string to = line.Split(new string[] { "<string>" }, StringSplitOptions.None)[0];
						if (line.Contains("<string>") && to != source) SendMessage(param, to);
					}
					SendMessage(UserWord(lssended, uin), source);
					return;
				}
				if (command == kicked[i].ToLower() || command == ban[i].ToLower() || command == access[i].ToLower())
				{
					// Kick, ban and access all take a target ID as the first word; access also
					// takes a group in rest.
					int other = TargetUin(parts[0]);
					string troom = UserRoom(other);
					if (other == 0) SendMessage(usernotextis, source);
					else if (command == kicked[i].ToLower())
					{
						if (troom == null) { SendMessage(UserWord(usernotauth, other), source); return; }
						MessageToRoom(other, troom, RoomWord(UserWord(userkikedofchat, other), troom));
						DeleteUserOnline(other);
						SendMessage(UserWord(getofchat, other), Convert.ToString(other));
						SendMessage(UserWord(userkiked, other), source);
					}
					else if (command == ban[i].ToLower())
					{
						ModuleAPI.giveUser("GROOP", "-1", other);
						if (troom != null) DeleteUserOnline(other);
						SendMessage(UserWord(youban, other), Convert.ToString(other));
						SendMessage(UserWord(userban, other), source);
					}
					else if (!int.TryParse(rest, out number) || number < -1 || number > 2) SendMessage(groopnotexists, source);
					else if (ModuleAPI.getUser(other)[1] == rest) SendMessage(UserWord(useralreadygroop, other), source);
					else
					{
						ModuleAPI.giveUser("GROOP", rest, other);
						SendMessage(UserWord(yourchangegroop, other), Convert.ToString(other));
						SendMessage(UserWord(changegroop, other), source);
					}
					return;
				}
				if (command == shop[i].ToLower() || command == house[i].ToLower())
				{
					// The listing is always built. found keeps the house whose ID equals param,
					// and lines with fewer than three fields are skipped.
					string result = shophouses;
					string[] found = null;
					foreach (string line in File.ReadAllLines(@".\data\houses.txt"))
					{
						string[] h = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
						if (h.Length < 3) continue;
						result += "\n" + HouseWord(shophousesline, h);
						if (h[0] == param) found = h;
					}
					if (command == shop[i].ToLower()) SendMessage(result, source);
					else if (!int.TryParse(param, out number)) SendMessage(errorid, source);
					else if (found == null) SendMessage(housenotexists, source);
					else if (user[9] == param) SendMessage(HouseWord(UserWord(housebuyedalready, uin), found), source);
					else if (Convert.ToInt32(user[7]) < Convert.ToInt32(found[2])) SendMessage(HouseWord(UserWord(needmoremoney, uin), found), source);
					else
					{
						ModuleAPI.giveUser("MONEY", Convert.ToString(Convert.ToInt32(user[7]) - Convert.ToInt32(found[2])), uin);
						ModuleAPI.giveUser("HOUSE", param, uin);
						SendMessage(HouseWord(UserWord(thankbuy, uin), found), source);
					}
					return;
				}
				if (command == givemoney[i].ToLower())
				{
					// The amount must be positive and no more than the sender's balance. Sender 50
					// and recipient 10 with amount 20 leave 30 and 30.
					int other = TargetUin(parts[0]);
					if (!int.TryParse(rest, out number) || number <= 0) SendMessage(errorid, source);
					else if (other == 0) SendMessage(usernotextis, source);
					else if (Convert.ToInt32(user[7]) < number) SendMessage(UserWord(needmoremoney, uin), source);
					else
					{
						ModuleAPI.giveUser("MONEY", Convert.ToString(Convert.ToInt32(user[7]) - number), uin);
						// The recipient's balance is read fresh here, not from the sender's user
						// array.
						ModuleAPI.giveUser("MONEY", Convert.ToString(Convert.ToInt32(ModuleAPI.getUser(other)[7]) + number), other);
						SendMessage(UserWord(yourinfo, uin), source);
						SendMessage(UserWord(yourinfo, other), Convert.ToString(other));
					}
					return;
				}
				if (command == topicroom[i].ToLower())
				{
					// This sets the description of the sender's current room.
					ModuleAPI.giveRoom("DESCRIPTION", param, Convert.ToInt32(room));
					MessageToRoom(0, room, RoomWord(UserWord(roomshow, uin), room));
					return;
				}
				if (command == deleteroom[i].ToLower())
				{
					// A room cannot be deleted if it does not exist, if it is the default room, or
					// if anyone online is in it. The line is removed by exact match of its
					// rejoined record.
					string[] old = int.TryParse(param, out number) ? ModuleAPI.getRoom(number) : new string[] { "unknown" };
					if (old[0] == "unknown" || param == Convert.ToString(numericUpDown5.Value) || Users().Exists(t => t[1] == param)) SendMessage(errordeleteroom, source);
					else
					{
						ReplaceInFile(@".\data\rooms.txt", string.Join("<string>", old) + "\r\n", null);
						roomsget();
						SendMessage(roomdeleted, source);
					}
					return;
				}
				if (command == restart[i].ToLower())
				{
					MessageToAll(0, chatrestarted);
					// Every online user is removed. The broadcast goes out first so they still
					// receive it.
					foreach (string[] t in Users()) DeleteUserOnline(Convert.ToInt32(t[0]));
					return;
				}
				if (command == exit[i].ToLower())
				{
					MessageToRoom(uin, room, RoomWord(UserWord(userexitofchat, uin), room));
					DeleteUserOnline(uin);
					SendMessage(UserWord(exitofchat, uin), source);
					return;
				}
				if (command == online[i].ToLower() || command == allonline[i].ToLower())
				{
					// The room list shows every online user, and the plain list shows only those
					// in the sender's room.
					bool all = command == allonline[i].ToLower();
					string result = all ? usersall : usersonline;
					foreach (string[] t in Users())
					{
						if (all || t[1] == room) result += "\n" + RoomWord(UserWord(all ? usersallline : usersonlineline, Convert.ToInt32(t[0])), t[1]);
					}
					SendMessage(result, source);
					return;
				}
				if (command == room1[i].ToLower() || command == wear[i].ToLower())
				{
					// The room command reports the sender's own room, and the wear command reports
					// the room of the user with the given ID.
					int target = command == wear[i].ToLower() ? TargetUin(param) : uin;
					if (target == 0) SendMessage(usernotextis, source);
					else if (UserRoom(target) == null) SendMessage(UserWord(usernotauth, target), source);
					else SendMessage(RoomWord(UserWord(roomshow, target), UserRoom(target)), source);
					return;
				}
				if (command == croom[i].ToLower())
				{
					// Room field 3 is the minimum group, and field 5 "1" marks a closed room, open
					// only to group 2 and above. A refused entry to a closed room is announced
					// there.
					int id;
					string[] newroom = int.TryParse(param, out id) ? ModuleAPI.getRoom(id) : new string[] { "unknown" };
					if (newroom[0] == "unknown") SendMessage(roomnotextis, source);
					else if (param == room) SendMessage(RoomWord(UserWord(alreadyroom, uin), room), source);
					else if (Convert.ToInt32(newroom[3]) > Convert.ToInt32(user[1])) SendMessage(RoomWord(UserWord(errorgrooproom, uin), param), source);
					else if (newroom[5] == "1" && Convert.ToInt32(user[1]) < 2)
					{
						SendMessage(RoomWord(UserWord(closedroom1, uin), param), source);
						MessageToRoom(uin, param, RoomWord(UserWord(closedroom2, uin), param));
					}
					else
					{
						MessageToRoom(uin, room, RoomWord(UserWord(userchangeroom, uin), param));
						// The sender's "uin|room" entry is replaced in place. It exists because
						// room is not null here.
						userRooms[userRooms.IndexOf(source + "|" + room)] = source + "|" + param;
						updateuserslist();
						SendMessage(RoomWord(UserWord(enterroom, uin), param), source);
						MessageToRoom(uin, param, RoomWord(UserWord(userenterroom, uin), param));
					}
					return;
				}
			}
			// This is reached only when no alias matched.
			if (room == null)
			{
				SendMessage(UserWord(requestauth, uin), source);
				return;
			}
			// A user still in room "0" must choose a room before chatting.
			if (room == "0")
			{
				SendMessage(roomselect + "\n" + RoomList(), source);
				return;
			}
			// For example, with a limit of 100 a 150-character text keeps its first 100
			// characters, and the sender is told.
			if (text.Length > numericUpDown2.Value)
			{
				text = text.Substring(0, Convert.ToInt32(numericUpDown2.Value));
				SendMessage(UserWord(cutedmessage, uin), source);
			}
			foreach (string word in textBox4.Text.Split(','))
			{
				// Each comma-separated word is matched literally and without regard to case, and
				// is replaced by as many asterisks as it has characters.
				if (word.Trim() != "") text = System.Text.RegularExpressions.Regex.Replace(text, System.Text.RegularExpressions.Regex.Escape(word.Trim()), StringRepeat('*', word.Trim().Length), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			}
			MessageToRoom(uin, room, RoomWord(UserWord(newmessage, uin), room).Replace("<message:text>", text));
			// Quiz fields: 0 question, 1 ID, 2 answer, 4 bonus, 7 room. An answer matches after
			// trimming and lowercasing.
			for (int i = 0; i < quiz.Count; i++)
			{
				if (quiz[i][7] == room && quiz[i][2] != "" && text.Trim().ToLower() == quiz[i][2].ToLower())
				{
					quizsend(UserWord(answervalid, uin).Replace("<quiz:id>", quiz[i][1]).Replace("<quiz:question>", quiz[i][0]).Replace("<quiz:answer>", quiz[i][2]).Replace("<quiz:bonus>", quiz[i][4]), room);
					// The bonus is added to the balance read at the start of this message.
					ModuleAPI.giveUser("MONEY", Convert.ToString(Convert.ToInt32(user[7]) + Convert.ToInt32(quiz[i][4])), uin);
					// Clearing the answer stops a second user from scoring on the same question.
					quiz[i][2] = ""; quiz[i][3] = "*"; quiz[i][5] = "0"; quiz[i][0] = ""; quiz[i][1] = "";
					quizupdate(i);
				}
			}
		}

		/// <summary>
		/// Проверяет ник; при ошибке сообщает о ней пользователю.
		/// </summary>
		bool NickError(string name, string source)
		{
			// The checks run in order, and only the first failing one is reported.
			string error = null;
			if (name == "") error = nick1;
			else if (name.Length > 20) error = nick2;
			else if (name.IndexOfAny(new char[] { '<', '>', '|' }) >= 0) error = nick3;
			else if (System.Text.RegularExpressions.Regex.IsMatch(name, "^[0-9]+$")) error = nick4;
			else
			{
				foreach (string line in File.ReadAllLines(@".\data\users.txt"))
				{
					// Field 2 is the nick. Duplicates are found without regard to case.
					if (line.Contains("<string>") && line.Split(new string[] { "<string>" }, StringSplitOptions.None)[2].ToLower() == name.ToLower()) error = nickalready;
				}
			}
			if (error != null) SendMessage(error, source);
			// The method returns true when the nick was refused and the sender has been told why.
			return error != null;
		}

		/// <summary>
		/// Подставляет в сообщение данные дома из houses.txt.
		/// </summary>
		string HouseWord(string text, string[] house)
		{
			return text.Replace("<house:id>", house[0]).Replace("<house:name>", house[1]).Replace("<house:price>", house[2]);
		}

		/// <summary>
		/// Уин пользователя по его ID, или 0, если такого нет.
		/// </summary>
		int TargetUin(string id)
		{
			int number;
			// Unparsable text gives 0, which the callers treat as "no such user".
			return int.TryParse(id, out number) ? ConvertBase.IDToUIN(number) : 0;
		}

		/// <summary>
		/// Подставляет в сообщение данные комнаты.
		/// </summary>
		string RoomWord(string text, string id)
		{
			// id must be numeric. Field 0 of the room record is the name and field 1 the
			// description.
			string[] room = ModuleAPI.getRoom(Convert.ToInt32(id));
			return text.Replace("<room:id>", id).Replace("<room:name>", room[0]).Replace("<room:description>", room[1]);
		}

		/// <summary>
		/// Список комнат из rooms.txt.
		/// </summary>
		string RoomList()
		{
			string result = roomlist;
			foreach (string line in File.ReadAllLines(@".\data\rooms.txt"))
			{
				// Field 2 of each rooms.txt line is the room ID.
				if (line.Contains("<string>")) result += "\n" + RoomWord(roomlistline, line.Split(new string[] { "<string>" }, StringSplitOptions.None)[2]);
			}
			return result;
		}

		/// <summary>
		/// Комната, в которой находится пользователь, или null, если его нет в чате.
		/// </summary>
		string UserRoom(int uin)
		{
			for (var i = 0; i < userRooms.Count; i++)
			{
				string[] t = userRooms[i].Split('|');
				// The first entry with this uin wins.
				if (t[0] == Convert.ToString(uin)) return t[1];
			}
			return null;
		}

		/// <summary>
		/// Подставляет в сообщение данные пользователя.
		/// </summary>
		string UserWord(string text, int uin)
		{
			// The placeholders are replaced in field order, 0 to 9.
			string[] user = ModuleAPI.getUser(uin);
			return text.Replace("<user:uin>", user[0]).Replace("<user:groop>", user[1]).Replace("<user:nick>", user[2])
				.Replace("<user:id>", user[3]).Replace("<user:name>", user[4]).Replace("<user:sex>", user[5])
				.Replace("<user:city>", user[6]).Replace("<user:money>", user[7]).Replace("<user:status>", user[8])
				.Replace("<user:house>", user[9]);
		}
	}
}
