/*
 * Base for SNAC connections: it holds a ConnectionState that starts Dead and a ConnectionData that
 * may be shared. Subclasses change the state only through SetState, which raises StateChanged.
 * They publish incoming SNACs through OnSnacReceived and override OnClosing to tear themselves
 * down. Close, also reached through IDisposable, raises Closing and then Closed.
 */
namespace Cynovo.NOscar
{
	using System;
	
	public abstract class AbstractSnacConnection : ISnacConnection, IDisposable
	{
		/// <summary>
		/// Starts as Dead, and only SetState changes it after construction.
		/// </summary>
		ConnectionState state = ConnectionState.Dead;
		ConnectionData data;
		
		public abstract void Run();
		public abstract void Send(Snac snac);
		
		public ConnectionState State {
			get {
				return state;
			}
		}
		
		protected AbstractSnacConnection()
		{
			data = new ConnectionData();
		}
		
		/// <summary>
		/// Rejects null so that Data is never null. Passing one instance to several connections
		/// lets them share the same SSI list and SNAC factory.
		/// </summary>
		protected AbstractSnacConnection(ConnectionData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			this.data = data;
		}
		
		public ConnectionData Data {
			get {return data;}
		}

		EventHandler StateChangedHandler;
		public event EventHandler StateChanged {
			add {StateChangedHandler += value;}
			remove {StateChangedHandler -= value;}
		}
		protected virtual void OnStateChanged(EventArgs e)
		{
			if (StateChangedHandler != null) {
				StateChangedHandler(this, e);
			}
		}
		/// <summary>
		/// Raises StateChanged only on a real change, so setting Active twice fires the event once.
		/// </summary>
		protected void SetState(ConnectionState state)
		{
			if (this.state != state)
			{
				this.state = state;
				OnStateChanged(EventArgs.Empty);
			}
		}
		
		EventHandler ClosingHandler;
		public event EventHandler Closing {
			add {ClosingHandler += value;}
			remove {ClosingHandler -= value;}
		}
		
		EventHandler ClosedHandler;
		public event EventHandler Closed {
			add {ClosedHandler += value;}
			remove {ClosedHandler -= value;}
		}
		
		protected virtual void OnClosed(EventArgs e) {
			if (ClosedHandler != null) {
				ClosedHandler(this, e);
			}
		}
		
		protected virtual void OnClosing(EventArgs e) {
			if (ClosingHandler != null) {
				ClosingHandler(this, e);
			}
		}
		
		/// <summary>
		/// Closing runs first so overrides can do their teardown before Closed handlers run. There
		/// is no guard, so every call raises both events again.
		/// </summary>
		public void Close()
		{
			OnClosing(EventArgs.Empty);
			OnClosed(EventArgs.Empty);
		}
		
		void IDisposable.Dispose()
		{
			Close();
		}
		
		SnacEventHandler SnacReceivedHandler;
		public event SnacEventHandler SnacReceived {
			add {SnacReceivedHandler += value;}
			remove {SnacReceivedHandler -= value;}
		}
		
		protected virtual void OnSnacReceived(SnacEventArgs e) {
			if (SnacReceivedHandler != null) {
				SnacReceivedHandler(this, e);
			}
		}
	}
	
	public class SnacEventArgs : EventArgs
	{
		Snac snac;
		
		public Snac Snac {
			get {return snac;}
		}
		
		public SnacEventArgs(Snac snac)
		{
			this.snac = snac;
		}
	}
}
