/*
 * Holds the font, brush, position and alignment that WriteBatesNumber copies into each page's
 * string options. Defaults are 8-point Helvetica, a brush built from a default PdfRgbColor and the
 * point (0, 0); both alignments start at their enums' default values.
 */
using System;

namespace Mivoza.Pdf.Content
{
	public class PdfBatesNumberAppearance
	{
		Graphics.PdfFont font;
		Graphics.PdfBrush brush;
		Graphics.PdfPoint location;
		Graphics.PdfStringHorizontalAlign horizontalAlign;
		Graphics.PdfStringVerticalAlign verticalAlign;

		public PdfBatesNumberAppearance()
		{
			this.font = new Graphics.PdfStandardFont(Graphics.PdfStandardFontFace.Helvetica, 8);
			this.brush = new Graphics.PdfBrush(new Graphics.PdfRgbColor());
			this.location = new Graphics.PdfPoint(0, 0);
		}

		/// <summary>
		/// Font, Brush and Location reject null, so WriteBatesNumber can read them without checks.
		/// </summary>
		public Graphics.PdfFont Font
		{
			get { return this.font; }
			set
			{
				if (value == null) { throw new ArgumentNullException("Font"); }
				this.font = value;
			}
		}

		public Graphics.PdfBrush Brush
		{
			get { return this.brush; }
			set
			{
				if (value == null) { throw new ArgumentNullException("Brush"); }
				this.brush = value;
			}
		}

		public Graphics.PdfPoint Location
		{
			get { return this.location; }
			set
			{
				if (value == null) { throw new ArgumentNullException("Location"); }
				this.location = value;
			}
		}

		public Graphics.PdfStringHorizontalAlign HorizontalAlign
		{
			get { return this.horizontalAlign; }
			set { this.horizontalAlign = value; }
		}

		public Graphics.PdfStringVerticalAlign VerticalAlign
		{
			get { return this.verticalAlign; }
			set { this.verticalAlign = value; }
		}
	}
}
