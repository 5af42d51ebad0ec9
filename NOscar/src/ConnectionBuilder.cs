using System;
using System.Net.Sockets;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Logs in at the authorization server and opens the connection to the BOS server it names.
	/// </summary>
	public sealed class ConnectionBuilder
	{
		private ConnectionBuilder() {}
		
		public sealed class Result
		{
			bool success;
			AuthenticationResponseErrorCode errorCode;
			FlapConnection connection;
			
			internal Result(bool success, AuthenticationResponseErrorCode errorCode, FlapConnection connection)
			{
				this.success = success;
				this.errorCode = errorCode;
				this.connection = connection;
			}
			
			public bool Success {
				get { return success; }
			}
			
			public AuthenticationResponseErrorCode ErrorCode {
				get { return errorCode; }
			}
			
			/// <summary>
			/// The connection to the BOS server, with the cookie in its login chain; not yet run.
			/// </summary>
			public FlapConnection Connection {
				get { return connection; }
			}
		}
		
		/// <summary>
		/// Runs the authentication sequence. An unreachable server throws a <see cref="SocketException"/>.
		/// </summary>
		public static Result BuildConnection(string server, int port, string user, string password)
		{
			AuthenticationResponseSnac response = null;
			// Run blocks on this connection until the Completed or Error handler closes it.
			SimpleConnection login = new SimpleConnection(new TcpClient(server, port).GetStream());
			AuthenticationSequence sequence = new AuthenticationSequence(login);
			sequence.Completed += delegate(object sender, EventArgs e) {
				response = (AuthenticationResponseSnac)((SnacEventArgs)e).Snac;
				login.Close();
			};
			sequence.Error += delegate { login.Close(); };
			// The login request goes out only once the connection is active.
			login.StateChanged += delegate {
				if (login.State == ConnectionState.Active)
					sequence.Start(user, password);
			};
			login.Run();
			// No response at all, for example after an early close or an error, is reported as
			// UnknownError.
			if (response == null)
				return new Result(false, AuthenticationResponseErrorCode.UnknownError, null);
			// A success code alone is not enough: the cookie and the server address are both
			// required.
			if (response.ErrorCode != AuthenticationResponseErrorCode.Success || response.Cookie == null || response.Server == null)
				return new Result(false, response.ErrorCode, null);
			
			// The server is given as "host" or "host:port"; "host:5191" uses port 5191, and a bare
			// host uses DefaultPort 5190.
			string[] address = response.Server.Split(':');
			int bosPort = address.Length > 1 ? Convert.ToInt32(address[1]) : FlapConnection.DefaultPort;
			FlapConnection bos = new FlapConnection(new TcpClient(address[0], bosPort).GetStream());
			// The cookie goes out as TLV 6 of the login flap when this connection is run.
			bos.SendLoginChain.SetData(0x0006, response.Cookie);
			return new Result(true, response.ErrorCode, bos);
		}
	}
}
