/*
 * Rewrites a content stream while applying redaction areas. Most operators are copied byte for
 * byte to an output stream, but text arrays and XObject paints are rebuilt so that glyphs and
 * image pixels inside the areas are dropped. HandleOperator dispatches each operator. Text strings
 * go through ProcessDomain, which re-encodes the surviving glyph codes and replaces removed glyphs
 * with negative TJ adjustments. Image XObjects are edited in place by AddConfig, which uses
 * ExitActivator to scan-convert overlap outlines, and form XObjects go to NavigateControl, which
 * runs a nested instance over the form's content. ResourceProvider carries the three parallel
 * lists that describe the areas.
 */
using PdfImageDecoder = Mivoza.Pdf.Imaging.PdfImageDecoder;
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Redaction;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
    partial class ReferenceOptions : XmlFileFactory
    {
        private PdfContentStreamOperatorType _lastOperator;
        /// <summary>
        /// Scratch buffer reused for every verbatim copy of operator bytes; larger spans are copied
        /// in several reads of up to 16384 bytes.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// Destination of the rewritten content; NavigateControl gives a nested instance its own
        /// fresh stream.
        /// </summary>
        private PdfBlockStream _output;

        internal ReferenceOptions()
            : base()
        {

            _output = new PdfBlockStream();

            _buffer = new byte[16384];
        }

        /// <summary>
        /// Used for form XObjects so the nested content starts from the parent's graphics state.
        /// </summary>
        internal ReferenceOptions(PdfGraphicsState gs)
            : base(gs)
        {

            _output = new PdfBlockStream();

            _buffer = new byte[16384];
        }

        internal PdfBlockStream Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
            }
        }

        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Byte span of the current operator and its operands in the source stream, used when
            // the operator is copied unchanged.
            long length = operatorEndIndex - operatorStartIndex;

            // These three show-text variants go to the base processor, and nothing is copied for
            // them here.
            if (op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                base.HandleOperator(op, doubleOperands, objectOperands);
            }
            else if (op == PdfContentStreamOperatorType.ShowText2)
            {
                // The array form is rebuilt element by element in OpenMemory and written as a new
                // TJ; the original bytes are not copied.
                OpenMemory(graphicsState.Peek(), context as ToolboxFactory, objectOperands[0] as PdfCosArray);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Looks the name up in the /XObject dictionary of the current resources.
                PdfCosDictionary resources = (context as ToolboxFactory).AttachXmlFile;
                PdfCosName nameOperand = objectOperands[0] as PdfCosName;

                PdfCosStream xObject = PdfContentStreamContainer.ResolveCommand(resources, PdfNames.XObject, nameOperand) as PdfCosStream;

                if (xObject != null)
                {
                    // Only /Image and /Form XObjects are edited, and for those the Do operator is
                    // written again by name. When the name doesn't resolve to a stream, or the
                    // subtype is neither of these, no Do is written.
                    string subtype = xObject.EnableReference("/Subtype", "");

                    if (subtype == "/Image")
                    {
                        AddConfig(graphicsState.Peek(), context as ResourceProvider, xObject);

                        FunctionScope.WriteText(_output, nameOperand.Value + " Do\n");
                    }
                    else if (subtype == "/Form")
                    {
                        NavigateControl(graphicsState.Peek(), context as ResourceProvider, xObject);

                        FunctionScope.WriteText(_output, nameOperand.Value + " Do\n");
                    }
                }
            }
            else
            {
                // Every other operator is handed to the base processor first, then copied
                // unchanged from the source after seeking to its start.
                base.HandleOperator(op, doubleOperands, objectOperands);

                pathToken.FindEditor.Position = operatorStartIndex;

                while (length > 0)
                {
                    // Each chunk uses the count actually read; a 40000-byte operator is copied as
                    // 16384, 16384 and 7232 bytes.
                    int read = (int)Math.Min(length, _buffer.Length);

                    read = pathToken.FindEditor.Read(_buffer, 0, read);

                    _output.Write(_buffer, 0, read);

                    length -= read;
                }
            }

            _lastOperator = op;
        }

        /// <summary>
        /// Handles a single text string. When ProcessDomain removes glyphs, the replacement array
        /// is written followed by TJ, whichever show operator was given. Otherwise the original
        /// operator bytes are copied as they were.
        /// </summary>
        protected internal override void BuildVector(PdfGraphicsState gs, ToolboxFactory context, PdfCosString text, PdfContentStreamOperatorType op)
        {
            PdfCosArray contentOperandArray = ProcessDomain(gs, context, text, 0);

            if (contentOperandArray != null)
            {
                StubTable csWriter = new StubTable(0, _output, new XmlFile(), false);

                contentOperandArray.Save(csWriter, 0);

                FunctionScope.WriteText(_output, "TJ\n");

                return;
            }

            pathToken.FindEditor.Position = operatorStartIndex;

            long length = operatorEndIndex - operatorStartIndex;

            while (length > 0)
            {
                int read = (int)Math.Min(length, _buffer.Length);

                read = pathToken.FindEditor.Read(_buffer, 0, read);

                _output.Write(_buffer, 0, read);

                length -= read;
            }
        }

        private void OpenMemory(PdfGraphicsState gs, ToolboxFactory context, PdfCosArray textOperand)
        {
            // A newline first separates the rebuilt array from whatever was written before it.
            FunctionScope.WriteText(_output, "\n");

            PdfCosArray contentOperandArray = new PdfCosArray();

            double textSpacing = 0;

            for (int k = 0; k < textOperand.Length; k++)
            {
                PdfCosString text = textOperand[k] as PdfCosString;

                if (text != null)
                {
                    // Each string is passed the last number seen earlier in the array; a string
                    // with nothing to remove is kept as it is.
                    PdfCosArray result = ProcessDomain(gs, context, text, textSpacing);

                    if (result != null)
                    {
                        for (int i = 0; i < result.Length; i++)
                        {
                            contentOperandArray.Add(result[i]);
                        }
                    }
                    else
                    {
                        contentOperandArray.Add(text);
                    }

                    continue;
                }

                // Non-string elements, such as kerning numbers, are carried over unchanged.
                contentOperandArray.Add(textOperand[k]);

                PdfCosNumber number = textOperand[k] as PdfCosNumber;

                if (number != null)
                {
                    // Remembered for the following strings and not reset after use.
                    textSpacing = number.Value;
                }
            }

            StubTable cs = new StubTable(0, _output, new XmlFile(), false);

            contentOperandArray.Save(cs, 0);

            FunctionScope.WriteText(_output, "TJ\n");
        }

        /// <summary>
        /// Returns null, meaning keep the original string, when there is no current font, when the
        /// font has no entry in IncreaseControl or CloneDevice, or when no glyph falls in a text
        /// area. Otherwise it returns the replacement TJ elements.
        /// </summary>
        private PdfCosArray ProcessDomain(PdfGraphicsState gs, ToolboxFactory context, PdfCosString text, double textSpacing)
        {
            PdfCosArray result = null;

            byte[] bytes = text.BinaryValue;

            ResourceProvider copyContext = context as ResourceProvider;

            if (gs.FontDictionary != null)
            {
                if (context.IncreaseControl.ContainsKey(gs.FontDictionary))
                {
                    // Decodes the string bytes into glyphs using the font's entry.
                    List<PdfTextGlyph> glyphs = context.IncreaseControl[gs.FontDictionary].ListStore(bytes);

                    for (int i = 0; i < glyphs.Count; i++)
                    {
                        glyphs[i].GlyphCorners[0].X = textSpacing;
                    }

                    // CTM times the text matrix gives the scale to device space. With font size 12
                    // and a vertical scale of 2 the transformed size is 24, which later converts
                    // removed widths back into TJ units.
                    PdfMatrix matrix = new PdfMatrix(gs.CTM);

                    matrix.Multiply(gs.Tm);

                    PdfPoint scaleFactor = matrix.GetScaleFactor();

                    PdfTextFragment fragment = new PdfTextFragment();

                    fragment.FontSize = gs.FontSize;

                    fragment.TransformedFontSize = gs.FontSize * scaleFactor.Y;

                    fragment.Glyphs = new PdfTextGlyphCollection(glyphs);

                    if (context.CloneDevice.ContainsKey(gs.FontDictionary))
                    {
                        PdfFontMetrics metrics = context.CloneDevice[gs.FontDictionary];

                        AttachReference(fragment, gs, metrics, null);

                        // Walks backwards so that removing an entry doesn't shift the indexes
                        // still to be visited. Glyphs whose code is 0 and whose text is a single
                        // space are dropped from the fragment.
                        for (int i = fragment.Glyphs.Count - 1; i >= 0; i--)
                        {
                            if (fragment.Glyphs[i].GenerateAction == 0)
                            {
                                if (fragment.Glyphs[i].Text == " ")
                                {
                                    fragment.Glyphs.BuildDrive(i);
                                }
                            }
                        }

                        // Flat list of (start index, count) pairs covering runs of consecutive
                        // glyphs to delete; hits at glyphs 2, 3, 4 and 7 give [2, 3, 7, 1].
                        List<int> deleteRanges = new List<int>();

                        for (int i = 0; i < glyphs.Count; i++)
                        {
                            for (int j = 0; j < copyContext.Areas.Count; j++)
                            {
                                // Only text-type areas count. Precise areas are tested with
                                // QuoteVector on the glyph corners, and the others with
                                // ContainsAllPoints.
                                if ((copyContext.Types[j] & PdfContentRedactType.Text) != 0)
                                {
                                    if ((copyContext.PreciseList[j] && ConditionProvider.QuoteVector(copyContext.Areas[j], glyphs[i].GlyphCorners)) || (!copyContext.PreciseList[j] && ConditionProvider.ContainsAllPoints(copyContext.Areas[j], glyphs[i].GlyphCorners)))
                                    {
                                        if (deleteRanges.Count == 0)
                                        {
                                            deleteRanges.Add(i);
                                            deleteRanges.Add(1);
                                        }
                                        else
                                        {
                                            int top = deleteRanges.Count;

                                            // Extends the last run when this glyph directly
                                            // follows it; otherwise a new pair is started.
                                            if (deleteRanges[top - 2] + deleteRanges[top - 1] == i)
                                            {
                                                deleteRanges[top - 1]++;
                                            }
                                            else
                                            {
                                                deleteRanges.Add(i);
                                                deleteRanges.Add(1);
                                            }
                                        }

                                        // One matching area is enough, so a glyph is never added
                                        // twice.
                                        break;
                                    }
                                }
                            }
                        }

                        if (deleteRanges.Count > 0)
                        {
                            result = new PdfCosArray();

                            PdfCosString str = null;

                            List<byte> byteList = new List<byte>();

                            double spacing = 0;

                            int start = 0;

                            for (int r = 0; r < deleteRanges.Count;)
                            {
                                int index = deleteRanges[r];
                                int count = deleteRanges[r + 1];

                                byteList.Clear();

                                // Kept glyphs between the previous run and this one are re-encoded
                                // from GenerateAction, most significant byte first. A code of
                                // 0x0102 with DisconnectDeployment 2 yields 0x01, then 0x02.
                                for (int i = start; i < index; i++)
                                {
                                    int shift = (glyphs[i].DisconnectDeployment - 1) * 8;

                                    for (int j = 0; j < glyphs[i].DisconnectDeployment; j++)
                                    {
                                        byteList.Add((byte)((glyphs[i].GenerateAction >> shift) & 0xFF));

                                        shift -= 8;
                                    }
                                }

                                // No string is emitted for an empty stretch, such as when a run
                                // starts at glyph 0.
                                if (byteList.Count > 0)
                                {
                                    str = new PdfCosString();

                                    str.BinaryValue = byteList.ToArray();

                                    result.Add(str);
                                }

                                spacing = 0;

                                // The widths of the removed glyphs are summed so the gap they
                                // leave is kept.
                                for (int i = index; i < index + count; i++)
                                {
                                    spacing += glyphs[i].Width;
                                }

                                if (spacing > 0)
                                {
                                    // TJ numbers are thousandths of text space and are subtracted
                                    // from the position, so a negative value advances the
                                    // following glyphs by the gap. A removed width of 12 at a
                                    // transformed size of 24 gives -500.
                                    PdfCosNumber number = new PdfCosNumber(-spacing * 1000.0 / fragment.TransformedFontSize);

                                    result.Add(number);
                                }

                                start = index + count;

                                r += 2;
                            }

                            spacing = 0;

                            byteList.Clear();

                            // Glyphs after the last run form the closing string.
                            for (int i = start; i < glyphs.Count; i++)
                            {
                                int shift = (glyphs[i].DisconnectDeployment - 1) * 8;

                                for (int j = 0; j < glyphs[i].DisconnectDeployment; j++)
                                {
                                    byteList.Add((byte)((glyphs[i].GenerateAction >> shift) & 0xFF));

                                    shift -= 8;
                                }
                            }

                            if (byteList.Count > 0)
                            {
                                str = new PdfCosString();

                                str.BinaryValue = byteList.ToArray();

                                result.Add(str);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Edits an image XObject in place for every image-type area it overlaps, then writes the
        /// changed pixels back into the stream. The unit square is the image's extent in image
        /// space, so transforming its corners by the CTM gives the image's outline on the page.
        /// </summary>
        private void AddConfig(PdfGraphicsState gs, ResourceProvider context, PdfCosStream xImage)
        {
            PdfPoint[] corners = new PdfPoint[] {
                new PdfPoint(0, 0),
                new PdfPoint(1, 0),
                new PdfPoint(1, 1),
                new PdfPoint(0, 1)
            };

            gs.CTM.TransformPoints(corners);

            PdfVisualImage image = null;

            for (int i = 0; i < context.Areas.Count; i++)
            {
                if ((context.Types[i] & PdfContentRedactType.Image) != 0)
                {
                    // QuoteVector returns the overlap outline as points; a null or empty result
                    // means this area misses the image.
                    PdfPoint[] inter = context.Areas[i].QuoteVector(corners);

                    if (inter != null && inter.Length > 0)
                    {
                        // Mapped back into unit-square space, so the coordinates below are
                        // fractions of the image size.
                        gs.CTM.InverseTransformPoints(inter);

                        if (image == null)
                        {
                            // Decoded only on the first hit, so edits from several areas
                            // accumulate on the same pixels.
                            image = PdfImageDecoder.GenerateContext(xImage);
                        }

                        // The bounds start inverted so that the points below can only widen them.
                        int top = image.Height - 1;
                        int bottom = 0;
                        int left = image.Width - 1;
                        int right = 0;

                        for (int j = 0; j < inter.Length; j++)
                        {
                            // Scaled to pixel indexes, rounded by adding 0.5 before truncation,
                            // then clamped; with a width of 101, x 0.25 gives column 25.
                            inter[j].X = (int)((inter[j].X * (image.Width - 1)) + 0.5);
                            inter[j].X = (inter[j].X < 0) ? 0 : ((inter[j].X > image.Width - 1) ? image.Width - 1 : inter[j].X);

                            // Y is flipped because unit-space y grows upward while pixel row 0 is
                            // the top row, so y 1 maps to row 0.
                            inter[j].Y = (int)(((1 - inter[j].Y) * (image.Height - 1)) + 0.5);
                            inter[j].Y = (inter[j].Y < 0) ? 0 : ((inter[j].Y > image.Height - 1) ? image.Height - 1 : inter[j].Y);

                            if (inter[j].X < left)
                            {
                                left = (int)inter[j].X;
                            }

                            if (inter[j].X > right)
                            {
                                right = (int)inter[j].X;
                            }

                            if (inter[j].Y < top)
                            {
                                top = (int)inter[j].Y;
                            }

                            if (inter[j].Y > bottom)
                            {
                                bottom = (int)inter[j].Y;
                            }
                        }

                        // Four points whose two diagonals span equal widths and heights are
                        // treated as a box. A box covering the whole image calls ChangeBookmark,
                        // and any smaller box calls ReduceEmulator with the bounds.
                        if (inter.Length == 4)
                        {
                            if (Math.Abs(inter[0].X - inter[2].X) == Math.Abs(inter[1].X - inter[3].X))
                            {
                                if (Math.Abs(inter[0].Y - inter[2].Y) == Math.Abs(inter[1].Y - inter[3].Y))
                                {
                                    if (left == 0)
                                    {
                                        if (right == image.Width - 1 && top == 0)
                                        {
                                            if (bottom == image.Height - 1)
                                            {
                                                image.ChangeBookmark();

                                                continue;
                                            }
                                        }
                                    }

                                    image.ReduceEmulator(left, top, right, bottom);

                                    continue;
                                }
                            }
                        }

                        // Any other outline is scan-converted: one slot per row from top to
                        // bottom, filled with the x values of the edges crossing that row.
                        int[][] l = new int[bottom - top + 1][];

                        for (int j = 0; j < inter.Length - 1; j++)
                        {
                            ExitActivator((int)inter[j].X, (int)inter[j].Y, (int)inter[j + 1].X, (int)inter[j + 1].Y, l, top);
                        }

                        // Closing edge from the last point back to the first.
                        ExitActivator((int)inter[inter.Length - 1].X, (int)inter[inter.Length - 1].Y, (int)inter[0].X, (int)inter[0].Y, l, top);

                        // Rows that no edge reached stay null and are skipped.
                        for (int j = 0; j < l.Length; j++)
                        {
                            if (l[j] != null)
                            {
                                image.ConnectConfig(l[j][0], l[j][1], j + top);
                            }
                        }
                    }
                }
            }

            if (image != null)
            {
                // Single-bit images (masks, or one component of one bit) are handled separately so
                // an existing CCITT encoding can be kept; CCF is the abbreviated form of that
                // filter name.
                if (image.IsImageMask || (image.BitsPerComponent * image.ColorSpace.ColorComponentCount) == 1)
                {
                    string filter = xImage.EnableReference("/Filter", "");

                    if (filter.IndexOf("CCITT") != -1 || filter.IndexOf("CCF") != -1)
                    {
                        CcittEncoder encoder = new CcittEncoder(image.Width, image.Height, image.ImageStream, true);

                        xImage.InternalStream = encoder.Encode();

                        xImage[PdfNames.Filter] = PdfNames.CCITTFaxDecode;
                        PdfCosDictionary decodeParms = xImage[PdfNames.DecodeParms] as PdfCosDictionary;

                        if (decodeParms == null)
                        {
                            decodeParms = new PdfCosDictionary();
                            xImage[PdfNames.DecodeParms] = decodeParms;
                        }

                        // The decode parameters get BlackIs1 set to true and any Predictor entry
                        // cleared.
                        decodeParms[PdfNames.BlackIs1] = PdfCosBoolean.True;
                        decodeParms[PdfNames.Predictor] = null;
                    }
                    else
                    {
                        // For image masks, every bit of the first strip is inverted before the
                        // stream is written.
                        if (image.IsImageMask)
                        {
                            byte[] buffer = (image.ImageStream as PdfImageStream).Strips[0];

                            for (int i = 0; i < buffer.Length; i++)
                            {
                                buffer[i] = (byte)~buffer[i];
                            }
                        }

                        xImage.InternalStream = Filter.RemoveFunction(image.ImageStream);

                        xImage[PdfNames.Filter] = PdfNames.FlateDecode;
                        xImage[PdfNames.DecodeParms] = null;
                    }
                }
                else
                {
                    // The stream is labelled FlateDecode and its old decode parameters are
                    // dropped.
                    xImage.InternalStream = Filter.RemoveFunction(image.ImageStream);

                    xImage[PdfNames.Filter] = PdfNames.FlateDecode;
                    xImage[PdfNames.DecodeParms] = null;
                }
            }
        }

        /// <summary>
        /// Rasterizes one polygon edge into per-row x values. The slot line[y - yOffset] becomes
        /// [x, -1] on its first visit, and each later visit overwrites the second slot. Endpoints
        /// are ordered so that y0 &lt;= y1, and for sloped or vertical edges only rows y0 through
        /// y1 - 1 are written, excluding row y1.
        /// </summary>
        private void ExitActivator(int x0, int y0, int x1, int y1, int[][] line, int yOffset)
        {
            if (y0 > y1)
            {
                int swap1 = y1;
                y1 = y0;
                y0 = swap1;

                int swap2 = x1;
                x1 = x0;
                x0 = swap2;
            }

            int dx, sx;

            if ((dx = x1 - x0) > 0)
            {
                sx = 1;
            }
            else
            {
                sx = -1;
            }

            int dy;

            // After ordering, dy can only be 0 here, so a horizontal edge records x0 on its single
            // row.
            if ((dy = y1 - y0) <= 0)
            {
                if (line[y1 - yOffset] == null)
                {
                    line[y1 - yOffset] = new int[2];
                    line[y1 - yOffset][0] = x0;
                    line[y1 - yOffset][1] = -1;
                }
                else
                {
                    line[y1 - yOffset][1] = x0;
                }

                return;
            }

            int num2;
            // Vertical edge: the same x is recorded on every row.
            if ((num2 = Math.Abs(dx)) == 0)
            {
                for (int k = dy; k > 0; k--)
                {
                    if (line[y0 - yOffset + dy - k] == null)
                    {
                        line[y0 - yOffset + dy - k] = new int[2];
                        line[y0 - yOffset + dy - k][0] = x0;
                        line[y0 - yOffset + dy - k][1] = -1;
                    }
                    else
                    {
                        line[y0 - yOffset + dy - k][1] = x0;
                    }
                }

                return;
            }

            // 45-degree edge: x moves one pixel per row.
            if (num2 == dy)
            {
                for (int k = dy; k > 0; k--)
                {
                    if (line[y0 - yOffset + dy - k] == null)
                    {
                        line[y0 - yOffset + dy - k] = new int[2];
                        line[y0 - yOffset + dy - k][0] = x0;
                        line[y0 - yOffset + dy - k][1] = -1;
                    }
                    else
                    {
                        line[y0 - yOffset + dy - k][1] = x0;
                    }

                    x0 += sx;
                }

                return;
            }

            int offset;

            // Steep edge: an error term gains |dx| each row, and x steps when the term turns
            // positive. From (0,0) to (2,4) this gives x 0, 1, 1, 2 on rows 0 to 3. Starting at 1
            // - dy when x decreases moves where the steps fall.
            if (dy > num2)
            {
                if (dx >= 0)
                {
                    offset = 0;
                }
                else
                {
                    offset = 1 - dy;
                }

                for (int k = dy; k > 0; k--)
                {
                    if (line[y0 - yOffset + dy - k] == null)
                    {
                        line[y0 - yOffset + dy - k] = new int[2];
                        line[y0 - yOffset + dy - k][0] = x0;
                        line[y0 - yOffset + dy - k][1] = -1;
                    }
                    else
                    {
                        line[y0 - yOffset + dy - k][1] = x0;
                    }

                    if ((offset += num2) > 0)
                    {
                        x0 += sx;

                        offset -= dy;
                    }
                }

                return;
            }

            // Shallow edge: x advances by the whole part of |dx| / dy each row, and the remainder
            // feeds the same error term for one extra step; (0,0) to (5,2) gives x 0, then 3.
            int kOffset = (num2 / dy) * sx;
            int offsetPart = num2 % dy;

            if (dx >= 0)
            {
                offset = 0;
            }
            else
            {
                offset = 1 - dy;
            }

            for (int k = dy; k > 0; k--)
            {
                if (line[y0 - yOffset + dy - k] == null)
                {
                    line[y0 - yOffset + dy - k] = new int[2];
                    line[y0 - yOffset + dy - k][0] = x0;
                    line[y0 - yOffset + dy - k][1] = -1;
                }
                else
                {
                    line[y0 - yOffset + dy - k][1] = x0;
                }

                x0 += kOffset;

                if ((offset += offsetPart) > 0)
                {
                    x0 += sx;

                    offset -= dy;
                }
            }
        }

        /// <summary>
        /// Redacts a form XObject by running a nested instance over its decoded content, then
        /// replacing the form's stream with the result.
        /// </summary>
        private void NavigateControl(PdfGraphicsState gs, ResourceProvider copyContext, PdfCosStream xObject)
        {
            PdfCosArray matrix = xObject[PdfNames.Matrix] as PdfCosArray;
            PdfMatrix formMatrix;

            if (matrix != null)
            {
                formMatrix = new PdfMatrix(matrix.CheckProcess());

                // The form matrix is applied to a new state built from gs, not to gs itself.
                gs = new PdfGraphicsState(gs);

                gs.CTM.Multiply(formMatrix);
            }

            ReferenceOptions redactor = new ReferenceOptions(gs);

            // The form stream itself is passed as the resources source. The three area lists are
            // copied entry for entry and stay aligned by index.
            ResourceProvider newContext = new ResourceProvider(xObject);

            newContext.Areas.AddRange(copyContext.Areas);
            newContext.Types.AddRange(copyContext.Types);
            newContext.PreciseList.AddRange(copyContext.PreciseList);

            redactor.Context = newContext;

            redactor.Output = new PdfBlockStream();

            redactor.ParseContent(xObject.DecodedStream, true, true);

            // Rewound so that the rewritten content is read from its start.
            redactor.Output.Position = 0;

            // The stream is labelled FlateDecode with no decode parameters, whatever filter it had
            // before.
            xObject[PdfNames.Filter] = PdfNames.FlateDecode;
            xObject[PdfNames.DecodeParms] = null;

            xObject.InternalStream = Filter.RemoveFunction(redactor.Output);
        }
    }

    /// <summary>
    /// Context for a redaction pass. Areas, Types and PreciseList are parallel lists read with the
    /// same index, so entries must be added to all three together.
    /// </summary>
    class ResourceProvider : ToolboxFactory
    {
        private List<PdfStandardRectangle> _areas;
        private List<PdfContentRedactType> _types;
        private List<bool> _preciseList;

        internal ResourceProvider(PdfCosDictionary resources)
            : base(resources)
        {
            _areas = new List<PdfStandardRectangle>();

            QuoteOutline = new PdfEncodingCollection();

            _types = new List<PdfContentRedactType>();

            _preciseList = new List<bool>();
        }

        internal List<PdfStandardRectangle> Areas
        {
            get
            {
                return _areas;
            }
        }

        internal List<PdfContentRedactType> Types
        {
            get
            {
                return _types;
            }
        }

        internal List<bool> PreciseList
        {
            get
            {
                return _preciseList;
            }
        }
    }
}
