using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF pen with pattern color.
    /// </summary>
    public class PdfPatternPen : PdfPen
    {
        private PdfColor _uncoloredPatternPaintColor;

        /// <summary>
        /// Initializes a new instance of PdfPatternPen class.
        /// </summary>
        /// <param name="color">The pattern color.</param>
        /// <param name="width">The width.</param>
        public PdfPatternPen(PdfPatternColor color, double width) : base(color, width)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfPatternPen class with same parameters as defined in specified pen.
        /// </summary>
        /// <param name="pen">The pen.</param>
        public PdfPatternPen(PdfPatternPen pen) : base(pen)
        {
        }

        /// <summary>
        /// Gets or sets pattern color.
        /// </summary>
        public override PdfColor Color
        {
            get
            {
                return color;
            }
            set
            {
                if (value == null)
                {
                    // Same rule as on the brush: the pen color must be a non-null pattern color.
                    throw new ArgumentNullException("Color", "Pattern color cannot be null.");
                }

                if (value as PdfPatternColor == null)
                {
                    throw new ArgumentException("Only a pattern color can be used with a pattern pen.");
                }
                color = value;
            }
        }

        /// <summary>
        /// Gets or sets paint color of the uncolored pattern.
        /// </summary>
        public PdfColor UncoloredPatternPaintColor
        {
            get
            {
                return _uncoloredPatternPaintColor;
            }
            set
            {
                // Null is allowed; the paint color for an uncolored pattern cannot be another
                // pattern.
                if (value as PdfPatternColor != null)
                {
                    throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");
                }

                _uncoloredPatternPaintColor = value;
            }
        }
    }
}
