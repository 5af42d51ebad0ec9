/*
 * Carries one two-byte message-of-the-day type after the header of a family 0x0001, type 0x0013
 * SNAC.
 */
using System.IO;

namespace Cynovo.NOscar {
    public sealed class MessageOfTheDaySnac : Snac {
        public static ushort SnacFamily = 0x0001;
        public static ushort SnacType = 0x0013;
		
		private ushort motdType;

		public MessageOfTheDaySnac (ushort motdType)
            : base (SnacFamily, SnacType)
            { MotdType = motdType; }

        public MessageOfTheDaySnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        public MessageOfTheDaySnac (byte[] data, int index, int count)
            : base (data, index, count)
            {
			int i = index + base.GetByteLength ();
			// Read at the first byte past the base header, in network order; bytes beyond these
			// two are not parsed.
			motdType = NetworkBitConverter.ToUInt16 (data, i); i += 2;
			}

        /// <summary>
        /// Header length plus the two bytes of motdType, matching what WriteBytes emits.
        /// </summary>
        public override int GetByteLength ()
            { return base.GetByteLength () + 2; }

        public override void WriteBytes (Stream stream)
            {
            base.WriteBytes (stream);
            stream.Write (NetworkBitConverter.GetBytes (motdType), 0, 2);
            }

        public ushort MotdType {
            get { return motdType; }
            set { motdType = value; }
            }
		}
}
