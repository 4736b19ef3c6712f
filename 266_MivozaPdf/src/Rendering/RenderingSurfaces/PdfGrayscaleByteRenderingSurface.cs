/*
 * Keeps a grey image, or an alpha mask, as one byte per pixel in row-major order, while presenting
 * two channels to callers. GetPixel and GetSpan return the grey byte followed by a constant alpha
 * of 255. SetPixel and SetSpan take only the first byte of each pair. CreateCompatibleSurface
 * widens the data to a two-channel NChannelRenderingSurface rather than another grey surface. Crop
 * and MultiplyMask build new surfaces with origin (0,0) and find source pixels by subtracting
 * Bounds.X1 and Bounds.Y1 from absolute coordinates.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    ///     Menyimpan data permukaan rendering gambar (render surface bitmap).
    /// </summary>
    public partial class PdfGrayscaleByteRenderingSurface : PdfByteRenderingSurface
    {
        /// <summary>
        ///     Membuat PdfGrayscaleByteRenderingSurface.
        /// </summary>
        /// <param name="width">Lebar surface.</param>
        /// <param name="height">Tinggi surface.</param>
        public PdfGrayscaleByteRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {
            // This runs after the chained Allocate, so surfaces built this way, including clones
            // from ShallowCloneCore, report no alpha channel. Allocate does not set this field, so
            // the internal constructor leaves it as it was.
            hasAlphaChannel = false;
        }

        /// <summary>
        ///     Membuat PdfGrayscaleByteRenderingSurface.
        /// </summary>
        public PdfGrayscaleByteRenderingSurface()
        {
            Allocate(0, 0, 0, 0);
        }

        internal PdfGrayscaleByteRenderingSurface(int x, int y, int width, int height)
        {
            Allocate(x, y, width, height);
        }

        internal override void Allocate(int x, int y, int width, int height)
        {
            surfaceWidth = width;
            surfaceHeight = height;
            // One zeroed byte per pixel; a 100x50 surface takes 5000 bytes.
            bitmap = new byte[width * height];

            // Two channels even though only one byte is stored: the alpha byte is supplied as 255
            // when pixels are read.
            channelCount = 2;
            colorSpace = new Graphics.PdfGrayColorSpace();
            type = PdfRenderingSurfaceType.Gray8;

            Bounds = new Core.BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
        }

        internal override PdfRenderingSurface ShallowCloneCore()
        {
            // The clone shares this byte array. Its constructor gives it zero width, height and
            // Bounds, and only the array reference is carried over here.
            return new PdfGrayscaleByteRenderingSurface(0, 0) { bitmap = bitmap };
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
        {
            // The result has two bytes per pixel, grey then alpha, and is a different surface type
            // from this one.
            NChannelRenderingSurface oSurface = new NChannelRenderingSurface(x, y, width, height, 2);

            if (copyData)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        // Example: with Bounds at (10,20), surfaceWidth 100 and a request at x=12,
                        // y=21, output pixel (i,j) is taken from source index (1+i)*100+2+j.
                        oSurface.Bitmap[(i * width + j) * 2] = bitmap[(y - Bounds.Y1 + i) * surfaceWidth + (x - Bounds.X1 + j)];
                        // The source has no alpha, so copied pixels become opaque. Without
                        // copyData every byte, alpha included, stays zero.
                        oSurface.Bitmap[(i * width + j) * 2 + 1] = 255;
                    }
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
            // Integer average of the colour components; alpha is ignored. Example: (255, 0, 0)
            // gives 85.
            byte color = (byte)((r + g + b) / 3);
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
            color[colorOffset] = bitmap[y * surfaceWidth + x];
            color[colorOffset + 1] = 255;
            // Returns 2, matching the two bytes written to color.
            return channelCount;
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetPixel(int x, int y, byte[] color, int colorOffset)
        {
            // Only the grey byte is stored; the alpha byte at colorOffset + 1 is dropped.
            bitmap[y * surfaceWidth + x] = color[colorOffset];
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            for (int i = 0; i < width; i++)
            {
                span[spanOffset] = bitmap[y * surfaceWidth + x + i];
                span[spanOffset + 1] = 255;
                // Each pixel takes two bytes in span, grey then 255.
                spanOffset += 2;
            }
        }

        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
        {
            for (int i = 0; i < width; i++)
            {
                bitmap[y * surfaceWidth + x + i] = span[spanOffset];
                // Only every other span byte is read, the grey value of each pair.
                spanOffset += 2;
            }
        }

        internal override void WriteRawData(Stream stream)
        {
            // Writes exactly width * height bytes, one per pixel.
            stream.Write(bitmap, 0, surfaceWidth * surfaceHeight);
        }

        internal override bool CanHold(int width, int height)
        {
            // One byte per pixel, so the pixel count is compared directly with the array length.
            return (width * height <= bitmap.Length);
        }

        internal override void SetBitmap(object data)
        {
            // Anything other than a byte array fails the cast with InvalidCastException.
            bitmap = (byte[])data;
        }

        internal PdfGrayscaleByteRenderingSurface Crop(Core.BoundingBox area)
        {
            if ((area.X1 == Bounds.X1) && (area.Y1 == Bounds.Y1))
            {
                if ((area.X2 == Bounds.X2) && (area.Y2 == Bounds.Y2))
                {
                    // Returns the same instance rather than a copy, so writes to the result also
                    // change this surface.
                    return this;
                }
            }

            // The target has origin (0,0) and, through the public constructor, reports no alpha
            // channel.
            PdfGrayscaleByteRenderingSurface target = new PdfGrayscaleByteRenderingSurface(area.Width, area.Height);

            int sHeight = area.Height;
            int sWidth = area.Width;
            int rowOffset = area.Y1 - Bounds.Y1;

            for (int j = 0; j < sHeight; j++)
            {
                // Example: with Bounds (0,0,100,50) and area (10,5,30,15), each of the 10 rows
                // copies 20 bytes starting at (j+5)*100+10. The area must lie inside Bounds.
                Buffer.BlockCopy(bitmap, (j + rowOffset) * Bounds.Width + area.X1 - Bounds.X1, target.bitmap, j * sWidth, sWidth);
            }

            return target;
        }
        /// <summary>
        /// Combines this mask and overlaySurface inside intersection, using the rule that 0 wins,
        /// 255 passes the other value through, and otherwise the two values are multiplied. The
        /// result has the intersection's size and origin (0,0), and intersection must lie inside
        /// both surfaces.
        /// </summary>
        internal PdfGrayscaleByteRenderingSurface MultiplyMask(PdfGrayscaleByteRenderingSurface overlaySurface, Core.BoundingBox intersection)
        {
            int height = intersection.Height;
            int width = intersection.Width;

            PdfGrayscaleByteRenderingSurface oTemp = new PdfGrayscaleByteRenderingSurface(width, height);

            int currentOffset = intersection.X1 - Bounds.X1;
            int rowOffset = intersection.Y1 - Bounds.Y1;
            int bmpWidth = Bounds.Width;

            int target_X1 = intersection.X1 - overlaySurface.Bounds.X1;
            int target_Y1 = intersection.Y1 - overlaySurface.Bounds.Y1;
            // overlaySurface.Width is used as the overlay's row stride.
            int target_Width = overlaySurface.Width;

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // x2 is the overlay row and overlayX its column; y1 and sourceX index this
                    // surface.
                    int x2 = i + target_Y1;
                    int overlayX = j + target_X1;

                    int y1 = i + rowOffset;
                    int sourceX = j + currentOffset;

                    // These shortcuts give exact results for 0 and 255, which the scaled product
                    // below would not.
                    if (bitmap[y1 * bmpWidth + sourceX] == 0 || overlaySurface.bitmap[x2 * target_Width + overlayX] == 0) //alpha == 0
                    {
                        oTemp.Bitmap[i * width + j] = 0;
                    }
                    else if (bitmap[y1 * bmpWidth + sourceX] == 255) //alpha == 255
                    {
                        oTemp.Bitmap[i * width + j] = overlaySurface.bitmap[x2 * target_Width + overlayX];
                    }
                    else if (overlaySurface.bitmap[x2 * target_Width + overlayX] == 255) //overlay alpha == 255
                    {
                        oTemp.Bitmap[i * width + j] = bitmap[y1 * bmpWidth + sourceX];
                    }
                    else
                    {
                        // Approximates a*b/255. Example: 128 and 128 give (255+16384)>>8 = 64.
                        oTemp.Bitmap[i * width + j] = (byte)((255 + bitmap[y1 * bmpWidth + sourceX] * overlaySurface.bitmap[x2 * target_Width + overlayX]) >> 8);
                    }
                }
            }

            return oTemp;
        }
        /// <summary>
        ///     Digunakan secara internal oleh pustaka.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
        {
            int width = Bounds.Width;
            // Copies Bounds.Width bytes of row y, counted from the start of the array; the gray
            // bytes need no reordering.
            Buffer.BlockCopy(Bitmap, y * width, buffer, offset, width);
        }
    }

}
