/*
 * Turns an 8-bit gray surface into a packed 1-bit surface. It tests each pixel against 128 and
 * pushes the gap between the pixel and the chosen level onto pixels not yet visited, using a
 * weight table that subclasses supply. Pixels are visited row by row, left to right, and each
 * Binarize calls DiffuseError right after deciding a pixel, so the source bitmap is rewritten in
 * place as the scan advances. The two Binarize and DiffuseError pairs do the same work, one on a
 * flat array indexed y * width + x and one on per-row arrays.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfErrorDiffusionDitheringFilter : PdfBinarizationFilter
    {
        private PdfErrorDiffusionDitheringFilter()
        {
            threshold = 128;
        }

        /// <summary>
        /// Row 0 of the table weighs pixels to the right on the same row, and each later row weighs
        /// a run centered under the pixel one row further down. Every weight is later divided by
        /// the total summed here, so the table needs at least one row and a nonzero sum.
        /// </summary>
        protected PdfErrorDiffusionDitheringFilter(int[][] coefficients) : this()
        {
            this.coefficients = coefficients;
            coefficientSum = 0;
            for (int row = 0; row < coefficients.Length; row++)
            {
                for (int column = 0; column < coefficients[row].Length; column++)
                {
                    coefficientSum += coefficients[row][column];
                }
            }
        }

        internal override void Binarize(PdfByteRenderingSurface source, PdfBlackWhiteRenderingSurface destination)
        {
            int x, y;
            byte packed = 0;
            byte pixel = 0;
            byte bit = 0;
            int error = 0;
            int stride = (destination.surfaceWidth + 7) / 8;
            for (y = 0; y < source.surfaceHeight; y++)
            {
                for (x = 0; x < source.surfaceWidth; x++)
                {
                    pixel = source.Bitmap[y * source.surfaceWidth + x];
                    // A pixel at or above 128 sets its bit and carries pixel - 255, which is zero
                    // or negative. A darker pixel leaves the bit untouched and carries its own
                    // value.
                    if (pixel >= this.threshold)
                    {
                        bit = 1;
                        error = pixel - 255;
                    }
                    else
                    {
                        bit = 0;
                        error = pixel;
                    }
                    DiffuseError(error, source.Bitmap, x, y, source.surfaceWidth, source.surfaceHeight);
                    if (bit == 1)
                    {

                        // Bits are packed most significant first, in rows of ceil(width / 8)
                        // bytes: width 10 gives a stride of 2, and x = 9 sets bit 6 of byte 1.
                        // Bits are only ORed in, so unset pixels keep what the destination already
                        // held.
                        packed = destination.Bitmap[y * stride + x / 8];
                        packed = (byte)(packed | bit << (7 - x % 8));
                        destination.Bitmap[y * stride + x / 8] = packed;
                    }
                }
            }
        }

        internal void DiffuseError(int error, byte[] pixels, int x, int y, int width, int height)
        {
            int value;

            // Same-row weights go to x+1, x+2 and onward, stopping at the right edge. Division
            // truncates toward zero, and each sum is clamped to 0..255. Example: Floyd–Steinberg
            // with error 100 adds 700 / 16 = 43 to x+1.
            int[] weights = this.coefficients[0];

            int offset = 1;
            for (int k = 0, count = weights.Length; k < count; k++)
            {

                if (x + offset >= width)
                {
                    break;
                }

                value = pixels[y * width + x + offset] + error * weights[k] / this.coefficientSum;
                value = value < 0 ? 0 : (value > 255 ? 255 : value);

                pixels[y * width + x + offset] = (byte)value;

                offset++;

            }

            for (int rowIndex = 1; rowIndex < this.coefficients.Length; rowIndex++)
            {
                if (y + rowIndex >= height)
                {
                    break;
                }

                // y is a local copy, stepped down one row for each table row, so the caller's y is
                // unaffected.
                y++;

                weights = this.coefficients[rowIndex];
                int k = 0;
                int count = weights.Length;
                // A run of count weights starts at -(count / 2), so counts of 3 and 5 are
                // centered; a count of 2 covers x-1 and x. Under Floyd–Steinberg, error 100 adds
                // 18, 31 and 6 at x-1, x and x+1. Columns left of 0 are skipped, and the run ends
                // at the right edge.
                int column = -(count >> 1);
                for (; k < count; k++)
                {

                    if (x + column >= width)
                    {
                        break;
                    }

                    if (x + column >= 0)
                    {

                        value = pixels[y * width + x + column] + error * weights[k] / this.coefficientSum;
                        value = value < 0 ? 0 : (value > 255 ? 255 : value);

                        pixels[y * width + x + column] = (byte)value;
                    }

                    column++;
                }

            }
        }

        internal override void Binarize(PdfGray8StripRenderingSurface source, PdfBlackWhiteStripRenderingSurface destination)
        {
            int stride = (destination.surfaceWidth + 7) / 8;
            int x, y;
            byte packed, pixel, bit;
            int error;
            byte[][] rows = source.Bitmap;
            for (y = 0; y < source.surfaceHeight; y++)
            {
                byte[] row = rows[y];
                for (x = 0; x < source.surfaceWidth; x++)
                {
                    pixel = row[x];
                    if (pixel >= this.threshold)
                    {
                        bit = 1;
                        error = pixel - 255;
                    }
                    else
                    {
                        bit = 0;
                        error = pixel;
                    }
                    // Makes the same decision and packing as the flat version, but rows come from
                    // jagged arrays and each destination row is addressed by itself.
                    DiffuseError(error, rows, x, y, source.surfaceWidth, source.surfaceHeight);
                    if (bit == 1)
                    {

                        packed = destination.Bitmap[y][x / 8];
                        packed = (byte)(packed | bit << (7 - x % 8));
                        destination.Bitmap[y][x / 8] = packed;
                    }
                }
            }
        }

        internal void DiffuseError(int error, byte[][] pixels, int x, int y, int width, int height)
        {


            int value;

            int[] weights = this.coefficients[0];

            int offset = 1;
            for (int k = 0, count = weights.Length; k < count; k++)
            {

                if (x + offset >= width)
                {
                    break;
                }

                value = pixels[y][x + offset] + error * weights[k] / this.coefficientSum;
                value = value < 0 ? 0 : (value > 255 ? 255 : value);

                pixels[y][x + offset] = (byte)value;

                offset++;

            }

            for (int rowIndex = 1; rowIndex < this.coefficients.Length; rowIndex++)
            {
                if (y + rowIndex >= height)
                {
                    break;
                }

                y++;

                weights = this.coefficients[rowIndex];
                int k = 0; int count = weights.Length; int column = -(count >> 1);

                for (; k < count; k++)
                {

                    if (x + column >= width)
                    {
                        break;
                    }

                    if (x + column >= 0)
                    {

                        value = pixels[y][x + column] + error * weights[k] / this.coefficientSum;
                        value = value < 0 ? 0 : (value > 255 ? 255 : value);

                        pixels[y][x + column] = (byte)value;
                    }

                    column++;
                }

            }
        }

        /// <summary>
        /// threshold is fixed at 128 by the private constructor, and coefficients and
        /// coefficientSum are set once during construction.
        /// </summary>
        private byte threshold;
        private int[][] coefficients;
        private int coefficientSum;

    }
}
