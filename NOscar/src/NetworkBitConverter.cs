/*
 * Converts integers to and from big-endian (network) byte order using BitConverter, reversing
 * bytes only when the host is little-endian. GetBytes returns a new array, PutBytes writes into a
 * caller's buffer at an offset, and the ToX methods read from an array; all three paths test the
 * same cached endianness flag, so on a big-endian host bytes pass through unchanged.
 */
using System;

namespace Cynovo.NOscar {
	public sealed class NetworkBitConverter {
		/// <summary>
		/// All members are static, so the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private NetworkBitConverter () {}
		
		/// <summary>
		/// True on little-endian hosts, the case in which byte order must be swapped; evaluated
		/// once when the type initializes.
		/// </summary>
		static readonly bool active = BitConverter.IsLittleEndian;

		/// <summary>
		/// Reverses the array in place and returns that same array, so it must only be given fresh
		/// arrays such as those from BitConverter.GetBytes.
		/// </summary>
		static byte[] ToNetworkByteOrder (byte[] data) {
			if (!active) return data;

			int e = data.Length / 2;
			int m = data.Length;
			// Swaps ends toward the middle: the ushort 0x0017 gives {0x17, 0x00} on a
			// little-endian host, which becomes {0x00, 0x17}.
			for (int i = 0; i < e; i++) {
				byte v = data [i];
				data [i] = data [--m];
				data [m] = v;
			}
			return data;
		}

        public static byte[] GetBytes (short number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }

        public static byte[] GetBytes (int number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }

        public static byte[] GetBytes (long number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static byte[] GetBytes (ushort number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static byte[] GetBytes (uint number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static byte[] GetBytes (ulong number)
            { return ToNetworkByteOrder (BitConverter.GetBytes (number)); }


        /// <summary>
        /// Shared by all public PutBytes overloads, which pass host-order bytes of length 2, 4 or
        /// 8.
        /// </summary>
        static void PutBytes (byte[] buffer, int offset, byte[] host)
        {
			if (buffer == null)
				throw new ArgumentNullException ("buffer");
			if (offset < 0)
				throw new ArgumentOutOfRangeException ("offset", offset, "Negative offset not allowed.");
			// The check covers the whole value, so writing an int at offset 6 of an 8-byte buffer
			// throws instead of writing past the end.
			if (offset + host.Length > buffer.Length)
				throw new ArgumentOutOfRangeException ("offset", offset, "Start index is greater than array length minus " + host.Length + ".");

			if (active) {
				int e = offset + host.Length;
				for (int i = 0; i < host.Length; i++) {
					// Fills the target range from its end backwards, doing the reversal and the
					// copy in one pass.
					buffer [--e] = host [i];
				}
			} else {
				host.CopyTo (buffer, offset);
			}
		}

        public static void PutBytes (byte[] buffer, int offset, short number)
            { PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        public static void PutBytes (byte[] buffer, int offset, int number)
            { PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        public static void PutBytes (byte[] buffer, int offset, long number)
            { PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static void PutBytes (byte[] buffer, int offset, ushort number)
            { PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static void PutBytes (byte[] buffer, int offset, uint number)
            { PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        [CLSCompliant (false)]
        public static void PutBytes (byte[] buffer, int offset, ulong number)
			{ PutBytes (buffer, offset, BitConverter.GetBytes (number)); }

        /// <summary>
        /// Always reverses, so it is only called when the host is little-endian; it copies into a
        /// new array and leaves the source untouched.
        /// </summary>
        private static byte[] FromNetworkByteOrder (byte[] value, int startIndex, int count)
        {
			if (value == null)
				throw new ArgumentNullException ("value");
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException ("startIndex", startIndex, "Negative start index not allowed.");
			if (startIndex + count > value.Length)
				throw new ArgumentOutOfRangeException ("startIndex", startIndex, "Start index is greater than array length minus " + count + ".");

			byte[] result = new byte[count];
			int e = startIndex + count;
			for (int i = 0; i < result.Length; i++) {
				result[i] = value[--e];
			}
            return result;
        }


        public static short ToInt16 (byte[] value, int startIndex)
            { return active ? BitConverter.ToInt16 (FromNetworkByteOrder (value, startIndex, 2), 0) : BitConverter.ToInt16 (value, startIndex); }

        public static int ToInt32 (byte[] value, int startIndex)
        	{ return active ? BitConverter.ToInt32 (FromNetworkByteOrder (value, startIndex, 4), 0) : BitConverter.ToInt32 (value, startIndex); }

        public static long ToInt64 (byte[] value, int startIndex)
        	{ return active ? BitConverter.ToInt64 (FromNetworkByteOrder (value, startIndex, 8), 0) : BitConverter.ToInt64 (value, startIndex); }

        /// <summary>
        /// For {0x00, 0x17} at startIndex 0 on a little-endian host, the reversed copy {0x17, 0x00}
        /// is read back as 23.
        /// </summary>
        [CLSCompliant (false)]
        public static ushort ToUInt16 (byte[] value, int startIndex)
        	{ return active ? BitConverter.ToUInt16 (FromNetworkByteOrder (value, startIndex, 2), 0) : BitConverter.ToUInt16 (value, startIndex); }

        [CLSCompliant (false)]
        public static uint ToUInt32 (byte[] value, int startIndex)
        	{ return active ? BitConverter.ToUInt32 (FromNetworkByteOrder (value, startIndex, 4), 0) : BitConverter.ToUInt32 (value, startIndex); }

        [CLSCompliant (false)]
        public static ulong ToUInt64 (byte[] value, int startIndex)
        	{ return active ? BitConverter.ToUInt64 (FromNetworkByteOrder (value, startIndex, 8), 0) : BitConverter.ToUInt64 (value, startIndex); }
	}
}
