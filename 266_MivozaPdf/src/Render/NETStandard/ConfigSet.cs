/*
 * Blends into a byte surface that stores two bytes per pixel, a gray value followed by an alpha.
 * Incoming colours are reduced to gray by the integer mean of red, green and blue. The constructor
 * fills colorBuffer with one gray-alpha pair for BlendScanline, and BlendSpan overwrites the first
 * pairs with converted caller colours. ClearQueue blends two-byte-per-pixel source rows through a
 * gray mask or a row of 255s. Offsets subtract the Bounds corner and use childWindow as the row
 * length in pixels.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    #region ConfigSet class.

    internal partial class ConfigSet : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfByteRenderingSurface surface;

        private byte[] colorBuffer = null;
        /// <summary>
        /// Two bytes per pixel, so the 32768-byte buffer holds these 16384 pixels, and spans and
        /// counts must not exceed that.
        /// </summary>
        private const int BufferPixelCount = 16384;

        internal ConfigSet(Rendering.RenderingSurfaces.PdfByteRenderingSurface surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[32768];

            if (color != null)
            {
                // This is an integer mean, so (255 + 0 + 0) / 3 gives 85 and any fraction is
                // dropped. color[3] is kept as the alpha of each pair.
                byte gray = (byte)((color[0] + color[1] + color[2]) / 3);

                for (int i = 0; i < ConfigSet.BufferPixelCount; i++)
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

            // Spans run from 1 to lastSpan, and the next one is fetched before the test, so an
            // entry at lastSpan + 1 must exist.
            int i = 1;
            WindowHelper span = scanline.childFilter[i];
            while (i <= lastSpan)
            {
                // Example: Bounds at (4, 0), childWindow 50, row 3 and span start 9 give (3 * 50 +
                // 5) * 2 = 310. lastColor is passed as the pixel count and filterSet as the offset
                // into syncObjectMap.
                this.pixelBlender.BlendGrayAlphaRow(this.surface.Bitmap, ((row - this.surface.Bounds.Y1) * this.surface.childWindow + (span.captionHandle - this.surface.Bounds.X1)) * 2, span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
                span = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            for (int i = 0; i < count; i++)
            {
                byte alpha = (byte)((colors[colorsOffset + i] >> 24) & 255);
                byte red = (byte)((colors[colorsOffset + i] >> 16) & 255);
                byte green = (byte)((colors[colorsOffset + i] >> 8) & 255);
                byte blue = (byte)((colors[colorsOffset + i] >> 0) & 255);

                // For example, 0xC0306090 gives gray (48 + 96 + 144) / 3 = 96 with alpha 192.
                this.colorBuffer[2 * i + 0] = (byte)((red + green + blue) / 3);
                this.colorBuffer[2 * i + 1] = alpha;
            }

            // The colours are written from index 0 and read from index 0, since colorsOffset was
            // already applied while converting.
            this.pixelBlender.BlendGrayAlphaRow(this.surface.Bitmap, ((y - this.surface.Bounds.Y1) * this.surface.childWindow + (x - this.surface.Bounds.X1)) * 2,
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
                // With no mask, the row step and start column become 0, so each row reads the same
                // row of 255s from index 0.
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

            // Both sides step two bytes per pixel. With a mask, row i of the mask is read from
            // column sourceX, counted from the mask's top row.
            for (int i = 0; i < height; i++)
            {
                this.pixelBlender.BlendGrayAlphaRow(this.surface.Bitmap,
                    ((i + destinationY - this.surface.Bounds.Y1) * this.surface.childWindow + (destinationX - this.surface.Bounds.X1)) * 2,
                    width, sourceBitmap,
                    ((i + sourceY - source.Bounds.Y1) * source.childWindow + sourceX) * 2,
                    tempMaskBitmap, i * tempMaskRowIncrement + tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
