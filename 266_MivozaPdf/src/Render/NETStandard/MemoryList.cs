using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// A grey surface with two bytes per pixel, grey followed by alpha, which is why
    /// hasAlphaChannel is true while channelCount stays 1.
    /// </summary>
    internal class MemoryList : PdfStripRenderingSurface<byte>
    {
        internal MemoryList(int renderWidth, int renderHeight)
            : this(0, 0, renderWidth, renderHeight)
        {
        }

        internal MemoryList()
            : this(0, 0, 0, 0)
        {
        }

        internal MemoryList(int x, int y, int width, int height)
            : this(null, x, y, width, height)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal MemoryList(byte[][] bitmap, int x, int y, int width, int height)
            : base(bitmap, x, y, width, height)
        {
            type = PdfRenderingSurfaceType.Gray8;
            pixelSize = 2;

            if (bitmap == null)
            {
                Allocate(x, y, width, height);
            }

            hasAlphaChannel = true;
            channelCount = 1;
            scanlineRenderer = new NodeInfo(this);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            base.Allocate(x, y, width, height);
        }

        /// <summary>
        /// Clears the bitmap with the specified solid color.
        /// </summary>
        /// <param name="r">Red color component from which to clear (0-255).</param>
        /// <param name="g">Green color component from which to clear (0-255).</param>
        /// <param name="b">Blue color component from which to clear (0-255).</param>
        /// <param name="a">Alpha color component from which to clear (0-255).</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Clear(byte r, byte g, byte b, byte a)
        {
            byte gray = (byte)((r + g + b) / 3);

            foreach (var row in bitmap)
            {
                for (var cp = 0; cp < row.Length; cp += pixelSize)
                {
                    row[cp] = gray;
                    // Clear stores the given alpha in the second byte of each pixel, unlike the
                    // grey-only surfaces, which ignore it.
                    row[cp + 1] = a;
                }
            }
        }

        /// <summary>
        /// Sets the color of the opaque pixels.
        /// </summary>
        /// <param name="argb">The ARGB color.</param>
        public override void SetColorForOpaquePixels(int argb)
        {
            // Only R, G and B are used; the top byte of argb, the alpha, is ignored.
            byte red = (byte)((argb >> 16) & 0xFF);
            byte green = (byte)((argb >> 8) & 0xFF);
            byte blue = (byte)(argb & 0xFF);

            byte gray = (byte)((red + green + blue) / 3);

            foreach (var row in bitmap)
            {
                for (var column = 0; column < row.Length; column += pixelSize)
                {
                    // Pixels with zero alpha keep their grey value; only pixels with some coverage
                    // are recoloured.
                    if (row[column + 1] != 0)
                    {
                        row[column] = gray;
                    }
                }
            }
        }

        internal override void PostRender()
        {
        }

        internal override bool CanHold(int x, int y)
        {
            var bitmap = Bitmap;

            return (bitmap.Length >= y && bitmap[0].Length >= (x * pixelSize));
        }

        /// <summary>
        /// Creates the compatible surface.
        /// </summary>
        /// <param name="x">The x origin point.</param>
        /// <param name="y">The y origin point.</param>
        /// <param name="width">The width of the created surface.</param>
        /// <param name="height">The height of the created surface.</param>
        /// <param name="copyData">if set to <c>true</c> to copy the content of the surface to created surface otherwise <c>false</c>.</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            var newSurface = new MemoryList(x, y, width, height);

            if (copyData)
            {
                var srcBitmap = Bitmap;
                var dstBitmap = newSurface.Bitmap;

                for (int row = 0; row < height; row++)
                {
                    // Each pixel is two bytes, so the offset and length are both multiplied by
                    // pixelSize and the grey and alpha bytes are copied together.
                    System.Array.Copy(srcBitmap[y - Bounds.Y1 + row], (x - Bounds.X1) * pixelSize, dstBitmap[row], 0, width * pixelSize);
                }
            }

            return newSurface;
        }

        /// <summary>
        /// Adjusts the alpha in the bitmap with the specified alpha value.
        /// </summary>
        /// <param name="alpha">The alpha.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AdjustAlpha(byte alpha)
        {
            //alpha = 255 * (alpha1/255) * (alpha2/255)

            var bitmap = this.Bitmap;

            for (int i = 0; i < bitmap.Length; i += 1)
            {
                var row = bitmap[i];
                // Only the alpha byte at j + 1 changes. The largest value is (255 + 255 * 255) >>
                // 8 = 255, so the result fits in a byte.
                for (var j = 0; j < row.Length; j += 2)
                {
                    //doesn't overflow byte for values 0-255
                    row[j + 1] = (byte)((255 + (row[j + 1] * alpha)) >> 8);
                }
            }
        }
    }
}
