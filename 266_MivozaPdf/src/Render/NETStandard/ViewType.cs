/*
 * Fills a span by nearest-neighbour sampling of an image with three bytes per pixel, giving every
 * output pixel the constant alpha.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class ViewType : ConnectionContext
    {
        internal ViewType(PdfVisualImage image, AddinOptions scanner, byte alpha)
            : base(image, scanner, alpha)
        {
            this.messageAvailable = 3;
        }

        internal override void GenerateSpan(int[] pixels, int offset, int x, int y, int count)
        {
            scanner.Begin(x + this.cancelPosition, y + this.childName, count);
            byte[] data = ((PdfImageStream)this.image.ImageStream).Strips[0];
            int width = image.Width;
            int height = image.Height;
            do
            {
                int index;
                int fx = 0;
                int fy = 0;
                scanner.GetCoordinates(ref fx, ref fy);
                // The integer part of each fixed-point coordinate selects the source pixel, and
                // results outside the image are clamped to its edge.
                int sx = fx >> 8;
                int sy = fy >> 8;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                if (sy < 0) 
                {
                    sy = 0;
                }
                if (sy >= height)
                {
                    sy = height - 1;
                }
                // Three bytes per pixel, with rows taken from the end of the buffer: in a 4-row,
                // 10-wide image, sx 1 and sy 0 give (3*10 + 1)*3 = 93.
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                // Bytes 0, 1 and 2 become bits 16, 8 and 0; the alpha byte comes from the
                // constructor, not from the data.
                pixels[offset] = (this.alpha << 24) + (data[index] << 16) + (data[index + 1] << 8) + data[index + 2];
                offset++;
                scanner = AddinOptions.Next(scanner);
                count--;
            }
            while (count > 0);
        }
    }
}
