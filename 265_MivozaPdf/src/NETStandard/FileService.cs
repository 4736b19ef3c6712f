/*
 * Copies the drawing operators of one optional-content layer out of a PDF content stream into a
 * separate byte stream, along with the resources they use. The base parser calls HandleOperator
 * once per operator. Every call keeps the graphics-state stack and the open-text flag current.
 * While the marked-content depth in generatorCount is above zero, the operator is also written
 * back out with its operands. Entering the layer first replays the saved graphics states and any
 * open text object, and leaving it writes the matching ET, EMC and Q. Resources are looked up
 * through the parser's context and collected in category dictionaries held under filterHeader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;

namespace Mivoza.Pdf.NETStandard
{
	internal partial class FileService : Mivoza.Pdf.Content.PdfContentParser
	{
		/// <summary>
		/// Layer name compared with the /Name entry of the property list of each /OC BDC; set
		/// through AddMemory.
		/// </summary>
		private string rootLine;

		/// <summary>
		/// Marked-content depth counted from the BDC that opened the matching layer. Zero means
		/// outside the layer. Operators, inline images, XObjects and shadings are copied only while
		/// it is above zero.
		/// </summary>
		private int generatorCount;

		/// <summary>
		/// True between BT and ET. Entering the layer uses it to reopen the text object, and
		/// leaving it uses it to close the object with ET.
		/// </summary>
		private bool currentTimer;

		/// <summary>
		/// Writer over containerInstance that serializes COS objects, such as inline image
		/// dictionaries and object operands. It has to be rebuilt whenever the stream is replaced.
		/// </summary>
		private ConditionInvoker namesLength;

		private Mivoza.Pdf.Core.PdfBlockStream containerInstance;

		/// <summary>
		/// Resource dictionary for the extracted content; it holds the seven category dictionaries
		/// below under their resource keys.
		/// </summary>
		private Mivoza.Pdf.Core.Cos.PdfCosDictionary filterHeader;

		/// <summary>
		/// This field and the six after it are the XObject, Font, ColorSpace, ExtGState, Shading,
		/// Pattern and Properties dictionaries that HandleOperator fills, keyed by the resource
		/// name used in the content.
		/// </summary>
		private Mivoza.Pdf.Core.Cos.PdfCosDictionary rootCancel;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary parentFont;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary cancelPosition;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary childName;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary messageAvailable;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary activeOptions;

		private Mivoza.Pdf.Core.Cos.PdfCosDictionary childOutput;

		/// <summary>
		/// Starts parsing from a new default graphics state.
		/// </summary>
		internal FileService(PdfContentStreamContainer addressPosition)
			: this(addressPosition, new Mivoza.Pdf.Graphics.PdfGraphicsState())
		{
		}

		internal FileService(PdfContentStreamContainer addressPosition, Mivoza.Pdf.Graphics.PdfGraphicsState activeWrapper)
			: base(addressPosition, activeWrapper)
		{
			containerInstance = new Mivoza.Pdf.Core.PdfBlockStream();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary2 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary3 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary4 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary5 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary6 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary7 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary8 = new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
			// Depth zero and no open text object, so parsing begins outside the layer.
			namesLength = new ConditionInvoker(0, containerInstance, new XmlFile(), false);
			generatorCount = 0;
			currentTimer = false;
			rootCancel = dictionary;
			parentFont = dictionary2;
			cancelPosition = dictionary3;
			childName = dictionary4;
			messageAvailable = dictionary5;
			activeOptions = dictionary6;
			childOutput = dictionary7;
			filterHeader = dictionary8;
			// Each category dictionary is stored under its standard resource key. HandleOperator
			// later adds entries through the fields, not through filterHeader.
			filterHeader[Mivoza.Pdf.Core.PdfNames.XObject] = dictionary;
			filterHeader[Mivoza.Pdf.Core.PdfNames.Font] = dictionary2;
			filterHeader[Mivoza.Pdf.Core.PdfNames.ColorSpace] = dictionary3;
			filterHeader[Mivoza.Pdf.Core.PdfNames.ExtGState] = dictionary4;
			filterHeader[Mivoza.Pdf.Core.PdfNames.Shading] = dictionary5;
			filterHeader[Mivoza.Pdf.Core.PdfNames.Pattern] = dictionary6;
			filterHeader[Mivoza.Pdf.Core.PdfNames.Properties] = dictionary7;
		}

		/// <summary>
		/// Only BDC operators handled after a change see the new name.
		/// </summary>
		internal string AddMemory
		{
			get
			{
				return rootLine;
			}
			set
			{
				rootLine = value;
			}
		}

		internal Mivoza.Pdf.Core.PdfBlockStream CheckMenu
		{
			get
			{
				return containerInstance;
			}
			set
			{
				containerInstance = value;
				// The writer is rebuilt so that serialized objects go to the new stream and not
				// the old one.
				namesLength = new ConditionInvoker(0, containerInstance, new XmlFile(), false);
			}
		}

		internal Mivoza.Pdf.Core.Cos.PdfCosDictionary PublishToolbar
		{
			get
			{
				return filterHeader;
			}
			set
			{
				// Replacing the dictionary leaves the category fields as they are, and
				// HandleOperator keeps adding entries to them.
				filterHeader = value;
			}
		}

		/// <summary>
		/// doubleOperands[0] holds the number of numeric operands, and the values start at index 1.
		/// For example, "/F1 12 Tf" arrives as objectOperands [/F1] and doubleOperands {1, 12}. The
		/// operator first updates state or collects resources, then is written out if inside the
		/// layer.
		/// </summary>
		public override void HandleOperator(Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType op, double[] doubleOperands, List<Mivoza.Pdf.Core.Cos.PdfCosObject> objectOperands)
		{
			Mivoza.Pdf.Graphics.PdfGraphicsState pdfGraphicsState = graphicsState.Peek();
			if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// The pushed state is built from the current one; later operators change it while
				// the state below waits for Q.
				graphicsState.Push(new Mivoza.Pdf.Graphics.PdfGraphicsState(pdfGraphicsState));
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				graphicsState.Pop();
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.DisplayXObject)
			{
				// XObjects are recorded only inside the layer, unlike fonts, color spaces and
				// graphics-state dictionaries.
				if (generatorCount > 0)
				{
					Mivoza.Pdf.Core.Cos.PdfCosName key = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
					// Because of the as cast, anything that is not a stream is not recorded.
					Mivoza.Pdf.Core.Cos.PdfCosStream pdfCosStream = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.XObject, key) as Mivoza.Pdf.Core.Cos.PdfCosStream;
					if (pdfCosStream != null)
					{
						rootCancel[key] = pdfCosStream;
					}
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginText)
			{
				currentTimer = true;
				// The text matrix starts from the current CTM; this is the Tm that a later layer
				// start replays.
				pdfGraphicsState.Tm = new Mivoza.Pdf.Graphics.PdfMatrix(pdfGraphicsState.CTM);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndText)
			{
				currentTimer = false;
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(pdfGraphicsState);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				// The font is recorded even outside the layer, because the font name and size are
				// replayed by WriteGraphicsState when the layer starts.
				Mivoza.Pdf.Core.Cos.PdfCosName pdfCosName = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.Font, pdfCosName) as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
				if (pdfCosDictionary != null)
				{
					parentFont[pdfCosName] = pdfCosDictionary;
				}
				// Index 0 is the operand count, so index 1 is the size.
				pdfGraphicsState.FontSize = doubleOperands[1];
				pdfGraphicsState.FontDictionaryID = pdfCosName.Value;
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetGraphicsState)
			{
				// Graphics-state dictionaries are collected at any depth, but the gs operator
				// itself is written only inside the layer.
				Mivoza.Pdf.Core.Cos.PdfCosName key = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.ExtGState, key) as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
				if (pdfCosDictionary != null)
				{
					childName[key] = pdfCosDictionary;
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				// After the base handler runs, the name is stored so that WriteGraphicsState can
				// write the same cs name again.
				HandleSetStrokeColorSpace(pdfGraphicsState, context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName);
				Mivoza.Pdf.Core.Cos.PdfCosName pdfCosName2 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
				pdfGraphicsState.StrokeColorSpaceID = pdfCosName2.Value;
				// Device color spaces are used by name and have no resource entry, so only other
				// names are looked up and recorded.
				if (pdfCosName2.Value != "/DeviceRGB" && pdfCosName2.Value != "/DeviceCMYK" && pdfCosName2.Value != "/DeviceGray")
				{
					Mivoza.Pdf.Core.Cos.PdfCosObject pdfCosObject = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.ColorSpace, pdfCosName2);
					if (pdfCosObject != null)
					{
						cancelPosition[pdfCosName2] = pdfCosObject;
					}
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(pdfGraphicsState, context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName);
				Mivoza.Pdf.Core.Cos.PdfCosName pdfCosName3 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
				pdfGraphicsState.FillColorSpaceID = pdfCosName3.Value;
				if (pdfCosName3.Value != "/DeviceRGB" && pdfCosName3.Value != "/DeviceCMYK" && pdfCosName3.Value != "/DeviceGray")
				{
					Mivoza.Pdf.Core.Cos.PdfCosObject pdfCosObject2 = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.ColorSpace, pdfCosName3);
					if (pdfCosObject2 != null)
					{
						cancelPosition[pdfCosName3] = pdfCosObject2;
					}
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetShading)
			{
				if (generatorCount > 0)
				{
					Mivoza.Pdf.Core.Cos.PdfCosName key2 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
					Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary2 = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.Shading, key2) as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
					if (pdfCosDictionary2 != null)
					{
						messageAvailable[key2] = pdfCosDictionary2;
					}
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginImage)
			{
				// BI is handled in full at any depth, because the image bytes after ID are read
				// from managerID.ExtractProcess here and must be consumed whether or not they are
				// written.
				Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary3 = managerID.DeployDatabase(workBuffer, 0L, 0);
				if (generatorCount > 0)
				{
					// Inside the layer the image is written directly as BI, its dictionary and ID,
					// because the generic output at the end of this method skips BI.
					BookmarkHelper.WriteText(containerInstance, "\nBI\n");
					pdfCosDictionary3.FormatTextFile(namesLength, 0L);
					BookmarkHelper.WriteText(containerInstance, "\nID");
				}
				// The separator byte after ID is read and copied. A CR followed by LF (13 then 10)
				// is taken as one separator and both bytes are consumed.
				int num = managerID.ExtractProcess.ReadByte();
				if (generatorCount > 0)
				{
					containerInstance.WriteByte((byte)num);
				}
				if (num == 13 && managerID.ExtractProcess.Peek() == 10)
				{
					num = managerID.ExtractProcess.ReadByte();
					if (generatorCount > 0)
					{
						containerInstance.WriteByte((byte)num);
					}
				}
				// Byte length of the image data when W, H, BPC and CS allow it to be computed.
				// Zero means the data is instead found by scanning for EI.
				long num2 = 0L;
				int n = pdfCosDictionary3.PublishAction(Mivoza.Pdf.Core.PdfNames.W, 0);
				int num3 = pdfCosDictionary3.PublishAction(Mivoza.Pdf.Core.PdfNames.H, 0);
				int n2 = pdfCosDictionary3.PublishAction("/BPC", 0);
				// The 1-bit branch below accepts "/Mask" as well as "/Gray", so an image whose CS
				// value reads as "/Mask" is sized as packed bits.
				string text = pdfCosDictionary3.DeployRegistry("/CS", "/Mask");
				if (n > 0 && num3 > 0 && n2 > 0)
				{
					if (n2 == 8)
					{
						switch (text)
						{
						case "/RGB":
							// For example, W 10, H 4, BPC 8 and /RGB give 10*4*3 = 120 bytes.
							// Casting n to long before multiplying keeps large images from
							// overflowing int.
							num2 = (long)n * num3 * 3;
							break;
						case "/CMYK":
							num2 = (long)n * num3 * 4;
							break;
						case "/Gray":
							num2 = (long)n * num3;
							break;
						}
					}
					else if (n2 == 1 && (text == "/Gray" || text == "/Mask"))
					{
						// Each row is padded to whole bytes: W 10 gives (10+7)/8 = 2 bytes per
						// row, so H 4 gives 8 bytes. Any other BPC or color space leaves num2 at
						// zero.
						num2 = ((long)n + 7) / 8 * num3;
					}
				}
				if (num2 > 0)
				{
					// The buffer holds at most 65536 bytes. The copy stops early if the stream
					// ends before num2 bytes are read.
					byte[] array = new byte[(int)Math.Min(num2, 65536L)];
					long remaining = num2;
					while (remaining > 0)
					{
						int read = managerID.ExtractProcess.Read(array, 0, (int)Math.Min(remaining, (long)array.Length));
						if (read <= 0)
						{
							break;
						}
						if (generatorCount > 0)
						{
							containerInstance.Write(array, 0, read);
						}
						remaining -= read;
					}
				}
				else
				{
					// With no known length, one more byte is read so the scan below starts on the
					// first data byte.
					num = managerID.ExtractProcess.ReadByte();
					if (generatorCount > 0)
					{
						containerInstance.WriteByte((byte)num);
					}
				}
				int num4 = 0;
				while (num != -1)
				{
					if (num == 69)
					{
						num = managerID.ExtractProcess.ReadByte();
						if (generatorCount > 0)
						{
							containerInstance.WriteByte((byte)num);
						}
						// The whitespace after EI is only peeked and stays in the stream. Inside
						// the layer a newline is written after EI.
						if (num == 73 && EditorInfo.IsWhiteSpace(managerID.ExtractProcess.Peek()) && (EditorInfo.IsWhiteSpace(num4) || num4 == 62 || num4 == 126))
						{
							if (generatorCount <= 0)
							{
								break;
							}
							containerInstance.WriteByte(10);
							break;
						}
					}
					num4 = num;
					num = managerID.ExtractProcess.ReadByte();
					if (generatorCount > 0)
					{
						containerInstance.WriteByte((byte)num);
					}
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetStrokeColor)
			{
				HandleSetStrokeColor(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetStrokeColorN)
			{
				// SCN first sets the color components as SC does, then records the pattern named
				// by a trailing name operand.
				HandleSetStrokeColor(pdfGraphicsState, doubleOperands);
				if (objectOperands.Count > 0)
				{
					Mivoza.Pdf.Core.Cos.PdfCosName key3 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
					Mivoza.Pdf.Core.Cos.PdfCosDictionary gs = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.Pattern, key3) as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
					if (gs != null)
					{
						activeOptions[key3] = gs;
					}
					// Kept so that WriteGraphicsState can write the pattern name again when it replays
					// this state.
					pdfGraphicsState.StrokePatternColorID = key3.Value;
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetFillColor)
			{
				HandleSetFillColor(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(pdfGraphicsState, doubleOperands);
				if (objectOperands.Count > 0)
				{
					Mivoza.Pdf.Core.Cos.PdfCosName key4 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
					Mivoza.Pdf.Core.Cos.PdfCosDictionary pdfCosDictionary4 = PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.Pattern, key4) as Mivoza.Pdf.Core.Cos.PdfCosDictionary;
					if (pdfCosDictionary4 != null)
					{
						activeOptions[key4] = pdfCosDictionary4;
					}
					pdfGraphicsState.FillPatternColorID = key4.Value;
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(pdfGraphicsState, doubleOperands);
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
			{
				// Inside the layer, any BDC deepens the nesting whatever its tag, so that its EMC
				// is matched.
				bool flag = generatorCount > 0;
				Mivoza.Pdf.Core.Cos.PdfCosDictionary properties = null;
				Mivoza.Pdf.Core.Cos.PdfCosName pdfCosName4 = objectOperands[0] as Mivoza.Pdf.Core.Cos.PdfCosName;
				Mivoza.Pdf.Core.Cos.PdfCosName pdfCosName5 = objectOperands[1] as Mivoza.Pdf.Core.Cos.PdfCosName;
				// If the second operand is not a name, properties stays null and this BDC cannot
				// start the layer.
				if (pdfCosName5 != null)
				{
					properties = (PdfContentStreamContainer.UncheckDockingPane(context as Mivoza.Pdf.Core.Cos.PdfCosDictionary, Mivoza.Pdf.Core.PdfNames.Properties, pdfCosName5) as Mivoza.Pdf.Core.Cos.PdfCosDictionary);
				}
				// Only /OC marked content whose properties have /Name equal to rootLine starts the
				// layer. A match while already inside just increments the depth.
				if (pdfCosName4.Value == "/OC" && properties != null && properties.DeployRegistry("/Name", "") == rootLine)
				{
					flag = true;
					if (generatorCount == 0)
					{
						// On entering the layer, the saved states are replayed so that the
						// extracted content starts in the same graphics state as in the source
						// stream.
						BookmarkHelper.WriteText(containerInstance, "\n");
						int count = graphicsState.Count;
						List<Mivoza.Pdf.Graphics.PdfGraphicsState> pdfGraphicsStateList = new List<Mivoza.Pdf.Graphics.PdfGraphicsState>();
						// Inserting each popped state at index 0 orders the list from the bottom
						// of the stack to the top. The states are pushed back afterwards in that
						// order, which restores the stack.
						while (graphicsState.Count > 0)
						{
							pdfGraphicsStateList.Insert(0, graphicsState.Pop());
						}
						// Each level except the top is written and followed by q. For example, a
						// depth of 3 writes state 0, q, state 1, q, and then the top state below.
						for (int i = 0; i < count - 1; i++)
						{
							WriteGraphicsState(containerInstance, pdfGraphicsStateList[i]);
							BookmarkHelper.WriteText(containerInstance, "q\n");
						}
						for (int j = 0; j < pdfGraphicsStateList.Count; j++)
						{
							graphicsState.Push(pdfGraphicsStateList[j]);
						}
						// pdfGraphicsState is the top of the stack, the same object as the list's
						// last entry, so it is written without a following q.
						WriteGraphicsState(containerInstance, pdfGraphicsState);
						// WriteGraphicsState closes its own BT with ET, so an open text object is
						// reopened here with the current font, rendering mode and text matrix.
						if (currentTimer)
						{
							BookmarkHelper.WriteText(containerInstance, "BT\n");
							if (!string.IsNullOrEmpty(pdfGraphicsState.FontDictionaryID))
							{
								BookmarkHelper.WriteText(containerInstance, pdfGraphicsState.FontDictionaryID + " ");
								BookmarkHelper.WriteNumbers(containerInstance, new double[1]
								{
									pdfGraphicsState.FontSize
								});
								BookmarkHelper.WriteText(containerInstance, "Tf\n");
							}
							BookmarkHelper.WriteIntegers(containerInstance, new long[1]
							{
								(int)pdfGraphicsState.TextRenderingMode
							});
							BookmarkHelper.WriteText(containerInstance, "Tr\n");
							BookmarkHelper.WriteNumbers(containerInstance, new double[6]
							{
								pdfGraphicsState.Tm.M11,
								pdfGraphicsState.Tm.M12,
								pdfGraphicsState.Tm.M21,
								pdfGraphicsState.Tm.M22,
								pdfGraphicsState.Tm.TX,
								pdfGraphicsState.Tm.TY
							});
							BookmarkHelper.WriteText(containerInstance, "Tm\n");
						}
					}
				}
				if (flag)
				{
					generatorCount++;
				}
				// This includes the matched BDC's own property list, so the extracted content can
				// resolve its /OC name.
				if (generatorCount > 0 && properties != null)
				{
					childOutput[pdfCosName5] = properties;
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginMarkedContent)
			{
				// BMC outside the layer is not counted; depth is tracked only inside it.
				if (generatorCount > 0)
				{
					generatorCount++;
				}
			}
			else if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.EndMarkedContent)
			{
				// This is the EMC that closes the layer. It closes the text object reopened at
				// entry and writes one Q per level below the top. That count matches the q
				// operators written at entry only when the stack depth is the same as it was at
				// the BDC.
				if (generatorCount == 1)
				{
					if (currentTimer)
					{
						BookmarkHelper.WriteText(containerInstance, "ET\n");
					}
					BookmarkHelper.WriteText(containerInstance, "\nEMC\n");
					for (int k = 0; k < graphicsState.Count - 1; k++)
					{
						BookmarkHelper.WriteText(containerInstance, "Q\n");
					}
				}
				// For the layer's own EMC this brings the depth to zero, so the return below keeps
				// EMC from being written a second time.
				if (generatorCount > 0)
				{
					generatorCount--;
				}
			}
			// Nothing is written outside the layer, and BI has already written itself.
			if (generatorCount <= 0 || op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.BeginImage)
			{
				return;
			}
			// For SCN and scn the names come after the numbers. For example, "0.2 0.4 /P1 scn"
			// arrives as doubleOperands {2, 0.2, 0.4} and objectOperands [/P1]. Every other
			// operator writes its names first.
			if (op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetStrokeColorN || op == Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType.SetFillColorN)
			{
				if (doubleOperands[0] > 0.0)
				{
					BookmarkHelper.WriteNumbers(containerInstance, doubleOperands, 1, (int)doubleOperands[0]);
				}
				for (int l = 0; l < objectOperands.Count; l++)
				{
					// Each object operand is serialized through namesLength and followed by a
					// space.
					objectOperands[l].DetachPlugin(namesLength, 0L);
					containerInstance.WriteByte(32);
				}
			}
			else
			{
				for (int m = 0; m < objectOperands.Count; m++)
				{
					objectOperands[m].DetachPlugin(namesLength, 0L);
					containerInstance.WriteByte(32);
				}
				if (doubleOperands[0] > 0.0)
				{
					BookmarkHelper.WriteNumbers(containerInstance, doubleOperands, 1, (int)doubleOperands[0]);
				}
			}
			string text2 = Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperator.GetOpCode(op);
			BookmarkHelper.WriteText(containerInstance, text2 + "\n");
		}

		/// <summary>
		/// Writes a whole state as operators: the CTM through cm, the line settings, the color
		/// spaces and colors, the dash pattern, and then a text block with font, rendering mode and
		/// text matrix. cm concatenates, so the written CTM combines with any matrix already in
		/// effect at that point of the output.
		/// </summary>
		private void WriteGraphicsState(Stream stream, Mivoza.Pdf.Graphics.PdfGraphicsState state)
		{
			DialogStream.ConcatMatrix(stream, state.CTM.M11, state.CTM.M12, state.CTM.M21, state.CTM.M22, state.CTM.TX, state.CTM.TY);
			DialogStream.SetLineCap(stream, (int)state.LineCap);
			DialogStream.SetLineJoin(stream, (int)state.LineJoin);
			DialogStream.SetLineWidth(stream, state.LineWidth);
			DialogStream.SetMiterLimit(stream, state.MiterLimit);
			DialogStream.SetStrokeColorSpace(stream, state.StrokeColorSpaceID);
			// A color space that is "/Pattern" either by name or by resolved type is written with
			// SCN and the stored pattern name.
			if (state.StrokeColorSpaceID == "/Pattern" || (state.StrokeColorSpace != null && state.StrokeColorSpace.Type == Mivoza.Pdf.Graphics.PdfColorSpaceType.Pattern))
			{
				DialogStream.SetStrokeColorN(stream, state.StrokeColorSpace, state.StrokePatternColorID, state.StrokeColor, 0, state.StrokeColor.Length);
			}
			else
			{
				DialogStream.SetStrokeColor(stream, state.StrokeColorSpace, state.StrokeColor, 0, state.StrokeColor.Length);
			}
			DialogStream.SetFillColorSpace(stream, state.FillColorSpaceID);
			if (state.FillColorSpaceID == "/Pattern" || (state.FillColorSpace != null && state.FillColorSpace.Type == Mivoza.Pdf.Graphics.PdfColorSpaceType.Pattern))
			{
				DialogStream.SetFillColorN(stream, state.FillColorSpace, state.FillPatternColorID, state.FillColor, 0, state.FillColor.Length);
			}
			else
			{
				DialogStream.SetFillColor(stream, state.FillColorSpace, state.FillColor, 0, state.FillColor.Length);
			}
			DialogStream.SetDashPattern(stream, state.DashPattern, state.DashPhase);
			// Tm is only valid inside a text object, so the text settings are wrapped in BT and
			// ET.
			BookmarkHelper.WriteText(stream, "BT\n");
			if (!string.IsNullOrEmpty(state.FontDictionaryID))
			{
				BookmarkHelper.WriteText(stream, state.FontDictionaryID + " ");
				BookmarkHelper.WriteNumbers(stream, new double[1]
				{
					state.FontSize
				});
				BookmarkHelper.WriteText(stream, "Tf\n");
			}
			BookmarkHelper.WriteIntegers(stream, new long[1]
			{
				(int)state.TextRenderingMode
			});
			BookmarkHelper.WriteText(stream, "Tr\n");
			BookmarkHelper.WriteNumbers(stream, new double[6]
			{
				state.Tm.M11,
				state.Tm.M12,
				state.Tm.M21,
				state.Tm.M22,
				state.Tm.TX,
				state.Tm.TY
			});
			BookmarkHelper.WriteText(stream, "Tm\n");
			BookmarkHelper.WriteText(stream, "ET\n");
		}
	}
}
