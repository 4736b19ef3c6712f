/*
 * Fills a span by nearest-neighbour sampling of an image with four bytes per pixel, taking each
 * output alpha from the fourth source byte.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class DeploymentLayout : ConnectionContext
    {
        internal DeploymentLayout(PdfVisualImage image, AddinOptions scanner, byte alpha)
            : base(image, scanner, alpha)
        {
            this.messageAvailable = 4;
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
                // Dropping the eight fraction bits picks the source pixel that contains the sample
                // point; results outside the image are clamped to the edge pixel below.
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
                // Rows are addressed from the end of the buffer, so sy 0 reads the last stored
                // row. In a 5-row, 10-wide image, sy 0 and sx 2 give (4*10 + 2)*4 = 168.
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                pixels[offset] = (data[index + 3] << 24) + (data[index] << 16) + (data[index + 1] << 8) + data[index + 2];
                offset++;
                scanner = AddinOptions.Next(scanner);
                count--;
            }
            while (count > 0);
        }
    }
}
