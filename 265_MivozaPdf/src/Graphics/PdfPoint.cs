using System;
using System.Globalization;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a PDF point.
    /// </summary>
    public partial class PdfPoint
    {
        /// <summary>
        /// Internal fields let PdfMatrix change coordinates in place without going through the
        /// properties.
        /// </summary>
        internal double _x;
        internal double _y;

        /// <summary>
        /// Initializes a new instance of the PdfPoint class.
        /// </summary>
        public PdfPoint()
        {
            _x = 0;
            _y = 0;
        }

        /// <summary>
        /// Initializes a new instance of the PdfPoint class with specified coordinates.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        public PdfPoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Initializes a new instance of the PdfPoint class with same parameters as defined in specified point.
        /// </summary>
        /// <param name="point">The point.</param>
        public PdfPoint(PdfPoint point)
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            _x = point._x;
            _y = point._y;
        }

        /// <summary>
        /// Gets or sets x coordinate.
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        /// <summary>
        /// Gets or sets y coordinate.
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        /// <summary>
        /// Converts point to string representation.
        /// </summary>
        /// <returns>The string representation of point.</returns>
        /// <remarks>
        /// for internal use only.
        /// </remarks>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator; up to eight fraction digits
            // are shown.
            return String.Format(CultureInfo.InvariantCulture, "X: {0:0.########}; Y: {1:0.########}", _x, _y);
        }
    }
}
