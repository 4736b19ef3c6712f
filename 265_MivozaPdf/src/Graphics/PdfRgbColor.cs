// Missing from the shipped part: written for the build from its callers, after PdfCmykColor.
using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// A DeviceRGB color with byte components; two colors with the same components are equal.
    /// </summary>
    public class PdfRgbColor : PdfColor
    {
        /// <summary>
        /// Components are held as bytes, 0 to 255 each.
        /// </summary>
        byte m_r;
        byte m_g;
        byte m_b;

        /// <summary>
        /// Each color gets its own new DeviceRGB space, and its components start at zero.
        /// </summary>
        public PdfRgbColor()
            : base(new PdfRgbColorSpace())
        {
        }

        public PdfRgbColor(byte r, byte g, byte b)
            : this()
        {
            m_r = r;
            m_g = g;
            m_b = b;
        }

        public PdfRgbColor(System.Drawing.Color color)
            : this(color.R, color.G, color.B)
        {
        }

        /// <summary>
        /// Every read returns a new instance, so changing a component on the result never affects
        /// later reads.
        /// </summary>
        public static PdfRgbColor Black => new PdfRgbColor(0, 0, 0);

        public static PdfRgbColor White => new PdfRgbColor(255, 255, 255);

        public byte R
        {
            get => m_r;
            set => m_r = value;
        }

        public byte G
        {
            get => m_g;
            set => m_g = value;
        }

        public byte B
        {
            get => m_b;
            set => m_b = value;
        }

        /// <summary>The components scaled to 0..1, in R, G, B order.</summary>
        internal double[] NormalizedValues => new double[] { m_r / 255.0, m_g / 255.0, m_b / 255.0 };

        /// <summary>
        /// Equal only to another PdfRgbColor with the same three bytes; the color space is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            PdfRgbColor rgbColor = obj as PdfRgbColor;
            return rgbColor != null && rgbColor.R == m_r && rgbColor.G == m_g && rgbColor.B == m_b;
        }

        public override int GetHashCode()
        {
            // Packs the bytes as 0xRRGGBB, so distinct colors never share a hash, e.g. (1, 2, 3)
            // gives 65536 + 512 + 3 = 66051.
            return (m_r << 16) | (m_g << 8) | m_b;
        }

        public static bool operator ==(PdfRgbColor a, PdfRgbColor b)
        {
            // The reference check comes first so two nulls compare equal; exactly one null
            // compares unequal.
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(PdfRgbColor a, PdfRgbColor b) => !(a == b);

        public override PdfColor Copy()
        {
            // Returns a separate instance, so later changes to either color leave the other
            // untouched.
            return new PdfRgbColor(m_r, m_g, m_b);
        }

        public override PdfRgbColor ToRgbColor()
        {
            return new PdfRgbColor(m_r, m_g, m_b);
        }

        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            // Writes the three components scaled to 0..1 starting at the given index, e.g. 255
            // becomes 1.0, and returns 3, the number of slots filled.
            addressPosition[activeWrapper] = m_r / 255.0;
            addressPosition[activeWrapper + 1] = m_g / 255.0;
            addressPosition[activeWrapper + 2] = m_b / 255.0;
            return 3;
        }
    }
}
