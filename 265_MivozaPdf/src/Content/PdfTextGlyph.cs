using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a glyph in a fragment and it's corners.
	/// </summary>
	public sealed partial class PdfTextGlyph
	{
		internal PdfTextGlyph()
		{
			this._glyphCorners = new PdfPoint[4]
			{
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint()
			};

			this._typographicGlyphCorners = new PdfPoint[4]
			{
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint()
			};

			// Defaults to one code byte per glyph until the decoder sets otherwise.
			this._charcodeLength = 1;
		}

		private int _cid;

		/// <summary>The character code (read by name through reflection by the project toolkit).</summary>
		internal int Code => CID;

		internal int CID
		{
			get
			{
				return this._cid;
			}

			set
			{
				this._cid = value;
			}
		}

		private int _charcodeLength;

		internal int CharcodeLength
		{
			get
			{
				return this._charcodeLength;
			}

			set
			{
				this._charcodeLength = value;
			}
		}

		private string _text;

		/// <summary>
		/// Gets the text in glyph.
		/// </summary>
		/// <value>Text in glyph.</value>
		public string Text
		{
			get
			{
				return this._text;
			}

			internal set
			{
				this._text = value;
			}
		}


		private PdfPoint[] _glyphCorners;

		/// <summary>
		/// Gets the ordered corners of the glyph.
		/// </summary>
		/// <value>Ordered corners of the glyph.</value>
		public PdfPoint[] GlyphCorners
		{
			get
			{
				return this._glyphCorners;
			}

			internal set
			{
				this._glyphCorners = value;
			}
		}

		private PdfPoint[] _typographicGlyphCorners;

		/// <summary>
		/// Gets the ordered typographic corners of the glyph.
		/// </summary>
		/// <value>Ordered corners of the glyph.</value>
		public PdfPoint[] TypographicGlyphCorners
		{
			get
			{
				return this._typographicGlyphCorners;
			}

			internal set
			{
				this._typographicGlyphCorners = value;
			}
		}

		/// <summary>
		/// Gets the width of glyph.
		/// </summary>
		public double Width
		{
			get
			{
				// Distance from corner 0 to corner 1 along the glyph's own top edge, so it holds
				// under rotation. Example: (0,0) to (3,4) gives 5.
				return Math.Sqrt((this._glyphCorners[0].X - this._glyphCorners[1].X) * (this._glyphCorners[0].X - this._glyphCorners[1].X) + (this._glyphCorners[0].Y - this._glyphCorners[1].Y) * (this._glyphCorners[0].Y - this._glyphCorners[1].Y));
			}
		}

		/// <summary>
		/// Gets the height of glyph.
		/// </summary>
		public double Height
		{
			get
			{
				// Distance from corner 0 to corner 3, the glyph's left edge.
				return Math.Sqrt((this._glyphCorners[0].X - this._glyphCorners[3].X) * (this._glyphCorners[0].X - this._glyphCorners[3].X) + (this._glyphCorners[0].Y - this._glyphCorners[3].Y) * (this._glyphCorners[0].Y - this._glyphCorners[3].Y));
			}
		}

		/// <summary>
		/// Gets the typographic height of glyph.
		/// </summary>
		public double TypographicHeight
		{
			get
			{
				return Math.Sqrt((this._typographicGlyphCorners[0].X - this._typographicGlyphCorners[3].X) * (this._typographicGlyphCorners[0].X - this._typographicGlyphCorners[3].X) + (this._typographicGlyphCorners[0].Y - this._typographicGlyphCorners[3].Y) * (this._typographicGlyphCorners[0].Y - this._typographicGlyphCorners[3].Y));
			}
		}

		/// <summary>
		/// Resturns text in the glyph
		/// </summary>
		/// <returns>Text in the glyph</returns>
		public override string ToString()
		{
			return this._text;
		}
	}
}
