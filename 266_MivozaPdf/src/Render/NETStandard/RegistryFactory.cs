/*
 * Blends into a byte surface with one byte per pixel, using colours held as gray-alpha pairs. The
 * constructor fills colorBuffer with one pair made from an RGBA colour for BlendScanline, and
 * BlendSpan overwrites the first pairs with converted caller colours. ClearQueue blends a
 * rectangle from a source surface read at two bytes per pixel, through a gray mask or a row of
 * 255s. Destination indices subtract the Bounds corner and use childWindow as the row length in
 * pixels.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    #region RegistryFactory class.

    internal partial class RegistryFactory : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfByteRenderingSurface surface;

        private byte[] colorBuffer = null;
        /// <summary>
        /// Two bytes per pair, so the 32768-byte buffer holds these 16384 pixels, which is the
        /// limit for a span or count.
        /// </summary>
        private const int BufferPixelCount = 16384;

        internal RegistryFactory(Rendering.RenderingSurfaces.PdfByteRenderingSurface surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[32768];

            if (color != null)
            {
                // Integer mean of red, green and blue, so (100, 150, 200) gives 150. color[3]
                // becomes the alpha of each pair.
                byte gray = (byte)((color[0] + color[1] + color[2]) / 3);

                for (int i = 0; i < RegistryFactory.BufferPixelCount; i++)
                {
                    this.colorBuffer[2 * i + 0] = gray;
                    this.colorBuffer[2 * i + 1] = color[3];
                }
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            int i = 1;
            // Spans go from 1 to lastSpan, and the one after the last is fetched before the test,
            // so that entry must exist.
            WindowHelper span = scanline.childFilter[i];
            while (i <= lastSpan)
            {
                // One byte per pixel: Bounds at (2, 3), childWindow 40, row 5 and span start 12
                // give the index 2 * 40 + 10 = 90.
                this.pixelBlender.BlendGray8Row(this.surface.Bitmap, (row - this.surface.Bounds.Y1) * this.surface.childWindow + (span.captionHandle - this.surface.Bounds.X1), span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
                span = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            for (int i = 0; i < count; i++)
            {
                // For 0xFF646464 each channel is 100, so gray is 100 and alpha is 255.
                byte alpha = (byte)((colors[colorsOffset + i] >> 24) & 255);
                byte red = (byte)((colors[colorsOffset + i] >> 16) & 255);
                byte green = (byte)((colors[colorsOffset + i] >> 8) & 255);
                byte blue = (byte)((colors[colorsOffset + i] >> 0) & 255);

                this.colorBuffer[2 * i + 0] = (byte)((red + green + blue) / 3);
                this.colorBuffer[2 * i + 1] = alpha;
            }

            // The destination index is a plain pixel index, while the colour read starts at
            // the start of the colour buffer.
            this.pixelBlender.BlendGray8Row(this.surface.Bitmap, (y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1),
                count, this.colorBuffer, 0, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            byte[] sourceBitmap = (source as Rendering.RenderingSurfaces.PdfByteRenderingSurface).Bitmap;

            int tempSourceInOffsetX = sourceX;

            // With a mask, mask row i is read at i * source.childWindow + sourceX, with rows
            // counted from the mask's top rather than from sourceY.
            int tempMaskRowIncrement = source.childWindow;
            byte[] tempMaskBitmap;
            if (mask == null)
            {
                // With no mask, the row step and column become 0, so each row reads the single row
                // of 255s from index 0.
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

            for (int i = 0; i < height; i++)
            {
                // The destination advances one byte per pixel and the source two, so sourceX 3 on
                // the source's first row starts at byte 6.
                this.pixelBlender.BlendGray8Row(this.surface.Bitmap,
                    (i + destinationY - this.surface.Bounds.Y1) * this.surface.childWindow + (destinationX - this.surface.Bounds.X1),
                    width, sourceBitmap,
                    ((i + sourceY - source.Bounds.Y1) * source.childWindow + sourceX) * 2,
                    tempMaskBitmap, i * tempMaskRowIncrement + tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
