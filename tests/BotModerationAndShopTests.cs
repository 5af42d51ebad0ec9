/*
 * Each test opens a fresh Program over Program.Users and disposes it at the end. It puts users
 * online with Online and sends commands as a UIN with Say. It then checks what Reply returns for a
 * UIN, the data files that Data reads, and controls or fields fetched with Get inside Ui.Run.
 * Several commands are used under both a Latin and a Cyrillic name, such as !pm and !лс. 200002 is
 * Anna, ID 2, with 60 money at the start; 200003 is Boris, ID 3, who has moderator rights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>Private messages, moderation, the shop and the other commands; 200001 is the administrator.</summary>
public class BotModerationAndShopTests
{
	/// <summary>
	/// Short IDs name users, so 3 reaches 200003, and the receiver sees the sender as Anna, ID 2; a
	/// command with no text asks for it instead of sending.
	/// </summary>
	[Fact]
	public void PmGoesToTheUserWithTheSendersName()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|2");
			p.Say("200002", "!pm 3");
			Assert.Equal("Введите текст сообщения.", p.Reply("200002"));
			p.Say("200002", "!лс 3 как дела?");
			Assert.Equal("Личное сообщение от Anna (ID 2): как дела?", p.Reply("200003"));
			Assert.Equal("Сообщение отправлено.", p.Reply("200002"));
		}
	}

	/// <summary>
	/// Unlike the ID-based commands, the argument here is a full UIN, and a non-number is refused.
	/// </summary>
	[Fact]
	public void InviteWritesToAnyUin()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "300009|1");
			p.Say("200002", "!invite abc");
			Assert.Equal("Неверное число.", p.Reply("200002"));
			p.Say("200002", "!invite 300009");
			Assert.StartsWith("Вас приглашают в чат!", p.Reply("300009"));
			Assert.Equal("Приглашение отправлено.", p.Reply("200002"));
		}
	}

	/// <summary>
	/// 200002 lacks the right and 200003 has it; the kicked user also loses the "200002|1" entry in
	/// userRooms, the same string Online was given.
	/// </summary>
	[Fact]
	public void KickNeedsAModerator()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1", "200001|1");
			p.Say("200002", "!kick 3");
			Assert.Equal("У вас нет прав на эту команду.", p.Reply("200002"));
			p.Say("200003", "!kick 2");
			Assert.Equal("Anna выгнан(а) из чата.", p.Reply("200001"));
			Assert.Equal("Вас выгнали из чата.", p.Reply("200002", "выгнали"));
			Assert.Equal("Пользователь Anna выгнан из чата.", p.Reply("200003", "Пользователь"));
			Assert.DoesNotContain("200002|1", Ui.Run(() => p.Get<List<string>>("userRooms").ToArray()));
		}
	}

	/// <summary>
	/// The status lands in users.txt after the money field, 60 at the start, and before the house
	/// field, still 0.
	/// </summary>
	[Fact]
	public void StatusIsSaved()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!status на работе");
			Assert.Equal("Спасибо, данные сохранены.", p.Reply("200002"));
			Assert.Contains("<string>60<string>на работе<string>0", p.Data("users.txt"));
		}
	}

	/// <summary>
	/// Only 200001 may send it; the text reaches both online users unchanged, and the sender gets a
	/// confirmation.
	/// </summary>
	[Fact]
	public void DeliveryReachesEveryRegisteredUser()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1");
			p.Say("200003", "!delivery Всем!");
			Assert.Equal("У вас нет прав на эту команду.", p.Reply("200003"));
			p.Say("200001", "!рассылка Всем!");
			Assert.Equal("Всем!", p.Reply("200002", "Всем!"));
			Assert.Equal("Всем!", p.Reply("200003", "Всем!"));
			Assert.Equal("Сообщение отправлено.", p.Reply("200001", "отправлено"));
		}
	}

	/// <summary>
	/// ID 9 has no user. Banning changes the second users.txt field of 200002 from 0 to -1, and
	/// from then on a command, here !help, is answered with the ban notice.
	/// </summary>
	[Fact]
	public void BanTakesTheUserOutForGood()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200001|1");
			p.Say("200001", "!ban 9");
			Assert.Equal("Такого пользователя нет.", p.Reply("200001"));
			p.Say("200001", "!ban 2");
			Assert.Equal("Вы забанены.", p.Reply("200002", "забанены"));
			Assert.Equal("Пользователь Anna забанен.", p.Reply("200001"));
			Assert.Contains("200002<string>-1<string>Anna", p.Data("users.txt"));
			p.Say("200002", "!help");
			Assert.Equal("Вы забанены.", p.Reply("200002", "забанены"));
		}
	}

	/// <summary>
	/// Group 5 does not exist and 0 is Anna's current group, so only 1 changes anything; both the
	/// user and the administrator are told.
	/// </summary>
	[Fact]
	public void AccessChangesTheGroup()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200001|1");
			p.Say("200001", "!access 2 5");
			Assert.Equal("Такой группы нет.", p.Reply("200001"));
			p.Say("200001", "!access 2 0");
			Assert.Equal("Пользователь уже в этой группе.", p.Reply("200001"));
			p.Say("200001", "!access 2 1");
			Assert.Equal("Ваша группа теперь 1.", p.Reply("200002", "группа"));
			Assert.Equal("Группа пользователя Anna изменена на 1.", p.Reply("200001"));
		}
	}

	/// <summary>
	/// Houses cost 50, 500 and 5000 against a starting 60. The 500 house is refused; buying the 50
	/// one leaves 10, and the record then ends with money 10, status unknown and house 1.
	/// </summary>
	[Fact]
	public void ShopSellsHousesForMoney()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!shop");
			Assert.Equal("Дома в продаже:\n1 — Шалаш, цена 50\n2 — Дом, цена 500\n3 — Замок, цена 5000", p.Reply("200002"));
			p.Say("200002", "!house x");
			Assert.Equal("Неверное число.", p.Reply("200002"));
			p.Say("200002", "!house 7");
			Assert.Equal("Такого дома нет.", p.Reply("200002"));
			p.Say("200002", "!house 2");
			Assert.Equal("Не хватает денег.", p.Reply("200002"));
			p.Say("200002", "!house 1");
			Assert.Equal("Поздравляем с покупкой: Шалаш!", p.Reply("200002"));
			p.Say("200002", "!дом 1");
			Assert.Equal("У вас уже есть этот дом.", p.Reply("200002"));
			Assert.Contains("200002<string>0<string>Anna<string>2<string>unknown<string>unknown<string>unknown<string>10<string>unknown<string>1", p.Data("users.txt"));
		}
	}

	/// <summary>
	/// From a starting 60, a negative amount is invalid and 100 is too much; giving 25 leaves the
	/// sender 35 and the receiver 25.
	/// </summary>
	[Fact]
	public void GivemoneyMovesMoney()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200003|2");
			p.Say("200002", "!give 3 -5");
			Assert.Equal("Неверное число.", p.Reply("200002"));
			p.Say("200002", "!give 3 100");
			Assert.Equal("Не хватает денег.", p.Reply("200002"));
			p.Say("200002", "!give 3 25");
			Assert.Contains("деньги 35", p.Reply("200002"));
			Assert.Contains("деньги 25", p.Reply("200003"));
		}
	}

	/// <summary>
	/// The text after the name may hold a newline, which complaints.txt and listView3 both store as
	/// the marker &lt;line:new&gt;.
	/// </summary>
	[Fact]
	public void ToadminFilesAComplaint()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!toadmin");
			Assert.Equal("Введите текст сообщения.", p.Reply("200002"));
			p.Say("200002", "!жалоба Boris\nгрубит");
			Assert.Equal("Сообщение отправлено.", p.Reply("200002"));
			Assert.Equal("200002<string>Boris<line:new>грубит\r\n", p.Data("complaints.txt"));
			Assert.Equal("Boris<line:new>грубит", Ui.Run(() => p.Get<ListView>("listView3").Items[0].SubItems[1].Text));
		}
	}

	/// <summary>
	/// Only 200003 may set the topic; both users in room 1 see it, and rooms.txt then starts with
	/// the room name, the new topic and 1.
	/// </summary>
	[Fact]
	public void TopicroomSetsTheRoomsDescription()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1");
			p.Say("200002", "!topic Новая тема");
			Assert.Equal("У вас нет прав на эту команду.", p.Reply("200002"));
			p.Say("200003", "!тема Новая тема");
			Assert.Equal("Boris в комнате 1 «Общая»: Новая тема", p.Reply("200002"));
			Assert.Equal("Boris в комнате 1 «Общая»: Новая тема", p.Reply("200003"));
			Assert.StartsWith("Общая<string>Новая тема<string>1", p.Data("rooms.txt"));
		}
	}

	/// <summary>
	/// Room 2 holds 200002 and is refused. Room 3 is empty, so it is removed from rooms.txt,
	/// leaving two entries in comboBox1.
	/// </summary>
	[Fact]
	public void DeleteroomRemovesAnEmptyRoom()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|2");
			p.Say("200001", "!deleteroom 2");
			Assert.Equal("Эту комнату нельзя удалить.", p.Reply("200001"));
			p.Say("200001", "!deleteroom 3");
			Assert.Equal("Комната удалена.", p.Reply("200001"));
			Assert.DoesNotContain("Закрытая", p.Data("rooms.txt"));
			Assert.Equal(2, Ui.Run(() => p.Get<ComboBox>("comboBox1").Items.Count));
		}
	}

	/// <summary>
	/// After the administrator's !restart, every user in a room is told and userRooms becomes
	/// empty.
	/// </summary>
	[Fact]
	public void RestartTakesEveryoneOutOfTheChat()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|2");
			p.Say("200002", "!restart");
			Assert.Equal("У вас нет прав на эту команду.", p.Reply("200002"));
			p.Say("200001", "!restart");
			Assert.StartsWith("Чат перезапускается", p.Reply("200002", "перезапускается"));
			Assert.StartsWith("Чат перезапускается", p.Reply("200003", "перезапускается"));
			Assert.Empty(Ui.Run(() => p.Get<List<string>>("userRooms").ToArray()));
		}
	}
}
