/*
 * Reads four-byte pixels from the image stream by seeking to (y * width + x) * 4, and writes a 255
 * byte after each pixel, so every pixel takes five bytes in the caller's buffer.
 */
using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Rendering.Core.PixelProviders;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class QueueSet : PixelProvider
    {
        internal QueueSet(PdfVisualImage image)
            : base(image)
        {
        }

        internal override void GetPixel(int x, int y, byte[] buffer, int offset)
        {
            // For x 3 and y 2 in a 10-wide image this gives (2*10 + 3) << 2 = 92.
            int position = (y * this.image.Width + x) << 2;
            ((Stream)this.image.ImageStream).Position = position;
            ((Stream)this.image.ImageStream).Read(buffer, offset, 4);
            buffer[offset + 4] = 255;
        }

        internal override void GetSpan(int x, int y, int count, byte[] buffer, int offset)
        {
            int position = 0;
            int index = 0;
            while (count-- > 0)
            {
                // Seeks again for every pixel; x advances so the run stays in row y.
                position = (y * this.image.Width + x) << 2;
                ((Stream)this.image.ImageStream).Position = position;
                ((Stream)this.image.ImageStream).Read(buffer, offset + 5 * index, 4);
                buffer[offset + 5 * index + 4] = 255;
                index++;
                x++;
            }
        }
    }
}
