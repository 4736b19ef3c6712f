using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represent pdf graphic state of pdf document.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class PdfGraphicsState
	{
		/// <summary>
		/// Stroke and fill each keep colour values, colour space, its resource name and a pattern
		/// name, so a pen or brush only writes the parts that differ from what is already in
		/// effect.
		/// </summary>
		double[] strokeColor;
		PdfColorSpace strokeColorSpace;
		string strokeColorSpaceID;
		string strokePatternColorID;
		double[] fillColor;
		PdfColorSpace fillColorSpace;
		string fillColorSpaceID;
		string fillPatternColorID;
		double lineWidth;
		double miterLimit;
		PdfLineCap lineCap;
		PdfLineJoin lineJoin;
		PdfBlendMode blendMode;
		double strokeAlpha;
		double fillAlpha;
		double dashPhase;
		double[] dashPattern;
		PdfMatrix ctm;
		PdfCosDictionary fontDict;
		double fontSize;
		string fontDictID;
		PdfMatrix tm;
		PdfMatrix tlm;
		double characterSpacing;
		double wordSpacing;
		double horScaling;
		double leading;
		PdfTextRenderingMode textRenderingMode;
		double textRise;
		int clipDepth;
		PdfPathVisualObject clipRenderingPath;

		string activeFontName;

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.Graphics.PdfGraphicsState class.
		/// </summary>
		public PdfGraphicsState()
		{
			// Defaults mirror the page format's initial state: gray colour space with value 0,
			// full opacity, width 1, miter limit 10, no dash, identity matrices, and horizontal
			// scaling 1.
			strokeColorSpace = new PdfGrayColorSpace();
			strokeColorSpaceID = "/DeviceGray";
			strokePatternColorID = "";
			strokeColor = new double[] { 0 };

			fillColorSpace = new PdfGrayColorSpace();

			fillColorSpaceID = "/DeviceGray";
			fillPatternColorID = "";

			fillColor = new double[] { 0 };

			strokeAlpha = 1;
			fillAlpha = 1;

			lineWidth = (double)(1);

			lineCap = PdfLineCap.Flat;
			lineJoin = PdfLineJoin.Miter;

			dashPhase = 0;
			dashPattern = new double[0];

			miterLimit = (double)(10);

			ctm = new PdfMatrix();

			tm = new PdfMatrix();
			tlm = new PdfMatrix();

			characterSpacing = 0;
			wordSpacing = 0;
			horScaling = 1;
			leading = 0;
			textRenderingMode = PdfTextRenderingMode.FillText;
			textRise = 0;

			clipDepth = 0;

			blendMode = PdfBlendMode.Normal;

			activeFontName = "";
		}

		/// <summary>
		/// Copies pdf state from given state.
		/// </summary>
		public PdfGraphicsState(PdfGraphicsState source)
		{
			// Colour spaces, the font dictionary and the clip path are shared with the source;
			// colour and dash arrays are cloned so later edits to one state do not change the
			// other.
			strokeColorSpace = source.StrokeColorSpace;
			strokeColorSpaceID = source.StrokeColorSpaceID;
			strokePatternColorID = source.StrokePatternColorID;
			// A null array in the source leaves the copy's array null instead of throwing.
			if (source.StrokeColor != null)
				strokeColor = (double[])source.StrokeColor.Clone();

			fillColorSpace = source.FillColorSpace;
			fillColorSpaceID = source.FillColorSpaceID;
			fillPatternColorID = source.FillPatternColorID;
			if (source.FillColor != null)
				fillColor = (double[])source.FillColor.Clone();

			strokeAlpha = source.StrokeAlpha;
			fillAlpha = source.FillAlpha;

			lineWidth = source.LineWidth;
			lineCap = source.LineCap;
			lineJoin = source.LineJoin;
			dashPhase = source.DashPhase;
			if (source.DashPattern != null)
				dashPattern = (double[])source.DashPattern.Clone();

			miterLimit = source.MiterLimit;

			// Matrices are copied through the constructor so text and transform changes stay local
			// to this state.
			ctm = new PdfMatrix(source.CTM);

			tm = new PdfMatrix(source.Tm);
			tlm = new PdfMatrix(source.Tlm);

			characterSpacing = source.CharacterSpacing;
			wordSpacing = source.WordSpacing;
			horScaling = source.HorizontalScaling;
			leading = source.TextLeading;
			textRenderingMode = source.TextRenderingMode;
			textRise = source.TextRise;

			fontSize = source.FontSize;

			fontDictID = source.FontDictionaryID;
			fontDict = source.FontDictionary;

			clipDepth = source.ClipDepth;

			blendMode = source.BlendMode;

			activeFontName = source.ActiveFontName;

			clipRenderingPath = source.clipRenderingPath;
		}

		internal PdfPathVisualObject ClipRenderingPath { get { return clipRenderingPath; } set { clipRenderingPath = value; } }

		internal string ActiveFontName { get { return activeFontName; } set { activeFontName = value; } }

		/// <summary>
		/// Gets or sets the color used for drawing operations that use outlines.
		/// </summary>
		public virtual double[] StrokeColor
		{
			get { return strokeColor; }
			set { strokeColor = value; }
		}

		/// <summary>
		/// Gets or sets the color space of the color used for drawing operations that use outlines.
		/// </summary>
		public PdfColorSpace StrokeColorSpace
		{
			get { return strokeColorSpace; }
			set { strokeColorSpace = value; }
		}

		public string StrokePatternColorID
		{
			get { return strokePatternColorID; }
			set { strokePatternColorID = value; }
		}

		public string StrokeColorSpaceID
		{
			get { return strokeColorSpaceID; }
			set { strokeColorSpaceID = value; }
		}

		/// <summary>
		/// Gets or sets the color used for filling operations.
		/// </summary>
		public virtual double[] FillColor
		{
			get { return fillColor; }
			set { fillColor = value; }
		}

		/// <summary>
		/// Gets or sets the color space of the color used for filling operations.
		/// </summary>
		public PdfColorSpace FillColorSpace
		{
			get { return fillColorSpace; }
			set { fillColorSpace = value; }
		}

		public string FillPatternColorID
		{
			get { return fillPatternColorID; }
			set { fillPatternColorID = value; }
		}

		public string FillColorSpaceID
		{
			get { return fillColorSpaceID; }
			set { fillColorSpaceID = value; }
		}

		/// <summary>
		/// Gets or sets the line width.
		/// </summary>
		public double LineWidth
		{
			get { return lineWidth; }
			set { lineWidth = value; }
		}

		/// <summary>
		/// Gets or sets the miter limit.
		/// It's ratio of the maximum length of the miter to the line width.
		/// This value is only used when the LineJoin property is set to PdfLineJoin.Miter.
		/// </summary>
		public double MiterLimit
		{
			get { return miterLimit; }
			set { miterLimit = value; }
		}

		/// <summary>
		/// Gets or sets the line cap style.
		/// </summary>
		public PdfLineCap LineCap
		{
			get { return lineCap; }
			set { lineCap = value; }
		}

		/// <summary>
		/// Gets or sets the line join style.
		/// </summary>
		public PdfLineJoin LineJoin
		{
			get { return lineJoin; }
			set { lineJoin = value; }
		}

		/// <summary>
		/// Gets or sets the blending mode that determines how source and destination colors are blended.
		/// </summary>
		public PdfBlendMode BlendMode
		{
			get { return blendMode; }
			set { blendMode = value; }
		}

		/// <summary>
		/// Gets or sets the alpha (transparency) value of the source color for stroking operations.
		/// A value of 1.0 means fully opaque, while 0.0 means fully transparent.
		/// </summary>
		public double StrokeAlpha
		{
			get { return strokeAlpha; }
			set { strokeAlpha = value; }
		}

		/// <summary>
		/// Gets or sets the alpha (transparency) value of the source color for filling operations.
		/// A value of 1.0 means fully opaque, while 0.0 means fully transparent.
		/// </summary>
		public double FillAlpha
		{
			get { return fillAlpha; }
			set { fillAlpha = value; }
		}

		/// <summary>
		/// Gets or sets the phase of the dash pattern.
		/// </summary>
		public double DashPhase
		{
			get { return dashPhase; }
			set { dashPhase = value; }
		}

		/// <summary>
		/// Gets array of numbers that specifies the lengths of alternating dashes and gaps..
		/// The values are measured in user space units.
		/// </summary>
		public double[] DashPattern
		{
			get { return dashPattern; }
			set { dashPattern = value; }
		}

		/// <summary>
		/// Gets the current transformation matrix.
		/// </summary>
		public PdfMatrix CTM
		{
			get { return ctm; }
			set { ctm = value; }
		}

		/// <summary>
		/// Gets or sets the current font dictionary.
		/// </summary>
		public PdfCosDictionary FontDictionary
		{
			get { return fontDict; }
			set { fontDict = value; }
		}

		/// <summary>
		/// Gets or sets the size of the current font.
		/// </summary>
		public double FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		public string FontDictionaryID
		{
			get { return fontDictID; }
			set { fontDictID = value; }
		}

		/// <summary>
		/// Gets the text matrix that defines the placement of text elements.
		/// </summary>
		public PdfMatrix Tm
		{
			get { return tm; }
			set { tm = value; }
		}

		/// <summary>
		/// Gets the text line matrix that defines the placement of text lines.
		/// </summary>
		public PdfMatrix Tlm
		{
			get { return tlm; }
			set { tlm = value; }
		}

		/// <summary>
		/// Gets or sets the text character spacing, unscaled text space or user space units.
		/// </summary>
		public double CharacterSpacing
		{
			get { return characterSpacing; }
			set { characterSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the text word spacing, unscaled text space or user space units, used only when a single-byte character code of 32 is used to show text.
		/// </summary>
		public double WordSpacing
		{
			get { return wordSpacing; }
			set { wordSpacing = value; }
		}

		/// <summary>
		/// Gets or sets the percent value that changes the width of the characters.
		/// 100 percent value corresponds to the normal width of the font. Values in the range between 0 and 100 indicate that the text is compressed.
		/// </summary>
		public double HorizontalScaling
		{
			get { return horScaling; }
			set { horScaling = value; }
		}

		/// <summary>
		/// Gets or sets the distance from one text line to another.
		/// </summary>
		public double TextLeading
		{
			get { return leading; }
			set { leading = value; }
		}

		/// <summary>
		/// Gets or sets the text rendering mode.
		/// </summary>
		public PdfTextRenderingMode TextRenderingMode
		{
			get { return textRenderingMode; }
			set { textRenderingMode = value; }
		}

		/// <summary>
		/// Gets or sets the distance to move text baseline up or down from its default location.
		/// </summary>
		public double TextRise
		{
			get { return textRise; }
			set { textRise = value; }
		}

		/// <summary>
		/// The clipping path depth.
		/// </summary>
		public int ClipDepth
		{
			get { return clipDepth; }
			set { clipDepth = value; }
		}

		/// <summary>
		/// Writes only the stroke settings that differ from this state and then records the new
		/// values, so a second call with an equal pen writes nothing. A null pen writes nothing.
		/// </summary>
		internal void WriteChangedSettings(System.IO.Stream stream, PdfPen pen, PdfContentStreamContainer errorContainer)
		{
			if (pen == null)
				return;

			if (pen.Color != null)
			{
				string strokeColorSpaceName = "";
				string patternName = null;
				double[] uncoloredPatternPatternColor = null;

				// Pattern pens need the pattern registered as a resource and, for uncoloured
				// patterns, an extra colour to paint the tiles with.
				if (pen.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
				{
					PdfPattern pattern = (pen.Color.ColorSpace as PdfPatternColorSpace).Pattern;

					if (pattern is PdfUncoloredTilingPattern)
					{
						// Only a pattern pen carries a paint colour; any other pen type with an
						// uncoloured pattern makes p null here and fails on the next line.
						var p = (pen as PdfPatternPen);

						if (p.UncoloredPatternPaintColor == null)
							throw new ArgumentException("The pattern pen uses an uncolored pattern but it does not specify a color for painting the pattern.");

						uncoloredPatternPatternColor = p.UncoloredPatternPaintColor.ComponentValues;

						// The paint colour's space is registered first so its name can be stored
						// as the base space in element 1 of the pattern colour space before that
						// space is written out.
						var uncoloredPatternColorSpaceName = errorContainer.OpenStore(p.UncoloredPatternPaintColor.ColorSpace);
						strokeColorSpaceName = errorContainer.OpenStore(pen.Color.ColorSpace);

						(pen.Color.ColorSpace as PdfPatternColorSpace).CosArray[1] = new PdfCosName(uncoloredPatternColorSpaceName);
					}
					else
					{
						// Coloured patterns need no base space, so the plain pattern space name is
						// used.
						strokeColorSpaceName = "/Pattern";
					}

					patternName = errorContainer.DisconnectPciture(pattern);
				}
				else
				{
					strokeColorSpaceName = errorContainer.OpenStore(pen.Color.ColorSpace);
				}

				// The colour-space operator is written only when the space changes; the colour
				// operator is written whenever the values differ, because setting a space resets
				// the current colour.
				if (!pen.Color.ConnectProcess(strokeColor))
				{
					if (!pen.Color.ColorSpace.Equals(strokeColorSpace))
					{
						DialogStream.SetStrokeColorSpace(stream, strokeColorSpaceName);
					}

					// The pen's value array is kept as is, so the state holds a reference to it.
					strokeColor = pen.Color.ComponentValues;
					strokeColorSpace = pen.Color.ColorSpace;

					if (patternName == null)
					{
						DialogStream.SetStrokeColor(stream, strokeColorSpace, strokeColor, 0, strokeColor.Length);
					}
					else
					{
						if (uncoloredPatternPatternColor == null)
						{
							DialogStream.SetStrokeColorN(stream, strokeColorSpace, patternName, null, 0, 0);
						}
						else
						{
							DialogStream.SetStrokeColorN(stream, strokeColorSpace, patternName, uncoloredPatternPatternColor, 0, uncoloredPatternPatternColor.Length);
						}
					}
				}
			}

			if (pen.Width != lineWidth)
			{
				lineWidth = pen.Width;
				DialogStream.SetLineWidth(stream, lineWidth);
			}

			if (pen.LineCap != lineCap)
			{
				lineCap = pen.LineCap;
				DialogStream.SetLineCap(stream, (int)lineCap);
			}

			if (pen.LineJoin != lineJoin)
			{
				lineJoin = pen.LineJoin;
				DialogStream.SetLineJoin(stream, (int)lineJoin);
			}

			// Dash arrays are compared by reference, so an equal but separate array still writes
			// the dash operator again; the clone keeps later edits to the pen from hiding a
			// change.
			if (pen.DashOffset != dashPhase || pen.DashPattern != dashPattern)
			{
				dashPhase = pen.DashOffset;
				dashPattern = pen.DashPattern != null ? (double[])pen.DashPattern.Clone() : null;
				DialogStream.SetDashPattern(stream, dashPattern, dashPhase);
			}
		}

		/// <summary>
		/// Fill counterpart of the pen overload: same order of resource registration, space change
		/// and colour write. A null brush or brush colour writes nothing.
		/// </summary>
		internal void WriteChangedSettings(System.IO.Stream stream, PdfBrush brush, PdfContentStreamContainer errorContainer)
		{
			if (brush == null || brush.Color == null)
				return;

			string fillColorSpaceName = "";
			string patternName = null;
			double[] uncoloredPatternPatternColor = null;

			if (brush.Color.ColorSpace.Type == PdfColorSpaceType.Pattern)
			{
				var pattern = (brush.Color.ColorSpace as PdfPatternColorSpace).Pattern;

				if (pattern is PdfUncoloredTilingPattern)
				{
					// Only a pattern brush carries a paint colour for an uncoloured pattern.
					var b = (brush as PdfPatternBrush);

					if (b.UncoloredPatternPaintColor == null)
						throw new System.ArgumentException("The pattern brush uses an uncolored pattern but it does not specify a color for painting the pattern.");

					uncoloredPatternPatternColor = b.UncoloredPatternPaintColor.ComponentValues;
					System.String uncoloredPatternColorSpaceName = errorContainer.OpenStore(b.UncoloredPatternPaintColor.ColorSpace);
					fillColorSpaceName = errorContainer.OpenStore(brush.Color.ColorSpace);

					(brush.Color.ColorSpace as PdfPatternColorSpace).CosArray[1] = new PdfCosName(uncoloredPatternColorSpaceName);
				}
				else
				{
					fillColorSpaceName = "/Pattern";
				}

				patternName = errorContainer.DisconnectPciture(pattern);
			}
			else
			{
				fillColorSpaceName = errorContainer.OpenStore(brush.Color.ColorSpace);
			}

			if (!brush.Color.ConnectProcess(fillColor))
			{
				if (!brush.Color.ColorSpace.Equals(fillColorSpace))
				{
					DialogStream.SetFillColorSpace(stream, fillColorSpaceName);
				}

				fillColor = brush.Color.ComponentValues;
				fillColorSpace = brush.Color.ColorSpace;

				if (patternName == null)
				{
					DialogStream.SetFillColor(stream, fillColorSpace, fillColor, 0, fillColor.Length);
				}
				else
				{
					if (uncoloredPatternPatternColor == null)
						DialogStream.SetFillColorN(stream, fillColorSpace, patternName, null, 0, 0);
					else
						DialogStream.SetFillColorN(stream, fillColorSpace, patternName, uncoloredPatternPatternColor, 0, uncoloredPatternPatternColor.Length);
				}
			}
		}

		/// <summary>
		/// Returns the font's base name with any prefix up to and including the first '+' removed,
		/// or else a leading '/' removed. For example, "/ABCDEF+Helvetica" gives "Helvetica" and
		/// "/Courier" gives "Courier". With no font dictionary the result is "".
		/// </summary>
		internal string GetFontBaseName()
		{
			string fontName = "";

			if (fontDict != null)
			{
				fontName = fontDict.DeployRegistry("/BaseFont", "");
				int n = fontName.IndexOf("+");
				if (n >= 0)
				{
					fontName = fontName.Substring(n + 1);
				}
				else if (fontName.StartsWith("/"))
				{
					fontName = fontName.Substring(1);
				}
			}

			return fontName;
		}
	}
}
