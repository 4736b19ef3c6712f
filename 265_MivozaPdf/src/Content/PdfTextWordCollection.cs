using Mivoza.Pdf.Content;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents collection of text words.
	/// </summary>
	public sealed class PdfTextWordCollection : ReadOnlyCollection<PdfTextWord>
	{
		/// <summary>
		/// Wraps the given list without copying it.
		/// </summary>
		internal PdfTextWordCollection(IList<PdfTextWord> textWords)
			: base(textWords)
		{
		}
	}
}
