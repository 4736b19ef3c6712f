/*
 * Walks a PDF content stream and turns text-showing operators into PdfTextFragment objects, each
 * with decoded glyphs, font data and device-space glyph boxes. HandleOperator keeps a stack of
 * graphics states and updates text and font state. For text it calls ProcessText, or builds the
 * fragment inline for array text; both then call SetFragmentAppearance and ApplyFontMetrics.
 * ApplyFontMetrics lays the glyphs out in thousandths of text space and maps them through CTM,
 * text line matrix and rise. It then advances the line matrix, optionally keeps only glyphs inside
 * an area, and adds space glyphs across wide gaps. Form XObjects are parsed by a nested parser
 * that shares the set of forms in progress and the factory, whose per-font decoders and metrics
 * are cached for every parser.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.NetStandard
{
	internal class TextFragmentParser : PdfContentParser
	{
		/// <summary>
		/// All fragments found so far, in stream order, including those taken from nested forms.
		/// </summary>
		protected List<PdfTextFragment> extractedFragments;
		/// <summary>
		/// Set to each operator that reaches the end of the base handler; starts as Stroke.
		/// </summary>
		private PdfContentStreamOperatorType lastOperator;
		/// <summary>
		/// Form streams whose content is being parsed somewhere up the current nesting chain. One
		/// set is shared by a parser and every nested parser it creates, and it is created when the
		/// first form is entered.
		/// </summary>
		private HashSet<PdfCosStream> activeForms;

		public TextFragmentParser()
		{
			extractedFragments = new List<PdfTextFragment>();
			lastOperator = PdfContentStreamOperatorType.Stroke;
		}
		
		/// <summary>
		/// Used for nested forms, where the caller supplies the starting graphics state.
		/// </summary>
		internal TextFragmentParser(PdfGraphicsState initialState) 
			: base(initialState)
		{
			extractedFragments = new List<PdfTextFragment>();
			lastOperator = PdfContentStreamOperatorType.Stroke;
		}
		
		internal List<PdfTextFragment> ExtractedFragments
		{
			get
			{
				return extractedFragments;
			}
		}

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			if (!IsValidOperator(op, doubleOperands, objectOperands))
			{
				return;
			}

			// The factory holds the current resources and the per-font caches; the code below
			// assumes the context is a ToolboxFactory.
			var factory = context as ToolboxFactory;

			var graphicsState = this.graphicsState.Peek();

			if (op == PdfContentStreamOperatorType.SaveGraphicsState)
			{
				// Save pushes a copy, so later changes land on the copy and a restore returns to
				// the unchanged original.
				this.graphicsState.Push(new PdfGraphicsState(graphicsState));
			}
			else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
			{
				// Restore discards the top state, and the next operator peeks the one below it.
				var temp = this.graphicsState.Pop();
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginText)
			{
				HandleBeginText(graphicsState);
			}
			else if (op == PdfContentStreamOperatorType.SetTextMatrix)
			{
				HandleSetTextMatrix(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPosition)
			{
				HandleMoveTextPosition(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
			{
				HandleMoveTextPositionSetLeading(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
			{
				HandleMoveStartNextTextLine(graphicsState);
			}
			else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
			{
				HandleSetCharacterSpacing(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetWordSpacing)
			{
				HandleSetWordSpacing(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
			{
				HandleSetTextHorizontalScaling(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextLeading)
			{
				HandleSetTextLeading(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRendering)
			{
				HandleSetTextRendering(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetTextRise)
			{
				HandleSetTextRise(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.BeginImage)
			{
				// Inline image data is handed to HandleInlineImage with the current resources;
				// nothing from it becomes a fragment.
				var inlineImage = HandleInlineImage(new PdfContentStreamContainer(factory.AttachXmlFile as PdfCosDictionaryContainer), null, false, null);
			}
			else if (op == PdfContentStreamOperatorType.DisplayXObject)
			{
				factory = context as ToolboxFactory;

				var resources = factory.AttachXmlFile;

				var xobjectName = objectOperands[0] as PdfCosName;

				// The operand names an entry under XObject in the current resources. Anything that
				// does not resolve to a stream is ignored.
				var xobject = PdfContentStreamContainer.ResolveCommand(resources, PdfNames.XObject, xobjectName) as PdfCosStream;

				if (xobject != null)
				{
					var subtype = xobject.EnableReference("/Subtype", "");

					// Only forms are entered. A form already in activeForms is skipped, so a form
					// that draws itself, directly or through other forms, is not parsed again
					// inside its own parse.
					if (subtype == "/Form" && (activeForms == null || !activeForms.Contains(xobject)))
					{
						var formMatrix = xobject[PdfNames.Matrix] as PdfCosArray;
						PdfMatrix matrix;

						// A /Matrix is multiplied into a fresh copy of the state, so the caller's
						// CTM stays unchanged. Without one, the current state object is passed as
						// it is.
						if (formMatrix != null)
						{
							matrix = new PdfMatrix(formMatrix.CheckProcess());
							graphicsState = new PdfGraphicsState(graphicsState);
							graphicsState.CTM.Multiply(matrix);
						}

						// The nested parser is always the colored variant, so fragments from forms
						// get a brush and pen even when this parser is the base class.
						ColoredTextFragmentParser formInterpreter = new ColoredTextFragmentParser(graphicsState);

						if (activeForms == null)
						{
							activeForms = new HashSet<PdfCosStream>();
						}

						((TextFragmentParser)formInterpreter).activeForms = activeForms;

						// While the form is parsed, its Parent entry points to the enclosing
						// resources and the factory's current resources are the form itself. Both
						// are reset once parsing returns.
						xobject[PdfNames.Parent] = resources;

						factory.AttachXmlFile = xobject;

						formInterpreter.Context = factory;

						// The form stays in the shared set only while its content is parsed; the
						// finally block takes it out even when parsing throws.
						activeForms.Add(xobject);

						try
						{
							formInterpreter.ParseContent(xobject.DecodedStream, true, true);
						}
						finally
						{
							activeForms.Remove(xobject);
						}

						xobject[PdfNames.Parent] = null;

						factory.AttachXmlFile = resources;

						// Fragments from the form are appended after those already found, which
						// keeps stream order.
						for (int i = 0; i < formInterpreter.ExtractedFragments.Count; i++)
						{
							extractedFragments.Add(formInterpreter.ExtractedFragments[i]);
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
			{
				factory = context as ToolboxFactory;

				// Operands are the font resource name and the size. A non-name operand leaves an
				// empty ID and no font dictionary.
				graphicsState.FontSize = doubleOperands[1];

				var fontName = objectOperands[0] as PdfCosName;

				graphicsState.FontDictionaryID = fontName != null ? fontName.Value : "";

				graphicsState.FontDictionary = PdfContentStreamContainer.ResolveCommand(factory.AttachXmlFile, PdfNames.Font, fontName) as PdfCosDictionary;

				if (graphicsState.FontDictionary != null)
				{
					// Decoders are built once per font dictionary and kept in the factory, so
					// every parser and nested form reuses them.
					if (!factory.IncreaseControl.ContainsKey(graphicsState.FontDictionary))
					{
						factory.IncreaseControl[graphicsState.FontDictionary] = new CommandDictionary(graphicsState.FontDictionary, factory.QuoteOutline);
					}

					if (!factory.CloneDevice.ContainsKey(graphicsState.FontDictionary))
					{
						var fontMetrics = PdfFontMetrics.FromFontDictionary(graphicsState.FontDictionary, factory.IncreaseControl[graphicsState.FontDictionary].BuildDrive);

						// Metrics are stored only when FromFontDictionary returns a value, so a
						// font without metrics is tried again the next time it is selected.
						if (fontMetrics != null)
						{
							factory.CloneDevice[graphicsState.FontDictionary] = fontMetrics;
						}
					}
				}
			}
			else if (op == PdfContentStreamOperatorType.ShowText)
			{
				var text = objectOperands[0] as PdfCosString;

				ProcessText(graphicsState, context as ToolboxFactory, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText3)
			{
				// Moves to the start of the next line first, then shows the string as
				// single-string text does.
				HandleMoveStartNextTextLine(graphicsState);

				var text = objectOperands[0] as PdfCosString;

				ProcessText(graphicsState, context as ToolboxFactory, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText4)
			{
				// Word and character spacing from the numeric operands are stored in the state, so
				// they also apply to later text.
				graphicsState.WordSpacing = doubleOperands[0];

				graphicsState.CharacterSpacing = doubleOperands[1];

				HandleMoveStartNextTextLine(graphicsState);

				var text = objectOperands[0] as PdfCosString;

				ProcessText(graphicsState, context as ToolboxFactory, text, op);
			}
			else if (op == PdfContentStreamOperatorType.ShowText2)
			{
				var textArray = objectOperands[0] as PdfCosArray;

				factory = context as ToolboxFactory;

				// Array text is skipped when no font is selected or no decoder is cached for it.
				if (graphicsState.FontDictionary != null && factory.IncreaseControl.ContainsKey(graphicsState.FontDictionary))
				{
					List<PdfTextGlyph> fragments = new List<PdfTextGlyph>();

					var commandDictionary = factory.IncreaseControl[graphicsState.FontDictionary];

					double textPositionOffset = 0; //For text contents.
					double fontSizeOffset = 0; //For font size.

					for (int i = 0; i < textArray.Length; i++)
					{
						var textSring = textArray[i] as PdfCosString;

						if (textSring != null)
						{
							// Each string decodes into glyphs whose first corner's X is set to the
							// sum of all numbers seen so far in the array.
							var textFragments = commandDictionary.ListStore(textSring.BinaryValue);

							for (int j = 0; j < textFragments.Count; j++)
							{
								textFragments[j].GlyphCorners[0].X = textPositionOffset;
							}

							// Reset after each string, so at the end it holds only the numbers
							// that follow the last string.
							fontSizeOffset = 0;

							fragments.AddRange(textFragments);
						}
						else
						{
							var number = textArray[i] as PdfCosNumber;

							if (number != null)
							{
								// Example: [(AB) -250 (C) 120] gives A and B an X of 0 and C an X
								// of -250, and leaves fontSizeOffset at 120.
								textPositionOffset += number.Value;

								fontSizeOffset += number.Value;
							}
						}
					}

					// The whole array becomes one fragment. Its transformed size is the font size
					// times the vertical scale of CTM × Tm; for example, size 12 at scale 2 gives
					// 24.
					var matrix = new PdfMatrix(graphicsState.CTM);
					matrix.Multiply(graphicsState.Tm);

					var scaleFactor = matrix.GetScaleFactor();

					var textFragment = new PdfTextFragment();
					textFragment.FontSize = graphicsState.FontSize;
					textFragment.TransformedFontSize = graphicsState.FontSize * scaleFactor.Y;
					textFragment.PostScriptFontName = graphicsState.FreeFunction();
					textFragment.ConnectGroup = graphicsState.FontDictionary;
					textFragment.Glyphs = new PdfTextGlyphCollection(fragments);

					// The fragment is listed before appearance and metrics are applied, so it is
					// kept even when no metrics are cached.
					extractedFragments.Add(textFragment);

					SetFragmentAppearance(textFragment, graphicsState);

					if (factory.CloneDevice.ContainsKey(graphicsState.FontDictionary))
					{
						var fontMetrics = factory.CloneDevice[graphicsState.FontDictionary];

						ApplyFontMetrics(textFragment, graphicsState, fontMetrics, factory.DisableEmulator);
					}

					if (fontSizeOffset != 0)
					{
						// ApplyFontMetrics has already advanced Tlm past the glyphs. Trailing
						// numbers then shift Tlm back by number × size / 1000; for example, 120 at
						// size 12 moves it by -1.44.
						graphicsState.Tlm.Translate(-fontSizeOffset * graphicsState.FontSize / 1000, 0);
					}
				}
			}

			lastOperator = op;
		}

		/// <summary>
		/// Decodes one string with the cached decoder for the current font and builds a single
		/// fragment from it. Nothing is produced when no font is selected or no decoder is cached
		/// for it.
		/// </summary>
		protected internal virtual void ProcessText(PdfGraphicsState graphicsState, ToolboxFactory factory, PdfCosString text, PdfContentStreamOperatorType op)
		{
			var bytes = text.BinaryValue;

			if (graphicsState.FontDictionary != null)
			{
				if (factory.IncreaseControl.ContainsKey(graphicsState.FontDictionary))
				{
					var fragments = factory.IncreaseControl[graphicsState.FontDictionary].ListStore(bytes);

					var matrix = new PdfMatrix(graphicsState.CTM);
					matrix.Multiply(graphicsState.Tm);

					var scaleFactor = matrix.GetScaleFactor();

					var textFragment = new PdfTextFragment();
					textFragment.FontSize = graphicsState.FontSize;
					textFragment.TransformedFontSize = graphicsState.FontSize * scaleFactor.Y;
					textFragment.PostScriptFontName = graphicsState.FreeFunction();
					textFragment.ConnectGroup = graphicsState.FontDictionary;
					textFragment.Glyphs = new PdfTextGlyphCollection(fragments);

					// The fragment is listed first. Its Text and glyph boxes are filled in only
					// when metrics are cached for the font.
					extractedFragments.Add(textFragment);

					SetFragmentAppearance(textFragment, graphicsState);

					if (factory.CloneDevice.ContainsKey(graphicsState.FontDictionary))
					{
						var fontMetrics = factory.CloneDevice[graphicsState.FontDictionary];

						ApplyFontMetrics(textFragment, graphicsState, fontMetrics, factory.DisableEmulator);
					}
				}
			}
		}

		/// <summary>
		/// Allows to set properties for PdfTextFragment class.
		/// </summary>
		/// <param name="fragment">Fragment where to set properties.</param>
		/// <param name="graphicsState">Graphics state.</param>
		protected virtual void SetFragmentAppearance(PdfTextFragment fragment, PdfGraphicsState graphicsState)
		{ }

		/// <summary>
		/// Attaches the metrics to the fragment and fills in its glyph boxes in device space. It
		/// then advances Tlm past the glyphs, applies the optional area filter and builds the
		/// fragment text. Positions are worked in glyph units and converted with scale = FontSize /
		/// 1000.
		/// </summary>
		protected void ApplyFontMetrics(PdfTextFragment fragment, PdfGraphicsState graphicsState, PdfFontMetrics fontMetrics, PdfTextExtractionOptions options)
		{
			fragment.FontMetrics = fontMetrics;

			var glyphs = fragment.Glyphs;

			double position = 0;

			double typographicPosition = 0;

			double charWidth = 0;

			// An ascent of 1 or less falls back to 750, and a positive descent becomes 0, so the
			// typographic box never starts above the baseline.
			double ascent = fontMetrics.Ascent > 1 ? fontMetrics.Ascent : 750;

			double descent = fontMetrics.Descent < 0 ? fontMetrics.Descent : 0;

			double scale = graphicsState.FontSize / 1000;

			// Two entries per glyph, start offset and advance width, both in glyph units. They
			// drive the Tlm advance, the area filter and the gap test below.
			var postionOffsetArray = new double[glyphs.Count * 2];

			// Glyph boxes map to device space through CTM × Tlm, with the text rise applied as a
			// vertical shift.
			var matrix = new PdfMatrix(graphicsState.CTM);

			matrix.Multiply(graphicsState.Tlm);

			matrix.Translate(0, graphicsState.TextRise);

			//Emulated metrics
			var disableEmulator = fontMetrics.IsVertical;
			// Vertical fonts take the emulated layout below, and the fragment records which layout
			// was used.
			fragment.AttachXmlFile = disableEmulator;

			for (int i = 0; i < glyphs.Count; i++)
			{
				var glyphCorners = glyphs[i].GlyphCorners;

				var typographicGlyphCorners = glyphs[i].TypographicGlyphCorners;

				if (!disableEmulator)
				{
					//Metrics not emulated
					charWidth = fontMetrics.GetCodeWidth(glyphs[i].GenerateAction);

					// Word spacing is added only for code 32 decoded as a single space, converted
					// to glyph units as WordSpacing × 1000 / FontSize.
					if (glyphs[i].GenerateAction == 32)
					{
						if (glyphs[i].Text == " ")
						{
							charWidth += graphicsState.WordSpacing * 1000 / graphicsState.FontSize;
						}
					}

					postionOffsetArray[2 * i] = position - glyphCorners[0].captionHandle;
					postionOffsetArray[2 * i + 1] = charWidth;

					// Corners run bottom-left, bottom-right, top-right, top-left. Example: size
					// 10, width 500, horizontal scaling 1 and start 0 give x from 0 to 5, and a
					// top at 7.5 with the default ascent of 750.
					glyphCorners[0].captionHandle = (position - glyphCorners[0].captionHandle) * scale * graphicsState.HorizontalScaling;
					glyphCorners[0].lastColor = 0;

					glyphCorners[1].captionHandle = glyphCorners[0].captionHandle + charWidth * scale * graphicsState.HorizontalScaling;
					glyphCorners[1].lastColor = 0;

					glyphCorners[2].captionHandle = glyphCorners[1].captionHandle;
					glyphCorners[2].lastColor = ascent * scale;

					glyphCorners[3].captionHandle = glyphCorners[0].captionHandle;
					glyphCorners[3].lastColor = ascent * scale;

					// The typographic box has the same x span but runs from descent to ascent.
					typographicGlyphCorners[0].captionHandle = glyphCorners[0].captionHandle;
					typographicGlyphCorners[0].lastColor = descent * scale;

					typographicGlyphCorners[1].captionHandle = glyphCorners[1].captionHandle;
					typographicGlyphCorners[1].lastColor = descent * scale;

					typographicGlyphCorners[2].captionHandle = typographicGlyphCorners[1].captionHandle;
					typographicGlyphCorners[2].lastColor = ascent * scale;

					typographicGlyphCorners[3].captionHandle = typographicGlyphCorners[0].captionHandle;
					typographicGlyphCorners[3].lastColor = ascent * scale;

					// The next glyph starts after this advance plus the character spacing in glyph
					// units.
					position += charWidth + graphicsState.CharacterSpacing * 1000 / graphicsState.FontSize;
				}
				else
				{
					//Metrics are emulated
					var emulatedMetrics = fontMetrics.GetVerticalMetrics(glyphs[i].GenerateAction);

					// In the vertical layout, the box is twice the second metric wide and centered
					// on x = 0, and every start offset is recorded as 0.
					charWidth = emulatedMetrics[1] * 2;

					postionOffsetArray[2 * i] = 0;
					postionOffsetArray[2 * i + 1] = charWidth;

					glyphCorners[0].captionHandle = -emulatedMetrics[1] * scale * graphicsState.HorizontalScaling;
					// Each glyph's y is offset by the running typographicPosition, shifted by the
					// third metric and the first corner's captionHandle.
					glyphCorners[0].lastColor = (-emulatedMetrics[2] + typographicPosition - glyphCorners[0].captionHandle) * scale;

					glyphCorners[1].captionHandle = glyphCorners[0].captionHandle + charWidth * scale * graphicsState.HorizontalScaling;
					glyphCorners[1].lastColor = glyphCorners[0].lastColor;

					glyphCorners[2].captionHandle = glyphCorners[1].captionHandle;
					glyphCorners[2].lastColor = glyphCorners[1].lastColor + emulatedMetrics[2] * scale;

					glyphCorners[3].captionHandle = glyphCorners[0].captionHandle;
					glyphCorners[3].lastColor = glyphCorners[0].lastColor + emulatedMetrics[2] * scale;

					typographicGlyphCorners[0].captionHandle = glyphCorners[0].captionHandle;
					typographicGlyphCorners[0].lastColor = glyphCorners[0].lastColor + (emulatedMetrics[0] + emulatedMetrics[2]) * scale;

					typographicGlyphCorners[1].captionHandle = glyphCorners[1].captionHandle;
					typographicGlyphCorners[1].lastColor = glyphCorners[0].lastColor + (emulatedMetrics[0] + emulatedMetrics[2]) * scale;

					typographicGlyphCorners[2].captionHandle = typographicGlyphCorners[1].captionHandle;
					typographicGlyphCorners[2].lastColor = glyphCorners[2].lastColor;

					typographicGlyphCorners[3].captionHandle = typographicGlyphCorners[0].captionHandle;
					typographicGlyphCorners[3].lastColor = glyphCorners[3].lastColor;

					double height = emulatedMetrics[0];

					// A glyph whose first metric is zero advances by minus the third metric
					// instead.
					if (height == 0)
					{
						height = -emulatedMetrics[2];
					}

					typographicPosition += height + graphicsState.CharacterSpacing * 1000 / graphicsState.FontSize;
				}

				// Both boxes are transformed in place into device space.
				matrix.TransformPoints(glyphCorners);

				matrix.TransformPoints(typographicGlyphCorners);
			}

			// The advance is the last glyph's start plus its width, and an empty fragment leaves
			// Tlm where it was. Example: last start 500, width 500, size 10 moves Tlm by 10.
			double textOffset = 0;
			if (glyphs.Count > 0)
			{
				textOffset = postionOffsetArray[postionOffsetArray.Length - 2] + postionOffsetArray[postionOffsetArray.Length - 1];
			}

			graphicsState.Tlm.Translate(textOffset * scale, 0);

			// The area filter runs after the advance, so dropping glyphs does not change where the
			// next text starts.
			if (options != null)
			{
				if (options.FindEditor != null)
				{
					postionOffsetArray = FilterGlyphsInArea(glyphs, options.FindEditor, options.IncludePartialMatches, postionOffsetArray);
				}
			}

			// Insert spaces between glyphs that are far apart.

			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			List<int> insertPositions = new List<int>();

			// A space goes before a glyph whose start lies more than 170 glyph units past the
			// previous glyph's end, unless either glyph is already a space. Example: previous
			// start 0 and width 500, next start 700, gives a gap of 200 and adds a space.
			for (int i = 0; i < postionOffsetArray.Length; i += 2)
			{
				if (i != 0)
				{
					if (postionOffsetArray[i] - (postionOffsetArray[i - 2] + postionOffsetArray[i - 1]) > 170)
					{
						//Do not add space if glyph contains only space char
						if (glyphs[i / 2].Text != " ")
						{
							//Do not add space if previous glyph contains only space char
							if (glyphs[(i - 2) / 2].Text != " ")
							{
								builder.Append(" ");

								insertPositions.Add(i / 2);
							}
						}
					}
				}

				builder.Append(glyphs[i / 2].Text);
			}
			
			// Each earlier insertion shifts later indices by one, hence + i. Stored positions 2
			// and 5 become 2 and 6.
			for (int i = 0; i < insertPositions.Count; i++)
			{
				InsertSpaceGlyph(glyphs, insertPositions[i] + i);
			}

			// The text and the glyph list carry the same inserted spaces, in the same places.
			fragment.Text = builder.ToString();
		}

		/// <summary>
		/// Allows to create fake glyph object
		/// </summary>
		/// <param name="glyphs">Glyphs where the space glyph is inserted.</param>
		/// <param name="insertPosition">Index of the inserted glyph.</param>
		private void InsertSpaceGlyph(PdfTextGlyphCollection glyphs, int insertPosition)
		{
			// The space glyph's box fills the gap, running from the previous glyph's right edge
			// (corners 1 and 2) to the next glyph's left edge (corners 0 and 3).
			var newFragment = new PdfTextGlyph();
			newFragment.Text = " ";
			newFragment.GenerateAction = 0;
			newFragment.DisconnectDeployment = 1;
			newFragment.GlyphCorners = new PdfPoint[4] { new PdfPoint(), new PdfPoint(), new PdfPoint(), new PdfPoint() };

			// At index 0, the box would start at x = 0 and end at the first glyph's left edge.
			if (insertPosition == 0)
			{
				newFragment.GlyphCorners[0].X = 0;
				newFragment.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;
				newFragment.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
				newFragment.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;
				newFragment.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
				newFragment.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;
				newFragment.GlyphCorners[3].X = 0;
				newFragment.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;

				newFragment.TypographicGlyphCorners[0].X = 0;
				newFragment.TypographicGlyphCorners[0].Y = glyphs[0].TypographicGlyphCorners[0].Y;
				newFragment.TypographicGlyphCorners[1].X = glyphs[0].TypographicGlyphCorners[0].X;
				newFragment.TypographicGlyphCorners[1].Y = glyphs[0].TypographicGlyphCorners[0].Y;
				newFragment.TypographicGlyphCorners[2].X = glyphs[0].TypographicGlyphCorners[3].X;
				newFragment.TypographicGlyphCorners[2].Y = glyphs[0].TypographicGlyphCorners[3].Y;
				newFragment.TypographicGlyphCorners[3].X = 0;
				newFragment.TypographicGlyphCorners[3].Y = glyphs[0].TypographicGlyphCorners[3].Y;
			}
			else
			{
				newFragment.GlyphCorners[0].X = glyphs[insertPosition - 1].GlyphCorners[1].X;
				newFragment.GlyphCorners[0].Y = glyphs[insertPosition - 1].GlyphCorners[1].Y;
				newFragment.GlyphCorners[1].X = glyphs[insertPosition].GlyphCorners[0].X;
				newFragment.GlyphCorners[1].Y = glyphs[insertPosition].GlyphCorners[0].Y;
				newFragment.GlyphCorners[2].X = glyphs[insertPosition].GlyphCorners[3].X;
				newFragment.GlyphCorners[2].Y = glyphs[insertPosition].GlyphCorners[3].Y;
				newFragment.GlyphCorners[3].X = glyphs[insertPosition - 1].GlyphCorners[2].X;
				newFragment.GlyphCorners[3].Y = glyphs[insertPosition - 1].GlyphCorners[2].Y;

				newFragment.TypographicGlyphCorners[0].X = glyphs[insertPosition - 1].TypographicGlyphCorners[1].X;
				newFragment.TypographicGlyphCorners[0].Y = glyphs[insertPosition - 1].TypographicGlyphCorners[1].Y;
				newFragment.TypographicGlyphCorners[1].X = glyphs[insertPosition].TypographicGlyphCorners[0].X;
				newFragment.TypographicGlyphCorners[1].Y = glyphs[insertPosition].TypographicGlyphCorners[0].Y;
				newFragment.TypographicGlyphCorners[2].X = glyphs[insertPosition].TypographicGlyphCorners[3].X;
				newFragment.TypographicGlyphCorners[2].Y = glyphs[insertPosition].TypographicGlyphCorners[3].Y;
				newFragment.TypographicGlyphCorners[3].X = glyphs[insertPosition - 1].TypographicGlyphCorners[2].X;
				newFragment.TypographicGlyphCorners[3].Y = glyphs[insertPosition - 1].TypographicGlyphCorners[2].Y;
			}

			glyphs.GenerateContext(insertPosition, newFragment);
		}

		/// <summary>
		/// Selects part of text that is located inside of passed rectangle area.
		/// </summary>
		/// <param name="glyphs">Glyphs to filter.</param>
		/// <param name="area">Rectangle area.</param>
		private double[] FilterGlyphsInArea(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool includePartialMatches, double[] positionOffsets)
		{
			// A glyph is kept when all four of its corners fall inside the area or, with partial
			// matches, when any one does; in that case the corner loop stops at the first hit.
			int cornersInArea = 0;
			List<double> adjustments = new List<double>(positionOffsets.Length);
			// Walking from the end and inserting each kept pair at the front keeps the surviving
			// offsets in their original order. Glyphs that fail are passed to BuildDrive with
			// their index.
			for (int i = glyphs.Count - 1; i >= 0; i--)
			{
				cornersInArea = 0;

				for (int j = 0; j < glyphs[i].GlyphCorners.Length; j++)
				{
					if (area.IsPointInRectangle(glyphs[i].GlyphCorners[j]))
					{
						cornersInArea++;

						if (includePartialMatches)
						{
							break;
						}
					}
				}

				if (cornersInArea == 4 || (cornersInArea > 0 && includePartialMatches))
				{
					adjustments.Insert(0, positionOffsets[2 * i]);
					adjustments.Insert(1, positionOffsets[2 * i + 1]);
				}
				else
				{
					glyphs.BuildDrive(i);
				}
			}

			positionOffsets = adjustments.ToArray();

			// Starts are rebased so the first kept glyph starts at 0, and widths stay as they are.
			// Example: kept starts 1200 and 1700 become 0 and 500. An empty result stays empty.
			if (positionOffsets.Length != 0)
			{
				var start = positionOffsets[0];

				for (int i = 0; i < positionOffsets.Length; i += 2)
				{
					positionOffsets[i] = positionOffsets[i] - start;
				}
			}

			return positionOffsets;
		}
	}
}
