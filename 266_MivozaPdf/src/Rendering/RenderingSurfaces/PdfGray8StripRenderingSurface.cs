/*
 * Holds an 8-bit gray image as one byte per pixel, one array per row, placed in page space by
 * Bounds. Every method that takes page coordinates subtracts Bounds.X1 and Bounds.Y1 to find a row
 * and column. As a mask surface, it builds new gray surfaces by cutting out (Extract), padding
 * (Expand), multiplying (Merge) or adding (Union) masks, and it can scale or remap its own values
 * in place. For TIFF output, each bitmap row becomes one strip, written raw or compressed with
 * Deflate or LZW, and its position and length are recorded in the caller's offsets and byteCounts
 * arrays. CreateCompatibleSurface copies gray values into a two-byte gray-plus-alpha MemoryList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

#region ExtraNamespaces
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Imaging;
using Mivoza.Pdf.Render.NETStandard;
#endregion

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    /// <summary>
    /// Represents PDF gray8 rendering surface.
    /// </summary>
    public partial class PdfGray8StripRenderingSurface : PdfStripRenderingSurface<byte>, IMaskRenderingSurface
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGray8StripRenderingSurface"/> class.
        /// </summary>
        /// <param name="width">Width of the surface bitmap.</param>
        /// <param name="height">Height of the surface bitmap.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if width or height value less than or equal to zero.</exception> 
        public PdfGray8StripRenderingSurface(int width, int height)
            : this(0, 0, width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGray8StripRenderingSurface"/> class.
        /// </summary>
        public PdfGray8StripRenderingSurface()
            : this(0, 0, 0, 0)
        {
        }

        internal PdfGray8StripRenderingSurface(int x, int y, int width, int height)
            : this(null, x, y, width, height)
        {
        }

        /// <summary>
        /// A bitmap passed in is used as it is, with no allocation, so each of its rows must hold
        /// at least width bytes. Only a null bitmap goes through Allocate.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal PdfGray8StripRenderingSurface(byte[][] bitmap, int x, int y, int width, int height) 
            : base(bitmap, x, y, width, height) 
        {
            // A pixelSize of 1 makes Clear and CanHold treat each byte in a row as one pixel.
            this.type = PdfRenderingSurfaceType.Gray8;
            this.pixelSize = 1;

            if (bitmap == null)
            {
                Allocate(x, y, width, height);
            }

            this.hasAlphaChannel = false;
            this.channelCount = 1;
            // scanlineRenderer is created last, after the bitmap and the format fields are in place.
            this.scanlineRenderer = new EditorType(this);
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
            // Averages the three channels and ignores alpha, so r=255, g=128, b=0 gives 383 / 3 =
            // 127 in every byte.
            byte color = (byte)((r + g + b) / 3);

            foreach (var row in Bitmap)
            {
                for (var cp = 0; cp < row.Length; cp += pixelSize)
                {
                    row[cp] = color;
                }
            }
        }

        /// <summary>
        /// Sets the color of the opaque pixels.
        /// </summary>
        /// <param name="argb">The ARGB color.</param>
        /// <remarks>Does nothing for Gray8</remarks>
        public override void SetColorForOpaquePixels(int argb)
        {
        }

        internal override void PostRender()
        {
        }

        /// <summary>
        /// Reads the length of the first row, so the bitmap needs at least one row. With pixelSize
        /// 1, x is compared directly with the row length in bytes.
        /// </summary>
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
            // The new surface is a MemoryList, which stores two bytes per pixel (gray, then
            // alpha). The copy below therefore widens each source byte into a pair.
            var newSurface = new MemoryList(x, y, width, height);

            if (copyData)
            {
                var srcBitmap = Bitmap;
                var dstBitmap = newSurface.Bitmap;

                for (int row = 0; row < height; row++)
                {
                    // Source indices are relative to this surface's origin. For example, with
                    // Bounds.X1 = 10 and x = 13, column 0 of the new surface reads source byte 3.
                    var srcRow = srcBitmap[ y - Bounds.Y1 + row];
                    var dstRow = dstBitmap[row];

                    for (int col = 0; col < width; col++)
                    {
                        dstRow[2 * col] = srcRow[x - Bounds.X1 + col];
                        // Each copied pixel is given alpha 255, so it is fully opaque.
                        dstRow[2 * col + 1] = 255;
                    }
                }
            }

            return newSurface;
        }

        /// <summary>
        /// Writes renderWidth bytes from each of renderHeight rows back to back, with no header and
        /// no padding between rows.
        /// </summary>
        internal override void WriteRawData(Stream stream)
        {
            var topMask = Bitmap;

            var actualRow = renderWidth;

            for (int i = 0; i < renderHeight; ++i)
            {
                var topMaskRow = topMask[i];

                stream.Write(topMaskRow, 0, actualRow);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object MaskBitmap
        {
            get
            {
                return Bitmap;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BoundingBox MaskBounds
        {
            get
            {
                return Bounds;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IMaskRenderingSurface Extract(BoundingBox extractBounds)
        {
            // When the requested box equals Bounds, the same instance is returned, and callers
            // then share its bitmap.
            if (extractBounds.X1 == Bounds.X1 && extractBounds.Y1 == Bounds.Y1 && extractBounds.X2 == Bounds.X2 && extractBounds.Y2 == Bounds.Y2)
            {
                return this;
            }

            // The width-and-height constructor places the new mask at the origin, so Bounds is set
            // to the requested box right after.
            PdfGray8StripRenderingSurface extractedMask = new PdfGray8StripRenderingSurface(extractBounds.Width, extractBounds.Height);

            extractedMask.Bounds = extractBounds;

            var height = extractBounds.Height;

            var width = extractBounds.Width;

            var offsetY = extractBounds.Y1 - Bounds.Y1;

            var bitmap = Bitmap;

            var extractedBitmap = extractedMask.Bitmap;

            for (int y = 0; y < height; ++y)
            {
                // Because each pixel is one byte, the column offset X1 - Bounds.X1 is also the
                // byte offset. For example, Bounds (10,5) and extract box (12,8) copy from row
                // y+3, starting at byte 2.
                Buffer.BlockCopy(bitmap[y + offsetY], extractBounds.X1 - Bounds.X1, extractedBitmap[y], 0, width);
            }

            return extractedMask;
        }

        /// <summary>
        /// Expands the specified expand bounds.
        /// </summary>
        /// <param name="expandBounds">The expand bounds.</param>
        /// <returns></returns>
        public IMaskRenderingSurface Expand(BoundingBox expandBounds)
        {
            // When the box matches Bounds, this instance is returned unchanged.
            if (expandBounds.X1 == Bounds.X1 && expandBounds.Y1 == Bounds.Y1 && expandBounds.X2 == Bounds.X2 && expandBounds.Y2 == Bounds.Y2)
            {
                return this;
            }

            PdfGray8StripRenderingSurface newSurface = new PdfGray8StripRenderingSurface(expandBounds.Width, expandBounds.Height);

            newSurface.Bounds = expandBounds;

            byte[][] bitmap = newSurface.Bitmap;

            int h;

            int w;

            // Every pixel of the larger surface is first set to 255. The area outside the old
            // bounds therefore keeps full coverage.
            for (int row = 0; row < bitmap.Length; ++row)
            {
                for (int col = 0; col < bitmap[row].Length; ++col)
                {
                    bitmap[row][col] = 255;
                }
            }

            w = Bounds.Width;

            h = Bounds.Height;

            byte[][] maskBitmap = Bitmap;

            for (int i = 0; i < h; ++i)
            {
                // Places the old mask inside the new one. For example, old Bounds (10,5) inside
                // new Bounds (0,0) puts old row i at row i+5, starting at byte 10. This assumes
                // the new box contains the old one.
                Buffer.BlockCopy(maskBitmap[i], 0, bitmap[i + Bounds.Y1 - newSurface.Bounds.Y1], Bounds.X1 - newSurface.Bounds.X1, w);
            }

            return newSurface;
        }

        /// <summary>
        /// Merges the specified top mask.
        /// </summary>
        /// <param name="topMask">The top mask.</param>
        /// <param name="mergeBounds">The merge bounds.</param>
        /// <returns></returns>
        public IMaskRenderingSurface Merge(IMaskRenderingSurface topMask, BoundingBox mergeBounds)
        {
            // Starts from a copy of this mask with the same bounds, so pixels outside mergeBounds
            // keep their current values.
            PdfGray8StripRenderingSurface mergedMask = new PdfGray8StripRenderingSurface(Bounds.Width, Bounds.Height);

            mergedMask.Bounds = Bounds;

            var bitmap = Bitmap;
            var mergedBitmap = mergedMask.Bitmap;

            for (int i = 0; i < renderHeight; ++i)
            {
                Buffer.BlockCopy(bitmap[i], 0, mergedBitmap[i], 0, renderWidth);
            }

            // Goes through the interface to reach the three-argument overload, which writes the
            // combined values only inside mergeBounds.
            return ((IMaskRenderingSurface)this).Merge(topMask, mergedMask, mergeBounds);
        }

        /// <summary>
        /// Merges the specified _top mask.
        /// </summary>
        /// <param name="_topMask">The _top mask.</param>
        /// <param name="_mergedMask">The _merged mask.</param>
        /// <param name="mergeBounds">The merge bounds.</param>
        /// <returns></returns>
        public IMaskRenderingSurface Merge(IMaskRenderingSurface _topMask, IMaskRenderingSurface _mergedMask, BoundingBox mergeBounds)
        {
            // Reads this mask and topMask and writes into mergedMask at this mask's coordinates,
            // so mergedMask must have this mask's Bounds. Both arguments are cast to
            // PdfGray8StripRenderingSurface, so other mask types throw InvalidCastException.
            var height = mergeBounds.Height;

            var width = mergeBounds.Width;

            PdfGray8StripRenderingSurface topMask = (PdfGray8StripRenderingSurface)_topMask;

            PdfGray8StripRenderingSurface mergedMask = (PdfGray8StripRenderingSurface)_mergedMask;

            // Separate offsets map a mergeBounds pixel into this mask and into topMask, because
            // the two can have different origins.
            var xOffset = mergeBounds.X1 - Bounds.X1;
            var yOffset = mergeBounds.Y1 - Bounds.Y1;
            var actualWidth = Bounds.Width;

            var topMaskXOffset = mergeBounds.X1 - topMask.Bounds.X1;
            var topMaskYOffset = mergeBounds.Y1 - topMask.Bounds.Y1;
            var topMaskActualWidth = topMask.Width;

            var bitmap = Bitmap;
            var topMaskBitmap = topMask.Bitmap;
            var mergedMaskBitmap = mergedMask.Bitmap;

            for (int y = 0; y < height; ++y)
            {
                int topMaskY = y + topMaskYOffset;
                int topMaskX;
                int mergedMaskY = y + yOffset;
                int mergedMaskX;

                for (int x = 0; x < width; ++x)
                {
                    topMaskX = x + topMaskXOffset;

                    mergedMaskX = x + xOffset;

                    // If either value is 0, the result is 0. If one value is 255, the result is
                    // the other value. Otherwise the values are multiplied, so 128 and 128 give
                    // (255 + 16384) >> 8 = 64.
                    if (bitmap[mergedMaskY][mergedMaskX] == 0 || topMaskBitmap[topMaskY][topMaskX] == 0)
                    {
                        mergedMaskBitmap[mergedMaskY][mergedMaskX] = 0;
                    }
                    else if (bitmap[mergedMaskY][mergedMaskX] == 255)
                    {
                        mergedMaskBitmap[mergedMaskY][mergedMaskX] = topMaskBitmap[topMaskY][topMaskX];
                    }
                    else if (topMaskBitmap[topMaskY][topMaskX] == 255)
                    {
                        mergedMaskBitmap[mergedMaskY][mergedMaskX] = bitmap[mergedMaskY][mergedMaskX];
                    }
                    else
                    {
                        //alpha = 255 * (alpha1/255) * (alpha2/255)
                        mergedMaskBitmap[mergedMaskY][mergedMaskX] = (byte)((255 + bitmap[mergedMaskY][mergedMaskX] * topMaskBitmap[topMaskY][topMaskX]) >> 8);
                    }
                }
            }

            return mergedMask;
        }

        /// <summary>
        /// Unions the specified _mask1.
        /// </summary>
        /// <param name="_mask1">The _mask1.</param>
        /// <param name="_mask2">The _mask2.</param>
        /// <returns></returns>
        public IMaskRenderingSurface Union(IMaskRenderingSurface _mask1, IMaskRenderingSurface _mask2)
        {
            PdfGray8StripRenderingSurface mask1 = (PdfGray8StripRenderingSurface)_mask1;

            PdfGray8StripRenderingSurface mask2 = (PdfGray8StripRenderingSurface)_mask2;

            // The result covers the smallest box that holds both masks, and its origin comes from
            // that box through the four-argument constructor.
            BoundingBox finalBounds = BoundingBox.Union(mask1.Bounds, mask2.Bounds);

            PdfGray8StripRenderingSurface resultMask = new PdfGray8StripRenderingSurface(finalBounds.X1, finalBounds.Y1, finalBounds.Width, finalBounds.Height);

            var resultBitmap = resultMask.Bitmap;

            // mask2 is copied into its place first. mask1 is then either copied beside it or
            // combined with it pixel by pixel.
            for (int y = 0; y < mask2.Bounds.Height; ++y)
            {
                Buffer.BlockCopy(mask2.Bitmap[y], 0, resultBitmap[y + mask2.Bounds.Y1 - resultMask.Bounds.Y1], mask2.Bounds.X1 - resultMask.Bounds.X1, mask2.Bounds.Width);
            }

            // When the boxes do not overlap, mask1 lands where mask2 wrote nothing, so a straight
            // row copy is enough.
            if (mask1.Bounds.X1 > mask2.Bounds.X2 || mask1.Bounds.X2 < mask2.Bounds.X1 || mask1.Bounds.Y1 > mask2.Bounds.Y2 || mask1.Bounds.Y2 < mask2.Bounds.Y1)
            {
                for (int y = 0; y < mask1.Bounds.Height; ++y)
                {
                    Buffer.BlockCopy(mask1.Bitmap[y], 0, resultMask.Bitmap[y + mask1.Bounds.Y1 - resultMask.Bounds.Y1], mask1.Bounds.X1 - resultMask.Bounds.X1, mask1.Bounds.Width);
                }

                return resultMask;
            }

            byte[][] mask1Bitmap = mask1.Bitmap;
            for (int y = 0; y < mask1.Bounds.Height; ++y)
            {
                for (int x = 0; x < mask1.Bounds.Width; ++x)
                {
                    // A value of 255 on either side gives 255 without summing.
                    if (resultBitmap[y + mask1.Bounds.Y1 - resultMask.Bounds.Y1][mask1.Bounds.X1 - resultMask.Bounds.X1 + x] == 255 || mask1Bitmap[y][x] == 255)
                    {
                        resultBitmap[y + mask1.Bounds.Y1 - resultMask.Bounds.Y1][mask1.Bounds.X1 - resultMask.Bounds.X1 + x] = 255;
                        continue;
                    }

                    // Any other pair is added and capped at 255. For example, 200 + 100 = 300 is
                    // stored as 255, while 60 + 40 gives 100.
                    int sum = resultBitmap[y + mask1.Bounds.Y1 - resultMask.Bounds.Y1][mask1.Bounds.X1 - resultMask.Bounds.X1 + x] + mask1Bitmap[y][x];
                    if (sum > 255)
                    {
                        sum = 255;
                    }

                    resultBitmap[y + mask1.Bounds.Y1 - resultMask.Bounds.Y1][mask1.Bounds.X1 - resultMask.Bounds.X1 + x] = (byte)sum;
                }
            }

            return resultMask;
        }

        /// <summary>
        /// Rows are separate arrays with one byte per pixel, so the index depends only on x. y and
        /// width are not used.
        /// </summary>
        public int GetIndexForPixel(int x, int y, int xOrigin, int yOrigin, int width)
        {
            return x - xOrigin;
        }

        public byte[] GetMaskLine(int y, int yOrigin)
        {
            // Returns the stored row array, not a copy, so writes by the caller change the mask.
            return bitmap[y - yOrigin];
        }
        /// <summary>
        /// Adjusts the mask with specified alpha value;
        /// </summary>
        /// <param name="alpha">The alpha value.</param>
        public void Adjust(byte alpha)
        {
            // The formula below leaves every value unchanged when alpha is 255, because (255 + v *
            // 255) >> 8 equals v for v from 0 to 255. Returning early skips that pass.
            if (alpha == 255)
            {
                return;
            }

            var bitmap = this.bitmap;

            for (int row = 0; row < renderHeight; ++row)
            {
                //alpha = 255 * (alpha1/255) * (alpha2/255)
                for (int col = 0; col < renderWidth; ++col)
                {
                    // Scales each value by alpha / 255 using a shift instead of a division. For
                    // example, v = 128 and alpha = 128 give 16639 >> 8 = 64.
                    bitmap[row][col] = (byte)((255 + (bitmap[row][col] * alpha)) >> 8);
                }
            }
        }

        /// <summary>
        /// Applies the transfer function.
        /// </summary>
        /// <param name="transferFunction">The transfer function.</param>
        public void ApplyTransferFunction(PdfFunction transferFunction)
        {
            // Maps each distinct byte value to its result after its first evaluation. A mask
            // therefore calls the function at most 256 times, whatever its size.
            var cache = new Dictionary<byte, byte>();

            byte processedValue;
            double[] sourceValues = new double[1];
            double[] resultValues;

            var bitmap = this.bitmap;

            for (int row = 0; row < renderHeight; ++row)
            {
                for (int col = 0; col < renderWidth; ++col)
                {
                    //cache because only 256 possible values for gray masks
                    if (cache.ContainsKey(bitmap[row][col]) == true)
                    {
                        bitmap[row][col] = cache[bitmap[row][col]];
                        continue;
                    }

                    processedValue = bitmap[row][col];

                    // The function receives the value normalized to 0..1, so 128 is passed as
                    // about 0.502.
                    sourceValues[0] = bitmap[row][col] / 255.0;

                    resultValues = transferFunction.Calculate(sourceValues);

                    // The result is scaled back to 0..255 and rounded by adding 0.5 before
                    // truncating, so 0.5 becomes 128.
                    bitmap[row][col] = (byte)(resultValues[0] * 255.0 + 0.5);

                    cache[processedValue] = bitmap[row][col];
                }
            }
        }

        public object GetMaskRenderer()
        {
            // Each call returns a new renderer bound to this surface.
            return new FileStack(this);
        }

        /// <summary>
        /// One strip per row. offsets[i] records the stream position before the row is written, and
        /// the byte count is the row width. Both arrays need at least renderHeight entries.
        /// </summary>
        internal override void WriteUncompressedStrips(Stream stream, int[] offsets, int[] byteCounts)
        {
            var actualWidth = renderWidth;

            var totalHeight = renderHeight;

            var bitmap = this.bitmap;

            for (int i = 0; i < totalHeight; ++i)
            {
                offsets[i] = (int)stream.Position;

                stream.Write(bitmap[i], 0, actualWidth);

                byteCounts[i] = actualWidth;
            }
        }

        /// <summary>
        /// Each row is compressed separately, so every strip can be decoded on its own.
        /// </summary>
        internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] offsets, int[] byteCounts)
        {
            var width = Bounds.Width;

            var height = Bounds.Height;

            byte[][] _bitmap = Bitmap;

            if (compression == TiffCompression.Deflate)
            {
                for (int i = 0; i < height; ++i)
                {
                    offsets[i] = (int)stream.Position;

                    // FlateEncode returns the number of bytes it wrote. The position is then set
                    // to offset plus that count, so the next strip starts right after this one.
                    long written = Filter.FlateEncode(new MemoryStream(_bitmap[i]), stream);

                    stream.Position = offsets[i] + written;

                    byteCounts[i] = (int)written;
                }
            }
            else
            {
                for (int i = 0; i < height; ++i)
                {
                    offsets[i] = (int)stream.Position;

                    MemoryStream memoryStream = new MemoryStream(_bitmap[i]);

                    // A new LZW filter is created for each row, so no encoder state carries from
                    // one strip to the next. The byte count is measured from how far the stream
                    // position moved.
                    LzwFilter lzwFilter = new LzwFilter(new PdfCosDictionary());
                    lzwFilter.Encode(memoryStream, stream);

                    byteCounts[i] = (int)(stream.Position - offsets[i]);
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
            // The number of bytes copied is Bounds.Width, so buffer needs that many bytes after
            // offset.
            var width = Bounds.Width;

            Buffer.BlockCopy(this.Bitmap[y], 0, buffer, offset, width);
        }
    }
}
