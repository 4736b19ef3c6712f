/*
 * Holds two span blenders for strip surfaces, whose bitmaps are arrays of rows indexed by row
 * minus Bounds.Y1. LineResolver writes one byte per pixel and converts colours to gray-alpha pairs
 * in colorBuffer. ActionEventArgs writes packed ints and passes caller colours through unchanged.
 * In both classes, BlendScanline blends each span with a fill colour prepared in the constructor,
 * and BlendSpan blends caller colours for one run. ClearQueue blends a rectangle from another
 * strip surface through a mask of strip rows or a single row of 255s.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    #region LineResolver class.

    internal partial class LineResolver : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface surface;

        private byte[] colorBuffer = null;
        /// <summary>
        /// Gray-alpha pairs take two bytes, so the 131072-byte buffer holds these 65536 pixels,
        /// which is the limit for any span or count.
        /// </summary>
        private const int BufferPixelCount = 65536;

        internal LineResolver(Rendering.RenderingSurfaces.PdfGray8StripRenderingSurface surface, byte[] color)
        {
            this.surface = surface;

            this.colorBuffer = new byte[131072];

            // With a null colour the buffer stays all zero until BlendSpan fills it.
            if (color != null)
            {
                // Integer mean of red, green and blue: for (10, 20, 31) it is 61 / 3 = 20.
                byte gray = (byte)((color[0] + color[1] + color[2]) / 3);

                for (int i = 0; i < LineResolver.BufferPixelCount; i++)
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
            // The next span is read before the loop test, so childFilter needs an entry at
            // lastSpan + 1.
            WindowHelper span = scanline.childFilter[i];
            // The bitmap is fetched once. Each span picks its row array by row − Bounds.Y1 and its
            // start by span start − Bounds.X1, at one byte per pixel.
            byte[][] bitmap = this.surface.Bitmap;
            while (i <= lastSpan)
            {
                this.pixelBlender.BlendGray8Row(bitmap[row - this.surface.Bounds.Y1], span.captionHandle - this.surface.Bounds.X1, span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
                span = scanline.childFilter[++i];
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            for (int i = 0; i < count; i++)
            {
                // Each int gives gray (R + G + B) / 3 and its top byte as alpha, so 0x80FFFFFF
                // gives gray 255 and alpha 128.
                byte alpha = (byte)((colors[colorsOffset + i] >> 24) & 255);
                byte red = (byte)((colors[colorsOffset + i] >> 16) & 255);
                byte green = (byte)((colors[colorsOffset + i] >> 8) & 255);
                byte blue = (byte)((colors[colorsOffset + i] >> 0) & 255);

                this.colorBuffer[2 * i + 0] = (byte)((red + green + blue) / 3);
                this.colorBuffer[2 * i + 1] = alpha;
            }

            byte[][] bitmap = this.surface.Bitmap;

            // The colours are written from index 0, and the read also starts at index 0.
            this.pixelBlender.BlendGray8Row(bitmap[y - this.surface.Bounds.Y1],
                x - this.surface.Bounds.X1, count, this.colorBuffer, 0, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            // The source is read as strip rows, indexed by row and starting at byte sourceX * 2,
            // two bytes per pixel.
            byte[][] sourceBitmap = (source as ServerProvider).Bitmap;

            int tempSourceInOffsetX = sourceX;

            // Mask rows are picked by i * tempMaskRowIncrement. A step of 0 keeps every row on the
            // single row of 255s. A step of 1 walks the mask strip from its first row rather than
            // from sourceY.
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

            byte[][] bitmap = this.surface.Bitmap;

            for (int i = 0; i < height; i++)
            {
                // The mask column is sourceX when a mask is given and 0 without one, so the row of
                // 255s is read from its start.
                this.pixelBlender.BlendGray8Row(bitmap[i + destinationY - this.surface.Bounds.Y1],
                    destinationX - this.surface.Bounds.X1, width, sourceBitmap[i + sourceY - source.Bounds.Y1],
                    sourceX * 2, tempMaskBitmap[i * tempMaskRowIncrement], tempSourceInOffsetX);
            }
        }
    }

    #endregion

    #region ActionEventArgs class.

    internal partial class ActionEventArgs : PaneSite
    {
        private Rendering.RenderingSurfaces.PdfStripRenderingSurface<int> surface;

        private int fillColor;
        /// <summary>
        /// One int per pixel, for 65536 pixels, which is the limit for a span in BlendScanline. The
        /// buffer stays null when no colour is given.
        /// </summary>
        private int[] colorBuffer = null;
        private const int BufferPixelCount = 65536;

        internal ActionEventArgs(Rendering.RenderingSurfaces.PdfStripRenderingSurface<int> surface, byte[] color)
        {
            this.surface = surface;

            // With a null colour, colorBuffer stays null, so span filling then hands a null buffer
            // to Blend32BitRow.
            if (color != null)
            {
                // Packs the RGBA colour bytes with alpha on top, so color {255, 128, 0, 200} gives
                // 0xC8FF8000.
                this.fillColor = (color[3] << 24) + (color[0] << 16) + (color[1] << 8) + (color[2]);

                this.colorBuffer = new int[65536];

                for (int i = 0; i < ActionEventArgs.BufferPixelCount; i++)
                    this.colorBuffer[i] = this.fillColor;
            }
        }

        internal override void BlendScanline(ImageList scanline)
        {
            int row = scanline.CloneDevice();
            int lastSpan = scanline.QuoteOutline();

            for (int i = 1; i <= lastSpan; i++)
            {
                WindowHelper span = scanline.childFilter[i];
                // The row array is chosen by row − Bounds.Y1 and the column by span start −
                // Bounds.X1, at one int per pixel. Fill colours are read from index 0 for every
                // span.
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap[row - this.surface.Bounds.Y1], span.captionHandle - this.surface.Bounds.X1, span.lastColor, this.colorBuffer, 0, scanline.syncObjectMap, span.filterSet);
            }
        }

        internal override void BlendSpan(int x, int y, int count, int[] colors, int colorsOffset, byte[] mask, int maskOffset)
        {
            // Caller ints are passed unchanged at colorsOffset, with no buffer copy or conversion.
            this.pixelBlender.Blend32BitRow(this.surface.Bitmap[y - this.surface.Bounds.Y1], x - this.surface.Bounds.X1, count, colors, colorsOffset, mask, maskOffset);
        }

        internal override void ClearQueue(Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height,
            int destinationX, int destinationY, Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset)
        {
            // Source rows are int arrays, so sourceX indexes pixels directly with no byte scaling.
            int[][] sourceBitmap = (source as Rendering.RenderingSurfaces.PdfStripRenderingSurface<int>).Bitmap;

            int tempSourceInOffsetX = sourceX;

            // A row step of 0 reuses the single row of 255s for each i. A step of 1 walks the mask
            // strip from its first row.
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
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap[i + destinationY - this.surface.Bounds.Y1],
                    destinationX - this.surface.Bounds.X1, width, sourceBitmap[i + sourceY - source.Bounds.Y1],
                    sourceX, tempMaskBitmap[i * tempMaskRowIncrement], tempSourceInOffsetX);
            }
        }
    }

    #endregion
}
