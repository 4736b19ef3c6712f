using System;
using System.Linq;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Provides helper methods.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PdfColorUtility
    {
        #region Methods
        /// <summary>
        /// Converts cmyk color to rgb color.
        /// </summary>
        /// <param name="cmyk">Input byte array representing c, m, y, k components where
        /// c is in cmyk[cmykOffset], m is in cmyk[cmykOffset + 1], y is in cmyk[cmykOffset + 2],
        /// k is in cmyk[cmykOffset + 3] .</param>
        /// <param name="cmykOffset">Specifies position of c in cmyk array.</param>
        /// <param name="rgb">Output byte array representing r, g, b components where
        /// r is in rgb[rgbOffset], g is in rgb[rgbOffset + 1], b is in rgb[rgbOffset + 2].</param>
        /// <param name="rgbOffset">Specifies position of r in rgb array.</param>
        public static void ConvertCmykToRgb(byte[] cmyk, int cmykOffset, byte[] rgb, int rgbOffset)
        {
            // Inverts the bytes so 255 means no ink. The polynomial then works on these inverted
            // values.
            double c = 255 - cmyk[cmykOffset];
            double m = 255 - cmyk[cmykOffset + 1];
            double y = 255 - cmyk[cmykOffset + 2];
            double k = 255 - cmyk[cmykOffset + 3];

            double r = 80 + 0.5882 * c - 0.3529 * m - 0.1373 * y + 0.00185 * c * m + 0.00046 * y * c;
            double g = 66 - 0.1961 * c + 0.2745 * m - 0.0627 * y + 0.00215 * c * m + 0.00008 * y * c + 0.00062 * y * m;
            double b = 86 - 0.3255 * c - 0.1569 * m + 0.1647 * y + 0.00046 * c * m + 0.00123 * y * c + 0.00215 * y * m;
            // Scales by the inverted K, adds 0.5 so the byte cast rounds, and clamps each channel
            // to 0..255.
            r = r * k / 255 + 0.5;
            if (r > 255)
                r = 255;
            if (r < 0)
                r = 0;
            g = g * k / 255 + 0.5;
            if (g > 255)
                g = 255;
            if (g < 0)
                g = 0;
            b = b * k / 255 + 0.5;
            if (b > 255)
                b = 255;
            if (b < 0)
                b = 0;

            rgb[rgbOffset] = (byte)r;
            rgb[rgbOffset + 1] = (byte)g;
            rgb[rgbOffset + 2] = (byte)b;
        }

        /// <summary>
        /// Converts cmyk color to rgb color.
        /// </summary>
        /// <param name="cmyk">Input double array representing c, m, y, k components where
        /// c is in cmyk[cmykOffset], m is in cmyk[cmykOffset + 1], y is in cmyk[cmykOffset + 2],
        /// k is in cmyk[cmykOffset + 3] .</param>
        /// <param name="cmykOffset">Specifies position of c in cmyk array.</param>
        /// <param name="r">Output double value representing r component.</param>
        /// <param name="g">Output double value representing g component.</param>
        /// <param name="b">Output double value representing b component.</param>
        public static void ConvertCmykToRgb(double[] cmyk, int cmykOffset, ref double r, ref double g, ref double b)
        {
            // The 1-x values are the complements of each ink. Each term below is one corner of the
            // four-ink cube, weighted by how close the input is to it, with its own RGB.
            double r1 = 1 - cmyk[cmykOffset];
            double g1 = 1 - cmyk[cmykOffset + 1];
            double b1 = 1 - cmyk[cmykOffset + 2];
            double k1 = 1 - cmyk[cmykOffset + 3];

            // The no-ink corner is white, so C=M=Y=K=0 gives r=g=b=1.
            double value = r1 * g1 * b1 * k1;
            r = g = b = value;

            value = r1 * g1 * b1 * cmyk[cmykOffset + 3];
            r += 0.1373 * value;
            g += 0.1216 * value;
            b += 0.1255 * value;

            value = r1 * g1 * cmyk[cmykOffset + 2] * k1;
            r += value;
            g += 0.9490 * value;

            value = r1 * g1 * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            r += 0.1098 * value;
            g += 0.1020 * value;

            value = r1 * cmyk[cmykOffset + 1] * b1 * k1;
            r += 0.9255 * value;
            b += 0.5490 * value;

            value = r1 * cmyk[cmykOffset + 1] * b1 * cmyk[cmykOffset + 3];
            r += 0.1412 * value;

            value = r1 * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k1;
            r += 0.9294 * value;
            g += 0.1098 * value;
            b += 0.1412 * value;

            value = r1 * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            r += 0.1333 * value;

            // The all-four-inks corner adds nothing, so full coverage gives black. Inputs in 0..1
            // keep the result within 0..1.
            value = cmyk[cmykOffset] * g1 * b1 * k1;
            g += 0.6784 * value;
            b += 0.9373 * value;

            value = cmyk[cmykOffset] * g1 * b1 * cmyk[cmykOffset + 3];
            g += 0.0588 * value;
            b += 0.1412 * value;

            value = cmyk[cmykOffset] * g1 * cmyk[cmykOffset + 2] * k1;
            g += 0.6510 * value;
            b += 0.3137 * value;

            value = cmyk[cmykOffset] * g1 * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            g += 0.0745 * value;

            value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * b1 * k1;
            r += 0.1804 * value;
            g += 0.1922 * value;
            b += 0.5725 * value;

            value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * b1 * cmyk[cmykOffset + 3];
            b += 0.0078 * value;

            value = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * k1;
            r += 0.2118 * value;
            g += 0.2119 * value;
            b += 0.2235 * value;
        }

        /// <summary>
        /// Determines 'pure' color based on values provided by user.
        /// </summary>
        /// <param name="c">User-defined cyan component.</param>
        /// <param name="m">User-defined magenta component.</param>
        /// <param name="y">User-defined yellow component.</param>
        /// <param name="cNew">'Pure' cyan component.</param>
        /// <param name="mNew">'Pure' magenta component.</param>
        /// <param name="yNew">'Pure' yellow component.</param>
        /// <param name="k">'Pure' black component.</param>
        internal static void GetPureColor(double c, double m, double y, out double cNew, out double mNew, out double yNew, out double k)
        {
            // Zero C, M and Y would make K 1 and divide by zero below, so pure black is returned
            // directly.
            if (c == 0 && m == 0 && y == 0)
            {
                cNew = mNew = yNew = 0;
                k = 1;
                return;
            }
            // For example, c=0.2, m=0.5 and y=0.4 give k=0.5, cNew=0.6, mNew=0 and yNew=0.2.
            k = 1 - Math.Max(c, Math.Max(m, y));
            cNew = (1 - c - k) / (1 - k);
            mNew = (1 - m - k) / (1 - k);
            yNew = (1 - y - k) / (1 - k);
        }
        #endregion
    }
}
