/*
 * Decodes byte strings into glyphs through a code-to-text table filled by AddMapping.
 * UncheckTreeNode reads one byte per glyph below 128 and two big-endian bytes from 128 up, marking
 * two-byte glyphs with SortGroup 2. For example, bytes 0x81 0x40 give code 33088. Unmapped codes
 * give empty text.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;

namespace Mivoza.Pdf.NETStandard
{
	internal class TreeNodeSite : NetworkEventArgs
	{
		private Dictionary<int, string> codeTexts;

		internal TreeNodeSite()
		{
			codeTexts = new Dictionary<int, string>();
		}

		internal override void AddMapping(int code, string text)
		{
			codeTexts[code] = text;
		}

		internal override int GetCode(char character)
		{
			return -1;
		}

		internal override char[] GetChars(int code)
		{
			string value = "";
			if (!codeTexts.TryGetValue(code, out value))
			{
				return "".ToCharArray();
			}

			return value.ToCharArray();
		}

		internal override byte[] Encode(string text)
		{
			return null;
		}

		internal override int Encode(string text, byte[] buffer, int offset)
		{
			return 0;
		}

		internal override string Decode(byte[] data, int offset, int count)
		{
			return null;
		}

		internal virtual List<PdfTextGlyph> UncheckTreeNode(byte[] data)
		{
			List<PdfTextGlyph> list = new List<PdfTextGlyph>();
			for (int i = 0; i < data.Length; i++)
			{
				PdfTextGlyph pdfTextGlyph = new PdfTextGlyph();
				// A lead byte of 128 or more that is the last byte has no partner, so it is read
				// as a one-byte code.
				if (data[i] < 128 || i + 1 >= data.Length)
				{
					pdfTextGlyph.DisconnectOutline = data[i];
					pdfTextGlyph.Text = new string(GetChars(data[i]));
				}
				else
				{
					pdfTextGlyph.DisconnectOutline = data[i] * 256 + data[i + 1];
					pdfTextGlyph.SortGroup = 2;
					pdfTextGlyph.Text = new string(GetChars(pdfTextGlyph.DisconnectOutline));
					// Skips the second byte already consumed by this glyph.
					i++;
				}

				list.Add(pdfTextGlyph);
			}

			return list;
		}
	}
}
