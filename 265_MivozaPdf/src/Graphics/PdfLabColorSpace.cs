/*
 * Represents a Lab color space as a two-element COS array: the Lab name comes first, and a
 * dictionary with the white point, black point and range entries comes second. The public
 * constructor builds that array and sets a default white point, while the internal constructor
 * wraps an existing array. The WhitePoint, BlackPoint and Range properties read and write arrays
 * in that dictionary. ConvertToRgb and UncheckTreeNode turn one L, a, b triple into RGB with the
 * same fixed formula, the first as bytes and the second as doubles between 0 and 1, and
 * CreateColor builds a PdfLabColor from three components.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{

    // We implement 1976 CIE L*a*b* color space.
    // White point defaults to D65.
    public class PdfLabColorSpace : PdfColorSpace
    {
        /// <summary>
        /// These three constants drive the piecewise step in both conversion methods: a value at or
        /// above WhitePointDivider is cubed, and a smaller one is shifted by
        /// InverseOfWhitePointsDivider and scaled by Divider3.
        /// </summary>
        private const double WhitePointDivider = 0.20689655172413793;
        private const double Divider3 = 0.12841854934601665;
        private const double InverseOfWhitePointsDivider = 0.13793103448275862;

        /// <summary>
        /// Wraps the given array without checking it, but every property later casts element 1 to a
        /// dictionary, so the array is expected to have that shape.
        /// </summary>
        internal PdfLabColorSpace(PdfCosArray addressPosition) : base(addressPosition)
        {
            this.type = PdfColorSpaceType.Lab;
        }

        public PdfLabColorSpace()
            : base(new PdfCosArray())
        {
            // The name must sit at index 0 and the dictionary at index 1 before WhitePoint is
            // assigned, because the setter writes into element 1.
            CosArray.Add(PdfNames.Lab);
            CosArray.Add(new PdfCosDictionary());
            this.WhitePoint = new double[3] { 0.95050000000000001, 1, 1.0889999999999999 };
            this.type = PdfColorSpaceType.Lab;
        }

        internal PdfCosArray CosArray
        {
            get { return this.CosColorSpace as PdfCosArray; }
        }

        public double[] WhitePoint
        {
            get
            {
                double[] retValue = null;
                // Returns null when the dictionary has no WhitePoint entry or the entry is not an
                // array; otherwise UnregisterDirectory supplies the double array.
                PdfCosArray whitePoint = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint]) as PdfCosArray;
                if (whitePoint != null)
                {
                    retValue = whitePoint.UnregisterDirectory();
                }

                return retValue;
            }
            set
            {
                // A white point is required, so null is rejected here, while BlackPoint and Range
                // accept null.
                if (value == null || value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }

                (this.CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }

        public double[] BlackPoint
        {
            get
            {
                double[] retValue = null;
                PdfCosArray blackPoint = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.BlackPoint]) as PdfCosArray;
                if (blackPoint != null)
                {
                    retValue = blackPoint.UnregisterDirectory();
                }

                return retValue;
            }
            set
            {
                // Null is allowed and is stored in the entry in place of an array; any non-null
                // array must hold exactly three values.
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                    }
                }

                PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    dict[PdfNames.BlackPoint] = new PdfCosArray(value);
                }
                else
                {
                    dict[PdfNames.BlackPoint] = null;
                }
            }
        }

        public double[] Range
        {
            get
            {
                double[] retValue = null;
                PdfCosArray rangeMatrix = ((this.CosArray[1] as PdfCosDictionary)[PdfNames.Range]) as PdfCosArray;
                if (rangeMatrix != null)
                {
                    retValue = rangeMatrix.UnregisterDirectory();
                }

                return retValue;
            }
            set
            {
                // Same pattern as BlackPoint, but a non-null Range must hold four values.
                if (value != null)
                {
                    if (value.Length != 4)
                    {
                        throw new ArgumentOutOfRangeException("Range", "Range array must have 4 elements.");
                    }
                }

                PdfCosDictionary dict = this.CosArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    dict[PdfNames.Range] = new PdfCosArray(value);
                }
                else
                {
                    dict[PdfNames.Range] = null;
                }
            }
        }

        public override int ColorComponentCount { get { return 3; } }

        internal override PdfColorSpaceType NavigateWindow
        {
            // NavigateWindow reports Rgb, which matches the three RGB values both conversion
            // methods produce.
            get { return PdfColorSpaceType.Rgb; }
        }

        /// <summary>
        /// Converts a Lab color to Rgb.
        /// </summary>
        /// <param name="color">Color to convert to Rgb.</param>
        /// <param name="colorOffset">Starting offset of color.</param>
        /// <param name="rgb">Rgb color.</param>
        /// <param name="rgbOffset">Starting offset to write color in Rgb array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, Byte[] rgb, int rgbOffset)
        {
            // Reads three doubles starting at colorOffset, so color needs at least colorOffset+3
            // entries, and rgb needs three bytes from rgbOffset. Only the fixed constants are used
            // here; the WhitePoint, BlackPoint and Range entries are not read.
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];
            // Worked example: L=100, a=0, b=0 gives t=s=y=1, and all three cube to 1; the mix then
            // yields about 1.0000004 for r and about 1.000003 for g and bb, each clamped to 1, so
            // the output is 255, 255, 255. L=0, a=0, b=0 gives t≈0.13793, below WhitePointDivider,
            // so every term becomes Divider3*(0.13793-InverseOfWhitePointsDivider)≈0 and the
            // output is black.
            double t = (l + 16) / 116;
            double s = t + a / 500;
            double y = t - b / 200;
            double d;
            double e;
            double f;
            if (s >= WhitePointDivider)
            {
                d = s * s * s;
            }
            else
            {
                d = Divider3 * (s - InverseOfWhitePointsDivider);
            }

            if (t >= WhitePointDivider)
            {
                e = t * t * t;
            }
            else
            {
                e = Divider3 * (t - InverseOfWhitePointsDivider);
            }

            if (y >= WhitePointDivider)
            {
                f = y * y * y;
            }
            else
            {
                f = Divider3 * (y - InverseOfWhitePointsDivider);
            }

            // Each channel is a fixed linear mix of d, e and f followed by a per-channel scale,
            // and the result can fall outside 0 to 1 before clamping.
            double r = (3.240449 * d + -1.537136 * e + -0.498531 * f) * 0.830026;
            double g = (-0.969265 * d + 1.876011 * e + 0.041556000709533691 * f) * 1.05452;
            double bb = (0.055643 * d + -0.204026 * e + 1.0572290000 * f) * 1.1003;
            // Clamping to 0..1 before Math.Sqrt keeps the root defined for negative values and
            // caps the byte: sqrt(1)*255+0.5=255.5, which the cast truncates to 255, so the +0.5
            // rounds to the nearest byte. For r=0.25 the root is 0.5, and 0.5*255+0.5 gives 128.
            rgb[rgbOffset] = (byte)(Math.Sqrt(r < 0 ? 0 : r > 1 ? 1 : r) * 255 + 0.5);
            rgb[rgbOffset + 1] = (byte)(Math.Sqrt(g < 0 ? 0 : g > 1 ? 1 : g) * 255 + 0.5);
            rgb[rgbOffset + 2] = (byte)(Math.Sqrt(bb < 0 ? 0 : bb > 1 ? 1 : bb) * 255 + 0.5);
        }

        /// <summary>
        /// Repeats ConvertToRgb's arithmetic step for step but stores the clamped, square-rooted
        /// channels as doubles between 0 and 1 instead of bytes, so any change to one formula has
        /// to be made in the other as well.
        /// </summary>
        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];
            double t = (l + 16) / 116;
            double s = t + a / 500;
            double y = t - b / 200;
            double d;
            double e;
            double f;
            if (s >= WhitePointDivider)
            {
                d = s * s * s;
            }
            else
            {
                d = Divider3 * (s - InverseOfWhitePointsDivider);
            }

            if (t >= WhitePointDivider)
            {
                e = t * t * t;
            }
            else
            {
                e = Divider3 * (t - InverseOfWhitePointsDivider);
            }

            if (y >= WhitePointDivider)
            {
                f = y * y * y;
            }
            else
            {
                f = Divider3 * (y - InverseOfWhitePointsDivider);
            }

            double r = (3.240449 * d + -1.537136 * e + -0.498531 * f) * 0.830026;
            double g = (-0.969265 * d + 1.876011 * e + 0.041556000709533691 * f) * 1.05452;
            double bb = (0.055643 * d + -0.204026 * e + 1.0572290000 * f) * 1.1003;
            // The three results are written at deviceColorOffset, deviceColorOffset+1 and
            // deviceColorOffset+2, so the target array needs room for all three.
            deviceColor[deviceColorOffset] = Math.Sqrt(r < 0 ? 0 : r > 1 ? 1 : r);
            deviceColor[deviceColorOffset + 1] = Math.Sqrt(g < 0 ? 0 : g > 1 ? 1 : g);
            deviceColor[deviceColorOffset + 2] = Math.Sqrt(bb < 0 ? 0 : bb > 1 ? 1 : bb);
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Reads components[0] through components[2] as L, A and B; a shorter array throws
            // IndexOutOfRangeException, and any extra entries are ignored.
            return new PdfLabColor(this) { L = components[0], A = components[1], B = components[2] };
        }

    }
}
