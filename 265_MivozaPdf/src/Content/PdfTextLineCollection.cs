using Mivoza.Pdf.Content;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents collection of text lines in text.
	/// </summary>
	public sealed class PdfTextLineCollection : ReadOnlyCollection<PdfTextLine>
	{
		/// <summary>
		/// Wraps the given list without copying it.
		/// </summary>
		internal PdfTextLineCollection(IList<PdfTextLine> textLines)
			: base(textLines)
		{
		}
	}
}
