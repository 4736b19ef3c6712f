/*
 * Writes into banded page bitmaps for five pixel layouts: coverage runs in a flat color, spans of
 * packed 32-bit pixels, and rectangles copied from another surface, plus a blender that writes
 * coverage straight into a gray mask. Each destination index is made strip-local by subtracting
 * Bounds.Y1 from the row and Bounds.X1 from the column, and the column is then scaled by the
 * layout's bytes per pixel. RenderScanline takes runs 1 through CleanDrive() from a PageDesigner.
 * BlendSpan, except in the int-based layout, first repacks the ints into a scratch byte buffer.
 * BlendSurface walks the rows of a source surface with an optional mask.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class Rgba32SurfaceBlender : EmulatorEventArgs
    {
        private PdfStripRenderingSurface<byte> surface;
        /// <summary>
        /// Scratch bytes for BlendSpan, four per pixel, shared by every call on this instance, so
        /// BlendSpan calls on one blender must not overlap.
        /// </summary>
        byte[] buffer;
        /// <summary>
        /// Caps the pixels per BlendSpan call: the buffer holds 4 × 0x10000 = 262144 bytes, so a
        /// count above 65536 would index past its end.
        /// </summary>
        const int MaxSpanLength = 0x10000;
        internal Rgba32SurfaceBlender(PdfStripRenderingSurface<byte> image)
        {
            this.surface = image;
            this.buffer = new byte[4 * MaxSpanLength];
        }

        internal override void RenderScanline(PageDesigner span)
        {
            // SortAspect is the page row; subtracting Bounds.Y1 picks the strip row, e.g. row 105
            // in a strip starting at 100 is Bitmap[5].
            int y = span.SortAspect;

            // Runs are numbered from 1 up to and including the count CleanDrive returns; entry 0
            // is never read.
            for (int n = span.CleanDrive(), i = 1; i <= n; i++)
            {
                var run = span.previousLog[i];
                // addressPosition is the run's first column, activeWrapper its pixel count and
                // activeSyncObject its offset into the coverage bytes in queryCollection. The
                // column times 4 gives the byte offset, e.g. x 12 in a strip from X1 10 starts at
                // byte 8.
                pixelBlender.Blend32BitRow(surface.Bitmap[y - surface.Bounds.Y1], (run.addressPosition - surface.Bounds.X1) * 4, run.activeWrapper, optionsList, span.queryCollection, run.activeSyncObject);
            }
        }

        /// <summary>
        /// The width argument selects the destination row, not a length; position is the first
        /// column, count the pixel total, and buf is read from index bufSize.
        /// </summary>
        internal override void BlendSpan(int position, int width, int count, int[] buf, int bufSize, byte[] shape, int bufOffset)
        {
            for (int i = 0; i < count; i++)
            {
                // The top byte goes to the fourth slot and the lower three bytes to the first
                // three, so 0x80FF4020 becomes bytes FF 40 20 80.
                buffer[4 * i + 3] = (byte)(buf[bufSize + i] >> 24 & 0xff);
                buffer[4 * i    ] = (byte)(buf[bufSize + i] >> 16 & 0xff);
                buffer[4 * i + 1] = (byte)(buf[bufSize + i] >> 8  & 0xff);
                buffer[4 * i + 2] = (byte)(buf[bufSize + i] & 0xff);
            }
            // The scratch buffer holds 4 bytes per pixel and is read from index 0, where it was filled.
            this.pixelBlender.Blend32BitRow(this.surface.Bitmap[width - this.surface.Bounds.Y1], (position - this.surface.Bounds.X1) * 4, count, buffer, 0, shape, bufOffset);
        }

        internal override void BlendSurface(PdfRenderingSurface image, int srcX, int srcY, int count, int rows, int dstX, int dstY, IMaskRenderingSurface mask, int maskBasePos)
        {
            // image must be a PdfStripRenderingSurface<byte>; any other type makes the as-cast
            // yield null and the Bitmap read throw.
            var image_data = (image as PdfStripRenderingSurface<byte>).Bitmap;
            // shape is the starting index into the mask row: with a mask it equals srcX so mask
            // and source columns line up, without one it is reset to 0.
            var shape = srcX;
            int shape_offset = 0;
            byte[][] shape_line;

            if (mask == null)
            {
                maskBasePos = 0;
                shape = 0;
                shape_line = new byte[1][];
                // The full-coverage row is sized from image.surfaceWidth, so it must be at least
                // count wide.
                shape_line[0] = new byte[image.surfaceWidth];
                for (int i = 0; i < image.surfaceWidth; i++)
                {
                    shape_line[0][i] = 255;
                }
            }
            else
            {
                // With a mask, shape_offset 1 makes y * shape_offset pick mask row y, counted from
                // the mask bitmap's first row rather than from srcY. Without one it stays 0, so
                // every row reuses the single full-coverage row.
                shape_offset = 1;
                shape_line = (mask as PdfGray8StripRenderingSurface).Bitmap;
            }

            for (int y = 0; y < rows; y++)
            {
                // The source row is srcY + y made local to image.Bounds.Y1, read from byte srcX *
                // 4; e.g. srcY 3, y 2 and a source Y1 of 0 read image row 5.
                this.pixelBlender.Blend32BitRow(this.surface.Bitmap[y + dstY - this.surface.Bounds.Y1], (dstX - this.surface.Bounds.X1) * 4, count, image_data[y + srcY - image.Bounds.Y1], srcX * 4, shape_line[y * shape_offset], shape);
            }
        }
    }

    internal partial class GrayAlphaSurfaceBlender : EmulatorEventArgs
    {
        private MemoryList surface;
        /// <summary>
        /// Packed by SetColor and passed as the color for every run; it is 0 until SetColor has
        /// been called.
        /// </summary>
        int grayAlpha;
        byte[] buffer;
        const int MaxSpanLength = 0x10000;

        internal GrayAlphaSurfaceBlender(MemoryList image)
        {
            this.surface = image;
            // Two bytes per pixel: 2 × 0x10000 = 131072 bytes, so a BlendSpan count above 65536
            // would index past the end.
            this.buffer = new byte[2 * MaxSpanLength];
        }

        internal override void SetColor(int color)
        {
            optionsList = color;
            byte r = (byte)(color >> 24 & 0xff);
            byte g = (byte)(color >> 16 & 0xff);
            byte b = (byte)(color >> 8 & 0xff);
            byte a = (byte)(color & 0xff);
            // k is the integer mean of the lower three bytes, and the top byte goes into the high
            // byte of grayAlpha: 0xFF306090 gives r 255 and k (48 + 96 + 144) / 3 = 96, so
            // grayAlpha is 0xFF60.
            byte k = (byte)((g + b + a) / 3);
            grayAlpha = r << 8 | k;
        }

        internal override void RenderScanline(PageDesigner span)
        {
            int y = span.SortAspect;
            int n = span.CleanDrive();

            int i = 1;
            var run = span.previousLog[i];
            // The next run is read at the end of each pass, so after run n the loop reads
            // previousLog[n + 1], and the array must hold an entry past n. previousLog[1] is read
            // even when n is 0.
            for (var bitmap = this.surface.Bitmap; i <= n; run = span.previousLog[++i])
            {
                // Passes the packed grayAlpha rather than the raw color kept in optionsList.
                pixelBlender.BlendGrayAlphaRow(bitmap[y - this.surface.Bounds.Y1], (run.addressPosition - this.surface.Bounds.X1) * 2, run.activeWrapper, grayAlpha, span.queryCollection, run.activeSyncObject);
            }
        }

        internal override void BlendSpan(int position, int width, int count, int[] buf, int bufSize, byte[] shape, int bufOffset)
        {
            byte r, g, b, a;
            for (int i = 0; i < count; i++)
            {
                // Unlike SetColor, here the top byte is kept as alpha and the lower three are
                // averaged: 0x80FF4020 gives gray (255 + 64 + 32) / 3 = 117 and alpha 128.
                a = (byte)(buf[bufSize + i] >> 24 & 0xff);
                r = (byte)(buf[bufSize + i] >> 16 & 0xff);
                g = (byte)(buf[bufSize + i] >> 8  & 0xff);
                b = (byte)(buf[bufSize + i] & 0xff);
                this.buffer[2 * i    ] = (byte)((r + g + b) / 3);
                this.buffer[2 * i + 1] = a;
            }
            // The destination offset is doubled because it holds two bytes per pixel.
            this.pixelBlender.BlendGrayAlphaRow(this.surface.Bitmap[width - this.surface.Bounds.Y1], (position - this.surface.Bounds.X1) * 2, count, this.buffer, 0, shape, bufOffset);
        }

        internal override void BlendSurface(PdfRenderingSurface image, int srcX, int srcY, int count, int rows, int dstX, int dstY, IMaskRenderingSurface mask, int maskBasePos)
        {
            // image must be a MemoryList for the cast to yield a bitmap.
            var image_data = (image as MemoryList).Bitmap;

            var shape = srcX;
            int shape_offset = 0;
            byte[][] shape_line;

            if (mask == null)
            {
                maskBasePos = 0;
                shape = 0;
                shape_line = new byte[1][];
                shape_line[0] = new byte[image.surfaceWidth];
                for (int i = 0; i < image.surfaceWidth; i++)
                {
                    shape_line[0][i] = 255;
                }
            }
            else
            {
                shape_offset = 1;
                shape_line = (mask as PdfGray8StripRenderingSurface).Bitmap;
            }
            var bitmap = this.surface.Bitmap;
            for (int y = 0; y < rows; y++)
            {
                // Source and destination both take two bytes per pixel, so srcX and the
                // destination column are each doubled.
                this.pixelBlender.BlendGrayAlphaRow(bitmap[y + dstY - this.surface.Bounds.Y1], (dstX - this.surface.Bounds.X1) * 2, count, image_data[y + srcY - image.Bounds.Y1], srcX * 2, shape_line[y * shape_offset], shape);
            }
        }
    }

    internal partial class Gray8SurfaceBlender : EmulatorEventArgs
    {
        /// <summary>
        /// Set by SetColor and passed to BlendGray8Row for each run; it is 0 until SetColor is
        /// called.
        /// </summary>
        int grayAlpha;
        private PdfGray8StripRenderingSurface surface;
        byte[] buffer;
        const int MaxSpanLength = 0x10000;

        internal Gray8SurfaceBlender(PdfGray8StripRenderingSurface image)
        {
            this.surface = image;
            // The scratch holds gray-alpha pairs at two bytes per pixel, although the bitmap
            // stores one byte per pixel; 131072 bytes caps a span at 65536 pixels.
            this.buffer = new byte[2 * MaxSpanLength];
        }

        internal override void SetColor(int color)
        {
            optionsList = color;
            byte r = (byte)(color >> 24 & 0xff);
            byte g = (byte)(color >> 16 & 0xff);
            byte b = (byte)(color >> 8 & 0xff);
            byte a = (byte)(color & 0xff);
            // Same packing as the gray-alpha blender: 0x80FF4020 gives k (255 + 64 + 32) / 3 =
            // 117, so grayAlpha is 0x8075.
            byte k = (byte)((g + b + a) / 3);
            grayAlpha = r << 8 | k;
        }

        internal override void RenderScanline(PageDesigner span)
        {
            int y = span.SortAspect;
            int n = span.CleanDrive();
            int i = 1;
            var run = span.previousLog[i];
            var bitmap = this.surface.Bitmap;

            // As in the gray-alpha blender, the final ++i reads previousLog[n + 1].
            while (i <= n)
            {
                // The column is not scaled, because this bitmap has one byte per pixel.
                pixelBlender.BlendGray8Row(bitmap[y - this.surface.Bounds.Y1], run.addressPosition - this.surface.Bounds.X1, run.activeWrapper, grayAlpha, span.queryCollection, run.activeSyncObject);
                run = span.previousLog[++i];
            }
        }

        internal override void BlendSpan(int position, int width, int count, int[] buf, int bufSize, byte[] shape, int bufOffset)
        {
            byte r, g, b, a;
            for (int i = 0; i < count; i++)
            {
                a = (byte)(buf[bufSize + i] >> 24 & 0xff);
                r = (byte)(buf[bufSize + i] >> 16 & 0xff);
                g = (byte)(buf[bufSize + i] >> 8  & 0xff);
                b = (byte)(buf[bufSize + i] & 0xff);
                this.buffer[2 * i    ] = (byte)((r + g + b) / 3);
                this.buffer[2 * i + 1] = a;
            }
            var bitmap = this.surface.Bitmap;
            // The destination offset is not scaled, one byte per pixel, while the gray-alpha pairs
            // are read from index 0, where they were filled.
            this.pixelBlender.BlendGray8Row(bitmap[width - this.surface.Bounds.Y1], position - this.surface.Bounds.X1, count, this.buffer, 0, shape, bufOffset);
        }

        internal override void BlendSurface(PdfRenderingSurface image, int srcX, int srcY, int count, int rows, int dstX, int dstY, IMaskRenderingSurface mask, int maskBasePos)
        {
            var image_data = (image as MemoryList).Bitmap;

            var shape = srcX;
            int shape_offset = 0;
            byte[][] shape_line;

            if (mask == null)
            {
                maskBasePos = 0;
                shape = 0;
                shape_line = new byte[1][];
                shape_line[0] = new byte[image.surfaceWidth];
                for (int i = 0; i < image.surfaceWidth; i++)
                {
                    shape_line[0][i] = 255;
                }
            }
            else
            {
                shape_offset = 1;
                shape_line = (mask as PdfGray8StripRenderingSurface).Bitmap;
            }
            var bitmap = this.surface.Bitmap;
            for (int y = 0; y < rows; y++)
            {
                // The source is read from byte srcX * 2, two bytes per pixel, while the
                // destination column stays unscaled at one byte per pixel.
                this.pixelBlender.BlendGray8Row(bitmap[y + dstY - this.surface.Bounds.Y1], dstX - this.surface.Bounds.X1, count, image_data[y + srcY - image.Bounds.Y1], srcX * 2, shape_line[y * shape_offset], shape);
            }
        }
    }

    internal partial class Argb32SurfaceBlender : EmulatorEventArgs
    {
        /// <summary>
        /// Rows are int arrays holding one packed pixel per element, so no column is scaled by
        /// bytes per pixel and no scratch buffer is needed.
        /// </summary>
        private PdfStripRenderingSurface<int> surface;
        internal Argb32SurfaceBlender(PdfStripRenderingSurface<int> image)
        {
            this.surface = image;
        }

        internal override void RenderScanline(PageDesigner span)
        {
            int y = span.SortAspect;

            for (int n = span.CleanDrive(), i = 1; i <= n; i++)
            {
                var run = span.previousLog[i];
                pixelBlender.Blend32BitRow(surface.Bitmap[y - surface.Bounds.Y1], run.addressPosition - surface.Bounds.X1, run.activeWrapper, optionsList, span.queryCollection, run.activeSyncObject);
            }
        }

        internal override void BlendSpan(int position, int width, int count, int[] buf, int bufSize, byte[] shape, int bufOffset)
        {
            // buf reaches the row unchanged, starting at index bufSize, with no repacking.
            this.pixelBlender.Blend32BitRow(surface.Bitmap[width - surface.Bounds.Y1], position - surface.Bounds.X1, count, buf, bufSize, shape, bufOffset);
        }

        internal override void BlendSurface(PdfRenderingSurface image, int srcX, int srcY, int count, int rows, int dstX, int dstY, IMaskRenderingSurface mask, int maskBasePos)
        {
            // image must be a PdfStripRenderingSurface<int> for the cast to yield a bitmap.
            var image_data = (image as PdfStripRenderingSurface<int>).Bitmap;
            var shape      = srcX;
            int shape_offset = 0;
            byte[][] shape_line;
            if (mask == null)
            {
                maskBasePos     = 0;
                shape           = 0;
                shape_line      = new byte[1][];
                shape_line[0]   = new byte[image.surfaceWidth];

                for (int i = 0; i < image.surfaceWidth; i++)
                {
                    shape_line[0][i] = 255;
                }
            }
            else
            {
                shape_offset = 1;
                shape_line = (mask as PdfGray8StripRenderingSurface).Bitmap;
            }

            for (int y = 0; y < rows; y++)
            {
                // srcX is passed unscaled as an element index into the int source row.
                this.pixelBlender.Blend32BitRow(surface.Bitmap[y + dstY - surface.Bounds.Y1], dstX - surface.Bounds.X1, count, image_data[y + srcY - image.Bounds.Y1], srcX, shape_line[y * shape_offset], shape);
            }
        }
    }

    internal partial class Rgb24SurfaceBlender : EmulatorEventArgs
    {
        private PdfStripRenderingSurface<byte> surface;
        byte[] buffer;
        const int MaxSpanLength = 0x10000;
        internal Rgb24SurfaceBlender(PdfStripRenderingSurface<byte> image)
        {
            this.surface = image;
            // The scratch holds four bytes per pixel though the bitmap takes three; 4 × 0x10000
            // bytes caps a span at 65536 pixels.
            this.buffer = new byte[4 * MaxSpanLength];
        }

        internal override void RenderScanline(PageDesigner span)
        {
            int y = span.SortAspect;
            int n = span.CleanDrive();
            int i = 1;
            var run = span.previousLog[i];

            while (i <= n)
            {
                // The column is tripled for three bytes per pixel, e.g. x 12 in a strip from X1 10
                // starts at byte 6.
                pixelBlender.BlendRgb24Row(this.surface.Bitmap[y - this.surface.Bounds.Y1], (run.addressPosition - this.surface.Bounds.X1) * 3, run.activeWrapper, optionsList, span.queryCollection, run.activeSyncObject);
                run = span.previousLog[++i];
            }
        }

        internal override void BlendSpan(int position, int width, int count, int[] buf, int bufSize, byte[] shape, int bufOffset)
        {
            for (var i = 0; i < count; i++)
            {
                // The order matches the RGBA blender: lower three bytes first, top byte last, so
                // 0x80FF4020 becomes FF 40 20 80.
                this.buffer[4 * i    ] = (byte)(buf[bufSize + i] >> 16 & 0xff);
                this.buffer[4 * i + 1] = (byte)(buf[bufSize + i] >> 8 & 0xff);
                this.buffer[4 * i + 2] = (byte)(buf[bufSize + i] & 0xff);
                this.buffer[4 * i + 3] = (byte)(buf[bufSize + i] >> 24 & 0xff);
            }

            // Destination offset is scaled by 3 for RGB output; the RGBA input is read from index 0.
            this.pixelBlender.BlendRgb24Row(this.surface.Bitmap[width - this.surface.Bounds.Y1], (position - this.surface.Bounds.X1) * 3, count, this.buffer, 0, shape, bufOffset);
        }

        internal override void BlendSurface(PdfRenderingSurface image, int srcX, int srcY, int count, int rows, int dstX, int dstY, IMaskRenderingSurface mask, int maskBasePos)
        {
            var image_data = (image as PdfStripRenderingSurface<byte>).Bitmap;
            var shape      = srcX;
            int shape_offset = 0;
            byte[][] shape_line;

            if (mask == null)
            {
                maskBasePos     = 0;
                shape           = 0;
                shape_line      = new byte[1][];
                shape_line[0]   = new byte[image.surfaceWidth];
                for (int i = 0; i < image.surfaceWidth; i++)
                {
                    shape_line[0][i] = 255;
                }
            }
            else
            {
                shape_offset = 1;
                shape_line = (mask as PdfGray8StripRenderingSurface).Bitmap;
            }
            for (int y = 0; y < rows; y++)
            {
                // Source rows are read at four bytes per pixel (srcX * 4) and written at three, so
                // the source surface must use four bytes per pixel.
                this.pixelBlender.BlendRgb24Row(this.surface.Bitmap[y + dstY - this.surface.Bounds.Y1], (dstX - this.surface.Bounds.X1) * 3, count, image_data[y + srcY - image.Bounds.Y1], srcX * 4, shape_line[y * shape_offset], shape);
            }
        }
    }

    /// <summary>
    /// Collects coverage into a gray mask instead of painting color: GetMaskSurface hands that mask
    /// out, and RenderScanline copies each run's coverage bytes into the mask row.
    /// </summary>
    internal class MaskSurfaceBlender : EmulatorEventArgs
    {
        private PdfGray8StripRenderingSurface mask;

        internal MaskSurfaceBlender(PdfGray8StripRenderingSurface mask)
        {
            this.mask = mask;
        }

        internal override IMaskRenderingSurface GetMaskSurface()
        {
            return mask;
        }

        internal override void RenderScanline(PageDesigner span)
        {
            int y = span.SortAspect;
            int n = span.CleanDrive();
            int i = 1;
            var run = span.previousLog[i];

            while (i <= n)
            {
                // BlockCopy overwrites rather than blends, one coverage byte per mask pixel, so a
                // later run covering the same columns replaces the earlier values.
                Buffer.BlockCopy(span.queryCollection, run.activeSyncObject, mask.Bitmap[y - mask.Bounds.Y1], run.addressPosition - mask.Bounds.X1, run.activeWrapper);
                run = span.previousLog[++i];
            }
        }
    }
}
