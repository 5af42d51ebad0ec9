/*
 * Builds or parses a key request (family 0x0017, type 0x0006) whose screen name and two opaque
 * byte fields are tagged entries in the inherited Chain.
 */
using System;

namespace Cynovo.NOscar {
    public sealed class KeyRequestSnac : TlvBasedSnac {
        public static ushort SnacFamily = 0x0017;
        public static ushort SnacType = 0x0006;

        public KeyRequestSnac (string screenName)
            : base (SnacFamily, SnacType)
            { 
			ScreenName = screenName; 
			
			// Both tags are set with zero-length data rather than left unset.
			Unknown1 = new byte[0];
			Unknown2 = new byte[0];
			}

        public KeyRequestSnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        /// <summary>
        /// Parsing is left to the base class; the properties read the resulting tags.
        /// </summary>
        public KeyRequestSnac (byte[] data, int index, int count)
            : base (data, index, count)
			{}

        public string ScreenName {
            get { return Chain.GetString (0x0001); }
            set {
				if (value == null) throw new ArgumentNullException ("screenName");
				Chain.SetString (0x0001, value);
				}
			}
		/// <summary>Unknown</summary>
        public byte[] Unknown1 {
            get { return Chain.GetData (0x004B); }
			set {
				if (value == null) throw new ArgumentNullException ("unknown1");
				Chain.SetData (0x004B, value);
				}
            }
		/// <summary>Unknown</summary>
        public byte[] Unknown2 {
            get { return Chain.GetData (0x005A); }
			set {
				if (value == null) throw new ArgumentNullException ("unknown2");
				Chain.SetData (0x005A, value);
				}
            }
		}
}
