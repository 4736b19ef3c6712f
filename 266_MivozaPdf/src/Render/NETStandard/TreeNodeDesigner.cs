/*
 * Fills a span by bilinear filtering of an image with three bytes per pixel, reading the first
 * strip directly and giving every output pixel the constant alpha. It uses the scanner like the
 * other generators: Begin once, then read, blend and advance once per pixel.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class TreeNodeDesigner : ConnectionContext
    {
        internal TreeNodeDesigner(PdfVisualImage image, AddinOptions scanner, byte alpha)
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
            int[] sums = new int[3];
            do
            {
                int index;
                int fx = 0;
                int fy = 0;
                scanner.GetCoordinates(ref fx, ref fy);
                // Removing half a pixel first means a sample exactly on a source pixel centre gets
                // fraction 0 and takes that pixel alone; a sample at 10.75 pixels (2752) becomes
                // 2624, which is cell 10 with fx 64.
                fx -= this.rootCancel;
                fy -= this.parentFont;
                int cellX = fx >> 8;
                int cellY = fy >> 8;
                // Starting each channel at 32768 makes the closing >> 16 round to the nearest
                // value, since the four weights total 65536.
                sums[0] = (sums[1] = (sums[2] = (generatorCount * generatorCount >> 1)));
                fx &= namesLength;
                fy &= namesLength;
                int weight;
                int sx = cellX;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                int sy = cellY;
                if (sy < 0) 
                {
                    sy = 0;
                }
                if (sy >= height)
                {
                    sy = height - 1;
                }
                // Rows are taken from the end of the buffer upward at three bytes per pixel, and
                // index++ walks the three channel bytes of that pixel.
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                // With fx 64 and fy 192 the four weights are 192*64 = 12288, 64*64 = 4096, 192*192
                // = 36864 and 64*192 = 12288, which together make 65536.
                weight = (generatorCount - fx) * (generatorCount - fy);
                sums[0] += weight * (data[index++]);
                sums[1] += weight * (data[index++]);
                sums[2] += weight * (data[index]);
                // Upper-right neighbour; sy still holds the clamped upper row.
                sx = cellX + 1;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                weight = fx * (generatorCount - fy);
                sums[0] += weight * (data[index++]);
                sums[1] += weight * (data[index++]);
                sums[2] += weight * (data[index]);
                // The lower row needs sx reset to the clamped left column, because the previous
                // step moved it right.
                sx = cellX;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                sy = cellY + 1;
                if (sy < 0) 
                {
                    sy = 0;
                }
                if (sy >= height)
                {
                    sy = height - 1;
                }
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                weight = (generatorCount - fx) * fy;
                sums[0] += weight * (data[index++]);
                sums[1] += weight * (data[index++]);
                sums[2] += weight * (data[index]);
                sx = cellX + 1;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                weight = fx * fy;
                sums[0] += weight * (data[index++]);
                sums[1] += weight * (data[index++]);
                sums[2] += weight * (data[index]);
                // Each sum is at most 255*65536 + 32768, so >> 16 yields a byte; the constant
                // alpha fills the top byte.
                pixels[offset] = (this.alpha << 24) + ((sums[0] >> 16) << 16) + ((sums[1] >> 16) << 8) + (sums[2] >> 16);
                offset++;
                scanner = AddinOptions.Next(scanner);
                count--;
            }
            while (count > 0);
        }
    }
}
