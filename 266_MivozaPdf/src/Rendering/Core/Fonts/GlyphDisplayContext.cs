using System.ComponentModel;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Core.Fonts
{
	/// <summary>
	/// Represents glyph display context.
	/// </summary>

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GlyphDisplayContext
	{
		/// <summary>
		/// Nothing here ties this to bitmapGlyph. Both may be set or both null, so code that draws
		/// the glyph decides which one to use.
		/// </summary>
		private GlyphDefinition vectorGlyph;
        private PdfRenderingSurface bitmapGlyph;
        /// <summary>
        /// Position of the glyph on the page, stored as given with no range check.
        /// </summary>
        private double x;
        private double y;
        /// <summary>
        /// Index of the glyph in its font. Any int is accepted, including negative values.
        /// </summary>
        private int glyphIndex;

        /// <summary>
        /// Initializes instance of the current class.
        /// </summary>

        public GlyphDisplayContext()
		{
		}

		/// <summary>
		/// Gets or sets vector glyph.
		/// </summary>

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GlyphDefinition VectorGlyph
		{
			get
			{
                return vectorGlyph;
            }
			// Stores the reference as given, so later changes to that definition's paths show
			// through this context.
			set
			{
                vectorGlyph = value;
			}
		}

		/// <summary>
		/// Gets or sets bitmap glyph.
		/// </summary>

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface BitmapGlyph
		{
			get
			{
                return bitmapGlyph;
            }
			set
			{
                bitmapGlyph = value;
			}
		}

		/// <summary>
		/// Gets or sets X coordinate.
		/// </summary>

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double X
		{
			get
			{
                return x;
            }
			set
			{
                x = value;
			}
		}

		/// <summary>
		/// Gets or sets Y coordinate.
		/// </summary>

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double Y
		{
			get
			{
                return y;
            }
			set
			{
                y = value;
			}
		}

		/// <summary>
		/// Gets or sets glyph index.
		/// </summary>

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GlyphIndex
		{
			get
			{
                return glyphIndex;
            }
			set
			{
                glyphIndex = value;
			}
		}
	}
}
