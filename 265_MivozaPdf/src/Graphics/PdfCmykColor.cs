using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents CYMK color for use by the PdfGraphics.
    /// </summary>
    public class PdfCmykColor : PdfColor
    {
        #region Fields
        /// <summary>
        /// A default instance is K=1 with the other components 0, which is full black.
        /// </summary>
        double m_c;
        double m_m;
        double m_y;
        double m_k;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfCmykColor class. 
        /// </summary>
        public PdfCmykColor()
            : base(new PdfCmykColorSpace())
        {
            this.m_k = 1;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCmykColor class, using the specified CMYK Values. 
        /// </summary>
        /// <param name="c">The cyan.</param>
        /// <param name="m">The magenta.</param>
        /// <param name="y">The yellow.</param>
        /// <param name="k">The black.</param>
        public PdfCmykColor(double c, double m, double y, double k)
            : this()
        {
            this.m_c = c;
            this.m_m = m;
            this.m_y = y;
            this.m_k = k;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the cyan component value.
        /// </summary>
        /// <value>The Cyan component value.</value>
        public double C
        {
            get
            {
                return m_c;
            }

            set
            {
                // Values outside 0..1 throw, and the stored value stays unchanged.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("C", "Value must be between 0 and 1");
                }
                m_c = value;
            }
        }

        /// <summary>
        /// Gets or sets the magenta component value.
        /// </summary>
        /// <value>The Magenta component value.</value>
        public double M
        {
            get
            {
                return m_m;
            }

            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("M", "Value must be between 0 and 1");
                }
                m_m = value;
            }
        }

        /// <summary>
        /// Gets or sets the yellow component value.
        /// </summary>
        /// <value>The Yellow component value.</value>
        public double Y
        {
            get
            {
                return m_y;
            }

            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Y", "Value must be between 0 and 1");
                }
                m_y = value;
            }
        }

        /// <summary>
        /// Gets or sets the black component value.
        /// </summary>
        /// <value>The black component value.</value>
        public double K
        {
            get
            {
                return m_k;
            }

            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("K", "Value must be between 0 and 1");
                }
                m_k = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object. 
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            PdfCmykColor cmykColor = obj as PdfCmykColor;
            if (cmykColor == null)
            {
                return false;
            }

            // Compares exact doubles, with no tolerance.
            if (cmykColor.C == m_c && cmykColor.M == m_m && cmykColor.Y == m_y && cmykColor.K == m_k)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Weighted sum used as the hash. Colors that are equal give equal sums, and different
            // colors may collide.
            return (m_c * 1000 + m_m * 100 + m_y * 10 + m_k).GetHashCode();
        }

        /// <summary>
        /// Creates color that is copy of this instance.
        /// </summary>
        /// <returns>PdfColor copy</returns>
        public override PdfColor Copy()
        {
            return new PdfCmykColor(m_c, m_m, m_y, m_k);
        }
        #endregion

        /// <summary>
        /// Writes four components at the offset and returns how many were written. The caller's
        /// array needs offset+4 room.
        /// </summary>
        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            addressPosition[activeWrapper] = m_c;
            addressPosition[activeWrapper + 1] = m_m;
            addressPosition[activeWrapper + 2] = m_y;
            addressPosition[activeWrapper + 3] = m_k;
            return 4;
        }
    }
}
