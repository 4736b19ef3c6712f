/*
 * Holds an RGBA image as four bytes per pixel in row-major order, red first and alpha last. Pixel
 * and span access is a direct byte copy at offset 4 * (y * surfaceWidth + x). ConvertFromBgra
 * swaps red and blue in place, and AdjustAlpha scales every alpha byte. ToGrayAlphaSurface reduces
 * the image to luminance plus alpha in a ProcessLayout with the same bounds.
 * CreateCompatibleSurface copies a sub-rectangle given in absolute coordinates.
 */
using System;
using System.IO;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    ///     Menyimpan data permukaan rendering bmp.
    /// </summary>
    public class PdfRgbaByteRenderingSurface : PdfByteRenderingSurface
    {
        /// <summary>
        ///     Membuat PdfRgbaByteRenderingSurface.
        /// </summary>
        /// <param name="width">Lebar surface.</param>
        /// <param name="height">Tinggi surface.</param>
        public PdfRgbaByteRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {

        }

        /// <summary>
        ///     Membuat PdfRgbaByteRenderingSurface.
        /// </summary>
        public PdfRgbaByteRenderingSurface()
        {
            Allocate(0, 0, 0, 0);
        }

        internal PdfRgbaByteRenderingSurface(int x, int y, int width, int height)
        {
            Allocate(x, y, width, height);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            hasAlphaChannel = true;
            surfaceWidth = width;
            surfaceHeight = height;
            // Four zeroed bytes per pixel; a 100x50 surface takes 20000 bytes.
            bitmap = new byte[width * height * 4];

            channelCount = 4;
            colorSpace = new Graphics.PdfRgbColorSpace();
            type = PdfRenderingSurfaceType.RgbaByte;

            // Bounds is absolute; x=10, y=20 with a 100x50 surface gives (10, 20, 110, 70).
            Bounds = new Core.BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
        }

        internal override PdfRenderingSurface ShallowCloneCore()
        {
            // The clone shares this byte array. Its own constructor gives it zero width, height
            // and Bounds.
            return new PdfRgbaByteRenderingSurface { bitmap = bitmap };
        }

        /// <summary>
        /// Flattens semi-transparent pixels onto white and makes them opaque; nothing changes
        /// unless BlendOntoWhite is set.
        /// </summary>
        internal override void PostRenderBitmap()
        {
            if (BlendOntoWhite)
            {
                byte r, g, b, a;
                int x;
                // Steps four bytes at a time so that i+3 is always an alpha byte.
                for (int i = 0; i < bitmap.Length; i += 4)
                {
                    a = bitmap[i + 3];
                    if (a < 255)
                    {
                        if (a == 0)
                        {
                            // A fully transparent pixel becomes opaque white.
                            bitmap[i] = bitmap[i + 1] = bitmap[i + 2] = bitmap[i + 3] = 255;
                        }
                        else
                        {
                            r = bitmap[i];
                            g = bitmap[i + 1];
                            b = bitmap[i + 2];
                            // Example: with a=128, x=32640. A red of 0 becomes 127 and a red of
                            // 255 stays 255; with a=1, a red of 0 becomes 254.
                            x = (256 - a) * 255;
                            r = (byte)((a * r + x) >> 8);
                            g = (byte)((a * g + x) >> 8);
                            b = (byte)((a * b + x) >> 8);
                            bitmap[i] = r;
                            bitmap[i + 1] = g;
                            bitmap[i + 2] = b;
                            bitmap[i + 3] = 255;
                        }
                    }
                }
            }
        }
        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            PdfRgbaByteRenderingSurface oSurface = new PdfRgbaByteRenderingSurface(x, y, width, height);

            if (copyData)
            {
                for (int i = 0; i < height; i++)
                {
                    // Offsets are in bytes. With Bounds at (10,20), surfaceWidth 100 and a request
                    // at x=15, y=25, row i starts at ((5+i)*100+5)*4 and copies width*4 bytes.
                    Array.Copy(bitmap, ((y - Bounds.Y1 + i) * surfaceWidth + (x - Bounds.X1)) * 4, oSurface.bitmap, i * width * 4, width * 4);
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
            // Writes the four given bytes into every pixel, alpha included.
            for (int i = 0; i < bitmap.Length; i += 4)
            {
                bitmap[i] = r;
                bitmap[i + 1] = g;
                bitmap[i + 2] = b;
                bitmap[i + 3] = a;
            }

        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override int GetPixel(int x, int y, byte[] color, int colorOffset)
        {
            // Coordinates are measured from the array origin, not from Bounds; pixel (2,1) on a
            // 100-wide surface starts at byte 408.
            int offset = 4 * (y * surfaceWidth + x);
            Array.Copy(bitmap, offset, color, colorOffset, 4);
            return channelCount;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetPixel(int x, int y, byte[] color, int colorOffset)
        {
            int offset = 4 * (y * surfaceWidth + x);
            Array.Copy(color, colorOffset, bitmap, offset, 4);
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            int offset = 4 * (y * surfaceWidth + x);
            // The whole run is one copy of 4 * width bytes, so the row must hold x + width pixels.
            Array.Copy(bitmap, offset, span, spanOffset, 4 * width);
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            int offset = 4 * (y * surfaceWidth + x);
            // This mirrors GetSpan: span bytes must already be in R, G, B, A order.
            Array.Copy(span, spanOffset, bitmap, offset, 4 * width);
        }

        internal override void WriteRawData(Stream stream)
        {
            // Writes every pixel's four bytes in stored order.
            stream.Write(bitmap, 0, surfaceWidth * surfaceHeight * 4);
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void AdjustAlpha(byte alpha)
        {
            for (int i = 0; i < bitmap.Length; i += 4)
            {
                // Scales alpha by alpha/255 approximately. Example: 200 with alpha 128 gives
                // (255+25600)>>8 = 100; 255 with 255 stays 255, and alpha 0 gives 0.
                bitmap[i + 3] = (byte)((255 + bitmap[i + 3] * alpha) >> 8);
            }
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        public override void ConvertFromBgra()
        {
            byte t;

            // Swaps bytes 0 and 2 of each pixel, so B, G, R, A becomes R, G, B, A; calling it
            // twice restores the original order.
            for (int i = 0; i < bitmap.Length; i += 4)
            {
                t = bitmap[i];
                bitmap[i] = bitmap[i + 2];
                bitmap[i + 2] = t;
            }
        }

        internal override bool CanHold(int width, int height)
        {
            // Compares a byte count, four per pixel, with the array length.
            return (width * height * 4 <= bitmap.Length);
        }

        internal override void SetBitmap(object data)
        {
            // Anything other than a byte array fails the cast with InvalidCastException.
            bitmap = (byte[])data;
        }

        internal ProcessLayout ToGrayAlphaSurface()
        {
            // The result keeps this surface's absolute bounds.
            ProcessLayout luminanceBitmap = new ProcessLayout(Bounds.X1, Bounds.Y1, Bounds.Width, Bounds.Height);

            byte[] luminanceBits = luminanceBitmap.Bitmap;
            // Each source pixel takes four bytes and each output pixel takes two, and the loop
            // assumes luminanceBits holds 2 * size bytes.
            int size = surfaceWidth * surfaceHeight;

            for (int i = 0; i < size; i++)
            {
                // Weighted luminance truncated by the cast. Example: pure red 255 gives 76.245,
                // stored as 76.
                luminanceBits[2 * i] = (byte)(0.299 * bitmap[4 * i] + 0.587 * bitmap[4 * i + 1] + 0.114 * bitmap[4 * i + 2]);
                // Alpha is carried over unchanged as the second byte.
                luminanceBits[2 * i + 1] = bitmap[4 * i + 3];
            }

            return luminanceBitmap;
        }
        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            int num = Bounds.Width * 4;
            // Copies Bounds.Width * 4 bytes of row y, counted from the array start, with no
            // reordering.
            Buffer.BlockCopy(Bitmap, y * num, buffer, offset, num);
        }
    }

}
