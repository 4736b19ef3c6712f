// Missing from the shipped part: written for the build from its callers, after PdfCmykColorSpace.
using System.ComponentModel;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    public class PdfGrayColorSpace : PdfColorSpace
    {
        public PdfGrayColorSpace()
            : base(PdfNames.DeviceGray)
        {
            type = PdfColorSpaceType.Gray;
        }

        /// <summary>
        /// Equality ignores state, so any two instances compare equal; the type-based hash below
        /// matches this.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Every DeviceGray space is equal to every other.
            return obj is PdfGrayColorSpace;
        }

        public override int GetHashCode()
        {
            // Every instance returns the same hash, which keeps hashing consistent with Equals
            // treating all instances as equal.
            return typeof(PdfGrayColorSpace).GetHashCode();
        }

        internal override string Name
        {
            get
            {
                return "/DeviceGray";
            }
        }

        public override int ColorComponentCount
        {
            get
            {
                return 1;
            }
        }

        internal override PdfColorSpaceType NavigateWindow
        {
            get
            {
                return PdfColorSpaceType.Gray;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // The single gray component becomes one byte, and that byte is written to R, G and B,
            // so a gray always converts to a neutral RGB triple.
            byte g = PdfRgbColorSpace.ToByte(color[colorOffset]);
            rgb[rgbOffset] = g;
            rgb[rgbOffset + 1] = g;
            rgb[rgbOffset + 2] = g;
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            // Gray is already a device space, so its one component is copied across unchanged.
            deviceColor[deviceColorOffset] = color[colorOffset];
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Only the first component is read; any further entries in the array are ignored.
            return new PdfGrayColor(components[0]);
        }
    }
}
