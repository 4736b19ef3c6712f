/*
 * Tokenizes a PDF content stream and hands each operator, with the operands gathered before it, to
 * the overridable HandleOperator, then optionally calls HandleEndParsing. Numbers go into a
 * counted double array whose element 0 holds the count, while names, strings, arrays and
 * dictionaries go into an object list, and both are emptied after every operator. The protected
 * Handle* helpers apply single operators to a PdfGraphicsState: color spaces, colors, line and
 * text parameters and text matrices. HandleInlineImage reads image bytes straight from the active
 * lexer, so it works only while ParseContent is running. Subclasses share a stack of graphics
 * states seeded by the constructors.
 */
using PdfImageDecoder = Mivoza.Pdf.Imaging.PdfImageDecoder;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NETStandard;

using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mivoza.Pdf.Content
{
	public partial class PdfContentParser
	{
		#region Fields

		/// <summary>
		/// Container whose resources the content belongs to; the parser only stores it, and
		/// HandleInlineImage receives its container as a parameter instead.
		/// </summary>
		protected PdfContentStreamContainer contentStreamContainer;

		/// <summary>
		/// Graphics state stack; each constructor pushes one entry, so the stack starts non-empty,
		/// and ReplaceGraphicsState can reduce it back to a single entry.
		/// </summary>
		protected Stack<PdfGraphicsState> graphicsState;

		/// <summary>
		/// Opaque value for callers and subclasses; the parser itself never reads it.
		/// </summary>
		protected object context;

		/// <summary>
		/// Together with operatorEndIndex, marks the byte range in the stream that runs from the
		/// end of the previous operator to the end of the current one, so it covers the current
		/// operator and its operands.
		/// </summary>
		protected long operatorStartIndex;

		protected long operatorEndIndex;

		/// <summary>
		/// Non-numeric operands collected since the last operator, in stream order; the same list
		/// instance is passed to HandleOperator every time.
		/// </summary>
		private List<PdfCosObject> objectOperands;

		/// <summary>
		/// Numeric operands with the count kept in element 0 and the values in elements 1..count,
		/// which avoids a separate counter and lets handlers index operands from 1.
		/// </summary>
		private double[] doubleOperands;

		/// <summary>
		/// Volatile so that a Stop call on another thread is seen by the parsing loop, which checks
		/// it once before every token.
		/// </summary>
		private volatile bool stop;

		/// <summary>
		/// Lexer over the stream currently being parsed; it is assigned at the start of
		/// ParseContent and cleared at its normal end.
		/// </summary>
		internal PdfLexer pdfLexer;

		/// <summary>
		/// Shared scratch buffer that receives the raw bytes of each token; the next token
		/// overwrites it, so any bytes that must be kept are copied out.
		/// </summary>
		protected byte[] workBuffer;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfContentParser" /> class.
		/// </summary>
		/// <param name="contentStreamContainer">The content stream container.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfContentParser(PdfContentStreamContainer contentStreamContainer)
		{
			// The stack starts with one fresh state so the top of the stack is always available to
			// handlers.
			this.graphicsState = new Stack<PdfGraphicsState>();
			this.graphicsState.Push(new PdfGraphicsState());

			this.objectOperands = new List<PdfCosObject>();
			// 257 slots hold the count plus 256 numbers before the array first has to grow.
			this.doubleOperands = new double[257];
			this.doubleOperands[0] = 0;

			this.stop = false;

			this.workBuffer = new byte[1048576];

			this.contentStreamContainer = contentStreamContainer;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfContentParser" /> class.
		/// </summary>
		/// <param name="contentStreamContainer">The content stream container.</param>
		/// <param name="initialGraphicsState">Initial state of the graphics.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfContentParser(PdfContentStreamContainer contentStreamContainer, PdfGraphicsState initialGraphicsState)
		{
			this.graphicsState = new Stack<PdfGraphicsState>();
			// A new state is built from initialGraphicsState and pushed, rather than the given
			// instance itself.
			this.graphicsState.Push(new PdfGraphicsState(initialGraphicsState));

			this.objectOperands = new List<PdfCosObject>();
			this.doubleOperands = new double[257];
			this.doubleOperands[0] = 0;

			this.workBuffer = new byte[1048576];

			this.contentStreamContainer = contentStreamContainer;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>The context.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Context
		{
			get { return this.context; }
			set { this.context = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Parses the content.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="clearOperandsList">if set to <c>true</c> [clear operands list].</param>
		/// <param name="notifyEndParsing">if set to <c>true</c> [notify end parsing].</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ParseContent(PdfStream stream, bool clearOperandsList, bool notifyEndParsing)
		{
			// Bytes written into workBuffer by the last ReadToken call; a negative value signals a
			// tokenizer error.
			int tokenLength = 0;
			bool tokenError = false;

			// Both indices restart at zero for each stream, so the first operator's range begins
			// at offset 0.
			operatorStartIndex = operatorEndIndex = 0;

			// Passing false keeps operands left over from an earlier call, so an operator in this
			// stream can use operands that ended a previous stream.
			if (clearOperandsList)
			{
				// Clear the operands list.
				this.objectOperands.Clear();
				this.doubleOperands[0] = 0;
			}

			// Each call uses a new lexer, so no tokenizer state carries over between streams; only
			// the operand collections can.
			this.pdfLexer = new PdfLexer(stream);

			PdfCosObject obj = null;

			while (tokenError == false)
			{
				// Checked before each token, so a Stop issued from inside HandleOperator ends the
				// loop before the next token is read. ParseContent never resets the flag, so after
				// a stop later calls return at once.
				if (this.stop == true)
					break; // Stop the parser operation.

				LexerToken token;
				tokenLength = this.pdfLexer.Tokenizer.ReadToken(this.workBuffer, out token);

				if (tokenLength < 0) // check errors
				{
					// An error occurred while reading the next content stream token.
					// Throw an exception providing information of some of the data that is present in the stream.

					long p = stream.Position - 16; // indicate the approximate position of the error.

					if (p < 0)
						p = 0;

					byte[] b = new byte[32];

					stream.Position = p;
					// Read may return fewer than 32 bytes near the end of the stream, so only o
					// bytes are decoded.
					int o = stream.Read(b, 0, b.Length);

					string d = System.Text.Encoding.UTF8.GetString(b, 0, o);

					throw new PdfInvalidPageContentException("Invalid token in page content stream.\r\n" + d);
				}

				switch (token)
				{
					// Both end of data and an unrecognized token end parsing without an exception;
					// any operands still pending are left in the collections.
					case LexerToken.EosToken: // No more tokens to retrieve.
					case LexerToken.UnknownToken:
						tokenError = true; // Exit the loop.
						break;
					case LexerToken.ArrayToken:
						// The lexer reads the whole array itself, so the array becomes a single
						// operand object.
						obj = this.pdfLexer.GetArrayToken(this.workBuffer, 0, 0);
						this.objectOperands.Add(obj);
						break;
					case LexerToken.DictionaryToken:
						obj = this.pdfLexer.GetDictionaryToken(this.workBuffer, 0, 0);
						this.objectOperands.Add(obj);
						break;
					case LexerToken.NameToken:
						// The name bytes exclude the leading slash, so it is added back before the
						// lookup, giving a key such as "/F1".
						obj = PdfNames.GetMatchingName("/" + PdfTextEncodings.Simple.GetString(this.workBuffer, 0, tokenLength));
						this.objectOperands.Add(obj);
						break;
					case LexerToken.IntegralNumberToken:
					case LexerToken.FloatNumberToken:
						// Grows the array when the next slot would fall outside it. With length
						// 257 and a count of 256, 257 >= 257, so the array doubles to 514 and the
						// 257th number goes into index 257.
						if ((int)this.doubleOperands[0] + 1 >= this.doubleOperands.Length)
							Array.Resize(ref this.doubleOperands, this.doubleOperands.Length * 2);
						this.doubleOperands[0]++;
						this.doubleOperands[(int)this.doubleOperands[0]] = PdfNumberParser.ExtractDouble(this.workBuffer, 0, tokenLength);
						break;
					case LexerToken.StringToken:
						// The string bytes are copied out because workBuffer is overwritten by the
						// next token.
						byte[] data = new byte[tokenLength];
						Array.Copy(this.workBuffer, data, tokenLength);
						obj = new PdfCosString();
						(obj as PdfCosString).BinaryValue = data;
						this.objectOperands.Add(obj);
						break;
					case LexerToken.KeywordToken: // Operator.
						{
							// The new range starts where the previous operator ended and ends at
							// the stream position just after this keyword.
							this.operatorStartIndex = this.operatorEndIndex;
							this.operatorEndIndex = stream.Position;

							PdfContentStreamOperatorType op = PdfContentStreamOperator.GetOperatorType(this.workBuffer, tokenLength);

							// Handlers receive the live collections, which are cleared right after
							// the call; a handler that needs operands later must copy them.
							this.HandleOperator(op, this.doubleOperands, this.objectOperands);

							this.objectOperands.Clear();
							this.doubleOperands[0] = 0;
							break;
						}
				}
			}

			// HandleEndParsing runs only when the caller asks for it and parsing was not stopped,
			// including when the loop ended on an unknown token.
			if (notifyEndParsing == true && this.stop == false)
				this.HandleEndParsing();

			// Clearing the lexer means HandleInlineImage cannot be used once ParseContent has
			// returned.
			this.pdfLexer = null;
		}

		/// <summary>
		/// Handles the operator.
		/// </summary>
		/// <param name="op">The op.</param>
		/// <param name="doubleOperands">The double operands.</param>
		/// <param name="objectOperands">The object operands.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
		}

		/// <summary>
		/// Handles the end parsing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void HandleEndParsing()
		{
		}

		/// <summary>
		/// Stops parsing content.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Stop()
		{
			// Only raises a flag; the current token and any HandleOperator call in progress still
			// finish.
			this.stop = true;
		}

		/// <summary>
		/// Replaces the current graphics state with new one.
		/// </summary>
		/// <param name="newState">The new state.</param>
		internal void ReplaceGraphicsState(PdfGraphicsState newState)
		{
			// Discards every saved state, so the given instance becomes the only and current
			// entry; it is stored as given, without a copy.
			this.graphicsState.Clear();
			this.graphicsState.Push(newState);
		}

		/// <summary>
		/// Determines whether the specified operator is valid.
		/// </summary>
		/// <param name="op">The operator.</param>
		/// <param name="doubleOperands">The numeric operands.</param>
		/// <param name="objectOperands">The object operands.</param>
		/// <returns>
		///   <c>true</c> if the specified operator is valid; otherwise, <c>false</c>.
		/// </returns>
		protected bool IsValidOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Operators without a case below always count as valid, so this check only covers the
			// operators listed.
			bool result = true;

			switch (op)
			{
				case PdfContentStreamOperatorType.ConcatenateMatrix:
					// Requires exactly six numbers and no objects. For example "1 0 0 1 50 50 cm"
					// leaves doubleOperands[0] == 6 and passes, while "1 0 0 1 50 cm" fails.
					result = doubleOperands[0] == 6 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.DisplayXObject:
					// Requires only a name operand, such as "/Im1 Do", and no numbers.
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.LineTo:
					result = doubleOperands[0] == 2 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.MoveTextPosition:
					result = doubleOperands[0] == 2 && objectOperands.Count.Equals(0);
					break;
				case PdfContentStreamOperatorType.MoveTextPositionSetLeading:
					result = doubleOperands[0] == 2 && objectOperands.Count.Equals(0);
					break;
				case PdfContentStreamOperatorType.MoveTo:
					result = doubleOperands[0] == 2 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.Rectangle:
					result = doubleOperands[0] == 4 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetCharacterSpacing:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetCmykFill:
					result = doubleOperands[0] == 4 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetCmykStroke:
					result = doubleOperands[0] == 4 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetFillColorSpace:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.SetFlatnessTolerance:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetGrayFill:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetGraphicsState:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.SetGrayStroke:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetLineCap:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetLineJoin:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetLineWidth:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetMiterLimit:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetRgbFill:
					result = doubleOperands[0] == 3 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetRgbStroke:
					result = doubleOperands[0] == 3 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetShading:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.SetStrokeColorSpace:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.SetTextFontAndSize:
					// Requires one name and one number, as in "/F1 12 Tf"; the name and the size
					// are kept in separate collections, so their relative order is not checked.
					result = doubleOperands[0] == 1 && objectOperands.Count == 1 && objectOperands[0] is PdfCosName;
					break;
				case PdfContentStreamOperatorType.SetTextHorizontalScaling:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetTextLeading:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetTextMatrix:
					result = doubleOperands[0] == 6 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetTextRendering:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetTextRise:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.SetWordSpacing:
					result = doubleOperands[0] == 1 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.ShowText:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosString;
					break;
				case PdfContentStreamOperatorType.ShowText2:
					// Requires a single array operand; the elements inside the array are not
					// checked here.
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosArray;
					break;
				case PdfContentStreamOperatorType.ShowText3:
					result = doubleOperands[0] == 0 && objectOperands.Count == 1 && objectOperands[0] is PdfCosString;
					break;
				case PdfContentStreamOperatorType.ShowText4:
					// Requires two numbers plus one string, matching the three-operand text
					// showing form.
					result = doubleOperands[0] == 2 && objectOperands.Count == 1 && objectOperands[0] is PdfCosString;
					break;
				case PdfContentStreamOperatorType.VCurveTo:
					result = doubleOperands[0] == 4 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.YCurveTo:
					result = doubleOperands[0] == 4 && objectOperands.Count == 0;
					break;
				case PdfContentStreamOperatorType.CCurveTo:
					result = doubleOperands[0] == 6 && objectOperands.Count == 0;
					break;
			}

			return result;
		}

		#region PdfContentStreamOperator handlers

		/// <summary>
		/// <c>ConcatenateMatrix</c> (concatenate matrix to current transformation matrix) operator.
		/// Transforms from user space to device space. Every object painted after <c>ConcatenateMatrix</c> is in new coordinate system.
		/// Allows moving, scaling, rotating, or skewing the page contents.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="doubleOperands">The numeric operands.</param>
		protected void HandleConcatenateMatrix(PdfGraphicsState gs, double[] doubleOperands)
		{
			// Operands 1..6 are taken as the six matrix values in stream order; index 0 is the
			// count and is skipped.
			PdfMatrix matrix = new PdfMatrix(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);

			// Changes the current CTM in place, so the new matrix applies to everything painted
			// afterwards in this graphics state.
			gs.CTM.Multiply(matrix);
		}

		/// <summary>
		/// <c>SetStrokeColorSpace</c> (set)  operator.
		/// </summary>
		/// <param name="gs">The gs.</param>
		/// 	<param name="container">The container.</param>
		/// <param name="colorSpaceID">The color space id.</param>
		protected void HandleSetStrokeColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
		{
			// The raw operand name is stored first, so it remains the ID when the lookup fails or
			// the space is not one of the device types.
			gs.StrokeColorSpaceID = colorSpaceID.Value;

			// The name is looked up in the ColorSpace resources of the given container dictionary.
			PdfCosObject resource = PdfContentStreamContainer.LookupResource(container, PdfNames.ColorSpace, colorSpaceID);
			if (resource != null)
			{
				// CreateFromCosColorSpace may return null; in that case the stroke color space
				// becomes null while the ID keeps the resource name.
				gs.StrokeColorSpace = PdfColorSpace.CreateFromCosColorSpace(resource);
				if (gs.StrokeColorSpace != null)
				{
					gs.StrokeColorSpace.ResourceName = colorSpaceID.Value;

					PdfColorSpaceType type = gs.StrokeColorSpace.Type;
					// Device spaces get their canonical ID and a black default color: RGB (0,0,0),
					// CMYK (0,0,0,1) with full black, and Gray 0.
					if (type == PdfColorSpaceType.Rgb)
					{
						gs.StrokeColorSpaceID = "/DeviceRGB";
						gs.StrokeColor = new double[3] { 0, 0, 0 };
					}
					else if (type == PdfColorSpaceType.Cmyk)
					{
						gs.StrokeColorSpaceID = "/DeviceCMYK";
						gs.StrokeColor = new double[4] { 0, 0, 0, 1 };
					}
					else if (type == PdfColorSpaceType.Gray)
					{
						gs.StrokeColorSpaceID = "/DeviceGray";
						gs.StrokeColor = new double[1] { 0 };
					}
					else if (type == PdfColorSpaceType.Indexed)
					{
						(gs.StrokeColorSpace as PdfIndexedColorSpace).Init();
					}
					else if (type == PdfColorSpaceType.IccBased)
					{
						var cs = (gs.StrokeColorSpace as PdfIccColorSpace);

						// The ID keeps the resource name for ICC spaces; only the default color is
						// reset, sized by the alternate space. Other alternate types leave the
						// previous color unchanged.
						if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
						{
							gs.StrokeColor = new double[3] { 0, 0, 0 };
						}
						else if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
						{
							gs.StrokeColor = new double[4] { 0, 0, 0, 1 };
						}
						else if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
						{
							gs.StrokeColor = new double[1] { 0 };
						}
					}
					else if (type == PdfColorSpaceType.Pattern)
					{
						gs.StrokePatternColorID = "/Pattern";
					}
				}
			}
			else
			{
				// When no resource is found, only the name "/Pattern" gets a color space, a
				// pattern space with no pattern. Any other unresolved name only changes the ID and
				// keeps the previous color space and color.
				if (colorSpaceID.Value == "/Pattern")
				{
					gs.StrokePatternColorID = "/Pattern";
					gs.StrokeColorSpace = new PdfPatternColorSpace((PdfPattern)null);
					gs.StrokeColorSpace.ResourceName = colorSpaceID.Value;
				}
			}
		}

		/// <summary>
		/// <c>SetFillColorSpace</c> (set) operator. ID refers to a value in the color space subdictionary of the current resource dictionary.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		///	<param name="container">The container.</param>
		/// <param name="colorSpaceID">Color space ID.</param>
		protected void HandleSetFillColorSpace(PdfGraphicsState gs, PdfCosDictionary container, PdfCosName colorSpaceID)
		{
			// Same steps as HandleSetStrokeColorSpace, applied to the fill side of the graphics
			// state.
			gs.FillColorSpaceID = colorSpaceID.Value; //setting the fill colour space's id.

			PdfCosObject resource = PdfContentStreamContainer.LookupResource(container, PdfNames.ColorSpace, colorSpaceID);
			if (resource != null)
			{
				gs.FillColorSpace = PdfColorSpace.CreateFromCosColorSpace(resource); //getting the fill colour space's reference.
				if (gs.FillColorSpace != null)
				{
					// Keeps the resource name on the created space even after the ID is replaced
					// with a device name below.
					gs.FillColorSpace.ResourceName = colorSpaceID.Value;

					PdfColorSpaceType type = gs.FillColorSpace.Type;
					if (type == PdfColorSpaceType.Rgb)
					{
						gs.FillColorSpaceID = "/DeviceRGB";
						gs.FillColor = new double[3] { 0, 0, 0 };
					}
					else if (type == PdfColorSpaceType.Cmyk)
					{
						gs.FillColorSpaceID = "/DeviceCMYK";
						gs.FillColor = new double[4] { 0, 0, 0, 1 };
					}
					else if (type == PdfColorSpaceType.Gray)
					{
						gs.FillColorSpaceID = "/DeviceGray";
						gs.FillColor = new double[1] { 0 };
					}
					else if (type == PdfColorSpaceType.Indexed)
					{
						(gs.FillColorSpace as PdfIndexedColorSpace).Init();
					}
					else if (type == PdfColorSpaceType.IccBased)
					{
						var cs = (gs.FillColorSpace as PdfIccColorSpace);

						if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Rgb)
						{
							gs.FillColor = new double[3] { 0, 0, 0 };
						}
						else if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Cmyk)
						{
							gs.FillColor = new double[4] { 0, 0, 0, 1 };
						}
						else if (cs.AlternateColorSpace.Type == PdfColorSpaceType.Gray)
						{
							gs.FillColor = new double[1] { 0 };
						}
					}
					else if (type == PdfColorSpaceType.Pattern)
					{
						gs.FillPatternColorID = "/Pattern";
					}
				}
			}
			else
			{
				// Lets "/Pattern cs" work without a resource entry, by installing a pattern space
				// with no pattern.
				if (colorSpaceID.Value == "/Pattern")
				{
					gs.FillPatternColorID = "/Pattern"; //setting the fill pattern id
					gs.FillColorSpace = new PdfPatternColorSpace((PdfPattern)null); //setting a dummy pattern color space
					gs.FillColorSpace.ResourceName = colorSpaceID.Value;
				}
			}
		}

		/// <summary>
		/// <c>SetStrokeColor</c> (set color for stroking operations) and <c>SetStrokeColorN</c> (set color for stroking operations) operators.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetStrokeColor(PdfGraphicsState gs, double[] operands)
		{
			// Any numeric color cancels a previously set pattern; a pattern name operand is not
			// read here.
			gs.StrokePatternColorID = "";

			// The color length follows the operand count, so "0.2 0.4 0.6 SC" gives a 3-element
			// color; with no numbers it becomes an empty array.
			gs.StrokeColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		/// <summary>
		/// <c>SetFillColor</c> and <c>SetFillColorN</c> operators.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">Operands.</param>
		protected void HandleSetFillColor(PdfGraphicsState gs, double[] operands)
		{
			gs.FillPatternColorID = "";

			gs.FillColor = new double[(int)operands[0]];
			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		/// <summary>
		/// <c>SetRgbStroke</c> (set RGB color for stroking operation) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetRgbStroke(PdfGraphicsState gs, double[] operands)
		{
			// Sets the canonical ID, a new RGB space and the color together, so earlier pattern or
			// ICC settings on the stroke side are replaced.
			gs.StrokeColorSpaceID = "/DeviceRGB";
			gs.StrokeColorSpace = new PdfRgbColorSpace();
			// The length comes from the operand count rather than a fixed 3; IsValidOperator is
			// the place that enforces exactly three numbers.
			gs.StrokeColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		/// <summary>
		/// <c>SetRgbFill</c> (set RGB color for nonstroking operation) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetRgbFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceRGB";
			gs.FillColorSpace = new PdfRgbColorSpace();
			gs.FillColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		/// <summary>
		/// <c>SetCmykStroke</c> (set CMYK color for stroking operations) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetCmykStroke(PdfGraphicsState gs, double[] operands)
		{
			gs.StrokeColorSpaceID = "/DeviceCMYK";
			gs.StrokeColorSpace = new PdfCmykColorSpace();
			// Copies as many numbers as were given; "0 0 0 1 K" produces the 4-element black.
			gs.StrokeColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		/// <summary>
		/// <c>SetCmykFill</c> (set CMYK color for nonstroking operations) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetCmykFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceCMYK";
			gs.FillColorSpace = new PdfCmykColorSpace();
			gs.FillColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		/// <summary>
		/// <c>SetGrayStroke</c> (set grayscale for stroking operations) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetGrayStroke(PdfGraphicsState gs, double[] operands)
		{
			gs.StrokeColorSpaceID = "/DeviceGray";
			gs.StrokeColorSpace = new PdfGrayColorSpace();
			// A single operand is expected, so "0.5 G" gives a color of {0.5}.
			gs.StrokeColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.StrokeColor, 0, gs.StrokeColor.Length);
		}

		/// <summary>
		/// <c>SetGrayFill</c> (set grayscale for nonstroking operations) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetGrayFill(PdfGraphicsState gs, double[] operands)
		{
			gs.FillColorSpaceID = "/DeviceGray";
			gs.FillColorSpace = new PdfGrayColorSpace();
			gs.FillColor = new double[(int)operands[0]];

			Array.Copy(operands, 1, gs.FillColor, 0, gs.FillColor.Length);
		}

		/// <summary>
		/// <c>SetLineWidth</c> (set line width in graphics state) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetLineWidth(PdfGraphicsState gs, double[] operands)
		{
			gs.LineWidth = operands[1];
		}

		/// <summary>
		/// <c>SetLineCap</c> (set the line cap style in the graphics state) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetLineCap(PdfGraphicsState gs, double[] operands)
		{
			// The double is cast to the enum, truncating any fraction, so 1.7 gives member 1; the
			// value is not range checked.
			gs.LineCap = (PdfLineCap)operands[1];
		}

		/// <summary>
		/// <c>SetLineJoin</c> (set the line join style in the graphics state) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetLineJoin(PdfGraphicsState gs, double[] operands)
		{
			gs.LineJoin = (PdfLineJoin)operands[1];
		}

		/// <summary>
		/// <c>SetLineDashPattern</c> (set line dash pattern) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The numeric operands.</param>
		/// <param name="objectOperands">The object operands.</param>
		protected void HandleSetLineDashPattern(PdfGraphicsState gs, double[] operands, List<PdfCosObject> objectOperands)
		{
			// In "[3 2] 0 d" the array is an object operand and the phase is the only number, so
			// operands[1] is the phase. With no number, the phase keeps its previous value.
			if (operands[0] > 0)
				gs.DashPhase = operands[1];

			// Only the first object operand is read; every element is converted to a number,
			// giving {3, 2} for the example above.
			if (objectOperands.Count > 0) //an array object is expected
			{
				PdfCosArray dashPatternArray = objectOperands[0] as PdfCosArray;

				double[] dashPattern = new double[dashPatternArray.Length];
				for (int i = 0; i < dashPattern.Length; i++)
					dashPattern[i] = dashPatternArray.GetElementAsNumber(i);

				gs.DashPattern = dashPattern;
			}
		}

		/// <summary>
		/// <c>BeginText</c> (begin text object) operator. Initializes text matrices.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		protected void HandleBeginText(PdfGraphicsState gs)
		{
			// New matrices for both, so no transform from a previous text object carries over.
			gs.Tm = new PdfMatrix();
			gs.Tlm = new PdfMatrix();
		}

		/// <summary>
		/// <c>SetTextMatrix</c> (set text line matrix and text matrix) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetTextMatrix(PdfGraphicsState gs, double[] operands)
		{
			gs.Tm = new PdfMatrix(operands[1], operands[2], operands[3], operands[4], operands[5], operands[6]);
			// Tlm receives its own copy, so later in-place translations of Tm do not change it.
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		/// <summary>
		/// <c>MoveTextPosition</c> (move text position) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleMoveTextPosition(PdfGraphicsState gs, double[] operands)
		{
			// Tm is translated in place and then copied into Tlm, which keeps the two matrices
			// separate objects with equal values.
			gs.Tm.Translate(operands[1], operands[2]);
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		/// <summary>
		/// <c>MoveTextPositionSetLeading</c> (move text position and set leading) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleMoveTextPositionSetLeading(PdfGraphicsState gs, double[] operands)
		{
			HandleMoveTextPosition(gs, operands);

			// The leading is the negated vertical offset, so "0 -14 TD" sets TextLeading to 14.
			gs.TextLeading = -operands[2];
		}

		/// <summary>
		/// <c>MoveStartNextTextLine</c> (move to start of next text line) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		protected void HandleMoveStartNextTextLine(PdfGraphicsState gs)
		{
			// Moves down by the current leading; with TextLeading 14, this translates by (0, -14).
			gs.Tm.Translate(0, -gs.TextLeading);
			gs.Tlm = new PdfMatrix(gs.Tm);
		}

		/// <summary>
		/// <c>SetCharacterSpacing</c> (set character spacing) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetCharacterSpacing(PdfGraphicsState gs, double[] operands)
		{
			gs.CharacterSpacing = operands[1];
		}

		/// <summary>
		/// <c>SetWordSpacing</c> (set word spacing) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetWordSpacing(PdfGraphicsState gs, double[] operands)
		{
			gs.WordSpacing = operands[1];
		}

		/// <summary>
		/// <c>SetTextHorizontalScaling</c> (set horizontal text scaling) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetTextHorizontalScaling(PdfGraphicsState gs, double[] operands)
		{
			// The operand is a percentage, stored as a factor: 100 gives 1.0 and 50 gives 0.5.
			gs.HorizontalScaling = operands[1] / 100;
		}

		/// <summary>
		/// <c>SetTextLeading</c> (set text leading) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetTextLeading(PdfGraphicsState gs, double[] operands)
		{
			gs.TextLeading = operands[1];
		}

		/// <summary>
		/// <c>SetTextRendering</c> (set text rendering mode) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetTextRendering(PdfGraphicsState gs, double[] operands)
		{
			// Cast without a range check, truncating any fraction as for the other enum operands.
			gs.TextRenderingMode = (Graphics.Text.PdfTextRenderingMode)operands[1];
		}

		/// <summary>
		/// <c>SetTextRise</c> (set text rise position) operator.
		/// </summary>
		/// <param name="gs">Graphics state.</param>
		/// <param name="operands">The operands.</param>
		protected void HandleSetTextRise(PdfGraphicsState gs, double[] operands)
		{
			gs.TextRise = operands[1];
		}

		/// <summary>
		/// Handles the inline image with image data.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="imageDictionary">The image dictionary.</param>
		/// <param name="decodeImageData">if set to <c>true</c> [decode image data].</param>
		/// <param name="imageDecoderContext">The image decoder context.</param>
		/// <returns>PdfVisualImage.</returns>
		protected PdfVisualImage HandleInlineImage(PdfContentStreamContainer container, PdfCosDictionary imageDictionary, bool decodeImageData, PdfImageDecoderContext imageDecoderContext)
		{
			// With no dictionary given, the key/value pairs are read from the current lexer
			// position, so this must be called while ParseContent is active.
			if (imageDictionary == null)
				imageDictionary = this.pdfLexer.GetDictionaryToken(this.workBuffer, 0, 0);

			// Skips one whitespace byte (13, 10 or 32) after the image dictionary, and one more 10
			// right after it, so a CR LF pair is consumed whole before the data starts.
			int ch = this.pdfLexer.BaseStream.Peek();
			if (ch == 13 || ch == 10 || ch == 32)
			{
				int _ = this.pdfLexer.BaseStream.ReadByte();

				if (this.pdfLexer.BaseStream.Peek() == 10)
					ch = this.pdfLexer.BaseStream.ReadByte();
			}

			// The dictionary is turned into a stream object so it can be passed to the image
			// decoder like an image XObject.
			PdfCosStream stream = imageDictionary.ToCosStream();

			// Each abbreviated inline-image key found below is moved to its full name and then
			// removed, so the decoder only sees full keys.
			if (stream[PdfNames.CS] != null)
			{
				stream[PdfNames.ColorSpace] = stream[PdfNames.CS];
				stream[PdfNames.CS] = null;
			}

			PdfCosName colorSpaceID = stream[PdfNames.ColorSpace] as PdfCosName;
			if (colorSpaceID != null)
			{
				// A named color space is replaced by the matching resource when the container has
				// one; otherwise the name is kept as written.
				PdfCosObject resource = container.GetColorSpaceResource(colorSpaceID);
				if (resource != null)
				{
					stream[PdfNames.ColorSpace] = resource;
				}
			}

			if (stream[PdfNames.W] != null)
			{
				stream[PdfNames.Width] = stream[PdfNames.W];
				stream[PdfNames.W] = null;
			}

			if (stream[PdfNames.H] != null)
			{
				stream[PdfNames.Height] = stream[PdfNames.H];
				stream[PdfNames.H] = null;
			}

			if (stream["/BPC"] != null)
			{
				stream[PdfNames.BitsPerComponent] = stream["/BPC"];
				stream["/BPC"] = null;
			}

			if (stream[PdfNames.D] != null)
			{
				stream[PdfNames.Decode] = stream[PdfNames.D];
				stream[PdfNames.D] = null;
			}

			if (stream["/IM"] != null)
			{
				stream[PdfNames.ImageMask] = stream["/IM"];
				stream["/IM"] = null;
			}

			if (stream[PdfNames.DP] != null)
			{
				stream[PdfNames.DecodeParms] = stream[PdfNames.DP];
				stream[PdfNames.DP] = null;
			}

			if (stream[PdfNames.F] != null)
			{
				stream[PdfNames.Filter] = stream[PdfNames.F];
				stream[PdfNames.F] = null;
			}

			int c1 = 0;
			PdfVisualImage image = null;

			//for managing undecoded images
			if (decodeImageData)
			{
				// The decoder reads the image data directly from the lexer's stream, starting at
				// the current position.
				stream.InternalStream = this.pdfLexer.BaseStream;
				stream.IsInlineImage = true;

				long inf = this.pdfLexer.BaseStream.Position;
				image = PdfImageDecoder.Decode(stream, true, true, false, imageDecoderContext);
				long sup = this.pdfLexer.BaseStream.Position;

				// If the decoder left the stream position unchanged, the data is skipped by the
				// byte length of the decoded image stream instead.
				if (inf == sup)//streamfilters such as dct or jpx don't update the pdflexer while decoding
				{
					this.pdfLexer.BaseStream.Position += image.ImageStream.Length;
				}

				ch = this.pdfLexer.BaseStream.Peek();
				if (ch == 73)
				{
					ch = 69;
					c1 = 32;
				}
				else if (ch == 69)
				{
					c1 = 32;
					this.pdfLexer.BaseStream.ReadByte();
				}
			}
			else
			{
				// Only unfiltered data is skipped by size; filtered data that is not decoded is
				// left to the byte scan below.
				if (stream[PdfNames.Filter] == null)
				{
					int w = stream.GetIntegerValue(PdfNames.Width, 0);
					int h = stream.GetIntegerValue(PdfNames.Height, 0);
					int bpc = stream.GetIntegerValue(PdfNames.BitsPerComponent, 0);

					int colorComponentCount = 1;

					if (stream[PdfNames.ColorSpace] != null)
						colorComponentCount = PdfColorSpace.CreateFromCosColorSpace(stream[PdfNames.ColorSpace]).ColorComponentCount;

					int scanlineSize = 0;
					// Each row is padded to whole bytes for sub-byte depths. For w=10, 1
					// component, bpc=1: (10+7)/8 = 2 bytes. For bpc=8 with 3 components: 30 bytes.
					// Any other depth, including a missing one read as 0, leaves 0, so nothing is
					// skipped.
					switch (bpc)
					{
						case 1:
						case 2:
						case 4:
							scanlineSize = (w * colorComponentCount * bpc + 7) / 8;
							break;
						case 16:
							scanlineSize = w * colorComponentCount * 2;
							break;
						case 8:
							scanlineSize = w * colorComponentCount;
							break;
					}
					// Skips h rows; for example h=5 with 30-byte rows moves 150 bytes forward.
					this.pdfLexer.BaseStream.Position += h * scanlineSize;
					// Makes the loop start with a fresh read after the skipped data and treats the
					// previous byte as whitespace.
					ch = 32;
				}
			}

			//if the image data is not managed by the filter return the image data until last "EI" token
			while (ch != -1)
			{
				if (ch == 69)
				{
					ch = this.pdfLexer.BaseStream.ReadByte();

					if (ch == 73)
					{
						// The byte after the marker is only peeked, so on a match the stream stays
						// right after the I.
						int nextChar = this.pdfLexer.BaseStream.Peek();

						if (PdfCharacters.IsSpecial(nextChar) && nextChar != 0)
						{
							if ((PdfCharacters.IsSpecial(c1) || c1 == 62 || c1 == 126))
								break;
						}
					}
				}

				c1 = ch;
				ch = this.pdfLexer.BaseStream.ReadByte();
			}
			// Returns null when the data was not decoded; at end of stream (-1) the loop also
			// stops without finding a marker.
			return image;
		}

		#endregion PdfContentStreamOperator handlers

		#endregion Methods
	}
}
