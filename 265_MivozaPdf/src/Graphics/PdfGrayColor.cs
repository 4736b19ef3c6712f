// Missing from the shipped part: written for the build from its callers, after PdfCmykColor.
using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// A DeviceGray color: 0 is black and 1 is white.
    /// </summary>
    public class PdfGrayColor : PdfColor
    {
        double m_g;

        public PdfGrayColor()
            : base(new PdfGrayColorSpace())
        {
        }

        public PdfGrayColor(double g)
            : this()
        {
            m_g = g;
        }

        public double G
        {
            get => m_g;
            set
            {
                // Values outside 0..1 throw, and the stored value stays unchanged.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("G", "Value must be between 0 and 1");
                }
                m_g = value;
            }
        }

        public override bool Equals(object obj)
        {
            PdfGrayColor grayColor = obj as PdfGrayColor;
            return grayColor != null && grayColor.G == m_g;
        }

        public override int GetHashCode()
        {
            return m_g.GetHashCode();
        }

        public override PdfColor Copy()
        {
            return new PdfGrayColor(m_g);
        }

        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            addressPosition[activeWrapper] = m_g;
            return 1;
        }
    }
}
