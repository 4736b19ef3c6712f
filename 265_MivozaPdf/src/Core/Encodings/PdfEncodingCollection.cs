/*
 * A Collection of PdfEncoding items whose only constructor is internal to this assembly.
 */
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Core.Encodings
{
	public class PdfEncodingCollection : Collection<PdfEncoding>
	{
		internal PdfEncodingCollection()
		{
		}
	}
}
