using Mivoza.Pdf.Content;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a collection of PdfTextSearchResult objects in a PDF content stream.
	/// </summary>
	public sealed class PdfTextSearchResultCollection : ReadOnlyCollection<PdfTextSearchResult>
	{
		/// <summary>
		/// Wraps the given list without copying it.
		/// </summary>
		internal PdfTextSearchResultCollection(IList<PdfTextSearchResult> searchResults)
			: base(searchResults)
		{
		}
	}
}
