using System.Collections.Generic;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class WindowTree : TreeNodeSite
    {
		private int[] activeSyncObject;

		private static Dictionary<int, int> previousValues;
		/// <summary>
		/// Decodes single-byte and two-byte codes into glyphs. Bytes below 128 map straight to
		/// their character, lead bytes in the ranges 129-132, 135-159 and 224-234 take the next
		/// byte too, and 161-223 index activeSyncObject. Any other byte, and a lead byte with no
		/// byte after it, yields no glyph and is dropped.
		/// </summary>
		internal override List<PdfTextGlyph> UncheckTreeNode(byte[] data)
		{
			List<PdfTextGlyph> pdfTextGlyphs = new List<PdfTextGlyph>();
			for (int i = 0; i < data.Length; i++)
			{
				PdfTextGlyph pdfTextGlyph = null;
				if (data[i] < 128)
				{
					pdfTextGlyph = new PdfTextGlyph()
					{
						DisconnectOutline = data[i],
						Text = ((char)data[i]).ToString()
					};
				}
				else if ((data[i] >= 129 && data[i] <= 132 || data[i] >= 135 && data[i] <= 159 || data[i] >= 224 && data[i] <= 234) && i + 1 < data.Length)
				{
					pdfTextGlyph = new PdfTextGlyph()
					{
						DisconnectOutline = data[i] * 256 + data[i + 1],
						SortGroup = 2
					};
					pdfTextGlyph.Text = ((char)WindowTree.previousValues[pdfTextGlyph.DisconnectOutline]).ToString();
					// Skips the trail byte so it is not read again as a lead byte.
					i++;
				}
				else if (data[i] >= 161 && data[i] <= 223)
				{
					pdfTextGlyph = new PdfTextGlyph()
					{
						DisconnectOutline = data[i],
						Text = ((char)this.activeSyncObject[data[i] - 161]).ToString()
					};
				}
				if (pdfTextGlyph != null)
				{
					pdfTextGlyphs.Add(pdfTextGlyph);
				}
			}
			return pdfTextGlyphs;
		}
	}
}
