/*
 * Extends the base graphics state with rendering data: stroke and fill patterns, a soft mask with
 * its applied flag and hash, a clipping path, glyphs waiting to be drawn, text-line and rotation
 * matrices and a context object. For each of stroke and fill, a color and a pattern exclude each
 * other, because setting either one clears the other.
 */
using SolutionContext = Mivoza.Pdf.Render.NETStandard.SolutionContext;
using System.ComponentModel;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Rendering
{
    /// <summary>
    /// Represents the state of graphic drawing operators which can be saved and restored.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PdfRenderingGraphicsState : PdfGraphicsState
    {
        private List<GlyphDisplayContext> m_pendingGlyphs;
		private string m_resourceStartElement;
		private GraphicPath m_clippingPath;
		private PdfMatrix m_textRenderLineMatrix;
		private PdfMatrix m_cumulativeRotationMatrix;      
		private GraphicPattern m_strokePattern;
        private GraphicPattern m_fillPattern;
        private GraphicSoftMask m_graphicMask;
		private bool m_isSoftMaskApplied;
		private int m_dynamicGraphicMaskHash;
		private SolutionContext m_context;
        /// <summary>
        /// Starts with an empty glyph list, new matrices, no soft mask applied and a mask hash of
        /// zero, while the patterns, mask, clipping path, context and resource start element stay
        /// null.
        /// </summary>
        internal PdfRenderingGraphicsState() : base()
        {
			m_pendingGlyphs = new List<GlyphDisplayContext>();
            m_textRenderLineMatrix = new PdfMatrix();
			m_cumulativeRotationMatrix = new PdfMatrix();
			m_isSoftMaskApplied = false;
			m_dynamicGraphicMaskHash = 0;
        }

        /// <summary>
        /// The copy refers to the same pattern, mask and context objects and takes over the
        /// soft-mask flag and hash. The glyph list is a new list with the same items, so glyphs
        /// added to one state later do not show up in the other. The resource start element,
        /// clipping path and cumulative rotation matrix are not carried over and are null in the
        /// copy.
        /// </summary>
        internal PdfRenderingGraphicsState(PdfRenderingGraphicsState state) : base(state)
        {
            m_strokePattern = state.StrokePattern;
            m_fillPattern = state.FillPattern;
            m_context = state.m_context;
            m_pendingGlyphs = new List<GlyphDisplayContext>();
            m_pendingGlyphs.AddRange(state.PendingGlyphs);
            m_textRenderLineMatrix = new PdfMatrix(state.TextRenderLineMatrix);
            m_isSoftMaskApplied = state.m_isSoftMaskApplied;
            m_graphicMask = state.m_graphicMask;
            m_dynamicGraphicMaskHash = state.m_dynamicGraphicMaskHash;
        }

		internal string ResourceStartElement
		{
			get
			{
				return this.m_resourceStartElement;
			}

			set
			{
				this.m_resourceStartElement = value;
			}
		}

		public override double[] StrokeColor
		{
			get
			{
				return base.StrokeColor;
			}

			set
			{
				base.StrokeColor = value;
				// A plain color replaces any stroke pattern, so only one stroke source is set.
				this.m_strokePattern = null;
			}
		}

		public override double[] FillColor
		{
			get
			{
				return base.FillColor;
			}

			set
			{
				base.FillColor = value;
				// Same rule for fill: a color drops the fill pattern.
				this.m_fillPattern = null;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicPattern StrokePattern
		{
			get
			{
				return this.m_strokePattern;
			}

			set
			{
				// Writes through base so the override above does not also clear the pattern being
				// stored here.
				base.StrokeColor = null;
				this.m_strokePattern = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicPattern FillPattern
		{
			get
			{
				return this.m_fillPattern;
			}

			set
			{
				// Through base, as for the stroke pattern.
				base.FillColor = null;
				this.m_fillPattern = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal GraphicSoftMask GraphicMask
		{
			get
			{
				return this.m_graphicMask;
			}

			set
			{
				this.m_graphicMask = value;
			}
		}

		internal bool IsSoftMaskApplied
		{
			get
			{
				return this.m_isSoftMaskApplied;
			}

			set
			{
				this.m_isSoftMaskApplied = value;
			}
		}

		internal int DynamicGraphicMaskHash
		{
			get
			{
				return this.m_dynamicGraphicMaskHash;
			}

			set
			{
				this.m_dynamicGraphicMaskHash = value;
			}
		}

        internal SolutionContext Context
        {
            get
            {
                return this.m_context;
            }

            set
            {
                this.m_context = value;
            }
        }

        internal List<GlyphDisplayContext> PendingGlyphs
        {
            get
            {
                return this.m_pendingGlyphs;
            }

            set
            {
                this.m_pendingGlyphs = value;
            }
        }

		internal GraphicPath ClippingPath
		{
			get
			{
				return this.m_clippingPath;
			}

			set
			{
				this.m_clippingPath = value;
			}
		}

		internal PdfMatrix TextRenderLineMatrix
		{
			get
			{
				return this.m_textRenderLineMatrix;
			}

			set
			{
				this.m_textRenderLineMatrix = value;
			}
		}

		internal PdfMatrix CumulativeRotationMatrix
		{
			get
			{
				return this.m_cumulativeRotationMatrix;
			}

			set
			{
				this.m_cumulativeRotationMatrix = value;
			}
		}
	}
}
