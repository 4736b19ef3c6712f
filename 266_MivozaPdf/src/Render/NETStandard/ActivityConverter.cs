/*
 * Blends into a byte surface with four bytes per pixel, taking colour from a buffer of four bytes
 * per pixel. The constructor repeats one fill colour across colorBuffer for BlendScanline.
 * BlendSpan overwrites the first pixels with per-pixel colours, so after that call those pixels no
 * longer hold the fill colour. ClearQueue blends a rectangle from another four-byte source row by
 * row, through a gray mask or a row of 255s. All destination offsets subtract the Bounds corner
 * and use childWindow as the row length in pixels.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    #region ActivityConverter class.

    internal partial class ActivityConverter : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfByteRenderingSurface surface;

        private byte[] colorBuffer = null;
        /// <summary>
        /// The 131072-byte buffer at four bytes a pixel gives these 32768 pixels, which is the most
        /// any span or count may cover.
        /// </summary>
        private const int BufferPixelCount = 32768;

        internal ActivityConverter(Rendering.RenderingSurfaces.PdfByteRenderingSurface surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[131072];

            if (color != null)
            {
                // Repeats the four colour bytes unchanged into each slot. A null colour leaves the
                // buffer zeroed.
                for (int i = 0; i < ActivityConverter.BufferPixelCount; i++)
                    System.Buffer.BlockCopy(color, 0, this.colorBuffer, 4 * i, 4);
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            // Each span from 1 to lastSpan is read inside the loop, so no entry past lastSpan is
            // touched.
            for (int i = 1; i <= lastSpan; i++)
            {
                WindowHelper span = scanline.childFilter[i];
                // Example: Bounds at (0, 5), childWindow 200, row 7 and span start 30 give ((7 -
                // 5) * 200 + 30) * 4 = 1720. The colour read starts at 0 each time, so every span
                // takes the same leading buffer pixels.
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap, ((row - this.surface.Bounds.Y1) * this.surface.childWindow + (span.captionHandle - this.surface.Bounds.X1)) * 4,
                    span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            // Splits each int so the top byte lands in slot 3 and the next three in slots 0 to 2,
            // so 0xFF102030 becomes 10, 20, 30, FF.
            for (int i = 0; i < count; i++)
            {
                this.colorBuffer[4 * i + 3] = (byte)((colors[colorsOffset + i] >> 24) & 255);
                this.colorBuffer[4 * i + 0] = (byte)((colors[colorsOffset + i] >> 16) & 255);
                this.colorBuffer[4 * i + 1] = (byte)((colors[colorsOffset + i] >> 8) & 255);
                this.colorBuffer[4 * i + 2] = (byte)((colors[colorsOffset + i] >> 0) & 255);
            }

            this.pixelBlender.Blend32BitRow(this.surface.Bitmap, ((y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1)) * 4,
                count, this.colorBuffer, 0, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            byte[] sourceBitmap = (source as Rendering.RenderingSurfaces.PdfByteRenderingSurface).Bitmap;

            int tempSourceInOffsetX = sourceX;

            int tempMaskRowIncrement = source.childWindow;
            byte[] tempMaskBitmap;
            if (mask == null)
            {
                // With no mask, the row step and start column drop to 0, so every row reads the
                // same all-255 row from its start.
                maskOffset = 0;
                tempSourceInOffsetX = 0;
                tempMaskRowIncrement = 0;

                tempMaskBitmap = new byte[source.childWindow];

                for (int px = 0; px < source.childWindow; px++)
                    tempMaskBitmap[px] = 255;
            }
            else
            {
                tempMaskBitmap = (mask as Rendering.RenderingSurfaces.PdfGray8RenderingSurface).Bitmap;
            }

            // With a mask, mask row i is read from column sourceX, counted from the mask's first
            // row. Source and destination both move four bytes per pixel.
            for (int i = 0; i < height; i++)
            {
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap,
                    ((i + destinationY - this.surface.Bounds.Y1) * this.surface.childWindow + (destinationX - this.surface.Bounds.X1)) * 4,
                    width, sourceBitmap,
                    ((i + sourceY - source.Bounds.Y1) * source.childWindow + sourceX) * 4,
                    tempMaskBitmap, i * tempMaskRowIncrement + tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
