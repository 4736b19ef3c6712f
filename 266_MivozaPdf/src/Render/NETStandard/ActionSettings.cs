/*
 * Blends into a byte surface with three bytes per pixel, taking colour from a buffer of four bytes
 * per pixel. The constructor repeats one fill colour through colorBuffer, and BlendScanline reads
 * it from index 0 for every span. BlendSpan overwrites the first pixels of the same buffer with
 * unpacked caller colours, so after that call those pixels no longer hold the fill colour.
 * ClearQueue blends a rectangle from a four-byte-per-pixel source row by row, through a gray mask
 * or a row of 255s. Destination offsets subtract the Bounds corner and use childWindow as the row
 * length in pixels.
 */
using System;

namespace Mivoza.Pdf.Render.NetStandard
{
    #region ActionSettings class.

    internal partial class ActionSettings : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfByteRenderingSurface surface;

        /// <summary>
        /// Four bytes per pixel, so the 65536-byte buffer holds BufferPixelCount (16384) pixels,
        /// and spans and counts must stay within that.
        /// </summary>
        private byte[] colorBuffer = null;
        private const int BufferPixelCount = 16384;

        internal ActionSettings(Rendering.RenderingSurfaces.PdfByteRenderingSurface surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[65536];

            // A null colour leaves every buffer byte at zero until BlendSpan writes into it.
            if (color != null)
            {
                // The four colour bytes are copied unchanged into each pixel slot, so the byte
                // order of color is the order the blender reads.
                for (int i = 0; i < ActionSettings.BufferPixelCount; i++)
                    System.Buffer.BlockCopy(color, 0, this.colorBuffer, 4 * i, 4);
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            // Spans are numbered from 1 to lastSpan, and the next span is fetched before the loop
            // test, so childFilter needs an entry at lastSpan + 1.
            int i = 1;
            WindowHelper span = scanline.childFilter[i];
            while (i <= lastSpan)
            {
                // Example: Bounds at (10, 20), childWindow 100, row 22 and span start 15 give ((22
                // - 20) * 100 + (15 - 10)) * 3 = 615. lastColor is passed as the pixel count and
                // filterSet as the offset into syncObjectMap.
                this.pixelBlender.BlendRgb24Row(this.surface.Bitmap, ((row - this.surface.Bounds.Y1) * this.surface.childWindow + (span.captionHandle - this.surface.Bounds.X1)) * 3, span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
                span = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            // Unpacks each int into R, G, B, A byte order at the start of colorBuffer, with the
            // top byte going to slot 3, so 0x80FF0000 becomes FF, 00, 00, 80.
            for (int i = 0; i < count; i++)
            {
                this.colorBuffer[4 * i + 3] = (byte)((colors[colorsOffset + i] >> 24) & 255);
                this.colorBuffer[4 * i + 0] = (byte)((colors[colorsOffset + i] >> 16) & 255);
                this.colorBuffer[4 * i + 1] = (byte)((colors[colorsOffset + i] >> 8) & 255);
                this.colorBuffer[4 * i + 2] = (byte)((colors[colorsOffset + i] >> 0) & 255);
            }

            this.pixelBlender.BlendRgb24Row(this.surface.Bitmap, ((y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1)) * 3,
                count, this.colorBuffer, 0, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            byte[] sourceBitmap = (source as Rendering.RenderingSurfaces.PdfByteRenderingSurface).Bitmap;

            int tempSourceInOffsetX = sourceX;

            int tempMaskRowIncrement = source.childWindow;
            byte[] tempMaskBitmap;
            // Without a mask, one row of 255s as wide as the source is reused. A row step and
            // start column of 0 make each row read it from index 0.
            if (mask == null)
            {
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

            // The source is read at four bytes per pixel. With a mask, row i reads from i *
            // source.childWindow + sourceX, with mask rows counted from the mask's first row
            // rather than from sourceY.
            for (int i = 0; i < height; i++)
            {
                this.pixelBlender.BlendRgb24Row(this.surface.Bitmap,
                    ((i + destinationY - this.surface.Bounds.Y1) * this.surface.childWindow + (destinationX - this.surface.Bounds.X1)) * 3,
                    width, sourceBitmap,
                    ((i + sourceY - source.Bounds.Y1) * source.childWindow + sourceX) * 4,
                    tempMaskBitmap, i * tempMaskRowIncrement + tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
