/*
 * Fills a span by bilinear filtering over a palette-indexed image. SearchIcon maps a source pixel
 * to a palette entry; it returns 0 here and is overridden to read real indices. Four neighbouring
 * entries are blended with fixed-point weights and written as one packed int per pixel, with the
 * alpha scaled by the constant alpha.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class MenuService : ConnectionContext
    {
        /// <summary>
        /// Palette with four bytes per entry; the first three go to bits 16, 8 and 0 of the output,
        /// and the fourth becomes alpha.
        /// </summary>
        private byte[] childHandler;

        internal MenuService(PdfVisualImage image, AddinOptions scanner, byte[] palette, byte alpha)
            : base(image, scanner, alpha)
        {
            this.messageAvailable = 1;
            this.childHandler = palette;
        }

        internal virtual int SearchIcon(int x, int y)
        {
            return 0;
        }

        internal override void GenerateSpan(int[] pixels, int offset, int x, int y, int count)
        {
            scanner.Begin(x + this.cancelPosition, y + this.childName, count);
            int width = image.Width;
            int height = image.Height;
            int[] sums = new int[4];
            do
            {
                int fx = 0;
                int fy = 0;
                scanner.GetCoordinates(ref fx, ref fy);
                // Subtracting half a pixel (128) makes cellX the left neighbour and fx the
                // distance past its centre. A sample at 10.5 pixels (2688) becomes 2560, which is
                // cell 10 with fraction 0, so pixel 10 gets full weight.
                fx -= this.rootCancel;
                fy -= this.parentFont;
                int cellX = fx >> 8;
                int cellY = fy >> 8;
                // Each sum starts at 32768, half of the 65536 that the four weights always add up
                // to, so the final >> 16 rounds instead of truncating.
                sums[0] = (sums[1] = (sums[2] = (sums[3] = generatorCount * generatorCount >> 1)));
                fx &= namesLength;
                fy &= namesLength;
                int index;
                int weight;
                // Neighbours outside the image are clamped to the nearest edge pixel, so edges
                // repeat instead of reading outside the data.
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
                index = SearchIcon(sx, image.Height - sy - 1);
                // For fx 64 and fy 128 this weight is 192*128 = 24576, followed by 8192, 24576 and
                // 8192 for the right, lower and lower-right neighbours.
                weight = (generatorCount - fx) * (generatorCount - fy);
                sums[0] += weight * (childHandler[4 * index]);
                sums[1] += weight * (childHandler[4 * index + 1]);
                sums[2] += weight * (childHandler[4 * index + 2]);
                sums[3] += weight * (childHandler[4 * index + 3]);
                sx = cellX + 1;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                index = SearchIcon(sx, image.Height - sy - 1);
                weight = fx * (generatorCount - fy);
                sums[0] += weight * (childHandler[4 * index]);
                sums[1] += weight * (childHandler[4 * index + 1]);
                sums[2] += weight * (childHandler[4 * index + 2]);
                sums[3] += weight * (childHandler[4 * index + 3]);
                // sx was moved to the right neighbour, so the left column is clamped again for the
                // second row.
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
                index = SearchIcon(sx, image.Height - sy - 1);
                weight = (generatorCount - fx) * fy;
                sums[0] += weight * (childHandler[4 * index]);
                sums[1] += weight * (childHandler[4 * index + 1]);
                sums[2] += weight * (childHandler[4 * index + 2]);
                sums[3] += weight * (childHandler[4 * index + 3]);
                sx = cellX + 1;
                if (sx < 0)
                {
                    sx = 0;
                }
                if (sx >= width)
                {
                    sx = width - 1;
                }
                index = SearchIcon(sx, image.Height - sy - 1);
                weight = fx * fy;
                sums[0] += weight * (childHandler[4 * index]);
                sums[1] += weight * (childHandler[4 * index + 1]);
                sums[2] += weight * (childHandler[4 * index + 2]);
                sums[3] += weight * (childHandler[4 * index + 3]);
                // The alpha term is (255 + a * alpha) >> 8, which approximates division by 255: a
                // of 128 with alpha 255 gives (255 + 32640) >> 8 = 128.
                pixels[offset] = ((255 + ((sums[3] >> 16) * alpha) >> 8) << 24) + ((sums[0] >> 16) << 16) + ((sums[1] >> 16) << 8) + (sums[2] >> 16);
                offset++; 
                scanner = AddinOptions.Next(scanner);   
                count--;
            }
            while (count > 0);
        }
    }
}
