/*
 * Models the authentication request as a SNAC of family 0x0017, type 0x0002 whose fields all live
 * as tagged entries in the inherited Chain, so every property getter and setter reads or writes
 * one tag rather than a field of its own. The string-and-key constructor fills every tag with
 * fixed client values, while the byte constructors leave parsing to the base class and the
 * properties then read whatever tags the bytes carried.
 */
using System;

namespace Cynovo.NOscar {
    public sealed class AuthenticationRequestSnac : TlvBasedSnac {
        public static ushort SnacFamily = 0x0017;
        public static ushort SnacType = 0x0002;

        /// <summary>
        /// Every value goes through a property setter, so a null screenName or encryptedPass throws
        /// ArgumentNullException here before the remaining tags are written.
        /// </summary>
        public AuthenticationRequestSnac (string screenName, byte[] encryptedPass)
            : base (SnacFamily, SnacType)
            {
			ScreenName = screenName;
			UserAgent = "ICQ Inc. - Product of ICQ (TM).2003b.5.56.1.3916.85";
			EncryptedPass = encryptedPass;

			// These fixed identification values are the same for every instance built by this
			// constructor; callers that need other values must set the properties afterwards.
			ClientID = 0x010A;
			VersionMajor = 5;
			VersionMinor = 56;
			VersionPoint = 1;
			VersionBuild = 3916;
			DistributionCode = 85;

            Language = "en";
            Country = "us";
			}

        public AuthenticationRequestSnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        /// <summary>
        /// Reads nothing itself; the tags parsed by the base constructor back all the properties
        /// below.
        /// </summary>
        public AuthenticationRequestSnac (byte[] data, int index, int count)
            : base (data, index, count)
			{}
		
        public string ScreenName {
            get { return Chain.GetString (0x0001); }
            set {
				if (value == null) throw new ArgumentNullException ("screenName");
				Chain.SetString (0x0001, value);
				}
			}

		/// <summary>Contains the Version (e.g. v3) of OSCAR, which client is used to login (e.g. ICQ 2003).</summary>
        public string UserAgent {
            get { return Chain.GetString (0x0003); }
            set {
				if (value == null) throw new ArgumentNullException ("userAgent");
				Chain.SetString (0x0003, value);
				}
			}

        /// <summary>
        /// Stored under tag 0x0025 exactly as given; this class does no encoding of the password
        /// bytes.
        /// </summary>
        public byte[] EncryptedPass {
            get { return Chain.GetData (0x0025); }
            set {
				if (value == null) throw new ArgumentNullException ("encryptedPass");
				Chain.SetData (0x0025, value);
				}
			}
		
		/// <summary>Identifies the client which is used to login.</summary>
        public ushort ClientID {
            get { return Chain.GetShort (0x0016); }
            set {
				Chain.SetShort (0x0016, value);
				}
			}

		/// <summary>Version number of the client.</summary>
        public ushort VersionMajor {
            get { return Chain.GetShort (0x0017); }
            set {
				Chain.SetShort (0x0017, value);
				}
			}

		/// <summary>Version number of the client.</summary>
        public ushort VersionMinor {
            get { return Chain.GetShort (0x0018); }
            set {
				Chain.SetShort (0x0018, value);
				}
			}

		/// <summary>Version number of the client.</summary>
        public ushort VersionPoint {
            get { return Chain.GetShort (0x0019); }
            set {
				Chain.SetShort (0x0019, value);
				}
			}

		/// <summary>Version number of the client.</summary>
        public ushort VersionBuild {
            get { return Chain.GetShort (0x001A); }
            set {
				Chain.SetShort (0x001A, value);
				}
			}

		/// <summary>Contains the last number used by AOL when distributing the client.</summary>
        public uint DistributionCode {
            // Written with SetInt as a four-byte value, unlike the version fields, which go
            // through SetShort.
            get { return Chain.GetInt (0x0014); }
            set {
				Chain.SetInt (0x0014, value);
				}
			}
		
        public string Language {
            get { return Chain.GetString (0x000F); }
            set {
				if (value == null) throw new ArgumentNullException ("language");
				Chain.SetString (0x000F, value);
				}
			}

		public string Country {
            get { return Chain.GetString (0x000E); }
            set {
				if (value == null) throw new ArgumentNullException ("country");
				Chain.SetString (0x000E, value);
				}
			}
		}
}
