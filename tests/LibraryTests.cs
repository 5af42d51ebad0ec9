/*
 * Runs the NOscar client library against an in-process OSCAR server, started for each test with
 * two accounts and stopped on Dispose. Reply sends a SNAC through SendSnacSequence and polls until
 * a SNAC answers it; Icbm builds an outgoing instant message with its text in TLV 0x0002. The
 * tests cover login, a wrong password, delivery to online and offline users, fetching offline
 * messages and the server-side buddy list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cynovo.NOscar;
using OscarServer;
using Xunit;

public class LibraryTests : IDisposable
{
	/// <summary>
	/// Each account entry is uin:password.
	/// </summary>
	readonly Server server = new Server(5190, new[] { "100001:secret", "100002:other" }); // the standard FLAP port

	public LibraryTests() { server.Start(); }

	public void Dispose() { server.Stop(); }

	static Snac Reply(ISnacConnection connection, Snac snac)
	{
		Snac reply = null;
		// The answer arrives through the callback, so it is stored in a local and polled.
		SendSnacSequence.SendSnac(connection, snac, null, (sender, e) => reply = e.Snac);
		Helpers.WaitFor(() => reply != null);
		return reply;
	}

	static OutgoingIcbmSnac Icbm(string to, string text)
	{
		TlvChain chain = new TlvChain();
		chain.SetData(0x0002, new MessageBlock(text).ToByteArray());
		return new OutgoingIcbmSnac(1, to, chain);
	}

	[Fact]
	public void LoginReachesActiveWithTheServersData()
	{
		using (AutomaticConnection connection = Helpers.Online("100001", "secret")) {
			Assert.NotEmpty(connection.Data.ServerVersions);
			// These values are asserted as the ones this server hands out at login.
			Assert.Equal(1024, connection.Data.MaxLocationInfoLength);
			Assert.NotNull(connection.Data.IcbmParameterInfo);
			Assert.Single(connection.Data.RateInfoBlocks);
			// Closing and starting the same object again shows a second login works on one
			// connection.
			connection.Close();
			Helpers.WaitFor(() => !connection.Running);
			connection.Start((sender, e) => { throw e.Exception; });
			Helpers.WaitFor(() => connection.State == ConnectionState.Active);
		}
	}

	[Fact]
	public void WrongPasswordAbortsByAuthorization()
	{
		bool aborted = false;
		AutomaticConnection connection = new AutomaticConnection(Helpers.Host, FlapConnection.DefaultPort, "100001", "wrong");
		connection.AbortedByAuthorization += (sender, e) => aborted = true;
		// The error handler does nothing, since the refusal is reported through
		// AbortedByAuthorization and the connection ends Dead.
		connection.Start((sender, e) => { });
		Helpers.WaitFor(() => aborted);
		Assert.Equal(AuthenticationResponseErrorCode.IncorrectNickOrPassword, connection.AuthErrorCode);
		Assert.Equal(ConnectionState.Dead, connection.State);
	}

	[Fact]
	public void MessageIsAckedForAnOnlineUserAndRefusedForAnOfflineOne()
	{
		using (AutomaticConnection connection = Helpers.Online("100001", "secret")) {
			string received = null;
			// Deliver brings 200001 online, so the reply to it is acknowledged and recorded by
			// Received; 300001 never appeared, so the server answers with TargetIsOffline.
			server.Received += (from, to, text) => received = to + ":" + text;
			server.Deliver("200001", "100001", "привет");
			Assert.IsType<ImAckSnac>(Reply(connection, Icbm("200001", "ответ")));
			Assert.Equal("200001:ответ", received);
			IcbmErrorSnac error = Assert.IsType<IcbmErrorSnac>(Reply(connection, Icbm("300001", "hello")));
			Assert.Equal(IcbmErrorCode.TargetIsOffline, error.ErrorCode);
		}
	}

	[Fact]
	public void MessagesBetweenClientsArriveAsIncomingIcbm()
	{
		using (AutomaticConnection first = Helpers.Online("100001", "secret"))
		using (AutomaticConnection second = Helpers.Online("100002", "other")) {
			IncomingIcbmSnac incoming = null;
			// The handler is attached before the send, so the incoming message cannot arrive
			// unseen.
			second.SnacReceived += (sender, e) => { if (e.Snac is IncomingIcbmSnac) incoming = (IncomingIcbmSnac)e.Snac; };
			Assert.IsType<ImAckSnac>(Reply(first, Icbm("100002", "hi there")));
			Helpers.WaitFor(() => incoming != null);
			Assert.Equal("100001", incoming.UserInfo.Screenname);
			Assert.Equal("hi there", new MessageBlock(incoming.DataChain[0x0002]).GetText());
		}
	}

	[Fact]
	public void OfflineMessagesAreFetchedOnceForTheirUin()
	{
		// The second account is offline while these are sent, so the server stores both; the
		// second fetch returns none, showing they are handed out once.
		using (AutomaticConnection sender = Helpers.Online("100001", "secret")) {
			Reply(sender, Icbm("100002", "first"));
			Reply(sender, Icbm("100002", "second"));
		}
		using (AutomaticConnection owner = Helpers.Online("100002", "other")) {
			for (int round = 0; round < 2; round++) {
				GetOfflineMessagesSequence sequence = new GetOfflineMessagesSequence(owner);
				bool done = false;
				sequence.Completed += (s, e) => done = true;
				sequence.Start(100002);
				Helpers.WaitFor(() => done);
				string[] texts = sequence.Messages.Cast<IcqOfflineMessage>().Select(m => m.SenderUin + ":" + m.Message).ToArray();
				Assert.Equal(round == 0 ? new[] { "100001:first", "100001:second" } : new string[0], texts);
			}
		}
	}

	[Fact]
	public void BuddyManagerListsTheServerSideListAndRenamesAGroup()
	{
		// Items added to the server's list before login are what the client receives: the
		// empty-named group 0 is the root, 0x00C8 in Friends lists buddy ID 1, and buddy 200002 in
		// group 0 is groupless.
		List<SsiItem> list = server.List("100001");
		list.Add(new SsiItem("", 0, 0, SsiItemType.BuddyGroup));
		SsiItem friends = new SsiItem("Friends", 1, 0, SsiItemType.BuddyGroup);
		friends.Data.SetData(0x00C8, new byte[] { 0, 1 });
		list.Add(friends);
		list.Add(new SsiItem("200001", 1, 1, SsiItemType.Buddy));
		list.Add(new SsiItem("200002", 0, 2, SsiItemType.Buddy));
		using (AutomaticConnection connection = Helpers.Online("100001", "secret")) {
			BuddyManager manager = new BuddyManager(connection.Data.SsiManager);
			BuddyGroup group = Assert.Single(manager.Groups.Cast<BuddyGroup>());
			Assert.Equal("Friends", group.Name);
			Assert.Equal(new[] { "200001" }, group.Buddies.Cast<SsiItem>().Select(b => b.Name));
			Assert.Equal(new[] { "200002" }, manager.GrouplessBuddies.Cast<SsiItem>().Select(b => b.Name));
			Assert.Equal(new[] { "200001", "200002" }, manager.AllBuddies.Cast<SsiItem>().Select(b => b.Name));

			bool acked = false;
			// After the ack, the server's own list holds the new name with the member TLV
			// unchanged.
			group.ChangeName("Family", (sender, e) => acked = true);
			Helpers.WaitFor(() => acked);
			Assert.Equal("Family", list[1].Name);
			Assert.Equal(new byte[] { 0, 1 }, list[1].Data[0x00C8]);
			Assert.Equal("Family", manager.Groups.Cast<BuddyGroup>().Single().Name);
		}
	}
}
