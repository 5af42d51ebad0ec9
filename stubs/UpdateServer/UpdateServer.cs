// Stand-in for the update site (http://updates.example/version.txt), which cannot be reached here.
// Used as the HTTP proxy (http_proxy=http://127.0.0.1:PORT), it answers any GET with the version it was started with.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UpdateServer
{
	public sealed class Server
	{
		readonly TcpListener listener;
		readonly string version;

		public Server(int port, string version)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			this.version = version;
		}

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		void Accept()
		{
			try {
				while (true) {
					using (TcpClient client = listener.AcceptTcpClient()) {
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						string line;
						while (!string.IsNullOrEmpty(line = reader.ReadLine())) {}
						// Answers every request with 200 and the version, whatever its method or
						// URL, where a real HTTP proxy would fetch the URL asked for.
						byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + version.Length + "\r\nConnection: close\r\n\r\n" + version);
						stream.Write(answer, 0, answer.Length);
					}
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		public static void Main(string[] args)
		{
			new Server(int.Parse(args[0]), args[1]).Start();
			Console.WriteLine("update site stand-in on 127.0.0.1:" + args[0] + ", version " + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
