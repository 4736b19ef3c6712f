/*
 * Models one run of extracted text glyphs that share font, size, pen and brush, and derives its
 * text and geometry from those glyphs. Assigning Glyphs rebuilds Text by concatenating the glyph
 * texts, while UpdateFragmentCorners must be called separately to copy the outer corners of the
 * first and last glyphs into the two corner arrays. VisualBounds and TypographicVisualBounds turn
 * those four corners into an axis-aligned rectangle. GetPartialFragment slices a glyph range into
 * a new fragment through the same two steps, and StructureElement lazily resolves the
 * logical-structure element from the marked content identifier and the document structure tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a portion of a text between two kerning commands and content of a set of glyphs.
	/// </summary>
	public sealed partial class PdfTextFragment
	{
		private PdfContentStreamContainer _parent;

		private string _text;

		private string _postScriptFontName;

		private double _fontSize;

		internal PdfTextFragment(PdfContentStreamContainer parent)
		{
			// Both corner arrays start as four default points so the bounds getters can index 0..3
			// before UpdateFragmentCorners has run.
			this._fragmentCorners = new PdfPoint[4]
			{
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint()
			};

			this._typographicFragmentCorners = new PdfPoint[4]
			{
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint(),
				new PdfPoint()
			};

			this._reversedOrder = false;

			// -1 marks a fragment without a marked content identifier; StructureElement only
			// indexes a structure array when the value is zero or more.
			this._markedContentIdentifier = -1;

			this._parent = parent;
		}

		/// <summary>
		/// Gets the text in fragment.
		/// </summary>
		/// <value>Text value.</value>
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


		/// <summary>
		/// Gets the PostScript name of font.
		/// </summary>
		/// <value>PostScript font name.</value>
		public string PostScriptFontName
		{
			get
			{
				return this._postScriptFontName;
			}

			internal set
			{
				this._postScriptFontName = value;
			}
		}

		/// <summary>
		/// Gets the human friendly name of font.
		/// </summary>
		/// <value>Human friendly font name.</value>
		public string FriendlyFontName
		{
			get
			{
				// Example: "Helvetica-BoldOblique" becomes "Helvetica-BoldItalic", that suffix is
				// cut and both flags set, giving "Helvetica/Bold/Italic"; "ArialMT-Bold" loses
				// "-Bold", then "MT", giving "Arial/Bold".
				string friendlyName = this._postScriptFontName;

				bool bold = false;

				bool italic = false;

				bool semiBold = false;

				if (friendlyName.IndexOf("-BoldOblique") != -1)
				{
					friendlyName = friendlyName.Replace("-BoldOblique", "-BoldItalic");
				}

				if (friendlyName.IndexOf("-Oblique") != -1)
				{
					friendlyName = friendlyName.Replace("-Oblique", "-Italic");
				}

				// Each style suffix is tested once, in this order, against what the earlier steps
				// left, and its length (11, 5, 9, 7) is cut from the end.
				if (friendlyName.EndsWith("-BoldItalic"))
				{
					bold = true;

					italic = true;

					friendlyName = friendlyName.Remove(friendlyName.Length - 11, 11);
				}

				if (friendlyName.EndsWith("-Bold"))
				{
					bold = true;

					friendlyName = friendlyName.Remove(friendlyName.Length - 5, 5);
				}

				if (friendlyName.EndsWith("-SemiBold"))
				{
					semiBold = true;

					friendlyName = friendlyName.Remove(friendlyName.Length - 9, 9);
				}

				if (friendlyName.EndsWith("-Italic"))
				{
					italic = true;

					friendlyName = friendlyName.Remove(friendlyName.Length - 7, 7);
				}

				if (friendlyName.EndsWith("MT"))
				{
					friendlyName = friendlyName.Remove(friendlyName.Length - 2, 2);
				}

				if (friendlyName.EndsWith("PS"))
				{
					friendlyName = friendlyName.Remove(friendlyName.Length - 2, 2);
				}

				// Only the first "MT-" found inside the name is removed, so "ArialMT-Narrow"
				// becomes "ArialNarrow".
				int mtIndex = friendlyName.IndexOf("MT-");

				if (mtIndex != -1)
				{
					friendlyName = friendlyName.Remove(mtIndex, 3);
				}

				// Style flags are appended after the base name as /Bold, /SemiBold, /Italic, in
				// that order.
				if (bold)
				{
					friendlyName += @"/Bold";
				}

				if (semiBold)
				{
					friendlyName += @"/SemiBold";
				}

				if (italic)
				{
					friendlyName += @"/Italic";
				}

				return friendlyName;
			}
		}

		/// <summary>
		/// Gets the font size.
		/// </summary>
		/// <value>Font size.</value>
		public double FontSize
		{
			get
			{
				return this._fontSize;
			}

			internal set
			{
				this._fontSize = value;

				// Until TransformedFontSize is assigned, the user-space size equals the text-space
				// size.
				this._transformedFontSize = this._fontSize;
			}
		}

		private double _transformedFontSize;

		/// <summary>
		/// Gets the transformed font size.
		/// </summary>
		/// <value>Font size in user space.</value>
		public double TransformedFontSize
		{
			get
			{
				return this._transformedFontSize;
			}

			internal set
			{
				this._transformedFontSize = value;
			}
		}

		private PdfPoint[] _fragmentCorners;

		/// <summary>
		/// Gets the four ordered corners of fragment.
		/// </summary>
		/// <value>The fragment corners.</value>
		public PdfPoint[] FragmentCorners
		{
			get
			{
				return this._fragmentCorners;
			}

			internal set
			{
				this._fragmentCorners = value;
			}
		}

		private PdfPoint[] _typographicFragmentCorners;

		/// <summary>
		/// Gets the four ordered typographic corners of fragment.
		/// </summary>
		/// <value>The fragment corners.</value>
		public PdfPoint[] TypographicFragmentCorners
		{
			get
			{
				return this._typographicFragmentCorners;
			}

			internal set
			{
				this._typographicFragmentCorners = value;
			}
		}

		/// <summary>
		/// Gets the visual bounds of fragment.
		/// </summary>
		/// <value>The visual bounds.</value>
		public PdfVisualRectangle VisualBounds
		{
			get
			{
				// Corners are read as top-left, top-right, bottom-right, bottom-left, but the
				// min/max below makes the result independent of that order and of rotation.
				PdfPoint topLeft = this._fragmentCorners[0];

				PdfPoint topRight = this._fragmentCorners[1];

				PdfPoint bottomRight = this._fragmentCorners[2];

				PdfPoint bottomLeft = this._fragmentCorners[3];


				var boundLeft = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomRight.X, bottomLeft.X));

				var boundBottom = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomRight.Y, bottomLeft.Y));

				var boundRight = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomRight.X, bottomLeft.X));

				var boundTop = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomRight.Y, bottomLeft.Y));


				// Example: corners (10,20), (18,26), (12,34), (4,28) give left 4, bottom 20, right
				// 18, top 34, so the rectangle starts at (4,20) with width 14 and height 14.
				return new PdfVisualRectangle(boundLeft, boundBottom, boundRight - boundLeft, boundTop - boundBottom);
			}
		}

		/// <summary>
		/// Gets the typographic visual bounds of fragment.
		/// </summary>
		/// <value>The typographic visual bounds.</value>
		public PdfVisualRectangle TypographicVisualBounds
		{
			get
			{
				// Same bounding computation as VisualBounds, applied to the typographic corners.
				PdfPoint topLeft = this._typographicFragmentCorners[0];

				PdfPoint topRight = this._typographicFragmentCorners[1];

				PdfPoint bottomRight = this._typographicFragmentCorners[2];

				PdfPoint bottomLeft = this._typographicFragmentCorners[3];


				var boundLeft = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomRight.X, bottomLeft.X));

				var boundBottom = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomRight.Y, bottomLeft.Y));

				var boundRight = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomRight.X, bottomLeft.X));

				var boundTop = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomRight.Y, bottomLeft.Y));


				return new PdfVisualRectangle(boundLeft, boundBottom, boundRight - boundLeft, boundTop - boundBottom);
			}
		}

		private PdfTextGlyphCollection _glyphs;

		/// <summary>
		/// Gets glyphs in text fragment.
		/// </summary>
		/// <value>Text glyph collection.</value>
		public PdfTextGlyphCollection Glyphs
		{
			get
			{
				return this._glyphs;
			}

			internal set
			{
				this._glyphs = value;

				// Text is rebuilt from the glyphs on every assignment, so an empty collection
				// yields an empty string; corners are not touched and need UpdateFragmentCorners.
				StringBuilder stringBuilder = new StringBuilder();

				for (int textGlyphIndex = 0; textGlyphIndex < this._glyphs.Count; textGlyphIndex++)
				{
					stringBuilder.Append(this._glyphs[textGlyphIndex].Text);
				}

				this._text = stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Gets the pen used to draw border of glyphs in the fragment.
		/// </summary>
		/// <value>Pen.</value>
		public PdfPen Pen
		{
			get
			{
				return this._pen;
			}

			internal set
			{
				this._pen = value;
			}
		}

		/// <summary>
		/// Gets the brush used to fill glyphs in text fragment.
		/// </summary>
		/// <value>Brush.</value>
		public PdfBrush Brush
		{
			get
			{
				return this._brush;
			}

			internal set
			{
				this._brush = value;
			}
		}

		/// <summary>
		/// Gets the font metrics.
		/// </summary>
		/// <value>Font metrics.</value>
		public PdfFontMetrics FontMetrics
		{
			get
			{
				return this._fontMetrics;
			}

			internal set
			{
				this._fontMetrics = value;
			}
		}

		/// <summary>
		/// Gets the MarkedContentIdentifier of the fragment
		/// </summary>
		public int MarkedContentIdentifier
		{
			get
			{
				return this._markedContentIdentifier;
			}

			internal set
			{
				this._markedContentIdentifier = value;
			}
		}

		/// <summary>
		/// Gets the structure element.
		/// </summary>
		/// <value>Structure element.</value>
		public PdfStructureElement StructureElement
		{
			get
			{
				// Only a found element is cached; a null result repeats the lookup on the next
				// read.
				if (this._structureElement == null)
				{
					PdfContentStreamContainer containerParent = this._parent;

					// Walks up to the root container, which is used as the page that gives access
					// to the document's structure tree.
					while (containerParent.Parent != null)
					{
						containerParent = containerParent.Parent;
					}

					PdfPage page = containerParent as PdfPage;

					PdfStructureTree structureTree = page.Document.StructureTree;

					if (structureTree != null)
					{
						// StructsIndex of the parent container names an object resolved through
						// the structure tree's XRefHolder; the lookup is skipped when it is -1.
						int structsIndex = this._parent.StructsIndex;

						NETStandard.XRefResolver xRefHolder = structureTree.XRefHolder;

						if (xRefHolder != null && structsIndex != -1)
						{
							PdfCosObject cosStructsObject = xRefHolder.GetObject(structsIndex);

							// The resolved object is used either directly as a dictionary, or as
							// an array indexed by the marked content identifier when that
							// identifier is in range, e.g. identifier 2 selects the third entry.
							PdfCosDictionary cosStructs = cosStructsObject as PdfCosDictionary;

							PdfCosArray cosStructsArray = cosStructsObject as PdfCosArray;

							if (cosStructsArray != null && this._markedContentIdentifier >= 0)
							{
								if (this._markedContentIdentifier < cosStructsArray.Length)
								{
									cosStructs = cosStructsArray[this._markedContentIdentifier] as PdfCosDictionary;
								}
							}

							if (cosStructs != null)
							{
								// The document's map from COS structure dictionaries to structure
								// elements supplies the result; a missing key leaves the field
								// null.
								page.Document.CosStructToStructElement.TryGetValue(cosStructs, out this._structureElement);
							}
						}
					}
				}

				return this._structureElement;
			}
		}

		private PdfCosDictionary _cosFont;

		internal PdfCosDictionary CosFont
		{
			get
			{
				return this._cosFont;
			}

			set
			{
				this._cosFont = value;
			}
		}

		private bool _reversedOrder;

		/// <summary>
		/// When true, UpdateFragmentCorners takes the top corners from the last glyph and the
		/// bottom corners from the first.
		/// </summary>
		internal bool ReversedOrder
		{
			get
			{
				return this._reversedOrder;
			}

			set
			{
				this._reversedOrder = value;
			}
		}

		/// <summary>
		/// Resturns text in the fragment
		/// </summary>
		/// <returns>Text in the fragment.</returns>
		public override string ToString()
		{
			return this._text;
		}

		/// <summary>
		/// Gets the embedded font data, if any.
		/// </summary>
		/// <returns>Embedded font data or null if font is not embedded.</returns>
		public byte[] GetEmbeddedFontData()
		{
			byte[] result = null;

			var fontDictionary = this._cosFont;

			// For a composite font the descriptor is read from the first entry of DescendantFonts;
			// otherwise from the font dictionary itself.
			PdfCosArray cosDescendantFonts = fontDictionary[PdfNames.DescendantFonts] as PdfCosArray;

			if (cosDescendantFonts != null)
			{
				if (cosDescendantFonts.Length > 0)
				{
					fontDictionary = cosDescendantFonts[0] as PdfCosDictionary;
				}
			}

			if (fontDictionary != null)
			{
				PdfCosDictionary fontDescriptor = fontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

				if (fontDescriptor != null)
				{
					// FontFile, FontFile2 and FontFile3 are tried in that order and the first
					// stream found is used.
					PdfCosStream embeddedFontData = fontDescriptor[PdfNames.FontFile] as PdfCosStream;

					if (embeddedFontData == null)
					{
						embeddedFontData = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;

						if (embeddedFontData == null)
						{
							embeddedFontData = fontDescriptor[PdfNames.FontFile3] as PdfCosStream;
						}
					}

					if (embeddedFontData != null)
					{
						PdfStream stream = embeddedFontData.DecodedStream;

						// The whole decoded stream is read into an array sized by its Length, and
						// its position is set back to 0 afterwards.
						result = new byte[stream.Length];

						int bytesRead = stream.Read(result, 0, result.Length);

						stream.Position = 0;
					}
				}
			}

			return result;
		}

		internal PdfTextFragment GetPartialFragment(int startIndex, int length)
		{
			// Out-of-range requests are clamped, not rejected: with 5 glyphs, start 3 and length 4
			// becomes length 2, covering glyphs 3 and 4; a negative start becomes 0.
			if (startIndex < 0)
			{
				startIndex = 0;
			}

			if (startIndex + length > this._glyphs.Count)
			{
				length = this._glyphs.Count - startIndex;
			}

			// A request covering every glyph returns this same instance, not a copy.
			if (startIndex == 0 && length == this._glyphs.Count)
			{
				return this;
			}

			// Only font name, sizes, pen and brush are copied; other fields keep the constructor
			// defaults, and the glyph objects are shared with this fragment.
			PdfTextFragment textFragment = new PdfTextFragment(this._parent);

			textFragment.PostScriptFontName = this._postScriptFontName;

			// FontSize also sets the transformed size, so the transformed size is assigned
			// after it.
			textFragment.FontSize = this._fontSize;

			textFragment.TransformedFontSize = this._transformedFontSize;

			textFragment.Pen = this._pen;

			textFragment.Brush = this._brush;

			List<PdfTextGlyph> partialTextGlyphs = new List<PdfTextGlyph>();

			for (int textGlyphIndex = startIndex; textGlyphIndex < startIndex + length; textGlyphIndex++)
			{
				partialTextGlyphs.Add(this._glyphs[textGlyphIndex]);
			}

			// Glyphs must be set before UpdateFragmentCorners, which reads them.
			textFragment.Glyphs = new PdfTextGlyphCollection(partialTextGlyphs);

			textFragment.UpdateFragmentCorners();

			return textFragment;
		}

		internal void UpdateFragmentCorners()
		{
			if (this._glyphs.Count > 0)
			{
				// In reversed order the last glyph supplies corners 0 and 1 and the first glyph
				// corners 2 and 3; the typographic corners follow the same pattern.
				if (this._reversedOrder)
				{
					this._fragmentCorners[0] = this._glyphs[this._glyphs.Count - 1].GlyphCorners[0];

					this._fragmentCorners[1] = this._glyphs[this._glyphs.Count - 1].GlyphCorners[1];

					this._fragmentCorners[2] = this._glyphs[0].GlyphCorners[2];

					this._fragmentCorners[3] = this._glyphs[0].GlyphCorners[3];

					// typographic

					this._typographicFragmentCorners[0] = this._glyphs[this._glyphs.Count - 1].TypographicGlyphCorners[0];

					this._typographicFragmentCorners[1] = this._glyphs[this._glyphs.Count - 1].TypographicGlyphCorners[1];

					this._typographicFragmentCorners[2] = this._glyphs[0].TypographicGlyphCorners[2];

					this._typographicFragmentCorners[3] = this._glyphs[0].TypographicGlyphCorners[3];

					return;
				}

				// Left to right, the left edge (corners 0 and 3) comes from the first glyph and
				// the right edge (corners 1 and 2) from the last.
				this._fragmentCorners[0] = this._glyphs[0].GlyphCorners[0];

				this._fragmentCorners[1] = this._glyphs[this._glyphs.Count - 1].GlyphCorners[1];

				this._fragmentCorners[2] = this._glyphs[this._glyphs.Count - 1].GlyphCorners[2];

				this._fragmentCorners[3] = this._glyphs[0].GlyphCorners[3];

				// typographic

				this._typographicFragmentCorners[0] = this._glyphs[0].TypographicGlyphCorners[0];

				this._typographicFragmentCorners[1] = this._glyphs[this._glyphs.Count - 1].TypographicGlyphCorners[1];

				this._typographicFragmentCorners[2] = this._glyphs[this._glyphs.Count - 1].TypographicGlyphCorners[2];

				this._typographicFragmentCorners[3] = this._glyphs[0].TypographicGlyphCorners[3];

				return;
			}

			// With no glyphs every corner becomes (0,0), so both bounds collapse to an empty
			// rectangle at the origin.
			this._fragmentCorners[0] = new PdfPoint(0, 0);

			this._fragmentCorners[1] = new PdfPoint(0, 0);

			this._fragmentCorners[2] = new PdfPoint(0, 0);

			this._fragmentCorners[3] = new PdfPoint(0, 0);

			// typographic

			this._typographicFragmentCorners[0] = new PdfPoint(0, 0);

			this._typographicFragmentCorners[1] = new PdfPoint(0, 0);

			this._typographicFragmentCorners[2] = new PdfPoint(0, 0);

			this._typographicFragmentCorners[3] = new PdfPoint(0, 0);
		}

		private PdfPen _pen;

		private PdfBrush _brush;

		private PdfFontMetrics _fontMetrics;

		private int _markedContentIdentifier;

		/// <summary>
		/// Cache filled by the StructureElement getter.
		/// </summary>
		private PdfStructureElement _structureElement;
	}
}
