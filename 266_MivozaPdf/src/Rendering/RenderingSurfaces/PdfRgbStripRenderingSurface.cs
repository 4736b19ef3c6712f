/*
 * Rendering surface that stores RGB pixels as 3 bytes each, in one byte array per row. It writes
 * those rows out as TIFF strips, one strip per row, either uncompressed or encoded with Flate or
 * LZW. The compatible surfaces it creates are RGBA, so copying into them adds an opaque alpha byte
 * to each pixel.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    public partial class PdfRgbStripRenderingSurface : PdfStripRenderingSurface<byte>
    {
        public PdfRgbStripRenderingSurface(int width, int height): this(0,0,width,height)
        {
        }   

        public PdfRgbStripRenderingSurface() : this(0,0,0,0)
        {
        }

        internal PdfRgbStripRenderingSurface(int x, int y, int width, int height) : this(null, x, y, width, height)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfRgbStripRenderingSurface(byte[][] buffer, int x, int y, int width, int height)
            : base(buffer, x, y, width, height)
        {
            // pixelSize must be set before Allocate, because the base Allocate sizes each row as
            // width*pixelSize. The base constructor left the bitmap as the supplied buffer, and
            // Allocate replaces it when that buffer is null.
            this.type = PdfRenderingSurfaceType.RgbByte;
            this.pixelSize = 3;

            if (buffer == null)
            {
                this.Allocate(x, y, width, height);
            }

            this.hasAlphaChannel = false;
            this.channelCount = 3;
            this.scanlineRenderer = new EditorToken(this);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            base.Allocate(x, y, width, height);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Clear(byte r, byte g, byte b, byte a)
        {
            // Fills every pixel of every row with r, g and b; a is ignored because there is no
            // alpha channel.
            foreach (byte[] line in this.Bitmap)
            {
                for (int i = 0; i < line.Length; i += 3)
                {
                    line[i] = r;
                    line[i +1] = g;
                    line[i +2] = b;
                }
            }
        }

        internal override void PostRender()
        {

        }

        internal override bool CanHold(int x, int y)
        {
            // Returns false when there are fewer rows than y; otherwise it compares x pixels
            // against the first row's length. A width-100 surface has 300-byte rows, so
            // CanHold(100, y) passes.
            byte[][] data = this.Bitmap;

            if (data.Length < y)
                return false;

            return data[0].Length >= (x * this.pixelSize); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            var surface = new PdfRgbaStripRenderingSurface<byte>(x, y, width, height);

            if (copyData)
            {
                int c = 0, c1 = 0;
                var src = this.Bitmap;
                var dest = surface.Bitmap as byte[][];

                // Indexes this bitmap with x and y as given, at row i+y and pixel j+x; with x at
                // 2, pixel 0 of the copy reads source bytes 6 to 8 and gets alpha 0xff.
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        c1 = 3*(j + x);
                        c = (j * 4);
                        dest[i][c] = src[i + y][c1];
                        dest[i][c + 1] = src[i + y][c1 + 1];
                        dest[i][c + 2] = src[i + y][c1 + 2];
                        dest[i][c + 3] = 0xff;
                    }
                }
            }

            return surface;
        }

        internal override void WriteUncompressedStrips(Stream stream, int[] offsets, int[] lengths)
        {
            var width = this.Bounds.Width * 3;
            var height = this.Bounds.Height;
            var bitmap = this.Bitmap;

            for (int i = 0; i < height; i++)
            {
                // One strip per row: each row's offset is recorded before Bounds.Width*3 bytes are
                // written.
                offsets[i] = (int)stream.Position;

                stream.Write(bitmap[i], 0, width);
                lengths[i] = width;
            }


        }

        internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] offsets, int[] lengths)
        {
            var width = this.Bounds.Width;
            var height = this.Bounds.Height;
            var bitmap = this.Bitmap;

            if (compression == TiffCompression.Flate)
            {
                for (int i = 0; i < height; i++)
                {
                    offsets[i] = (int)stream.Position;

                    var length =
                        Mivoza.Pdf.Core.Filters.Filter.FlateEncode(new MemoryStream(bitmap[i]), stream);

                    // Moves to just past the encoded length that FlateEncode reports, so the next
                    // row's offset starts there.
                    stream.Position = offsets[i] + length;
                    lengths[i] = (int)length;
                }
            }
            else
            {
                // Any compression other than Flate is encoded with LZW, and the strip length is
                // taken from how far the stream moved.
                for (int i = 0; i < height; i++)
                {
                    offsets[i] = (int)stream.Position;

                    var memoryStream = new MemoryStream(bitmap[i]);

                    new Mivoza.Pdf.Core.Filters.LzwFilter(new Mivoza.Pdf.Core.Cos.PdfCosDictionary()).Encode(memoryStream, stream);

                    lengths[i] = (int)(stream.Position - offsets[i]);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            // Copies Bounds.Width*3 bytes of row y into buffer, starting at offset.
            Buffer.BlockCopy(this.Bitmap[y], 0, buffer, offset, this.Bounds.Width * 3);
        }
    }
}
