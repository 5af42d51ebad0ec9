using System.IO;

namespace Cynovo.NOscar {
	/// <summary>
	/// Reads and writes the strings of the ICQ (Mirabilis) meta data: a little-endian length
	/// that counts a closing zero byte, the text and the zero.
	/// </summary>
	public sealed class MirabilisTlv {
		private MirabilisTlv () {}

		public static string ReadString (byte[] data, ref int offset)
			{
			int length = LEBitConverter.ToUInt16 (data, offset);
			offset += 2;
			// The length counts the closing zero, so one byte less is decoded as text; a length of
			// 0 gives an empty string and moves past no text.
			string text = Tlv.Encoding.GetString (data, offset, length > 0 ? length - 1 : 0);
			offset += length;
			return text;
			}

		public static void EncodeString (Stream stream, string text)
			{
			byte[] bytes = Tlv.Encoding.GetBytes (text);
			// The extra 1 counts the zero byte written after the text.
			stream.Write (LEBitConverter.GetBytes ((ushort) (bytes.Length + 1)), 0, 2);
			stream.Write (bytes, 0, bytes.Length);
			stream.WriteByte (0);
			}
		}
}
