/*
 * Connection contract covering its state, its lifecycle events, closing, and SNAC traffic through
 * Run, Send and SnacReceived.
 */
using System;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{

public interface ISnacConnection : IDisposable {
	ConnectionState State { get; }
	ConnectionData Data { get; }
	event EventHandler StateChanged;
	event EventHandler Closing;
	event EventHandler Closed;
	void Close();
	
	event SnacEventHandler SnacReceived;
	void Run();
	void Send(Snac snac);
}
}
