using System;
using System.IO;
using System.ComponentModel;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Rendering.Imaging;

#region ExtraNamespaces
using Mivoza.Pdf.Render.NETStandard;
#endregion

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    /// Represents PDF rendering surface that contains one bit per pixel bitmap optimized for black and white processing.
    /// </summary>
    public partial class PdfBlackWhiteStripRenderingSurface : PdfStripRenderingSurface<byte>
    {
        /// <summary>
        /// Binarization filter for this surface; it starts as a Floyd-Steinberg dithering filter
        /// and the setter rejects null, so it is never null after construction.
        /// </summary>
        PdfBinarizationFilter _binarizationFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBlackWhiteStripRenderingSurface"/> class.
        /// </summary>
        /// <param name="width">Width of the surface bitmap.</param>
        /// <param name="height">Height of the surface bitmap.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if width or height value less than or equal to zero.</exception> 
        public PdfBlackWhiteStripRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBlackWhiteStripRenderingSurface"/> class.
        /// </summary>
        public PdfBlackWhiteStripRenderingSurface()
            : this(0, 0, 0, 0) 
        {
        }

        internal PdfBlackWhiteStripRenderingSurface(int x, int y, int width, int height)
            : this(null, x, y, width, height)
        {
        }

        /// <summary>
        /// Allocates storage through Allocate only when no bitmap is given; a supplied bitmap
        /// is used as it is, so its rows must already be (width + 7) / 8 bytes long.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfBlackWhiteStripRenderingSurface(byte[][] bitmap, int x, int y, int width, int height) 
            : base(bitmap, x, y, width, height) 
        {
            // Type and pixel size are set before Allocate runs, and Clear steps through rows
            // by pixelSize, so each byte in a row is visited once.
            this.type = PdfRenderingSurfaceType.BlackWhite;
            this.pixelSize = 1;

            if (bitmap == null)
            {
                Allocate(x, y, width, height);
            }

            this.hasAlphaChannel = false;
            this.channelCount = 1;
        }

        /// <summary>
        /// Counts packed bytes rather than pixels: a row of width 10 takes (10 + 7) / 8 = 2 bytes,
        /// so a 10 x 4 surface gives 8.
        /// </summary>
        internal override long ImageDataLength
        {
            get
            {
                // no stride support for 1 bit per pixel
                return ((Bounds.Width + 7) / 8) * Bounds.Height;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Mivoza.Pdf.Rendering.Imaging.PdfBinarizationFilter"/>.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if set value is set to null.</exception>
        public PdfBinarizationFilter BinarizationFilter
        {
            get { return _binarizationFilter; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("BinarizationFilter");
                }

                _binarizationFilter = value;
            }
        }

        /// <summary>
        /// Allocates one packed bit per pixel with no padding beyond the final byte. This also
        /// resets the binarization filter to a new dithering filter, so a filter set earlier is
        /// lost whenever storage is rebuilt.
        /// </summary>
        internal override void Allocate(int x, int y, int width, int height)
        {
            this.hasAlphaChannel = false;

            _binarizationFilter = new PdfFloydSteinbergDitheringFilter();

            this.renderWidth = width;

            this.renderHeight = height;

            // round up to nearest byte
            int bytesPerRow = (width + 7) / 8;

            byte[][] bitmap = new byte[height][];

            for (int i = 0; i < height; ++i)
            {
                bitmap[i] = new byte[bytesPerRow];
            }

            this.bitmap = bitmap;

            this.channelCount = 1;
            this.colorSpace = new PdfGrayColorSpace();

            this.type = PdfRenderingSurfaceType.BlackWhite;

            // Bounds are absolute: the origin is (x, y) and the far corner is the origin plus the
            // render size.
            this.Bounds = new BoundingBox(x, y, x + renderWidth, y + renderHeight);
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
            // Only pure black clears to zero bytes; any other colour, even a very dark one, clears
            // to 255. Alpha is ignored.
            byte luma = (byte)(r == 0 && b == 0 && g == 0 ? 0 : 255);

            // convert to black and white
            foreach (var row in Bitmap)
            {
                // pixelSize is 1, so every packed byte is set, filling eight pixels at a time with
                // the same bit pattern.
                for (var cp = 0; cp < row.Length; cp += pixelSize)
                {
                    row[cp] = luma;
                }
            }
        }

        /// <summary>
        /// The width test uses the packed byte count of x. A surface of height 0 would fail on
        /// bitmap[0].
        /// </summary>
        internal override bool CanHold(int x, int y)
        {
            var bitmap = Bitmap;

            var actualWidth = (x + 7) / 8;

            return (bitmap.Length >= y && bitmap[0].Length >= actualWidth);
        }

        /// <summary>
        /// Writes the packed rows with no compression. Only the first (renderWidth + 7) / 8 bytes
        /// of each row are written, so extra row capacity never reaches the stream.
        /// </summary>
        internal override void WriteRawData(Stream stream)
        {
            var topMask = Bitmap;

            var actualWidth = (renderWidth + 7) / 8;

            for (int i = 0; i < renderHeight; ++i)
            {
                var topMaskRow = topMask[i];

                stream.Write(topMaskRow, 0, actualWidth);
            }
        }

        internal override PackageManager CreateStream()
        {
            return new PaneScope(this);
        }

        /// <summary>
        /// Each row is CCITT-encoded as its own strip of height 1. offsets[i] and byteCounts[i]
        /// give the strip start and encoded length, so both arrays need at least renderHeight
        /// entries.
        /// </summary>
        internal override void WriteUncompressedStrips(Stream stream, int[] offsets, int[] byteCounts)
        {
            byte[][] _bitmap = Bitmap;

            for (var i = 0; i < renderHeight; i++)
            {
                // The offset is cast to int, so stream positions beyond int.MaxValue cannot be
                // recorded.
                offsets[i] = (int)stream.Position;

                MemoryStream memoryStream = new MemoryStream(_bitmap[i]);

                CcittEncoder filter = new CcittEncoder(renderWidth, 1, memoryStream, true);
                PdfBlockStream encodedBlockStream = filter.Encode() as PdfBlockStream;

                byteCounts[i] = (int)encodedBlockStream.Length;
                encodedBlockStream.WriteTo(stream);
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
            // Copies packed bytes only, so buffer needs at least (Bounds.Width + 7) / 8 bytes
            // after offset; count is ignored.
            int actualBuffer = (Bounds.Width + 7) / 8;

            Buffer.BlockCopy(this.Bitmap[y], 0, buffer, offset, actualBuffer);
        }
    }
}
