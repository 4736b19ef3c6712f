/*
 * Read-only view of a fragment's glyphs that this assembly can still edit: InsertGlyph and
 * RemoveGlyphAt change the wrapped list directly through Items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Collection of text glyphs in text fragment.
	/// </summary>
	public sealed partial class PdfTextGlyphCollection : ReadOnlyCollection<PdfTextGlyph>
	{
		internal PdfTextGlyphCollection(IList<PdfTextGlyph> textGlyphs)
			: base(textGlyphs)
		{
		}


		internal void InsertGlyph(int index, PdfTextGlyph textGlyph)
		{
			this.Items.Insert(index, textGlyph);
		}

		internal void RemoveGlyphAt(int index)
		{
			this.Items.RemoveAt(index);
		}
	}
}
