using System;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Answers the BOS server's ServerReadySnac and asks for everything the connection needs,
	/// storing the replies in the connection's <see cref="ConnectionData"/>.
	/// </summary>
	public sealed class AutoInitializationSequence : SnacSequence
	{
		int pending;
		
		public AutoInitializationSequence(ISnacConnection connection) : base(connection) {}
		
		public void Start()
		{
			Connection.SnacReceived += ServerReady;
		}
		
		void ServerReady(object sender, SnacEventArgs e)
		{
			Connection.SnacReceived -= ServerReady;
			ServerReadySnac ready = e.Snac as ServerReadySnac;
			if (ready == null) {
				OnError(e);
				return;
			}
			SendSnac(new ClientVersionsSnac(ProtocolNegotiationSequence.GetFamilyVersions(ready.Families)), ServerVersions);
		}
		
		void ServerVersions(object sender, SnacEventArgs e)
		{
			ServerVersionsSnac snac = e.Snac as ServerVersionsSnac;
			if (snac == null) {
				OnError(e);
				return;
			}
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
			RateInfoSnac snac = e.Snac as RateInfoSnac;
			if (snac == null) {
				OnError(e);
				return;
			}
			Connection.Data.RateInfoBlocks = snac.InfoBlocks;
			Connection.Data.RateCommandsBlocks = snac.CommandsBlocks;
			ushort[] classes = new ushort[snac.InfoBlocks.Length];
			for (int i = 0; i < classes.Length; i++)
				classes[i] = snac.InfoBlocks[i].RateClass;
			Connection.Send(new RateAckSnac(classes));
			Answered(e);
		}
		
		void LocationRights(object sender, SnacEventArgs e)
		{
			LocationRightsSnac snac = e.Snac as LocationRightsSnac;
			if (snac == null) {
				OnError(e);
				return;
			}
			Connection.Data.MaxLocationInfoLength = snac.MaxInfoLength;
			Answered(e);
		}
		
		void IcbmParameters(object sender, SnacEventArgs e)
		{
			IcbmParameterInfoSnac snac = e.Snac as IcbmParameterInfoSnac;
			if (snac == null) {
				OnError(e);
				return;
			}
			Connection.Data.IcbmParameterInfo = snac.ParameterInfo;
			Connection.Send(new IcbmSetParameterInfoSnac(snac.ParameterInfo));
			Answered(e);
		}
		
		void SsiRights(object sender, SnacEventArgs e)
		{
			if (!(e.Snac is SsiRightsSnac)) {
				OnError(e);
				return;
			}
			Answered(e);
		}
		
		void SsiData(object sender, SnacEventArgs e)
		{
			SsiDataSnac snac = e.Snac as SsiDataSnac;
			if (snac == null) {
				OnError(e);
				return;
			}
			Connection.Data.SsiManager.Load(Connection, snac.Items);
			Answered(e);
		}
		
		void Answered(EventArgs e)
		{
			if (--pending == 0)
				OnCompleted(e);
		}
	}
}
