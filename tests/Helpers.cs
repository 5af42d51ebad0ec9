/*
 * Shared helpers: WaitFor polls a condition every 50 ms and fails the test after a timeout, while
 * Connect starts an AutomaticConnection to the local server and Online also waits until it is
 * Active.
 */
using System;
using System.Threading;
using Cynovo.NOscar;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
	public const string Host = "localhost";

	public static void WaitFor(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition()) {
			Assert.True(DateTime.Now < end, "timed out");
			Thread.Sleep(50);
		}
	}

	public static AutomaticConnection Connect(string uin, string password)
	{
		AutomaticConnection connection = new AutomaticConnection(Host, FlapConnection.DefaultPort, uin, password);
		// The error handler rethrows, so a connection failure surfaces as an exception.
		connection.Start((sender, e) => { throw e.Exception; });
		return connection;
	}

	public static AutomaticConnection Online(string uin, string password)
	{
		AutomaticConnection connection = Connect(uin, password);
		WaitFor(() => connection.State == ConnectionState.Active);
		return connection;
	}
}
