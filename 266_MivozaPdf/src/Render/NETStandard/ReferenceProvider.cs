/*
 * Composites the pixels of one rendering surface onto another, row by row, over the area where
 * their bounds overlap. Each entry point (Composite, CompositeClipped, BuildDrive,
 * CompositeWithBlendMode, CompositeThroughSoftMask) computes an intersection box. For each row it
 * reads a span into a byte buffer and passes it to a row routine chosen by bytes per pixel,
 * opacity or blend mode. Except on the soft-mask path, which reads source and writes dest, the row
 * routines read the surface named ds and write results back into the surface named source. The
 * srcCoverage array is shared: fill routines read a color from it, while composite and blend
 * routines use it as scratch, so it must hold a whole row or, on the generic paths, offset 128
 * plus one pixel.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Holds only static routines; no instance state is kept, so the constructor has nothing to set
    /// up.
    /// </summary>
    internal class ReferenceProvider
    {
        #region  Constructors

        public ReferenceProvider() { }

        #endregion  Constructors

        #region  Internal Methods

        /// <summary>
        /// Composites the overlap of ds and source at the given global opacity, writing into
        /// source. Each row of ds is read into one reused buffer and passed to CompositeRow, with
        /// srcCoverage forwarded as scratch for the source row.
        /// </summary>
        internal static void Composite(PdfRenderingSurface source, PdfRenderingSurface ds, int globalAlpha, byte[] srcCoverage)
        {
            int intersectionX, intersectionY, intersectionW, intersectionH;
            BoundingBox bbox = BoundingBox.Intersect(source.Bounds, ds.Bounds);
            intersectionX = bbox.X1;
            intersectionY = bbox.Y1;
            intersectionW = bbox.X2 - bbox.X1;
            intersectionH = bbox.Y2 - bbox.Y1;
            // Returns early only when width and height are both zero; with a zero height alone,
            // the row loop below runs no times.
            if ((intersectionW | intersectionH) == 0)
                return;

            // One row of ds pixels, reused for every row; each GetSpan overwrites it from offset
            // 0.
            byte[] dsBuf = new byte[intersectionW * ds.IncreaseConnection];

            while (intersectionH-- > 0)
            {
                // Span coordinates are relative to each surface's origin, so the absolute position
                // is shifted by ds.X/ds.Y here and by source.X/source.Y inside the row routines.
                ds.GetSpan(intersectionX - ds.X, intersectionY - ds.Y, intersectionW, dsBuf, 0);
                CompositeRow(source, intersectionX, intersectionY, dsBuf, 0,
                    source.IncreaseConnection, intersectionW, globalAlpha, srcCoverage);

                ++intersectionY;
            }
        }

        /// <summary>
        /// Like Composite, but ds is placed at an offset: its bounds are shifted by globalAlpha in
        /// x and globalAlphaSoft in y before being intersected with source, and here both values
        /// are used only as offsets. Example: ds at (0,0)-(10,10) with offsets 5 and 2 covers
        /// (5,2)-(15,12) on source.
        /// </summary>
        internal static void BuildDrive(PdfRenderingSurface source, PdfRenderingSurface ds, int globalAlpha, int globalAlphaSoft, byte[] srcCoverage)
        {
            int intersectionX, intersectionY, intersectionW, intersectionH;

            BoundingBox bbox = new BoundingBox(ds.Bounds);
            bbox.X1 += globalAlpha; bbox.Y1 += globalAlphaSoft; bbox.X2 += globalAlpha; bbox.Y2 += globalAlphaSoft;

            bbox = BoundingBox.Intersect(bbox, source.Bounds);

            intersectionX = bbox.X1;
            intersectionY = bbox.Y1;
            intersectionW = bbox.X2 - bbox.X1;
            intersectionH = bbox.Y2 - bbox.Y1;
            if (intersectionW == 0 || intersectionH == 0)
                return;

            byte[] dsBuf = new byte[intersectionW * ds.IncreaseConnection];

            while (intersectionH-- > 0)
            {
                // Subtracting the offsets maps the absolute row back into ds's own coordinates,
                // undoing the shift applied to the box.
                ds.GetSpan(intersectionX - ds.X - globalAlpha, intersectionY - ds.Y - globalAlphaSoft, intersectionW, dsBuf, 0);

                // With a color space set, the ds row is read as one coverage byte per pixel and
                // srcCoverage supplies the fill color. Otherwise the ds pixels are composited at
                // full opacity 255, with srcCoverage as scratch.
                if (source.ColorSpace != null)
                    FillThroughCoverage(source, intersectionX, intersectionY, dsBuf, 0, source.IncreaseConnection, intersectionW, srcCoverage);
                else
                    CompositeRow(source, intersectionX, intersectionY, dsBuf, 0, source.IncreaseConnection, intersectionW, 255, srcCoverage);

                intersectionY++;
            }
        }

        /// <summary>
        /// Same as Composite, but the work is also clipped to a caller-supplied box. That box
        /// is narrowed in place against both surfaces.
        /// </summary>
        internal static void CompositeClipped(PdfRenderingSurface source, PdfRenderingSurface ds, int globalAlpha, BoundingBox bbox, byte[] srcCoverage)
        {
            BoundingBox.Intersect(bbox, source.Bounds, ref bbox);
            BoundingBox.Intersect(bbox, ds.Bounds, ref bbox);

            int intersectionX = bbox.X1;
            int intersectionY = bbox.Y1;
            int intersectionW = bbox.X2 - bbox.X1;
            int intersectionH = bbox.Y2 - bbox.Y1;

            // Either side being zero means an empty box, and nothing is read or written.
            if (intersectionW == 0 || intersectionH == 0)
                return;

            byte[] dsBuf = new byte[intersectionW * ds.IncreaseConnection];

            while (intersectionH-- > 0)
            {
                ds.GetSpan(intersectionX - ds.X, intersectionY - ds.Y, intersectionW, dsBuf, 0);
                CompositeRow(source, intersectionX, intersectionY, dsBuf, 0,
                    source.IncreaseConnection, intersectionW, globalAlpha, srcCoverage);

                ++intersectionY;
            }
        }

        /// <summary>
        /// Dispatches on the source's bytes per pixel: 4 for three color bytes plus alpha, 2 for
        /// gray plus alpha. Any other size throws NotSupportedException, one-byte surfaces
        /// included.
        /// </summary>
        internal static void FillThroughCoverage(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, int width, byte[] srcCoverage)
        {
            switch (sourceIncrement)
            {
                case 4:
                    {
                        Fill4BytePixelsThroughCoverage(source, sourceX, sourceY, dsBuf, dsDisp, width, srcCoverage);
                        break;
                    }
                case 2:
                    {
                        FillGrayAlphaThroughCoverage(source, sourceX, sourceY, dsBuf, dsDisp, width, srcCoverage);
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// Paints a solid gray with alpha into a row of source, weighted by each ds coverage byte.
        /// srcCoverage[0] is the gray and srcCoverage[1] its alpha. The row is read into a fresh
        /// buffer, blended in place and written back in one SetSpan.
        /// </summary>
        internal static void FillGrayAlphaThroughCoverage(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, byte[] srcCoverage)
        {
            // Maps alpha 0..255 onto 0..256, so 255 becomes exactly 256 and the later >> 8 is
            // exact at full strength; 127 stays 127 and 128 becomes 129.
            int color = srcCoverage[1] + (srcCoverage[1] >> 7);
            int gray = srcCoverage[0];
            int value = 0;
            byte[] destinationBuffer = new byte[width * 2];

            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, destinationBuffer, 0);

            for (int index = 0; index < width; ++index)
            {
                value = dsBuf[dsDisp++];
                // Coverage is scaled the same way and multiplied by the color alpha, giving a
                // weight from 0 to 256. Example: coverage 128 with alpha 255 gives (129 * 256) >>
                // 8 = 129.
                value = ((value + (value >> 7)) * color) >> 8;

                // A zero weight leaves the pixel as it was.
                if (value > 0)
                {
                    if (value != 256)
                    {
                        // Interpolates dst + (gray - dst) * w / 256, written as ((gray - dst) * w
                        // + dst * 256) >> 8, which stays non-negative for w up to 256. Example:
                        // dst 0, gray 200, w 129 gives 25800 >> 8 = 100.
                        destinationBuffer[2 * index] = (byte)((((gray - destinationBuffer[2 * index]) * value) + (destinationBuffer[2 * index] << 8)) >> 8);
                        // Alpha moves toward 255 by the same weight: 0 at w 129 becomes 32895 >> 8
                        // = 128.
                        destinationBuffer[2 * index + 1] = (byte)((((255 - destinationBuffer[2 * index + 1]) * value) + (destinationBuffer[2 * index + 1] << 8)) >> 8);
                    }
                    else
                    {
                        // A weight of 256 arises only when coverage and color alpha are both 255,
                        // so the target values are stored directly.
                        destinationBuffer[2 * index] = (byte)gray;
                        destinationBuffer[2 * index + 1] = 255;
                    }
                }
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, width, destinationBuffer, 0);
        }

        /// <summary>
        /// Four-byte fill. srcCoverage holds three color bytes followed by the color's alpha; the
        /// math is the same as in FillGrayAlphaThroughCoverage.
        /// </summary>
        internal static void Fill4BytePixelsThroughCoverage(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, byte[] srcCoverage)
        {
            int color = srcCoverage[3] + (srcCoverage[3] >> 7);
            int red = srcCoverage[0];
            int green = srcCoverage[1];
            int blue = srcCoverage[2];
            int value = 0;
            byte[] destinationBuffer = new byte[width * 4];

            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, destinationBuffer, 0);

            for (int index = 0; index < width; ++index)
            {
                value = dsBuf[dsDisp++];
                value = ((value + (value >> 7)) * color) >> 8;
                if (value > 0)
                {
                    if (value < 256)
                    {
                        destinationBuffer[4 * index] = (byte)((((red - destinationBuffer[4 * index]) * value) + (destinationBuffer[4 * index] << 8)) >> 8);
                        destinationBuffer[4 * index + 1] = (byte)((((green - destinationBuffer[4 * index + 1]) * value) + (destinationBuffer[4 * index + 1] << 8)) >> 8);
                        destinationBuffer[4 * index + 2] = (byte)((((blue - destinationBuffer[4 * index + 2]) * value) + (destinationBuffer[4 * index + 2] << 8)) >> 8);
                        destinationBuffer[4 * index + 3] = (byte)((((255 - destinationBuffer[4 * index + 3]) * value) + (destinationBuffer[4 * index + 3] << 8)) >> 8);
                    }
                    else
                    {
                        // Full weight copies the color bytes as they are and makes the pixel
                        // opaque.
                        destinationBuffer[4 * index] = srcCoverage[0];
                        destinationBuffer[4 * index + 1] = srcCoverage[1];
                        destinationBuffer[4 * index + 2] = srcCoverage[2];
                        destinationBuffer[4 * index + 3] = 255;
                    }
                }
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, width, destinationBuffer, 0);
        }

        /// <summary>
        /// Chooses the per-pixel routine for one row. At full opacity (255) there are fast paths
        /// for 1, 2 and 4 bytes per pixel. Any other positive opacity has fast paths for 2 and 4
        /// bytes and sends every other size, one byte included, to the generic routine. A
        /// globalAlpha of zero or below writes nothing.
        /// </summary>
        internal static void CompositeRow(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, int width, int globalAlpha, byte[] srcCoverage)
        {
            if (globalAlpha == 255)
            {
                switch (sourceIncrement)
                {
                    case 1:
                        {
                            Composite1BytePixels(source, sourceX, sourceY, dsBuf, dsDisp, width, srcCoverage);
                            return;
                        }
                    case 2:
                        {
                            Composite2BytePixels(source, sourceX, sourceY, dsBuf, dsDisp, width, srcCoverage);
                            return;
                        }
                    case 4:
                        {
                            Composite4BytePixels(source, sourceX, sourceY, dsBuf, dsDisp, width, srcCoverage);
                            return;
                        }
                    default:
                        {
                            CompositePixels(source, sourceX, sourceY, dsBuf, dsDisp, sourceIncrement, width, srcCoverage);
                            return;
                        }
                }
            }
            else if (globalAlpha > 0)
            {
                switch (sourceIncrement)
                {
                    case 2:
                        {
                            Composite2BytePixelsWithOpacity(source, sourceX, sourceY, dsBuf, dsDisp, width, globalAlpha, srcCoverage);
                            return;
                        }
                    case 4:
                        {
                            Composite4BytePixelsWithOpacity(source, sourceX, sourceY, dsBuf, dsDisp, width, globalAlpha, srcCoverage);
                            return;
                        }
                    default:
                        {
                            CompositePixelsWithOpacity(source, sourceX, sourceY, dsBuf, dsDisp, sourceIncrement, width, globalAlpha, srcCoverage);
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Full-opacity composite for one-byte pixels. The source row is read into srcCoverage
        /// itself, so srcCoverage must hold at least width bytes.
        /// </summary>
        internal static void Composite1BytePixels(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, byte[] srcCoverage)
        {
            int color = 0;

            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);

            int index = 0;
            for (; index < width; ++index)
            {
                // A one-byte pixel's only byte is also its alpha, so each
                // pixel is weighted by its own value.
                color = DialogResolver.GenerateContext(255 - dsBuf[dsDisp]);
                srcCoverage[index] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[index], color));
            }

            // Writes the blended row back over the same span it was read from.
            source.SetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);
        }

        /// <summary>
        /// Two bytes per pixel, with the second byte as alpha. The factor for both bytes is
        /// computed from 255 minus the ds alpha before dsDisp advances, so dsDisp + 1 still points
        /// at this pixel's alpha. Each result is the ds byte plus the existing byte combined with
        /// that factor.
        /// </summary>
        internal static void Composite2BytePixels(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, byte[] srcCoverage)
        {
            int color = 0;

            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);

            int index = 0;

            for (; index < width; ++index)
            {
                color = DialogResolver.GenerateContext(255 - dsBuf[dsDisp + 1]);
                srcCoverage[2 * index] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[2 * index], color));
                srcCoverage[2 * index + 1] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[2 * index + 1], color));
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);
        }

        /// <summary>
        /// Four-byte variant: the ds byte at offset 3 is the alpha, and all four bytes, alpha
        /// included, become the ds byte plus the weighted existing byte. srcCoverage must hold 4 *
        /// width bytes.
        /// </summary>
        internal static void Composite4BytePixels(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, byte[] srcCoverage)
        {
            int color = 0;
            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);

            int index = 0;
            for (; index < width; ++index)
            {
                color = DialogResolver.GenerateContext(255 - dsBuf[dsDisp + 3]);
                srcCoverage[4 * index] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[4 * index], color));
                srcCoverage[4 * index + 1] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[4 * index + 1], color));
                srcCoverage[4 * index + 2] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[4 * index + 2], color));
                srcCoverage[4 * index + 3] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[4 * index + 3], color));
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, width, srcCoverage, 0);
        }

        /// <summary>
        /// Full-opacity composite for any pixel size, one pixel at a time. Each source pixel is
        /// read into srcCoverage from offset 128 and the result is built at offset 0, so input and
        /// output stay apart for pixels of up to 128 bytes. srcCoverage needs at least 128 +
        /// sourceIncrement bytes.
        /// </summary>
        internal static void CompositePixels(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, int width, byte[] srcCoverage)
        {
            int color = 0;

            while (width-- > 0)
            {
                // The ds pixel's last byte is its alpha; it is read before the inner loop moves
                // dsDisp through the pixel.
                color = DialogResolver.GenerateContext(255 - dsBuf[dsDisp + sourceIncrement - 1]);

                int index = 0;

                source.GetPixel(sourceX, sourceY, srcCoverage, 128);

                for (; index < sourceIncrement; ++index)
                {
                    srcCoverage[index] = (byte)(dsBuf[dsDisp++] + DialogResolver.BuildDrive(srcCoverage[128 + index], color));
                }

                source.SetPixel(sourceX, sourceY, srcCoverage, 0);

                sourceX++;
            }
        }

        /// <summary>
        /// Partial-opacity composite for two-byte pixels. globalAlpha is converted once before the
        /// loop and then combined per pixel with the ds alpha byte to form the weight that
        /// GenerateAction uses for both bytes. Only srcCoverage[0..1] serve as scratch.
        /// </summary>
        internal static void Composite2BytePixelsWithOpacity(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, int globalAlpha, byte[] srcCoverage)
        {
            globalAlpha = DialogResolver.GenerateContext(globalAlpha);
            int color = 0;

            while (width-- > 0)
            {
                // dsBuf[dsDisp + 1] is this pixel's alpha and must be read before the two
                // increments below.
                color = DialogResolver.BuildDrive(dsBuf[dsDisp + 1], globalAlpha);

                source.GetPixel(sourceX - source.X, sourceY - source.Y, srcCoverage, 0);

                srcCoverage[0] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[0], color);
                srcCoverage[1] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[1], color);

                source.SetPixel(sourceX - source.X, sourceY - source.Y, srcCoverage, 0);
                sourceX++;
            }
        }

        /// <summary>
        /// Four-byte counterpart of the two-byte opacity routine: ds alpha is at offset 3 and
        /// srcCoverage[0..3] holds one pixel as scratch.
        /// </summary>
        internal static void Composite4BytePixelsWithOpacity(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int width, int globalAlpha, byte[] srcCoverage)
        {
            globalAlpha = DialogResolver.GenerateContext(globalAlpha);
            int color = 0;

            while (width-- > 0)
            {
                color = DialogResolver.BuildDrive(dsBuf[dsDisp + 3], globalAlpha);

                source.GetPixel(sourceX - source.X, sourceY - source.Y, srcCoverage, 0);

                srcCoverage[0] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[0], color);
                srcCoverage[1] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[1], color);
                srcCoverage[2] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[2], color);
                srcCoverage[3] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[3], color);

                source.SetPixel(sourceX - source.X, sourceY - source.Y, srcCoverage, 0);
                sourceX++;
            }
        }

        /// <summary>
        /// Generic pixel size at partial opacity, using the same offset-128 scratch layout as
        /// CompositePixels.
        /// </summary>
        internal static void CompositePixelsWithOpacity(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, int width, int globalAlpha, byte[] srcCoverage)
        {
            int index = 0;

            globalAlpha = DialogResolver.GenerateContext(globalAlpha);

            int color = 0;

            while (width-- > 0)
            {
                // The weight comes from the ds pixel's last (alpha) byte combined with the
                // converted global opacity, computed before dsDisp advances.
                color = DialogResolver.BuildDrive(dsBuf[dsDisp + sourceIncrement - 1], globalAlpha);

                index = 0;
                source.GetPixel(sourceX, sourceY, srcCoverage, 128);

                for (; index < sourceIncrement; ++index)
                {
                    srcCoverage[index] = (byte)DialogResolver.GenerateAction(dsBuf[dsDisp++], srcCoverage[128 + index], color);
                }

                source.SetPixel(sourceX, sourceY, srcCoverage, 0);

                sourceX++;
            }
        }

        /// <summary>
        /// Composites source onto dest through a mask surface ts, over the box common to all three
        /// surfaces. Unlike the other entry points, this one writes into dest and takes no opacity
        /// or scratch array; each row routine allocates its own buffers.
        /// </summary>
        internal static void CompositeThroughSoftMask(PdfRenderingSurface dest, PdfRenderingSurface source, PdfRenderingSurface ts)
        {
            BoundingBox bbox = BoundingBox.Intersect(dest.Bounds, source.Bounds);

            bbox = BoundingBox.Intersect(bbox, ts.Bounds);

            int intersectionX = bbox.X1;
            int intersectionY = bbox.Y1;
            int intersectionW = bbox.X2 - bbox.X1;
            int intersectionH = bbox.Y2 - bbox.Y1;

            if (intersectionW == 0 || intersectionH == 0)
                return;

            // The source's bytes per pixel selects the row routine for every row.
            int sourceIncrement = source.IncreaseConnection;

            while (intersectionH-- > 0)
            {
                CompositeRowThroughSoftMask(dest, source, ts, intersectionX, intersectionY, sourceIncrement, intersectionW);
                ++intersectionY;
            }
        }

        /// <summary>
        /// Two and four bytes per pixel have dedicated routines; every other size goes to the
        /// generic per-pixel routine.
        /// </summary>
        internal static void CompositeRowThroughSoftMask(PdfRenderingSurface dest, PdfRenderingSurface source, PdfRenderingSurface ts, int sourceX,
            int sourceY, int sourceIncrement, int width)
        {
            if (sourceIncrement == 2)
            {
                Composite2BytePixelsThroughSoftMask(dest, source, ts, sourceX, sourceY, width);
            }
            else if (sourceIncrement == 4)
            {
                Composite4BytePixelsThroughSoftMask(dest, source, ts, sourceX, sourceY, width);
            }
            else
            {
                CompositePixelsThroughSoftMask(dest, source, ts, sourceX, sourceY, sourceIncrement, width);
            }
        }

        /// <summary>
        /// Two-byte pixels, one at a time, through small per-call buffers. The mask byte is
        /// converted and combined with the source alpha; aca is derived from 255 minus that product
        /// and passed with the mask to ListStore for both bytes.
        /// </summary>
        internal static void Composite2BytePixelsThroughSoftMask(PdfRenderingSurface dest, PdfRenderingSurface source, PdfRenderingSurface ts, int sourceX,
            int sourceY, int width)
        {
            byte[] srcBuf = new byte[2];
            byte[] dsBuf = new byte[2];
            byte[] tsBuf = new byte[1];

            while (width-- > 0)
            {
                source.GetPixel(sourceX - source.X, sourceY - source.Y, srcBuf, 0);
                dest.GetPixel(sourceX - dest.X, sourceY - dest.Y, dsBuf, 0);
                ts.GetPixel(sourceX - ts.X, sourceY - ts.Y, tsBuf, 0);

                int softAlpha = tsBuf[0];

                softAlpha = DialogResolver.GenerateContext(softAlpha);

                int aca = DialogResolver.BuildDrive(srcBuf[1], softAlpha);

                // Inverting the masked source alpha gives the share left to the existing dest
                // pixel, which is then converted the same way as the mask.
                aca = 255 - aca;

                aca = DialogResolver.GenerateContext(aca);

                // Both bytes use the aca already computed from the original source alpha, so
                // updating dsBuf[1] first does not change the result for dsBuf[0].
                dsBuf[1] = (byte)DialogResolver.ListStore(srcBuf[1], softAlpha, dsBuf[1], aca);
                dsBuf[0] = (byte)DialogResolver.ListStore(srcBuf[0], softAlpha, dsBuf[0], aca);

                dest.SetPixel(sourceX - dest.X, sourceY - dest.Y, dsBuf, 0);
                sourceX++;
            }
        }

        /// <summary>
        /// Four-byte pixels processed as whole spans: one read each from source, dest and the mask,
        /// and one write to dest. A mask of 0 keeps the dest pixel, and a full mask over an opaque
        /// source copies the source pixel. Anything else goes through the same weighted path as the
        /// two-byte routine.
        /// </summary>
        internal static void Composite4BytePixelsThroughSoftMask(PdfRenderingSurface dest, PdfRenderingSurface source, PdfRenderingSurface ts, int sourceX,
            int sourceY, int width)
        {
            int softAlpha, aca;

            byte[] srcBuf = new byte[width * source.IncreaseConnection];
            byte[] dsBuf = new byte[width * dest.IncreaseConnection];
            // One mask byte per pixel, so the mask is read with a stride of 1.
            byte[] tsBuf = new byte[width];

            source.GetSpan(sourceX - source.X, sourceY - source.Y, width, srcBuf, 0);

            int srcPosition = 0;

            dest.GetSpan(sourceX - dest.X, sourceY - dest.Y, width, dsBuf, 0);

            int dsPosition = 0;

            ts.GetSpan(sourceX - ts.X, sourceY - ts.Y, width, tsBuf, 0);

            int tsPosition = 0;

            int widthCount = width;

            while (widthCount-- > 0)
            {
                softAlpha = tsBuf[tsPosition];

                // A zero mask skips the pixel, but the positions below still advance.
                if (softAlpha > 0)
                {
                    // A full mask over an opaque source pixel would give the source bytes, so they
                    // are copied without arithmetic.
                    if (softAlpha == 0xff && srcBuf[srcPosition + 3] == 255)
                    {
                        dsBuf[dsPosition + 3] = srcBuf[srcPosition + 3];
                        dsBuf[dsPosition] = srcBuf[srcPosition];
                        dsBuf[dsPosition + 1] = srcBuf[srcPosition + 1];
                        dsBuf[dsPosition + 2] = srcBuf[srcPosition + 2];
                    }
                    else
                    {
                        softAlpha = DialogResolver.GenerateContext(softAlpha);

                        aca = DialogResolver.BuildDrive(srcBuf[srcPosition + 3], softAlpha);
                        aca = 255 - aca;
                        aca = DialogResolver.GenerateContext(aca);

                        dsBuf[dsPosition + 3] = (byte)DialogResolver.ListStore(srcBuf[srcPosition + 3], softAlpha,
                            dsBuf[dsPosition + 3], aca);

                        dsBuf[dsPosition] = (byte)DialogResolver.ListStore(srcBuf[srcPosition], softAlpha,
                            dsBuf[dsPosition], aca);

                        dsBuf[dsPosition + 1] = (byte)DialogResolver.ListStore(srcBuf[srcPosition + 1], softAlpha,
                            dsBuf[dsPosition + 1], aca);

                        dsBuf[dsPosition + 2] = (byte)DialogResolver.ListStore(srcBuf[srcPosition + 2], softAlpha,
                            dsBuf[dsPosition + 2], aca);
                    }
                }

                tsPosition++;
                // Positions step by 4 because this routine is chosen only for four-byte source
                // pixels.
                srcPosition += 4;
                dsPosition += 4;
            }

            dest.SetSpan(sourceX - dest.X, sourceY - dest.Y, width, dsBuf, 0);
        }

        /// <summary>
        /// Generic pixel size: reads one pixel from each surface per step and blends every byte
        /// with ListStore. The counter named height counts pixels along the row while sourceX
        /// advances. Source alpha is the last byte of srcBuf, whose length is the source's bytes
        /// per pixel.
        /// </summary>
        internal static void CompositePixelsThroughSoftMask(PdfRenderingSurface dest, PdfRenderingSurface source, PdfRenderingSurface ts,
            int sourceX, int sourceY, int sourceIncrement, int height)
        {
            int softAlpha, aca;

            byte[] srcBuf = new byte[source.IncreaseConnection];
            byte[] dsBuf = new byte[dest.IncreaseConnection];
            byte[] tsBuf = new byte[1];

            int index = 0;

            while (height-- > 0)
            {
                index = 0;

                source.GetPixel(sourceX, sourceY, srcBuf, 0);

                dest.GetPixel(sourceX, sourceY, dsBuf, 0);

                ts.GetPixel(sourceX, sourceY, tsBuf, 0);

                softAlpha = tsBuf[0];
                softAlpha = DialogResolver.GenerateContext(softAlpha);
                aca = DialogResolver.BuildDrive(srcBuf[srcBuf.Length - 1], softAlpha);
                aca = 255 - aca;

                aca = DialogResolver.GenerateContext(aca);

                for (; index < sourceIncrement; ++index)
                {
                    dsBuf[index] = (byte)DialogResolver.ListStore(srcBuf[index], softAlpha, dsBuf[index], aca);
                }

                dest.SetPixel(sourceX, sourceY, dsBuf, 0);

                sourceX++;
            }
        }

        /// <summary>
        /// Composites ds onto source with a blend mode. For each row, ds is read into a reused
        /// buffer and srcCoverage receives the source row, so it must hold a whole row.
        /// </summary>
        internal static void CompositeWithBlendMode(PdfRenderingSurface source, PdfRenderingSurface ds, int globalAlpha, byte[] srcCoverage,
            PdfBlendMode dsmodes)
        {
            int intersectionX, intersectionY, intersectionW, intersectionH;
            BoundingBox bbox = BoundingBox.Intersect(source.Bounds, ds.Bounds);
            intersectionX = bbox.X1;
            intersectionY = bbox.Y1;
            intersectionW = bbox.X2 - bbox.X1;
            intersectionH = bbox.Y2 - bbox.Y1;
            if ((intersectionW | intersectionH) == 0)
                return;

            byte[] dsBuf = new byte[intersectionW * ds.IncreaseConnection];

            // The comparison uses PdfBlendMode's underlying values: a four-byte ds with any mode
            // from Hue onward takes the path that passes all three color channels to one helper.
            // Every other case is blended channel by channel.
            if (ds.IncreaseConnection == 4 && dsmodes >= PdfBlendMode.Hue)
            {
                while (intersectionH-- > 0)
                {
                    ds.GetSpan(intersectionX - ds.X, intersectionY - ds.Y, intersectionW, dsBuf, 0);
                    BlendNonSeparable(source, intersectionX, intersectionY, dsBuf, 0,
                        intersectionW, dsmodes, srcCoverage);

                    ++intersectionY;
                }
            }
            else
            {
                while (intersectionH-- > 0)
                {
                    ds.GetSpan(intersectionX - ds.X, intersectionY - ds.Y, intersectionW, dsBuf, 0);
                    BlendSeparable(source, intersectionX, intersectionY, dsBuf, 0,
                        intersectionW, dsmodes, srcCoverage);

                    ++intersectionY;
                }
            }
        }

        /// <summary>
        /// Blends one row channel by channel. The parameter named sourceIncrement is the row's
        /// pixel count, since callers pass the intersection width. color holds the source's bytes
        /// per pixel, and count, one less, is both the number of color channels and the index of
        /// the alpha byte.
        /// </summary>
        internal static void BlendSeparable(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, PdfBlendMode dsmodes, byte[] srcCoverage)
        {
            int color = source.IncreaseConnection;

            source.GetSpan(sourceX - source.X, sourceY - source.Y, sourceIncrement, srcCoverage, 0);

            int index;
            int srcPosition = 0;
            int count = color - 1;
            int widthCount = sourceIncrement;

            while (widthCount-- > 0)
            {
                // softAlpha is the incoming ds alpha and aca the existing source alpha; opca,
                // their combination through DisconnectDeployment, later weights the blended value.
                int softAlpha = dsBuf[dsDisp + count];
                int aca = srcCoverage[srcPosition + count];

                int opca = DialogResolver.DisconnectDeployment(softAlpha, aca);
                // 0xff00 / alpha is a fixed-point 255 / alpha, so (c * factor) >> 8 rescales a
                // channel by 255 / alpha. Example: alpha 128 gives 510, and channel 64 becomes (64
                // * 510) >> 8 = 127. A zero alpha gives a factor of 0, so the channel reads as 0
                // and no division by zero occurs.
                int soft = softAlpha != 0 ? 0xff00 / softAlpha : 0;
                int aca1 = aca != 0 ? 0xff00 / aca : 0;

                for (index = 0; index < count; ++index)
                {
                    // srcRed is taken from the ds pixel and dsRed from the source pixel; Overlay
                    // and HardLight call the same helper with these two swapped.
                    int srcRed = (dsBuf[dsDisp + index] * soft) >> 8;
                    int dsRed = (srcCoverage[srcPosition + index] * aca1) >> 8;

                    // Modes without a case below leave the blended value at 255.
                    int red = 255;

                    switch (dsmodes)
                    {
                        case PdfBlendMode.Normal:
                            red = srcRed;
                            break;

                        case PdfBlendMode.Multiply:
                            red = DialogResolver.DisconnectDeployment(dsRed, srcRed);
                            break;

                        case PdfBlendMode.Screen:
                            red = DialogResolver.CloneAssistant(dsRed, srcRed);
                            break;

                        case PdfBlendMode.Overlay:
                            red = DialogResolver.IncreaseQueue(srcRed, dsRed);
                            break;

                        case PdfBlendMode.Darken:
                            red = dsRed < srcRed ? dsRed : srcRed;
                            break;

                        case PdfBlendMode.Lighten:
                            red = dsRed > srcRed ? dsRed : srcRed;
                            break;

                        case PdfBlendMode.ColorDodge:
                            red = DialogResolver.RemoveFunction(dsRed, srcRed);
                            break;

                        case PdfBlendMode.ColorBurn:
                            red = DialogResolver.ClearQueue(dsRed, srcRed);
                            break;

                        case PdfBlendMode.HardLight:
                            red = DialogResolver.IncreaseQueue(dsRed, srcRed);
                            break;

                        case PdfBlendMode.SoftLight:
                            red = DialogResolver.ConnectGroup(dsRed, srcRed);
                            break;

                        case PdfBlendMode.Difference:
                            red = Math.Abs(dsRed - srcRed);
                            break;

                        case PdfBlendMode.Exclusion:
                            red = dsRed + srcRed - (DialogResolver.DisconnectDeployment(dsRed, srcRed) << 1);
                            break;
                    }

                    // The new channel sums three parts, each through DisconnectDeployment: the
                    // existing byte weighted by 255 - softAlpha, the incoming byte weighted by 255
                    // - aca, and the blended value weighted by opca.
                    srcCoverage[srcPosition + index] = (byte)(DialogResolver.DisconnectDeployment((255 - softAlpha),
                        srcCoverage[srcPosition + index]) +
                    DialogResolver.DisconnectDeployment((255 - aca), dsBuf[dsDisp + index]) +
                    DialogResolver.DisconnectDeployment(opca, red));
                }

                // After the channel loop, index equals count, so this writes the alpha byte as aca
                // + softAlpha - opca.
                srcCoverage[srcPosition + index] = (byte)(aca + softAlpha - opca);

                dsDisp += color;
                srcPosition += color;
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, sourceIncrement, srcCoverage, 0);
        }

        /// <summary>
        /// Non-separable blend for four-byte pixels. Bytes 2, 1 and 0 are treated as red, green and
        /// blue, and byte 3 as alpha. The three rescaled channels of both pixels go to one helper
        /// per mode, which returns all three results. Each result is then recombined with the same
        /// three-term weighting as the separable path.
        /// </summary>
        internal static void BlendNonSeparable(PdfRenderingSurface source, int sourceX, int sourceY, byte[] dsBuf, int dsDisp,
            int sourceIncrement, PdfBlendMode dsmodes, byte[] srcCoverage)
        {
            source.GetSpan(sourceX - source.X, sourceY - source.Y, sourceIncrement, srcCoverage, 0);

            int srcPosition = 0;

            // Initial values only; every branch of the switch assigns all three through out
            // parameters.
            int red = 255, green = 255, blue = 255;
            int widthCount = sourceIncrement;

            while (widthCount-- > 0)
            {
                int softAlpha = dsBuf[dsDisp + 3];
                int aca = srcCoverage[srcPosition + 3];

                int opca = DialogResolver.DisconnectDeployment(softAlpha, aca);
                int soft = softAlpha != 0 ? 0xff00 / softAlpha : 0;
                int aca1 = aca != 0 ? 0xff00 / aca : 0;
                int srcRedIncomplet = (dsBuf[dsDisp + 2] * soft) >> 8;
                int srcGreenIncomplet = (dsBuf[dsDisp + 1] * soft) >> 8;
                int srcBlueIncomplet = (dsBuf[dsDisp] * soft) >> 8;
                int dsRedIncomplet = (srcCoverage[srcPosition + 2] * aca1) >> 8;
                int dsGreenIncomplet = (srcCoverage[srcPosition + 1] * aca1) >> 8;
                int dsBlueIncomplet = (srcCoverage[srcPosition] * aca1) >> 8;

                switch (dsmodes)
                {
                    case PdfBlendMode.Saturation:
                        DialogResolver.QuoteOutline(dsRedIncomplet, dsGreenIncomplet, dsBlueIncomplet,
                            srcRedIncomplet, srcGreenIncomplet, srcBlueIncomplet, out red, out green, out blue);
                        break;

                    case PdfBlendMode.Color:
                        DialogResolver.AttachXmlFile(dsRedIncomplet, dsGreenIncomplet, dsBlueIncomplet,
                            srcRedIncomplet, srcGreenIncomplet, srcBlueIncomplet, out red, out green, out blue);
                        break;

                    case PdfBlendMode.Luminosity:
                        DialogResolver.CloneDevice(dsRedIncomplet, dsGreenIncomplet, dsBlueIncomplet,
                            srcRedIncomplet, srcGreenIncomplet, srcBlueIncomplet, out red, out green, out blue);
                        break;

                    // Hue and any other mode that reaches this switch use the Hue helper.
                    case PdfBlendMode.Hue:
                    default:
                        DialogResolver.IncreaseControl(dsRedIncomplet, dsGreenIncomplet, dsBlueIncomplet,
                            srcRedIncomplet, srcGreenIncomplet, srcBlueIncomplet, out red, out green, out blue);
                        break;
                }

                srcCoverage[srcPosition + 2] = (byte)(DialogResolver.DisconnectDeployment((255 - softAlpha),
                    srcCoverage[srcPosition + 2]) + DialogResolver.DisconnectDeployment((255 - aca), dsBuf[dsDisp + 2]) +
                    DialogResolver.DisconnectDeployment(opca, red));

                srcCoverage[srcPosition + 1] = (byte)(DialogResolver.DisconnectDeployment((255 - softAlpha),
                    srcCoverage[srcPosition + 1]) + DialogResolver.DisconnectDeployment((255 - aca), dsBuf[dsDisp + 1]) +
                    DialogResolver.DisconnectDeployment(opca, green));

                srcCoverage[srcPosition] = (byte)(DialogResolver.DisconnectDeployment((255 - softAlpha),
                    srcCoverage[srcPosition]) + DialogResolver.DisconnectDeployment((255 - aca), dsBuf[dsDisp]) +
                    DialogResolver.DisconnectDeployment(opca, blue));

                // Alpha is written after the color bytes, which use the aca and softAlpha captured
                // at the start of this pixel.
                srcCoverage[srcPosition + 3] = (byte)(aca + softAlpha - opca);

                dsDisp += 4;
                srcPosition += 4;
            }

            source.SetSpan(sourceX - source.X, sourceY - source.Y, sourceIncrement, srcCoverage, 0);
        }

        #endregion  Internal Methods
    }
}
