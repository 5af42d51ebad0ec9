using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>The chat bot's commands, sent by simulated users through the OSCAR stand-in.</summary>
public class BotTests
{
	[Fact]
	public void UnknownSenderRegistersWithACheckedNick()
	{
		// 300001 has no record in users.txt, so its first message gets the not-registered reply,
		// and registration then rejects an all-digit nick and a taken nick before accepting a
		// valid one.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1");
			p.Say("300001", "привет");
			Assert.StartsWith("Вы не зарегистрированы", p.Reply("300001"));
			p.Say("300001", "!reg 12345");
			Assert.Equal("Ник не может состоять из одних цифр.", p.Reply("300001"));
			// The stored nick is Anna, so a refusal for anna shows that the taken-nick check
			// ignores letter case; the Cyrillic !рег works like !reg.
			p.Say("300001", "!рег anna");
			Assert.Equal("Этот ник уже занят.", p.Reply("300001"));
			p.Say("300001", "!reg Вася");
			// ID 5 follows the shipped administrator and the three users from Program.Users, who
			// hold IDs 1 to 4.
			Assert.Equal("Спасибо за регистрацию, Вася! Ваш ID: 5", p.Reply("300001"));
			Assert.StartsWith("Расскажите о себе: !cinfo", p.Reply("300001"));
			// Only 200002 was placed in a room, so the announcement of the new member is awaited
			// there.
			Assert.Equal("В чате новый участник: Вася.", p.Reply("200002"));
			// The appended record has ten fields joined by <string>: uin, 0 in the second field
			// like an ordinary user, nick, ID, then unknown and 0 placeholders.
			Assert.Contains("300001<string>0<string>Вася<string>5<string>unknown<string>unknown<string>unknown<string>0<string>unknown<string>0\r\n", p.Data("users.txt"));
			// List items are keyed by uin, and the bracketed number is the user's room, 0 while
			// the new user has not entered the chat.
			Assert.Equal("Вася - 300001 [0]", Ui.Run(() => p.Get<ListView>("listView2").Items["300001"].Text));
			p.Say("300001", "!reg Петя");
			Assert.Equal("Вы уже зарегистрированы.", p.Reply("300001"));
		}
	}

	[Fact]
	public void BannedUserOnlyHearsThatHeIsBanned()
	{
		// 200004 has -1 in its second field, so !enter gets only the banned reply: Rest finds
		// nothing else for it and userRooms gains no entry starting with its uin.
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200004", "!enter");
			Assert.Equal("Вы забанены.", p.Reply("200004"));
			Assert.Empty(p.Rest("200004"));
			Assert.Null(Ui.Run(() => p.Get<List<string>>("userRooms").FirstOrDefault(u => u.StartsWith("200004"))));
		}
	}

	[Fact]
	public void EnterPutsTheUserInTheDefaultRoomOrLetsHimChoose()
	{
		// With checkBox3 off, !enter puts the user straight into room 1, and its Cyrillic and
		// upper-case forms are accepted too; once checkBox3 is set, the bot asks for a room and
		// keeps asking while the user writes plain text.
		using (Program p = new Program(Program.Users)) {
			p.Online("200003|1");
			p.Say("200002", "!вход");
			Assert.Equal("Вы вошли в чат, Anna. Вы в комнате 1 «Общая». Выход из чата: !exit", p.Reply("200002"));
			Assert.Equal("Anna входит в чат.", p.Reply("200003"));
			p.Say("200002", "!enter");
			Assert.Equal("Вы уже в чате.", p.Reply("200002"));
			// AddUserOnline returns false for 300001, which has no record in users.txt.
			Assert.False(Ui.Run(() => p.Form.AddUserOnline(300001, "1")));
			Ui.Run(() => p.Get<CheckBox>("checkBox3").Checked = true);
			p.Say("200001", "!ENTER");
			Assert.Contains("Выберите комнату: !croom <номер>\nКомнаты:\n1 — Общая: Общение на любые темы\n2 — Модераторская", p.Reply("200001"));
			p.Say("200001", "всем привет");
			Assert.StartsWith("Выберите комнату", p.Reply("200001"));
		}
	}

	[Fact]
	public void ExitLeavesTheChat()
	{
		// 200001 was never placed in a room, so !exit only tells it how to enter; when 200002
		// leaves, 200003 in the same room hears it and userRooms keeps only the remaining uin|room
		// entry.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1");
			p.Say("200001", "!exit");
			Assert.Equal("Вы не в чате. Войти: !enter", p.Reply("200001"));
			p.Say("200002", "!выход");
			Assert.Equal("Anna выходит из чата.", p.Reply("200003"));
			Assert.Equal("Вы вышли из чата. До встречи, Anna!", p.Reply("200002"));
			Assert.Equal(new[] { "200003|1" }, Ui.Run(() => p.Get<List<string>>("userRooms").ToArray()));
		}
	}

	[Fact]
	public void HelpAndNewsComeFromTheirFiles()
	{
		// The prepare callback runs after the shipped data is copied, so it edits the copy: the
		// no-news line in messages.txt gets a <time:second> placeholder for the bot to fill with
		// the current second.
		using (Program p = new Program(folder => { Program.Users(folder); string messages = Path.Combine(folder, "data", "messages.txt"); File.WriteAllText(messages, File.ReadAllText(messages).Replace("nonews=Новостей нет.", "nonews=Новостей нет на <time:second>.")); })) {
			p.Online();
			p.Say("200002", "!help");
			Assert.Contains("!enter — войти в чат, !exit — выйти.", p.Reply("200002"));
			p.Say("200002", "!news");
			Assert.EndsWith(DateTime.Today.ToString("yyyy") + ": чат открыт!", p.Reply("200002"));
			// Without news.txt, !новости falls back to the no-news line edited above.
			File.Delete(Path.Combine(p.Folder, "data", "news.txt"));
			System.Threading.Thread.Sleep(1000); // the time of sending, not of the start
			string second = DateTime.Now.ToString("ss");
			p.Say("200002", "!новости");
			// The second is read before sending and again after the reply, and either value
			// passes, since the clock may tick over between sending and the bot filling in the
			// placeholder.
			Assert.Contains(p.Reply("200002"), new[] { "Новостей нет на " + second + ".", "Новостей нет на " + DateTime.Now.ToString("ss") + "." });
		}
	}

	[Fact]
	public void InfoShowsACardByIdAndMinfoTheOwnOne()
	{
		// !info takes a chat ID, not a uin, so ID 3 finds the moderator's card and ID 77 gets the
		// not-found reply; !minfo shows the sender's own card with its money, 60 as set in
		// Program.Users.
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!info 3");
			Assert.StartsWith("Анкета: ник Boris, ID 3,", p.Reply("200002"));
			p.Say("200002", "!info 77");
			Assert.Equal("Такого пользователя нет.", p.Reply("200002"));
			p.Say("200002", "!minfo");
			Assert.StartsWith("Ваша анкета: ник Anna, ID 2, имя unknown, пол unknown, город unknown, деньги 60", p.Reply("200002"));
		}
	}

	[Fact]
	public void CinfoAsksNameSexAndCity()
	{
		// !анкета starts a three-step dialogue in which the user's next message is taken as the
		// answer even when it looks like a command, so !help is stored as the sex.
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!анкета");
			Assert.Equal("Как вас зовут?", p.Reply("200002"));
			p.Say("200002", "Анна");
			Assert.Equal("Ваш пол?", p.Reply("200002"));
			p.Say("200002", "!help");
			Assert.Equal("Ваш город?", p.Reply("200002"));
			p.Say("200002", "Омск");
			Assert.Equal("Спасибо, данные сохранены.", p.Reply("200002"));
			// Name, sex and city fill the fifth to seventh fields of the record, replacing the
			// unknown placeholders.
			Assert.Contains("200002<string>0<string>Anna<string>2<string>Анна<string>!help<string>Омск<string>", p.Data("users.txt"));
		}
	}

	[Fact]
	public void NickIsCheckedChangedAndAnnounced()
	{
		// Nicks with <, > or | and nicks over 20 characters are refused; an accepted change is
		// announced to the room with the uin rather than the old nick, and the list item text
		// follows it.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1");
			p.Say("200002", "!nick a<b");
			Assert.Equal("Ник не может содержать символы <, > и |.", p.Reply("200002"));
			p.Say("200002", "!nick " + new string('x', 21));
			Assert.Equal("Ник не может быть длиннее 20 символов.", p.Reply("200002"));
			p.Say("200002", "!nick Annushka");
			Assert.Equal("Ваш новый ник: Annushka", p.Reply("200002"));
			Assert.Equal("200002 теперь Annushka.", p.Reply("200003"));
			Assert.Equal("Annushka - 200002 [1]", Ui.Run(() => p.Get<ListView>("listView2").Items["200002"].Text));
		}
	}

	[Fact]
	public void OnlineListsTheRoomAndAllonlineTheChat()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|2");
			p.Say("200002", "!online");
			// !online lists only the sender's room, !all lists every online user with a room, and
			// a sender not in the chat gets the not-in-chat reply.
			Assert.Equal("В комнате:\nAnna (ID 2)", p.Reply("200002"));
			p.Say("200002", "!all");
			Assert.Equal("В чате:\nAnna (ID 2) — комната 1\nBoris (ID 3) — комната 2", p.Reply("200002"));
			p.Say("200001", "!online");
			Assert.StartsWith("Вы не в чате", p.Reply("200001"));
		}
	}

	[Fact]
	public void RoomsListsEveryRoom()
	{
		using (Program p = new Program(Program.Users)) {
			p.Online();
			p.Say("200002", "!rooms");
			// The three rooms come from the shipped rooms.txt, each as number, name and
			// description, joined by \n with no trailing newline.
			Assert.Equal("Комнаты:\n1 — Общая: Общение на любые темы\n2 — Модераторская: Для модераторов\n3 — Закрытая: Вход по приглашению", p.Reply("200002"));
		}
	}

	[Fact]
	public void RoomAndWhereShowWhereSomeoneIs()
	{
		// !room describes the sender's own room; !where takes a chat ID, and ID 1 belongs to a
		// user never placed in a room, while a non-number gets the not-found reply.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|2");
			p.Say("200002", "!room");
			Assert.Equal("Anna в комнате 1 «Общая»: Общение на любые темы", p.Reply("200002"));
			p.Say("200002", "!where 3");
			Assert.Equal("Boris в комнате 2 «Модераторская»: Для модераторов", p.Reply("200002"));
			p.Say("200002", "!where 1");
			Assert.Equal("Пользователь Admin не в чате.", p.Reply("200002"));
			p.Say("200002", "!where x");
			Assert.Equal("Такого пользователя нет.", p.Reply("200002"));
		}
	}

	[Fact]
	public void CroomMovesWhereTheGroupAndTheDoorAllow()
	{
		// Setup puts 200001 and 200002 in room 1 and 200003 in room 3. The checks cover an unknown
		// room, the current room, room 2 which 200002's group may not enter, and the closed room
		// 3, where the asker is told it is closed and the user inside hears the request.
		using (Program p = new Program(Program.Users)) {
			p.Online("200001|1", "200002|1", "200003|3");
			p.Say("200002", "!croom 9");
			Assert.Equal("Такой комнаты нет.", p.Reply("200002"));
			p.Say("200002", "!croom 1");
			Assert.Equal("Вы уже в этой комнате.", p.Reply("200002"));
			p.Say("200002", "!croom 2");
			Assert.Equal("У вас нет доступа в эту комнату.", p.Reply("200002"));
			p.Say("200002", "!croom 3");
			Assert.StartsWith("Комната закрыта", p.Reply("200002"));
			Assert.Equal("Anna просится в комнату.", p.Reply("200003"));
			p.Say("200001", "!croom 2");
			// The move is announced to room 1, where 200002 still is, and confirmed to the mover,
			// after which userRooms and the list item both show room 2.
			Assert.Equal("Admin переходит в комнату 2 «Модераторская».", p.Reply("200002"));
			Assert.Equal("Вы в комнате 2 «Модераторская»: Для модераторов", p.Reply("200001"));
			Assert.Contains("200001|2", Ui.Run(() => p.Get<List<string>>("userRooms").ToArray()));
			Assert.Equal("Admin - 200001 [2]", Ui.Run(() => p.Get<ListView>("listView2").Items["200001"].Text));
		}
	}

	[Fact]
	public void ChatIsCutMaskedAndSentToTheOthersInTheRoom()
	{
		// Setup puts 200002 and 200003 in room 1 and 200001 in room 2. The rude word has five
		// letters and is replaced by five asterisks.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1", "200001|2");
			p.Say("200002", "Привет, Дурак!");
			Assert.Equal("Anna: Привет, *****!", p.Reply("200003"));
			// With numericUpDown2 at 5, 123456789 is cut to 12345 and the sender is warned; Rest
			// then shows that neither the sender nor room 2 got a copy.
			Ui.Run(() => p.Get<NumericUpDown>("numericUpDown2").Value = 5);
			p.Say("200002", "123456789");
			Assert.Equal("Сообщение слишком длинное и было обрезано.", p.Reply("200002"));
			Assert.Equal("Anna: 12345", p.Reply("200003"));
			Assert.Empty(p.Rest("200001"));
			Assert.Empty(p.Rest("200002"));
		}
	}

	[Fact]
	public void RightQuizAnswerIsRewardedAndTheNextQuestionAsked()
	{
		// timer2_Tick is called by hand to ask a question in room 1, and the answer is read from
		// the quiz field, entry 0, index 2; sending it in upper case still counts as right. Reply
		// with a part argument takes only the matching message and leaves others queued.
		using (Program p = new Program(Program.Users)) {
			p.Online("200002|1", "200003|1");
			p.Click("timer2_Tick");
			p.Reply("200002", "Вопрос");
			p.Reply("200003", "Вопрос");
			string answer = Ui.Run(() => p.Get<List<string[]>>("quiz")[0][2]);
			p.Say("200002", answer.ToUpper());
			Assert.StartsWith("Anna ответил(а) на вопрос", p.Reply("200003", "ответил"));
			Assert.EndsWith(answer + ". Бонус: 100", p.Reply("200002", "ответил"));
			// The money field goes from 60 to 160, the bonus of 100 added.
			Assert.Contains("200002<string>0<string>Anna<string>2<string>unknown<string>unknown<string>unknown<string>160<string>", p.Data("users.txt"));
			string next = p.Reply("200003", "Вопрос");
			answer = Ui.Run(() => p.Get<List<string[]>>("quiz")[0][2]);
			// The next question carries a hint showing the first letter with the rest masked, at
			// the full bonus of 100.
			Assert.Contains("Подсказка: " + answer[0] + new string('*', answer.Length - 1) + " Бонус: 100", next);
			File.WriteAllText(Path.Combine(p.Folder, "data", "quiz.txt"), "1<string>Спутник Земли?<string>Луна\r\n"); // no line has the id the next question draws
			// The answer to the question already asked is still rewarded, but no next question can
			// be drawn, so repeating it brings no second announcement.
			p.Say("200002", answer);
			p.Reply("200003", "ответил");
			p.Say("200002", answer);
			Assert.DoesNotContain(p.Rest("200003"), m => m.Contains("ответил"));
		}
	}
}
