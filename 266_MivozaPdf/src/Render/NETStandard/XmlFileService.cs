/*
 * Fills a span by bilinear filtering of an image with four bytes per pixel, and can take its alpha
 * from a second span generator. All four channels are blended from four neighbours with 24.8
 * fixed-point weights. When a mask generator is given, it first renders the same span into a
 * scratch array. After the loop, each output pixel keeps its colour while its alpha byte is
 * rebuilt from the mask.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class XmlFileService : ConnectionContext
    {
        /// <summary>
        /// Optional; when null, the alpha computed from the image's own fourth byte is kept.
        /// </summary>
        private ConnectionContext childOutput;

        internal XmlFileService(PdfVisualImage image, AddinOptions scanner, byte alpha, ConnectionContext mask)
            : base(image, scanner, alpha)
        {
            this.messageAvailable = 4;
            this.childOutput = mask;
        }

        internal override void GenerateSpan(int[] pixels, int offset, int x, int y, int count)
        {
            scanner.Begin(x + this.cancelPosition, y + this.childName, count);
            byte[] data = ((PdfImageStream)this.image.ImageStream).Strips[0];
            int width = image.Width;
            int height = image.Height;
            int[] sums = new int[4];
            // Mask output for this span, indexed from 0, while pixels is indexed from start.
            int[] maskPixels = new int[count];
            int index;
            int start = offset;
            if (this.childOutput != null)
            {
                this.childOutput.GenerateSpan(maskPixels, 0, x, y, count);
            }
            do
            {
                int fx = 0;
                int fy = 0;
                scanner.GetCoordinates(ref fx, ref fy);
                // Half a pixel is subtracted so that cellX and cellY name the upper-left
                // neighbour, and fx and fy give the distance past its centre in 256ths.
                fx -= this.rootCancel;
                fy -= this.parentFont;
                int cellX = fx >> 8;
                int cellY = fy >> 8;
                // 32768 is half the 65536 total weight, so the final >> 16 rounds.
                sums[0] = (sums[1] = (sums[2] = (sums[3] = generatorCount * generatorCount >> 1)));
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
                // Uses the same clamped, bottom-up indexing as the other generators at four bytes
                // per pixel; index++ steps through the four channel bytes.
                index = ((image.Height - sy - 1) * width + sx) * this.messageAvailable;
                weight = (generatorCount - fx) * (generatorCount - fy);
                sums[0] += weight * (data[index++]);
                sums[1] += weight * (data[index++]);
                sums[2] += weight * (data[index++]);
                sums[3] += weight * (data[index]);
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
                sums[2] += weight * (data[index++]);
                sums[3] += weight * (data[index]);
                // Back to the clamped left column for the lower row.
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
                sums[2] += weight * (data[index++]);
                sums[3] += weight * (data[index]);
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
                sums[2] += weight * (data[index++]);
                sums[3] += weight * (data[index]);
                // Here the alpha is a * alpha / 255, truncated: a of 200 with alpha 128 gives
                // 25600 / 255 = 100.
                pixels[offset] = (((sums[3] >> 16) * alpha / 255) << 24) + ((sums[0] >> 16) << 16) + ((sums[1] >> 16) << 8) + (sums[2] >> 16);
                offset++;
                scanner = AddinOptions.Next(scanner);
                count--;
            }
            while (count > 0);
            // Runs only when a mask generator exists; maskPixels keeps the original count, while
            // count itself was used up by the loop.
            if (this.childOutput != null)
            {
                for (int i = 0; i < maskPixels.Length; i++)
                {
                    // Masking with 16777215 keeps the low 24 colour bits. The mask pixel's low
                    // byte, scaled by alpha, replaces the alpha byte entirely: mask 255 with alpha
                    // 255 gives (65025 + 255) >> 8 = 255.
                    pixels[start + i] = (pixels[start + i] & 16777215) + ((((maskPixels[i] & 255) * alpha + 255) >> 8) << 24);
                }
            }
        }
    }
}
