/*
 * Matches replies to requests by request ID. SendSnac records a handler under the SNAC's
 * RequestID, subscribes once to the connection's SnacReceived, then sends. OnSnacReceived looks
 * the handler up and removes it unless AllowMultipleResponses is set. OnCompleted and OnError
 * unsubscribe and drop all handlers before raising their event. SendSnacSequence adds a 30-second
 * one-shot timer, and whichever of the first reply and the timer comes first completes the
 * sequence and calls its handler.
 */
using System;
using System.Collections;
using System.Threading;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Base of the sequences: sends SNACs and hands each reply with the same request id to its handler.
	/// </summary>
	public abstract class SnacSequence
	{
		ISnacConnection connection;
		Hashtable handlers = new Hashtable();
		bool allowMultipleResponses;
		bool listening;
		
		protected SnacSequence(ISnacConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			this.connection = connection;
		}
		
		public ISnacConnection Connection {
			get { return connection; }
		}
		
		/// <summary>
		/// Gets or sets whether a handler stays after the first reply to its SNAC.
		/// </summary>
		public bool AllowMultipleResponses {
			get { return allowMultipleResponses; }
			set { allowMultipleResponses = value; }
		}
		
		protected void SendSnac(Snac snac, SnacEventHandler handler)
		{
			lock (handlers) {
				// The handler is stored before Send so that a fast reply still finds it; a request
				// ID that is already present has its old handler replaced.
				handlers[snac.RequestID] = handler;
				if (!listening) {
					connection.SnacReceived += OnSnacReceived;
					listening = true;
				}
			}
			connection.Send(snac);
		}
		
		void OnSnacReceived(object sender, SnacEventArgs e)
		{
			SnacEventHandler handler;
			lock (handlers) {
				handler = (SnacEventHandler)handlers[e.Snac.RequestID];
				if (handler != null && !allowMultipleResponses)
					handlers.Remove(e.Snac.RequestID);
			}
			// The handler runs after the lock is released, so other threads can send or receive
			// while it works.
			if (handler != null)
				handler(this, e);
		}
		
		void Stop()
		{
			lock (handlers) {
				connection.SnacReceived -= OnSnacReceived;
				listening = false;
				handlers.Clear();
			}
		}
		
		public event EventHandler Completed;
		public event EventHandler Error;
		
		protected virtual void OnCompleted(EventArgs e)
		{
			Stop();
			if (Completed != null)
				Completed(this, e);
		}
		
		protected virtual void OnError(EventArgs e)
		{
			Stop();
			if (Error != null)
				Error(this, e);
		}
	}
	
	/// <summary>
	/// Sends one SNAC: its reply goes to the response handler, no reply in time calls the timeout handler.
	/// </summary>
	public sealed class SendSnacSequence : SnacSequence
	{
		const int TimeoutMilliseconds = 30000;
		EventHandler timeout;
		SnacEventHandler response;
		Timer timer;
		int finished;
		
		SendSnacSequence(ISnacConnection connection, EventHandler timeout, SnacEventHandler response) : base(connection)
		{
			this.timeout = timeout;
			this.response = response;
		}
		
		public static void SendSnac(ISnacConnection connection, Snac snac, EventHandler timeout, SnacEventHandler response)
		{
			SendSnacSequence sequence = new SendSnacSequence(connection, timeout, response);
			// The timer starts before sending, so a SNAC that never gets an answer still ends the
			// sequence after 30000 ms.
			sequence.timer = new Timer(sequence.TimedOut, null, TimeoutMilliseconds, Timeout.Infinite);
			try {
				sequence.SendSnac(snac, sequence.Receive);
			} catch {
				// A failed send disposes the timer and unsubscribes; the exception goes to the
				// caller and neither handler is called.
				sequence.Finish();
				throw;
			}
		}
		
		bool Finish()
		{
			// Exchange returns the previous value, so only the first of reply and timeout sees 0;
			// the response and timeout handlers therefore exclude each other and run at most once.
			if (Interlocked.Exchange(ref finished, 1) != 0)
				return false;
			timer.Dispose();
			OnCompleted(EventArgs.Empty);
			return true;
		}
		
		void Receive(object sender, SnacEventArgs e)
		{
			if (Finish() && response != null)
				response(this, e);
		}
		
		void TimedOut(object state)
		{
			if (Finish() && timeout != null)
				timeout(this, EventArgs.Empty);
		}
	}
}
