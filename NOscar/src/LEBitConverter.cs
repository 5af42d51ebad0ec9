/*
 * Converts between integers and little-endian byte sequences whatever the host byte order. The
 * static flag active is true only on big-endian hosts, and then every conversion reverses the
 * bytes. On little-endian hosts, BitConverter's order is already correct and values pass through
 * unchanged. GetBytes returns new arrays, PutBytes writes into a caller's buffer at an offset
 * after bounds checks, and the To methods read from an offset.
 */
using System;

namespace Cynovo.NOscar
{

public sealed class LEBitConverter
{
	private LEBitConverter() {}

	/// <summary>
	/// True only on big-endian hosts, where bytes must be reversed.
	/// </summary>
	private static readonly bool active = !BitConverter.IsLittleEndian;
	
	
	/// <summary>
	/// Reverses the array in place by swapping mirrored pairs, so {1,2,3,4} becomes {4,3,2,1}; with
	/// an odd length, the middle byte stays put.
	/// </summary>
	private static byte[] ToLE(byte[] data)
	{
		if (!active)
			return data;
		
		int count = data.Length / 2;
		int other = data.Length;
		for (int i = 0; i < count; i++) {
			byte b = data[i];
			data[i] = data[--other];
			data[other] = b;
		}
		return data;
	}
	
	public static byte[] GetBytes(short number) { return ToLE(BitConverter.GetBytes(number)); }
	public static byte[] GetBytes(int number)   { return ToLE(BitConverter.GetBytes(number));   }
	public static byte[] GetBytes(long number)  { return ToLE(BitConverter.GetBytes(number));   }
	
	[CLSCompliant(false)]
	public static byte[] GetBytes(ushort number) { return ToLE(BitConverter.GetBytes(number)); }
	
	[CLSCompliant(false)]
	public static byte[] GetBytes(uint number)   { return ToLE(BitConverter.GetBytes(number));   }
	
	[CLSCompliant(false)]
	public static byte[] GetBytes(ulong number)  { return ToLE(BitConverter.GetBytes(number));   }
	
	
	/// <summary>
	/// host is the value in host order. Throws on a null buffer, a negative offset, or a write past
	/// the end. On big-endian hosts it writes host backwards from the last position, so int 1,
	/// which is {0,0,0,1} there, lands as {1,0,0,0}.
	/// </summary>
	private static void PutBytes(byte[] buffer, int offset, byte[] host)
	{
		if (buffer == null)
			throw new ArgumentNullException("buffer");
		if (offset < 0)
			throw new ArgumentOutOfRangeException("offset", offset, "Negative offset not allowed.");
		if (offset + host.Length > buffer.Length)
			throw new ArgumentOutOfRangeException("offset", offset, "Start index is greater than array length minus " + host.Length + ".");
		
		if (active) {
			int o = offset + host.Length;
			for (int i = 0; i < host.Length; i++)
				buffer[--o] = host[i];
		} else {
			host.CopyTo(buffer, offset);
		}
	}
	
	/// <summary>
	/// The width comes from the parameter type, so a ushort writes 2 bytes and a long writes 8; an
	/// unadorned int literal writes 4.
	/// </summary>
	public static void PutBytes(byte[] buffer, int offset, short number) { PutBytes(buffer, offset, BitConverter.GetBytes(number)); }
	public static void PutBytes(byte[] buffer, int offset, int number)   { PutBytes(buffer, offset, BitConverter.GetBytes(number));   }
	public static void PutBytes(byte[] buffer, int offset, long number)  { PutBytes(buffer, offset, BitConverter.GetBytes(number));   }
	
	[CLSCompliant(false)]
	public static void PutBytes(byte[] buffer, int offset, ushort number) { PutBytes(buffer, offset, BitConverter.GetBytes(number)); }
	
	[CLSCompliant(false)]
	public static void PutBytes(byte[] buffer, int offset, uint number)   { PutBytes(buffer, offset, BitConverter.GetBytes(number));   }
	[CLSCompliant(false)]
	public static void PutBytes(byte[] buffer, int offset, ulong number)  { PutBytes(buffer, offset, BitConverter.GetBytes(number));   }
	
	
	/// <summary>
	/// Copies count bytes from startIndex into a new array in reverse order, giving the big-endian
	/// host layout. Every caller uses it only when active is true.
	/// </summary>
	private static byte[] FromLE(byte[] value, int startIndex, int count)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		if (startIndex < 0)
			throw new ArgumentOutOfRangeException("startIndex", startIndex, "Negative start index not allowed.");
		if (startIndex + count > value.Length)
			throw new ArgumentOutOfRangeException("startIndex", startIndex, "Start index is greater than array length minus " + count + ".");
		
		byte[] h = new byte[count];
		int o = startIndex + count;
		for (int d = 0; d < h.Length; d++)
			h[d] = value[--o];
		return h;
	}
	
	/// <summary>
	/// On little-endian hosts BitConverter reads the bytes directly with its own bounds checks; on
	/// big-endian hosts FromLE checks bounds first.
	/// </summary>
	public static short ToInt16(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToInt16(FromLE(value, startIndex, 2), 0);
		else
			return BitConverter.ToInt16(value, startIndex);
	}
	
	public static int ToInt32(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToInt32(FromLE(value, startIndex, 4), 0);
		else
			return BitConverter.ToInt32(value, startIndex);
	}
	
	public static long ToInt64(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToInt64(FromLE(value, startIndex, 8), 0);
		else
			return BitConverter.ToInt64(value, startIndex);
	}
	
	
	/// <summary>
	/// Bytes {0x34, 0x12} read as 0x1234 on either kind of host.
	/// </summary>
	[CLSCompliant(false)]
	public static ushort ToUInt16(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToUInt16(FromLE(value, startIndex, 2), 0);
		else
			return BitConverter.ToUInt16(value, startIndex);
	}
	
	[CLSCompliant(false)]
	public static uint ToUInt32(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToUInt32(FromLE(value, startIndex, 4), 0);
		else
			return BitConverter.ToUInt32(value, startIndex);
	}
	
	[CLSCompliant(false)]
	public static ulong ToUInt64(byte[] value, int startIndex)
	{
		if (active)
			return BitConverter.ToUInt64(FromLE(value, startIndex, 8), 0);
		else
			return BitConverter.ToUInt64(value, startIndex);
	}
}
}
