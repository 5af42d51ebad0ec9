// Stand-in for ICQ's OSCAR servers (login and BOS), which are gone. It answers only what
// ICQChat Manager and its Cynovo.NOscar library send, and simulates the users who chat with the bot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Cynovo.NOscar;

namespace OscarServer
{
	public sealed class Server
	{
		readonly int port;
		readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
		readonly Dictionary<string, List<SsiItem>> lists = new Dictionary<string, List<SsiItem>>();
		readonly Dictionary<string, string> cookies = new Dictionary<string, string>();
		readonly Dictionary<string, FlapWriter> clients = new Dictionary<string, FlapWriter>();
		readonly Dictionary<string, List<IcqOfflineMessage>> offline = new Dictionary<string, List<IcqOfflineMessage>>();
		readonly HashSet<string> simulated = new HashSet<string>();
		readonly List<Stream> streams = new List<Stream>();
		TcpListener listener;

		/// <summary>Raised for each message to a simulated user who is online: from, to, text.</summary>
		public event Action<string, string, string> Received;

		public Server(int port, IEnumerable<string> accounts)
		{
			this.port = port;
			foreach (string account in accounts) {
				string[] parts = account.Split(new char[] { ':' }, 2);
				this.accounts[parts[0]] = parts[1];
				lists[parts[0]] = new List<SsiItem>();
			}
		}

		/// <summary>The server-side list of an account, as SsiDataSnac sends it.</summary>
		public List<SsiItem> List(string uin)
		{
			return lists[uin];
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (streams) foreach (Stream stream in streams) stream.Close();
		}

		void Accept()
		{
			try {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		void Serve(Stream stream)
		{
			lock (streams) streams.Add(stream);
			FlapReader reader = new FlapReader(stream);
			FlapWriter writer = new FlapWriter(stream);
			string uin = null;
			try {
				writer.Write(FlapChannel.Login, new byte[] { 0, 0, 0, 1 });
				Flap login = reader.Read();
				if (login == null || login.Channel != FlapChannel.Login)
					return;
				TlvChain chain = new TlvChain(login.Data, 4, login.Data.Length - 4);
				byte[] key = null;
				if (chain[0x0006] != null) {
					lock (cookies) cookies.TryGetValue(Convert.ToBase64String(chain[0x0006]), out uin);
					if (uin == null)
						return;
					lock (clients) clients[uin] = writer;
					Send(writer, new ServerReadySnac(new ushort[] { 0x0001, 0x0002, 0x0003, 0x0004, 0x0013, 0x0015 }), 0);
				}
				Flap flap;
				while ((flap = reader.Read()) != null) {
					if (flap.Channel == FlapChannel.ConnectionClose)
						break;
					if (flap.Channel != FlapChannel.Snac)
						continue;
					Snac snac = new SnacFactory().CreateSnac(flap.Data, 0, flap.Data.Length);
					if (uin == null)
						Login(writer, snac, ref key);
					else
						Bos(writer, uin, snac);
				}
			} catch (IOException) {
			} catch (ObjectDisposedException) {
			} finally {
				if (uin != null)
					lock (clients) if (clients.TryGetValue(uin, out FlapWriter w) && w == writer) clients.Remove(uin);
				lock (streams) streams.Remove(stream);
				stream.Close();
			}
		}

		static void Send(FlapWriter writer, Snac snac, uint requestID)
		{
			snac.RequestID = requestID;
			MemoryStream ms = new MemoryStream();
			snac.WriteBytes(ms);
			writer.Write(FlapChannel.Snac, ms.ToArray());
		}

		void Login(FlapWriter writer, Snac snac, ref byte[] key)
		{
			if (snac is KeyRequestSnac) {
				key = Encoding.ASCII.GetBytes(new Random().Next(100000000, 999999999).ToString());
				Send(writer, new KeyResponseSnac(key), snac.RequestID);
			} else if (snac is AuthenticationRequestSnac request && key != null) {
				string name = request.ScreenName;
				bool valid = accounts.TryGetValue(name, out string password);
				if (valid) {
					byte[] magic = Encoding.GetEncoding("ISO-8859-1").GetBytes(password + "AOL Instant Messenger (SM)");
					byte[] combined = new byte[key.Length + magic.Length];
					key.CopyTo(combined, 0);
					magic.CopyTo(combined, key.Length);
					using (MD5 md5 = MD5.Create())
						valid = Convert.ToBase64String(md5.ComputeHash(combined)) == Convert.ToBase64String(request.EncryptedPass);
				}
				AuthenticationResponseSnac response;
				if (valid) {
					byte[] cookie = new byte[256];
					new Random().NextBytes(cookie);
					lock (cookies) cookies[Convert.ToBase64String(cookie)] = name;
					// Sends the client back to this same loopback port for BOS, whereas the real
					// service sent it to a separate BOS server.
					response = new AuthenticationResponseSnac(name, "127.0.0.1:" + port, cookie, "", 3, AuthenticationResponseErrorCode.Success, "");
				} else {
					response = new AuthenticationResponseSnac(name, "", new byte[0], "", 0, AuthenticationResponseErrorCode.IncorrectNickOrPassword, "");
					response.Chain.Remove(0x0005);
					response.Chain.Remove(0x0006);
				}
				Send(writer, response, snac.RequestID);
			}
		}

		void Bos(FlapWriter writer, string uin, Snac snac)
		{
			uint id = snac.RequestID;
			if (snac is ClientVersionsSnac versions) {
				Send(writer, new ServerVersionsSnac(versions.Versions), id);
			} else if (snac is RateInfoRequestSnac) {
				// Hands out a single fixed rate class and never counts or limits the client's
				// traffic, whereas the real OSCAR servers enforced their rate limits.
				RateClassInfo info = new RateClassInfo(1, 80, 2500, 2000, 1500, 800, 3000, 6000);
				Send(writer, new RateInfoSnac(new RateClassInfo[] { info }, new RateClassCommand[0]), id);
			} else if (snac is LocationRightsRequestSnac) {
				Send(writer, new LocationRightsSnac(1024), id);
			} else if (snac is IcbmRequestParameterInfoSnac) {
				Send(writer, new IcbmParameterInfoSnac(new IcbmParameterInfo()), id);
			} else if (snac is SsiRightsRequestSnac) {
				Send(writer, new SsiRightsSnac(new byte[] { 0, 200, 0, 200 }), id);
			} else if (snac is SsiDataRequestSnac) {
				lock (lists) Send(writer, new SsiDataSnac(lists[uin].ToArray(), DateTime.Now), id);
			} else if (snac is SsiModifyItemsSnac modify) {
				SsiAckSnacResult[] results = new SsiAckSnacResult[modify.Items.Length];
				lock (lists) {
					List<SsiItem> list = lists[uin];
					for (int i = 0; i < results.Length; i++) {
						int at = list.FindIndex(x => x.GroupID == modify.Items[i].GroupID && x.BuddyID == modify.Items[i].BuddyID);
						if (at < 0)
							results[i] = SsiAckSnacResult.NoSuchItem;
						else
							list[at] = modify.Items[i];
					}
				}
				Send(writer, new SsiAckSnac(results), id);
			} else if (snac is OutgoingIcbmSnac icbm) {
				Message(writer, uin, icbm);
			} else if (snac is IcqMetaInfoRequestSnac meta) {
				List<IcqOfflineMessage> stored;
				lock (offline) {
					if (!offline.TryGetValue(uin, out stored))
						stored = new List<IcqOfflineMessage>();
					if (meta.InfoType == IcqMetaInfoType.DeleteOfflineMessages)
						offline.Remove(uin);
				}
				if (meta.InfoType != IcqMetaInfoType.OfflineMessageRequest)
					return;
				foreach (IcqOfflineMessage message in stored) {
					MemoryStream ms = new MemoryStream();
					message.WriteBytes(ms);
					IcqMetaInfoResponseSnac response = new IcqMetaInfoResponseSnac(meta.OwnerUin, IcqMetaInfoType.OfflineMessageResponse, ms.ToArray());
					response.MoreFollowing = true;
					Send(writer, response, id);
				}
				Send(writer, new IcqMetaInfoResponseSnac(meta.OwnerUin, IcqMetaInfoType.EndOfOfflineMessages, new byte[] { 0 }), id);
			}
		}

		void Message(FlapWriter writer, string from, OutgoingIcbmSnac icbm)
		{
			string to = icbm.Screenname;
			FlapWriter target;
			lock (clients) clients.TryGetValue(to, out target);
			bool online;
			lock (simulated) online = simulated.Contains(to);
			if (target != null) {
				Send(target, new IncomingIcbmSnac(icbm.Channel, new UserInfo(from), icbm.DataChain), 0);
			} else if (online) {
				string text = new MessageBlock(icbm.DataChain[0x0002]).GetText();
				Console.WriteLine(to + " <- " + text);
				if (Received != null)
					Received(from, to, text);
			} else {
				string text = new MessageBlock(icbm.DataChain[0x0002]).GetText();
				DateTime now = DateTime.Now;
				IcqOfflineMessage message = new IcqOfflineMessage(uint.Parse(from), (ushort)now.Year, (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, 1, 0, text);
				lock (offline) {
					if (!offline.ContainsKey(to))
						offline[to] = new List<IcqOfflineMessage>();
					offline[to].Add(message);
				}
				Send(writer, new IcbmErrorSnac(IcbmErrorCode.TargetIsOffline), icbm.RequestID);
				return;
			}
			Send(writer, new ImAckSnac(), icbm.RequestID);
		}

		/// <summary>
		/// A simulated user: <paramref name="from"/> comes online and sends the text to the client <paramref name="to"/>.
		/// </summary>
		public bool Deliver(string from, string to, string text)
		{
			lock (simulated) simulated.Add(from);
			FlapWriter target;
			lock (clients) clients.TryGetValue(to, out target);
			if (target == null)
				return false;
			TlvChain chain = new TlvChain();
			chain.SetData(0x0002, new MessageBlock(text).ToByteArray());
			Send(target, new IncomingIcbmSnac(1, new UserInfo(from), chain), 0);
			return true;
		}

		public static void Main(string[] args)
		{
			int port = 1590; // the port LoginButtonClick connects to
			List<string> accounts = new List<string>();
			foreach (string arg in args) {
				if (arg.Contains(":"))
					accounts.Add(arg);
				else
					port = int.Parse(arg);
			}
			Server server = new Server(port, accounts);
			server.Start();
			Console.WriteLine("OSCAR stand-in on 127.0.0.1:" + port + "; type: <from> <to> <text>");
			string line;
			while ((line = Console.ReadLine()) != null) {
				string[] parts = line.Split(new char[] { ' ' }, 3);
				if (parts.Length == 3 && !server.Deliver(parts[0], parts[1], parts[2]))
					Console.WriteLine(parts[1] + " is not logged in");
			}
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
