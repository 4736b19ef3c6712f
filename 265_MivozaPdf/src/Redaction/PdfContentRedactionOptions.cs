/*
 * Holds a caller's choices for content redaction: whether partly covered characters count, a
 * redaction color, and which kinds of content are targeted.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Redaction
{
	public class PdfContentRedactionOptions
	{
		private bool includePartialCharacters;
		private PdfColor redactionColor;
		private PdfContentRedactType contentRedactType;

		/// <summary>
		/// Defaults: partly covered characters included, no color set, and both Text and Image
		/// targeted.
		/// </summary>
		public PdfContentRedactionOptions()
		{
			includePartialCharacters = true;
			redactionColor = null;
			contentRedactType = PdfContentRedactType.Text | PdfContentRedactType.Image;
		}

		public bool IncludePartialCharacters
		{
			get
			{
				return includePartialCharacters;
			}

			set
			{
				includePartialCharacters = value;
			}
		}

		public PdfColor RedactionColor
		{
			get
			{
				return redactionColor;
			}

			set
			{
				redactionColor = value;
			}
		}

		public PdfContentRedactType ContentRedactType
		{
			get
			{
				return contentRedactType;
			}

			set
			{
				contentRedactType = value;
			}
		}
	}
}
