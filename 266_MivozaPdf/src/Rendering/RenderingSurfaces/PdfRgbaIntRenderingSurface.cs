/*
 * Stores an RGBA image as one int per pixel, with red in the low byte, then green, blue, and alpha
 * in the top byte. Clear, SetPixel and SetSpan write that layout, and GetPixel, GetSpan and
 * WriteRawData read it back as bytes R, G, B, A. PostRenderBitmap instead reads each int with
 * alpha on top and red, green, blue below, optionally blends onto white, then rewrites it with red
 * in the top byte down to alpha in the low byte. ReadProcessedImageLine reverses each pixel's
 * bytes, which turns that post-render packing into R, G, B, A. InitializeSurface can adopt a
 * caller's array and then writes into it directly.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    ///     Menyimpan data surface rendering bitmap.
    /// </summary>
    public class PdfRgbaIntRenderingSurface : PdfIntRenderingSurface
    {
        /// <summary>
        ///     Membuat PdfRgbaIntRenderingSurface.
        /// </summary>
        /// <param name="width">Lebar surface.</param>
        /// <param name="height">Tinggi surface.</param>
        public PdfRgbaIntRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {

        }

        /// <summary>
        ///     Membuat PdfRgbaIntRenderingSurface.
        /// </summary>
        public PdfRgbaIntRenderingSurface()
        {
            // Starts as a zero-sized surface with an empty array and Bounds (0,0,0,0).
            Allocate(0, 0, 0, 0);
        }

        /// <summary>
        ///     Membuat PdfRgbaIntRenderingSurface.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="x">Posisi absis.</param>
        /// <param name="y">Posisi ordinat.</param>
        /// <param name="width">Lebar.</param>
        /// <param name="height">Tinggi.</param>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfRgbaIntRenderingSurface(int[] bitmap, int x, int y, int width, int height)
        {
            // The caller's array is adopted by reference, so pixel writes through this surface
            // change it; a null array is replaced with a fresh one.
            InitializeSurface(bitmap, x, y, width, height);
        }

        internal PdfRgbaIntRenderingSurface(int x, int y, int width, int height)
        {
            Allocate(x, y, width, height);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            // Always allocates a new zeroed buffer, so the null branch in InitializeSurface is not reached
            // from here.
            InitializeSurface(new int[width * height], x, y, width, height);
        }

        internal void InitializeSurface(int[] data, int x, int y, int width, int height)
        {
            hasAlphaChannel = true;
            surfaceWidth = width;
            surfaceHeight = height;
            // A non-null array is used as it is, and its length is taken to be width * height.
            bitmap = data;

            if (data == null)
            {
                bitmap = new int[width * height];
            }

            channelCount = 4;
            colorSpace = new Graphics.PdfRgbColorSpace();
            type = PdfRenderingSurfaceType.RgbaInt;

            // Bounds is absolute; x=10, y=20 with a 100x50 surface gives (10, 20, 110, 70).
            Bounds = new Core.BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
        }

        internal override PdfRenderingSurface ShallowCloneCore()
        {
            // The clone shares this int array. Its own constructor gives it zero width, height and
            // Bounds.
            return new PdfRgbaIntRenderingSurface { bitmap = bitmap };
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
                    // The byte cast keeps only the low eight bits of the arithmetic shift, so a
                    // negative int still yields the right alpha.
                    a = (byte)((bitmap[i]) >> 24);

                    if (a < 255)
                    {
                        if (a == 0)
                        {
                            // A fully transparent pixel becomes opaque white.
                            a = b = g = r = 255;
                        }
                        else
                        {
                            // Blends onto white with weight a / 256; the result is opaque,
                            // like the BGRA surface.
                            int x = (256 - a) * 255;
                            // Example: a=128, red 0 becomes 127; a=1, red 0 becomes 254.
                            r = (byte)((a * r + x) >> 8);
                            g = (byte)((a * g + x) >> 8);
                            b = (byte)((a * b + x) >> 8);
                            a = 255;
                        }
                    }

                    // Example: red 0x11, green 0x22, blue 0x33 and alpha 0x44 pack to 0x11223344.
                    bitmap[i] = (r << 24) + (g << 16) + (b << 8) + a;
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

                    // Without blending, the same reorder keeps the original alpha.
                    bitmap[i] = (r << 24) + (g << 16) + (b << 8) + a;
                }
            }

        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            PdfRgbaIntRenderingSurface oSurface = new PdfRgbaIntRenderingSurface(x, y, width, height);

            if (copyData)
            {
                for (int i = 0; i < height; i++)
                {
                    // One int per pixel. With Bounds at (10,20), surfaceWidth 100 and a request at
                    // x=15, y=25, row i starts at index (5+i)*100+5. The rectangle must lie inside
                    // Bounds.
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
            // Clear packs colour in the layout GetPixel reads, where the low byte comes out first
            // as red.
            int color = (a << 24) + (b << 16) + (g << 8) + r;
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
            // The index is measured from the array origin. Example: c = 0x44332211 gives red 0x11,
            // green 0x22, blue 0x33 and alpha 0x44.
            int c = bitmap[y * surfaceWidth + x];
            color[colorOffset] = (byte)(c & 0xff);
            color[colorOffset + 1] = (byte)((c >> 8) & 0xff);
            color[colorOffset + 2] = (byte)((c >> 16) & 0xff);
            color[colorOffset + 3] = (byte)((c >> 24) & 0xff);

            // Always reports four channels, the number of bytes written.
            return channelCount;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetPixel(int x, int y, byte[] color, int colorOffset)
        {
            // Exact inverse of GetPixel: the first byte goes low and the fourth byte goes into the
            // top byte.
            int newColor = (color[colorOffset + 3] << 24) + (color[colorOffset + 2] << 16) + (color[colorOffset + 1] << 8) + color[colorOffset];
            bitmap[y * surfaceWidth + x] = newColor;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            int c = 0;
            for (int i = 0; i < width; i++)
            {
                // Reads width consecutive ints of row y and unpacks each the same way GetPixel
                // does.
                c = bitmap[y * surfaceWidth + x + i];

                span[spanOffset] = (byte)(c & 0xff);
                span[spanOffset + 1] = (byte)((c >> 8) & 0xff);
                span[spanOffset + 2] = (byte)((c >> 16) & 0xff);
                span[spanOffset + 3] = (byte)((c >> 24) & 0xff);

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
            int newColor = 0;
            while (width-- > 0)
            {
                // Packs each four-byte group the same way SetPixel does; counter walks the row
                // while spanOffset advances four bytes per pixel.
                newColor = (span[spanOffset + 3] << 24) + (span[spanOffset + 2] << 16) + (span[spanOffset + 1] << 8) + span[spanOffset];
                bitmap[y * surfaceWidth + x + counter] = newColor;
                counter++;
                spanOffset += 4;
            }
        }

        internal override void WriteRawData(Stream stream)
        {
            // Converts at most 8192 pixels per pass, which exactly fills the 32768-byte buffer.
            int count = Math.Min(8192, bitmap.Length);
            int num = bitmap.Length;
            int num2 = 0;
            int num3 = 0;
            byte[] array = new byte[32768];
            // Example: 10000 pixels are written as 8192 then 1808; an empty bitmap writes nothing.
            // num2 keeps the source position across passes.
            while (num > 0)
            {
                num3 = 0;
                for (int i = 0; i < count; i++)
                {
                    // The low byte goes first, giving R, G, B, A for the packing Clear and
                    // SetPixel use.
                    array[4 * num3] = (byte)(bitmap[num2] & 0xff);
                    array[4 * num3 + 1] = (byte)((bitmap[num2] >> 8) & 0xff);
                    array[4 * num3 + 2] = (byte)((bitmap[num2] >> 16) & 0xff);
                    array[4 * num3 + 3] = (byte)((bitmap[num2] >> 24) & 0xff);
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
            // One int per pixel, so the pixel count is compared directly with the array length.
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
            // On a little-endian machine, the post-render packing (red on top, alpha low) lies in
            // memory as A, B, G, R.
            Buffer.BlockCopy(Bitmap, y * num, buffer, offset, num);
            byte b;
            for (int i = offset; i < num + offset; i += 4)
            {
                // Swapping the outer pair and then the inner pair reverses the four bytes, turning
                // A, B, G, R into R, G, B, A.
                b = buffer[i + 3];
                buffer[i + 3] = buffer[i];
                buffer[i] = b;

                b = buffer[i + 1];

                buffer[i + 1] = buffer[i + 2];

                buffer[i + 2] = b;
            }
        }

    }

}
