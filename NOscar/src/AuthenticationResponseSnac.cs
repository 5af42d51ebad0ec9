using System;

namespace Cynovo.NOscar {
    /// <summary>
    /// Login reply SNAC (family 0x0017, type 0x0003). All fields are TLVs in the inherited Chain.
    /// </summary>
    public sealed class AuthenticationResponseSnac : TlvBasedSnac {
        public static ushort SnacFamily = 0x0017;
        public static ushort SnacType = 0x0003;

        /// <summary>
        /// Every string and the cookie must be non-null, or a setter throws. A failed-login reply
        /// still needs values such as an empty Server and Cookie.
        /// </summary>
        public AuthenticationResponseSnac (string screenName, string server, byte[] cookie, 
			string eMail, ushort registrationStatus, AuthenticationResponseErrorCode errorCode, string errorUrl)
            : base (SnacFamily, SnacType)
			{
			ScreenName = screenName;
			Server = server;
			Cookie = cookie;
			EMail = eMail;
			RegistrationStatus = registrationStatus;
			ErrorCode = errorCode;
			ErrorUrl = errorUrl;
			}

        public AuthenticationResponseSnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        public AuthenticationResponseSnac (byte[] data, int index, int count)
            : base (data, index, count)
			{}
		
        public string ScreenName {
            get { return Chain.GetString (0x0001); }
            set {
				if (value == null) throw new ArgumentNullException ("screenName");
				Chain.SetString (0x0001, value);
				}
			}

		/// <summary>Contains the address of a computer running BOS (Basic OSCAR Service).</summary>
        public string Server {
            get { return Chain.GetString (0x0005); }
            set {
				if (value == null) throw new ArgumentNullException ("server");
				Chain.SetString (0x0005, value);
				}
			}
		
		/// <summary>Contains a long secret authentication code which must be submitted to BOS.</summary>
        public byte[] Cookie {
            get { return Chain.GetData (0x0006); }
            set {
				if (value == null) throw new ArgumentNullException ("cookie");
				Chain.SetData (0x0006, value);
				}
			}

        public string EMail {
            get { return Chain.GetString (0x0011); }
            set {
				if (value == null) throw new ArgumentNullException ("eMail");
				Chain.SetString (0x0011, value);
				}
			}
		
		/// <summary>Contains the value 0x03, if the screenname is registered at AOL.</summary>
        public ushort RegistrationStatus {
            get { return Chain.GetShort (0x0013); }
            set {
				Chain.SetShort (0x0013, value);
				}
			}

		/// <summary>Contains the reason why the login failed.</summary>
        public AuthenticationResponseErrorCode ErrorCode {
            // The raw 16-bit value is cast without validation, so a code the enum does not define
            // comes back as an unnamed enum value.
            get { return (AuthenticationResponseErrorCode) Chain.GetShort (0x0008); }
            set {
				Chain.SetShort (0x0008, (ushort) value);
				}
			}
		
		/// <summary>Contains an URL to a website where the user can send a new password.</summary>
        public string ErrorUrl {
            get { return Chain.GetString (0x0004); }
            set {
				if (value == null) throw new ArgumentNullException ("errorUrl");
				Chain.SetString (0x0004, value);
				}
			}
		}
}
