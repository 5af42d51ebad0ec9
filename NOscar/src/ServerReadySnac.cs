/*
 * Carries a list of SNAC families after the header of a family 0x0001, type 0x0003 SNAC, each as a
 * two-byte network-order number, parsed and written in the same order.
 */
using System;
using System.IO;

namespace Cynovo.NOscar {
    public sealed class ServerReadySnac : Snac {
        public static ushort SnacFamily = 0x0001;
        public static ushort SnacType = 0x0003;

        private ushort[] families;

        public ServerReadySnac (ushort[] families)
            : base (SnacFamily, SnacType)
            { Families = families; }

        public ServerReadySnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        public ServerReadySnac (byte[] data, int index, int count)
            : base (data, index, count)
            {
            int i = index + base.GetByteLength ();

            // All bytes left after the header are taken as families, two per entry; six remaining
            // bytes give three families, and an odd last byte is dropped.
            families = new ushort [(count + index - i) / 2];
            for (int n = 0; n < families.Length; n++)
                {
                families [n] = NetworkBitConverter.ToUInt16 (data, i);
                i += 2;
                }
            }

        /// <summary>
        /// Two bytes per family on top of the header.
        /// </summary>
        public override int GetByteLength ()
            { return base.GetByteLength () + families.Length * 2; }

        public override void WriteBytes (Stream stream)
            {
            base.WriteBytes (stream);

			foreach (ushort v in families)
                stream.Write (NetworkBitConverter.GetBytes (v), 0, 2);
            }

        public ushort[] Families {
            get { return families; }
            set { if (value == null) throw new ArgumentNullException ("families"); families = value; }
            }
		}
}
