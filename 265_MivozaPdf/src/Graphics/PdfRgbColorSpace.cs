// Missing from the shipped part: written for the build from its callers, after PdfCmykColorSpace.
using System.ComponentModel;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// DeviceRGB space with three components per color, each a double meant to lie in 0..1; only
    /// the conversion to bytes clamps them, and the conversion to device components copies them as
    /// they are.
    /// </summary>
    public class PdfRgbColorSpace : PdfColorSpace
    {
        public PdfRgbColorSpace()
            : base(PdfNames.DeviceRGB)
        {
            type = PdfColorSpaceType.Rgb;
        }

        public override bool Equals(object obj)
        {
            // Every DeviceRGB space is equal to every other.
            return obj is PdfRgbColorSpace;
        }

        /// <summary>
        /// The hash comes from the type and not from the instance, so it agrees with Equals: every
        /// instance has the same hash and all instances fall into one dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof(PdfRgbColorSpace).GetHashCode();
        }

        internal override string Name
        {
            get
            {
                return "/DeviceRGB";
            }
        }

        public override int ColorComponentCount
        {
            get
            {
                return 3;
            }
        }

        internal override PdfColorSpaceType NavigateWindow
        {
            get
            {
                return PdfColorSpaceType.Rgb;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Reads three doubles starting at colorOffset and writes three bytes starting at
            // rgbOffset, with no bounds check, so both arrays need room for three slots; for
            // example (0.2, 0.5, 1.2) gives 51, 128 and 255.
            rgb[rgbOffset] = ToByte(color[colorOffset]);
            rgb[rgbOffset + 1] = ToByte(color[colorOffset + 1]);
            rgb[rgbOffset + 2] = ToByte(color[colorOffset + 2]);
        }

        internal static byte ToByte(double component)
        {
            // Out-of-range input is clamped instead of failing: -0.3 gives 0 and 1.7 gives 255.
            if (component <= 0) return 0;
            if (component >= 1) return 255;
            // Adding 0.5 before the truncating cast rounds to the nearest byte: 0.5 * 255 = 127.5,
            // plus 0.5 gives 128.
            return (byte)((component * 255) + 0.5);
        }

        internal override void UncheckTreeNode(double[] color, int colorOffset, double[] deviceColor, int deviceColorOffset)
        {
            // RGB is already a device space, so the components pass through unchanged and are not
            // clamped.
            deviceColor[deviceColorOffset] = color[colorOffset];
            deviceColor[deviceColorOffset + 1] = color[colorOffset + 1];
            deviceColor[deviceColorOffset + 2] = color[colorOffset + 2];
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Goes through ToByte, so the color keeps only 8-bit precision per channel; an array
            // with fewer than three entries throws IndexOutOfRangeException.
            return new PdfRgbColor(ToByte(components[0]), ToByte(components[1]), ToByte(components[2]));
        }
    }
}
