/*
 * Represents a family 0x0001, type 0x0006 SNAC that adds no fields to what the base class reads
 * and writes.
 */
namespace Cynovo.NOscar {
    public sealed class RateInfoRequestSnac : Snac {
        public static ushort SnacFamily = 0x0001;
        public static ushort SnacType = 0x0006;

        public RateInfoRequestSnac ()
            : base (SnacFamily, SnacType)
			{ }

        public RateInfoRequestSnac (byte[] data)
            : this (data, 0, data.Length)
			{}

        public RateInfoRequestSnac (byte[] data, int index, int count)
            : base (data, index, count)
			{}
		}
}
