/*
 * Converts TrueType-style glyph records read from a font stream into GraphicPath outlines
 * collected on a GlyphDefinition. ReadSimpleGlyph seeks to a glyph through the offset table,
 * decodes its contour end points, flags and delta-encoded coordinates, optionally transforms them
 * with a matrix, and hands them to BuildGlyphPath. ReadCompositeGlyph reads every component record
 * first, then calls ReadSimpleGlyph once per component with a matrix built from that component's
 * offsets and scales. All numeric reads share one scratch buffer owned by the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Services;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class StoreSet
    {
        /// <summary>
        /// Scratch space passed to every PdfNumberReader call on this instance.
        /// </summary>
        private byte[] buffer;
        private QueueCollection font;

        internal StoreSet(QueueCollection addressPosition)
        {
            this.font = addressPosition;
            this.buffer = new byte[32];
        }

        /// <summary>
        /// Decodes one simple glyph at its offset and adds the resulting path to glyphDefinition;
        /// an index outside glyphOffsets ends the call before anything is read.
        /// </summary>
        private void ReadSimpleGlyph(Stream stream, uint[] glyphOffsets, int glyphIndex, GlyphDefinition glyphDefinition, PdfMatrix matrix)
        {
            if (glyphIndex < 0 || glyphIndex >= glyphOffsets.Length)
            {
                return;
            }

            stream.Seek(glyphOffsets[glyphIndex], SeekOrigin.Begin);

            short length = PdfNumberReader.ReadShort(stream, this.buffer);

            // A contour count outside 1 to 128 ends the read; composite records carry a negative
            // count and are therefore skipped here.
            if (length <= 0 || length > 128)
            {
                return;
            }

            // The bounding box is read only to move the stream past its eight bytes.
            short xmin = PdfNumberReader.ReadShort(stream, this.buffer);
            short ymin = PdfNumberReader.ReadShort(stream, this.buffer);
            short xmax = PdfNumberReader.ReadShort(stream, this.buffer);
            short ymax = PdfNumberReader.ReadShort(stream, this.buffer);

            PdfPoint[] points = { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };

            int i = 0;

            // Each entry is the index of the last point of one contour, so the final entry fixes
            // the point count.
            ushort[] endPoints = new ushort[length];
            for (i = 0; i < length; ++i)
            {
                endPoints[i] = PdfNumberReader.ReadUShort(stream, this.buffer);
            }

            // The instruction bytes are skipped by their stated length.
            int programLength = PdfNumberReader.ReadUShort(stream, this.buffer);
            stream.Seek(programLength, SeekOrigin.Current);

            // Example: end points {3, 7} give 8 points, indices 0 to 7; the arrays get four extra
            // slots for the points appended below.
            int pointsNumber = endPoints[endPoints.Length - 1] + 1;

            PdfPoint[] outlinePoints = new PdfPoint[pointsNumber + 4];
            byte[] flags = new byte[pointsNumber + 4];

            for (i = 0; i < pointsNumber; ++i)
            {
                byte flag = (byte)PdfNumberReader.ReadByte(stream);
                flags[i] = flag;
                outlinePoints[i] = new PdfPoint();
                // Bit 0x8 means the next byte is a repeat count: the same flag is copied to that
                // many following points, copies past pointsNumber are dropped, and the outer ++i
                // then steps past the last copy.
                if ((flags[i] & 0x8) == 0x8)
                {
                    for (var repeat = (byte)PdfNumberReader.ReadByte(stream); repeat > 0; repeat--)
                    {
                        i++;
                        if (i < pointsNumber)
                        {
                            flags[i] = flag;
                            outlinePoints[i] = new PdfPoint();
                        }
                    }
                }
            }

            int deltaX = 0;
            int Px = 0;
            // X values are deltas added to a running total. With bit 0x2, one unsigned byte is
            // read and bit 0x10 makes it positive, otherwise negative; without 0x2, bit 0x10 set
            // means delta 0 and clear means a signed 16-bit delta. Example: flag 0x12 with byte 5
            // adds 5, while flag 0x02 with byte 5 subtracts 5.
            for (i = 0; i < pointsNumber; ++i)
            {
                deltaX = 0;
                if ((flags[i] & 0x2) != 0)
                {
                    deltaX = PdfNumberReader.ReadByte(stream);
                    if ((flags[i] & 0x10) == 0)
                    {
                        deltaX = -deltaX;
                    }
                }
                else if ((flags[i] & 0x10) == 0)
                {
                    deltaX = PdfNumberReader.ReadShort(stream, this.buffer);
                }

                Px = Px + deltaX;
                outlinePoints[i].X = (double)Px;
                // Clearing 0x2 and 0x10 keeps 0x4 and 0x20 for the Y pass and leaves flag & 3 as 0
                // or 1 for BuildGlyphPath.
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            int deltaY = 0;
            int Py = 0;
            // Y uses the same scheme, with bit 0x4 for a byte delta and 0x20 for its sign or for
            // repeating the previous Y.
            for (i = 0; i < pointsNumber; ++i)
            {
                deltaY = 0;
                if ((flags[i] & 0x4) != 0)
                {
                    deltaY = PdfNumberReader.ReadByte(stream);
                    if ((flags[i] & 0x20) == 0)
                    {
                        deltaY = -deltaY;
                    }
                }
                else if ((flags[i] & 0x20) == 0)
                {
                    deltaY = PdfNumberReader.ReadShort(stream, this.buffer);
                }

                Py = Py + deltaY;
                outlinePoints[i].Y = (double)Py;
                flags[i] = (byte)(flags[i] & ~0x12);
            }

            // Four zero points are appended after the outline; BuildGlyphPath only reads indices
            // up to the last contour end.
            Array.Copy(points, 0, outlinePoints, pointsNumber, 4);

            pointsNumber = pointsNumber + 4;

            if (points[0].X != 0)
            {
                var delta = points[0].X;

                for (i = 0; i < pointsNumber; ++i)
                {
                    outlinePoints[i].X -= delta;
                }
            }

            // A null matrix keeps the points in font units as decoded.
            if (matrix != null)
            {
                matrix.TransformPoints(outlinePoints);
            }

            // Any exception while building the path is swallowed, so a malformed outline adds
            // nothing and the caller continues.
            try
            {
                GraphicPath currntPath = BuildGlyphPath(endPoints, outlinePoints, flags);
                glyphDefinition.Paths.Add(currntPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expects the stream positioned just after a composite glyph's contour count. All
        /// component records are read before any is drawn, because ReadSimpleGlyph seeks the shared
        /// stream away from the record list.
        /// </summary>
        private void ReadCompositeGlyph(Stream stream, uint[] glyphOffsets, GlyphDefinition glyphDefinition)
        {
            OtfCompositeGlyph glyph = null;
            ushort flags = 0;
            List<OtfCompositeGlyph> components = new List<OtfCompositeGlyph>();

            short xmin = PdfNumberReader.ReadShort(stream, this.buffer);
            short ymin = PdfNumberReader.ReadShort(stream, this.buffer);
            short xmax = PdfNumberReader.ReadShort(stream, this.buffer);
            short ymax = PdfNumberReader.ReadShort(stream, this.buffer);

            // Bit 0x20 on a record means another record follows; the loop stops after the first
            // record without it.
            do
            {
                glyph = new OtfCompositeGlyph();
                components.Add(glyph);
                flags = PdfNumberReader.ReadUShort(stream, this.buffer);
                glyph.Flags = flags;
                glyph.GlyphIndex = PdfNumberReader.ReadUShort(stream, this.buffer);
                glyph.XScale = 1;
                glyph.YScale = 1;

                // Flag 0x1 selects two 16-bit arguments; otherwise they are two signed bytes.
                if ((flags & 1) == 1)
                {
                    glyph.Argument1 = PdfNumberReader.ReadShort(stream, this.buffer);
                    glyph.Argument2 = PdfNumberReader.ReadShort(stream, this.buffer);
                }
                else
                {
                    glyph.Argument1 = (sbyte)PdfNumberReader.ReadByte(stream);
                    glyph.Argument2 = (sbyte)PdfNumberReader.ReadByte(stream);
                }

                // Bits 0x8, 0x40 and 0x80 select one F2Dot14 scale, separate X and Y scales, or a
                // full 2x2 set, checked in that order; a record whose flags equal 4367 is also
                // read as the 2x2 case.
                if ((flags & 8) == 8)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    glyph.YScale = glyph.XScale;
                }
                else if ((flags & 64) == 64)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    glyph.YScale = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                }
                else if ((flags & 128) == 128 || flags == 4367)
                {
                    glyph.XScale = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    glyph.Scale01 = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    glyph.Scale10 = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    glyph.YScale = PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                }
            }
            while ((flags & 32) != 0);

            double a, b, c, d, x, y;

            a = 1; b = 0; c = 0; d = 1; x = 0; y = 0;

            for (int i = 0; i < components.Count; i++)
            {
                glyph = components[i];

                // Each component starts from the identity, so no transform carries over from the
                // previous component.
                a = 1; b = 0; c = 0; d = 1; x = 0; y = 0;

                // The arguments become a translation only with flag 0x2; otherwise the component
                // is placed untranslated.
                if ((glyph.Flags & 0x2) == 0x2)
                {
                    x = glyph.Argument1; y = glyph.Argument2;
                }

                if ((glyph.Flags & 0x8) == 0x8 || (glyph.Flags & 0x40) == 0x40)
                {
                    a = glyph.XScale; d = glyph.YScale;
                }

                // The 2x2 case sets the translation from the arguments regardless of flag 0x2,
                // with Scale01 and Scale10 as the off-diagonal terms b and c.
                if ((glyph.Flags & 0x80) == 0x80 || glyph.Flags == 4367)
                {
                    x = glyph.Argument1; y = glyph.Argument2;
                    a = glyph.XScale; b = glyph.Scale01; c = glyph.Scale10; d = glyph.YScale;
                }

                PdfMatrix matrix = new PdfMatrix(a, b, c, d, x, y);

                // A component that is itself composite has a negative contour count and is dropped
                // by ReadSimpleGlyph, so nesting is not followed.
                ReadSimpleGlyph(stream, glyphOffsets, glyph.GlyphIndex, glyphDefinition, matrix);
            }
        }

        /// <summary>
        /// Walks each contour using flag &amp; 3: 1 is an on-curve point, 0 an off-curve point, and
        /// 2 a point of a three-point segment handed to OrderTemplate. Returns null when a contour
        /// starts with flag 2 or a run of 2s is broken. single indexes the current point and
        /// carries from one contour to the next.
        /// </summary>
        private GraphicPath BuildGlyphPath(ushort[] endPoints, PdfPoint[] points, byte[] flags)
        {

            // The path starts with a ClosePath item whose point list is empty.
            GraphicPath currentPath = new GraphicPath(new GraphicPathItem() { ItemCommand = PsCommands.ClosePath, Points = new double[0] });

            double X;
            double Y;

            double Px;
            double Py;

            double cx;
            double cy;

            double Sx;
            double Sy;

            double Cx;
            double Cy;

            int single = 0;

            for (int s = 0; s < endPoints.Length; s++)
            {
                int len;
                int j;
                byte flag;

                bool reposition = true;

                // j is the contour's last point; X,Y start as its first point and Px,Py as its
                // last.
                j = endPoints[s];

                X = points[single].X;
                Y = points[single].Y;
                Px = points[j].X;
                Py = points[j].Y;
                Sx = X;
                Sy = Y;

                flag = (byte)(flags[single] & 3);

                if (flag == 2)
                {
                    return null;
                }

                // An off-curve first point gives no on-curve start. If the last point is on-curve,
                // it becomes the start and j drops by one so it is not drawn twice; otherwise the
                // start is the midpoint of the first and last points. single is decremented so the
                // loop's first increment reaches the first point again. Example: p0 off, p1 on, p2
                // on gives start p2, j = 1, SortDrive(p0, p1), then ResolveOptions(p2).
                if (flag == 0)
                {
                    if ((flags[j] & 3) == 1)
                    {
                        X = Px;
                        Y = Py;
                        j--;
                    }
                    else
                    {
                        X = (X + Px) / 2;
                        Y = (Y + Py) / 2;
                        Px = X;
                        Py = Y;
                    }

                    single--;
                }

                // SortAspect receives the contour's start point before any segment.
                currentPath.SortAspect(X, Y);

                while (single < j)
                {
                    single++;

                    flag = (byte)(flags[single] & 3);

                    // On-curve points go straight to ResolveOptions.
                    if (flag == 1)
                    {
                        currentPath.ResolveOptions(points[single].X, points[single].Y);
                        continue;
                    }

                    // Within a run of off-curve points, each adjacent pair yields SortDrive with
                    // the earlier point as control and their midpoint as end. Example: p2 off, p3
                    // off, then the contour end gives SortDrive(p2, mid(p2,p3)) and SortDrive(p3,
                    // start).
                    if (flag == 0)
                    {
                        bool draw = false;

                        Sx = points[single].X;
                        Sy = points[single].Y;

                        while (single < j)
                        {
                            single++;

                            flag = (byte)(flags[single] & 3);

                            cx = points[single].X;
                            cy = points[single].Y;

                            // An on-curve point ends the run with SortDrive(control, point), and
                            // the outer loop resumes after it.
                            if (flag == 1)
                            {
                                currentPath.SortDrive(Sx, Sy, cx, cy);
                                draw = true;
                                break;
                            }
                            else if (flag == 0)
                            {
                                Cx = (Sx + cx) / 2;
                                Cy = (Sy + cy) / 2;
                                currentPath.SortDrive(Sx, Sy, Cx, Cy);
                                Sx = cx;
                                Sy = cy;
                            }
                            else
                            {
                                return null;
                            }
                        }

                        if (draw)
                        {
                            continue;
                        }

                        // The contour ended inside the run, so the last control curves back to the
                        // start point and the closing ResolveOptions is skipped.
                        currentPath.SortDrive(Sx, Sy, X, Y);

                        reposition = false;
                        break;
                    }

                    // A flag-2 point must be followed by another flag-2 point within the contour,
                    // or the whole path is abandoned.
                    if (single + 1 > j || (flags[single + 1] & 3) != 2)
                    {
                        return null;
                    }

                    single += 2;

                    double c0x = points[single - 2].X;
                    double c0y = points[single - 2].Y;
                    double c1x = points[single - 1].X;
                    double c1y = points[single - 1].Y;

                    // If the third point lies past the contour end, the start point is used in its
                    // place and the contour is finished.
                    if (single <= j)
                    {
                        double c2x = points[single].X;
                        double c2y = points[single].Y;

                        currentPath.OrderTemplate(c0x, c0y, c1x, c1y, c2x, c2y);
                    }
                    else
                    {
                        currentPath.OrderTemplate(c0x, c0y, c1x, c1y, X, Y);
                        reposition = false;
                        break;
                    }
                }

                // Contours not already closed by a curve get a final ResolveOptions back to the
                // start point.
                if (reposition)
                {
                    currentPath.ResolveOptions(X, Y);
                }

                // Resetting from endPoints rather than j is needed because j and single may have
                // been shifted for an off-curve start.
                single = endPoints[s] + 1;
            }

            // NavigateWindow and RemovePlugin run once, after every contour has been added.
            currentPath.NavigateWindow();
            currentPath.RemovePlugin();

            return currentPath;
        }
    }
}
