/*
 * Binarizes an 8-bit gray surface by comparing each pixel with a threshold matrix tiled across the
 * image, setting the bit wherever the pixel is not below its cell. The source is only read, so no
 * state carries from one pixel to the next. Two Binarize overloads cover flat surfaces and per-row
 * surfaces.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Imaging
{
    public class PdfOrderedDitheringFilter : PdfBinarizationFilter
    {
        public PdfOrderedDitheringFilter()
        {
            // The default 4 × 4 matrix holds each of the sixteen thresholds 15, 31, …, 255 once. A
            // flat gray of 100 sets 6 of every 16 bits (those for 15 through 95), 255 sets all of
            // them, and 0 sets none.
            matrix = new byte[,] { {  15, 143,  47, 175, },
                                   { 207,  79, 239, 111, },
                                   {  63, 191,  31, 159, },
                                   { 255, 127, 223,  95, }};
            rowCount = 4;
            columnCount = 4;
        }

        /// <summary>
        /// Matrix rows follow y and columns follow x, so any size works; the given array is kept
        /// rather than copied.
        /// </summary>
        internal PdfOrderedDitheringFilter(byte[,] thresholdMatrix)
        {
            matrix = thresholdMatrix;
            rowCount = thresholdMatrix.GetLength(0);
            columnCount = thresholdMatrix.GetLength(1);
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
                    // Bits are only ORed in, most significant first with a stride of ceil(width /
                    // 8), so a pixel below its threshold keeps whatever bit the destination held.
                    int level = source.Bitmap[y * source.surfaceWidth + x] < matrix[y % rowCount, x % columnCount] ? 0 : 1;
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
                // The matrix row depends only on y, so it is picked once per row.
                int matrixRow = y % rowCount;
                byte[] row = sourceRows[y];

                for (x = 0; x < source.surfaceWidth; x++)
                {
                    int level = row[x] < matrix[matrixRow, x % columnCount] ? 0 : 1;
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

        protected byte[,] matrix;
        private int rowCount;
        private int columnCount;
    }
}
