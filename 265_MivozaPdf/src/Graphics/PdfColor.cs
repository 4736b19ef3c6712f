using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines methods to support the comparison of objects for equality and 
    /// calculation of hash code  based upon consutuent color components values and color space,
    /// in which colors defined.
    /// </summary>
    public abstract partial class PdfColor
    {
        #region Fields
        PdfColorSpace m_colorSpace;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfColor class with color space. 
        /// </summary>
        /// <param name="colorSpace">Color space the color defined in.</param>
        public PdfColor(PdfColorSpace colorSpace)
        {
            // Every color needs a space, since component counts and RGB conversion come from it.
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null.");
            }
            m_colorSpace = colorSpace;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets color space.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return m_colorSpace;
            }
        }

        /// <summary>
        /// Gets the color component values in double array.
        /// </summary>
        internal double[] ComponentValues
        {
            get
            {
                // Sized by the space's component count, and the subclass fills it starting at
                // index 0. If the subclass writes more, for example a DeviceN color with more
                // values than the space count, this throws.
                double[] colorComponents = new double[m_colorSpace.ColorComponentCount];
                var result = WriteComponents(colorComponents, 0);
                return colorComponents;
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
            // The base class never compares equal, even to itself. Subclasses override this for
            // value equality.
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Subclasses write their components at the offset and return the count. The base writes
        /// nothing.
        /// </summary>
        internal virtual int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            return 0;
        }

        internal bool ConnectProcess(double[] addressPosition)
        {
            return false;
        }

        /// <summary>
        /// Converts this color to PdfRgbColor.
        /// </summary>
        /// <returns>PdfRgbColor</returns>
        public virtual PdfRgbColor ToRgbColor()
        {
            // Goes through the space's shared work buffer, so it is not safe for concurrent use on
            // one space.
            return m_colorSpace.ConvertToRgbColor(ComponentValues);
        }

        /// <summary>
        /// Creates color that is copy of this instance.
        /// </summary>
        /// <returns>PdfColor copy</returns>
        public virtual PdfColor Copy()
        {
            // The base returns null. Only subclasses produce real copies.
            return null;
        }

        #endregion
    }
}
