/*
 * A singleton two-byte text encoding that writes each UTF-16 code unit big-endian, so 'A' (0x0041)
 * becomes bytes 00 41. GetChars turns a code back into one char by a plain cast. Reverse character
 * lookup and byte decoding return -1 and null.
 */
namespace Mivoza.Pdf.NETStandard
{
	internal class OutlineLayout : NetworkEventArgs
	{
		private static OutlineLayout instance = new OutlineLayout();

		internal static OutlineLayout Instance => instance;

		internal override int GetCode(char character)
		{
			return -1;
		}

		internal override char[] GetChars(int code)
		{
			return new char[1]
			{
				(char)code
			};
		}

		internal override byte[] Encode(string text)
		{
			byte[] array = null;
			if (text != null)
			{
				// Two bytes per char; null text gives a null array instead of an empty one.
				array = new byte[text.Length * 2];
				Encode(text, array, 0);
			}

			return array;
		}

		internal override int Encode(string text, byte[] buffer, int offset)
		{
			int result = 0;
			if (text != null)
			{
				for (int i = 0; i < text.Length; i++)
				{
					int num = text[i];
					buffer[offset + 2 * i] = (byte)((uint)(num >> 8) & 0xFFu);
					buffer[offset + 2 * i + 1] = (byte)((uint)num & 0xFFu);
				}

				result = text.Length * 2;
			}

			return result;
		}

		internal override string Decode(byte[] data, int offset, int count)
		{
			return null;
		}
	}
}
