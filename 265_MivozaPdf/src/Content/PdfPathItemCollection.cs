using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents collection of path items.
	/// </summary>
	public class PdfPathItemCollection : ReadOnlyCollection<PdfPathItem>
	{
		/// <summary>
		/// Wraps the given list without copying it.
		/// </summary>
		internal PdfPathItemCollection(IList<PdfPathItem> pathList)
			: base(pathList)
		{
		}
	}
}
