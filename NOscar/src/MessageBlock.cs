using System;
using System.IO;
using System.Text;
using System.Collections;

namespace Cynovo.NOscar
{
	/// <summary>
	/// A message block is formatted for the ICBM client-client message.
	/// It is comprised of several message fragments.
	/// An ICBM message contains a message block with several message fragments:
	/// <list>
	/// <item><b>0x0101</b> Message Fragment:
	///   Describes the following message fragments:
	///   What type of media, what character set, and the language of the media (Client dependent).
	/// </item>
	/// <item><b>0x0501</b> Message Fragment:
	///   Contains a simple 0x0001 subfragment.
	///   Also contains a low and high word DWORD color code.
	///   Also contains a background color as a low and high word.
	///   If this is last (after the 0x0101 fragment) it is for the primary
	///   text message. Otherwise this can be ignored.
	/// </item>
	/// <item><b>0x0206</b> Message Fragment:
	///   This contains the primary text for the message. This is generally what is used
	///   for display to the end user. After the 0x0206 header 4 bytes exist. The first
	///   is character set, second is charset subset, third and fourth are the length
	///   left in the fragment. After this point the text for display begins.
	/// </item>
	/// <item><b>0x0304</b> Message Fragment:
	///   This is a bit of media type text (generally). It can safely be ignored.
	/// </item>
	/// </list>
	/// </summary>
	public sealed class MessageBlock : IByteConvertible
	{
		ArrayList fragments = new ArrayList();
		
		/// <summary>
		/// Create a new message block containing the specified text.
		/// </summary>
		/// <param name="text">Which text to add to the MessageBlock.</param>
		public MessageBlock(string text)
		{
			// The identifier 0x05 fragment is added before the text, so the text fragment stays
			// last.
			fragments.Add(new MessageFragment(0x05, new byte[] { 1 }));
			AddText(text);
		}
		
		/// <summary>
		/// Unpacks a message block from the network.
		/// </summary>
		/// <param name="data">The byte array containing the message block.</param>
		public MessageBlock(byte[] data) : this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Unpacks a message block from the network.
		/// </summary>
		/// <param name="data">The byte array containing the message block.</param>
		/// <param name="offset">The index in the array where the message block begins.</param>
		/// <param name="length">How many bytes to read from the array.</param>
		public MessageBlock(byte[] data, int offset, int length)
		{
			int pos = offset;
			int end = offset + length;
			// Each fragment reports its own size, and the position advances by that amount until
			// offset + length is reached.
			while (pos < end) {
				MessageFragment f = new MessageFragment(data, pos, end - pos);
				pos += f.GetByteLength();
				fragments.Add(f);
			}
		}

		/// <summary>
		/// Changes the message contained in this message block.
		/// This replaces any plain text in the message block with the
		/// text specified.
		/// </summary>
		public void SetText(string text)
		{
			for (int i = 0; i < fragments.Count; ++i) {
				MessageFragment f = (MessageFragment)fragments[i];
				if (f.Identifier == 0x01 && f.Version == 0x01) {
					// Step i back so the fragment that shifts into slot i is still checked. Every
					// matching text fragment is removed, not just the first.
					fragments.RemoveAt(i--);
				}
			}
			AddText(text);
		}
		
		private void AddText(string text)
		{
			// The 4-byte header is left as zeros. GetText reads charset 0 as Encoding.Default,
			// which matches the encoding used here. For example, "hi" becomes 00 00 00 00 'h' 'i',
			// which is 6 bytes.
			byte[] textBytes = Encoding.Default.GetBytes(text);
			byte[] fragment = new byte[4+textBytes.Length];
			textBytes.CopyTo(fragment, 4);
			fragments.Add(new MessageFragment(0x01, fragment));
		}
		
		/// <summary>
		/// Gets the text of this message block formatted for display to the user.
		/// </summary>
		/// <returns>The message text.</returns>
		public string GetText()
		{
			StringBuilder text = new StringBuilder();
			foreach (MessageFragment mf in fragments) {
				if (mf.Identifier == 0x01 && mf.Version == 0x01) {
					byte[] dat = mf.Data;
					// Values shorter than the 4-byte header carry no text and are skipped. The
					// text of all remaining fragments is joined in stored order.
					if (dat == null || dat.Length < 4) continue;
					Encoding encoding;
					// The first two bytes select the charset. Charset 1, or any unknown value,
					// falls back to ISO 8859-1. Bytes 2 and 3 are skipped along with the header.
					switch (NetworkBitConverter.ToUInt16(dat, 0)) {
						case 0: encoding = Encoding.Default; break;
						case 2: encoding = Encoding.BigEndianUnicode; break;
						case 1:
						default: encoding = Tlv.Encoding; break;
					}
					text.Append(encoding.GetString(dat, 4, dat.Length-4));
				}
			}
			return text.ToString();
		}
		
		/// <summary>
		/// Returns the amount of bytes needed to write the complete block.
		/// </summary>
		public int GetByteLength()
		{
			int length = 0;
			foreach (MessageFragment mf in fragments) {
				length += mf.GetByteLength();
			}
			return length;
		}
		
		/// <summary>
		/// Writes the message block to the specified stream.
		/// </summary>
		public void WriteBytes(Stream stream)
		{
			foreach (MessageFragment mf in fragments) {
				mf.WriteBytes(stream);
			}
		}
		
		/// <summary>
		/// Returns a byte array containing the MessageBlock.
		/// </summary>
		public byte[] ToByteArray()
		{
			// The MemoryStream wraps a fixed array and cannot grow. GetByteLength must therefore
			// equal exactly what WriteBytes writes.
			byte[] b = new byte[GetByteLength()];
			using (MemoryStream w = new MemoryStream(b, true)) {
				WriteBytes(w);
			}
			return b;
		}
	}
}
