using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    /// Represents PDF rendering surface bitmap that stores data in unsigned bytes "blue,green, red" order.
    /// </summary>
    public partial class PdfBgrStripRenderingSurface : PdfStripRenderingSurface<byte>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBgrStripRenderingSurface"/> class.
        /// </summary>
        /// <param name="width">Width of the surface bitmap.</param>
        /// <param name="height">Height of the surface bitmap.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if width or height value less than or equal to zero.</exception> 
        public PdfBgrStripRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBgrStripRenderingSurface"/> class.
        /// </summary>
        public PdfBgrStripRenderingSurface()
            : this(0, 0, 0, 0) 
        {
        }

        /// <summary>
        /// Each pixel is three bytes stored in B, G, R order.
        /// </summary>
        internal PdfBgrStripRenderingSurface(int x, int y, int width, int height)
            : this(null, x, y, width, height)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfBgrStripRenderingSurface(byte[][] bitmap, int x, int y, int width, int height) 
            : base(bitmap, x, y, width, height) 
        {
            this.type = PdfRenderingSurfaceType.BgrByte;
            this.pixelSize = 3;

            if (bitmap == null)
            {
                Allocate(x, y, width, height);
            }

            this.hasAlphaChannel = false;
            this.channelCount = 3;
            this.scanlineRenderer = new EditorToken(this);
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
            foreach (var row in Bitmap)
            {
                for (var cp = 0; cp < row.Length; cp += pixelSize)
                {
                    // The comments state BGR order, yet Clear writes r into byte 0 and b into byte
                    // 2.
                    row[cp] = r;
                    row[cp + 1] = g;
                    row[cp + 2] = b;
                }
            }
        }

        /// <summary>
        /// Swaps bytes 0 and 2 of each pixel in place, switching it between BGR and RGB order.
        /// </summary>
        internal override void PostRender()
        {
            byte blue;

            foreach (var row in bitmap)
            {
                for (var column = 0; column < row.Length; column += 3)
                {
                    blue = row[column + 2];
                    row[column + 2] = row[column];
                    row[column] = blue;
                }
            }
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
            // The copy is an RGBA surface with four bytes per pixel, and alpha is set to 255.
            // Bytes are copied in the order they are stored, so no swap happens.
            var newSurface = new PdfRgbaStripRenderingSurface<byte>(x, y, width, height);

            if (copyData)
            {
                int j = 0;
                int i = 0;
                var srcBitmap = Bitmap;
                var dstBitmap = newSurface.Bitmap;

                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // Unlike the other surfaces, x and y are used as direct indexes and
                        // Bounds.X1 and Bounds.Y1 are not subtracted.
                        i = 3 * (col + x);
                        j = 4 * col;
                        dstBitmap[row][j] = srcBitmap[row + y][i];
                        dstBitmap[row][j + 1] = srcBitmap[row + y][i + 1];
                        dstBitmap[row][j + 2] = srcBitmap[row + y][i + 2];
                        dstBitmap[row][j + 3] = 255;
                    }
                }
            }

            return newSurface;
        }

        internal override void WriteUncompressedStrips(Stream stream, int[] offsets, int[] byteCounts)
        {
            var actualWidth = renderWidth * pixelSize;

            var actualHeight = renderHeight;

            // Each row is swapped in a scratch buffer so the stored bitmap is left in its BGR
            // order.
            var line = new byte[actualWidth];

            byte red;
            var bitmap = this.bitmap;

            for (var y = 0; y < actualHeight; y++)
            {
                System.Buffer.BlockCopy(bitmap[y], 0, line, 0, actualWidth);

                for (int i = 0; i < line.Length; i += 3)
                {
                    red = line[i + 2];
                    line[i + 2] = line[i];
                    line[i] = red;
                }

                offsets[y] = (int)stream.Position;

                stream.Write(line, 0, actualWidth);

                byteCounts[y] = actualWidth;
            }
        }

        internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] offsets, int[] byteCounts)
        {
            var actualWidth = Bounds.Width * pixelSize;

            var height = Bounds.Height;

            var line = new byte[actualWidth];

            var bitmap = Bitmap;

            {
                for (int row = 0; row < height; row++)
                {
                    System.Buffer.BlockCopy(bitmap[row], 0, line, 0, actualWidth);

                    byte red;
                    for (int i = 0; i < actualWidth; i += 3)
                    {
                        red = line[i + 2];
                        line[i + 2] = line[i];
                        line[i] = red;
                    }

                    System.Buffer.BlockCopy(line, 0, bitmap[row], 0, actualWidth);
                }
            }

            if (compression == TiffCompression.Deflate)
            {
                for (int i = 0; i < height; ++i)
                {
                    offsets[i] = (int)stream.Position;

                    long written = Filter.FlateEncode(new MemoryStream(bitmap[i]), stream);

                    stream.Position = offsets[i] + written;

                    byteCounts[i] = (int)written;
                }
            }
            else
            {
                for (int i = 0; i < height; ++i)
                {
                    offsets[i] = (int)stream.Position;

                    MemoryStream memoryStream = new MemoryStream(bitmap[i]);

                    new LzwFilter(new PdfCosDictionary()).Encode(memoryStream, stream);

                    byteCounts[i] = (int)(stream.Position - offsets[i]);
                }
            }

            {
                for (int row = 0; row < height; row++)
                {
                    System.Buffer.BlockCopy(bitmap[row], 0, line, 0, actualWidth);

                    byte red;
                    for (int i = 0; i < actualWidth; i += 3)
                    {
                        red = line[i + 2];
                        line[i + 2] = line[i];
                        line[i] = red;
                    }

                    System.Buffer.BlockCopy(line, 0, bitmap[row], 0, actualWidth);
                }
            }
        }

        /// <summary>
        /// Reads the dithered data.
        /// </summary>
        /// <param name="y">The line.</param>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            var actualWidth = Bounds.Width * pixelSize;

            System.Buffer.BlockCopy(this.Bitmap[y], 0, buffer, offset, actualWidth);

            byte blue;

            // The swap runs inside the caller's buffer starting at offset, so the caller receives
            // RGB bytes. count is ignored, and the buffer needs Bounds.Width * 3 bytes.
            for (var i = offset; i < actualWidth + offset; i += 3)
            {
                blue = buffer[i + 2];
                buffer[i + 2] = buffer[i];
                buffer[i] = blue;
            }
        }
    }
}
