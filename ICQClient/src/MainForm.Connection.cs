/*
 * Runs the chat connection from the form. The login handler closes any earlier connection and
 * builds a new AutomaticConnection from the server, UIN and password fields, then subscribes to
 * its state, authorization and SNAC events. Those handlers use Invoke to run on the UI thread,
 * switch the login and disconnect controls, and add each sent or received SNAC to the packet log.
 * Incoming ICBM messages are also passed to ReceiveIcbm. The connection field is shared by every
 * handler and is null until the first login.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using Cynovo.NOscar;
using Interface;

namespace ICQClient
{
	public partial class MainForm : Form, IResult
	{
		void LoginButtonClick(object sender, EventArgs e)
		{
		    // Closing the old connection first means a repeated login or an automatic restart
		    // never leaves two live connections sending events to this form.
		    if (connection != null)
              	connection.Close();
			packetViewTextBox.Text="";
            // The port is fixed at 1590; only the server, UIN and password come from the form.
            connection = new AutomaticConnection(serverTextBox.Text, 1590, loginUinTextBox.Text, passwordTextBox.Text);
			connection.StateChanged += new EventHandler(ConnectionStateChanged);
            connection.AbortedByAuthorization += new EventHandler(ConnectionAbortedByAuthorization);
			connection.Sending += new SnacEventHandler(ConnectionSending);
			connection.SnacReceived += new SnacEventHandler(ConnectionSnacReceived);
			// ErrorHandler is given to Start, so a failure inside the connection calls back into
			// this form and starts a new login.
			connection.Start(ErrorHandler);
			if (checkBox5.Checked)
			{
				timer1.Enabled = true;
			}
			if (checkBox2.Checked)
			{
				// The field holds seconds and timers count milliseconds, so a value of 30 gives an
				// interval of 30000.
				timer2.Interval = Convert.ToInt32(numericUpDown4.Value * 1000);
				timer2.Enabled = true;
				// The field is locked while timer2 runs, so its interval can't drift away from
				// what the field shows.
				numericUpDown4.Enabled = false;
			}
		}
		
		void update()
		{
			try
			{
				WebClient myWebClient = new WebClient();
                myWebClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Win64; x64; Trident/4.0; Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1) ; .NET CLR 2.0.50727; SLCC2; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; Tablet PC 2.0; .NET4.0C; .NET4.0E)");
                // The download must parse as an integer; a network failure or a non-numeric reply
                // goes to the catch and shows the error balloon.
                Int32 version = Convert.ToInt32(myWebClient.DownloadString("http://updates.example/version.txt"));
                // Any number above 6 counts as a newer release; 6 or lower reports that no update
                // was found.
                if (version <= 6)
                {
                	NotifyIcon(25, "ICQChat Manager", "Новых обновлений не обнаружено", ToolTipIcon.Info);
                }
                else
                {
                	NotifyIcon(25, "ICQChat Manager", "Доступно новое обновление, посетите официальный сайт программы", ToolTipIcon.Info);
                }

			}
			catch(Exception){
				NotifyIcon(25, "ICQChat Manager", "Проверка обновлений недоступна", ToolTipIcon.Error);
			}
		}
		
		void DisconnectButtonClick(object sender, EventArgs e)
		{
			if (connection != null)
			{
				// The timers are stopped before Close so they don't keep acting on a closed
				// connection.
				timer1.Enabled = false;
				timer2.Enabled = false;
				connection.Close();
			}
		}
		
		void ErrorHandler(object sender, ThreadExceptionEventArgs e)
		{
			NotifyIcon(25, "Завершение работы", "При работе приложения возникла ошибка.\nЧат автоматически перезапущен.", ToolTipIcon.Error);
			// BeginInvoke queues the restart on the UI thread without blocking the calling thread;
			// LoginButtonClick then closes the failed connection and opens a new one.
			this.BeginInvoke(new EventHandler(LoginButtonClick), null, EventArgs.Empty);
		}

		void buttonactive(Button button, bool active)
		{
			button.Enabled = active;
		}

		void labelset(Label label, string text, System.Drawing.Color color)
		{
			label.Text = text;
			label.ForeColor = color;
		}

		void toolstripmenuitemactive(ToolStripMenuItem item, bool active)
		{
			item.Enabled = active;
		}

		void ConnectionStateChanged(object sender, EventArgs e)
		{
			// Each control change goes through Invoke because WinForms controls may only be
			// changed on the thread that created them, and this handler can run on the
			// connection's thread.
			if (connection.State == ConnectionState.Active)
			{
				this.Invoke(new ButtonDelegate(buttonactive), loginButton, false);
				this.Invoke(new ButtonDelegate(buttonactive), disconnectButton, true);
				this.Invoke(new ToolStripMenuItemDelegate(toolstripmenuitemactive), включитьЧатToolStripMenuItem, false);
				this.Invoke(new ToolStripMenuItemDelegate(toolstripmenuitemactive), отключитьЧатToolStripMenuItem, true);
				this.Invoke(new LabelDelegate(labelset), label23, "В сети", System.Drawing.Color.Green);
			}
			else if (connection.State == ConnectionState.Dead)
			{
				this.Invoke(new ButtonDelegate(buttonactive), loginButton, true);
				this.Invoke(new ButtonDelegate(buttonactive), disconnectButton, false);
				this.Invoke(new ToolStripMenuItemDelegate(toolstripmenuitemactive), включитьЧатToolStripMenuItem, true);
				this.Invoke(new ToolStripMenuItemDelegate(toolstripmenuitemactive), отключитьЧатToolStripMenuItem, false);
				this.Invoke(new LabelDelegate(labelset), label23, "Не в сети", System.Drawing.Color.Red);
			}
			else if (connection.State == ConnectionState.Connecting)
			{
				this.Invoke(new LabelDelegate(labelset), label23, "Подключение...", System.Drawing.Color.DarkOrange);
			}
			// The log line is written for every state, including states with no branch above.
			this.Invoke(new MethodInvoker(this.InvokedConnectionStateChange));
		}
		
        void ConnectionAbortedByAuthorization(object sender, EventArgs e)
        {
            	this.Invoke(new MethodInvoker(this.InvokedAbortedByAuthorization));
        }

		void InvokedConnectionStateChange()
		{
			Log("State changed to " + connection.State);
		}

        void InvokedAbortedByAuthorization()
        {
            Log("AbortedByAuthorization: " + connection.AuthErrorCode);
        }

        void Log(string text)
        {
          	// This is checked before Text is replaced, because assigning Text resets the caret. It
          	// auto-scrolls only if the caret was already at the end.
          	bool scrollDown = packetViewTextBox.SelectionStart == packetViewTextBox.TextLength;
           	packetViewTextBox.Text += Environment.NewLine + text;
            if (scrollDown)
                packetViewTextBox.SelectionStart = packetViewTextBox.TextLength;
            packetViewTextBox.ScrollToCaret();
		}
		
		void ConnectionSending(object sender, SnacEventArgs e)
		{
			this.Invoke(new SnacDelegate(LogSnac), true, e.Snac);
		}
		
		void ConnectionSnacReceived(object sender, SnacEventArgs e)
		{
			this.Invoke(new SnacDelegate(LogSnac), false, e.Snac);
		}
		
		void LogSnac(bool sending, Snac snac)
		{
			if (sending)
			{
				// Outgoing packets are marked "> " and incoming ones "< ", so the log shows the
				// direction of each SNAC.
				Log("> " + snac);
			}
			else
			{
				Log("< " + snac);
			}
			// Only received ICBM packets are handled as chat messages; our own outgoing ones are
			// only logged.
			if ((!sending) && (snac is IncomingIcbmSnac))
			{
				ReceiveIcbm((IncomingIcbmSnac)snac);
			}
		}
		void ClearButtonClick(object sender, EventArgs e)
		{
			richTextBox5.Clear();
		}
		
		private void roomsget()
		{
			comboBox1.Items.Clear();
			string str;
			// Each line is split on the literal "<string>" and must have at least three fields;
			// "Lobby<string>x<string>12" is listed as "Lobby (12)".
			using (StreamReader readers = new StreamReader(".\\data\\rooms.txt"))
			while((str=readers.ReadLine())!=null)
			{
				string[] chats = str.Split(new string[] { "<string>" }, System.StringSplitOptions.None);
				comboBox1.Items.Add(chats[0]+" ("+chats[2]+")");
			}
		}
		
		private void settings()
		{
			string str;
			// Each line is a key=value pair. Keys must match exactly, case included, and unknown
			// keys are ignored. If a key appears twice, the later line overwrites the earlier
			// value.
			using (StreamReader reader = new StreamReader(".\\settings.txt"))
			while((str=reader.ReadLine())!=null)
			{
				string[] settings = str.Split(new string[] { "=" }, System.StringSplitOptions.None);
				if (settings[0]=="server")
				{
					serverTextBox.Text=settings[1];
				}
				if (settings[0]=="uin")
				{
					loginUinTextBox.Text=settings[1];
				}
				if (settings[0]=="password")
				{
					passwordTextBox.Text=settings[1];
				}
				if (settings[0]=="maxlenght")
				{
					numericUpDown2.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="matesreplace")
				{
					textBox4.Text=settings[1];
				}
				if (settings[0]=="timeoutkick")
				{
					numericUpDown3.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="timeoutquiz")
				{
					numericUpDown4.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="kikeduser")
				{
					// Flags count as on only for exactly "1"; any other value clears the box.
					if (settings[1]=="1")
					{
						checkBox5.Checked=true;
					}
					else
					{
						checkBox5.Checked=false;
					}
				}
				if (settings[0]=="defaultroom")
				{
					numericUpDown5.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="quiz")
				{
					if (settings[1]=="1")
					{
						checkBox2.Checked=true;
					}
					else
					{
						checkBox2.Checked=false;
					}
				}
				if (settings[0]=="selectroom")
				{
					if (settings[1]=="1")
					{
						checkBox3.Checked=true;
					}
					else
					{
						checkBox3.Checked=false;
					}
				}
				if (settings[0]=="adv")
				{
					if (settings[1]=="1")
					{
						checkBox6.Checked=true;
					}
					else
					{
						checkBox6.Checked=false;
					}
				}
				if (settings[0]=="advtime")
				{
					numericUpDown8.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="advtype")
				{
					if (settings[1]=="1")
					{
						radioButton2.Checked=true;
					}
					else
					{
						// Any advtype other than "1" selects radioButton1.
						radioButton1.Checked=true;
					}
				}
				if (settings[0]=="startbonus")
				{
					numericUpDown1.Value=Convert.ToDecimal(settings[1]);
				}
				if (settings[0]=="minusbonus")
				{
					numericUpDown6.Value=Convert.ToDecimal(settings[1]);
				}
			}
		}

		public void SendMessage(string result, string source)
		{			
			// An empty result sends nothing.
			if (result.Length==0)
				return;
			// The placeholders are replaced with the current local time. "<time:month>" becomes
			// the full month name in the current culture, not a number.
			result = result
				.Replace("<time:hour>", DateTime.Now.ToString("HH"))
				.Replace("<time:minute>", DateTime.Now.ToString("mm"))
				.Replace("<time:second>", DateTime.Now.ToString("ss"))
				.Replace("<time:year>", DateTime.Today.ToString("yyyy"))
				.Replace("<time:month>", DateTime.Today.ToString("MMMM"))
				.Replace("<time:day>", DateTime.Today.ToString("dd"));
			
			TlvChain chain = new TlvChain();
			MessageBlock block = new MessageBlock(result);
			// The encoded message goes into TLV 0x0002, and TLV 0x0003 is added as a flag with no
			// data.
			chain.SetData(0x0002, block.ToByteArray());
			chain.SetFlag(0x0003);
			
			OutgoingIcbmSnac snac = new OutgoingIcbmSnac(1, source, chain);
			
			Random random = new Random();
			// The message ID array is filled with random bytes in place, so each send gets its own
			// ID.
			random.NextBytes(snac.IcbmID);
			
			SendHelper helper = new SendHelper(this, result, source);
			// The helper keeps the text and recipient so its Timeout and Response callbacks can
			// act on this particular send.
			SendSnacSequence.SendSnac(connection, snac, helper.Timeout, helper.Response);
		}
	}
}
