/*
 * Rewrites a PDF content stream one operator at a time, redacting whatever lies under the given
 * areas. HandleOperator receives each parsed operator. Most operators run through the base handler
 * and then have their original bytes copied from the source stream into outputStream. Text arrays
 * are rebuilt by RedactText, which cuts covered glyph runs out of strings and puts negative
 * spacing numbers in their place. Image and form XObjects are changed inside their own streams, by
 * RedactImage with AddEdgeSpans and by a nested serializer in RedactForm, and their Do operator is
 * then written back. Areas, types and partial flags come from the FileType context and are read at
 * the same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Redaction;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.NETStandard
{
        /// <summary>
        /// Content-stream handler that rewrites each operator into OutputStream, replacing text
        /// strings, images and forms that fall in the redaction areas of the FileType context.
        /// </summary>
        internal partial class ActivatorSerializer : TemplateService
        {
        /// <summary>
        /// Each branch of HandleOperator stores the operator it just handled here.
        /// </summary>
        private PdfContentStreamOperatorType lastOperator;
        /// <summary>
        /// Scratch buffer shared by every raw-byte copy loop; longer spans are copied in chunks,
        /// e.g. 40000 bytes go as 16384, 16384 and 7232.
        /// </summary>
        private byte[] copyBuffer;
        /// <summary>
        /// Destination of the rewritten content; RedactForm swaps in a fresh stream for the nested
        /// serializer through OutputStream.
        /// </summary>
        private PdfBlockStream outputStream;

        /// <summary>
        /// Top-level constructor: hands the container to SearchTextFile and starts with an empty
        /// output stream.
        /// </summary>
        internal ActivatorSerializer(PdfContentStreamContainer container)
        {
            SearchTextFile(container);
            outputStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Used by RedactForm: the caller's graphics state, already combined with any form matrix,
        /// is passed to the base so the form's content is measured against the page's redaction
        /// areas.
        /// </summary>
        internal ActivatorSerializer(PdfContentStreamContainer container, PdfGraphicsState state) : base(container, state, -1)
        {
            outputStream = new PdfBlockStream();
            copyBuffer = new byte[16384];
        }

        /// <summary>
        /// Settable so RedactForm can collect a form's output separately and rewind it afterwards.
        /// </summary>
        internal PdfBlockStream OutputStream
        {
            get
            {
                return outputStream;
            }
            set
            {
                outputStream = value;
            }
        }

        /// <summary>
        /// remaining is taken before any branch runs, so the copy at the end uses the operator's
        /// byte span as it stood on entry.
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
             long remaining = operatorEndIndex - operatorStartIndex;

            // These show-text operators go to the base handler only; this method copies no bytes
            // for them.
            if(op == PdfContentStreamOperatorType.ShowText || op == PdfContentStreamOperatorType.ShowText3 || op == PdfContentStreamOperatorType.ShowText4)
            {
                base.HandleOperator(op, doubleOperands, objectOperands);

                lastOperator = op;

                return;
            }

            // ShowText2's first operand is treated as an array; it is always rewritten, even if
            // nothing in it is covered, and the base handler is not called for it.
            if(op == PdfContentStreamOperatorType.ShowText2)
            {
                WriteRedactedTextArray(graphicsState.Peek(), context as DiskDesigner, objectOperands[0] as PdfCosArray);

                lastOperator = op;

                return;
            }

            // For Do, the named XObject is looked up in the context's resources; images and forms
            // are edited inside their own streams, so the operator can be written back with the
            // same name.
            if(op == PdfContentStreamOperatorType.DisplayXObject)
            {
                PdfCosDictionary resources = (context as DiskDesigner).Resources;
                PdfCosName xObjectName = objectOperands[0] as PdfCosName;

                PdfCosStream xObject = PdfContentStreamContainer.UncheckDockingPane(resources, PdfNames.XObject, xObjectName) as PdfCosStream;

                if(xObject != null)
                {
                    // A subtype other than /Image or /Form matches neither branch below.
                    string subtype = xObject.DeployRegistry("/Subtype", "");

                    if(subtype == "/Image")
                    {
                        RedactImage(graphicsState.Peek(), context as FileType, xObject);

                        BookmarkHelper.WriteText(outputStream, xObjectName.Value + " Do\n"); 
                    }
                    else if(subtype == "/Form")
                    {
                        RedactForm(graphicsState.Peek(), context as FileType, xObject);

                        BookmarkHelper.WriteText(outputStream, xObjectName.Value + " Do\n");
                    }
                }

                lastOperator = op;

                return;
            }

            // Inline images: after the base handler consumes the image data the source stream sits
            // past it, so that position becomes operatorEndIndex and the whole image, operator
            // through data, is copied byte for byte.
            if(op == PdfContentStreamOperatorType.BeginImage)
            {
                base.HandleOperator(op, doubleOperands, objectOperands);

                operatorEndIndex = managerID.ExtractProcess.Position;

                managerID.ExtractProcess.Position = operatorStartIndex;

                remaining = operatorEndIndex - operatorStartIndex;

                while(remaining > 0)
                {
                    // Read may return fewer bytes than asked, so remaining drops by the count
                    // actually read.
                    int count = (int) Math.Min(remaining, (long) copyBuffer.Length);

                    count = managerID.ExtractProcess.Read(copyBuffer, 0, count);

                    outputStream.Write(copyBuffer, 0, count);

                    remaining -= count;
                }

                lastOperator = op;

                return;
            }

            // All other operators: the base handler runs first; the source stream is then rewound
            // to operatorStartIndex, because parsing has already read past the operator, and the
            // original bytes are copied through unchanged.
            base.HandleOperator(op, doubleOperands, objectOperands);

            managerID.ExtractProcess.Position = operatorStartIndex;

            while(remaining > 0)
            {
                int count = (int) Math.Min(remaining, (long) copyBuffer.Length);

                count = managerID.ExtractProcess.Read(copyBuffer, 0, count);

                outputStream.Write(copyBuffer, 0, count);

                remaining -= count;
            }

            lastOperator = op;
        }

        /// <summary>
        /// Writes one string-showing operator: if RedactText reports covered glyphs, the returned
        /// array is written followed by TJ, turning the operator into a TJ array; otherwise the
        /// original bytes are copied unchanged. startX is 0 because a lone string has no preceding
        /// adjustment.
        /// </summary>
        protected internal override void RemoveTextFile(PdfGraphicsState state, DiskDesigner resources, PdfCosString text, PdfContentStreamOperatorType operatorType, int operandCount)
        {
            PdfCosArray pdfCosArray = RedactText(state, resources, text, 0);
            ConditionInvoker writer;

            if(pdfCosArray != null)
            {
                writer = new ConditionInvoker(0, outputStream, new XmlFile(), false);

                pdfCosArray.DetachPlugin(writer, 0);

                BookmarkHelper.WriteText(outputStream, "TJ\n");
            }
            else
            {
                managerID.ExtractProcess.Position = operatorStartIndex;

                long remaining = operatorEndIndex - operatorStartIndex;

                while(remaining > 0)
                {
                    int count = (int) Math.Min(remaining, (long) copyBuffer.Length);

                    count = managerID.ExtractProcess.Read(copyBuffer, 0, count);

                    outputStream.Write(copyBuffer, 0, count);

                    remaining -= count;
                }
            }
        }

        /// <summary>
        /// Rebuilds a TJ array: each string is replaced by its redacted pieces or kept as is, and
        /// numbers and other items stay in place. The leading newline separates the new operator
        /// from what was written before.
        /// </summary>
        private void WriteRedactedTextArray(PdfGraphicsState state, DiskDesigner resources, PdfCosArray textArray)
        {
             BookmarkHelper.WriteText(outputStream, "\n");

             PdfCosArray newArray = new PdfCosArray();

             // The most recent number in the array becomes startX for the strings after it; e.g.
             // in [(AB) -250 (CD)], (AB) gets startX 0 and (CD) gets -250. It is replaced, not
             // summed.
             double position = 0;

             for (int i = 0; i < textArray.Length; i++)
             {
                  PdfCosString s = textArray[i] as PdfCosString;

                  if (s != null)
                  {
                       PdfCosArray redacted = RedactText(state, resources, s, position);

                       if (redacted != null)
                       {
                            // Redacted pieces are spliced in flat, so the result stays a
                            // single-level TJ array.
                            for (int j = 0; j < redacted.Length; j++)
                            {
                                 newArray.Add(redacted[j]);
                            }
                       }
                       else
                       {
                            newArray.Add(s);
                       }
                  }
                  else
                  {
                       newArray.Add(textArray[i]);

                       PdfCosNumber number = textArray[i] as PdfCosNumber;

                       if (number != null)
                       {
                            position = number.Value;
                       }
                  }
             }

            // The array is written with TJ whether or not anything changed.
            ConditionInvoker writer = new ConditionInvoker(0, outputStream, new XmlFile(), false);

            newArray.DetachPlugin(writer, 0);

            BookmarkHelper.WriteText(outputStream, "TJ\n");
        }

        /// <summary>
        /// Returns null when there is nothing to redact: no current font, a font missing from
        /// ProcessedFonts or FontMetricsCache, or no glyph inside a Text-type area. Otherwise it
        /// returns the kept string pieces, with a negative spacing number for each removed run of
        /// nonzero width.
        /// </summary>
        private PdfCosArray RedactText(PdfGraphicsState state, DiskDesigner resources, PdfCosString text, double startX)
        {
            PdfCosArray pdfCosArray = null;
            byte[] binaryValue = text.BinaryValue;
            FileType fileType = resources as FileType;
            
            if(state.FontDictionary != null)
            {
                if(resources.ProcessedFonts.ContainsKey(state.FontDictionary))
                {
                    // Glyphs are built from the string's raw bytes using the processed font stored
                    // for this font dictionary.
                    List<PdfTextGlyph> list = resources.ProcessedFonts[state.FontDictionary].BatchBuildIcon(binaryValue);

                    // Every glyph's first corner X is set to startX (0 for a lone string, the
                    // latest TJ number inside an array) before ChangeStub is given the fragment.
                    for(int i = 0; i < list.Count; i++)
                    {
                        list[i].GlyphCorners[0].X = startX;
                    }

                    // Product of CTM and text matrix; its Y scale turns the nominal font size into
                    // the size used for spacing, e.g. font size 12 with a Y scale of 2 gives 24.
                    PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);

                    pdfMatrix.Multiply(state.Tm);

                    PdfPoint scaleFactor = pdfMatrix.GetScaleFactor();

                    PdfTextFragment pdfTextFragment = new PdfTextFragment(contentStreamContainer);
                    
                    pdfTextFragment.FontSize = state.FontSize;

                    pdfTextFragment.TransformedFontSize = state.FontSize * scaleFactor.Y;

                    pdfTextFragment.Glyphs = new PdfTextGlyphCollection(list);
                    
                    if(resources.FontMetricsCache.ContainsKey(state.FontDictionary))
                    {
                        PdfFontMetrics fontMetrics = resources.FontMetricsCache[state.FontDictionary];

                        ChangeStub(pdfTextFragment, state, fontMetrics, null);

                        // Space glyphs whose DisconnectOutline is 0 are passed to SortCommand by
                        // index, walking from the end so changes to the collection do not shift
                        // indices still to be visited.
                        for(int j = pdfTextFragment.Glyphs.Count - 1;j >= 0; j--)
                        {
                            if(pdfTextFragment.Glyphs[j].DisconnectOutline == 0)
                            {
                                 if(pdfTextFragment.Glyphs[j].Text == " ")
                                 {
                                      pdfTextFragment.Glyphs.SortCommand(j);
                                 }
                            }
                        }

                        // values holds runs of consecutive covered glyphs as (start, length)
                        // pairs; e.g. hits at glyphs 2, 3, 4 and 7 give [2, 3, 7, 1].
                        List<int> values = new List<int>();

                        bool flag = false;

                        for(int k = 0; k < list.Count; k++)
                        {
                            // A glyph is tested only against areas whose type includes Text: with
                            // the partial flag set DialogStream.DeleteBuilder decides, otherwise
                            // all its corners must lie inside. The first match ends the search, so
                            // a glyph is counted once.
                            for(int l = 0; l < fileType.RedactionAreas.Count; l++)
                            {
                                if((fileType.RedactTypes[l] & PdfContentRedactType.Text) != 0)
                                {
                                    if((fileType.IncludePartialFlags[l] && DialogStream.DeleteBuilder(fileType.RedactionAreas[l], list[k].GlyphCorners)) || (!fileType.IncludePartialFlags[l] && DialogStream.ContainsAllPoints(fileType.RedactionAreas[l], list[k].GlyphCorners)))
                                    {
                                        if(values.Count == 0)
                                        {
                                            values.Add(k);
                                            values.Add(1);
                                        }
                                        else
                                        {
                                            int count = values.Count;

                                            // Extends the last run when this glyph directly
                                            // follows it; otherwise starts a new run.
                                            if(values[count - 2] + values[count - 1] == k)
                                            {
                                                values[count - 1] = values[count - 1] + 1;
                                            }
                                            else
                                            {
                                                values.Add(k);
                                                values.Add(1);
                                            }
                                        }

                                        flag = true;

                                        break;
                                    }
                                }
                            }
                        }

                        if(flag)
                        {
                            pdfCosArray = new PdfCosArray();

                            PdfCosString pst = null;

                            List<byte> list2 = new List<byte>();

                            double width = 0;

                            // nextIndex is the first glyph after the previous removed run; glyphs
                            // from there up to the next run are kept.
                            int nextIndex = 0;

                            for(int m = 0; m < values.Count; m += 2)
                            {
                                int start = values[m];

                                int length = values[m + 1];

                                list2.Clear();

                                for(int n = nextIndex; n < start; n++)
                                {
                                    // Each kept glyph's code is written back as SortGroup bytes,
                                    // most significant first; e.g. SortGroup 2 and code 0x0123
                                    // give 0x01 then 0x23.
                                    int shift = (list[n].SortGroup - 1) * 8;

                                    for(int byteIndex = 0; byteIndex < list[n].SortGroup; byteIndex++)
                                    {
                                        list2.Add((byte) ((list[n].DisconnectOutline >> shift) & 0xFF));

                                        shift -= 8;
                                    }
                                }

                                // A run starting right at nextIndex leaves no gap, so no string is
                                // added.
                                if(list2.Count > 0)
                                {
                                    pst = new PdfCosString();

                                    pst.BinaryValue = list2.ToArray();

                                    pdfCosArray.Add(pst);
                                }

                                width = 0;

                                // The removed run's widths are summed and turned into a TJ number,
                                // which counts in thousandths of the font size; a negative value
                                // moves the following text forward, so kept text after the gap
                                // stays in place. E.g. width 12 at transformed size 24 gives -500.
                                // A zero total adds no number.
                                for (int g = start; g < start + length; g++)
                                {
                                     width += list[g].Width;
                                }

                                if(width > 0)
                                {
                                     PdfCosNumber baseObject = new PdfCosNumber((-width * 1000.0) / pdfTextFragment.TransformedFontSize);

                                     pdfCosArray.Add(baseObject);
                                }

                                nextIndex = start + length;
                            }

                            width = 0;

                            list2.Clear();

                            // Glyphs after the last removed run become a final string, if there
                            // are any.
                            for(int n = nextIndex; n < list.Count; n++)
                            {
                                int shift = (list[n].SortGroup - 1) * 8;

                                for(int byteIndex = 0; byteIndex < list[n].SortGroup; byteIndex++)
                                {
                                    list2.Add((byte) ((list[n].DisconnectOutline >> shift) & 0xFF));

                                    shift -= 8;
                                }
                            }

                            if(list2.Count > 0)
                            {
                                pst = new PdfCosString();

                                pst.BinaryValue = list2.ToArray();

                                pdfCosArray.Add(pst);
                            }
                        }
                    }
                }
            }

            return pdfCosArray;
        }

        /// <summary>
        /// Redacts an image XObject in place. The image fills the unit square of its own space, so
        /// mapping the square's corners through the CTM gives its page outline. Each overlapping
        /// Image-type area yields a polygon that is mapped back, converted to pixels and filled.
        /// The image is decoded at most once and re-encoded only if some area hit it.
        /// </summary>
        private void RedactImage(PdfGraphicsState state, FileType redactor, PdfCosStream imageStream)
        {
            PdfPoint[] corners = new PdfPoint[4];

            corners[0] = new PdfPoint(0, 0);
            corners[1] = new PdfPoint(1, 0);
            corners[2] = new PdfPoint(1, 1);
            corners[3] = new PdfPoint(0, 1);

            state.CTM.TransformPoints(corners);

            PdfVisualImage pdfImage = null;

            for (int i = 0; i < redactor.RedactionAreas.Count; i++)
            {
                if ((redactor.RedactTypes[i] & PdfContentRedactType.Image) != 0)
                {
                    PdfPoint[] polygon;

                    // DeleteBuilder returns the overlap polygon; null or empty means this area
                    // misses the image.
                    if ((polygon = redactor.RedactionAreas[i].DeleteBuilder(corners)) != null && polygon.Length != 0)
                    {
                        state.CTM.InverseTransformPoints(polygon);

                        if (pdfImage == null)
                        {
                            // Decoded on the first hit, so every later area edits the same pixel
                            // data.
                            pdfImage = PdfImageDecoder.AllocatePath(imageStream);
                        }

                        // The bounds start inverted (minimum at the far edge, maximum at 0) so the
                        // first point sets them.
                        int minY = pdfImage.Height - 1;
                        int maxY = 0;
                        int minX = pdfImage.Width - 1;
                        int maxX = 0;

                        for (int j = 0; j < polygon.Length; j++)
                        {
                            // Unit coordinates become rounded, clamped pixel indexes, and Y is
                            // flipped because image rows run top down. E.g. with width and height
                            // 101, the point (0.25, 0.25) maps to column 25 and row 75.
                            polygon[j].X = (int) (polygon[j].X * (pdfImage.Width - 1) + 0.5);
                            polygon[j].X = (polygon[j].X < 0.0) ? 0.0 : ((polygon[j].X > pdfImage.Width - 1) ? ((double) (pdfImage.Width - 1)) : polygon[j].X);
                            polygon[j].Y = (int) ((1.0 - polygon[j].Y) * (pdfImage.Height - 1) + 0.5);
                            polygon[j].Y = (polygon[j].Y < 0.0) ? 0.0 : ((polygon[j].Y > pdfImage.Height - 1) ? ((double) (pdfImage.Height - 1)) : polygon[j].Y);

                            if (polygon[j].X < minX)
                            {
                                minX = (int) polygon[j].X;
                            }
                            if (polygon[j].X > maxX)
                            {
                                maxX = (int) polygon[j].X;
                            }
                            if (polygon[j].Y < minY)
                            {
                                minY = (int) polygon[j].Y;
                            }
                            if (polygon[j].Y > maxY)
                            {
                                maxY = (int) polygon[j].Y;
                            }
                        }

                        // A four-point polygon whose diagonals span equal X and Y extents, as an
                        // axis-aligned rectangle's do, is treated as its bounding box:
                        // ConnectProcess when the box covers every pixel, otherwise OrderTemplate
                        // with the box corners.
                        if (polygon.Length == 4)
                        {
                            if (Math.Abs(polygon[0].X - polygon[2].X) == Math.Abs(polygon[1].X - polygon[3].X) && Math.Abs(polygon[0].Y - polygon[2].Y) == Math.Abs(polygon[1].Y - polygon[3].Y))
                            {
                                if (minX == 0 && maxX == pdfImage.Width - 1 && minY == 0 && maxY == pdfImage.Height - 1)
                                {
                                    pdfImage.ConnectProcess();
                                }
                                else
                                {
                                    pdfImage.OrderTemplate(minX, minY, maxX, maxY);
                                }

                                continue;
                            }
                        }

                        // Other polygons are scan-filled: spans has one slot per pixel row from
                        // minY to maxY and is filled edge by edge, including the closing edge from
                        // the last point back to the first.
                        int[][] spans = new int[(maxY - minY) + 1][];

                        for (int k = 0; k < polygon.Length - 1; k++)
                        {
                            AddEdgeSpans((int) polygon[k].X, (int) polygon[k].Y, (int) polygon[k + 1].X, (int) polygon[k + 1].Y, spans, minY);
                        }

                        AddEdgeSpans((int) polygon[polygon.Length - 1].X, (int) polygon[polygon.Length - 1].Y, (int) polygon[0].X, (int) polygon[0].Y, spans, minY);

                        // Each row some edge reached is passed to ShowAddin with its two recorded
                        // X values; rows with no entry are skipped.
                        for (int l = 0; l < spans.Length; l++)
                        {
                            if (spans[l] != null)
                            {
                                pdfImage.ShowAddin(spans[l][0], spans[l][1], l + minY);
                            }
                        }
                    }
                }
            }

            // One-bit images and masks that had a CCITT filter (CCF is its short name) are
            // re-encoded as CCITT; everything else is stored as Flate with DecodeParms removed,
            // since the old parameters described the previous encoding.
            if(pdfImage != null)
            {
                if(pdfImage.IsImageMask || pdfImage.BitsPerComponent * pdfImage.ColorSpace.ColorComponentCount == 1)
                {
                    string text = imageStream.DeployRegistry("/Filter", "");

                    if(text.IndexOf("CCITT") != -1 || text.IndexOf("CCF") != -1)
                    {
                        CcittEncoder ccittEncoder = new CcittEncoder(pdfImage.Width, pdfImage.Height, pdfImage.ImageStream, true);

                        imageStream.InternalStream = ccittEncoder.Encode();

                        imageStream[PdfNames.Filter] = PdfNames.CCITTFaxDecode;

                        // Other keys already in DecodeParms are kept; only BlackIs1 and Predictor
                        // are changed.
                        PdfCosDictionary pdfCosDictionary = imageStream[PdfNames.DecodeParms] as PdfCosDictionary;

                        if(pdfCosDictionary == null)
                        {
                            pdfCosDictionary = new PdfCosDictionary();

                            imageStream[PdfNames.DecodeParms] = pdfCosDictionary;
                        }

                        pdfCosDictionary[PdfNames.BlackIs1] = PdfCosBoolean.True;

                        pdfCosDictionary[PdfNames.Predictor] = null;

                        return;
                    }

                    if(pdfImage.IsImageMask)
                    {
                        byte[] maskBytes = (pdfImage.ImageStream as PdfImageStream).Strips[0];

                        for(int l = 0; l < maskBytes.Length; l++)
                        {
                            maskBytes[l] = (byte) ~maskBytes[l];
                        }
                    }

                    imageStream.InternalStream = Filter.DisconnectDomain(pdfImage.ImageStream);
                    
                    imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                    
                    imageStream[PdfNames.DecodeParms] = null;

                    return;
                }

                imageStream.InternalStream = Filter.DisconnectDomain(pdfImage.ImageStream);
                
                imageStream[PdfNames.Filter] = PdfNames.FlateDecode;
                imageStream[PdfNames.DecodeParms] = null;
            }
        }

        /// <summary>
        /// Rasterizes one polygon edge into per-row X values. Endpoints are ordered so y1 &lt;= y2;
        /// rows y1 to y2 - 1 each get one X, leaving the end row to the adjoining edge, and a
        /// horizontal edge records only x1 on its row. A row's first X goes to slot 0 with slot 1
        /// set to -1, and any later X overwrites slot 1.
        /// </summary>
        private void AddEdgeSpans(int x1, int y1, int x2, int y2, int[][] spans, int minY)
        {
            if (y1 > y2)
            {
                int swap = y1;
                y1 = y2;
                y2 = swap;

                swap = x1;
                x1 = x2;
                x2 = swap;
            }

            // stepX is +1 for rightward edges and -1 otherwise; when dx is 0 it is not used.
            int dx;
            int stepX = ((dx = x2 - x1) > 0) ? 1 : (-1);

            int dy;

            if((dy = y2 - y1) <= 0)
            {
                if(spans[y2 - minY] == null)
                {
                    spans[y2 - minY] = new int[2];

                    spans[y2 - minY][0] = x1;
                    spans[y2 - minY][1] = -1;
                }
                else
                {
                    spans[y2 - minY][1] = x1;
                }
            }
            else
            {
                int absDx;

                if((absDx = Math.Abs(dx)) == 0)
                {
                    // Vertical edge: the same X on every row. The index y1 - minY + dy - row walks
                    // rows y1 to y2 - 1 as row counts down from dy to 1.
                    for(int row = dy; row > 0; row--)
                    {
                        if(spans[y1 - minY + dy - row] == null)
                        {
                            spans[y1 - minY + dy - row] = new int[2];

                            spans[y1 - minY + dy - row][0] = x1;
                            spans[y1 - minY + dy - row][1] = -1;
                        }
                        else
                        {
                            spans[y1 - minY + dy - row][1] = x1;
                        }
                    }
                }
                else
                {
                    // Edge at 45 degrees: X moves one pixel per row.
                    if(absDx == dy)
                    {
                        for(int row = dy; row > 0; row--)
                        {
                            if(spans[y1 - minY + dy - row] == null)
                            {
                                spans[y1 - minY + dy - row] = new int[2];

                                spans[y1 - minY + dy - row][0] = x1;
                                spans[y1 - minY + dy - row][1] = -1;
                            }
                            else
                            {
                                spans[y1 - minY + dy - row][1] = x1;
                            }

                            x1 += stepX;
                        }
                    }
                    else
                    {
                        int error;

                        // Steep edge: X moves at most one pixel per row, driven by an error term
                        // that starts at 0 for rightward edges and at -dy + 1 for leftward ones.
                        if(dy > absDx)
                        {
                            if(dx >= 0)
                            {
                                error = 0;
                            }
                            else
                            {
                                error = -dy + 1;
                            }

                            for(int row = dy; row > 0; row--)
                            {
                                if(spans[y1 - minY + dy - row] == null)
                                {
                                    spans[y1 - minY + dy - row] = new int[2];

                                    spans[y1 - minY + dy - row][0] = x1;
                                    spans[y1 - minY + dy - row][1] = -1;
                                }
                                else
                                {
                                    spans[y1 - minY + dy - row][1] = x1;
                                }

                                if((error += absDx) > 0)
                                {
                                    x1 += stepX;

                                    error -= dy;
                                }
                            }
                        }
                        else
                        {
                            // Shallow edge: X moves absDx / dy whole pixels per row, plus one more
                            // whenever the remainder builds up. E.g. from (0,0) to (7,2): step 3,
                            // remainder 1; row 0 records 0, X becomes 3, the error reaches 1 and
                            // adds one, so row 1 records 4.
                            int stepPerRow = (absDx / dy) * stepX;
                            int remainder = absDx % dy;

                            if(dx >= 0)
                            {
                                error = 0;
                            }
                            else
                            {
                                error = -dy + 1;
                            }

                            for(int row = dy; row > 0; row--)
                            {
                                if(spans[y1 - minY + dy - row] == null)
                                {
                                    spans[y1 - minY + dy - row] = new int[2];

                                    spans[y1 - minY + dy - row][0] = x1;
                                    spans[y1 - minY + dy - row][1] = -1;
                                }
                                else
                                {
                                    spans[y1 - minY + dy - row][1] = x1;
                                }

                                x1 += stepPerRow;

                                if((error += remainder) > 0)
                                {
                                    x1 += stepX;

                                    error -= dy;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redacts a form XObject by running a nested serializer over its decoded content and
        /// storing the result as the form's new stream. If the form has a /Matrix, a new state
        /// built from the current one gets its CTM multiplied by it, so the content is measured
        /// where it is drawn. Forms nested inside are reached the same way through the nested
        /// serializer's Do handling.
        /// </summary>
        private void RedactForm(PdfGraphicsState state, FileType redactor, PdfCosStream formStream)
        {
            PdfCosArray pdfCosArray = formStream[PdfNames.Matrix] as PdfCosArray;

            if(pdfCosArray != null)
            {
                PdfMatrix pdfMatrix = new PdfMatrix(pdfCosArray.UnregisterDirectory());

                state = new PdfGraphicsState(state);

                state.CTM.Multiply(pdfMatrix);
            }

            ActivatorSerializer activatorSerializer = new ActivatorSerializer(new PdfFormXObject(formStream), state);
            // The nested context is built from the form's dictionary and receives all three lists
            // together, so their indices still line up.
            FileType fileType = new FileType(formStream);

            fileType.RedactionAreas.AddRange(redactor.RedactionAreas);
            fileType.RedactTypes.AddRange(redactor.RedactTypes);
            fileType.IncludePartialFlags.AddRange(redactor.IncludePartialFlags);

            activatorSerializer.Context = fileType;
            activatorSerializer.OutputStream = new PdfBlockStream();
            // After the form's decoded content is parsed, the output is rewound so it is read from
            // its first byte.
            activatorSerializer.ParseContent(formStream.DecodedStream, true, true);
            activatorSerializer.OutputStream.Position = 0L;

            // The new content is stored as FlateDecode with no DecodeParms, replacing the form's
            // former filters.
            formStream[PdfNames.Filter] = PdfNames.FlateDecode;
            formStream[PdfNames.DecodeParms] = null;

            formStream.InternalStream = Filter.DisconnectDomain(activatorSerializer.OutputStream);
        }
     }
}
