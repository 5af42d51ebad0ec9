using System.Collections;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Get an array of offline messages.
	/// Use the <see cref="Messages"/> property to get the message.
	/// </summary>
	public class GetOfflineMessagesSequence : SnacSequence
	{
		int uin;
		ArrayList messages = new ArrayList();
		
		public GetOfflineMessagesSequence(ISnacConnection connection)
			: base(connection)
		{
			// The server answers one request with several SNACs.
			AllowMultipleResponses = true;
		}
		
		/// <summary>
		/// Gets an <see cref="ArrayList"/> containing the offline messages.
		/// </summary>
		public ArrayList Messages {
			get { return messages; }
		}
		
		/// <summary>
		/// Starts the sequence.
		/// </summary>
		/// <param name="uin">Your UIN.</param>
		public void Start(int uin)
		{
			this.uin = uin;
			IcqMetaInfoRequestSnac request = new IcqMetaInfoRequestSnac(uin, IcqMetaInfoType.OfflineMessageRequest, TlvChain.EmptyByteArray);
			SendSnac(request, new SnacEventHandler(ReceiveMessage));
		}
		
		void ReceiveMessage(object sender, SnacEventArgs e)
		{
			IcqMetaInfoResponseSnac response = (IcqMetaInfoResponseSnac)e.Snac;
			// Only offline message responses are collected; other replies can still end the
			// sequence.
			if (response.InfoType == IcqMetaInfoType.OfflineMessageResponse) {
				messages.Add(new IcqOfflineMessage(response.InfoData));
			}
			// The delete request goes out once, on the last reply, before Completed is raised.
			if (!response.MoreFollowing) {
				IcqMetaInfoRequestSnac request = new IcqMetaInfoRequestSnac(uin, IcqMetaInfoType.DeleteOfflineMessages, TlvChain.EmptyByteArray);
				Connection.Send(request);
				OnCompleted(e);
			}
		}
	}
}
