using System.IO;
using System.Security.Cryptography;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a sequence for authenticating with the oscar authorization server.
	/// </summary>
	public sealed class AuthenticationSequence : SnacSequence
	{
		string screenName;
		string password;
		
		/// <summary>
		/// Creates a new instance of the <see cref="AuthenticationSequence"/> class.
		/// </summary>
		/// <param name="connection"></param>
		public AuthenticationSequence(ISnacConnection connection) : base(connection) {}
		
		/// <summary>
		/// Starts this sequence.
		/// </summary>
		/// <param name="screenName"></param>
		/// <param name="password"></param>
		public void Start(string screenName, string password)
		{
			this.screenName = screenName;
			this.password   = password;
			SendSnac(new KeyRequestSnac(screenName), new SnacEventHandler(Step1));
		}
		
		/// <summary>
		/// Handles the reply to the key request. An authentication response here means the server
		/// answered without a key exchange, so the sequence completes at once.
		/// </summary>
		void Step1(object sender, SnacEventArgs e)
		{
			if (e.Snac is AuthenticationResponseSnac) {
				OnCompleted(e);
				return;
			}
			
			KeyResponseSnac kr = e.Snac as KeyResponseSnac;
			if (kr == null) {
				UnknownResponse(e);
				return;
			}

			byte[] passwordHash;
			
			// The hash input is the server key, then the password bytes, then a fixed suffix
			// string, in that order. Reordering them changes the digest sent in the request.
			MemoryStream combined = new MemoryStream();
			try {
				combined.Write(kr.Key, 0, kr.Key.Length);
				byte[] pw = Tlv.Encoding.GetBytes(password);
				combined.Write(pw, 0, pw.Length);
				byte[] magic = Tlv.Encoding.GetBytes("AOL Instant Messenger (SM)");
				combined.Write(magic, 0, magic.Length);
				// Rewinds so ComputeHash reads from the start instead of from the end of what was
				// just written.
				combined.Position = 0;
				
				using (MD5CryptoServiceProvider cr = new MD5CryptoServiceProvider()) {
					passwordHash = cr.ComputeHash(combined);
				}
			} finally {
				if (combined != null)
					combined.Dispose();
			}
			
			// send authorization request SNAC
			AuthenticationRequestSnac arSnac = new AuthenticationRequestSnac(screenName, passwordHash);
			SendSnac(arSnac, new SnacEventHandler(Step2));
		}
		
		/// <summary>
		/// Only an authentication response completes the sequence; any other reply ends it with an
		/// error.
		/// </summary>
		void Step2(object sender, SnacEventArgs e)
		{
			if (e.Snac is AuthenticationResponseSnac) {
				OnCompleted(e);
			} else {
				UnknownResponse(e);
			}
		}
		
		void UnknownResponse(SnacEventArgs e)
		{
			// if we got some unknown response, we exit with an error;
			OnError(e);
		}
	}
}
