using System;
using System.Globalization;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the PDF standard rectangle.
    /// </summary>
    public partial class PdfStandardRectangle
    {
        /// <summary>
        /// The coordinates are stored directly as a PDF array in [llx lly urx ury] order, and this
        /// object may be shared with the document.
        /// </summary>
        private PdfCosArray _items;

        /// <summary>
        /// Initializes a new instance of the PdfStandardRectangle class.
        /// </summary>
        public PdfStandardRectangle()
        {
            _items = new PdfCosArray(new double[4]);
        }

        /// <summary>
        /// Initializes a new instance of PdfStandardRectangle class with specified parameters.
        /// </summary>
        /// <param name="llx">The lower left x coordinate of rectangle.</param>
        /// <param name="lly">The lower left y coordinate of rectangle.</param>
        /// <param name="urx">The upper right x coordinate of rectangle.</param>
        /// <param name="ury">The upper right y coordinate of rectangle.</param>
        public PdfStandardRectangle(double llx, double lly, double urx, double ury) : this(new[] { llx, lly, urx, ury })
        {
        }

        /// <summary>
        /// Initializes a new instance of PdfStandardRectangle class with specified parameters.
        /// </summary>
        /// <param name="ll">The lower left point of rectangle.</param>
        /// <param name="ur">The upper right point of rectangle.</param>
        public PdfStandardRectangle(PdfPoint ll, PdfPoint ur) : this()
        {
            // The points are written without being normalized, so ll above or right of ur gives a
            // negative Width or Height.
            LL = ll;
            UR = ur;
        }

        /// <summary>
        /// Initializes a new instance of the PdfStandardRectangle class with same parameters as defined in specified rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public PdfStandardRectangle(PdfStandardRectangle rectangle) : this()
        {
            if (rectangle == null)
            {
                throw new ArgumentNullException("rectangle");
            }
            LL = rectangle.LL;
            UR = rectangle.UR;
        }

        internal PdfStandardRectangle(PdfCosArray items)
        {
            var rec = items.UnregisterDirectory();
            // Coordinates are swapped in the given array itself so that lower left really comes
            // first; [10 0 0 5] becomes [0 0 10 5].
            if (rec[0] > rec[2])
            {
                var tmp = items[0];
                items[0] = items[2];
                items[2] = tmp;
            }

            if (rec[1] > rec[3])
            {
                var tmp = items[1];
                items[1] = items[3];
                items[3] = tmp;
            }
            _items = items;
        }

        internal PdfStandardRectangle(double[] rec)
        {
            // The caller's array is reordered in place; (5, 8, 1, 2) becomes (1, 2, 5, 8).
            if (rec[0] > rec[2])
            {
                var tmp = rec[0];
                rec[0] = rec[2];
                rec[2] = tmp;
            }

            if (rec[1] > rec[3])
            {
                var tmp = rec[1];
                rec[1] = rec[3];
                rec[3] = tmp;
            }
            _items = new PdfCosArray(rec);
        }

        internal PdfCosArray Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        /// <summary>
        /// Gets lower left x coordinate of rectangle.
        /// </summary>
        public double LLX
        {
            get
            {
                return _items.GetElementAsNumber(0);
            }
            internal set
            {
                _items[0] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets lower left y coordinate of rectangle.
        /// </summary>
        public double LLY
        {
            get
            {
                return _items.GetElementAsNumber(1);
            }
            internal set
            {
                _items[1] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets lower left point of rectangle.
        /// </summary>
        public PdfPoint LL
        {
            get
            {
                return new PdfPoint(_items.GetElementAsNumber(0), _items.GetElementAsNumber(1));
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("LL");
                }
                _items[0] = new PdfCosNumber(value.X);
                _items[1] = new PdfCosNumber(value.Y);
            }
        }

        /// <summary>
        /// Gets upper right x coordinate of rectangle.
        /// </summary>
        public double URX
        {
            get
            {
                return _items.GetElementAsNumber(2);
            }
            internal set
            {
                _items[2] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets upper right y coordinate of rectangle.
        /// </summary>
        public double URY
        {
            get
            {
                return _items.GetElementAsNumber(3);
            }
            internal set
            {
                _items[3] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets upper right point of rectangle.
        /// </summary>
        public PdfPoint UR
        {
            get
            {
                return new PdfPoint(_items.GetElementAsNumber(2), _items.GetElementAsNumber(3));
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("UR");
                }
                _items[2] = new PdfCosNumber(value.X);
                _items[3] = new PdfCosNumber(value.Y);
            }
        }

        /// <summary>
        /// Gets width of rectangle.
        /// </summary>
        public double Width
        {
            get
            {
                return URX - LLX;
            }
            internal set
            {
                // Only non-negative widths are accepted; LLX stays fixed and URX moves.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Width cannot be less than zero.");
                }
                URX = LLX + value;
            }
        }

        /// <summary>
        /// Gets height of rectangle.
        /// </summary>
        public double Height
        {
            get
            {
                return URY - LLY;
            }
            internal set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("Height cannot be less than zero.");
                }
                URY = LLY + value;
            }
        }

        /// <summary>
        /// Converts standard rectangle to string representation.
        /// </summary>
        /// <returns>The string representation of standard rectangle.</returns>
        /// <remarks>
        /// for internal use only.
        /// </remarks>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[LLX:{0:0.######} LLY:{1:0.######} URX:{2:0.######} URY:{3:0.######} W:{4:0.######} H:{5:0.######} ]",
                                    LLX, LLY, URX, URY, Width, Height);
        }

        /// <summary>
        /// Determines if the specified standard point is inside of standard rectangle.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>true if specified standard point is truelly inside of standard rectangle; otherwise, false.</returns>
        /// <remarks>
        /// for internal use only.
        /// </remarks>
        public bool IsPointInRectangle(PdfPoint point)
        {
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            return IsPointInRectangle(point.X, point.Y);
        }

        /// <summary>
        /// Determines if the specified standard point is inside of standard rectangle.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>true if specified standard point is truelly inside of standard rectangle; otherwise, false.</returns>
        /// <remarks>
        /// for internal use only.
        /// </remarks>
        public bool IsPointInRectangle(double x, double y)
        {
            // Points on the edges count as inside because the comparisons are inclusive.
            return (x >= LLX && x <= URX && y >= LLY && y <= URY);
        }

        internal double[] GetItems()
        {
            return _items.UnregisterDirectory();
        }

        internal bool IsEmpty
        {
            get
            {
                // An all-zero rectangle is treated as empty, the same as having no array.
                return (_items == null) || ((LLX == 0) && (LLY == 0) && (URX == 0) && (URY == 0));
            }
        }

        internal PdfPoint[] ConvertToPdfPoints(PdfPoint[] vs)
        {
            return DialogStream.ClipPolygon(new PdfPoint[] { new PdfPoint(LLX, LLY), new PdfPoint(URX, URY) }, vs);
        }
    }
}
