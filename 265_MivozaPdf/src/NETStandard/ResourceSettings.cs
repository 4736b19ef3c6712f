/*
 * Walks a PDF content stream operator by operator, keeping a graphics-state stack, and copies to a
 * block stream only the operators inside the optional-content marked section whose /Name equals
 * PublishNetwork. For each operator, HandleOperator updates the top state, resolves named
 * resources in the current context and records them in per-category dictionaries that the
 * constructor registers in the resources dictionary exposed as Delete. At the matching BDC, a
 * prelude written through WriteGraphicsState re-creates the enclosing q levels, the current state
 * and any open text object, so the copied operators render as they did in place. The closing EMC
 * writes the matching ET and Q operators. generatorID counts marked-content depth while copying,
 * and operators are echoed only while it is above zero.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.NetStandard
{
	partial class ResourceSettings: PdfContentParser
    {
        #region Constructors

        /// <summary>
        /// Starts with an empty output stream, depth zero and no open text object. childCaption
        /// wraps captionInstance and is the writer later passed to Save and GenerateToolbox, so
        /// serialized COS objects land in the same output as the operator text.
        /// </summary>
        internal ResourceSettings(PdfGraphicsState captionHandle) : base(captionHandle) 
		{
            captionInstance = new PdfBlockStream();
            childCaption = new StubTable(0, captionInstance, new XmlFile(), false);
            generatorID = 0;
            nextUserData = false;

            nodeMap = new PdfCosDictionary();
            pathAvailable = new PdfCosDictionary();
            childCancel = new PdfCosDictionary();
            uriToken = new PdfCosDictionary();
            messageLength = new PdfCosDictionary();
            queryPosition = new PdfCosDictionary();
            syncObjectToken = new PdfCosDictionary();

            // The resources dictionary returned by Delete gets one category dictionary per
            // resource key. HandleOperator fills these category dictionaries through their own
            // fields as operators reference named resources.
            addressList = new PdfCosDictionary();
            addressList[PdfNames.XObject] = nodeMap;
            addressList[PdfNames.Font] = pathAvailable;
            addressList[PdfNames.ColorSpace] = childCancel;
            addressList[PdfNames.ExtGState] = uriToken;
            addressList[PdfNames.Shading] = messageLength;
            addressList[PdfNames.Pattern] = queryPosition;
            addressList[PdfNames.Properties] = syncObjectToken;
        }

        /// <summary>
        ///     initializes the parser with a new graphics state
        /// </summary>
        internal ResourceSettings() : this(new PdfGraphicsState())
        {

        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     name of the pdf optional content to extract
        /// </summary>
        internal string PublishNetwork
        {
            // HandleOperator compares the stored value by exact string equality with the /Name of
            // an /OC properties dictionary, so it has to be set before parsing starts.
            set { previousLock = value; }
            get { return previousLock; }
        }

        /// <summary>
        ///     pdf block stream with the generated content
        /// </summary>
        internal PdfBlockStream UpdateDomain
        {
            get { return captionInstance; }
            set { captionInstance = value; }
        }

        internal PdfCosDictionary Delete
        {
            // Replacing the dictionary here does not redirect HandleOperator, which keeps writing
            // into the category dictionaries held in fields.
            set { addressList = value; }
            get { return addressList; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///	Is called by content parser each time operator is about to be executed.
        /// </summary>	
        /// <param name="op">Content stream operator type that is about to be executed.</param>
        /// <param name="doubleOperands">Operands of type double that immediately preceded this operator.</param>
        /// <param name="objectOperands">Operands of other types that immediately preceded this operator.</param>	
        public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // gs is the state on top of the stack before this operator runs. Each handler below
            // changes it in place, and for q it is the source the pushed copy is made from.
            PdfGraphicsState gs = graphicsState.Peek();
            if (op == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // Pushing a copy means later changes affect only the new top, and the matching Q
                // returns to gs as it was.
                graphicsState.Push(new PdfGraphicsState(gs));
            }
            else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // Q just discards the top state; the popped value is not used.
                PdfGraphicsState gsTemp = graphicsState.Pop();
            }
            else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                HandleConcatenateMatrix(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineWidth)
            {
                HandleSetLineWidth(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineCap)
            {
                HandleSetLineCap(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetLineJoin)
            {
                HandleSetLineJoin(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.DisplayXObject)
            {
                // XObjects are recorded only while copying, because a Do outside the layer never
                // reaches the output.
                if (generatorID > 0)
                {
                    PdfCosName xObjectName = objectOperands[0] as PdfCosName;
                    PdfCosStream xObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.XObject, xObjectName) as PdfCosStream;
                    if (xObject != null)
                    {
                        nodeMap[xObjectName] = xObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginText)
            {
                // The open-text flag lets the prelude reopen the text object at the layer start
                // and lets the depth-1 EMC close it again.
                nextUserData = true;
                // BT starts the text matrix from the identity matrix.
                gs.Tm = new PdfMatrix();
            }
            else if (op == PdfContentStreamOperatorType.EndText)
            {
                nextUserData = false;
            }
            else if (op == PdfContentStreamOperatorType.SetTextRendering)
            {
                HandleSetTextRendering(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextMatrix)
            {
                HandleSetTextMatrix(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
            {
                HandleMoveStartNextTextLine(gs);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPosition)
            {
                HandleMoveTextPosition(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                HandleMoveTextPositionSetLeading(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // Font resources are recorded whatever the depth, unlike XObjects and shadings.
                // doubleOperands[0] holds the count of numeric operands, so in "/F1 12 Tf" the
                // size 12 is at index 1.
                PdfCosName fontName = objectOperands[0] as PdfCosName;
                PdfCosDictionary fontDictionary = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.Font, fontName) as PdfCosDictionary;
                if (fontDictionary != null)
                {
                    pathAvailable[fontName] = fontDictionary;
                }

                gs.FontSize = doubleOperands[1];
                // The font name, such as "/F1", is kept so the prelude and WriteGraphicsState can
                // re-emit Tf.
                gs.FontDictionaryID = fontName.Value;
            }
            else if (op == PdfContentStreamOperatorType.SetGraphicsState)
            {
                PdfCosName name = objectOperands[0] as PdfCosName;
                // The ExtGState dictionary is only recorded as a resource; its entries are not
                // applied to gs here.
                PdfCosDictionary extGraphicsState = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.ExtGState, name) as PdfCosDictionary;
                if (extGraphicsState != null)
                {
                    uriToken[name] = extGraphicsState;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // The base handler runs first; the name string is then stored so
                // WriteGraphicsState can emit it with CS.
                HandleSetStrokeColorSpace(gs, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName colorName = objectOperands[0] as PdfCosName;
                gs.StrokeColorSpaceID = colorName.Value;
                // The three device color spaces need no resource entry. Any other name, such as
                // "/CS0", is looked up in the ColorSpace resources and stored only when it
                // resolves.
                if (colorName.Value != "/DeviceRGB" && colorName.Value != "/DeviceCMYK" && colorName.Value != "/DeviceGray")
                {
                    PdfCosObject colorObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.ColorSpace, colorName);
                    if (colorObject != null)
                    {
                        childCancel[colorName] = colorObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                // Same as the stroke case, but the name is stored as the fill color space for cs.
                HandleSetFillColorSpace(gs, context as PdfCosDictionary, objectOperands[0] as PdfCosName);

                PdfCosName colorName = objectOperands[0] as PdfCosName;
                gs.FillColorSpaceID = colorName.Value;
                if (colorName.Value != "/DeviceRGB" && colorName.Value != "/DeviceCMYK" && colorName.Value != "/DeviceGray")
                {
                    PdfCosObject colorObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.ColorSpace, colorName);
                    if (colorObject != null)
                    {
                        childCancel[colorName] = colorObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetShading)
            {
                // Shadings painted by sh are recorded only while copying.
                if (generatorID > 0)
                {
                    PdfCosName shadingName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary shadingObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.Shading, shadingName) as PdfCosDictionary;
                    if (shadingObject != null)
                    {
                        messageLength[shadingName] = shadingObject;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginImage)
            {
                // The inline image is consumed here byte by byte from pathToken.Stream. The
                // returned dictionary is treated as the image parameters and, while copying, is
                // written between BI and ID.
                PdfCosDictionary imageDictionary = pathToken.DeployDatabase(workBuffer, 0, 0);

                if (generatorID > 0)
                {
                    FunctionScope.WriteText(captionInstance, "\nBI\n");
                    imageDictionary.GenerateToolbox(childCaption, 0);
                    FunctionScope.WriteText(captionInstance, "\nID");
                }

                // One byte separates ID from the data. It is read and copied, and a CR followed by
                // LF consumes the LF too, so the data starts at the right byte.
                int value = pathToken.Stream.ReadByte();
                if (generatorID > 0)
                {
                    captionInstance.WriteByte((byte)value);
                }

                if (value == '\r')
                {
                    if (pathToken.Stream.Peek() == '\n')
                    {
                        value = pathToken.Stream.ReadByte();
                        if (generatorID > 0)
                        {
                            captionInstance.WriteByte((byte)value);
                        }
                    }
                }

                // A length of 0 means the size could not be derived, and the end is then found
                // only by scanning for EI.
                long imageDataLength = 0;
                int w = imageDictionary.AddQueue(PdfNames.W, 0);
                int h = imageDictionary.AddQueue(PdfNames.H, 0);
                int bpc = imageDictionary.AddQueue("/BPC", 0);
                // /CS is read with "/Mask" passed as the second argument. The 1-bit branch below
                // accepts "/Mask" as well as "/Gray".
                string colorSpaceName = imageDictionary.EnableReference("/CS", "/Mask");

                // Only 8-bit RGB, CMYK or Gray and 1-bit Gray or mask images get a length, using
                // the short names of inline image dictionaries. For W 10, H 4, BPC 8 and /RGB the
                // length is 10*4*3 = 120 bytes; the long casts keep large sizes from overflowing
                // int.
                if (w > 0 && h > 0 && bpc != 0)
                {
                    if (bpc == 8)
                    {
                        switch (colorSpaceName)
                        {
                            case "/RGB":
                                imageDataLength = (long)w * h * 3;
                                break;
                            case "/CMYK":
                                imageDataLength = (long)w * h * 4;
                                break;
                            case "/Gray":
                                imageDataLength = (long)w * h;
                                break;
                        }
                    }
                    // support for image mask
                    if (bpc == 1)
                    {
                        if (colorSpaceName == "/Gray" || colorSpaceName == "/Mask")
                        {
                            // 1-bit rows are padded to whole bytes, so W 10 gives (10+7)/8 = 2
                            // bytes per row, and H 4 gives 8 bytes.
                            imageDataLength = (((long)w + 7) / 8) * h;
                        }
                    }
                }

                byte[] imageData;
                if (imageDataLength > 0)
                {
                    // copy the image data in chunks, stopping at the end of the stream
                    imageData = new byte[(int)Math.Min(imageDataLength, 4096L)];
                    long remaining = imageDataLength;
                    while (remaining > 0)
                    {
                        int count = (int)Math.Min(remaining, (long)imageData.Length);
                        int read = 0;
                        while (read < count)
                        {
                            int dataByte = pathToken.Stream.ReadByte();
                            // End of stream cuts the chunk short. The outer loop then stops too,
                            // because read is below count.
                            if (dataByte == -1)
                            {
                                break;
                            }
                            imageData[read++] = (byte)dataByte;
                        }

                        if (generatorID > 0 && read > 0)
                        {
                            captionInstance.Write(imageData, 0, read);
                        }

                        remaining -= read;
                        if (read < count)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // When the length is unknown, only one byte is read here; the EI scan below
                    // finds the end of the data.
                    value = pathToken.Stream.ReadByte();
                    if (generatorID > 0)
                    {
                        captionInstance.WriteByte((byte)value);
                    }
                }

                // previousValue keeps the byte before the current one, so the scan can check what
                // comes before 'E'.
                int previousValue = 0;

                // The scan stops at end of stream or at EI, where 'E' is followed by 'I', the next
                // byte is whitespace and the byte before 'E' is whitespace, '>' or '~'. On the
                // known-length path it starts just after the data and passes over the bytes before
                // EI.
                while (value != -1)
                {
                    if (value == 'E')
                    {
                        value = pathToken.Stream.ReadByte();
                        if (generatorID > 0)
                        {
                            captionInstance.WriteByte((byte)value);
                        }

                        if (value == 'I')
                        {
                            if (FormInvoker.IsWhiteSpace(pathToken.Stream.Peek()))
                            {
                                if (FormInvoker.IsWhiteSpace(previousValue) || previousValue == '>' || previousValue == '~')
                                {
                                    if (generatorID > 0)
                                    {
                                        // 'E' and 'I' were already echoed as they were read, so
                                        // only a newline is added. The whitespace seen by Peek
                                        // stays unread.
                                        captionInstance.WriteByte((byte)'\n');
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    previousValue = value;
                    value = pathToken.Stream.ReadByte();
                    if (generatorID > 0)
                    {
                        captionInstance.WriteByte((byte)value);
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColor)
            {
                HandleSetStrokeColor(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // The numeric components go to the base handler. A trailing name operand is a
                // pattern: it is recorded in the Pattern resources at any depth and kept so
                // WriteGraphicsState can emit SCN.
                HandleSetStrokeColor(gs, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary patternObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.Pattern, patternName) as PdfCosDictionary;
                    if (patternObject != null)
                    {
                        queryPosition[patternName] = patternObject;
                    }

                    gs.StrokePatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetFillColor)
            {
                HandleSetFillColor(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetFillColorN)
            {
                // Same as the stroke case, but for the fill pattern and scn.
                HandleSetFillColor(gs, doubleOperands);
                if (objectOperands.Count > 0)
                {
                    PdfCosName patternName = objectOperands[0] as PdfCosName;
                    PdfCosDictionary patternObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.Pattern, patternName) as PdfCosDictionary;
                    if (patternObject != null)
                    {
                        queryPosition[patternName] = patternObject;
                    }

                    gs.FillPatternColorID = patternName.Value;
                }
            }
            else if (op == PdfContentStreamOperatorType.SetRgbStroke)
            {
                HandleSetRgbStroke(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetRgbFill)
            {
                HandleSetRgbFill(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykStroke)
            {
                HandleSetCmykStroke(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetCmykFill)
            {
                HandleSetCmykFill(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayStroke)
            {
                HandleSetGrayStroke(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.SetGrayFill)
            {
                HandleSetGrayFill(gs, doubleOperands);
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                // The flag starts true when already copying, so a nested BDC inside the layer
                // deepens the count.
                bool generateMarkedContent = (generatorID > 0);

                PdfCosDictionary markedContentProperties = null;
                PdfCosName propertiesName = objectOperands[0] as PdfCosName;
                // The second operand is a name only when the properties come from the Properties
                // resources. With an inline dictionary it is not a name, no lookup is made, and
                // the layer cannot match.
                PdfCosName instanceName = objectOperands[1] as PdfCosName;

                if (instanceName != null)
                {
                    markedContentProperties = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.Properties, instanceName) as PdfCosDictionary;
                }

                // A match needs /OC tagged content whose Properties entry resolves and whose /Name
                // equals previousLock; that match starts the copying.
                if (propertiesName.Value == "/OC" && markedContentProperties != null)
                {
                    string markedContentPropertiesName = markedContentProperties.EnableReference("/Name", "");
                    if (markedContentPropertiesName == this.previousLock)
                    {
                        generateMarkedContent = true;

                        // The prelude is written only at the first match. A matching layer nested
                        // inside it just raises the depth.
                        if (generatorID == 0)
                        {
                            FunctionScope.WriteText(captionInstance, "\n");

                            // clear stack
                            int gsStackCnt = graphicsState.Count;
                            // Popping into position 0 rebuilds the stack bottom-first, so with
                            // states A at the bottom, then B, then C on top, the list is A, B, C.
                            List<PdfGraphicsState> gsStackTemp = new List<PdfGraphicsState>();
                            while (graphicsState.Count > 0)
                            {
                                gsStackTemp.Insert(0, graphicsState.Pop());
                            }
                            // Every level except the top is written and followed by q. With three
                            // states, A and B each get a q, which gives the two levels that the
                            // closing EMC balances with two Q.
                            for (int iGs = 0; iGs < gsStackCnt - 1; iGs++)
                            {
                                // restore state
                                WriteGraphicsState(captionInstance, gsStackTemp[iGs]);
                                FunctionScope.WriteText(captionInstance, "q\n");
                            }
                            // Pushing back in list order leaves the stack exactly as it was.
                            for (int iGs = 0; iGs < gsStackTemp.Count; iGs++)
                            {
                                graphicsState.Push(gsStackTemp[iGs]);
                            }

                            // The top state is written last, with no q, because the operators
                            // copied after it change it directly.
                            WriteGraphicsState(captionInstance, gs);

                            // WriteGraphicsState closes its own BT with ET. If the BDC sits inside
                            // a text object, a new BT with font, rendering mode and text matrix is
                            // opened and left open for the copied text operators.
                            if (nextUserData)
                            {
                                // for text the text part is always restored
                                FunctionScope.WriteText(captionInstance, "BT\n");

                                if (!string.IsNullOrEmpty(gs.FontDictionaryID))
                                {
                                    FunctionScope.WriteText(captionInstance, gs.FontDictionaryID + " ");
                                    FunctionScope.WriteNumbers((Stream)captionInstance, new double[] { gs.FontSize });
                                    FunctionScope.WriteText(captionInstance, "Tf\n");
                                }

                                FunctionScope.QuoteVector(captionInstance, new long[] { (long)gs.TextRenderingMode });
                                FunctionScope.WriteText(captionInstance, "Tr\n");

                                FunctionScope.WriteNumbers((Stream)captionInstance, new double[] { gs.Tm.M11, gs.Tm.M12, gs.Tm.M21, gs.Tm.M22, gs.Tm.TX, gs.Tm.TY });
                                FunctionScope.WriteText(captionInstance, "Tm\n");
                            }
                        }
                    }
                }

                if (generateMarkedContent)
                {
                    // Raising the depth here means the BDC itself is echoed by the generic writer
                    // at the end.
                    generatorID++;
                }

                if (generatorID > 0)
                {
                    // Properties dictionaries are recorded only once copying is active, including
                    // the one for the BDC that started it.
                    if (markedContentProperties != null)
                    {
                        syncObjectToken[instanceName] = markedContentProperties;
                    }
                }
            }
            else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                // BMC is counted only while copying, so each EMC inside the layer pairs with its
                // own opener.
                if (generatorID > 0)
                {
                    generatorID++;
                }
            }
            else if (op == PdfContentStreamOperatorType.EndMarkedContent)
            {
                // A depth of 1 means this EMC closes the layer's own marked content. The alravia
                // object is closed, EMC is written, and one Q is written per level above the
                // bottom of the stack. These match the q written in the prelude only if the stack
                // depth is the same as it was then.
                if (generatorID == 1)
                {
                    // for text the text part is always restored
                    if (nextUserData)
                    {
                        FunctionScope.WriteText(captionInstance, "ET\n");
                    }

                    FunctionScope.WriteText(captionInstance, "\nEMC\n");

                    // restore state
                    for (int iGs = 0; iGs < graphicsState.Count - 1; iGs++)
                    {
                        FunctionScope.WriteText(captionInstance, "Q\n");
                    }
                }
                // The decrement comes last. At depth 1 the count drops to 0, so the generic echo
                // below does not write EMC a second time, while deeper EMCs are echoed normally.
                if (generatorID > 0)
                {
                    generatorID--;
                }
            }

            // Echoes the current operator with its operands while copying. BeginImage is excluded
            // because it already wrote BI, its dictionary, ID and the data.
            if (generatorID > 0 && op != PdfContentStreamOperatorType.BeginImage)
            {
                // SCN and scn put components before the pattern name, as in "0.2 0.4 /P1 scn" with
                // doubleOperands {2, 0.2, 0.4}. Other operators write name operands first, then
                // numbers, as in "/F1 12 Tf".
                if (op == PdfContentStreamOperatorType.SetStrokeColorN || op == PdfContentStreamOperatorType.SetFillColorN)
                {
                    if (doubleOperands[0] > 0)
                    {
                        // doubleOperands[0] is the operand count, so the numbers start at index 1.
                        FunctionScope.WriteNumbers((Stream)captionInstance, doubleOperands, 1, (int)(doubleOperands[0]));
                    }

                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(childCaption, 0);
                        captionInstance.WriteByte((byte)' ');
                    }
                }
                else
                {
                    for (int i = 0; i < objectOperands.Count; i++)
                    {
                        objectOperands[i].Save(childCaption, 0);
                        captionInstance.WriteByte((byte)' ');
                    }

                    if (doubleOperands[0] > 0)
                    {
                        FunctionScope.WriteNumbers((Stream)captionInstance, doubleOperands, 1, (int)(doubleOperands[0]));
                    }
                }

                // The keyword comes from the operator type, and each operator ends its own line.
                string name = PdfContentStreamOperator.GetKeyword(op);
                FunctionScope.WriteText(captionInstance, name + "\n");
            }
        }

        #endregion Methods

        #region Privates

        /// <summary>
        ///     writes the operators that restore the given graphics state
        /// </summary>
        /// <param name="stream">stream receiving the operators</param>
        /// <param name="state">graphics state to write</param>
        private void WriteGraphicsState(Stream stream, PdfGraphicsState state)
        {
            // The state is written in order: CTM through cm, line cap, join, width and miter
            // limit, stroke color space and color, fill color space and color, dash pattern, and
            // then the text state.
            ConditionProvider.ConcatMatrix(stream, state.CTM.M11, state.CTM.M12, state.CTM.M21, state.CTM.M22, state.CTM.TX, state.CTM.TY);
            ConditionProvider.SetLineCap(stream, (int)state.LineCap);
            ConditionProvider.SetLineJoin(stream, (int)state.LineJoin);
            ConditionProvider.SetLineWidth(stream, state.LineWidth);
            ConditionProvider.SetMiterLimit(stream, state.MiterLimit);
            ConditionProvider.SetStrokeColorSpace(stream, state.StrokeColorSpaceID);

            // A pattern color space needs SCN with the pattern name. It is chosen when the stored
            // ID is "/Pattern" or when the resolved color space is of pattern type.
            if (state.StrokeColorSpaceID == "/Pattern" || (state.StrokeColorSpace != null && state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                ConditionProvider.SetStrokeColorN(stream, state.StrokeColorSpace, state.StrokePatternColorID, state.StrokeColor, 0, state.StrokeColor.Length);
            }
            else
            {
                ConditionProvider.SetStrokeColor(stream, state.StrokeColorSpace, state.StrokeColor, 0, state.StrokeColor.Length);
            }

            ConditionProvider.SetFillColorSpace(stream, state.FillColorSpaceID);

            // Same choice as the stroke case, using the fill pattern name with scn.
            if (state.FillColorSpaceID == "/Pattern" || (state.FillColorSpace != null && state.FillColorSpace.Type == PdfColorSpaceType.Pattern))
            {
                ConditionProvider.SetFillColorN(stream, state.FillColorSpace, state.FillPatternColorID, state.FillColor, 0, state.FillColor.Length);
            }
            else
            {
                ConditionProvider.SetFillColor(stream, state.FillColorSpace, state.FillColor, 0, state.FillColor.Length);
            }

            ConditionProvider.SetDashPattern(stream, state.DashPattern, state.DashPhase);

            // restore text matrix
            FunctionScope.WriteText(stream, "BT\n");

            // Tf is written only when a font has been set, because Tf requires a font name.
            if (!string.IsNullOrEmpty(state.FontDictionaryID))
            {
                FunctionScope.WriteText(stream, state.FontDictionaryID + " ");
                FunctionScope.WriteNumbers(stream, new double[] { state.FontSize });
                FunctionScope.WriteText(stream, "Tf\n");
            }

            FunctionScope.QuoteVector(stream, new long[] { (long)state.TextRenderingMode });
            FunctionScope.WriteText(stream, "Tr\n");

            FunctionScope.WriteNumbers(stream, new double[] { state.Tm.M11, state.Tm.M12, state.Tm.M21, state.Tm.M22, state.Tm.TX, state.Tm.TY });
            FunctionScope.WriteText(stream, "Tm\n");

            // Closing the text object leaves the output outside BT, so the caller decides whether
            // to reopen one.
            FunctionScope.WriteText(stream, "ET\n");
        }
        #endregion Privates

        #region Fileds

        /// <summary>
        /// Backing field of PublishNetwork; holds the layer name to extract.
        /// </summary>
        private string previousLock;
        /// <summary>
        /// Marked-content depth while copying. 0 means outside the layer; each BDC or BMC inside it
        /// adds one and each EMC removes one.
        /// </summary>
        private int generatorID;
        /// <summary>
        /// True between BT and ET in the parsed stream.
        /// </summary>
        private bool nextUserData;
        /// <summary>
        /// Serializer bound to the captionInstance created in the constructor.
        /// </summary>
        private StubTable childCaption;
        private PdfBlockStream captionInstance;

        /// <summary>
        /// Resources dictionary exposed through Delete.
        /// </summary>
        private PdfCosDictionary addressList;
        /// <summary>
        /// Category dictionaries keyed by resource name: nodeMap holds XObjects, pathAvailable
        /// fonts, childCancel color spaces, uriToken ExtGStates, messageLength shadings,
        /// queryPosition patterns and syncObjectToken marked-content properties.
        /// </summary>
        private PdfCosDictionary nodeMap;
        private PdfCosDictionary pathAvailable;
        private PdfCosDictionary childCancel;
        private PdfCosDictionary uriToken;
        private PdfCosDictionary messageLength;
        private PdfCosDictionary queryPosition;
        private PdfCosDictionary syncObjectToken;
        #endregion Fileds
    }
}
