using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents device CMYK color space.
    /// </summary>
    public class PdfCmykColorSpace : PdfColorSpace
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfCmykColorSpace class.
        /// </summary>
        public PdfCmykColorSpace()
            : base(PdfNames.DeviceCMYK)
        {
            type = PdfColorSpaceType.Cmyk;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether objects is equivalent to this.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// true if objects is equivalent to this; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Every DeviceCMYK space is equal to every other, whatever CosObject it wraps.
            return obj is PdfCmykColorSpace;
        }

        /// <summary>
        /// The fixed resource name replaces the random per-instance name that the base class
        /// generates.
        /// </summary>
        internal override string Name
        {
            get
            {
                return "/DeviceCMYK";
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Every DeviceCMYK space is equal to every other, so all share one hash code.
            return typeof(PdfCmykColorSpace).GetHashCode();
        }

        #endregion

        #region Properties

        /// <summary>
        /// <see cref="PdfColorSpace.ColorComponentCount"/>
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                return 4;
            }
        }

        internal override PdfColorSpaceType NavigateWindow
        {
            get
            {
                return PdfColorSpaceType.Cmyk;
            }
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            double r = 0;
            double g = 0;
            double b = 0;

            PdfColorUtility.ConvertCmykToRgb(color, colorOffset, ref r, ref g, ref b);
            // The utility returns values that are roughly 0..1. The +0.5 rounds to nearest, with
            // no clamp before the byte cast.
            rgb[rgbOffset] = (byte)((r * 255) + 0.5);
            rgb[rgbOffset + 1] = (byte)((g * 255) + 0.5);
            rgb[rgbOffset + 2] = (byte)((b * 255) + 0.5);
        }

        /// <summary>
        /// CMYK components are copied unchanged, four of them, with no conversion.
        /// </summary>
        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            deviceColor[deviceColorOffset] = color[colorOffset];
            deviceColor[deviceColorOffset + 1] = color[colorOffset + 1];
            deviceColor[deviceColorOffset + 2] = color[colorOffset + 2];
            deviceColor[deviceColorOffset + 3] = color[colorOffset + 3];
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Uses the constructor, so the components skip the 0..1 range checks.
            return new PdfCmykColor(components[0], components[1], components[2], components[3]);
        }

    }
}
