using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a flap connection that allows reading and writing flaps.
	/// </summary>
	public sealed class FlapConnection : IDisposable
	{
		/// <summary>
		/// Gets the default port for flap connections.
		/// </summary>
		public const int DefaultPort = 5190;
		
		/// <summary>
		/// A new connection starts as Connected, and Run accepts only that state, so each object
		/// runs once.
		/// </summary>
		ConnectionState state = ConnectionState.Connected;
		FlapReader reader;
		FlapWriter writer;
		TlvChain sendLoginChain = new TlvChain();
		TlvChain receivedLoginChain;
		
		/// <summary>
		/// Gets the state of this connection.
		/// </summary>
		public ConnectionState State
		{
			get {
				return state;
			}
		}
		
		/// <summary>
		/// Occurs when the connection's state changes.
		/// </summary>
		public event EventHandler StateChanged;
		
		void SetState(ConnectionState state)
		{
			if (this.state != state) {
				this.state = state;
				if (StateChanged != null) {
					StateChanged(this, EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Closes this connection and releases all resources associated with it.
		/// </summary>
		/// <remarks>
		/// The <see cref="P:State"/> property will change to <see cref="ConnectionState.Dead"/>
		/// and a <see cref="E:StateChanged"/> event will be raised, unless the
		/// connection was dead.
		/// Note that all operations will immediately wind down,
		/// so there may be no <see cref="E:ReceiveFlap"/> or <see cref="M:Run"/> calls
		/// after the connection object was closed.
		/// The connection object becomes unusable after closing it.
		/// </remarks>
		public void Close()
		{
			// The state becomes Dead before disposal, so the receive loop stops; disposing the
			// reader makes a blocked Read return null.
			SetState(ConnectionState.Dead);
			reader.Dispose();
			writer.Dispose();
		}
		
		void IDisposable.Dispose()
		{
			Close();
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="FlapConnection"/> class.
		/// </summary>
		/// <param name="stream"></param>
		public FlapConnection(Stream stream)
		{
			reader = new FlapReader(stream);
			writer = new FlapWriter(stream);
		}
		
		/// <summary>
		/// Runs the authorization sequence and then receives flaps until the connection is dead.
		/// </summary>
		/// <remarks>
		/// This method blocks while a connection is active.
		/// </remarks>
		public void Run()
		{
			if (state != ConnectionState.Connected)
				throw new InvalidOperationException();
			
			try {
				SetState(ConnectionState.Negotiating);
				
				// Our login flap is started before the server's is read, so neither side waits on
				// the other.
				IAsyncResult loginWriteResult = WriteLoginFlap();
				
				Flap flap = reader.Read();
				if (flap == null)
					throw new IOException("Connection was closed, but welcome FLAP was expected.");
				if (flap.Channel != FlapChannel.Login)
					throw new InvalidFlapException("Expected: FlapChannel.Login, but got: FlapChannel." + flap.Channel);
				// Login data is a 4-byte version, which must be 1, followed by a TLV chain.
				if (flap.Data.Length < 4)
					throw new InvalidFlapException("Expected: Login flap has at least 4 bytes of data.");
				if (NetworkBitConverter.ToUInt32(flap.Data, 0) != 1)
					throw new InvalidFlapException("Expected: Flapchannel has version number 1.");
					
				receivedLoginChain = new TlvChain(flap.Data, 4, flap.Data.Length-4);
				
				// Waits for our login flap; a write failure is rethrown here and the connection
				// ends up dead.
				writer.EndWrite(loginWriteResult);
				
				// From here on, SendFlap is allowed.
				SetState(ConnectionState.Active);
				
				while ((flap = reader.Read()) != null) {
					if (ReceiveFlap != null) {
						ReceiveFlap(this, new FlapEventArgs(flap));
					}
					// A handler may have closed the connection; the loop stops then.
					if (state == ConnectionState.Dead)
						break;
				}
			} finally {
				// Every exit, including exceptions, leaves the state Dead; StateChanged fires only
				// if it was not already Dead.
				SetState(ConnectionState.Dead);
			}
		}
		
		/// <summary>
		/// Gets the login chain that was received from the server.
		/// </summary>
		/// <value>The chain. Is is null if this connection is incoming
		/// or the authorization sequence was not run yet.</value>
		public TlvChain ReceivedLoginChain {
			get {
				return receivedLoginChain;
			}
		}
		
		/// <summary>
		/// Gets a modifiable version of the login chain that will be used
		/// when the authorization sequence is run.
		/// </summary>
		/// <value>The login chain.</value>
		public TlvChain SendLoginChain {
			get {
				return sendLoginChain;
			}
		}
		
		IAsyncResult WriteLoginFlap()
		{
			// Exact size: 4 bytes for the version 00 00 00 01, then the chain.
			byte[] buf = new byte[4 + sendLoginChain.GetByteLength()];
			using (MemoryStream ms = new MemoryStream(buf, true)) {
				ms.WriteByte(0);
				ms.WriteByte(0);
				ms.WriteByte(0);
				ms.WriteByte(1);
				sendLoginChain.WriteBytes(ms);
			}
			return writer.BeginWrite(FlapChannel.Login, buf, null, null);
		}
		
		/// <summary>
		/// Occurs when a flap is received. This event is raised from the 
		/// thread that calls the <see cref="M:Run"/> method.
		/// </summary>
		public event FlapEventHandler ReceiveFlap;
		
		/// <summary>
		/// Sends a flap on this connection.
		/// </summary>
		/// <param name="flap">The flap to send.</param>
		/// <remarks><para>
		/// The flap's length will be set to the correct value,
		/// but the properties are not updated.
		/// </para><para>
		/// Sending flaps is only allowed when the state is <see cref="ConnectionState.Active"/>.
		/// </para>
		/// </remarks>
		public void SendFlap(Flap flap)
		{
			// Sending before Active, including during login, or after Dead throws.
			if (state != ConnectionState.Active)
				throw new InvalidOperationException();
			writer.Write(flap);
		}
		
		/// <summary>
		/// Sends a FLAP on this connection.
		/// </summary>
		/// <param name="channel">The channel for the FLAP.</param>
		/// <param name="data">The 'data' part of the FLAP.</param>
		public void SendFlap(FlapChannel channel, byte[] data)
		{
			if (state != ConnectionState.Active)
				throw new InvalidOperationException();
			writer.Write(channel, data);
		}
		
		/// <summary>
		/// Asynchronously sends a FLAP on this connection.
		/// </summary>
		/// <param name="channel">The channel for the FLAP.</param>
		/// <param name="data">The 'data' part of the FLAP.</param>
		/// <param name="callback">The AsyncCallback to be called when the flap was sent. The callback is called from an unspecified thread.</param>
		/// <param name="state">A user-defined object that qualifies or contains information about the asynchronous send operation.</param>
		public IAsyncResult BeginSendFlap(FlapChannel channel, byte[] data, AsyncCallback callback, object state)
		{
			if (this.state != ConnectionState.Active)
				throw new InvalidOperationException();
			return writer.BeginWrite(channel, data, callback, state);
		}
		
		/// <summary>
		/// Ends an asynchronous send operation.
		/// </summary>
		/// <param name="result">The result of the asynchronous send.</param>
		public void EndSendFlap(IAsyncResult result)
		{
			// Rethrows any exception from the write.
			writer.EndWrite(result);
		}
	}
}
