/*
 * Holds a key sent after the SNAC header as a two-byte network-order length followed by that many
 * bytes; the parsing constructor, GetByteLength and WriteBytes all follow this layout.
 */
using System;
using System.IO;

namespace Cynovo.NOscar {
    public sealed class KeyResponseSnac : Snac {
        public static ushort SnacFamily = 0x0017;
        public static ushort SnacType = 0x0007;
        
        private byte[] key;

        public KeyResponseSnac (byte[] key)
            : base (SnacFamily, SnacType)
            { Key = key; }

        public KeyResponseSnac (byte[] data, int index, int count)
            : base (data, index, count)
            {
            int i = index + base.GetByteLength ();
            // Only the prefix sets how many bytes are copied: 00 03 AA BB CC yields the three-byte
            // key AA BB CC.
            key = new byte [NetworkBitConverter.ToUInt16 (data, i)]; i += 2;

            for (int n = 0; n < key.Length; n++)
                key [n] = data [i++];
            }

        public override int GetByteLength ()
            { return base.GetByteLength () + 2 + key.Length; }

        public override void WriteBytes (Stream stream)
            {
            base.WriteBytes (stream);

            // The length is written as a ushort, so the key must not exceed 65535 bytes.
            stream.Write (NetworkBitConverter.GetBytes ((ushort) key.Length), 0, 2);
            foreach (byte b in key)
				stream.WriteByte (b);
            }

        public byte[] Key {
            get { return key; }
            set { if (value == null) throw new ArgumentNullException ("key"); key = value; }
            }
		}
}
