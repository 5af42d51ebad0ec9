/*
 * Runs one OSCAR connection on top of a FlapConnection that must already be Connected. Run moves
 * the state to Negotiating and runs the flap connection. A flap state of Active makes this
 * connection Active, and Dead closes it. Incoming SNAC-channel flaps are parsed by the shared
 * SnacFactory and raised as SnacReceived. Send serializes a SNAC into a SNAC-channel flap.
 */
using System;
using System.IO;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Handles only one OSCAR connection (not entire BOS connection).
	/// </summary>
	public class SimpleConnection : AbstractSnacConnection
	{
		FlapConnection flapConnection; // contained to allow sendflaps to become sendsnacs
		
		public SimpleConnection(Stream stream) : this(new FlapConnection(stream))
		{
		}
		
		public SimpleConnection(FlapConnection flapConnection)  : this(flapConnection, new ConnectionData())
		{
		}
		
		/// <summary>
		/// A null data argument gets a fresh ConnectionData. The flap connection must be non-null
		/// and in state Connected, otherwise the constructor throws.
		/// </summary>
		public SimpleConnection(FlapConnection flapConnection, ConnectionData data) : base(data ?? new ConnectionData())
		{
			if (flapConnection == null)
				throw new ArgumentNullException("flapConnection");
			if (flapConnection.State != ConnectionState.Connected)
				throw new ArgumentException("The flap connection specified must be in state 'Connected'.");
			
			this.flapConnection = flapConnection;
			flapConnection.StateChanged += FlapConnectionStateChanged;
			flapConnection.ReceiveFlap += FlapConnectionReceiveFlap;
			SetState(ConnectionState.Connected);
		}
		
		protected override void OnClosing(EventArgs e) {
			base.OnClosing(e);
			// Unsubscribes before closing the flap connection so that a Dead state change raised
			// during that close does not call Close again.
			flapConnection.StateChanged -= FlapConnectionStateChanged;
			flapConnection.Close();
			SetState(ConnectionState.Dead);
		}
		
		private void FlapConnectionStateChanged(object sender, EventArgs e) {
			// Only Dead and Active are acted on; other flap states are ignored.
			if (flapConnection.State == ConnectionState.Dead) {
				Close();
			} else if (flapConnection.State == ConnectionState.Active) {
				FinishedNegotiation();
			}
		}
		
		/// <summary>
		/// Called after flap connection is complete. This enables the Active state.
		/// </summary>
		protected virtual void FinishedNegotiation()
		{
			SetState(ConnectionState.Active);
		}
		
		private void FlapConnectionReceiveFlap(object sender, FlapEventArgs e) {
			switch (e.Flap.Channel) {
				// Keep-alive, SNAC and close channels are handled; any other channel throws
				// InvalidFlapException.
				case FlapChannel.KeepAlive: // Keep Alive -- no op.
					break; // do nothing, the fact that we got a flap is enough
				case FlapChannel.Snac:
					ReceiveSnac(e.Flap.Data);
					break;
				case FlapChannel.ConnectionClose:
					Close();
					break;
				default:
					throw new InvalidFlapException("Unknown channel " + e.Flap.Channel);
			}
		}
		
		private void ReceiveSnac(byte[] data) {
			// The whole flap payload is parsed as a single SNAC.
			ReceiveSnac(Data.SnacFactory.CreateSnac(data, 0, data.Length));
		}
		
		private void ReceiveSnac(Snac snac) {
			OnSnacReceived(new SnacEventArgs(snac));
		}
		
		public override void Run()
		{
			// Run is allowed only from Connected, so a second call after it moved to Negotiating
			// throws.
			if (State != ConnectionState.Connected)
				throw new InvalidOperationException();
			SetState(ConnectionState.Negotiating);
			flapConnection.Run();
		}
		
		public override void Send(Snac snac) {
			// The capacity comes from GetByteLength, and ToArray returns only the bytes actually
			// written.
			using (MemoryStream mw = new MemoryStream(snac.GetByteLength())) {
				snac.WriteBytes(mw);
				flapConnection.SendFlap(FlapChannel.Snac, mw.ToArray());
			}
		}
	}
}
