// Stand-in for Aspose.PDF (paid, not served for use here): the page devices that render a page to an
// image. Rendering is handed on to PDFtoImage (PDFium through SkiaSharp); the JPEG is encoded by SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Aspose.Pdf.Devices
{
    public abstract class PageDevice
    {
        public abstract void Process(Page page, Stream output);
    }

    public abstract class ImageDevice : PageDevice
    {
        protected ImageDevice(Resolution resolution)
        {
            Resolution = resolution ?? throw new ArgumentNullException(nameof(resolution));
        }

        public Resolution Resolution { get; }

        /// <summary>Renders the page at the device's resolution.</summary>
        protected SKBitmap Render(Page page)
        {
            var options = new PDFtoImage.RenderOptions(Dpi: Resolution.X, WithAnnotations: true);
            return PDFtoImage.Conversion.ToImage(page.Document.ToBytes(), (Index)(page.Number - 1), null, options);
        }
    }

    public sealed class JpegDevice : ImageDevice
    {
        public JpegDevice(Resolution resolution, int quality) : base(resolution)
        {
            Quality = quality;
        }

        public int Quality { get; }

        public override void Process(Page page, Stream output)
        {
            using var bitmap = Render(page);
            using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, Quality);
            data.SaveTo(output);
        }
    }
}
