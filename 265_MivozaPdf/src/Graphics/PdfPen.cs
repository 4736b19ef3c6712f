using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF pen.
    /// </summary>
    public class PdfPen
    {
        /// <summary>
        /// The color.
        /// </summary>
        protected PdfColor color;

        private double _width;
        private PdfLineJoin _lineJoin;
        private PdfLineCap _lineCap;
        private double _dashOffset;
        private double[] _dashPattern;

        /// <summary>
        /// Initializes a new instance of PdfPen class.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="width">The width.</param>
        public PdfPen(PdfColor color, double width)
        {
            Color = color;
            Width = width;

            LineJoin = PdfLineJoin.Miter;
            LineCap = PdfLineCap.Flat;

            DashOffset = 0;
            DashPattern = null;
        }

        /// <summary>
        /// Initializes a new instance of PdfPen class.
        /// </summary>
        public PdfPen() : this(new PdfRgbColor(), 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfPen class with same parameters as defined in specified pen.
        /// </summary>
        /// <param name="pen">The pen.</param>
        public PdfPen(PdfPen pen)
        {
            if (pen == null)
            {
                throw new ArgumentNullException("pen");
            }

            // The copy constructor is called by PdfPatternPen through base(pen), but a plain pen
            // cannot be made from a pattern pen.
            if (pen as PdfPatternPen != null && this as PdfPatternPen == null)
            {
                throw new ArgumentException("A pen cannot created from a pattern pen.");
            }

            if (pen.Color != null)
            {
                // The color and dash array are copied, so changes to the copy do not affect the
                // source pen.
                color = pen.Color.Copy();
            }
            _width = pen.Width;
            _lineJoin = pen.LineJoin;
            _lineCap = pen.LineCap;

            if (pen.DashPattern != null)
            {
                _dashPattern = (double[])pen.DashPattern.Clone();
            }
            _dashOffset = pen.DashOffset;
        }

        /// <summary>
        /// Gets or sets pen color.
        /// </summary>
        public virtual PdfColor Color
        {
            get
            {
                return color;
            }
            set
            {
                // Null is allowed for a plain pen; only pattern colors are rejected, and they
                // belong with PdfPatternPen.
                if (value as PdfPatternColor != null)
                {
                    throw new ArgumentException("A pattern color can be used only with a pattern pen.");
                }

                color = value;
            }
        }

        /// <summary>
        /// Gets or sets pen width;
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Gets or sets pen line join.
        /// </summary>
        public PdfLineJoin LineJoin
        {
            get
            {
                return _lineJoin;
            }
            set
            {
                _lineJoin = value;
            }
        }

        /// <summary>
        /// Gets or sets pen line cap.
        /// </summary>
        public PdfLineCap LineCap
        {
            get
            {
                return _lineCap;
            }
            set
            {
                _lineCap = value;
            }
        }

        /// <summary>
        /// Gets or sets pen dash offset.
        /// </summary>
        public double DashOffset
        {
            get
            {
                return _dashOffset;
            }
            set
            {
                _dashOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets pen dash pattern.
        /// </summary>
        public double[] DashPattern
        {
            get
            {
                return _dashPattern;
            }
            set
            {
                _dashPattern = value;
                // Clearing the dash pattern also resets the offset, because an offset without a
                // pattern means a solid line.
                if (_dashPattern == null)
                {
                    _dashOffset = 0;
                }
            }
        }
    }
}
