// Missing from the shipped part: written for the build from its callers. The base of the image
// XObjects (PNG, TIFF, JPEG, raw): the image stream, its color space and size, an optional soft
// mask, the orientation the image is drawn in, and compressing its data with a filter.
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Graphics
{
    public abstract class PdfImage
    {
        private PdfCosStream imageStream;
        private PdfSoftMask mask;

        /// <summary>The color space of the image data.</summary>
        internal PdfColorSpace colorSpace;

        protected PdfImage()
        {
            imageStream = new PdfCosStream();
            imageStream[PdfNames.Type] = PdfNames.XObject;
            imageStream[PdfNames.Subtype] = PdfNames.Image;
        }

        /// <summary>The image XObject stream.</summary>
        internal PdfCosStream ImageStream
        {
            get => imageStream;
            set => imageStream = value;
        }

        public PdfCosDictionary CosDictionary => imageStream;

        public virtual int Width
        {
            get => imageStream.GetIntValOrDefault(PdfNames.Width, 0);
            set => imageStream[PdfNames.Width] = new PdfCosNumber(value);
        }

        public virtual int Height
        {
            get => imageStream.GetIntValOrDefault(PdfNames.Height, 0);
            set => imageStream[PdfNames.Height] = new PdfCosNumber(value);
        }

        public int BitsPerComponent => imageStream.GetIntValOrDefault(PdfNames.BitsPerComponent, 8);

        public PdfColorSpace ColorSpace => colorSpace ??= imageStream[PdfNames.ColorSpace] != null ? PdfColorSpace.CreateFromCosColorSpace(imageStream[PdfNames.ColorSpace]) : null;

        /// <summary>A soft mask (alpha) for the image, written as /SMask.</summary>
        public PdfSoftMask Mask
        {
            get => mask;
            set
            {
                mask = value;
                imageStream[PdfNames.SMask] = value?.MaskStream;
            }
        }

        /// <summary>How the stored pixels are turned when drawn (as in TIFF/EXIF orientation).</summary>
        public PdfImageOrientation Orientation { get; set; } = PdfImageOrientation.TopLeft;

        /// <summary>The width as drawn: a quarter-turned orientation swaps width and height.</summary>
        public int LogicalWidth => (int)Orientation >= 5 ? Height : Width;

        public int LogicalHeight => (int)Orientation >= 5 ? Width : Height;

        public PdfStructureElement StructureElement { get; set; }

        /// <summary>Compresses the image data with the filter (Flate or LZW); the data must not be filtered yet.</summary>
        public virtual void ApplyFilter(PdfFilterType pdfFilter)
        {
            if (imageStream[PdfNames.Filter] != null)
                throw new InvalidOperationException("The image data is already filtered.");
            PdfStream data = imageStream.InternalStream;
            if (data == null)
                return;
            data.Position = 0;
            imageStream.SetStreamContent(data, pdfFilter);
        }
    }
}
