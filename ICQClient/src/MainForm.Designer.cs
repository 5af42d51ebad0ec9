using System;
using System.Drawing;
using System.Windows.Forms;

namespace ICQClient
{
	public partial class MainForm
	{
		private System.Windows.Forms.Button button11;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				notifyIcon1.Visible = false;
				if (connection != null)
					connection.Close();
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		static T Place<T>(Control parent, T control, int x, int y, int width, int height, string text = null) where T : Control
		{
			control.Location = new Point(x, y);
			control.Size = new Size(width, height);
			if (text != null)
				control.Text = text;
			parent.Controls.Add(control);
			return control;
		}

		static NumericUpDown Number(Control parent, Label label, string caption, int y, int minimum, int maximum)
		{
			Place(parent, label, 10, y + 2, 220, 20, caption);
			return Place(parent, new NumericUpDown { Minimum = minimum, Maximum = maximum }, 240, y, 80, 20);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			timer1 = new Timer(components) { Interval = 60000 };
			timer2 = new Timer(components) { Interval = 30000 };
			timer1.Tick += timer1_Tick;
			timer2.Tick += timer2_Tick;

			imageList1 = new ImageList(components) { ImageSize = new Size(16, 16) };
			imageList1.Images.Add(new Bitmap(16, 16));
			imageList1.Images.Add(new Bitmap(16, 16));

			contextMenuStrip1 = new ContextMenuStrip(components);
			показатьОкноToolStripMenuItem = new ToolStripMenuItem("Показать окно", null, показатьОкноToolStripMenuItem_Click) { Enabled = false };
			скрытьОкноToolStripMenuItem = new ToolStripMenuItem("Скрыть окно", null, скрытьОкноToolStripMenuItem_Click);
			toolStripMenuItem1 = new ToolStripSeparator();
			включитьЧатToolStripMenuItem = new ToolStripMenuItem("Включить чат", null, включитьЧатToolStripMenuItem_Click);
			отключитьЧатToolStripMenuItem = new ToolStripMenuItem("Отключить чат", null, отключитьЧатToolStripMenuItem_Click) { Enabled = false };
			toolStripMenuItem2 = new ToolStripSeparator();
			выходToolStripMenuItem = new ToolStripMenuItem("Выход", null, выходToolStripMenuItem_Click);
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] { показатьОкноToolStripMenuItem, скрытьОкноToolStripMenuItem, toolStripMenuItem1,
				включитьЧатToolStripMenuItem, отключитьЧатToolStripMenuItem, toolStripMenuItem2, выходToolStripMenuItem });
			notifyIcon1 = new NotifyIcon(components) { Icon = SystemIcons.Application, Text = "ICQChat Manager", ContextMenuStrip = contextMenuStrip1, Visible = true };

			tabControl1 = new TabControl { Dock = DockStyle.Fill };
			tabPage1 = new TabPage("Подключение");
			tabPage2 = new TabPage("Сообщения");
			tabPage3 = new TabPage("Пользователи");
			tabPage5 = new TabPage("Жалобы");
			tabPage7 = new TabPage("Комнаты");
			tabPage6 = new TabPage("Настройки");
			tabPage4 = new TabPage("Плагины");
			tabControl1.TabPages.AddRange(new TabPage[] { tabPage1, tabPage2, tabPage3, tabPage5, tabPage7, tabPage6, tabPage4 });

			// Подключение
			Place(tabPage1, label1 = new Label(), 10, 12, 90, 20, "Сервер:");
			serverTextBox = Place(tabPage1, new TextBox(), 110, 10, 150, 20);
			Place(tabPage1, label2 = new Label(), 10, 40, 90, 20, "UIN:");
			loginUinTextBox = Place(tabPage1, new TextBox(), 110, 38, 150, 20);
			Place(tabPage1, label3 = new Label(), 10, 68, 90, 20, "Пароль:");
			passwordTextBox = Place(tabPage1, new TextBox { PasswordChar = '*' }, 110, 66, 150, 20);
			loginButton = Place(tabPage1, new Button(), 280, 8, 100, 24, "Подключить");
			disconnectButton = Place(tabPage1, new Button { Enabled = false }, 280, 38, 100, 24, "Отключить");
			loginButton.Click += LoginButtonClick;
			disconnectButton.Click += DisconnectButtonClick;
			Place(tabPage1, label22 = new Label(), 400, 12, 100, 20, "Состояние:");
			label23 = Place(tabPage1, new Label { ForeColor = Color.Red }, 500, 12, 120, 20, "Не в сети");
			Place(tabPage1, label24 = new Label(), 400, 40, 100, 20, "Конфигурация:");
			label25 = Place(tabPage1, new Label { ForeColor = Color.Red }, 500, 40, 120, 20, "Не загружена");
			packetViewTextBox = Place(tabPage1, new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical }, 10, 100, 610, 320);

			// Сообщения
			Place(tabPage2, label4 = new Label(), 10, 12, 90, 20, "Кому (UIN):");
			sendTargetTextBox = Place(tabPage2, new TextBox(), 110, 10, 150, 20);
			messageTextBox = Place(tabPage2, new TextBox { Multiline = true }, 10, 40, 480, 60);
			sendButton = Place(tabPage2, new Button(), 500, 40, 100, 24, "Отправить");
			clearButton = Place(tabPage2, new Button(), 500, 70, 100, 24, "Очистить");
			sendButton.Click += SendButtonClick;
			clearButton.Click += ClearButtonClick;
			richTextBox5 = Place(tabPage2, new RichTextBox { ReadOnly = true }, 10, 110, 610, 140);
			Place(tabPage2, label7 = new Label(), 10, 256, 200, 20, "Входящие сообщения:");
			richTextBox4 = Place(tabPage2, new RichTextBox { ReadOnly = true }, 10, 278, 610, 145);

			// Пользователи
			listView2 = Place(tabPage3, new ListView { View = View.List, SmallImageList = imageList1, Dock = DockStyle.Fill }, 0, 0, 100, 100);

			// Жалобы
			listView3 = Place(tabPage5, new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false }, 10, 10, 300, 410);
			columnHeader5 = listView3.Columns.Add("UIN", 80);
			columnHeader6 = listView3.Columns.Add("Текст", 200);
			listView3.SelectedIndexChanged += listView3_SelectedIndexChanged;
			Place(tabPage5, label5 = new Label(), 320, 12, 60, 20, "UIN:");
			textBox1 = Place(tabPage5, new TextBox { ReadOnly = true }, 390, 10, 230, 20);
			Place(tabPage5, label6 = new Label(), 320, 40, 60, 20, "Ник:");
			textBox3 = Place(tabPage5, new TextBox { ReadOnly = true }, 390, 38, 230, 20);
			Place(tabPage5, label9 = new Label(), 320, 68, 60, 20, "Текст:");
			textBox5 = Place(tabPage5, new TextBox { ReadOnly = true, Multiline = true }, 320, 90, 300, 290);
			button1 = Place(tabPage5, new Button(), 320, 390, 145, 24, "Ответить");
			button2 = Place(tabPage5, new Button(), 475, 390, 145, 24, "Удалить");
			button1.Click += button1_Click;
			button2.Click += button2_Click;

			// Комнаты
			Place(tabPage7, label19 = new Label(), 10, 12, 90, 20, "Комната:");
			comboBox1 = Place(tabPage7, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 110, 10, 250, 20);
			Place(tabPage7, label20 = new Label(), 10, 40, 90, 20, "Заголовок:");
			textBox2 = Place(tabPage7, new TextBox(), 110, 38, 250, 20);
			richTextBox3 = Place(tabPage7, new RichTextBox(), 10, 70, 610, 310);
			richTextBox3.KeyDown += richTextBox3_KeyDown;
			checkBox4 = Place(tabPage7, new CheckBox(), 10, 390, 250, 24, "Ctrl+Enter отправляет");
			button7 = Place(tabPage7, new Button(), 500, 390, 120, 24, "Отправить");
			button7.Click += button7_Click;

			// Настройки
			numericUpDown2 = Number(tabPage6, label16 = new Label(), "Длина сообщения:", 10, 1, 10000);
			Place(tabPage6, label13 = new Label(), 10, 42, 220, 20, "Запрещённые слова (через запятую):");
			textBox4 = Place(tabPage6, new TextBox(), 240, 40, 380, 20);
			numericUpDown3 = Number(tabPage6, label17 = new Label(), "Выкидывать через (мин.):", 70, 2, 1440);
			checkBox5 = Place(tabPage6, new CheckBox(), 340, 70, 280, 24, "Выкидывать неактивных");
			checkBox5.CheckedChanged += checkBox5_CheckedChanged;
			numericUpDown5 = Number(tabPage6, label28 = new Label(), "Комната по умолчанию:", 100, 0, 10000);
			checkBox3 = Place(tabPage6, new CheckBox(), 340, 100, 280, 24, "Выбор комнаты при входе");
			numericUpDown4 = Number(tabPage6, label27 = new Label(), "Вопрос викторины (сек.):", 130, 1, 3600);
			checkBox2 = Place(tabPage6, new CheckBox(), 340, 130, 140, 24, "Викторина");
			checkBox2.CheckedChanged += checkBox2_CheckedChanged;
			button11 = Place(tabPage6, new Button(), 480, 130, 140, 24, "Начать викторину");
			button11.Click += button11_Click;
			numericUpDown1 = Number(tabPage6, label15 = new Label(), "Бонус за ответ:", 160, 0, 100000);
			numericUpDown6 = Number(tabPage6, label29 = new Label(), "Минус за подсказку:", 190, 0, 100000);
			numericUpDown8 = Number(tabPage6, label8 = new Label(), "Реклама каждые (мин.):", 220, 1, 1440);
			checkBox6 = Place(tabPage6, new CheckBox(), 340, 220, 90, 24, "Реклама");
			radioButton1 = Place(tabPage6, new RadioButton { Checked = true }, 430, 220, 110, 24, "По порядку");
			radioButton2 = Place(tabPage6, new RadioButton(), 540, 220, 80, 24, "Случайно");

			// Плагины
			listView1 = Place(tabPage4, new ListView { View = View.Details, Dock = DockStyle.Fill }, 0, 0, 100, 100);
			columnHeader1 = listView1.Columns.Add("Название", 150);
			columnHeader2 = listView1.Columns.Add("Версия", 70);
			columnHeader3 = listView1.Columns.Add("Автор", 120);
			columnHeader4 = listView1.Columns.Add("Описание", 250);

			ClientSize = new Size(640, 480);
			Controls.Add(tabControl1);
			Text = "ICQChat Manager";
			Icon = SystemIcons.Application;
		}
	}
}
