/*
 * Resamples a source rendering surface into a new surface whose pixel grid covers a target
 * rectangle, using filter contribution tables built by MenuAttribute. ResampleByMatrix reduces a
 * scale-only or axis-swapping matrix to a rectangle and calls ResampleToRectangle. That method
 * rounds the rectangle outward to whole pixels, builds a horizontal and a vertical table, and
 * picks one of four paths: copy a single pixel, filter one row, filter one column, or filter rows
 * into an integer ring buffer and then columns into the destination. Filtering uses integer
 * weights with 8 fractional bits, and each output byte is rounded and clamped to 0..255.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
    class MemoryContext
    {
        /// <summary>
        /// Matrix entries whose magnitude is below this bound count as zero when ResampleByMatrix
        /// classifies the matrix shape.
        /// </summary>
        private const double ZeroTolerance = 1e-08;

        #region Static Methods

        /// <summary>
        /// Returns null when the matrix has neither of the two recognised shapes and no positive
        /// fallback size is given, or when ResampleToRectangle fails.
        /// </summary>
        static internal PdfRenderingSurface ResampleByMatrix(PdfRenderingSurface captionHandle, PdfMatrix lastColor, int filterSet, int userDataCollection, int line, int childWindow, bool lineDisposed)
        {
            PdfRenderingSurface realBlt = null;

            // The four flags record which linear entries are zero. Only two patterns are resampled
            // directly: the diagonal entries nonzero with the off-diagonal ones zero, or the
            // reverse.
            bool mev = Math.Abs(lastColor.M11) < ZeroTolerance;
            bool zes = Math.Abs(lastColor.M12) < ZeroTolerance;
            bool rar = Math.Abs(lastColor.M21) < ZeroTolerance;
            bool sec = Math.Abs(lastColor.M22) < ZeroTolerance;

            // Scale-and-translate shape. TX and TY give the rectangle origin, and M11 and M22 give
            // its signed width and height; a negative value mirrors that axis inside
            // ResampleToRectangle.
            if (!mev && zes && rar && !sec)
            {
                realBlt = ResampleToRectangle(captionHandle, lastColor.TX, lastColor.TY, lastColor.M11, lastColor.M22, lineDisposed);

                if (realBlt == null)
                {
                    return null;
                }

                // The scale and offset are replaced with the result surface's own size and
                // position, so the matrix describes the whole-pixel rectangle that was actually
                // produced.
                lastColor.M11 = realBlt.Width;
                lastColor.M22 = realBlt.Height;
                lastColor.TX = realBlt.X;
                lastColor.TY = realBlt.Y;
                return realBlt;
            }

            // Swapped-axes shape. The origin is built from TY then TX and the sizes from M12 then
            // M21, and the results are written back into those same swapped entries.
            if (mev && !zes && !rar && sec)
            {
                realBlt = ResampleToRectangle(captionHandle, lastColor.TY, lastColor.TX, lastColor.M12, lastColor.M21, lineDisposed);

                if (realBlt == null)
                {
                    return null;
                }

                lastColor.M12 = realBlt.Width;
                lastColor.M21 = realBlt.Height;
                lastColor.TY = realBlt.X;
                lastColor.TX = realBlt.Y;
                return realBlt;
            }

            // Neither shape matched. If both fallback sizes are positive, the source is stretched
            // to that many pixels at origin 0,0 with no mirroring; otherwise realBlt is still null
            // here.
            if (line > 0 && childWindow > 0)
            {
                realBlt = ResampleToRectangle(captionHandle, 0.0, 0.0, line, childWindow, lineDisposed);
                return realBlt;
            }

            return realBlt;
        }

        /// <summary>
        /// Takes the origin in lastColor and filterSet and the signed width and height in
        /// userDataCollection and line. Both are rounded outward to whole pixels, and the
        /// fractional offsets go to the contribution tables. Returns null if either table cannot be
        /// built.
        /// </summary>
        static internal PdfRenderingSurface ResampleToRectangle(PdfRenderingSurface captionHandle, double lastColor, double filterSet, double userDataCollection, double line, bool childWindow)
        {
            // The same filter kind is used for both axes.
            StreamAttribute filter = StreamAttribute.AttachXmlFile;

            MenuAttribute contribV = null;
            MenuAttribute contribH = null;

            PdfRenderingSurface realBlt = null;

            int[] contrib = null;

            Int32 SourceLeft, SourceTop, FileDistribution, SourceDistribution;

            // A negative width mirrors horizontally: the width is made positive and the pixel span
            // is measured back from x instead of forward.
            bool flipH = userDataCollection < 0.0;

            if (flipH)
            {
                userDataCollection = -userDataCollection;

                // Example: x = 10.3, width = -4.5 gives SourceLeft = floor(5.8) = 5 and r = 11.
                // The horizontal offset is 11 - 10.3 = 0.7, measured from the right edge, and
                // FileDistribution = 11 - 5 = 6 pixels.
                SourceLeft = (Int32)Math.Floor(lastColor - userDataCollection);

                double r = Math.Ceiling(lastColor);

                FileDistribution = (Int32)r;
                lastColor = r - lastColor;

                FileDistribution -= SourceLeft;
            }
            else
            {
                // Example: x = 2.25, width = 3.5 gives SourceLeft = 2 and an offset of 0.25.
                // FileDistribution = ceil(3.75) = 4, covering pixels 2 to 5, which the span
                // touches.
                SourceLeft = (Int32)Math.Floor(lastColor);
                lastColor -= SourceLeft;

                FileDistribution = (Int32)Math.Ceiling(lastColor + userDataCollection);
            }

            bool flipV = line < 0.0;

            if (flipV)
            {
                line = -line;

                // Example: y = 5.5, height = -2 gives SourceTop = floor(3.5) = 3 and
                // SourceDistribution = 6 - 3 = 3 rows; filterSet keeps 5.5.
                SourceTop = (Int32)Math.Floor(filterSet - line);

                SourceDistribution = (Int32)Math.Ceiling(filterSet) - SourceTop;
            }
            else
            {
                // Example: y = 1.5, height = 2.25 gives SourceTop = 1 and SourceDistribution =
                // ceil(3.75) - 1 = 3 rows; filterSet is left holding the far edge, 3.75.
                SourceTop = (Int32)Math.Floor(filterSet);

                filterSet += line;

                SourceDistribution = (Int32)Math.Ceiling(filterSet) - SourceTop;
            }

            // The vertical offset is the gap from filterSet up to the next whole number: 0.25 in
            // the unflipped example and 0.5 in the flipped one. It is thus taken at y + height
            // when not flipped and at y when flipped, the opposite of the horizontal case.
            filterSet = Math.Ceiling(filterSet) - filterSet;

            // Calculate horizontal filter contributions.

            if (captionHandle.Width != 1)
            {
                // The table is built from the source width, the fractional offset, the scale, the
                // destination width, the channel count and the mirror flag. A source only one
                // pixel wide gets no table because there is nothing to blend.
                contribH = MenuAttribute.AttachContext(captionHandle.Width, lastColor, userDataCollection, filter, 0, FileDistribution, captionHandle.IncreaseConnection, flipH);

                if (contribH == null)
                {
                    return null; // Report allocation failure
                }
            }
            else
            {
                contribH = null;
            }

            // Calculate vertical filter contributions.
            if (captionHandle.Height != 1)
            {
                // The vertical table is built the same way from the source height, the vertical
                // offset and the row count.
                contribV = MenuAttribute.AttachContext(captionHandle.Height, filterSet, line, filter, 1, SourceDistribution, captionHandle.IncreaseConnection, flipV);

                if (contribV == null)
                {
                    return null; // Report allocation failure
                }
            }
            else
            {
                contribV = null;
            }

            // Create destination surface
            realBlt = captionHandle.CreateCompatibleSurface(SourceLeft, SourceTop, FileDistribution, SourceDistribution);

            // Which tables exist decides the path. A missing table means that source dimension is
            // 1, so neither table means a 1x1 source, a horizontal table alone means a single-row
            // source, and a vertical table alone means a single-column source.
            if (contribV == null)
            {
                // We must be doing a single horizontal pass
                if (contribH == null)
                {
                    // Not even filtering
                    ResampleSinglePixel(realBlt, captionHandle, FileDistribution, SourceDistribution);
                }
                else
                {
                    // Horizontal pass
                    ResampleSingleRow(realBlt, captionHandle, contribH, captionHandle.Width, SourceDistribution);
                }
            }
            else
            {
                // Vertical pass only
                if (contribH == null)
                {
                    ResampleSingleColumn(realBlt, captionHandle, contribV, captionHandle.Height, FileDistribution, flipV);
                }
                else
                {
                    ConditionCollection process = null;

                    // Create enough space to store the filtered rows.

                    Int32 extent = contribH.DisconnectDeployment * captionHandle.IncreaseConnection;

                    Int32 input = contribV.CloneAssistant;

                    // If the temporary array is empty or would end up too big, we will not even attempt to allocate it!
                    if (extent > 0 && input < Int32.MaxValue / extent)
                    {
                        // Allocate the storage
                        contrib = new Int32[extent * input];

                        // Select the row filter for the channel count
                        switch (captionHandle.IncreaseConnection)
                        {
                            case 1:
                                process = FilterRow1Channel;
                                break;
                            case 2:
                                process = FilterRow2Channels;
                                break;
                            case 4:
                                process = FilterRow4Channels;
                                break;
                            default:
                                process = FilterRow;
                                break;
                        }

                        // Filter rows into the array, then columns into the destination
                        Int32 firstarray = 0, i;

                        // Each destination row i has a record in contribV. ConnectGroup[i] is the
                        // record's index, and the record holds its first source row b and tap
                        // count k, followed by k weights.
                        for (i = 0; i < contribV.DisconnectDeployment; i++)
                        {
                            Int32 n = contribV.ConnectGroup[i];
                            Int32 b = contribV.ConnectGroup[n++];

                            // firstarray counts the source rows filtered so far, so each source
                            // row is filtered once, into ring slot firstarray % input, and only
                            // rows up to b + k - 1 are added. A record's rows must still be in the
                            // ring, at most input rows behind the newest one.
                            for (Int32 k = contribV.ConnectGroup[n++]; firstarray < (b + k); ++firstarray)
                            {
                                // When flipped, source rows are read from the bottom up. The
                                // fourth argument is the index of the row's first pixel; for
                                // example, row 2 of a 10-pixel-wide source starts at pixel 20.
                                process(contrib, extent * (firstarray % input), captionHandle, (flipV ? captionHandle.Height - 1 - firstarray : firstarray) * captionHandle.Width, contribH);
                            }

                            // Destination row i starts at pixel i * realBlt.Width and is built
                            // from the ring rows that its record names.
                            FilterColumn(realBlt, i * realBlt.Width, contrib, contribV, extent, i, childWindow);
                        }
                    }
                }
            }

            return realBlt;
        }

        /// <summary>
        /// Copies the source's pixel at (0, 0) into every pixel of a filterSet-wide,
        /// userDataCollection-high area of the destination. The byte buffer is sized by the
        /// source's channel count, and SetPixel reads it with the same layout.
        /// </summary>
        static void ResampleSinglePixel(PdfRenderingSurface captionHandle, PdfRenderingSurface lastColor, int filterSet, int userDataCollection)
        {
            byte[] limit = new byte[lastColor.IncreaseConnection];
            int d = lastColor.GetPixel(0, 0, limit, 0);

            for (int i = 0; i < userDataCollection; ++i)
            {
                for (int j = 0; j < filterSet; ++j)
                {
                    captionHandle.SetPixel(j, i, limit, 0);
                }
            }
        }

        /// <summary>
        /// Filters the source's only row into destination row 0, then copies that row into every
        /// other row. Records are read in sequence from the index stored in ConnectGroup[0]; each
        /// holds a first source pixel, a tap count and that many weights.
        /// </summary>
        static void ResampleSingleRow(PdfRenderingSurface captionHandle, PdfRenderingSurface lastColor, MenuAttribute filterSet, int userDataCollection, int line)
        {
            Int32[] contribH = filterSet.ConnectGroup;
            Int32 firstarray = filterSet.ConnectGroup[0];

            // One accumulator per channel, so the channel count must not exceed 32.
            Int32[] width = new Int32[32];
            Int32 div = filterSet.IncreaseQueue;

            Byte[] register = new Byte[div];
            Int32 destPixel = 0;

            // RemoveFunction mirrors the output. Records are read forwards, while results are
            // written from the last destination pixel backwards.
            if (filterSet.RemoveFunction)
            {
                destPixel += filterSet.DisconnectDeployment - 1;

                for (Int32 i = filterSet.DisconnectDeployment; i > 0; --i)
                {
                    Int32 n = contribH[firstarray];
                    ++firstarray;

                    Int32 s = contribH[firstarray];
                    ++firstarray;

                    for (Int32 j = 0; j < div; ++j)
                    {
                        width[j] = 0;
                    }

                    while (s-- > 0)
                    {
                        Int32 u = lastColor.GetNthPixel(n, register, 0);
                        for (Int32 j = 0; j < div; ++j)
                        {
                            width[j] += register[j] * contribH[firstarray];
                        }
                        ++n;
                        ++firstarray;
                    }


                    for (Int32 j = 0; j < div; ++j)
                    {
                        // The weights carry 8 fractional bits, so adding 128 and shifting by 8
                        // rounds to the nearest integer. For example, a sum of 32,200 (125.78)
                        // gives 32,328 >> 8 = 126; results outside 0..255 are then clamped.
                        Int32 f = (width[j] + (0x0100 >> 1)) >> 8;

                        if (f < 0)
                        {
                            f = 0;
                        }
                        else if (f > 0x00ff)
                        {
                            f = 0x00ff;
                        }

                        register[j] = (Byte)f;
                    }

                    captionHandle.SetNthPixel(destPixel, register, 0);
                    --destPixel;
                }
                ++destPixel;
            }
            else
            {
                for (Int32 i = filterSet.DisconnectDeployment; i > 0; --i)
                {
                    Int32 n = contribH[firstarray];
                    ++firstarray;

                    Int32 s = contribH[firstarray];
                    ++firstarray;

                    for (Int32 j = 0; j < div; ++j)
                    {
                        width[j] = 0;
                    }

                    while (s-- > 0)
                    {
                        lastColor.GetNthPixel(n, register, 0);
                        for (Int32 j = 0; j < div; ++j)
                        {
                            width[j] += register[j] * contribH[firstarray];
                        }
                        ++n;
                        ++firstarray;
                    }


                    for (Int32 j = 0; j < div; ++j)
                    {
                        Int32 f = (width[j] + (0x0100 >> 1)) >> 8;

                        if (f < 0)
                        {
                            f = 0;
                        }
                        else if (f > 0x00ff)
                        {
                            f = 0x00ff;
                        }

                        register[j] = (Byte)f;
                    }

                    captionHandle.SetNthPixel(destPixel, register, 0);
                    ++destPixel;
                }
            }

            // Expand the resampled pixels
            Byte[] h = new Byte[captionHandle.Width * captionHandle.IncreaseConnection];
            captionHandle.GetSpan(0, 0, captionHandle.Width, h, 0);

            // Rows line - 1 down to 1 receive copies of row 0; a destination with one row gets no
            // copies.
            while ((line = line - 1) > 0)
            {
                captionHandle.SetSpan(0, line, captionHandle.Width, h, 0);
            }
        }

        /// <summary>
        /// Called when the source is one pixel wide, so source pixel n is source row n. Each
        /// destination row gets a single filtered value from the vertical records, which is then
        /// repeated across that row. The destination is walked as one run of line pixels per row.
        /// </summary>
        static void ResampleSingleColumn(PdfRenderingSurface captionHandle, PdfRenderingSurface lastColor, MenuAttribute filterSet, int userDataCollection, int line, bool childWindow)
        {
            Int32[] contribV = filterSet.ConnectGroup;
            Int32 firstarray = filterSet.ConnectGroup[0];

            Int32[] width = new Int32[32];

            Int32 div = lastColor.IncreaseConnection;
            Int32 n;
            Byte[] register = new Byte[div];

            Int32 destPixel = 0;

            // When flipped, userDataCollection becomes the last row index and taps are read
            // upwards from it minus the record's start. For example, start 0 in an 8-row source
            // reads rows 7, 6 and so on.
            if (childWindow)
            {
                userDataCollection--;
                // line now counts the copies that follow the first pixel of each destination row.
                line--;

                for (Int32 i = filterSet.DisconnectDeployment; i > 0; --i)
                {
                    n = contribV[firstarray];
                    ++firstarray;

                    Int32 s = contribV[firstarray];
                    ++firstarray;

                    n = userDataCollection - n;

                    for (Int32 j = 0; j < div; ++j)
                    {
                        width[j] = 0;
                    }

                    while (s-- > 0)
                    {
                        Int32 lim = lastColor.GetNthPixel(n--, register, 0);

                        for (Int32 j = 0; j < div; ++j)
                        {
                            width[j] += register[j] * contribV[firstarray];
                        }
                        ++firstarray;
                    }


                    for (Int32 j = 0; j < div; ++j)
                    {
                        Int32 f = (width[j] + (0x0100 >> 1)) >> 8;

                        if (f < 0)
                        {
                            f = 0;
                        }
                        else if (f > 0x00ff)
                        {
                            f = 0x00ff;
                        }

                        register[j] = (Byte)f;
                    }

                    captionHandle.SetNthPixel(destPixel, register, 0);
                    ++destPixel;

                    // Each copy reads the pixel just written and repeats it in the next position,
                    // so the whole row ends up with the same value.
                    for (Int32 k = line; k > 0; --k)
                    {
                        captionHandle.GetNthPixel(destPixel - 1, register, 0);
                        captionHandle.SetNthPixel(destPixel, register, 0);
                        ++destPixel;
                    }
                }
                return;
            }

            line--;

            for (Int32 i = filterSet.DisconnectDeployment; i > 0; --i)
            {
                n = contribV[firstarray];
                ++firstarray;

                Int32 s = contribV[firstarray];
                ++firstarray;

                for (Int32 j = 0; j < div; ++j)
                {
                    width[j] = 0;
                }

                while (s-- > 0)
                {
                    lastColor.GetNthPixel(n, register, 0);

                    for (Int32 j = 0; j < div; ++j)
                    {
                        width[j] += register[j] * contribV[firstarray];
                    }
                    ++n;
                    ++firstarray;
                }

                for (Int32 j = 0; j < div; ++j)
                {
                    Int32 f = (width[j] + (0x0100 >> 1)) >> 8;

                    if (f < 0)
                    {
                        f = 0;
                    }
                    else if (f > 0x00ff)
                    {
                        f = 0x00ff;
                    }

                    register[j] = (Byte)f;
                }

                captionHandle.SetNthPixel(destPixel, register, 0);
                ++destPixel;

                for (Int32 j = line; j > 0; --j)
                {
                    Int32 erg = captionHandle.GetNthPixel(destPixel - 1, register, 0);
                    captionHandle.SetNthPixel(destPixel, register, 0);
                    ++destPixel;
                }
            }
        }

        /// <summary>
        /// Generic row filter for any channel count. It writes unrounded sums, 8 fractional bits,
        /// into the int array at lastColor; FilterColumn removes the scaling later.
        /// </summary>
        static void FilterRow(int[] captionHandle, Int32 lastColor, PdfRenderingSurface filterSet, Int32 userDataCollection, MenuAttribute line)
        {
            Int32[] contribH = line.ConnectGroup;
            Int32 firstarray = line.ConnectGroup[0];

            Int32 div = line.IncreaseQueue;

            Int32 n;
            Byte[] register = new Byte[div];

            // Mirrored output starts at the last pixel's slot and steps back div ints per record.
            // The inner loop advances lastColor by div while adding one tap and then steps back,
            // so every tap of a record lands in the same slot.
            if (line.RemoveFunction)
            {
                lastColor += (line.DisconnectDeployment - 1) * div;

                for (Int32 i = line.DisconnectDeployment; i > 0; --i)
                {
                    n = contribH[firstarray++];
                    Int32 s = contribH[firstarray++];

                    for (Int32 j = 0; j < div; ++j)
                    {
                        captionHandle[lastColor + j] = 0;
                    }

                    while (s-- > 0)
                    {
                        Int32 lim = filterSet.GetNthPixel(n, register, 0);

                        for (Int32 j = div; j > 0; --j)
                        {
                            captionHandle[lastColor++] += (register[div - j] * contribH[firstarray]);
                        }
                        ++n;
                        lastColor -= div;
                        ++firstarray;
                    }

                    lastColor -= div;
                }
                return;
            }

            for (Int32 i = line.DisconnectDeployment; i > 0; --i)
            {
                n = contribH[firstarray++];
                Int32 s = contribH[firstarray++];

                for (Int32 j = 0; j < div; ++j)
                {
                    captionHandle[lastColor + j] = 0;
                }

                while (s-- > 0)
                {
                    Int32 lim = filterSet.GetNthPixel(n, register, 0);

                    for (Int32 j = div; j > 0; --j)
                    {
                        captionHandle[lastColor++] += (register[div - j] * contribH[firstarray]);
                    }
                    ++n;
                    lastColor -= div;
                    ++firstarray;
                }

                lastColor += div;
            }
        }

        /// <summary>
        /// One-channel row filter. Each record's taps are fetched with a single GetNthPixels call
        /// starting at the row's first pixel plus the record's start, then weighted and summed. The
        /// sums keep their 8 fractional bits, and a record's taps must fit in the IncreaseQueue *
        /// 1024-byte buffer.
        /// </summary>
        static void FilterRow1Channel(int[] captionHandle, Int32 lastColor, PdfRenderingSurface filterSet, Int32 userDataCollection, MenuAttribute line)
        {
            Int32[] contribH = line.ConnectGroup;
            Int32 firstarray = line.ConnectGroup[0];

            Int32 n;
            Byte[] reg = new Byte[line.IncreaseQueue * 1024];

            if (line.RemoveFunction)
            {
                // For mirrored output, the slot index starts one past the last pixel and is
                // decremented before each write.
                lastColor += line.DisconnectDeployment;

                for (Int32 i = line.DisconnectDeployment; i > 0; --i)
                {
                    Int32 erg = 0;
                    Int32 j = 0;

                    n = contribH[firstarray++];
                    Int32 s = contribH[firstarray++];

                    filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                    for (; j < s; ++j)
                    {
                        erg += (reg[j] * contribH[firstarray++]);
                    }

                    --lastColor;
                    captionHandle[lastColor] = erg;
                }

                return;
            }

            for (Int32 i = line.DisconnectDeployment; i > 0; --i)
            {
                Int32 erg = 0;
                Int32 j = 0;

                n = contribH[firstarray++];
                Int32 s = contribH[firstarray++];

                filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                while (s-- > 0)
                {
                    erg += (reg[j] * contribH[firstarray++]);
                    ++j;
                }

                captionHandle[lastColor++] = erg;
            }
        }

        /// <summary>
        /// Two-channel row filter. The buffer holds one full source row, so a record may have as
        /// many taps as the source is wide; tap j's channels sit at reg[2j] and reg[2j + 1].
        /// </summary>
        static void FilterRow2Channels(int[] captionHandle, Int32 lastColor, PdfRenderingSurface filterSet, Int32 userDataCollection, MenuAttribute line)
        {
            Int32[] contribH = line.ConnectGroup;
            Int32 firstarray = line.ConnectGroup[0];

            Int32 n;
            Byte[] reg = new Byte[filterSet.IncreaseConnection * filterSet.Width];

            if (line.RemoveFunction)
            {
                lastColor += 2 * line.DisconnectDeployment;

                for (Int32 i = line.DisconnectDeployment; i > 0; --i)
                {
                    Int32 erg1 = 0;
                    Int32 erg2 = 0;
                    Int32 j = 0;

                    n = contribH[firstarray++];
                    Int32 s = contribH[firstarray++];


                    filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                    for (; j < s; ++j)
                    {
                        erg1 += (reg[2 * j] * contribH[firstarray]);
                        erg2 += (reg[2 * j + 1] * contribH[firstarray]);
                        ++firstarray;
                    }

                    // When mirrored, the second channel is stored first while stepping back. Pixel
                    // order is reversed, but each pixel keeps its channel order.
                    --lastColor;
                    captionHandle[lastColor] = erg2;
                    --lastColor;
                    captionHandle[lastColor] = erg1;
                }
                return;
            }

            for (Int32 i = line.DisconnectDeployment; i > 0; --i)
            {
                Int32 erg1 = 0;
                Int32 erg2 = 0;
                Int32 j = 0;

                n = contribH[firstarray++];
                Int32 s = contribH[firstarray++];

                filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                while (s-- > 0)
                {
                    erg1 += (reg[2 * j] * contribH[firstarray]);
                    erg2 += (reg[2 * j + 1] * contribH[firstarray]);
                    ++firstarray;
                    ++j;
                }

                captionHandle[lastColor++] = erg1;
                captionHandle[lastColor++] = erg2;
            }
        }

        /// <summary>
        /// Four-channel row filter. Tap j's channels are at reg[j * div] through reg[j * div + 3],
        /// with div taken from the contribution table, and the buffer holds 2048 taps of div bytes
        /// each.
        /// </summary>
        static void FilterRow4Channels(int[] captionHandle, Int32 lastColor, PdfRenderingSurface filterSet, Int32 userDataCollection, MenuAttribute line)
        {

            Int32[] contribH = line.ConnectGroup;
            Int32 firstarray = line.ConnectGroup[0];
            Int32 n;
            Int32 div = line.IncreaseQueue;

            Byte[] reg = new Byte[div * 1024 * 2];

            if (line.RemoveFunction)
            {
                lastColor += 4 * line.DisconnectDeployment;

                for (Int32 i = line.DisconnectDeployment; i > 0; --i)
                {
                    Int32 erg1 = 0;
                    Int32 erg2 = 0;
                    Int32 erg3 = 0;
                    Int32 erg4 = 0;
                    Int32 j = 0;

                    n = contribH[firstarray++];
                    Int32 s = contribH[firstarray++];

                    filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                    for (; j < s; ++j)
                    {
                        erg1 += (reg[j * div] * contribH[firstarray]);
                        erg2 += (reg[j * div + 1] * contribH[firstarray]);
                        erg3 += (reg[j * div + 2] * contribH[firstarray]);
                        erg4 += (reg[j * div + 3] * contribH[firstarray]);
                        ++firstarray;
                    }

                    --lastColor;
                    captionHandle[lastColor] = erg4;
                    --lastColor;
                    captionHandle[lastColor] = erg3;
                    --lastColor;
                    captionHandle[lastColor] = erg2;
                    --lastColor;
                    captionHandle[lastColor] = erg1;
                }
                return;
            }

            for (Int32 i = line.DisconnectDeployment; i > 0; --i)
            {
                Int32 erg1 = 0;
                Int32 erg2 = 0;
                Int32 erg3 = 0;
                Int32 erg4 = 0;
                Int32 j = 0;

                n = contribH[firstarray++];
                Int32 s = contribH[firstarray++];

                filterSet.GetNthPixels(userDataCollection + n, s, reg, 0);

                for (; j < s; ++j)
                {
                    erg1 += (reg[j * div] * contribH[firstarray]);
                    erg2 += (reg[j * div + 1] * contribH[firstarray]);
                    erg3 += (reg[j * div + 2] * contribH[firstarray]);
                    erg4 += (reg[j * div + 3] * contribH[firstarray]);
                    ++firstarray;
                }

                captionHandle[lastColor++] = erg1;
                captionHandle[lastColor++] = erg2;
                captionHandle[lastColor++] = erg3;
                captionHandle[lastColor++] = erg4;
            }
        }



        /// <summary>
        /// Builds destination row childWindow from the ring buffer. For each of the line ints in a
        /// filtered row, it sums that position across the record's source rows, stepping one ring
        /// row (line ints) per tap and wrapping at the end of the buffer.
        /// </summary>
        static void FilterColumn(PdfRenderingSurface captionHandle, Int32 lastColor, Int32[] filterSet, MenuAttribute userDataCollection, Int32 line, Int32 childWindow, bool lineDisposed)
        {
            Int32[] contribH = userDataCollection.ConnectGroup;
            Int32 firstarray = userDataCollection.ConnectGroup[childWindow];
            Int32 methodCallIndex = 0;

            Int32 n;
            Byte[] buffer = new Byte[line];
            Int32 bufferPos = 0;

            // Start at the ring slot of the record's start row, then read its tap count.
            methodCallIndex = (contribH[firstarray++] % userDataCollection.CloneAssistant) * line;

            n = contribH[firstarray++];

            for (Int32 j = line; j > 0; --j)
            {
                Int32[] connect = filterSet;
                Int32 src = methodCallIndex++;
                Int32 erg = 0;
                Int32 count = n;
                Int32[] contrib = contribH;
                // The weight index restarts at the record's first weight for each output int,
                // because every channel of every column uses the same vertical weights.
                Int32 d = firstarray;

                while (count-- > 0)
                {
                    erg += connect[src] * contrib[d++];
                    // Example: a 4-row ring with line = 6 holds 24 ints, so start row 6 maps to
                    // slot 2, at offset 12. Three taps read offsets 12, 18 and then 0, which is
                    // where rows 6, 7 and 8 were stored by row % 4.
                    src = (src + line) % connect.Length;
                }

                // The row sums carry 8 fractional bits and the vertical weights add 8 more.
                // Rounding therefore adds half of 65,536 before shifting by 16, and the result is
                // then clamped to 0..255.
                erg = (erg + (0x00010000 >> 1)) >> 16;

                if (erg < 0)
                {
                    erg = 0;
                }
                else if (erg > 0x00ff)
                {
                    erg = 0x00ff;
                }

                buffer[bufferPos++] = (Byte)erg;
            }

            // line divided by the channel count gives the pixel count; for example, 24 ints on a
            // 4-channel surface make 6 pixels.
            captionHandle.SetNthPixels(lastColor, line / captionHandle.IncreaseConnection, buffer, 0);
        }

        #endregion
    }
}
