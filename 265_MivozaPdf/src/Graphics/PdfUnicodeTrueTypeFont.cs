/*
 * Unicode variant of the TrueType font. Every public constructor delegates to the base with the
 * flag set to true and no ViewLoader, and the overloads without an index pass 0. The cast on null
 * fixes which base overload is called. Copies keep the source's settings, with an optional new
 * Size.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	public partial class PdfUnicodeTrueTypeFont:PdfTrueTypeFont
	{
		/// <summary>
		/// For dictionaries loaded from a document; initFontMetrics is forwarded unchanged.
		/// </summary>
		internal PdfUnicodeTrueTypeFont(PdfCosDictionary dictionary, bool initFontMetrics):
			base(dictionary, initFontMetrics)
		{
		}

		public PdfUnicodeTrueTypeFont(string path, double size, bool embed) :
			base(path, 0, size, embed, true, (ViewLoader)null)
		{
		}

		public PdfUnicodeTrueTypeFont(string path, int index, double size, bool embed) :
			base(path, index, size, embed, true, (ViewLoader)null)
		{
		}

		public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed) :
			base(stream, 0, size, embed, true, (ViewLoader)null)
		{
		}

		public PdfUnicodeTrueTypeFont(Stream stream, int index, double size, bool embed) :
			base(stream, index, size, embed, true, (ViewLoader)null)
		{
		}

		public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font) :
			base(font)
		{
		}

		public PdfUnicodeTrueTypeFont(PdfUnicodeTrueTypeFont font, double size) :
			this(font)
		{
			this.Size=size;
		}

		/// <summary>
		/// Reads and writes the inherited enableTextCopy field directly, with no other side effect.
		/// </summary>
		public bool EnableTextCopy
		{
			get
			{
				return this.enableTextCopy;
			}
			set
			{
				this.enableTextCopy=value;
			}
		}
	}
}
