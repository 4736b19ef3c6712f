using System;
using System.Linq;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents DeviceN color for use by the PdfGraphics.
    /// </summary>
    public class PdfDeviceNColor : PdfColor
    {
        #region Fields
        double[] m_colors;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfDeviceNColor class with the specified color space.
        /// </summary>
        /// <param name="colorSpace">The DeviceN color space for the color.</param>
        public PdfDeviceNColor(PdfDeviceNColorSpace colorSpace)
            : base(colorSpace)
        {
            // Unreachable after the base check, because the base already throws on null.
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
            // Starts with one component, whatever the number of colorants.
            m_colors = new double[1];
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets array of colors components.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when ColorComponents is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when ColorComponents
        /// array length not equal to the number of DeviceN colorant names.</exception>
        public double[] ColorComponents
        {
            get
            {
                return m_colors;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorComponents", "ColorComponents cannot be null.");
                }

                var deviceNColorSpace = this.ColorSpace as PdfDeviceNColorSpace;
                // The length must match the colorant count. The array is stored by reference, so
                // later changes by the caller show through.
                if (value.Length != deviceNColorSpace.ColorantNames.Count)
                {
                    throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents length must be equal to the number of DeviceN colorant names.");
                }

                m_colors = value;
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
            PdfDeviceNColor color = obj as PdfDeviceNColor;
            if (color == null)
            {
                return false;
            }

            // Colors in spaces that are not equal never compare equal, even with the same values.
            if (!(this.ColorSpace.Equals(color.ColorSpace)))
            {
                return false;
            }

            if (this.ColorComponents.Length != color.ColorComponents.Length)
            {
                return false;
            }

            bool colorComponentsAreEqual = true;
            //colors equality
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                // Compares exact doubles, with no tolerance.
                if (ColorComponents[i] != color.ColorComponents[i])
                {
                    colorComponentsAreEqual = false;
                    break;
                }
            }

            return colorComponentsAreEqual;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            int shift = 1;
            double sum = 0;

            // Each component gets a tenfold larger weight, so the weights for many components grow
            // very large. Hash collisions are possible.
            for (int i = 0; i < m_colors.Length; i++)
            {
                sum += ((double)m_colors[i] * shift);
                shift *= 10;
            }

            return sum.GetHashCode();
        }

        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            var elementCount = m_colors.Length;
            // Copies every stored component, so the target needs offset plus length room.
            Array.Copy(m_colors, 0, addressPosition, activeWrapper, elementCount);
            return elementCount;
        }

        /// <summary>
        /// Creates color that is copy of this instance.
        /// </summary>
        /// <returns>PdfColor copy</returns>
        public override PdfColor Copy()
        {
            PdfDeviceNColor result = new PdfDeviceNColor(this.ColorSpace as PdfDeviceNColorSpace);
            // The new array has the same length and is stored directly, whatever the colorant count.
            result.m_colors = new double[m_colors.Length];
            Array.Copy(m_colors, result.m_colors, m_colors.Length);
            return result;
        }
        #endregion
    }
}
