/*
 * Stores an RGB surface as one int per pixel and converts between that packed form and byte
 * buffers in R, G, B, A order. PostRenderBitmap reads each int with alpha in the top byte and red,
 * green, blue below it. It rewrites the int with blue in the top byte, then green, then red, and
 * alpha in the low byte, optionally flattening onto white first. GetPixel, SetPixel, Clear, the
 * span methods and WriteRawData all read or write this repacked layout. Pixel and span coordinates
 * index the array from its origin, while CreateCompatibleSurface takes absolute coordinates and
 * subtracts Bounds.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using System;
using System.IO;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class BitmapType : PdfIntRenderingSurface
    {
        /// <summary>
        /// Places the surface's origin at (0,0), so Bounds becomes (0, 0, width, height).
        /// </summary>
        internal BitmapType(int width, int height)
            : this(0, 0, width, height)
        {
        }

        internal BitmapType()
        {
            // Starts as a zero-sized surface with an empty pixel array and Bounds (0,0,0,0).
            Allocate(0, 0, 0, 0);
        }

        internal BitmapType(int x, int y, int width, int height)
        {
            Allocate(x, y, width, height);
        }

        internal BitmapType(int[] data, int x, int y, int width, int height)
        {
            // The caller's array becomes the pixel store itself, so this surface and the caller
            // share the pixels.
            InitializeSurface(data, x, y, width, height);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            // Passing null makes InitializeSurface allocate a fresh zeroed array of width * height
            // ints.
            InitializeSurface(null, x, y, width, height);
        }

        internal void InitializeSurface(int[] data, int x, int y, int width, int height)
        {
            hasAlphaChannel = true;
            surfaceWidth = width;
            surfaceHeight = height;
            // A non-null array is kept by reference and used as it is.
            bitmap = data;

            if (data == null)
            {
                bitmap = new int[width * height];
            }

            channelCount = 4;
            colorSpace = new Graphics.PdfRgbColorSpace();
            type = PdfRenderingSurfaceType.BgraInt;

            // Bounds is in absolute coordinates; for example, x=10, y=20 with a 100x50 surface
            // gives (10, 20, 110, 70).
            Bounds = new Rendering.Core.BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
        }

        internal override PdfRenderingSurface ShallowCloneCore()
        {
            // The clone shares this surface's int array, so writes through either are seen by
            // both. Its own constructor gives it zero width, height and Bounds; only the array
            // reference is set here.
            return new BitmapType { bitmap = bitmap };
        }

        internal override void PostRenderBitmap()
        {
            byte r, g, b, a;

            if (BlendOntoWhite)
            {
                for (int i = 0; i < bitmap.Length; i++)
                {
                    r = (byte)((bitmap[i] >> 16) & 0xff);
                    g = (byte)((bitmap[i] >> 8) & 0xff);
                    b = (byte)((bitmap[i]) & 0xff);
                    // The shift is arithmetic, but the byte cast keeps only the low eight bits, so
                    // the sign of the int does not matter.
                    a = (byte)((bitmap[i]) >> 24);

                    if (a < 255)
                    {
                        if (a == 0)
                        {
                            // A fully transparent pixel becomes plain white.
                            r = g = b = 255;
                        }
                        else
                        {
                            // Example: with a=128, x=32640. A red of 0 gives 32640>>8=127, and a
                            // red of 255 gives 65280>>8=255. With a=1 and red 0 the result is 254,
                            // which is nearly white.
                            int x = (256 - a) * 255;
                            r = (byte)((a * r + x) >> 8);
                            g = (byte)((a * g + x) >> 8);
                            b = (byte)((a * b + x) >> 8);
                        }
                    }

                    // Alpha is forced to 255 after blending. Because the four bytes do not
                    // overlap, adding them works like OR, and a blue value of 128 or more only
                    // makes the int negative.
                    bitmap[i] = (b << 24) + (g << 16) + (r << 8) + 255;
                }
            }
            else
            {
                for (int i = 0; i < bitmap.Length; i++)
                {
                    a = (byte)((bitmap[i] >> 24) & 0xff);
                    r = (byte)((bitmap[i] >> 16) & 0xff);
                    g = (byte)((bitmap[i] >> 8) & 0xff);
                    b = (byte)((bitmap[i]) & 0xff);

                    // Without blending, the same reorder is applied and the original alpha is
                    // kept.
                    bitmap[i] = (b << 24) + (g << 16) + (r << 8) + a;
                }
            }

        }
        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            BitmapType oSurface = new BitmapType(x, y, width, height);

            if (copyData)
            {

                for (int i = 0; i < height; i++)
                {
                    // Copies one row per iteration. Example: with Bounds starting at (10,20),
                    // surfaceWidth 100 and a request at x=15, y=25, row i starts at source index
                    // (5+i)*100+5. The requested rectangle must lie inside Bounds.
                    Array.Copy(bitmap, (y - Bounds.Y1 + i) * surfaceWidth + (x - Bounds.X1), oSurface.bitmap, i * width, width);
                }
            }

            return oSurface;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void Clear(byte r, byte g, byte b, byte a)
        {
            // Clear packs colour in the same BGRA order that GetPixel and SetPixel use.
            int color = (b << 24) + (g << 16) + (r << 8) + a;
            for (int i = 0; i < bitmap.Length; i++)
            {
                bitmap[i] = color;
            }
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int GetPixel(int x, int y, byte[] color, int colorOffset)
        {
            // The index y * surfaceWidth + x is measured from the array origin, not from Bounds.X1
            // or Bounds.Y1.
            int colorValue = bitmap[y * surfaceWidth + x];

            // Example: a packed value of 0x11223344 yields red 0x33, green 0x22, blue 0x11 and
            // alpha 0x44.
            color[colorOffset] = (byte)((colorValue >> 8) & 0xff);
            color[colorOffset + 1] = (byte)((colorValue >> 16) & 0xff);
            color[colorOffset + 2] = (byte)((colorValue >> 24) & 0xff);
            color[colorOffset + 3] = (byte)((colorValue) & 0xff);

            // Always reports four channels, the number of bytes written to color.
            return channelCount;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetPixel(int x, int y, byte[] color, int colorOffset)
        {
            // This is the exact inverse of GetPixel: R, G, B, A bytes are packed as blue high,
            // then green, red, and alpha low.
            int colorValue = (color[colorOffset + 2] << 24) + (color[colorOffset + 1] << 16) + (color[colorOffset] << 8) + color[colorOffset + 3];
            bitmap[y * surfaceWidth + x] = colorValue;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            for (int i = 0; i < width; i++)
            {
                GetPixel(x + i, y, span, spanOffset);
                // Each pixel takes four bytes of span.
                spanOffset += 4;
            }
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            int counter = 0;
            while (width-- > 0)
            {
                // Pixel i is read from span at spanOffset + 4*i.
                SetPixel(x + counter, y, span, spanOffset + counter * 4);
                counter++;
            }
        }

        internal override void WriteRawData(Stream stream)
        {
            // Converts at most 8192 pixels per pass, which is exactly the 32768-byte buffer at
            // four bytes each.
            int count = Math.Min(8192, bitmap.Length);
            int num = bitmap.Length;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[32768];
            // Example: 10000 pixels are written as 8192, then 1808; an empty bitmap writes
            // nothing. num2 carries the source position across passes.
            while (num > 0)
            {
                num3 = 0;
                for (int i = 0; i < count; i++)
                {
                    // Bytes go out as red, green, blue, alpha, the same order GetPixel produces.
                    array[4 * num3] = (byte)((bitmap[num2] >> 8) & 0xff);
                    array[4 * num3 + 1] = (byte)((bitmap[num2] >> 16) & 0xff);
                    array[4 * num3 + 2] = (byte)((bitmap[num2] >> 24) & 0xff);
                    array[4 * num3 + 3] = (byte)(bitmap[num2] & 0xff);
                    num2++;
                    num3++;
                }
                stream.Write(array, 0, num3 * 4);
                num -= count;
                count = Math.Min(8192, num);
            }
        }

        internal override bool CanHold(int width, int height)
        {
            // One int holds one pixel, so the pixel count is compared directly with the array
            // length.
            return (width * height <= bitmap.Length);
        }

        internal override void SetBitmap(object data)
        {
            // Anything other than an int array fails the cast with InvalidCastException.
            bitmap = (int[])data;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            int num = Bounds.Width * 4;
            // BlockCopy copies raw bytes; y * num is the byte start of row y counted from the
            // array start. On a little-endian machine each int lies in memory as A, R, G, B.
            Buffer.BlockCopy(Bitmap, y * num, buffer, offset, num);
            byte b;
            // Rotates each four-byte group left by one, turning A, R, G, B into R, G, B, A.
            for (int i = offset; i < num + offset; i += 4)
            {
                b = buffer[i];
                buffer[i] = buffer[i + 1];

                buffer[i + 1] = buffer[i + 2];

                buffer[i + 2] = buffer[i + 3];

                buffer[i + 3] = b;
            }
        }
    }

}
