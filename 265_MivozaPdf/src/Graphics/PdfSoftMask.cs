// Missing from the shipped part: written for the build from its callers. A soft mask made from
// a grayscale image: its samples are the alpha of the image it masks.
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfSoftMask
    {
        public PdfSoftMask(PdfImage maskImage)
        {
            if (maskImage == null)
                throw new ArgumentNullException(nameof(maskImage));
            if (maskImage.ColorSpace != null && maskImage.ColorSpace.ColorComponentCount != 1)
                throw new ArgumentException("A soft mask image must be grayscale.", nameof(maskImage));
            MaskStream = maskImage.ImageStream;
            MaskStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;
        }

        /// <summary>The mask image stream.</summary>
        internal PdfCosStream MaskStream { get; }
    }
}
