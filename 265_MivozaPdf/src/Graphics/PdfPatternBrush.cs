using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF brush with pattern color.
    /// </summary>
    public class PdfPatternBrush : PdfBrush
    {
        private PdfColor _uncoloredPatternPaintColor;

        /// <summary>
        /// Initializes a new instance of PdfPatternBrush class.
        /// </summary>
        /// <param name="color">The pattern color.</param>
        public PdfPatternBrush(PdfPatternColor color) : base(color)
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
                // A pattern brush must always have a pattern color; a null or non-pattern color is
                // rejected.
                if (value == null)
                {
                    throw new ArgumentNullException("Color", "Pattern color cannot be null.");
                }

                if (value as PdfPatternColor == null)
                {
                    throw new ArgumentException("Only a pattern color can be used with a pattern brush.");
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
                // Null is allowed here; only a pattern color is rejected, because an uncolored
                // pattern is painted with a plain color.
                if (value as PdfPatternColor != null)
                {
                    throw new ArgumentException("The paint color for an uncolored pattern cannot be another pattern color.");
                }

                _uncoloredPatternPaintColor = value;
            }
        }
    }
}
