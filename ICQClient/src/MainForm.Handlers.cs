/*
 * Partial MainForm event handlers that run a hint-based quiz in chat rooms, kick idle users,
 * rotate advertising lines, manage complaints and log message delivery. Each quiz row is an
 * eight-slot string array: slot 0 is the question, 1 the question id, 2 the answer, 3 the masked
 * hint, 4 the bonus, 5 the count of revealed letters, 6 is unused here and 7 is the room.
 * timer2_Tick adds rows for quiz rooms and advances each row, quizupdate loads a random question
 * into a row, and quizsend delivers text to online members of a room. timer1_Tick drives the
 * per-minute idle counters and the advertising rotation.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Cynovo.NOscar;
using Microsoft.VisualBasic;
using Interface;

namespace ICQClient
{
	public partial class MainForm : Form, IResult
	{
        /// <summary>
        /// Does nothing until a connection exists. Each tick re-reads rooms.txt and adds one blank
        /// row for any room whose fifth field is "1" and that has no row yet, so rooms enabled
        /// later are picked up without a restart.
        /// </summary>
        void timer2_Tick(object sender, EventArgs e)
        {
            if (connection != null)
            {
                string details;
                using (StreamReader reader = new StreamReader(@".\data\rooms.txt"))
                while ((details = reader.ReadLine()) != null)
                {
                    // flag becomes 1 when some row already carries this room id (field 2) in slot
                    // 7.
                    string[] stats = details.Split(new string[] { "<string>" }, StringSplitOptions.None); int flag = 0;
                    if (stats[4] == "1")
                    {
                        for (int f = 0; f < quiz.Count; f++)
                        {
                            if (quiz[f][7] == stats[2])
                            {
                                flag = 1;
                            }
                        }
                        if (flag == 0)
                        {
                            // A blank row has a "*" hint and zero letters revealed, which the test
                            // below recognises so that a question is loaded on the same tick.
                            quiz.Add(new string[] { "", "", "", "*", "100", "0", null, stats[2] });
                        }
                    }
                }
                for (int i = 0; i < quiz.Count; i++)
                {
                    // Only a blank row (empty question, id and answer, "*" hint, zero revealed)
                    // gets a fresh question.
                    if (quiz[i][2] == "" && quiz[i][3] == "*" && quiz[i][5] == "0" && quiz[i][0] == "" && quiz[i][1] == "")
                    {
                        quizupdate(i);
                    }
                    else if (Convert.ToInt32(quiz[i][5]) + 1 == quiz[i][2].Length)
		            {
			            // An empty answernotget template turns the expiry notice off.
			            if (answernotget != "") { 
				            quizsend( answernotget.Replace("<quiz:id>", quiz[i][1]).Replace("<quiz:question>", quiz[i][0]), quiz[i][7]);
			            }
			            // The row is reset to its blank state before quizupdate fills it, so if no
			            // question line matches, the row stays blank and the next tick tries
			            // again.
			            quiz[i][2] = ""; quiz[i][3] = "*"; quiz[i][5] = "0"; quiz[i][0] = ""; quiz[i][1] = "";
                        quizupdate(i);
		            }
		            else
		            {
			            StringBuilder sb = new StringBuilder(quiz[i][3]);
			            // Copies the answer letter at the revealed count into the same position of
			            // the mask.
			            sb[Convert.ToInt32(quiz[i][5])] = quiz[i][2][Convert.ToInt32(quiz[i][5])];
				        quiz[i][3]=sb.ToString();
                        quiz[i][5] = Convert.ToString(Convert.ToInt32(quiz[i][5]) + 1);
                        // The bonus drops by numericUpDown6 on each hint. From 100 with a step of
                        // 30, it goes 70, 40, 10 and is then clamped to 0 instead of going
                        // negative.
                        quiz[i][4] = Convert.ToString(Convert.ToInt32(quiz[i][4]) - Convert.ToInt32(numericUpDown6.Value));
				        if (!(Convert.ToInt32( quiz[i][4]) > 0)) { quiz[i][4] = "0"; }
                        if (questiongive != "")
                        {
                            quizsend(questiongive.Replace("<quiz:id>", quiz[i][1]).Replace("<quiz:question>", quiz[i][0]).Replace("<quiz:hint>", quiz[i][3]).Replace("<quiz:bonus>", quiz[i][4]), quiz[i][7]);
			            }
		            }
                }
            }

        }

        private void quizsend(string message, string quizroom)
        {
            // A row with no room sends nothing.
            if (quizroom != null && quizroom != "")
            {
                // userRooms entries have the form "uin|room". The break stops after the first
                // match, so each online uin gets the message at most once.
                for (int i = 0; i < onlineUins.Count; i++)
                {
                    for (int f = 0; f < userRooms.Count; f++)
                    {
                        string[] status = userRooms[f].ToString().Split(new string[] { "|" }, StringSplitOptions.None);
                        if (status[0] == onlineUins[i].ToString() && status[1] == quizroom)
                        {
                            SendMessage(message, status[0]); break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a number in [0, line count) and takes the first line of quiz.txt whose id field
        /// equals it. When no id matches, the row is left unchanged.
        /// </summary>
        private void quizupdate(int id)
        {
            string line;
            string[] fields;
            int count = File.ReadAllLines(@".\data\quiz.txt").Length;
            Random rand = new Random();
            int rnd = rand.Next(count);

            using (StreamReader reader = new StreamReader(@".\data\quiz.txt"))
            while ((line = reader.ReadLine()) != null)
            {
                fields = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
                if (Convert.ToInt32(fields[0]) == rnd)
                { 
                    quiz[id][1] = fields[0]; quiz[id][0] = fields[1]; quiz[id][2] = fields[2];
                    // The mask is one "*" per answer letter. The letter at slot 5 is then
                    // revealed, which is the first letter for a blank row whose count is "0".
                    quiz[id][3] = StringRepeat('*', quiz[id][2].Length);
                    StringBuilder sb = new StringBuilder(quiz[id][3]);
                    sb[Convert.ToInt32(quiz[id][5])] = quiz[id][2][Convert.ToInt32(quiz[id][5])];
                    quiz[id][3] = sb.ToString();
                    quiz[id][5] = "1";
                    // The bonus starts from numericUpDown1, replacing the "100" placed in new
                    // rows.
                    quiz[id][4] = Convert.ToString(numericUpDown1.Value);
                    if (questiongive != "")
                    {
                        quizsend(questiongive.Replace("<quiz:id>", quiz[id][1]).Replace("<quiz:question>", quiz[id][0]).Replace("<quiz:hint>", quiz[id][3]).Replace("<quiz:bonus>", quiz[id][4]), quiz[id][7]);
                    }
                    break;
                }
            }
        }

        void button11_Click(object sender, EventArgs e)
        {
            // Clearing the rows and running a tick at once makes every quiz room start a new
            // question immediately, without waiting for the interval.
            timer2.Enabled = true; quiz.Clear(); timer2_Tick(null, null);
        }

        void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox only affects the timer while connected. The connect handler reads the
            // checkbox again when a connection is made.
            if (connection != null)
            {
                if (checkBox5.Checked) { timer1.Enabled = true; } else { timer1.Enabled = false; }
            }
        }

        void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (connection != null)
            {
                if (checkBox2.Checked) { timer2.Enabled = true; } else { timer2.Enabled = false; }
            }
        }
        
        /// <summary>
        /// Hiding the window swaps which of the two tray menu items is enabled, so only the
        /// opposite action is offered.
        /// </summary>
        void скрытьОкноToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Hide();
            скрытьОкноToolStripMenuItem.Enabled = false;
            показатьОкноToolStripMenuItem.Enabled = true;
        }
        
        void показатьОкноToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
            скрытьОкноToolStripMenuItem.Enabled = true;
            показатьОкноToolStripMenuItem.Enabled = false;
        }
        
        /// <summary>
        /// Both timers stop before the connection is closed, so ticks do not keep sending on a
        /// closed session.
        /// </summary>
        void отключитьЧатToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (connection != null)
            {
                timer1.Enabled = false; timer2.Enabled = false;
                connection.Close();
            }
        }
        
        /// <summary>
        /// Any previous connection is closed first. A new AutomaticConnection is built from the
        /// form fields on port 1590, and the handlers are attached before Start so that early state
        /// changes and packets are not missed.
        /// </summary>
        void включитьЧатToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (connection != null)
            {
                    connection.Close();
            }
            packetViewTextBox.Text = "";
            connection = new AutomaticConnection(serverTextBox.Text, 1590,
                loginUinTextBox.Text, passwordTextBox.Text);
            connection.StateChanged += ConnectionStateChanged;
            connection.AbortedByAuthorization += ConnectionAbortedByAuthorization;
            connection.Sending += ConnectionSending;
            connection.SnacReceived += ConnectionSnacReceived;
            connection.Start(new ThreadExceptionEventHandler(ErrorHandler));
            if (checkBox5.Checked)
            {
                timer1.Enabled = true;
            }
            if (checkBox2.Checked)
            {
                // numericUpDown4 is in seconds, so 30 gives 30000 ms. The control is then disabled
                // so the interval cannot drift from the shown value while the quiz runs.
                timer2.Interval = Convert.ToInt32(numericUpDown4.Value * 1000);
                timer2.Enabled = true;
                numericUpDown4.Enabled = false;
            }
        }

        void richTextBox3_KeyDown(object sender, KeyEventArgs e)
        {
            if (checkBox4.Checked)
            {
                // With checkBox4 on, Ctrl+Enter sends to the room like the send button does. Plain
                // Enter still types a new line.
                if (e.KeyCode == Keys.Return && e.Modifiers == Keys.Control)
                {
                    button7_Click(null, null);
                }
            }
        }

        void listView3_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (listView3.SelectedIndices.Count!=0)
            {
                textBox1.Text = listView3.Items[listView3.SelectedIndices[0]].Text;
                // Field 2 of the user record for the selected uin fills textBox3, and the stored
                // "<line:new>" markers become real line breaks in textBox5.
                textBox3.Text = API.ChatManager.ModuleAPI.getUser(Convert.ToInt32(listView3.Items[listView3.SelectedIndices[0]].Text))[2];
                textBox5.Text = listView3.Items[listView3.SelectedIndices[0]].SubItems[1].Text.Replace("<line:new>", "\n");
            }
        }
        void button1_Click(object sender, System.EventArgs e)
        {
            if (textBox1.Text != "")
            {
                string newDescription = Interaction.InputBox("Введите текст сообщения, которое будет отправлено "
                                                                     + "в качестве ответа.", "ICQChat Manager", string.Empty, -1, -1);
                // An empty input, which includes a cancelled dialog, sends nothing.
                if (newDescription.Length != 0)
                {
                    SendMessage("Сообщение от администратора:\n" + newDescription, textBox1.Text);
                }
            }
        }
        void button2_Click(object sender, System.EventArgs e)
        {
            if (listView3.SelectedIndices.Count != 0)
            {
                // Removes the complaint by rebuilding its stored text, uin + "<string>" + text +
                // CRLF. The line is deleted only when the file holds it in exactly that form.
                ReplaceInFile(@".\data\complaints.txt", listView3.Items[listView3.SelectedIndices[0]].Text + "<string>" + listView3.Items[listView3.SelectedIndices[0]].SubItems[1].Text + "\r\n", null);
                listView3.Items.RemoveAt(listView3.SelectedIndices[0]); textBox1.Clear(); textBox3.Clear(); textBox5.Clear();
            }
        }

        void button7_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedItem != null && richTextBox3.Text != "")
            {
                string room = comboBox1.SelectedItem.ToString();
                // The room id is the text after the last "(" with ")" trimmed, so "Lobby (3)"
                // gives "3".
                room = room.Substring(room.LastIndexOf('(') + 1).TrimEnd(')');
                // A non-empty textBox2 is sent as a header line above the message.
                MessageToRoom(0, room, textBox2.Text != "" ? textBox2.Text + "\n" + richTextBox3.Text : richTextBox3.Text);
            }
        }

        void SendButtonClick(object sender, EventArgs e)
        {
            SendMessage(messageTextBox.Text, sendTargetTextBox.Text);
        }

        void выходToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void timer1_Tick(object sender, EventArgs e)
        {
            // Entries are "uin|minutes" and gain one minute per tick. The loop walks backward so
            // that lower indices stay valid if entries are removed while it runs.
            for (int i = idleMinutes.Count - 1; i >= 0; i--)
            {
                string[] idle = idleMinutes[i].Split('|');
                int uin = Convert.ToInt32(idle[0]), minutes = Convert.ToInt32(idle[1]) + 1;
                idleMinutes[i] = idle[0] + "|" + minutes;
                // With a limit of 10, the warning goes out at minute 9 and the kick at minute 10
                // or later.
                if (minutes == numericUpDown3.Value - 1)
                {
                    SendMessage(UserWord(warningtimeout, uin), idle[0]);
                }
                else if (minutes >= numericUpDown3.Value)
                {
                    SendMessage(UserWord(kikedusertimeout, uin), idle[0]);
                    MessageToRoom(uin, UserRoom(uin), UserWord(userexitofchat, uin));
                    DeleteUserOnline(uin);
                }
            }
            // The counter only advances while advertising is enabled and has lines, because the &&
            // checks stop before the ++ otherwise.
            if (checkBox6.Checked && advertising.Length > 0 && ++time >= numericUpDown8.Value)
            {
                time = 0;
                // In random mode a line is picked at random. Otherwise itemi cycles through the
                // lines in order and wraps at the end.
                if (radioButton2.Checked) itemi = new Random().Next(advertising.Length);
                MessageToAll(0, RegularWord(advertising[itemi]));
                itemi = (itemi + 1) % advertising.Length;
            }
        }

        private void updateuserslist()
        {
            listView2.Items.Clear();
            string line;
            using (StreamReader reader = new StreamReader(@".\data\users.txt"))
            while ((line = reader.ReadLine()) != null)
            {
                // Lines without the "<string>" separator are skipped. Field 0 is the uin and field
                // 2 is the shown name.
                if (!line.Contains("<string>")) continue;
                string[] user = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
                string room = UserRoom(Convert.ToInt32(user[0]));
                // Users not in any room show "[0]" and get image 0, and users in a room get image
                // 1. The uin becomes the item key.
                ListViewItem item = listView2.Items.Add(user[2] + " - " + user[0] + " [" + (room ?? "0") + "]", room == null ? 0 : 1);
                item.Name = user[0];
            }
        }

        private string StringRepeat(char symbol, int count)
        {
            return new string(symbol, count);
        }

        private void ReplaceInFile(string path, string find, string replacement)
        {
            // A null replacement deletes every occurrence of find.
            File.WriteAllText(path, File.ReadAllText(path).Replace(find, replacement ?? ""));
        }

        private delegate void MessageGet();
        /// <summary>
        /// Holds the text and target of one send so that the timeout or response callback can log
        /// the outcome.
        /// </summary>
        class SendHelper
        {
            MainForm frm; string text, target; Snac receivedSnac;
            public SendHelper(MainForm frm, string text, string target)
            {
                this.frm = frm; this.target = target; this.text = text;
            }
            public void Timeout(object sender, EventArgs e)
            {
                // Invoke runs the log update on the form's UI thread, which WinForms controls
                // require.
                frm.Invoke(new MethodInvoker(InvokedTimeout));
            }
            void InvokedTimeout()
            {
                frm.richTextBox5.AppendText("Timeout sending "+text+" to "+target+"\n");
            }

            public void Response(object sender, SnacEventArgs e)
            {
                // The SNAC is stored in a field because the parameterless MethodInvoker cannot
                // carry it.
                this.receivedSnac=e.Snac;
                frm.Invoke(new MethodInvoker(InvokedResponse));
            }

            void InvokedResponse()
            {
                // An ImAckSnac logs a delivered message. A TargetIsOffline error still logs the
                // text, marked offline. Any other error code or SNAC type is logged as a failure.
                if (receivedSnac is ImAckSnac) {
                    frm.richTextBox5.AppendText("To "+target+": "+text+"\n");
                } else if (receivedSnac is IcbmErrorSnac) {
                    IcbmErrorCode errorCode = ((IcbmErrorSnac)receivedSnac).ErrorCode;
                    switch (errorCode) {
                        case IcbmErrorCode.TargetIsOffline:
                            frm.richTextBox5.AppendText("To "+target+": "+text+"   (offline)\n");
                            break;
                        default:
                            frm.richTextBox5.AppendText("Error sending to "+target+": "+errorCode+"\n");
                            break;
                    }
                } else {
                    frm.richTextBox5.AppendText("Unknown answer SNAC: "+receivedSnac+"\n");
                }
                // Moving the caret to the end keeps the newest log line in view.
                frm.richTextBox5.SelectionStart = frm.richTextBox5.TextLength;
            }
        }

        private delegate void ButtonDelegate(Button button, bool active);
        private delegate void LabelDelegate(Label label, string text, Color color);
        private delegate void ToolStripMenuItemDelegate(ToolStripMenuItem item, bool active);
        private delegate void SnacDelegate(bool sending, Snac snac);
        private delegate void NotifyIconDelegate(int timeout, string title, string text, ToolTipIcon icon);
    }
}
