/*
 * Drives the version exchange on a connection that is still in the Connected state. It subscribes
 * to SnacReceived at construction and answers a ServerReadySnac with a ClientVersionsSnac. On a
 * ServerVersionsSnac it stores the server's versions in the connection data and raises Completed;
 * any other SNAC raises Error. Both outcomes unsubscribe before raising their event, so no later
 * SNAC reaches the sequence.
 */
using System;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{

public sealed class ProtocolNegotiationSequence
{
	ISnacConnection connection;
	
	public ProtocolNegotiationSequence(ISnacConnection connection)
	{
		if (connection.State != ConnectionState.Connected)
			throw new ArgumentException("The ProtocolNegotiationSequence can only be used on connections that are not already running.");
		this.connection = connection;
		connection.SnacReceived += OnSnacReceived;
	}
	
	private void Stop()
	{
		connection.SnacReceived -= OnSnacReceived;
	}
	
	private void OnSnacReceived(object sender, SnacEventArgs e)
	{
		if (e.Snac is ServerReadySnac) {
			Process((ServerReadySnac)e.Snac);
		} else if (e.Snac is ServerVersionsSnac) {
			Process((ServerVersionsSnac)e.Snac);
		} else {
			// Any other SNAC, even one unrelated to negotiation, ends the sequence.
			OnError(EventArgs.Empty);
		}
	}
	
	private void Process(ServerReadySnac snac)
	{
		ClientVersionsSnac nextSnac = new ClientVersionsSnac(GetFamilyVersions(snac.Families));
		nextSnac.RequestID = 0;
		connection.Send(nextSnac);
	}
	
	/// <summary>
	/// The client's version of each family the server offers.
	/// </summary>
	internal static FamilyVersion[] GetFamilyVersions(ushort[] feeds)
	{
		int count = 0;
		for (int i = 0; i < feeds.Length; i++) {
			if (GetFamilyVersion(feeds[i]) != 0)
				count++;
		}
		FamilyVersion[] versions = new FamilyVersion[count];
		int pos = 0;
		for (int i = 0; i < feeds.Length; i++) {
			ushort ver = GetFamilyVersion(feeds[i]);
			if (ver != 0) {
				versions[pos++] = new FamilyVersion(feeds[i], ver);
			}
		}
		return versions;
	}
	
	/// <summary>
	/// A return of 0 marks the family as unsupported, and GetFamilyVersions leaves it out.
	/// </summary>
	private static ushort GetFamilyVersion(ushort family)
	{
		switch (family) {
			case 0x0001: return 0x0004;
			
			case 0x0002:
			case 0x0003:
			case 0x0004:
			case 0x0006:
			case 0x0008:
			case 0x0009:
			case 0x000A:
			case 0x000B: return 0x0001;
			
			case 0x0013: return 0x0003;
			
			default: return 0x0000;
		}
	}
	
	private void Process(ServerVersionsSnac snac)
	{
		connection.Data.ServerVersions = snac.Versions;
		OnCompleted(EventArgs.Empty);
	}
	
	/// <summary>
	/// Sequence aborted because an error occured.
	/// </summary>
	public event EventHandler Error;
	
	private void OnError(EventArgs e)
	{
		Stop();
		if (Error != null)
			Error(this, e);
	}
	
	
	/// <summary>
	/// Sequence completed succesfully.
	/// </summary>
	public event EventHandler Completed;
	
	private void OnCompleted(EventArgs e)
	{
		Stop();
		if (Completed != null)
			Completed(this, e);
	}
}
}
