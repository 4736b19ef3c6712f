/*
 * Rendering surface for RGBA pixels in two layouts chosen by T: byte rows with 4 bytes per pixel,
 * or int rows with one packed value per pixel. Clear and AdjustAlpha treat ints as having alpha in
 * the top byte. PostRender can blend transparency onto white, and for ints it repacks each value
 * with red in the top byte and alpha in the lowest. The int strip writers and
 * ReadProcessedImageLine then swap bytes so that, on a little-endian host, the output is red,
 * green, blue, alpha; they therefore depend on PostRender having run first.
 */
using ActivatorEditor = Mivoza.Pdf.Render.NetStandard.ActivatorEditor;
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    public partial class PdfRgbaStripRenderingSurface<T> : PdfStripRenderingSurface<T>
        where T : struct
    {
        public PdfRgbaStripRenderingSurface(int width, int height): this(0,0,width,height)
        {
        }

        public PdfRgbaStripRenderingSurface() : this(0,0,0,0)
        {
        }

        internal PdfRgbaStripRenderingSurface(int x, int y, int width, int height) : this(null, x, y, width, height)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfRgbaStripRenderingSurface(T[][] buffer, int x, int y, int width, int height): base(buffer, x, y, width, height)
        {
            // Any T other than byte takes the int path. pixelSize 1 means one packed int per
            // pixel, while the byte layout uses 4 bytes. Both are set before Allocate, which sizes
            // rows by pixelSize.
            if (typeof (T) == typeof(byte))
            {
                this.scanlineRenderer = new ActivatorEditor(this as PdfStripRenderingSurface<byte>);
                this.type = PdfRenderingSurfaceType.RgbaByte;
                this.pixelSize = 4;
            }
            else
            {
                this.scanlineRenderer = new StubConverter(this as PdfStripRenderingSurface<int>);
                this.type = PdfRenderingSurfaceType.RgbaInt;
                this.pixelSize = 1;
            }
            
            if (buffer == null)
            {
                this.Allocate(x, y, width, height);
            }

            // Both layouts report 4 channels with alpha, whatever their pixelSize.
            this.hasAlphaChannel = true;
            this.channelCount = 4;    
        }

        /// <summary>
        /// Only passes through to the base, which relies on the pixelSize set in the constructor.
        /// </summary>
        internal override void Allocate(int x, int y, int width, int height)
        {
            base.Allocate(x, y, width, height);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Clear(byte r, byte g, byte b, byte a)
        {
            if (typeof(T) == typeof (byte))
            {
                foreach (byte[] line in this.Bitmap as byte[][])
                {
                    for (int i = 0; i < line.Length; i += 4)
                    {
                        line[i] = r;
                        line[i + 1] = g;
                        line[i + 2] = b;
                        line[i + 3] = a;
                    }
                }
            }
            else
            {
                // Packs alpha, red, green and blue from the top byte down; r 255, g 0, b 0 and a
                // 255 give 0xFFFF0000.
                var color = a << 24 | r << 16 | g << 8 | b;

                foreach (int[] line in this.Bitmap as int[][])
                {
                    for (int i = 0; i < line.Length; i++)
                    {
                        line[i] = color;
                    }
                }
            }
        }

        internal override void PostRender()
        {
            // Byte rows keep their channel order; only the int branch below repacks values.
            if (typeof(T) == typeof(byte))
            {
                // Flattens transparency onto a white background only when BlendOntoWhite is set;
                // the byte layout is otherwise left untouched.
                if (this.BlendOntoWhite)
                {
                    byte r, g, b, a;
                    int inverse;

                    foreach (byte[] line in this.Bitmap as byte[][])
                    {
                        for (int i = 0; i < line.Length; i += this.pixelSize)
                        {
                            a = line[i + 3];

                            // Pixels with alpha 255 are left as they are.
                            if (a < 255)
                            {

                                // Fully transparent pixels become opaque white.
                                if (a == 0)
                                {
                                    line[i] = line[i + 1] = line[i + 2] = line[i + 3] = 0xff;
                                }
                                else
                                {
                                    r = line[i];
                                    g = line[i + 1];
                                    b = line[i + 2];
                                    // Blends each channel with white, weighted by alpha: a 128 and
                                    // r 0 give (0 + 128*255) >> 8 = 127, and alpha is then set to
                                    // 255.
                                    inverse = (256 - a) * 255;
                                    r = (byte) (((a * r) + inverse) >> 8);
                                    g = (byte) (((a * g) + inverse) >> 8);
                                    b = (byte) (((a * b) + inverse) >> 8);

                                    line[i] = r;
                                    line[i + 1] = g;
                                    line[i + 2] = b;
                                    line[i + 3] = 0xff;
                                }
                            }

                        }
                    }
                }

            }
            else
            {
                byte r, g, b, a;
                int inverse;
                // Alpha is read from the top byte, the layout that Clear and AdjustAlpha use.
                var data = this.Bitmap as int[][];

                if (this.BlendOntoWhite)
                {
                    for (int y = 0; y < data.Length; y++)
                    {
                        var line = data[y];

                        for (int x = 0; x < line.Length; x++)
                        {
                            r = (byte) ((line[x] >> 16) & 0xff);
                            g = (byte) ((line[x] >> 8) & 0xff);
                            b = (byte) (line[x] & 0xff);
                            a = (byte) (line[x] >> 24);

                            if (a < 255)
                            {
                                if (a == 0)
                                {
                                    r = g = b = a = 0xff;
                                }
                                else
                                {
                                    inverse = (256 - a) * 255;
                                    r = (byte) (((a * r) + inverse) >> 8);
                                    g = (byte) (((a * g) + inverse) >> 8);
                                    b = (byte) (((a * b) + inverse) >> 8);
                                }
                            }

                            // Repacks with red in the top byte and alpha 0xff in the lowest, for
                            // every pixel, including ones that were already opaque.
                            line[x] = r << 24 | g << 16 | b << 8 | 0xff;
                        }
                    }
                }
                else
                {
                    // Without blending, the ints are still repacked so the writers see the same
                    // layout: 0x80FF0000 (alpha 0x80, red 0xFF) becomes 0xFF000080.
                    for (int y = 0; y < data.Length; y++)
                    {
                        var line = data[y];

                        for (int x = 0; x < line.Length; x++)
                        {
                            a = (byte) (line[x] >> 24);
                            r = (byte) ((line[x] >> 16) & 0xff);
                            g = (byte) ((line[x] >> 8) & 0xff);
                            b = (byte) (line[x] & 0xff);

                            line[x] = r << 24 | g << 16 | b << 8 | a;
                        }
                    }
                }
            }            
        }

        internal override bool CanHold(int x, int y)
        {
            var data = this.Bitmap as T[][];

            // Same test as the RGB surface: the row count against y, then x*pixelSize against the
            // first row's length, which counts bytes or ints depending on T.
            if (data.Length < y)
                return false;

            return data[0].Length >= (x * this.pixelSize); 
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            // The copy keeps the same T, so the byte or int layout is preserved.
            var surface = new PdfRgbaStripRenderingSurface<T>(x, y, width, height);

            if (copyData)
            {
                if (typeof(T) == typeof(byte))
                {
                    var src = this.Bitmap as byte[][];
                    var dest = surface.Bitmap as byte[][];

                    for (int py = 0; py < height; py++)
                    {
                        // Source coordinates are relative to Bounds.X1 and Bounds.Y1; with X1 at
                        // 10 and x at 14, the copy starts at byte 16 of the row, or at int 4 in
                        // the int branch below.
                        Array.Copy(src[(y - this.Bounds.Y1) + py], ((x - this.Bounds.X1)) * 4, dest[py], 0, width * 4);
                    }
                }
                else
                {
                    var src = this.Bitmap as Int32[][];
                    var dest = surface.Bitmap as Int32[][];

                    for (int py = 0; py < height; py++)
                    {
                        Array.Copy(src[(y - this.Bounds.Y1) + py], ((x - this.Bounds.X1)), dest[py], 0, width);
                    }
                }
            }

            return surface;
        }

        /// <summary>
        /// Builds a two-bytes-per-pixel gray-plus-alpha image from 4-byte RGBA rows, reading the
        /// bitmap as bytes.
        /// </summary>
        internal MemoryList ToGrayAlphaSurface()
        {
            var bounds = this.Bounds;
            var image = new MemoryList(bounds.X1, bounds.Y1, bounds.Width, bounds.Height);

            var data = this.Bitmap as byte[][];
            var dest = image.Bitmap as byte[][];

            var width = this.surfaceWidth;
            var height = this.surfaceHeight;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Gray uses the 0.299, 0.587 and 0.114 luma weights and truncates the result:
                    // pure red 255 gives 76.245, stored as 76. Alpha is copied unchanged.
                    dest[i][2*j] = (byte) ((0.299*data[i][4*j]) + (0.587*data[i][4*j + 1]) + (0.114*data[i][4*j + 2]));
                    dest[i][2*j + 1] = data[i][4*j + 3];
                }
            }

            return image;
        }

        internal override void WriteUncompressedStrips(Stream stream, int[] offsets, int[] lengths)
        {
            // Byte rows are written as stored, surfaceWidth*4 bytes each, one strip per row.
            if (typeof (T) == typeof (byte))
            {
                var bitmap = this.Bitmap as byte[][];
                
                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    offsets[i] = (int)stream.Position;

                    stream.Write(bitmap[i], 0, (this.surfaceWidth*4));
                    lengths[i] = (this.surfaceWidth*4);
                }
            }
            else
            {
                byte a;
                // A single scratch row is reused, since each row is written before the next one
                // overwrites it.
                byte[] dest = new byte[this.surfaceWidth * 4];

                var scanLine = this.Bitmap as Int32[][];


                for (int i = 0; i < this.surfaceHeight; i++)
                {
                    // BlockCopy copies the ints' in-memory bytes. On a little-endian host, a value
                    // packed as red<<24|green<<16|blue<<8|alpha lies in memory as alpha, blue,
                    // green, red, and swapping bytes 0 and 3 and bytes 1 and 2 turns that into
                    // red, green, blue, alpha.
                    Buffer.BlockCopy(scanLine[i], 0, dest, 0, this.surfaceWidth * 4);

                    for (int j = 0; j < dest.Length; j += 4)
                    {
                        a = dest[j + 3];
                        dest[j + 3] = dest[j];
                        dest[j] = a;

                        a = dest[j + 1];
                        dest[j + 1] = dest[j + 2];
                        dest[j + 2] = a;
                    }

                    offsets[i] = (int)stream.Position;

                    stream.Write(dest, 0, (this.surfaceWidth * 4));
                    lengths[i] = (this.surfaceWidth * 4);
                }
            }
        }

        internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] offsets, int[] lengths)
        {

            // width counts bytes, 4 per pixel in either layout.
            var width = this.Bounds.Width*4;
            var height = this.Bounds.Height;
            long length;

            if (typeof (T) == typeof(byte))
            {
                var bitmap = this.Bitmap as byte[][];

                if (compression == TiffCompression.Flate)
                {
                    for (int i = 0; i < height; i++)
                    {
                        offsets[i] = (int)stream.Position;

                        // The MemoryStream covers only width bytes of the row; the stream is then
                        // placed right after the reported encoded length, which gives the next
                        // strip's offset.
                        length =
                            Mivoza.Pdf.Core.Filters.Filter.FlateEncode(new MemoryStream(bitmap[i], 0, width), stream);

                        stream.Position = offsets[i] + length;
                        lengths[i] = (int)length;
                    }
                }
                else
                {
                    // Every compression other than Flate goes through LZW, and the strip length is
                    // the distance the stream moved.
                    for (int i = 0; i < height; i++)
                    {
                        offsets[i] = (int)stream.Position;

                        var memoryStream = new MemoryStream(bitmap[i], 0, width);

                        new Mivoza.Pdf.Core.Filters.LzwFilter(new Mivoza.Pdf.Core.Cos.PdfCosDictionary()).Encode(memoryStream, stream);

                        lengths[i] = (int)(stream.Position - offsets[i]);
                    }
                }
            }
            else
            {
                byte a;
                var dest = new byte[width];
                var scanLine = this.Bitmap as Int32[][];

                if (compression == TiffCompression.Flate)
                {
                    for (int i = 0; i < height; i++)
                    {
                        offsets[i] = (int)stream.Position;

                        // The same byte swap as the uncompressed int path, done before encoding so
                        // compressed strips also hold red, green, blue, alpha.
                        Buffer.BlockCopy(scanLine[i], 0, dest, 0, width);

                        for (var j = 0; j < dest.Length; j += 4)
                        {
                            a = dest[j + 3];
                            dest[j + 3] = dest[j];
                            dest[j] = a;

                            a = dest[j + 1];
                            dest[j + 1] = dest[j + 2];
                            dest[j + 2] = a;
                        }

                        length = Mivoza.Pdf.Core.Filters.Filter.FlateEncode(new MemoryStream(dest), stream);
                        stream.Position = offsets[i] + length;
                        lengths[i] = (int)length;
                    }

                }
                else
                {
                    for (int i = 0; i < height; i++)
                    {
                        offsets[i] = (int)stream.Position;

                        Buffer.BlockCopy(scanLine[i], 0, dest, 0, width);

                        for (var j = 0; j < dest.Length; j += 4)
                        {
                            a = dest[j + 3];
                            dest[j + 3] = dest[j];
                            dest[j] = a;

                            a = dest[j + 1];
                            dest[j + 1] = dest[j + 2];
                            dest[j + 2] = a;
                        }

                        var memoryStream = new MemoryStream(dest);

                        new Mivoza.Pdf.Core.Filters.LzwFilter(new Mivoza.Pdf.Core.Cos.PdfCosDictionary()).Encode(memoryStream, stream);

                        lengths[i] = (int)(stream.Position - offsets[i]);
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            // Output is 4 bytes per pixel in both layouts.
            var width = this.Bounds.Width * 4;

            if (typeof(T) == typeof(byte))
            {
                var scan = this.Bitmap as byte[][];

                Buffer.BlockCopy(scan[y], 0, buffer, offset, width);
            }
            else
            {
                var scan = this.Bitmap as int[][];

                Buffer.BlockCopy(scan[y], 0, buffer, offset, width);

                byte a;

                // Swaps bytes in the caller's buffer from offset onward, leaving bytes before
                // offset and after the row untouched.
                for (int i = offset; i < (width + offset); i += 4)
                {
                    a = buffer[i + 3];
                    buffer[i + 3] = buffer[i];
                    buffer[i] = a;

                    a = buffer[i + 1];
                    buffer[i + 1] = buffer[i + 2];
                    buffer[i + 2] = a;
                }
            }
        }
    }
}
