/*
 * Ordered list of formatted blocks; the internal constructor lets only this assembly create one.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <exclude/>
	public class PdfFormattedBlockCollection : Collection<PdfFormattedBlock>
	{
		internal PdfFormattedBlockCollection()
			: base()
		{
		}
	}
}
