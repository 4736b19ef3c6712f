/*
 * Blends into a strip surface whose rows are byte arrays with three bytes per pixel, taking colour
 * from a buffer of four bytes per pixel. The constructor repeats one fill colour through
 * colorBuffer, which BlendScanline reads from index 0 for each span. BlendSpan overwrites the
 * first pixels with unpacked caller colours before blending. ClearQueue blends a rectangle from a
 * byte strip source at four bytes per pixel, through a strip mask or a single row of 255s. Rows
 * are chosen by row − Bounds.Y1 and columns by x − Bounds.X1.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    #region PartitionSettings class.

    internal partial class PartitionSettings : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte> surface;

        private byte[] colorBuffer = null;
        /// <summary>
        /// The 262144-byte buffer at four bytes per pixel holds these 65536 pixels, which is the
        /// limit for a span or count.
        /// </summary>
        private const int BufferPixelCount = 65536;

        internal PartitionSettings(Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte> surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[262144];

            if (color != null)
            {
                // Each 4-byte colour is copied as is, in R, G, B, A order, to match the layout
                // BlendSpan writes.
                for (int i = 0; i < PartitionSettings.BufferPixelCount; i++)
                    System.Buffer.BlockCopy(color, 0, this.colorBuffer, 4 * i, 4);
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            // The next span is fetched before the loop test, so childFilter needs an entry at
            // lastSpan + 1.
            int i = 1;
            WindowHelper span = scanline.childFilter[i];
            while (i <= lastSpan)
            {
                // Example: a Bounds.X1 of 8 and a span start of 20 put the blend at byte (20 − 8)
                // * 3 = 36 of the row.
                this.pixelBlender.BlendRgb24Row(this.surface.Bitmap[row - this.surface.Bounds.Y1], (span.captionHandle - this.surface.Bounds.X1) * 3, span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
                span = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            for (int i = 0; i < count; i++)
            {
                // The top byte goes to slot 3 and the rest to slots 0 to 2, so 0x40112233 becomes
                // 11, 22, 33, 40.
                this.colorBuffer[4 * i + 3] = (byte)((colors[colorsOffset + i] >> 24) & 255);
                this.colorBuffer[4 * i + 0] = (byte)((colors[colorsOffset + i] >> 16) & 255);
                this.colorBuffer[4 * i + 1] = (byte)((colors[colorsOffset + i] >> 8) & 255);
                this.colorBuffer[4 * i + 2] = (byte)((colors[colorsOffset + i] >> 0) & 255);
            }

            this.pixelBlender.BlendRgb24Row(this.surface.Bitmap[y - this.surface.Bounds.Y1],
                (x - this.surface.Bounds.X1) * 3, count, this.colorBuffer, 0, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            byte[][] sourceBitmap = (source as Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte>).Bitmap;

            int tempSourceInOffsetX = sourceX;

            // A row step of 0 keeps every row on the one row of 255s at column 0. With a mask the
            // step is 1, so mask row i is read from column sourceX.
            int tempMaskRowIncrement = 0;
            byte[][] tempMaskBitmap;
            if (mask == null)
            {
                maskOffset = 0;
                tempSourceInOffsetX = 0;

                tempMaskBitmap = new byte[1][];
                tempMaskBitmap[0] = new byte[source.childWindow];

                for (int px = 0; px < source.childWindow; px++)
                    tempMaskBitmap[0][px] = 255;
            }
            else
            {
                tempMaskRowIncrement = 1;
                tempMaskBitmap = (mask as Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface).Bitmap;
            }

            for (int i = 0; i < height; i++)
            {
                // The destination moves three bytes per pixel and the source four, so a sourceX of
                // 5 starts at source byte 20.
                this.pixelBlender.BlendRgb24Row(this.surface.Bitmap[i + destinationY - this.surface.Bounds.Y1],
                    (destinationX - this.surface.Bounds.X1) * 3, width, sourceBitmap[i + sourceY - source.Bounds.Y1],
                    sourceX * 4, tempMaskBitmap[i * tempMaskRowIncrement], tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
