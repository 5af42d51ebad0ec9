/*
 * Tests the file-backed ModuleAPI and ConvertBase against a temporary folder made current for each
 * test, with data/users.txt and data/rooms.txt written in the constructor; Dispose restores the
 * directory and deletes the folder.
 */
using System;
using System.IO;
using API.ChatManager;
using Xunit;

public class ChatManagerTests : IDisposable
{
	readonly string previous = Environment.CurrentDirectory;
	readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public ChatManagerTests()
	{
		Directory.CreateDirectory(Path.Combine(folder, "data"));
		File.WriteAllText(Path.Combine(folder, "data", "users.txt"),
			"111<string>2<string>Admin<string>1<string>unknown<string>unknown<string>unknown<string>100<string>unknown<string>0\r\n" +
			"222<string>0<string>Guest<string>2<string>Ann<string>f<string>Omsk<string>5<string>hi<string>0\r\n");
		File.WriteAllText(Path.Combine(folder, "data", "rooms.txt"),
			"Main<string>Talk<string>1<string>0<string>1<string>0\r\nVip<string>Admins<string>2<string>2<string>0<string>1\r\n");
		Environment.CurrentDirectory = folder;
	}

	public void Dispose()
	{
		Environment.CurrentDirectory = previous;
		Directory.Delete(folder, true);
	}

	[Fact]
	public void UsersAreReadAndChangedByUin()
	{
		Assert.Equal("Guest", ModuleAPI.getUser(222)[2]);
		// An unknown uin yields a record filled with unknown rather than null.
		Assert.Equal("unknown", ModuleAPI.getUser(333)[0]);
		ModuleAPI.giveUser("MONEY", "42", 222);
		// giveUser rewrites only the money field, index 7, of the named user and leaves the other
		// record alone.
		Assert.Equal(new[] { "222", "0", "Guest", "2", "Ann", "f", "Omsk", "42", "hi", "0" }, ModuleAPI.getUser(222));
		Assert.Equal("100", ModuleAPI.getUser(111)[7]);
		// IDToUIN maps chat ID 2 to uin 222 and an unknown ID to 0.
		Assert.Equal(222, ConvertBase.IDToUIN(2));
		Assert.Equal(0, ConvertBase.IDToUIN(9));
	}

	[Fact]
	public void RoomsAreReadAndChangedById()
	{
		// Rooms are addressed by their line number from 1, so ID 2 is Vip, and ID 5 past the end
		// gives unknown.
		ModuleAPI.giveRoom("DESCRIPTION", "New topic", 2);
		Assert.Equal(new[] { "Vip", "New topic", "2", "2", "0", "1" }, ModuleAPI.getRoom(2));
		Assert.Equal("Talk", ModuleAPI.getRoom(1)[1]);
		Assert.Equal("unknown", ModuleAPI.getRoom(5)[0]);
	}
}
