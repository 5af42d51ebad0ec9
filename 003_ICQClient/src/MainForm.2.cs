namespace ICQClient
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Security.Cryptography.X509Certificates;
	using System.IO;
	using System.Windows.Forms;
	using Interface;
	using API.ChatManager;
	using API.ChatManager.Protocol;
	
	
	public partial class MainForm : System.Windows.Forms.Form, IResult
	{
		#region Переменные
		
		private Label label25;
		private ListView listView3;
		
		int max = 0;
		string authaccept;
	 	string requestauth;
	 	string thankreg;
	 	string nick1;
	 	string nick2;
	 	string nick3;
	 	string nick4;
	 	string requesreg;
	 	string authalready;
	 	string exitofchat;
	 	string getofchat;
	 	string useralready;
	 	string userkiked;
	 	string usernotauth;
	 	string invitationok;
	 	string usernotextis;
	 	string moreinfofromreg;
	 	string yourname;
	 	string yoursex;
	 	string yourcity;
	 	string thankchangeinfo;
	 	string errorgrooproom;
	 	string nonews;
	 	string entertextls;
	 	string nickedited;
	 	string invidationtext;
	 	string cutedmessage;
	 	string yourinfo;
	 	string userinfo;
	 	string lssended;
	 	string lstitle;
	 	string userenterchat;
	 	string userregofchat;
	 	string userexitofchat;
	 	string userchangenick;
	 	string userenterroom;
	 	string userchangeroom;
	 	string newmessage;
	 	string answervalid;
	 	string answernotget;
	 	string questiongive;
	 	string kikedusertimeout;
	 	string warningtimeout;
	 	string alreadyroom;
	 	string ignore;
	 	string usersonline;
	 	string usersonlineline;
	 	string usersall;
	 	string usersallline;
	 	string roomnotextis;
	 	string roomshow;
	 	string roomlist;
	 	string roomlistline;
	 	string roomselect;
	 	string enterroom;
	 	string userkikedofchat;
	 	string closedroom1;
	 	string closedroom2;
	 	string userban;
	 	string youban;
	 	string changegroop;
	 	string groopnotexists;
	 	string yourchangegroop;
	 	string useralreadygroop;
	 	string shophouses;
	 	string shophousesline;
	 	string errorid;
	 	string thankbuy;
	 	string needmoremoney;
	 	string housenotexists;
	 	string housebuyedalready;
	 	string chatrestarted;
	 	string roomdeleted;
	 	string errordeleteroom;
	 	string nickalready;
	 	
     	string[] reg;
     	string[] enter;
     	string[] exit;
     	string[] help;
     	string[] info;
     	string[] cinfo;
     	string[] minfo;
     	string[] nick;
     	string[] online;
     	string[] news;
     	string[] rooms;
     	string[] room1;
     	string[] croom;
     	string[] pm;
     	string[] invite;
     	string[] kicked;
     	string[] wear;
     	string[] status;
     	string[] delivery;
     	string[] ban;
     	string[] access;
     	string[] allonline;
     	string[] shop;
     	string[] house;
     	string[] restart;
     	string[] deleteroom;
     	string[] topicroom;
     	string[] toadmin;
     	string[] givemoney;
     	#endregion
		public void Load()
		{
			try
			{
				settings();
				updateuserslist();
				
				roomsget();
									
				string line;
				string[] lines;
	 			System.IO.StreamReader reads_ = new System.IO.StreamReader(@".\data\complaints.txt");

		        while ((line = reads_.ReadLine()) != null)
		        {
		                lines = line.Split(new string[] {"<string>"}, StringSplitOptions.None);
		                listView3.Items.Add(lines[0]).SubItems.Add(lines[1]);
		        }
	
		        reads_.Close();
				string lined;
				string[] linesd;
				
				System.IO.StreamReader readd = new System.IO.StreamReader(@".\data\commands.txt");
				
				while ((lined = readd.ReadLine()) != null)
				{
					linesd = lined.Split(new string[] { "=" }, StringSplitOptions.None);
					if (lined.Contains("="))
					{
						if (linesd[0] == "reg")
						{
							reg = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "enter")
						{
							enter = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "exit")
						{
							exit = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "help")
						{
							help = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "info")
						{
							info = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "cinfo")
						{
							cinfo = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "minfo")
						{
							minfo = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "nick")
						{
							nick = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "online")
						{
							online = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "news")
						{
							news = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "rooms")
						{
							rooms = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "room")
						{
							room1 = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "croom")
						{
							croom = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "pm")
						{
							pm = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "invite")
						{
							invite = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "kicked")
						{
							kicked = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "wear")
						{
							wear = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "status")
						{
							status = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "delivery")
						{
							delivery = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "ban")
						{
							ban = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "access")
						{
							access = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "allonline")
						{
							allonline = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "shop")
						{
							shop = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "house")
						{
							house = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "restart")
						{
							restart = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "deleteroom")
						{
							deleteroom = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "topicroom")
						{
							topicroom = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "toadmin")
						{
							toadmin = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (linesd[0] == "givemoney")
						{
							givemoney = linesd[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
					}
				}
	
				readd.Close();
				
				max = 0;
				for (int qwe = 0; qwe < 2; qwe++)
				{
					if (reg.Length > max) max = reg.Length;
					if (enter.Length > max) max = enter.Length;
					if (exit.Length > max) max = exit.Length;
					if (help.Length > max) max = help.Length;
					if (info.Length > max) max = info.Length;
					if (cinfo.Length > max) max = cinfo.Length;
					if (minfo.Length > max) max = minfo.Length;
					if (nick.Length > max) max = nick.Length;
					if (online.Length > max) max = online.Length;
					if (news.Length > max) max = news.Length;
					if (rooms.Length > max) max = rooms.Length;
					if (room1.Length > max) max = room1.Length;
					if (croom.Length > max) max = croom.Length;
					if (pm.Length > max) max = pm.Length;
					if (invite.Length > max) max = invite.Length;
					if (kicked.Length > max) max = kicked.Length;
					if (wear.Length > max) max = wear.Length;
					if (status.Length > max) max = status.Length;
					if (delivery.Length > max) max = delivery.Length;
					if (ban.Length > max) max = ban.Length;
					if (access.Length > max) max = access.Length;
					if (allonline.Length > max) max = allonline.Length;
					if (shop.Length > max) max = shop.Length;
					if (house.Length > max) max = house.Length;
					if (restart.Length > max) max = restart.Length;
					if (deleteroom.Length > max) max = deleteroom.Length;
					if (topicroom.Length > max) max = topicroom.Length;
					if (toadmin.Length > max) max = toadmin.Length;
					if (givemoney.Length > max) max = givemoney.Length;
				}
				
				reg = hand(reg, (max - reg.Length));
				enter = hand(enter, (max - enter.Length));
				exit = hand(exit, (max - exit.Length));
				help = hand(help, (max - help.Length));
				info = hand(info, (max - info.Length));
				cinfo = hand(cinfo, (max - cinfo.Length));
				minfo = hand(minfo, (max - minfo.Length));
				nick = hand(nick, (max - nick.Length));
				online = hand(online, (max - online.Length));
				news = hand(news, (max - news.Length));
				rooms = hand(rooms, (max - rooms.Length));
				room1 = hand(room1, (max - room1.Length));
				croom = hand(croom, (max - croom.Length));
				pm = hand(pm, (max - pm.Length));
				invite = hand(invite, (max - invite.Length));
				kicked = hand(kicked, (max - kicked.Length));
				wear = hand(wear, (max - wear.Length));
				status = hand(status, (max - status.Length));
				delivery = hand(delivery, (max - delivery.Length));
				ban = hand(ban, (max - ban.Length));
				access = hand(access, (max - access.Length));
				allonline = hand(allonline, (max - allonline.Length));
				shop = hand(shop, (max - shop.Length));
				house = hand(house, (max - house.Length));
				restart = hand(restart, (max - restart.Length));
				deleteroom = hand(deleteroom, (max - deleteroom.Length));
				topicroom = hand(topicroom, (max - topicroom.Length));
				toadmin = hand(toadmin, (max - toadmin.Length));
				givemoney = hand(givemoney, (max - givemoney.Length));
							
				System.IO.StreamReader read = new System.IO.StreamReader(@".\data\messages.txt");
				
				while ((line = read.ReadLine()) != null)
				{
					lines = line.Split(new string[] { "=" }, StringSplitOptions.None);
					if (line.Contains("="))
					{
						if (lines[0] == "authaccept")
						{
							authaccept = RegularWord(lines[1]);
						}
						if (lines[0] == "requestauth")
						{
							requestauth = RegularWord(lines[1]);
						}
						if (lines[0] == "thankreg")
						{
							thankreg = RegularWord(lines[1]);
						}
						if (lines[0] == "nick1")
						{
							nick1 = RegularWord(lines[1]);
						}
						if (lines[0] == "nick2")
						{
							nick2 = RegularWord(lines[1]);
						}
						if (lines[0] == "nick3")
						{
							nick3 = RegularWord(lines[1]);
						}
						if (lines[0] == "nick4")
						{
							nick4 = RegularWord(lines[1]);
						}
						if (lines[0] == "requesreg")
						{
							requesreg = RegularWord(lines[1]);
						}
						if (lines[0] == "authalready")
						{
							authalready = RegularWord(lines[1]);
						}
						if (lines[0] == "exitofchat")
						{
							exitofchat = RegularWord(lines[1]);
						}
						if (lines[0] == "getofchat")
						{
							getofchat = RegularWord(lines[1]);
						}
						if (lines[0] == "useralready")
						{
							useralready = RegularWord(lines[1]);
						}
						if (lines[0] == "userkiked")
						{
							userkiked = RegularWord(lines[1]);
						}
						if (lines[0] == "usernotauth")
						{
							usernotauth = RegularWord(lines[1]);
						}
						if (lines[0] == "invitationok")
						{
							invitationok = RegularWord(lines[1]);
						}
						if (lines[0] == "usernotextis")
						{
							usernotextis = RegularWord(lines[1]);
						}
						if (lines[0] == "moreinfofromreg")
						{
							moreinfofromreg = RegularWord(lines[1]);
						}
						if (lines[0] == "yourname")
						{
							yourname = RegularWord(lines[1]);
						}
						if (lines[0] == "errorgrooproom")
						{
							errorgrooproom = RegularWord(lines[1]);
						}
						if (lines[0] == "nonews")
						{
							nonews = RegularWord(lines[1]);
						}
						if (lines[0] == "entertextls")
						{
							entertextls = RegularWord(lines[1]);
						}
						if (lines[0] == "nickedited")
						{
							nickedited = RegularWord(lines[1]);
						}
						if (lines[0] == "invidationtext")
						{
							invidationtext = RegularWord(lines[1]);
						}
						if (lines[0] == "cutedmessage")
						{
							cutedmessage = RegularWord(lines[1]);
						}
						if (lines[0] == "yourinfo")
						{
							yourinfo = RegularWord(lines[1]);
						}
						if (lines[0] == "userinfo")
						{
							userinfo = RegularWord(lines[1]);
						}
						if (lines[0] == "yoursex")
						{
							yoursex = RegularWord(lines[1]);
						}
						if (lines[0] == "yourcity")
						{
							yourcity = RegularWord(lines[1]);
						}
						if (lines[0] == "thankchangeinfo")
						{
							thankchangeinfo = RegularWord(lines[1]);
						}
						if (lines[0] == "lssended")
						{
							lssended = RegularWord(lines[1]);
						}
						if (lines[0] == "lstitle")
						{
							lstitle = RegularWord(lines[1]);
						}
						if (lines[0] == "userenterchat")
						{
							userenterchat = RegularWord(lines[1]);
						}
						if (lines[0] == "userregofchat")
						{
							userregofchat = RegularWord(lines[1]);
						}
						if (lines[0] == "userexitofchat")
						{
							userexitofchat = RegularWord(lines[1]);
						}
						if (lines[0] == "userchangenick")
						{
							userchangenick = RegularWord(lines[1]);
						}
						if (lines[0] == "userenterroom")
						{
							userenterroom = RegularWord(lines[1]);
						}
						if (lines[0] == "userchangeroom")
						{
							userchangeroom = RegularWord(lines[1]);
						}
						if (lines[0] == "newmessage")
						{
							newmessage = RegularWord(lines[1]);
						}
						if (lines[0] == "answervalid")
						{
							answervalid = RegularWord(lines[1]);
						}
						if (lines[0] == "answernotget")
						{
							answernotget = RegularWord(lines[1]);
						}
						if (lines[0] == "questiongive")
						{
							questiongive = RegularWord(lines[1]);
						}
						if (lines[0] == "kikedusertimeout")
						{
							kikedusertimeout = RegularWord(lines[1]);
						}
						if (lines[0] == "warningtimeout")
						{
							warningtimeout = RegularWord(lines[1]);
						}
						if (lines[0] == "alreadyroom")
						{
							alreadyroom = RegularWord(lines[1]);
						}
						if (lines[0] == "ignore")
						{
							ignore = RegularWord(lines[1]);
						}
						if (lines[0] == "usersonline")
						{
							usersonline = RegularWord(lines[1]);
						}
						if (lines[0] == "usersonlineline")
						{
							usersonlineline = RegularWord(lines[1]);
						}
						if (lines[0] == "usersall")
						{
							usersall = RegularWord(lines[1]);
						}
						if (lines[0] == "usersallline")
						{
							usersallline = RegularWord(lines[1]);
						}
						if (lines[0] == "roomnotextis")
						{
							roomnotextis = RegularWord(lines[1]);
						}
						if (lines[0] == "roomshow")
						{
							roomshow = RegularWord(lines[1]);
						}
						if (lines[0] == "roomlist")
						{
							roomlist = RegularWord(lines[1]);
						}
						if (lines[0] == "roomlistline")
						{
							roomlistline = RegularWord(lines[1]);
						}
						if (lines[0] == "roomselect")
						{
							roomselect = RegularWord(lines[1]);
						}
						if (lines[0] == "enterroom")
						{
							enterroom = RegularWord(lines[1]);
						}
						if (lines[0] == "userkikedofchat")
						{
							userkikedofchat = RegularWord(lines[1]);
						}
						if (lines[0] == "closedroom1")
						{
							closedroom1 = RegularWord(lines[1]);
						}
						if (lines[0] == "closedroom2")
						{
							closedroom2 = RegularWord(lines[1]);
						}
						if (lines[0] == "userban")
						{
							userban = RegularWord(lines[1]);
						}
						if (lines[0] == "youban")
						{
							youban = RegularWord(lines[1]);
						}
						if (lines[0] == "changegroop")
						{
							changegroop = RegularWord(lines[1]);
						}
						if (lines[0] == "groopnotexists")
						{
							groopnotexists = RegularWord(lines[1]);
						}
						if (lines[0] == "yourchangegroop")
						{
							yourchangegroop = RegularWord(lines[1]);
						}
						if (lines[0] == "useralreadygroop")
						{
							useralreadygroop = RegularWord(lines[1]);
						}
						if (lines[0] == "shophouses")
						{
							shophouses = RegularWord(lines[1]);
						}
						if (lines[0] == "shophousesline")
						{
							shophousesline = RegularWord(lines[1]);
						}
						if (lines[0] == "errorid")
						{
							errorid = RegularWord(lines[1]);
						}
						if (lines[0] == "thankbuy")
						{
							thankbuy = RegularWord(lines[1]);
						}
						if (lines[0] == "needmoremoney")
						{
							needmoremoney = RegularWord(lines[1]);
						}
						if (lines[0] == "housenotexists")
						{
							housenotexists = RegularWord(lines[1]);
						}
						if (lines[0] == "housebuyedalready")
						{
							housebuyedalready = RegularWord(lines[1]);
						}
						if (lines[0] == "chatrestarted")
						{
							chatrestarted = RegularWord(lines[1]);
						}
						if (lines[0] == "roomdeleted")
						{
							roomdeleted = RegularWord(lines[1]);
						}
						if (lines[0] == "errordeleteroom")
						{
							errordeleteroom = RegularWord(lines[1]);
						}
						if (lines[0] == "nickalready")
						{
							nickalready = RegularWord(lines[1]);
						}
					}
				}
	
				read.Close();
				
				if (authaccept != "" && requestauth != "" && thankreg != "" && nick1 != "" && nick2 != "" && nick3 != "" && nick4 != "" && requesreg != "" && authalready != "" && 	exitofchat != "" && getofchat != "" && useralready != "" && userkiked != "" && usernotauth != "" && invitationok != "" && usernotextis != "" && moreinfofromreg != "" && yourname != "" && errorgrooproom != "" && nonews != "" && entertextls != "" && nickedited != "" && invidationtext != "" && yourinfo != "" && userinfo != "" && yoursex != "" && yourcity != "" && thankchangeinfo != "" && lssended != "" && lstitle != "" && userenterchat != "" && userregofchat != "" && userexitofchat != "" && userchangenick != "" && userenterroom != "" && userchangeroom != "" && newmessage != "" && answervalid != "" && answernotget != "" && questiongive != "" && kikedusertimeout != "" && warningtimeout != "" && alreadyroom != "" && ignore != "" && usersonline != "" && usersonlineline != "" && usersall != "" && usersallline != "" && roomnotextis != "" && roomshow != "" && roomlist != "" && roomlistline != "" && roomselect != "" && enterroom != "" && userkikedofchat != "" && closedroom1 != "" && closedroom2 != "" && userban != "" && youban != "" && changegroop != "" && groopnotexists != "" && yourchangegroop != "" && useralreadygroop != "" && shophouses != "" && shophousesline != "" && errorid != "" && thankbuy != "" && needmoremoney != "" && housenotexists != "" && housebuyedalready != "" && chatrestarted != "" && roomdeleted != "" && errordeleteroom != "" && nickalready != "")
				{
					label25.Text = "Загружена";
					label25.ForeColor = Color.Green;
				}
				
				if(Environment.GetCommandLineArgs().Length > 1)
                {
                	if(Environment.GetCommandLineArgs()[1] == "-s")
                	{
                		LoginButtonClick(null,null);
                	}
                }
                
			} catch (Exception ex) {
				MessageBox.Show("Во время запуска приложения произошла ошибка.\nКорректная работа приложения не гарантирована.\n\n" + ex.Message,"ICQChat Manager",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
