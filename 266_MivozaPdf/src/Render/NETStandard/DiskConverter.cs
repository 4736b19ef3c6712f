/*
 * Parses TrueType-style glyph outlines from a font stream into GraphicPath objects that are
 * appended to a GlyphDefinition. ReadCompositeGlyph reads every component record first and only
 * then hands each referenced glyph, with its transform matrix, to ReadSimpleGlyph. ReadSimpleGlyph
 * seeks to the glyph's offset, decodes contour end points, flags and delta-encoded coordinates,
 * transforms the points, and passes them to BuildGlyphPath. BuildGlyphPath walks each contour's
 * on-curve and off-curve points and emits path commands. All number reads share the 32-byte buffer
 * field as scratch space, so calls must not overlap.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class DiskConverter
    {
        /// <summary>
        /// Scratch space reused by every PdfNumberReader call in this class; it is allocated once
        /// in the constructor.
        /// </summary>
        private byte[] buffer;
        private ClientDesigner font;

        /// <summary>
        /// Stores the given designer and allocates the shared read buffer, which must exist before
        /// any glyph is read.
        /// </summary>
        internal DiskConverter(ClientDesigner grandTotal)
        {
            this.font = grandTotal;
            buffer = new byte[32];
        }

        /// <summary>
        /// Decodes one simple glyph starting at glyphOffsets[glyphIndex] and adds its outline to
        /// glyphDefinition. An out-of-range index, a contour count of zero or less, or a count
        /// above 128 adds nothing. The stream position is left after the last coordinate read.
        /// </summary>
        private void ReadSimpleGlyph(System.IO.Stream stream, uint[] glyphOffsets, int glyphIndex, GlyphDefinition glyphDefinition, PdfMatrix matrix)
        {
            if ((glyphIndex < 0) || (glyphIndex >= glyphOffsets.Length))
                return;

            // The seek is absolute, so whatever the caller read before does not affect where
            // decoding starts.
            long varMap = stream.Seek(glyphOffsets[glyphIndex], System.IO.SeekOrigin.Begin);

            //Read number of contours
            short bgWeb = Services.PdfNumberReader.ReadShort(stream, buffer);

            //is it a composite glyph
            if (bgWeb <= 0 || bgWeb > 128)
                return;

            //read bounding box.
            short filters = Services.PdfNumberReader.ReadShort(stream, buffer);
            // These four values are consumed only to move the stream past the header to the
            // end-point array.
            short file = Services.PdfNumberReader.ReadShort(stream, buffer);
            short apply = Services.PdfNumberReader.ReadShort(stream, buffer);
            short rc = Services.PdfNumberReader.ReadShort(stream, buffer);

            // Four extra points are appended after the outline points once coordinates are
            // decoded, so the arrays below get four spare slots.
            PdfPoint[] dump = new PdfPoint[4] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };

            int j = 0;

            //read end pts
            ushort[] ptsIndex = new ushort[bgWeb];
            // Each entry is the index of the last point of one contour. The final entry therefore
            // fixes the total point count.
            for (j = 0; j < bgWeb; j++)
                ptsIndex[j] = Services.PdfNumberReader.ReadUShort(stream, buffer);

            //read length of instructions (but not used)
            int numberOfInstructions = Services.PdfNumberReader.ReadUShort(stream, buffer);
            // Instruction bytes are skipped with a relative seek, landing on the first flag byte.
            stream.Seek(numberOfInstructions, System.IO.SeekOrigin.Current);



            // For example, end points {3, 7} give 8 outline points, and the arrays below then have
            // 12 slots.
            int numberOfGlyphTablePoints = (ptsIndex[ptsIndex.Length - 1] + 1);



            PdfPoint[] decodedPoints = new PdfPoint[numberOfGlyphTablePoints + 4];
            byte[] flags = new byte[numberOfGlyphTablePoints + 4];


            //decode flag


            //if Repeat bit is enabled, must skip over repeat flag count.

            //bit0 On-Curve     indicates that the point is on the curve; otherwise, it is control point.
            //bit1 X-Short      when set to 1, short vector is used for X-coordinate; otherwise, signed word is used for X-coordinate
            //bit2 Y-Short      Similar to X Short: when set to 1, short vector is used for X-coordinate; otherwise, signed word is used.
            //bit3 Repeat       Set to 1, the next byte specifies the number of additional times this flag byte is to be repeated.

            //bit4 Positive X-Short vector if set, short vector is positive;  otherwise, it is negative.
            //bit5 Positive Y-Short vector if set, short vector is positive;  otherwise, it is negative.

            //if X-Short is 0, and bit4 is 0, then the next two bytes contain a signed binary value.
            //  if X-Short is 0, and bit4 is 1, then the current x-coordinate is identical to the previous value.


            //if Y-Short is 0, and bit5 is 0, then the next two bytes contain a signed binary value.
            //  if Y-Short is 0, and bit5 is 1, then the current y-coordinate is identical to the previous value.



            j = 0;
            // When a flag has bit 3 set, the byte after it gives how many more points reuse the
            // same flag. For example, 0x09 followed by 3 assigns 0x09 to four consecutive points
            // and consumes only two bytes.
            for (j = 0; j < numberOfGlyphTablePoints; ++j)
            {
                byte mp = (byte) Services.PdfNumberReader.ReadByte(stream);
                flags[j] = mp;
                decodedPoints[j] = new PdfPoint();

                //value equal to 8, which means that the next byte is the number of additional times the set of flags is to be repeated.
                if ((flags[j] & (1 << 3)) == (1 << 3))
                {
                    // The outer loop's ++j then moves past the last repeated slot. Repeats beyond
                    // the point count still consume j but write nothing.
                    for (byte repeat = (byte) Services.PdfNumberReader.ReadByte(stream); repeat > 0; --repeat)
                    {
                        ++j;

                        //prevent forward memory read. data might be damaged
                        if (j < numberOfGlyphTablePoints)
                        {
                            flags[j] = mp;
                            decodedPoints[j] = new PdfPoint();
                        }
                    }
                }
            }


            int len = 0;
            int i = 0;



            //resolve x cordinates
            i = 0;
            len = 0;
            for (j = 0; j < numberOfGlyphTablePoints; j++)
            {
                len = 0;
                // Bit 1 means a one-byte magnitude whose sign comes from bit 4. For example, flag
                // 0x13 with byte 5 gives +5 and flag 0x03 gives -5. Without bit 1, bit 4 means no
                // change (delta 0), and otherwise a signed 16-bit delta follows.
                if ((flags[j] & 2) != 0)
                {
                    len = Services.PdfNumberReader.ReadByte(stream);

                    if ((flags[j] & (1 << 4)) == 0)
                        len = -len;
                }
                else if ((flags[j] & (1 << 4)) == 0)
                {
                    len = Services.PdfNumberReader.ReadShort(stream, buffer);
                }

                // Coordinates are stored as deltas, so the running sum i turns them into absolute
                // positions.
                i += len;
                decodedPoints[j].X = i;
                // Clearing bits 1 and 4 leaves only bit 0 in the low two bits, which is the part
                // BuildGlyphPath reads through flags & 0x3.
                flags[j] = (byte)(flags[j] & ~((1 << 4) | (1 << 1)));
            }




            //resolve y cordinates
            len = 0;
            i = 0;
            for (j = 0; j < numberOfGlyphTablePoints; j++)
            {
                len = 0;
                // Same scheme as for X, using bit 2 for the short form and bit 5 for its sign or
                // for repeating the previous value.
                if ((flags[j] & 4) != 0)
                {
                    len = Services.PdfNumberReader.ReadByte(stream);

                    if ((flags[j] & (1 << 5)) == 0)
                        len = -len;
                }
                else if ((flags[j] & (1 << 5)) == 0)
                {
                    len = Services.PdfNumberReader.ReadShort(stream, buffer);
                }

                i += len;
                decodedPoints[j].Y = i;
                // This clears the same bits as the X pass, so the low two bits of each flag keep
                // only the on-curve bit.
                flags[j] = (byte)(flags[j] & ~((1 << 4) | (1 << 1)));
            }


            // The four extra points go after the outline, and the count grows by four so the shift
            // and transform below include them.
            Array.Copy(dump, 0, decodedPoints, numberOfGlyphTablePoints, 4);
            numberOfGlyphTablePoints = numberOfGlyphTablePoints + 4;


            //if left side bearing is not zero,
            //move the elements over to
            //offset them => descripotin.Point[0].X - lsb

            if (dump[0].X != 0)
            {
                // Every point, including the four appended ones, is moved left by the first extra
                // point's X.
                double leftSidePosition = dump[0].X;

                for (i = 0; i < numberOfGlyphTablePoints; i++)
                    decodedPoints[i].X -= leftSidePosition;
            }



            // With no matrix the points stay in font units. Composite components pass their scale
            // and offset here.
            if (matrix != null)
                matrix.TransformPoints(decodedPoints);



            // Any exception while building the path is caught, so this glyph's outline is dropped
            // and the method still returns normally. A null result from BuildGlyphPath is still
            // added to BuildDrive.
            try
            {
                GraphicPath moveReg = BuildGlyphPath(ptsIndex, decodedPoints, flags);
                glyphDefinition.BuildDrive.Add(moveReg);
            }
            catch { }
        }


        /// <summary>
        /// Expects the stream positioned just after the contour count of a composite glyph. All
        /// component records are read before any component is decoded, because ReadSimpleGlyph
        /// seeks elsewhere in the stream.
        /// </summary>
        private void ReadCompositeGlyph(System.IO.Stream stream, uint[] glyphOffsets, GlyphDefinition glyphDefinition)
        {
            OtfCompositeGlyph cellsChecked = null;
            ushort selectionModel = 0;

            List<OtfCompositeGlyph> fileList = new List<OtfCompositeGlyph>();

            // The four header values are read only to advance to the first component record.
            short pageEnabled = Services.PdfNumberReader.ReadShort(stream, this.buffer);
            short locale = Services.PdfNumberReader.ReadShort(stream, this.buffer);
            short page = Services.PdfNumberReader.ReadShort(stream, this.buffer);
            short dataString = Services.PdfNumberReader.ReadShort(stream, this.buffer);

            // Reads one component per pass. Bit 5 of its flags means another record follows, and
            // the loop stops at the first record without it.
            do
            {
                cellsChecked = new OtfCompositeGlyph();
                fileList.Add(cellsChecked);

                selectionModel = Services.PdfNumberReader.ReadUShort(stream, this.buffer);
                cellsChecked.Flags = selectionModel;
                cellsChecked.GlyphIndex = Services.PdfNumberReader.ReadUShort(stream, this.buffer);
                cellsChecked.XScale = 1;
                cellsChecked.YScale = 1;

                // Bit 0 selects 16-bit arguments; otherwise each argument is a signed byte. For
                // example, flags 0x0023 mean word arguments, X/Y offsets, and more components.
                if ((selectionModel & (1 << 0)) == (1 << 0))
                {
                    cellsChecked.Argument1 = Services.PdfNumberReader.ReadShort(stream, this.buffer);
                    cellsChecked.Argument2 = Services.PdfNumberReader.ReadShort(stream, this.buffer);
                }
                else
                {
                    cellsChecked.Argument1 = (sbyte)Services.PdfNumberReader.ReadByte(stream);
                    cellsChecked.Argument2 = (sbyte)Services.PdfNumberReader.ReadByte(stream);
                }

                // Only the first matching branch runs, so a record with bit 3 reads a single scale
                // and skips the other forms.
                if ((selectionModel & (1 << 3)) == (1 << 3))
                {
                    cellsChecked.XScale = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    cellsChecked.YScale = cellsChecked.XScale;
                }
                else if ((selectionModel & (1 << 6)) == (1 << 6))
                {
                    cellsChecked.XScale = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    cellsChecked.YScale = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                }
                else if ((selectionModel & (1 << 7)) == (1 << 7) || (selectionModel == 0x110F))
                {
                    cellsChecked.XScale = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    cellsChecked.Scale01 = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    cellsChecked.Scale10 = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                    cellsChecked.YScale = Services.PdfNumberReader.ReadF2Dot14(stream, this.buffer);
                }

            } while ((selectionModel & (1 << 5)) != 0);


            double m0 = 1;
            double m1 = 0;
            double m2 = 0;
            double m3 = 1;

            double dx = 0;
            double dy = 0;

            // The matrix values are reset for each component, so one component's transform never
            // carries over to the next.
            for (int g = 0; g < fileList.Count; g++)
            {
                cellsChecked = fileList[g];

                m0 = 1;
                m1 = 0;
                m2 = 0;
                m3 = 1;
                dx = 0;
                dy = 0;

                // Arguments count as offsets only when bit 1 is set. Otherwise the component is
                // placed with zero offset.
                if ((cellsChecked.Flags & (1 << 1)) == (1 << 1))
                {
                    dx = cellsChecked.Argument1;
                    dy = cellsChecked.Argument2;
                }



                if ((cellsChecked.Flags & (1 << 3)) == (1 << 3) || (cellsChecked.Flags & (1 << 6)) == (1 << 6))
                {
                    m0 = cellsChecked.XScale;
                    m3 = cellsChecked.YScale;
                }

                // This branch overrides the earlier values with the full two-by-two matrix and
                // always takes the arguments as offsets.
                if ((cellsChecked.Flags & (1 << 7)) == (1 << 7) || (cellsChecked.Flags) == 0x110F)
                {
                    dx = cellsChecked.Argument1;
                    dy = cellsChecked.Argument2;

                    m0 = cellsChecked.XScale;
                    m1 = cellsChecked.Scale01;
                    m2 = cellsChecked.Scale10;
                    m3 = cellsChecked.YScale;
                }


                PdfMatrix matrix = new PdfMatrix(m0, m1, m2, m3, dx, dy);
                // Each component is decoded as a simple glyph. A component whose own contour count
                // is not positive adds nothing.
                ReadSimpleGlyph(stream, glyphOffsets, cellsChecked.GlyphIndex, glyphDefinition, matrix);
            }
        }


        /// <summary>
        /// Turns decoded points into one path, contour by contour. Points with low flag bits 1 go
        /// to TestContext, and runs of points with 0 are joined through DisconnectAction at
        /// midpoints. Any flag pattern it cannot handle makes the whole method return null.
        /// </summary>
        private GraphicPath BuildGlyphPath(ushort[] endPoints, PdfPoint[] points, byte[] flags)
        {
            //as the series of line segments are stored together
            //put them into a single series.

            GraphicPath setSource = new GraphicPath(new GraphicPathItem() { ItemCommand = ItemCommandType.EndPath, Points = new double[0] });

            double cx;
            double cy;

            double nx;
            double ny;

            double bx;
            double by;

            int startAddress = 0;

            {
                int index;
                byte wmsContext;
                bool flag;

                for (int cont = 0; cont < endPoints.Length; cont++)
                {
                    flag = true;


                    // index is the contour's last point and may be lowered below when that point
                    // becomes the start point.
                    index = endPoints[cont];

                    cx = points[startAddress].X;
                    cy = points[startAddress].Y;

                    nx = points[index].X;
                    ny = points[index].Y;

                    bx = cx; //backup.
                    by = cy;

                    // The low two bits hold 1 for an on-curve point and 0 for an off-curve point.
                    // Other values are rejected.
                    wmsContext = (byte)(flags[startAddress] & 0x3);

                    if (wmsContext == 2)
                    {
                        return null;

                    }


                    if (wmsContext == 0)
                    {
                        //if the next point is on the curve
                        if ((flags[index] & 0x3) == 1)
                        {
                            cx = nx;
                            cy = ny;

                            // The on-curve end point is now the start, so it is taken out of the
                            // points walked below.
                            index--;
                        }
                        else //control point
                        {
                            //start at the midpoint between the two control points
                            cx = (cx + nx) / 2;
                            // With both ends off-curve, the start is their midpoint. For example,
                            // (0,0) and (10,4) give (5,2).
                            cy = (cy + ny) / 2;

                            nx = cx;
                            ny = cy;
                        }

                        // Moving back one lets the loop's first increment revisit the off-curve
                        // first point.
                        startAddress--; //move back, the first point is off the curve

                    }//end if




                    // Every contour opens with this call at its start point cx, cy before any
                    // segments are added.
                    setSource.DisableEmulator(cx, cy);
                    while (startAddress < index)
                    {
                        startAddress++;
                        wmsContext = (byte)(flags[startAddress] & 0x3);


                        if (wmsContext == 1)
                            setSource.TestContext(points[startAddress].X, points[startAddress].Y);

                        else if (wmsContext == 0)
                        {

                            // Becomes true if the run of off-curve points ends at an on-curve
                            // point. If it stays false, the run wrapped to the contour end.
                            bool intensity = false;

                            bx = points[startAddress].X;
                            by = points[startAddress].Y;
                            //do average geo point
                            while (startAddress < index)
                            {
                                startAddress++;

                                wmsContext = (byte)(flags[startAddress] & 0x3);


                                nx = points[startAddress].X;
                                ny = points[startAddress].Y;

                                //next point is on the curve
                                if (wmsContext == 1)
                                {
                                    // The on-curve point closes the run and is consumed here, so
                                    // the outer loop continues after it.
                                    setSource.DisconnectAction(bx, by, nx, ny);
                                    intensity = true;
                                    break;
                                }
                                else if (wmsContext != 0)
                                {
                                    return null;
                                }
                                else
                                {
                                    // Two off-curve points in a row imply an on-curve midpoint.
                                    // For example, off A, off B, on C give DisconnectAction(A,
                                    // mid(A,B)) and then DisconnectAction(B, C).
                                    double mx = (bx + nx) / 2;
                                    double my = (by + ny) / 2;

                                    setSource.DisconnectAction(bx, by, mx, my);

                                    bx = nx;
                                    by = ny;
                                }
                            }



                            if (intensity == true)
                                continue;

                            // The run reached the contour's end, so the last segment goes back to
                            // the start point and the closing TestContext is skipped.
                            setSource.DisconnectAction(bx, by, cx, cy);


                            flag = false;
                            //already closed the path
                            break;

                        }
                        else
                        {
                            //if the next curve isnt an on curve
                            if (startAddress + 1 > index || ((flags[startAddress + 1] & 0x3) != 2))
                                return null; //no good at all.



                            // This branch needs the following point to carry flag value 2. It
                            // consumes both, and if the contour ends first, it curves back to the
                            // start point.
                            startAddress += 2; //always jump off control when arc.

                            double fx = points[startAddress - 2].X;
                            double fy = points[startAddress - 2].Y;



                            double gx = points[startAddress - 1].X;
                            double gy = points[startAddress - 1].Y;



                            //if we're not at the end - make a curve
                            //otherwise will curve back onto the start point
                            if (startAddress <= index)
                            {
                                double qx = points[startAddress].X;
                                double qy = points[startAddress].Y;

                                setSource.ReduceEmulator(fx, fy, gx, gy, qx, qy);

                            }
                            else
                            {
                                setSource.ReduceEmulator(fx, fy, gx, gy, cx, cy);

                                flag = false;
                                //already closed the path
                                break;
                            }
                        }
                    }

                    // Contours that did not already end at their start get a final TestContext
                    // back to cx, cy.
                    if (flag)
                        setSource.TestContext(cx, cy);

                    // The position is reset from the end-point array rather than the loop counter,
                    // because index and startAddress may have been shifted for off-curve starts.
                    startAddress = endPoints[cont] + 1; //next contour start.
                }
            }


            // These two calls run once after all contours have been emitted and before the path is
            // returned.
            setSource.IncreaseControl();

            setSource.ConnectGroup();


            return setSource;
        }
    }
}
