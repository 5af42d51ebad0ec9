using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Cynovo.NOscar;

namespace ICQClient
{
	public partial class MainForm : Form, Interface.IResult
	{
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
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
		private System.Windows.Forms.ToolStripMenuItem включитьtoolStripMenuItem3;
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
			                    .Replace("<line:new>", "\n")
			                    // Времена
				.Replace("<time:hour>", DateTime.Now.ToString("HH"))
				.Replace("<time:minute>", DateTime.Now.ToString("mm"))
				.Replace("<time:second>", DateTime.Now.ToString("ss"))
				.Replace("<time:year>", DateTime.Today.ToString("yyyy"))
				.Replace("<time:month>", DateTime.Today.ToString("MMMM"))
				.Replace("<time:day>", DateTime.Today.ToString("dd"));
			return result;
		}

		/// <summary>
		/// Запрашивает у пользователя разрешение на доступ к системным элементам.
		/// </summary>
		public DialogResult SystemElements()
		{
			return MessageBox.Show("Данное действие обращается к системным элементам.\nОткрывать доступ к данным элементам не рекомендуется.\nРазрешить выполнение данного действия?", "ICQChat Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
		}
		
		/// <summary>
		/// Получает или задает Title
		/// </summary>
		public string Title
		{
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
			get {
				if (SystemElements() == DialogResult.Yes) {
					return loginUinTextBox.Text;
				} else {
					return null;
				}
			}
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
			if (text != null) {
				for (var i = 0; i < listBox7.Count; i++) {
					string[] t = listBox7[i].Split(new string[]{"|"}, StringSplitOptions.None);
					if (t[1] == room) {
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
			if (text != null) {
				for (var i = 0; i < listBox7.Count; i++) {
					string[] t = listBox7[i].Split(new string[]{"|"}, StringSplitOptions.None);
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
			for (var i = 0; i < listBox2.Count; i++) {
				if (listBox2[i] == Convert.ToString(uin)) {
					return false;
				}
			}
			string[] text = API.ChatManager.ModuleAPI.getUser(uin);
			if (text[0] != "unknown") {
				listBox7.Add(Convert.ToString(uin) + "|" + room);
				for (var i = 0; i < listView2.Items.Count; i++)
				{
					listView2.Items[i].Text = text[2] + " - " + text[0] + " [" + room + "]";
					listView2.Items[i].ImageIndex = 1;
				}
				listBox11.Add(Convert.ToString(uin) + "|0");
			}
			return true;
		}
		
		/// <summary>
		/// Удаляет пользователя из комнаты.
		/// </summary>
		/// <param name="uin">Уин, пользователя, которого необходимо удалить из комнаты.</param>
		public bool DeleteUserOnline(int uin)
		{
			for (int i = 0; i < listBox2.Count; i++) {
				if (listBox2[i] == Convert.ToString(uin)) {
					string[] text = API.ChatManager.ModuleAPI.getUser(uin);
					listBox7.RemoveAt(i);
					for (var k = 0; k < listView2.Items.Count; k++)
					{
						listView2.Items[k].Text = text[2] + " - " + text[0] + " [0]";
						listView2.Items[k].ImageIndex = 1;
					}
					listBox11.RemoveAt(i);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Получает коллекцию с пользователями Уин участника|Комната, в которой он находится.
		/// </summary>
		public System.Collections.Generic.List<string[]> Users()
		{
			System.Collections.Generic.List<string[]> result = new System.Collections.Generic.List<string[]>();
			for (var i = 0; i < listBox7.Count; i++)
			{
				var t = listBox7[i].Split('|');
				result.Add(new string[]{t[0], t[1]});
			}
			return result;
		}
		
		/// <summary>
		/// Выводит сообщение в NotifyIcon.
		/// </summary>
		
		public void NotifyIcon(int timeout, string title, string text, ToolTipIcon icon)
		{
			notifyIcon1.ShowBalloonTip(timeout, title, text, icon);
		}
		
    		
		#endregion
		
		List<string> listBox4 = new List<string>();
		List<string> listBox7 = new List<string>();
		List<string> listBox10 = new List<string>();
		List<string> listBox1 = new List<string>();
		List<string> listBox2 = new List<string>();
		List<string> listBox11 = new List<string>();
		List<string> listBox3 = new List<string>();
		
		//RTF
		string rtf = "{\\rtf1\\ansi\\ansicpg1251\\deff0\\deflang1049{\\fonttbl{\\f0\\fnil\\fcharset0 Calibri;}{\\f1\\fnil MS Sans Serif;}{\\f2\\fnil\\fcharset204 MS Sans Serif;}}\r\n{\\colortbl ;\\red0\\green0\\blue170;\\red170\\green0\\blue0;}\r\n{\\*\\generator Msftedit 5.41.21.2509;}\\viewkind4\\uc1\\pard\\lang9\\f0\\fs22{";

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
		Hashtable plugins = new Hashtable();

		/// <summary>
		/// Конструктор чат-контроллера.
		/// </summary>
		public MainForm()
		{
			

			InitializeComponent();

			Load();

			//В этом разделе будут проводиться попытка запустить все плагины в указанной директории
			//Индексация плагинов, а также их загрузка!
			
			//Знаю, что данный код ужасен, но привык я к нему
			string folder = AppDomain.CurrentDomain.BaseDirectory + "plugins";
			string[] files = System.IO.Directory.GetFiles(folder, "*.dll");
			// Для каждого файла *.dll в указанной папке:
			foreach (string file in files) {
				try
				{
					// Загружаем из него сборку:
					System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(file);
					// Для каждого типа в сборке:
					foreach (Type t in asm.GetTypes())
					{
						// Ищем интерфейс IPlugin
						Type iface = t.GetInterface("Interface.IPlugin");
						if (iface != null) {
							// Создаем экземпляр типа:
							Interface.IPlugin plugin = (Interface.IPlugin)Activator.CreateInstance(t);
							// Получаем имя плагина из свойства Name:
							string name = plugin.Name;
							// Добавляем плагин в plugins
							plugins.Add(name, plugin);
							// Добавляем запись в список
							ListViewItem itm = listView1.Items.Add(name);
							itm.SubItems.AddRange(new string[] { plugin.Version, plugin.Author, plugin.Description });
						}
					}
				}
				catch (Exception x)
				{
					MessageBox.Show("При загрузке плагина произошла ошибка, из-за чего плагин не может быть непосредственно загружен.\n\n" + x.Message + "\n\nФайл: " + System.IO.Path.GetFileName(file), "ICQChat Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(update));
			thread.Start();
		}
		#endregion
		public string[] hand(string[] commands, int count)
		{
			List<string> result = new List<string>();
			result.AddRange(commands);
			for (var i = 0; i < count; i++)
			{
				Random rand = new Random();
				result.Add(Convert.ToString(rand.Next(56765, 9354365)));
			}
			return result.ToArray();
		}
	}
}
