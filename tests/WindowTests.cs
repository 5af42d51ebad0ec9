/*
 * Exercises the main window: loading settings and data, logging in and out, sending by hand,
 * complaints, room notices, plug-ins, the idle and advertising timers, the quiz, the tray menu and
 * the update check. Most tests call event handlers by name through Program.Click, which runs them
 * on the UI thread and waits, and read controls by name through reflection. ClickLater is used
 * where a handler opens a modal dialog, since Click would wait until it closed. EchoPlugin lives
 * in the test assembly, which one test copies into the plug-ins folder for the window to load.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Sends back the text after "echo " and throws on "fail", so a test can check that a plug-in error
/// leaves the bot online.
/// </summary>
public class EchoPlugin : Interface.IPlugin
{
	public string Name { get { return "Эхо"; } }
	public string Version { get { return "1.0"; } }
	public string Author { get { return "tests"; } }
	public string Description { get { return "Повторяет echo-сообщения"; } }

	public void Command(Interface.IResult result, int uin, string text)
	{
		if (text.StartsWith("echo "))
			result.Message(uin, text.Substring(5));
		if (text == "fail")
			throw new InvalidOperationException("plug-in error");
	}
}

public class WindowTests
{
	/// <summary>
	/// Adds one complaint from 200002 whose text holds a &lt;line:new&gt; marker.
	/// </summary>
	static void Users(string folder)
	{
		Program.Users(folder);
		File.WriteAllText(Path.Combine(folder, "data", "complaints.txt"), "200002<string>Спам<line:new>в комнате\r\n");
	}

	[Fact]
	public void StartFillsTheWindowFromSettingsAndData()
	{
		using (Program p = new Program(Users)) {
			// The expected values come from the shipped settings.txt copied into the test folder.
			Assert.Equal("Загружена", p.Text("label25"));
			Assert.Equal("127.0.0.1", p.Text("serverTextBox"));
			Assert.Equal("100001", p.Text("loginUinTextBox"));
			Assert.Equal(300m, Ui.Run(() => p.Get<NumericUpDown>("numericUpDown2").Value));
			Assert.True(Ui.Run(() => p.Get<CheckBox>("checkBox5").Checked));
			Assert.Equal(new[] { "Общая (1)", "Модераторская (2)", "Закрытая (3)" }, Ui.Run(() => p.Get<ComboBox>("comboBox1").Items.Cast<object>().Select(o => o.ToString()).ToArray()));
			Assert.Equal("200002", Ui.Run(() => p.Get<ListView>("listView3").Items[0].Text));
			// Every user in users.txt is listed, keyed by uin, with room 0 before anyone enters.
			Assert.Equal(new[] { "200001:Admin - 200001 [0]", "200002:Anna - 200002 [0]", "200003:Boris - 200003 [0]", "200004:Spammer - 200004 [0]" },
				Ui.Run(() => p.Get<ListView>("listView2").Items.Cast<ListViewItem>().Select(i => i.Name + ":" + i.Text).ToArray()));
		}
	}

	[Fact]
	public void StartWithDashSLogsInAtOnce()
	{
		// Starts the real executable under mono with -s in the test folder; the test passes once
		// the bot is online and Deliver to it succeeds within 60 seconds, and the process is
		// killed either way.
		using (Program p = new Program()) {
			Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
			ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ICQClient.exe") + " -s") { WorkingDirectory = p.Folder, UseShellExecute = false };
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process program = Process.Start(start)) {
				try {
					Helpers.WaitFor(() => p.Icq.Deliver("200001", Program.Bot, "ping"), 60);
				} finally {
					program.Kill();
				}
			}
		}
	}

	[Fact]
	public void LoginLogsTheSnacsAndAWrongPasswordIsShown()
	{
		using (Program p = new Program()) {
			p.Login();
			// The packet log records the ServerReadySnac received at login.
			Assert.Contains("< [ServerReadySnac", p.Text("packetViewTextBox"));
			p.Click("DisconnectButtonClick");
			Helpers.WaitFor(() => p.Text("label23") == "Не в сети");
			Ui.Run(() => p.Get<TextBox>("passwordTextBox").Text = "wrong");
			p.Click("LoginButtonClick");
			// The wrong password shows in the packet log with its authorization error code.
			Helpers.WaitFor(() => p.Text("packetViewTextBox").Contains("AbortedByAuthorization: IncorrectNickOrPassword"));
		}
	}

	[Fact]
	public void MessageByHandShowsWhetherItWasDelivered()
	{
		using (Program p = new Program()) {
			p.Login();
			// Incoming messages appear in richTextBox4 as uin: text; sent ones appear in
			// richTextBox5, with (offline) appended when the target is not online.
			p.Say("200002", "Здравствуйте");
			Helpers.WaitFor(() => p.Text("richTextBox4").Contains("200002: Здравствуйте"));
			Ui.Run(() => { p.Get<TextBox>("sendTargetTextBox").Text = "200002"; p.Get<TextBox>("messageTextBox").Text = "Привет"; });
			p.Click("SendButtonClick");
			Assert.Equal("Привет", p.Reply("200002", "Привет"));
			Helpers.WaitFor(() => p.Text("richTextBox5").Contains("To 200002: Привет"));
			Ui.Run(() => p.Get<TextBox>("sendTargetTextBox").Text = "300001");
			p.Click("SendButtonClick");
			Helpers.WaitFor(() => p.Text("richTextBox5").Contains("To 300001: Привет   (offline)"));
			p.Click("ClearButtonClick");
			Assert.Equal("", p.Text("richTextBox5"));
		}
	}

	[Fact]
	public void ComplaintIsShownAnsweredAndDeleted()
	{
		using (Program p = new Program(Users)) {
			p.Online("200002|1");
			// Selecting the complaint fills textBox1, textBox3 and textBox5 with the uin, the nick
			// from users.txt and the text with <line:new> turned into \n.
			Ui.Run(() => { p.Get<TabControl>("tabControl1").SelectedTab = p.Get<TabPage>("tabPage5"); p.Get<ListView>("listView3").Items[0].Selected = true; });
			Assert.Equal(new[] { "200002", "Anna", "Спам\nв комнате" }, new[] { p.Text("textBox1"), p.Text("textBox3"), p.Text("textBox5") });

			// button1_Click opens a modal input box, so it is queued with BeginInvoke; the test
			// finds the box among the open forms, fills its single text box and accepts it.
			p.ClickLater("button1_Click");
			Form box = null;
			Helpers.WaitFor(() => (box = Ui.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal))) != null);
			Ui.Run(() => { box.Controls.OfType<TextBox>().Single().Text = "Спасибо, разберёмся"; box.AcceptButton.PerformClick(); });
			Assert.Equal("Сообщение от администратора:\nСпасибо, разберёмся", p.Reply("200002"));

			// button2_Click removes the selected complaint from both complaints.txt and the list.
			p.Click("button2_Click");
			Assert.Equal("", p.Data("complaints.txt"));
			Assert.Equal(0, Ui.Run(() => p.Get<ListView>("listView3").Items.Count));
		}
	}

	[Fact]
	public void RoomMessageReachesEveryoneInTheChosenRoom()
	{
		using (Program p = new Program(Users)) {
			// The notice for room 1, the first combo entry, reaches both users there as title and
			// text on two lines, and the user in room 2 gets nothing.
			p.Online("200001|1", "200002|1", "200003|2");
			Ui.Run(() => { p.Get<ComboBox>("comboBox1").SelectedIndex = 0; p.Get<TextBox>("textBox2").Text = "Объявление"; p.Get<RichTextBox>("richTextBox3").Text = "Сегодня викторина"; });
			p.Click("button7_Click");
			Assert.Equal("Объявление\nСегодня викторина", p.Reply("200001"));
			Assert.Equal("Объявление\nСегодня викторина", p.Reply("200002"));
			Assert.Empty(p.Rest("200003"));
		}
	}

	[Fact]
	public void PluginIsListedAndAnswersThroughTheWindow()
	{
		Directory.CreateDirectory(Program.Plugins);
		string plugin = Path.Combine(Program.Plugins, "Tests.dll");
		File.Copy(typeof(EchoPlugin).Assembly.Location, plugin, true);
		try {
			using (Program p = new Program()) {
				Assert.Equal("Эхо 1.0 tests Повторяет echo-сообщения", Ui.Run(() => string.Join(" ", p.Get<ListView>("listView1").Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
				p.Login();
				p.Say("200002", "echo раз-два");
				Assert.Equal("раз-два", p.Reply("200002", "раз-два"));
				// The log is cleared first so the wait matches only a state change written after
				// the failing command.
				Ui.Run(() => p.Get<TextBox>("packetViewTextBox").Clear());
				p.Say("200002", "fail");
				Helpers.WaitFor(() => p.Text("packetViewTextBox").Contains("State changed to Active"));
				Assert.Equal("В сети", p.Text("label23"));
				p.Say("200002", "echo снова");
				Assert.Equal("снова", p.Reply("200002", "снова"));
			}
		} finally {
			File.Delete(plugin);
		}
	}

	[Fact]
	public void IdleUserIsWarnedAndThenLeavesTheChat()
	{
		using (Program p = new Program(Users)) {
			p.Online("200002|1", "200003|1");
			// numericUpDown3 is set to 3 and timer1 ticked by hand three times: 200003 writes
			// after the first tick and stays, while the silent 200002 is warned on the second tick
			// and removed on the third, which the room hears and which sets its list icon back to
			// 0.
			Ui.Run(() => p.Get<NumericUpDown>("numericUpDown3").Value = 3);
			p.Click("timer1_Tick");
			p.Say("200003", "я здесь");
			Helpers.WaitFor(() => p.Text("richTextBox4").Contains("я здесь"));
			p.Click("timer1_Tick");
			Assert.Contains("через минуту", p.Reply("200002", "через минуту"));
			p.Click("timer1_Tick");
			Assert.Equal("Вы долго молчали и были выведены из чата.", p.Reply("200002", "выведены"));
			Assert.Equal("Anna выходит из чата.", p.Reply("200003", "Anna"));
			Assert.Equal(new[] { "200003|1" }, p.Get<System.Collections.Generic.List<string>>("userRooms"));
			Assert.Equal(0, Ui.Run(() => p.Get<ListView>("listView2").Items["200002"].ImageIndex));
		}
	}

	[Fact]
	public void AdvertisingGoesToEveryoneInOrderOrAtRandom()
	{
		using (Program p = new Program(Users)) {
			string[] lines = File.ReadAllLines(Path.Combine(p.Folder, "data", "adv.txt"));
			p.Online("200002|1", "200003|2");
			// checkBox6 turns advertising on and numericUpDown8 sets it to 2; the first tick sends
			// nothing to 200002, and after four ticks each online user has received a different
			// advertisement.
			Ui.Run(() => { p.Get<CheckBox>("checkBox6").Checked = true; p.Get<NumericUpDown>("numericUpDown8").Value = 2; });
			p.Click("timer1_Tick");
			Assert.Empty(p.Rest("200002"));
			p.Click("timer1_Tick");
			p.Click("timer1_Tick");
			p.Click("timer1_Tick");
			Assert.StartsWith("Приглашайте друзей в чат: !enter", p.Reply("200002", "Приглашайте"));
			Assert.StartsWith("Список комнат: !rooms", p.Reply("200003", "Список комнат"));
			// radioButton2 switches to random choice, checked only by the reply starting like one
			// of the adv.txt lines.
			Ui.Run(() => p.Get<RadioButton>("radioButton2").Checked = true);
			p.Click("timer1_Tick");
			p.Click("timer1_Tick");
			string random = p.Reply("200002");
			Assert.Contains(lines, l => random.StartsWith(l.Substring(0, 10)));
		}
	}

	[Fact]
	public void QuizAsksAndHintsOnlyInQuizRooms()
	{
		using (Program p = new Program(Users)) {
			p.Online("200002|1", "200003|2");
			// button11_Click asks in room 1, the quiz room, at once; the first timer2_Tick then
			// gives a hint with two letters shown and the bonus cut from 100 to 90.
			p.Click("button11_Click"); // before the quiz timer has ticked
			Assert.Contains("Бонус: 100", p.Reply("200002", "Вопрос"));
			p.Click("timer2_Tick");
			string hint = p.Reply("200002", "Вопрос");
			Assert.Contains("Бонус: 90", hint);
			Assert.Equal(2, hint.Substring(hint.IndexOf("Подсказка: ") + 11).TakeWhile(c => c != ' ').Count(c => c != '*'));
			// A second click starts a new question with one letter shown and the full bonus, and
			// room 2 still gets nothing.
			p.Click("button11_Click");
			string question = p.Reply("200002", "Вопрос");
			string answer = Ui.Run(() => p.Get<System.Collections.Generic.List<string[]>>("quiz")[0][2]);
			Assert.Contains("Подсказка: " + answer[0] + new string('*', answer.Length - 1) + " Бонус: 100", question);
			Assert.Empty(p.Rest("200003"));
			File.WriteAllText(Path.Combine(p.Folder, "data", "quiz.txt"), "1<string>Спутник Земли?<string>Луна\r\n"); // no line has the id the next question draws
			// Ticking once per letter and once more ends the question unanswered, and the next one
			// is drawn from the replaced quiz.txt.
			for (int tick = 0; tick <= answer.Length; tick++)
				p.Click("timer2_Tick");
			p.Reply("200002", "Никто не ответил");
			File.AppendAllText(Path.Combine(p.Folder, "data", "rooms.txt"), "Новая<string>Без уровня<string>4\r\n"); // lacks its level, quiz and closed fields
			// A rooms.txt line with too few fields makes the tick throw, and Click passes the
			// exception out of Invoke.
			Assert.ThrowsAny<Exception>(() => p.Click("timer2_Tick"));
			API.ChatManager.ModuleAPI.giveRoom("DESCRIPTION", "Викторина", 2); // rooms.txt is not left open
			Assert.Equal("Викторина", API.ChatManager.ModuleAPI.getRoom(2)[1]);
		}
	}

	[Fact]
	public void TrayItemsHideShowEnableDisableAndExit()
	{
		using (Program p = new Program()) {
			// Hide and show toggle Visible; enabling the chat logs in and disables its own item;
			// exit disposes the form, hides the tray icon and logs out, after which Deliver to the
			// bot fails.
			p.Click("скрытьОкноToolStripMenuItem_Click");
			Assert.False(Ui.Run(() => p.Form.Visible));
			p.Click("показатьОкноToolStripMenuItem_Click");
			Assert.True(Ui.Run(() => p.Form.Visible));
			p.Click("включитьЧатToolStripMenuItem_Click");
			Helpers.WaitFor(() => p.Text("label23") == "В сети");
			Assert.False(Ui.Run(() => p.Get<ToolStripMenuItem>("включитьЧатToolStripMenuItem").Enabled));
			p.Click("отключитьЧатToolStripMenuItem_Click");
			Helpers.WaitFor(() => p.Text("label23") == "Не в сети");
			p.Click("включитьЧатToolStripMenuItem_Click");
			Helpers.WaitFor(() => p.Text("label23") == "В сети");
			NotifyIcon icon = p.Get<NotifyIcon>("notifyIcon1");
			p.Click("выходToolStripMenuItem_Click");
			Assert.True(Ui.Run(() => p.Form.IsDisposed));
			Assert.False(icon.Visible);
			Helpers.WaitFor(() => !p.Icq.Deliver("200002", Program.Bot, ""));
		}
	}

	[Fact]
	public void UpdateCheckTellsWhetherThereIsAnUpdate()
	{
		using (Program p = new Program()) {
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			try {
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18080");
				foreach (string version in new[] { "6", "7", null }) {
					UpdateServer.Server site = new UpdateServer.Server(18080, version);
					if (version != null) site.Start();
					string expected = version == null ? "Проверка обновлений недоступна" : version == "6" ? "Новых обновлений не обнаружено" : "Доступно новое обновление, посетите официальный сайт программы";
					Func<int> shown = () => Ui.Run(() => Application.OpenForms.Cast<Form>().Count(f => f.GetType().Name == "BalloonWindow" && f.Text == expected));
					int before = shown();
					new Thread(() => p.Call("update")).Start();
					Helpers.WaitFor(() => shown() > before);
					if (version != null) site.Stop();
				}
			} finally {
				WebRequest.DefaultWebProxy = proxy;
			}
		}
	}
}
