/*
 * Connection that, once the base class reports negotiation finished, runs an
 * AutoInitializationSequence before completing its own setup. Run can take a parent
 * ISnacConnection, and the sequence is then bound to it instead of this connection; the reference
 * is used once and then cleared. On success the connection sends ActivateSsiSnac and a
 * ClientReadySnac with a fixed family table, and only then calls the base FinishedNegotiation. On
 * failure it closes.
 */
using System;
using System.Net.Sockets;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{
/// <summary>
/// Oscar server connection that follows the FLAP and SNAC specifications.
/// </summary>
public sealed class OscarConnection : SimpleConnection
{
	ISnacConnection parentConnection;
	
	public OscarConnection(FlapConnection flapConnection) : base(flapConnection) {}
	public OscarConnection(FlapConnection flapConnection, ConnectionData data) : base(flapConnection, data) {}
	
	public void Run(ISnacConnection parentConnection)
	{
		this.parentConnection = parentConnection;
		base.Run();
	}
	
	protected override void FinishedNegotiation()
	{
		AutoInitializationSequence init;
		if (parentConnection == null) {
			init = new AutoInitializationSequence(this);
		} else {
			init = new AutoInitializationSequence(parentConnection);
			parentConnection = null;
		}
		init.Error += InitError;
		init.Completed += InitComplete;
		init.Start();
	}
	
	private void InitError(object sender, EventArgs e)
	{
		Close();
	}
	
	private void InitComplete(object sender, EventArgs e)
	{
		this.Send(new ActivateSsiSnac());
		// Each row gives a family followed by the further numbers the ClientReadySnac constructor
		// takes; the families and first numbers match
		// ProtocolNegotiationSequence.GetFamilyVersion.
		FamilyToolVersion[] toolInfo = new FamilyToolVersion[] {
			new FamilyToolVersion(0x0001, 0x0004, 0x0010, 0x0801),
			new FamilyToolVersion(0x0002, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x0003, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x0004, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x0006, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x0008, 0x0001, 0x0104, 0x0001),
			new FamilyToolVersion(0x0009, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x000A, 0x0001, 0x0110, 0x0801),
			new FamilyToolVersion(0x000B, 0x0001, 0x0104, 0x0001),
			new FamilyToolVersion(0x0013, 0x0003, 0x0110, 0x0801)
		};
		this.Send(new ClientReadySnac(toolInfo));
		base.FinishedNegotiation();
	}
}
}
