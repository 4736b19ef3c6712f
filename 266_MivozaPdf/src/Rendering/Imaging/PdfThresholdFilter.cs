/*
 * Binarizes an 8-bit gray surface against one threshold fixed at construction, setting a
 * destination bit for each pixel at or above it; the source is only read. One Binarize handles a
 * flat array indexed y * width + x, and the other handles per-row arrays.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfThresholdFilter : PdfBinarizationFilter
    {
        /// <summary>
        /// Threshold 0 sets every bit, and 255 sets bits only for pixels equal to 255.
        /// </summary>
        public PdfThresholdFilter(byte threshold)
        {
            this.threshold = threshold;
        }

        internal override void Binarize(PdfByteRenderingSurface source, PdfBlackWhiteRenderingSurface destination)
        {

            int x, y;
            byte packed = 0;

            byte bit = 0;
            int stride = (destination.surfaceWidth + 7) / 8;

            for (y = 0; y < source.surfaceHeight; y++)
            {
                for (x = 0; x < source.surfaceWidth; x++)
                {
                    // Against threshold 128, a pixel of 127 gives 0 and leaves its bit as the
                    // destination had it. A pixel of 128 gives 1, ORed into bit 7 - x % 8 of byte
                    // y * stride + x / 8.
                    int level = source.Bitmap[y * source.surfaceWidth + x] < this.threshold ? 0 : 1;
                    bit = (byte)level;

                    if (bit == 1)
                    {

                        packed = destination.Bitmap[y * stride + x / 8];
                        packed = (byte)(packed | bit << (7 - x % 8));
                        destination.Bitmap[y * stride + x / 8] = packed;
                    }
                }
            }
        }

        internal override void Binarize(PdfGray8StripRenderingSurface source, PdfBlackWhiteStripRenderingSurface destination)
        {
            int stride = (destination.surfaceWidth + 7) / 8;
            int x, y;
            byte packed, bit;
            byte[][] sourceRows = source.Bitmap;
            byte[][] destinationRows = destination.Bitmap;
            for (y = 0; y < source.surfaceHeight; y++)
            {
                byte[] row = sourceRows[y];
                for (x = 0; x < source.surfaceWidth; x++)
                {

                    // Applies the same test per row, and each destination row array is indexed
                    // directly by x / 8.
                    int level = row[x] < this.threshold ? 0 : 1;
                    bit = (byte)level;

                    if (bit == 1)
                    {

                        packed = destinationRows[y][x / 8];
                        packed = (byte)(packed | bit << (7 - x % 8));
                        destinationRows[y][x / 8] = packed;
                    }
                }
            }
        }

        private byte threshold;

    }

}
