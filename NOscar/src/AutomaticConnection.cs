namespace Cynovo.NOscar
{
	using System;
	using System.Threading;
	using System.Net.Sockets;
	
	/// <summary>
	/// This is a holistic representation of the entire BOS connection (all services).
	/// This is accomplished by alternating OscarConnection.Run() and ConnectionBuilder.BuildConnection().
	/// </summary>
	public sealed class AutomaticConnection : AbstractSnacConnection
	{
		string loginServer;
		int port;
		string username;
		string password;
		AuthenticationResponseErrorCode authErrorCode;
		Thread thread;
		OscarConnection connection;
		ThreadExceptionEventHandler handler;
		
		public AutomaticConnection(string loginServer, int port, string username, string password)
		{
			if (loginServer == null || username == null || password == null)
				throw new ArgumentNullException();
			this.loginServer = loginServer;
			this.port = port;
			this.username = username;
			this.password = password;
		}
		
		/// <summary>
		/// Returns true if the thread is running.
		/// </summary>
		public bool Running {
			get {return thread != null;}
		}
		
		public void Start(ThreadExceptionEventHandler handler)
		{
			if (handler == null) throw new ArgumentNullException("handler");
			if (thread != null) throw new InvalidOperationException("Thread is already running");
			this.handler = handler;
			thread = new Thread(this.Run);
			thread.Name = "Oscar Thread";
			thread.IsBackground = true;
			abortFlag = false;
			thread.Start();
		}
		
		/// <summary>
		/// Close sets this on the caller's thread while the loop thread reads it; volatile lets the
		/// loop see the change without a lock.
		/// </summary>
		volatile bool abortFlag;

		public override void Run()
		{
			try {
				while (!abortFlag) {
					RunLoop();
					// The pause keeps an unreachable server from being retried in a tight loop; it
					// is skipped after Close so shutdown is not delayed.
					if (!abortFlag) Thread.Sleep(7500); // sleep 7.5 seconds
				}
			} catch (Exception exception) {
				if (handler != null && !abortFlag) handler(this, new ThreadExceptionEventArgs(exception)); // after Close() it is the closing, not an error
			} finally {
				// Cleared so that a later Start begins a fresh loop.
				abortFlag = false;
				if (connection != null) {
					connection.Close();
					connection = null;
				}
				thread = null; // the thread ends here: Start may run it again
			}
		}
		
		public AuthenticationResponseErrorCode AuthErrorCode {
			get {return authErrorCode;}
		}
		
		private void RunLoop()
		{
			SetState(ConnectionState.Connecting);
			ConnectionBuilder.Result result;
			try {
				result = ConnectionBuilder.BuildConnection(loginServer, port, username, password);
			} catch (SocketException) {
				SetState(ConnectionState.Dead);
				return;
			}
			authErrorCode = result.ErrorCode;
			// A refused login goes through AuthAbort, which closes and sets abortFlag, so the loop
			// ends instead of retrying with the same password.
			if (!result.Success) {
				SetState(ConnectionState.Dead);
				AuthAbort();
				return;
			}
			
			SetState(ConnectionState.Connected);
			connection = new OscarConnection(result.Connection, this.Data);
			connection.StateChanged += ConnectionStateChanged;
			connection.SnacReceived += OnSnacReceived;
			connection.Run(this); // this will block (run loop) until the connection closes.
			SetState(ConnectionState.Dead);
			// The field is cleared before the stream closes, so Send and OnClosing stop using this
			// connection.
			connection = null;
			result.Connection.Close();
		}
		
		private void ConnectionStateChanged(object sender, EventArgs e) {
			OscarConnection current = connection; // the thread may clear the field meanwhile
			// Events from an earlier connection are ignored.
			if (sender != current) return;
			SetState(current.State);
		}
		
		protected override void OnClosing(EventArgs e) {
			base.OnClosing(e);
			// A second Close does nothing more.
			if (abortFlag) return;
			abortFlag = true;
			OscarConnection current = connection; // the thread may clear the field meanwhile
			if (current != null) current.Close();
		}
		
		EventHandler AbortedByAuthorizationHandler;
		public event EventHandler AbortedByAuthorization {
			add {AbortedByAuthorizationHandler += value;}
			remove {AbortedByAuthorizationHandler -= value;}
		}
		private void AuthAbort()
		{
			// Close comes first, so the abort flag is already set when the handlers run.
			Close();
			if (AbortedByAuthorizationHandler != null) {
				AbortedByAuthorizationHandler(this, EventArgs.Empty);
			}
		}
		
		SnacEventHandler SendingHandler;
		public event SnacEventHandler Sending {
			add {SendingHandler += value;}
			remove {SendingHandler -= value;}
		}

		public override void Send(Snac snac) {
			OscarConnection current = connection; // the thread may clear the field meanwhile
			// Sending is allowed only while negotiating or active; the check and the send use the
			// same copied reference.
			if (current == null || State != ConnectionState.Active && State != ConnectionState.Negotiating)
				throw new InvalidOperationException("Соединение отсутствует!");
			if (SendingHandler != null) SendingHandler(this, new SnacEventArgs(snac));
			current.Send(snac);
		}
		
		/// <summary>
		/// The family is not used: every family goes over the one BOS connection.
		/// </summary>
		public OscarConnection GetConnection(ushort family)
		{
			return connection;
		}

		private void OnSnacReceived(object sender, SnacEventArgs e)
		{
			OnSnacReceived(e);
		}
	}
}
