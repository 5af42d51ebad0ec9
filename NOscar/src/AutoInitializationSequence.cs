/*
 * Runs the BOS login handshake. After Start, the first SNAC is taken as ServerReady and answered
 * with client versions for its families. The server's versions then trigger five requests at once.
 * Each handler stores its reply in Connection.Data, some send an acknowledgement, and Completed is
 * raised once all five have answered. A reply of the wrong type raises Error instead.
 */
using System;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Answers the BOS server's ServerReadySnac and asks for everything the connection needs,
	/// storing the replies in the connection's <see cref="ConnectionData"/>.
	/// </summary>
	public sealed class AutoInitializationSequence : SnacSequence
	{
		/// <summary>
		/// This counts the outstanding replies to the five requests sent in ServerVersions.
		/// </summary>
		int pending;
		
		public AutoInitializationSequence(ISnacConnection connection) : base(connection) {}
		
		public void Start()
		{
			Connection.SnacReceived += ServerReady;
		}
		
		void ServerReady(object sender, SnacEventArgs e)
		{
			// Only the first SNAC after Start is treated as the server-ready message.
			Connection.SnacReceived -= ServerReady;
			ServerReadySnac ready = Reply<ServerReadySnac>(e);
			if (ready == null)
				return;
			SendSnac(new ClientVersionsSnac(ProtocolNegotiationSequence.GetFamilyVersions(ready.Families)), ServerVersions);
		}
		
		void ServerVersions(object sender, SnacEventArgs e)
		{
			ServerVersionsSnac snac = Reply<ServerVersionsSnac>(e);
			if (snac == null)
				return;
			Connection.Data.ServerVersions = snac.Versions;
			pending = 5;
			SendSnac(new RateInfoRequestSnac(), RateInfo);
			SendSnac(new LocationRightsRequestSnac(), LocationRights);
			SendSnac(new IcbmRequestParameterInfoSnac(), IcbmParameters);
			SendSnac(new SsiRightsRequestSnac(), SsiRights);
			SendSnac(new SsiDataRequestSnac(), SsiData);
		}
		
		void RateInfo(object sender, SnacEventArgs e)
		{
			RateInfoSnac snac = Reply<RateInfoSnac>(e);
			if (snac == null)
				return;
			Connection.Data.RateInfoBlocks = snac.InfoBlocks;
			Connection.Data.RateCommandsBlocks = snac.CommandsBlocks;
			// The acknowledgement lists every rate class the server announced.
			ushort[] classes = new ushort[snac.InfoBlocks.Length];
			for (int i = 0; i < classes.Length; i++)
				classes[i] = snac.InfoBlocks[i].RateClass;
			Connection.Send(new RateAckSnac(classes));
			Answered(e);
		}
		
		void LocationRights(object sender, SnacEventArgs e)
		{
			LocationRightsSnac snac = Reply<LocationRightsSnac>(e);
			if (snac == null)
				return;
			Connection.Data.MaxLocationInfoLength = snac.MaxInfoLength;
			Answered(e);
		}
		
		void IcbmParameters(object sender, SnacEventArgs e)
		{
			IcbmParameterInfoSnac snac = Reply<IcbmParameterInfoSnac>(e);
			if (snac == null)
				return;
			Connection.Data.IcbmParameterInfo = snac.ParameterInfo;
			// The server's ICBM parameters are sent back unchanged.
			Connection.Send(new IcbmSetParameterInfoSnac(snac.ParameterInfo));
			Answered(e);
		}
		
		void SsiRights(object sender, SnacEventArgs e)
		{
			if (Reply<SsiRightsSnac>(e) != null)
				Answered(e);
		}
		
		void SsiData(object sender, SnacEventArgs e)
		{
			SsiDataSnac snac = Reply<SsiDataSnac>(e);
			if (snac == null)
				return;
			Connection.Data.SsiManager.Load(Connection, snac.Items);
			Answered(e);
		}
		
		/// <summary>
		/// The reply as the SNAC type asked for; any other ends the sequence with an error.
		/// </summary>
		T Reply<T>(SnacEventArgs e) where T : Snac
		{
			T snac = e.Snac as T;
			if (snac == null)
				OnError(e);
			return snac;
		}
		
		void Answered(EventArgs e)
		{
			// Failed replies never decrement the count, so Completed cannot follow an Error.
			if (--pending == 0)
				OnCompleted(e);
		}
	}
}
