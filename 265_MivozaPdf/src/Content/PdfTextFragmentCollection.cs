/*
 * Exposes a list of text fragments as a read-only collection; the internal constructor means only
 * this assembly creates one.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Collection of content text fragments.
	/// </summary>
	public sealed partial class PdfTextFragmentCollection : ReadOnlyCollection<PdfTextFragment>
	{
		internal PdfTextFragmentCollection(IList<PdfTextFragment> textFragments)
			: base(textFragments)
		{
		}
	}
}
