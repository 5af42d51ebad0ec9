/*
 * Carries a list of family and version pairs after the SNAC header (family 0x0001, type 0x0017),
 * parsed from the remaining bytes and written back in the same order.
 */
using System;
using System.IO;

namespace Cynovo.NOscar {
    public sealed class ClientVersionsSnac : Snac {
        public static ushort SnacFamily = 0x0001;
        public static ushort SnacType = 0x0017;

        private FamilyVersion[] versions;

        public ClientVersionsSnac (FamilyVersion[] versions)
            : base (SnacFamily, SnacType)
            { Versions = versions; }

        public ClientVersionsSnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        public ClientVersionsSnac (byte[] data, int index, int count)
            : base (data, index, count)
            {
            int i = index + base.GetByteLength ();

            // Each pair takes four bytes, so the remainder is divided by four and a trailing
            // partial pair is ignored; for 10 bytes after the header, 10 / 4 gives 2 entries.
            versions = new FamilyVersion [(count + index - i) / 4];
            for (int n = 0; n < versions.Length; n++)
                {
                versions [n] = new FamilyVersion (data, i, count + index - i);
                i += versions [n].GetByteLength ();
                }
            }

        /// <summary>
        /// Assumes every entry is FamilyVersion.FixedSize, four bytes.
        /// </summary>
        public override int GetByteLength ()
            { return base.GetByteLength () + versions.Length * 4; }

        public override void WriteBytes (Stream stream)
            {
            base.WriteBytes (stream);
            
			foreach (FamilyVersion v in versions)
				v.WriteBytes (stream);
            }

        public FamilyVersion[] Versions {
            get { return versions; }
            set { if (value == null) throw new ArgumentNullException ("versions"); versions = value; }
            }
		}
}
