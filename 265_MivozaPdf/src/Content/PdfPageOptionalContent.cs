/*
 * Wraps a content dictionary as page content through the base class and adds no members; only this
 * assembly can create it.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Page optional content.
    /// </summary>
	public class PdfPageOptionalContent : PdfPageContent
	{
		internal
        PdfPageOptionalContent(PdfCosDictionary contentDictionary)
            : base(contentDictionary)
        {
        }
    }
}
