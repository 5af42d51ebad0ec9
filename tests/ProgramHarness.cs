using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ICQClient;
using Xunit;

/// <summary>One window thread for all tests.</summary>
static class Ui
{
	/// <summary>
	/// Every control is created and used on one STA thread that runs a message loop. Test code
	/// reaches it through Invoke, and the thread is shared by the whole run.
	/// </summary>
	static readonly Control marshal = Start();

	static Control Start()
	{
		Control control = null;
		ManualResetEvent ready = new ManualResetEvent(false);
		Thread thread = new Thread(() => {
			control = new Control();
			// The control needs a handle before Invoke can marshal to it, so ready is set only
			// afterwards.
			control.CreateControl();
			ready.Set();
			Application.Run();
		}) { IsBackground = true };
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		ready.WaitOne();
		return control;
	}

	public static T Run<T>(Func<T> function) { return (T)marshal.Invoke(function); }

	public static void Run(Action action) { marshal.Invoke(action); }

	public static void Begin(Action action) { marshal.BeginInvoke(action); }
}

/// <summary>
/// ICQChat Manager's window in this process, on a copy of the shipped settings and data, against the OSCAR stand-in.
/// </summary>
sealed class Program : IDisposable
{
	public const string Bot = "100001";
	public readonly OscarServer.Server Icq = new OscarServer.Server(1590, new[] { Bot + ":secret" });
	public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	public MainForm Form;
	readonly string previous = Environment.CurrentDirectory;
	readonly List<string> received = new List<string>();

	/// <summary>The folder the window loads plug-ins from, as it names it.</summary>
	public static readonly string Plugins = AppDomain.CurrentDomain.BaseDirectory + "plugins";

	public Program(Action<string> prepare = null)
	{
		// The shipped settings and data are copied into a temporary folder, so tests never change
		// them.
		string shipped = AppDomain.CurrentDomain.BaseDirectory;
		Directory.CreateDirectory(Path.Combine(Folder, "data"));
		Directory.CreateDirectory(Plugins);
		File.Copy(Path.Combine(shipped, "settings.txt"), Path.Combine(Folder, "settings.txt"));
		foreach (string file in Directory.GetFiles(Path.Combine(shipped, "data")))
			File.Copy(file, Path.Combine(Folder, "data", Path.GetFileName(file)));
		// prepare runs after the copy and before the window starts, so it can change data the
		// window loads at startup.
		if (prepare != null)
			prepare(Folder);
		// Each message is kept as "to <- text". Reply strips that prefix.
		Icq.Received += (from, to, text) => { lock (received) received.Add(to + " <- " + text); };
		Icq.Start();
		// Set before the window is created, so its relative paths resolve to the copy.
		Environment.CurrentDirectory = Folder;
		Form = Ui.Run(() => { MainForm form = new MainForm(); form.Show(); return form; });
	}

	/// <summary>Registered users beside the shipped administrator 200001: Anna, the moderator Boris and a banned user.</summary>
	public static void Users(string folder)
	{
		File.AppendAllText(Path.Combine(folder, "data", "users.txt"),
			"200002<string>0<string>Anna<string>2<string>unknown<string>unknown<string>unknown<string>60<string>unknown<string>0\r\n" +
			"200003<string>1<string>Boris<string>3<string>unknown<string>unknown<string>unknown<string>0<string>unknown<string>0\r\n" +
			"200004<string>-1<string>Spammer<string>4<string>unknown<string>unknown<string>unknown<string>0<string>unknown<string>0\r\n");
	}

	/// <summary>A data file as the window left it.</summary>
	public string Data(string file)
	{
		return File.ReadAllText(Path.Combine(Folder, "data", file));
	}

	public T Get<T>(string name)
	{
		// Fields are found by name at run time, so renaming one in MainForm breaks tests only when
		// they run.
		return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Form);
	}

	public string Text(string control)
	{
		return Ui.Run(() => Get<Control>(control).Text);
	}

	public void Call(string method, params object[] args)
	{
		Ui.Run(() => { typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args); });
	}

	public void Click(string method)
	{
		// Handlers take (sender, EventArgs), and sender is passed as null.
		Call(method, null, EventArgs.Empty);
	}

	public void ClickLater(string method)
	{
		// BeginInvoke does not wait, which keeps a handler that opens a modal dialog from blocking
		// the test.
		Ui.Begin(() => typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, EventArgs.Empty }));
	}

	/// <summary>Logs in; the tests tick the timers themselves.</summary>
	public void Login()
	{
		Click("LoginButtonClick");
		Helpers.WaitFor(() => Text("label23") == "В сети");
		// With the timers off, ticks happen only when a test calls the tick handlers.
		Ui.Run(() => { Get<System.Windows.Forms.Timer>("timer1").Enabled = false; Get<System.Windows.Forms.Timer>("timer2").Enabled = false; });
	}

	/// <summary>Logs in with simulated users online in rooms.</summary>
	public void Online(params string[] uinAndRoom)
	{
		Login();
		foreach (string pair in uinAndRoom) {
			string[] t = pair.Split('|');
			// A message to 999999 brings the user online without writing to the bot.
			Icq.Deliver(t[0], "999999", "");
			Ui.Run(() => Form.AddUserOnline(Convert.ToInt32(t[0]), t[1]));
		}
	}

	/// <summary>A simulated user comes online and writes to the bot.</summary>
	public void Say(string from, string text)
	{
		// Deliver returns false when the recipient is not online.
		Assert.True(Icq.Deliver(from, Bot, text));
	}

	/// <summary>Waits for a message from the bot to a simulated user, and takes it.</summary>
	public string Reply(string to, string part = "")
	{
		string found = null;
		Helpers.WaitFor(() => {
			lock (received) {
				// Takes the earliest match and removes it, so the next call finds the next one.
				found = received.FirstOrDefault(m => m.StartsWith(to + " <- ") && m.Contains(part));
				if (found != null) received.Remove(found);
				return found != null;
			}
		});
		// The added 4 skips " <- ".
		return found.Substring(to.Length + 4);
	}

	/// <summary>The messages to a user not yet taken, after a moment for any still on the way.</summary>
	public string[] Rest(string to)
	{
		// An empty result only shows that nothing arrived within these 700 ms.
		Thread.Sleep(700);
		lock (received) return received.Where(m => m.StartsWith(to + " <- ")).ToArray();
	}

	public void Dispose()
	{
		try {
			// A test may already have closed the window.
			if (!Ui.Run(() => Form.IsDisposed)) {
				Click("DisconnectButtonClick");
				Helpers.WaitFor(() => Text("label23") != "В сети");
				Ui.Run(() => Form.Close());
			}
		} finally {
			Icq.Stop();
			Environment.CurrentDirectory = previous;
			Directory.Delete(Folder, true);
		}
	}
}
