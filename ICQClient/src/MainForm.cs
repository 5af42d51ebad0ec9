/*
 * Runs the window of an ICQ chat bot. Construction loads complaints, command aliases and message
 * templates from the data folder, registers plugins found in the plugins folder, and starts a
 * thread that runs update. Through Interface.IResult, other code can send messages as the bot,
 * read or set the login fields once the operator agrees, and move users in and out of rooms.
 * AddUserOnline and DeleteUserOnline keep onlineUins, userRooms and idleMinutes index-aligned, so
 * entry i of each describes the same user. Command aliases are loaded before message templates,
 * because each template's alias placeholders are replaced as it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cynovo.NOscar;

namespace ICQClient
{
	public partial class MainForm : Form, Interface.IResult
	{
		/// <summary>
		/// None of these control fields has an initializer, so each stays null until
		/// InitializeComponent assigns it. The constructor calls InitializeComponent before Load
		/// touches listView3 or label25.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
		/// <summary>
		/// label25 turns green and reads "Загружена" only when Load finds every template it tests
		/// non-empty. Otherwise Load leaves the label as the designer set it.
		/// </summary>
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.NumericUpDown numericUpDown4;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Timer timer2;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.RichTextBox richTextBox5;
		private System.Windows.Forms.NumericUpDown numericUpDown5;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.NumericUpDown numericUpDown6;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.ToolStripMenuItem включитьЧатToolStripMenuItem;
		/// <summary>
		/// Items here are matched by their Name, which must equal the user's UIN as a decimal
		/// string. AddUserOnline and DeleteUserOnline rewrite the matching item's Text and set its
		/// ImageIndex to 1 on entering a room and to 0 on leaving.
		/// </summary>
		public System.Windows.Forms.ListView listView2;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.NumericUpDown numericUpDown8;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Holds one row per registered plugin, filled by the constructor with the columns name,
		/// version, author and description.
		/// </summary>
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TextBox packetViewTextBox;
		private System.Windows.Forms.TabPage tabPage7;
		private System.Windows.Forms.TabControl tabControl3;
		private System.Windows.Forms.TabPage tabPage9;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox textBox5;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Load fills this from complaints.txt, one row per line. The text before the first
		/// "&lt;string&gt;" becomes the item, and the text after it becomes its single subitem.
		/// </summary>
		private System.Windows.Forms.ListView listView3;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.TabControl tabControl2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button clearButton;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.TextBox messageTextBox;
		private System.Windows.Forms.TextBox sendTargetTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Button disconnectButton;
		private System.Windows.Forms.Button loginButton;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.TextBox loginUinTextBox;
		private System.Windows.Forms.TextBox serverTextBox;
		/// <summary>
		/// Balloon tips on this icon are shown through the NotifyIcon method, which posts the call
		/// to the window's thread.
		/// </summary>
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage8;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.RichTextBox richTextBox2;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TabPage tabPage6;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.GroupBox groupBox12;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.GroupBox groupBox13;
		private System.Windows.Forms.NumericUpDown numericUpDown3;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem показатьОкноToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem скрытьОкноToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem отключитьЧатToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem выходToolStripMenuItem;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.RichTextBox richTextBox3;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label19;
		public System.Windows.Forms.RichTextBox richTextBox4;
		private System.Windows.Forms.Button button9;
		private System.Windows.Forms.Button button10;
		private Cynovo.NOscar.AutomaticConnection connection;

		/// <summary>
		/// Replaces each command placeholder in a template line with the first alias of that
		/// command, so templates name commands as commands.txt defines them. Placeholder and array
		/// names differ: auth uses enter, info uses minfo, moreinfo uses cinfo, and here uses
		/// online. Because it indexes [0] on eight alias arrays, it may only run after Load has
		/// filled them; any array still null throws NullReferenceException. Example: with enter
		/// parsed from "enter=!in,!login", "&lt;command:auth&gt;" becomes "!in".
		/// </summary>
		private string RegularWord(string line)
		{
			string result = line
				.Replace("<command:auth>", enter[0])
				.Replace("<command:exit>", exit[0])
				.Replace("<command:help>", help[0])
				.Replace("<command:info>", minfo[0])
				.Replace("<command:here>", online[0])
				.Replace("<command:news>", news[0])
				.Replace("<command:moreinfo>", cinfo[0])
				.Replace("<command:rooms>", rooms[0])
			                    .Replace("<line:new>", "\n"); // времена подставляет SendMessage в момент отправки
			return result;
		}

		/// <summary>
		/// Запрашивает у пользователя разрешение на доступ к системным элементам.
		/// </summary>
		public DialogResult SystemElements()
		{
			// Blocks the calling thread until the operator picks Yes or No. The callers grant
			// access only on DialogResult.Yes.
			return MessageBox.Show("Данное действие обращается к системным элементам.\nОткрывать доступ к данным элементам не рекомендуется.\nРазрешить выполнение данного действия?", "ICQChat Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		}
		
		/// <summary>
		/// Получает или задает Title
		/// </summary>
		public string Title
		{
			// Title maps straight to the form's Text, the window caption, with no checks in either
			// direction.
			get {
				return this.Text;
			}
			set {
				this.Text = value;
			}
		}
		
		#region Interface
		
		/// <summary>
		/// Получает или задает ICQ.
		/// </summary>
		public string ICQ {
			// Every read shows the confirmation dialog again, so two reads mean two prompts. On No
			// the getter returns null instead of the text box contents, so callers must handle
			// null.
			get {
				if (SystemElements() == DialogResult.Yes) {
					return loginUinTextBox.Text;
				} else {
					return null;
				}
			}
			// On No the value is dropped without any error, and the text box keeps its old
			// contents.
			set {
				if (SystemElements() == DialogResult.Yes) {
					loginUinTextBox.Text = value;
				}
			}
		}

		/// <summary>
		/// Получает или задает Password.
		/// </summary>
		public string Password {
			// Follows the same rules as ICQ: one dialog per access, null on refusal, and a refused
			// set leaves passwordTextBox unchanged.
			get {
				if (SystemElements() == DialogResult.Yes) {
					return passwordTextBox.Text;
				} else {
					return null;
				}
			}
			set {
				if (SystemElements() == DialogResult.Yes) {
					passwordTextBox.Text = value;
				}
			}
		}
		
		/// <summary>
		/// Отправляет личное сообщение от лица чат-бота.
		/// </summary>
		/// <param name="uin">Уин, участника, которому будет отправлено сообщение.</param>
		/// <param name="text">Отправляемое сообщение.</param>
		public void Message(int uin, string text)
		{
			// A null text is ignored without error. Otherwise the UIN is turned into its decimal
			// string, the form SendMessage receives as its target.
			if (text != null) {
				SendMessage(text, Convert.ToString(uin));
			}
		}
		
		/// <summary>
		/// Отправляет сообщение от лица чат-бота в указанную комнату.
		/// </summary>
		/// <param name="uin">Уин, который отправил комманду!</param>
		/// <param name="room">В какую комнату необходимо отправить сообщение.</param>
		/// <param name="text">Отправляемое сообщение.</param>
		public void MessageToRoom(int uin, string room, string text)
		{
			// Recipients come from userRooms, whose entries have the form "uin|room". Every entry
			// whose room equals room exactly (case-sensitive) gets the text, except the sender.
			// Example: with entries "111|main", "222|main" and "333|games", MessageToRoom(111,
			// "main", text) sends only to 222. A null text sends nothing.
			if (text != null) {
				for (var i = 0; i < userRooms.Count; i++) {
					string[] t = userRooms[i].Split(new string[]{"|"}, StringSplitOptions.None);
					if (t[1] == room) {
						// Comparing strings works because each entry was built with
						// Convert.ToString(uin), the same form used here.
						if (t[0] != Convert.ToString(uin)) {
							SendMessage(text, t[0]);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Отправляет сообщение от лица чат-бота во все комнаты.
		/// </summary>
		/// <param name="uin">Уин, который отправил комманду!</param>
		/// <param name="text">Отправляемое сообщение.</param>
		public void MessageToAll(int uin, string text)
		{
			// Unlike MessageToRoom, this ignores the room part of each entry: every online user
			// except uin receives the text, with one SendMessage call per entry. With the three
			// entries above, MessageToAll(111, text) reaches 222 and 333.
			if (text != null) {
				for (var i = 0; i < userRooms.Count; i++) {
					string[] t = userRooms[i].Split(new string[]{"|"}, StringSplitOptions.None);
					if (t[0] != Convert.ToString(uin)) {
						SendMessage(text, t[0]);
					}
				}
			}
		}
		
		/// <summary>
		/// Добавляст указанного пользователя в комнату <param name="room">Комната, в которую добавляяют пользователя.</param>
		/// </summary>
		/// <param name="uin">Уин, пользователя, которого необходимо добавить в комнату.</param>
		/// <param name="room">Комната, в которую добавляяют пользователя.</param>
		public bool AddUserOnline(int uin, string room)
		{
			// A user already in onlineUins is refused with false and nothing changes. Through this
			// method a user cannot sit in two rooms at once, so moving rooms needs
			// DeleteUserOnline first.
			for (var i = 0; i < onlineUins.Count; i++) {
				if (onlineUins[i] == Convert.ToString(uin)) {
					return false;
				}
			}
			// When the first element of getUser's result is "unknown", the method returns false
			// and no list changes. Otherwise the user is appended to onlineUins, userRooms and
			// idleMinutes, so all three grow by one at the same index.
			string[] text = API.ChatManager.ModuleAPI.getUser(uin);
			if (text[0] != "unknown") {
				onlineUins.Add(Convert.ToString(uin));
				userRooms.Add(Convert.ToString(uin) + "|" + room);
				for (var i = 0; i < listView2.Items.Count; i++)
				{
					if (listView2.Items[i].Name != Convert.ToString(uin)) continue;
					// The label is built from elements 2 and 0 of getUser's result plus the room
					// in brackets. For example, "A" at index 2, "B" at index 0 and room "main"
					// give "A - B [main]". Every item with a matching Name is updated, not just
					// the first.
					listView2.Items[i].Text = text[2] + " - " + text[0] + " [" + room + "]";
					listView2.Items[i].ImageIndex = 1;
				}
				// Each user's counter entry starts at zero, as "uin|0".
				idleMinutes.Add(Convert.ToString(uin) + "|0");
			}
			// Returns true exactly when the user was added above.
			return text[0] != "unknown";
		}
		
		/// <summary>
		/// Удаляет пользователя из комнаты.
		/// </summary>
		/// <param name="uin">Уин, пользователя, которого необходимо удалить из комнаты.</param>
		public bool DeleteUserOnline(int uin)
		{
			// Finds the user's index in onlineUins and removes that same index from onlineUins,
			// userRooms and idleMinutes, which relies on the three lists staying aligned. When the
			// UIN is not online, it returns false and touches nothing.
			for (int i = 0; i < onlineUins.Count; i++) {
				if (onlineUins[i] == Convert.ToString(uin)) {
					// getUser is called before the lists change. Its elements 2 and 0 rebuild the
					// list label, with " [0]" in place of the room.
					string[] text = API.ChatManager.ModuleAPI.getUser(uin);
					onlineUins.RemoveAt(i);
					userRooms.RemoveAt(i);
					for (var k = 0; k < listView2.Items.Count; k++)
					{
						if (listView2.Items[k].Name != Convert.ToString(uin)) continue;
						listView2.Items[k].Text = text[2] + " - " + text[0] + " [0]";
						listView2.Items[k].ImageIndex = 0;
					}
					idleMinutes.RemoveAt(i);
					// Returning right after the RemoveAt calls means shifted indexes are never
					// revisited, and only the first match is removed.
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Получает коллекцию с пользователями Уин участника|Комната, в которой он находится.
		/// </summary>
		public List<string[]> Users()
		{
			// Builds a fresh list of two-element arrays {uin, room} from userRooms, so callers can
			// change the list without altering the bot's state. Splitting on '|' keeps only the
			// text between the first and second bar as the room.
			List<string[]> result = new List<string[]>();
			for (var i = 0; i < userRooms.Count; i++)
			{
				var t = userRooms[i].Split('|');
				result.Add(new string[]{t[0], t[1]});
			}
			return result;
		}
		
		/// <summary>
		/// Выводит сообщение в NotifyIcon.
		/// </summary>
		
		public void NotifyIcon(int timeout, string title, string text, ToolTipIcon icon)
		{
			// BeginInvoke posts ShowBalloonTip to the window's thread and returns without waiting
			// for the tip to appear. timeout, title, text and icon are passed through unchanged.
			this.BeginInvoke(new NotifyIconDelegate(notifyIcon1.ShowBalloonTip), timeout, title, text, icon);
		}
		
    		
		#endregion
		
		List<string> listBox4 = new List<string>();
		/// <summary>
		/// Holds entries "uin|room", one per user in a room, aligned by index with onlineUins and
		/// idleMinutes.
		/// </summary>
		List<string> userRooms = new List<string>();
		List<string> listBox10 = new List<string>();
		List<string> listBox1 = new List<string>();
		/// <summary>
		/// Holds the decimal UIN strings of users currently in a room. Index i here matches index i
		/// of userRooms and idleMinutes.
		/// </summary>
		List<string> onlineUins = new List<string>();
		/// <summary>
		/// Holds entries "uin|count", created as "uin|0" when a user enters a room and removed at
		/// the same index when the user leaves.
		/// </summary>
		List<string> idleMinutes = new List<string>();
		List<string> listBox3 = new List<string>();
		
		//RTF
		string rtf = "{\\rtf1\\ansi\\ansicpg1251\\deff0\\deflang1049{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}{\\f1\\fnil MS Sans Serif;}{\\f2\\fnil\\fcharset204 MS Sans Serif;}}\r\n{\\colortbl ;\\red0\\green0\\blue170;\\red170\\green0\\blue0;}\r\n{\\*\\generator Msftedit 5.41.21.2509;}\\viewkind4\\uc1\\pard\\lang9\\f0\\fs22{";

		/// <summary>
		/// Load sets this to the length of the longest command alias array and then pads every
		/// array up to it.
		/// </summary>
		int max = 0;
		
		//Обработчики ошибок
		const string error4 = "Ошибка [#4]: Нет текста для вывода сообщения, либо одна из переменных принимает значение null";

		//Массив комманд
		string[] commandsmassive = null;

		//Рекламные сообщения
		string[] advertising = System.IO.File.ReadAllLines(@".\data\adv.txt");
		
		int time = 0, itemi = 0; //Отсчитывает таймер списка рекламных сообщений

		//Для викторины
		List<string[]> quiz = new List<string[]>(); //В память будет загружаться файл quiz.txt
		
		#region Переменные

		#region Авторизация, Регистрация, Выход, Помощь...
		/// <summary>
		/// Message templates start empty. Load overwrites each one whose key appears in
		/// messages.txt, after RegularWord has replaced its command placeholders. A key missing
		/// from the file leaves its field as "".
		/// </summary>
		string authaccept = "";
		string requestauth = "";
		string thankreg = "";
		string nick1 = "";
		string nick2 = "";
		string nick3 = "";
		string nick4 = "";
		string requesreg = "";
		string authalready = "";
		string exitofchat = "";
		string getofchat = "";
		string useralready = "";
		string userkiked = "";
		string usernotauth = "";
		string invitationok = "";
		string usernotextis = "";
		string moreinfofromreg = "";
		string yourname = "";
		string yoursex = "";
		string yourcity = "";
		string thankchangeinfo = "";
		string errorgrooproom = "";
		string nonews = "";
		string entertextls = "";
		string nickedited = "";
		string invidationtext = "";
		string cutedmessage = "";
		string yourinfo = "";
		string userinfo = "";
		#endregion
		
		#region Личные сообщения
		string lssended = "";
		string lstitle = "";
		#endregion
		
		#region Работа с пользователями онлайн
		string userenterchat = "";
		string userregofchat = "";
		string userexitofchat = "";
		string userchangenick = "";
		string userenterroom = "";
		string userchangeroom = "";
		#endregion
		
		#region Викторина
		string newmessage = "";
		string answervalid = "";
		string answernotget = "";
		string questiongive = "";
		string kikedusertimeout = "";
		string warningtimeout = "";
		#endregion
		
		#region Комнаты
		string alreadyroom = "";
		string ignore = "";
		string usersonline = "";
		string usersonlineline = "";
		string usersall = "";
		string usersallline = "";
		string roomnotextis = "";
		string roomshow = "";
		string roomlist = "";
		string roomlistline = "";
		string roomselect = "";
		string enterroom = "";
		string userkikedofchat = "";
		string closedroom1 = "";
		string closedroom2 = "";
		#endregion
		
		#region Команды администратора
		string userban = "";
		string youban = "";
		string changegroop = "";
		string groopnotexists = "";
		string yourchangegroop = "";
		string useralreadygroop = "";
		#endregion
		
		#region Магазин
		string shophouses = "";
		string shophousesline = "";
		string errorid = "";
		string thankbuy = "";
		string needmoremoney = "";
		string housenotexists = "";
		string housebuyedalready = "";
		#endregion
		
		#region CoreProgram
		string chatrestarted = "";
		string roomdeleted = "";
		string errordeleteroom = "";
		string nickalready = "";
		#endregion
		
		#endregion
		
		#region Настройка
		//Массив комманд
		string[] reg = null;
		/// <summary>
		/// Each alias array stays null until Load reads its key from commands.txt. A missing key
		/// leaves the array null and makes Load fail at the length comparison. After a successful
		/// Load, every array has max entries, with the configured aliases first.
		/// </summary>
		string[] enter = null;
		string[] exit = null;
		string[] help = null;
		string[] info = null;
		string[] cinfo = null;
		string[] minfo = null;
		string[] nick = null;
		string[] online = null;
		string[] news = null;
		string[] rooms = null;
		string[] room1 = null;
		string[] croom = null;
		string[] pm = null;
		string[] invite = null;
		string[] kicked = null;
		string[] wear = null;
		string[] status = null;
		string[] delivery = null;
		string[] ban = null;
		string[] access = null;
		string[] allonline = null;
		string[] shop = null;
		string[] house = null;
		string[] restart = null;
		string[] deleteroom = null;
		string[] topicroom = null;
		string[] toadmin = null;
		string[] givemoney = null;
		#endregion
		
		#region Плагины
		/// <summary>
		/// Plugins are keyed by their Name. Hashtable.Add throws on a duplicate name, and the
		/// per-file catch reports it, so two plugins with the same name cannot both load.
		/// </summary>
		Hashtable plugins = new Hashtable();

		/// <summary>
		/// Конструктор чат-контроллера.
		/// </summary>
		public MainForm()
		{
			

			// Field initializers, including the read of adv.txt, have already run before this
			// body; if that file is missing, construction fails before any window appears.
			// InitializeComponent must come before Load, because Load fills listView3 and label25.
			InitializeComponent();
			CreateHandle(); // потоки соединения и обновлений обращаются к окну через Invoke и BeginInvoke

			// Load catches its own errors and reports them in a message box, so the plugin loading
			// below still runs after a failed Load.
			Load();

			//В этом разделе будут проводиться попытка запустить все плагины в указанной директории
			//Индексация плагинов, а также их загрузка!
			
			//Знаю, что данный код ужасен, но привык я к нему
			string folder = AppDomain.CurrentDomain.BaseDirectory + "plugins";
			// GetFiles sits outside the try, so a missing plugins folder throws
			// DirectoryNotFoundException out of the constructor. An empty folder simply loads
			// nothing.
			string[] files = System.IO.Directory.GetFiles(folder, "*.dll");
			// Для каждого файла *.dll в указанной папке:
			foreach (string file in files) {
				// Each DLL is tried on its own. Any failure while loading, inspecting or creating
				// a plugin shows one error box naming the file, and the loop moves on to the next
				// DLL. Plugins already added from that same file stay registered.
				try
				{
					// Загружаем из него сборку:
					System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(file);
					// Для каждого типа в сборке:
					foreach (Type t in asm.GetTypes())
					{
						// Ищем интерфейс IPlugin
						Type iface = t.GetInterface("Interface.IPlugin");
						// GetInterface matches the interface only by the name "Interface.IPlugin".
						// The cast below then requires it to be the same IPlugin type this program
						// uses, or InvalidCastException lands in the catch.
						// Activator.CreateInstance needs a public parameterless constructor.
						if (iface != null) {
							// Создаем экземпляр типа:
							Interface.IPlugin plugin = (Interface.IPlugin)Activator.CreateInstance(t);
							// Получаем имя плагина из свойства Name:
							string name = plugin.Name;
							// Добавляем плагин в plugins
							plugins.Add(name, plugin);
							// Добавляем запись в список
							ListViewItem itm = listView1.Items.Add(name);
							// The subitems follow the name in column order: version, author,
							// description.
							itm.SubItems.AddRange(new string[] { plugin.Version, plugin.Author, plugin.Description });
						}
					}
				}
				catch (Exception x)
				{
					MessageBox.Show("При загрузке плагина произошла ошибка, из-за чего плагин не может быть непосредственно загружен.\n\n" + x.Message + "\n\nФайл: " + System.IO.Path.GetFileName(file), "ICQChat Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// The thread is created with default settings, so it is a foreground thread; the
			// process keeps running until update returns, even after the window closes. It starts
			// only after Load and plugin loading have finished.
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(update));
			thread.Start();
		}
		#endregion
		Random rand = new Random(); // один генератор на все массивы: заполнители не повторяются
		/// <summary>
		/// Returns a new array with commands first, followed by count random decimal strings from
		/// Random.Next(56765, 9354365), each at least 56765 and below 9354365. Example: a two-alias
		/// array with count 3 comes back with five entries. With count 0 or less the loop does not
		/// run, and the result is a copy of commands.
		/// </summary>
		public string[] PadCommands(string[] commands, int count)
		{
			List<string> result = new List<string>();
			result.AddRange(commands);
			for (var i = 0; i < count; i++)
			{
				result.Add(Convert.ToString(rand.Next(56765, 9354365)));
			}
			return result.ToArray();
		}

		/// <summary>
		/// Loads in a fixed order: settings, the user list and rooms first, then complaints.txt,
		/// commands.txt, padding, messages.txt, and finally the optional auto-login. Everything
		/// runs inside one try, so the first exception skips every later step. For example, a
		/// malformed complaints line leaves all commands and messages unloaded, and one message box
		/// reports it.
		/// </summary>
		public void Load()
		{
			try
			{
				settings();
				updateuserslist();
				
				roomsget();
									
				string line;
				string[] lines;
	 			// Reads complaints.txt until ReadLine returns null, and the using disposes the
	 			// reader when the loop ends. Each line needs a "<string>" separator; without one,
	 			// lines[1] throws IndexOutOfRangeException and ends Load.
	 			using (System.IO.StreamReader complaintsReader = new System.IO.StreamReader(@".\data\complaints.txt"))
		        while ((line = complaintsReader.ReadLine()) != null)
		        {
		                lines = line.Split(new string[] {"<string>"}, StringSplitOptions.None);
		                listView3.Items.Add(lines[0]).SubItems.Add(lines[1]);
		        }
				
				// commands.txt holds lines of the form "key=alias,alias,...", for example
				// "help=!help,!h". Lines without "=" are skipped, unknown keys are ignored, and a
				// repeated key overwrites the earlier one.
				System.IO.StreamReader commandsReader = new System.IO.StreamReader(@".\data\commands.txt");
				
				while ((line = commandsReader.ReadLine()) != null)
				{
					// Only the text between the first and second "=" is used as the value, so an
					// alias list cannot itself contain "=". The key "room" fills room1.
					lines = line.Split(new string[] { "=" }, StringSplitOptions.None);
					if (line.Contains("="))
					{
						if (lines[0] == "reg")
						{
							// Splitting on "," keeps empty strings, so "reg=a,,b" yields three
							// aliases, one of them "".
							reg = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "enter")
						{
							enter = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "exit")
						{
							exit = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "help")
						{
							help = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "info")
						{
							info = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "cinfo")
						{
							cinfo = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "minfo")
						{
							minfo = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "nick")
						{
							nick = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "online")
						{
							online = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "news")
						{
							news = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "rooms")
						{
							rooms = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "room")
						{
							room1 = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "croom")
						{
							croom = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "pm")
						{
							pm = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "invite")
						{
							invite = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "kicked")
						{
							kicked = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "wear")
						{
							wear = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "status")
						{
							status = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "delivery")
						{
							delivery = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "ban")
						{
							ban = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "access")
						{
							access = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "allonline")
						{
							allonline = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "shop")
						{
							shop = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "house")
						{
							house = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "restart")
						{
							restart = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "deleteroom")
						{
							deleteroom = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "topicroom")
						{
							topicroom = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "toadmin")
						{
							toadmin = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
						if (lines[0] == "givemoney")
						{
							givemoney = lines[1].Split(new string[] { "," }, StringSplitOptions.None);
						}
					}
				}
	
				commandsReader.Close();
				
				// max becomes the largest alias count; for example, if enter has 3 aliases and
				// every other array has 1 or 2, max is 3. A key missing from commands.txt leaves
				// its array null, and the first Length access on it throws NullReferenceException
				// into the catch.
				max = 0;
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
				
				// Pads every array up to max so all share one length. With max 3, a one-alias help
				// gains two random entries, and any index below max is then valid in every array.
				reg = PadCommands(reg, max - reg.Length);
				enter = PadCommands(enter, max - enter.Length);
				exit = PadCommands(exit, max - exit.Length);
				help = PadCommands(help, max - help.Length);
				info = PadCommands(info, max - info.Length);
				cinfo = PadCommands(cinfo, max - cinfo.Length);
				minfo = PadCommands(minfo, max - minfo.Length);
				nick = PadCommands(nick, max - nick.Length);
				online = PadCommands(online, max - online.Length);
				news = PadCommands(news, max - news.Length);
				rooms = PadCommands(rooms, max - rooms.Length);
				room1 = PadCommands(room1, max - room1.Length);
				croom = PadCommands(croom, max - croom.Length);
				pm = PadCommands(pm, max - pm.Length);
				invite = PadCommands(invite, max - invite.Length);
				kicked = PadCommands(kicked, max - kicked.Length);
				wear = PadCommands(wear, max - wear.Length);
				status = PadCommands(status, max - status.Length);
				delivery = PadCommands(delivery, max - delivery.Length);
				ban = PadCommands(ban, max - ban.Length);
				access = PadCommands(access, max - access.Length);
				allonline = PadCommands(allonline, max - allonline.Length);
				shop = PadCommands(shop, max - shop.Length);
				house = PadCommands(house, max - house.Length);
				restart = PadCommands(restart, max - restart.Length);
				deleteroom = PadCommands(deleteroom, max - deleteroom.Length);
				topicroom = PadCommands(topicroom, max - topicroom.Length);
				toadmin = PadCommands(toadmin, max - toadmin.Length);
				givemoney = PadCommands(givemoney, max - givemoney.Length);
							
				// This must follow command loading, because each template passes through
				// RegularWord, which reads the first alias of several command arrays. Lines use
				// "key=text". As with commands, text after a second "=" is dropped, and lines
				// without "=" are ignored.
				System.IO.StreamReader messagesReader = new System.IO.StreamReader(@".\data\messages.txt");
				
				while ((line = messagesReader.ReadLine()) != null)
				{
					lines = line.Split(new string[] { "=" }, StringSplitOptions.None);
					if (line.Contains("="))
					{
						if (lines[0] == "authaccept")
						{
							// Keys match field names one to one, and a later duplicate key
							// replaces the earlier template.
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
	
				messagesReader.Close();
				
				// Shows "Загружена" in green only when every template in this condition is
				// non-empty. A single missing key leaves label25 unchanged, though loading
				// continues past this check.
				if (authaccept != "" && requestauth != "" && thankreg != "" && nick1 != "" && nick2 != "" && nick3 != "" && nick4 != "" && requesreg != "" && authalready != "" && 	exitofchat != "" && getofchat != "" && useralready != "" && userkiked != "" && usernotauth != "" && invitationok != "" && usernotextis != "" && moreinfofromreg != "" && yourname != "" && errorgrooproom != "" && nonews != "" && entertextls != "" && nickedited != "" && invidationtext != "" && yourinfo != "" && userinfo != "" && yoursex != "" && yourcity != "" && thankchangeinfo != "" && lssended != "" && lstitle != "" && userenterchat != "" && userregofchat != "" && userexitofchat != "" && userchangenick != "" && userenterroom != "" && userchangeroom != "" && newmessage != "" && answervalid != "" && answernotget != "" && questiongive != "" && kikedusertimeout != "" && warningtimeout != "" && alreadyroom != "" && ignore != "" && usersonline != "" && usersonlineline != "" && usersall != "" && usersallline != "" && roomnotextis != "" && roomshow != "" && roomlist != "" && roomlistline != "" && roomselect != "" && enterroom != "" && userkikedofchat != "" && closedroom1 != "" && closedroom2 != "" && userban != "" && youban != "" && changegroop != "" && groopnotexists != "" && yourchangegroop != "" && useralreadygroop != "" && shophouses != "" && shophousesline != "" && errorid != "" && thankbuy != "" && needmoremoney != "" && housenotexists != "" && housebuyedalready != "" && chatrestarted != "" && roomdeleted != "" && errordeleteroom != "" && nickalready != "")
				{
					label25.Text = "Загружена";
					label25.ForeColor = Color.Green;
				}
				
				// Argument 0 is the program path, so index 1 is the first argument the user
				// passed. When that argument is "-s", the bot logs in at once by calling the login
				// button handler with a null sender and null event args.
				if(Environment.GetCommandLineArgs().Length > 1)
                {
                	if(Environment.GetCommandLineArgs()[1] == "-s")
                	{
                		LoginButtonClick(null,null);
                	}
                }
                
			} catch (Exception ex) {
				// Any exception from the steps above ends loading at that point. The box shows
				// only ex.Message, and the form still opens afterwards.
				MessageBox.Show("Во время запуска приложения произошла ошибка.\nКорректная работа приложения не гарантирована.\n\n" + ex.Message,"ICQChat Manager",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for dialogs, the
		/// clipboard and other COM-based features.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// Both calls must come before the first window is created;
			// SetCompatibleTextRenderingDefault throws InvalidOperationException if any window
			// already exists.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Run shows the form and pumps messages until it closes. The form's constructor, with
			// all its loading, finishes before the loop starts.
			Application.Run(new MainForm());
		}
	}
}
