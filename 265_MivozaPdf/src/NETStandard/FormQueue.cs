/*
 * Walks a PDF content stream operator by operator and turns text-showing operators into text
 * fragments, each with positioned glyph boxes, extracted text and the active marked-content ID.
 * The shared context, a DiskDesigner, supplies the current resources, the per-font decoders, the
 * font metrics cache and the extraction options. Graphics state is kept on the base stack. Most
 * handlers change the state on top of it in place. A font operator must come before text is shown,
 * because text with no processed font produces no fragment. Each fragment is decoded into glyphs,
 * added to the list, passed to the ExtractIcon hook, and then laid out by ChangeStub, which also
 * advances the text line matrix. Form XObjects are parsed by a TemplateService, and its fragments
 * are appended to this parser's list.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
	internal class FormQueue : PdfContentParser
{
	/// <summary>
	/// Fragments in the order they were produced, including those appended from nested forms;
	/// exposed through ToggleCommand.
	/// </summary>
	protected List<PdfTextFragment> urlMap;

	/// <summary>
	/// Set to the operator just handled, after every operator that passes IsValidOperator.
	/// </summary>
	private PdfContentStreamOperatorType lastOperator;

	/// <summary>
	/// Marked-content ID given to new fragments; -1 means none is active.
	/// </summary>
	private int markedContentId;

	/// <summary>
	/// Nesting count of marked-content sections opened while an ID is active; when it falls back to
	/// 0 the ID is cleared.
	/// </summary>
	private int markedContentDepth;

	internal List<PdfTextFragment> ToggleCommand
	{
		get
		{
			return this.urlMap;
		}
	}

	public FormQueue() : base((PdfContentStreamContainer)null)
	{
		this.urlMap = new List<PdfTextFragment>();
		this.lastOperator = PdfContentStreamOperatorType.Stroke;
		this.markedContentId = -1;
		this.markedContentDepth = 0;
	}

	/// <summary>
	/// Starts with the caller's state and marked-content ID, so text in a nested form keeps the ID
	/// that was active where the form was drawn.
	/// </summary>
	internal FormQueue(PdfContentStreamContainer container, PdfGraphicsState state, int contentId) : base(container, state)
	{
		this.urlMap = new List<PdfTextFragment>();
		this.lastOperator = PdfContentStreamOperatorType.Stroke;
		this.markedContentId = contentId;
		this.markedContentDepth = 0;
	}

	internal void EditToolbox(int contentId)
	{
		this.markedContentId = contentId;
	}

	/// <summary>
	/// Replaces the container that new fragments are created with.
	/// </summary>
	internal void SearchTextFile(PdfContentStreamContainer container)
	{
		base.contentStreamContainer = container;
	}

	/// <summary>
	/// Operators rejected by IsValidOperator are dropped entirely and do not update lastOperator;
	/// every other operator is dispatched on its type below.
	/// </summary>
	public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
	{
		if (!base.IsValidOperator(op, doubleOperands, objectOperands))
		{
			return;
		}
		DiskDesigner diskDesigner = base.context as DiskDesigner;
		PdfGraphicsState pdfGraphicsState = base.graphicsState.Peek();
		// The MCID comes from the property dictionary in operand 1 and is only adopted when no ID
		// is active, so an outer ID wins over inner ones. For example, BDC with MCID 5 gives id 5
		// at depth 1; a BMC raises the depth to 2; two EMCs bring it back to 0 and reset the id to
		// -1.
		if (op == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
		{
			if (objectOperands.Count > 1)
			{
				PdfCosDictionary pdfCosDictionary = objectOperands[1] as PdfCosDictionary;
				if (pdfCosDictionary != null)
				{
					int num = pdfCosDictionary.PublishAction(PdfNames.MCID, -1);
					if (num != -1 && this.markedContentId == -1)
					{
						this.markedContentId = num;
					}
				}
			}
			if (this.markedContentId != -1)
			{
				this.markedContentDepth++;
			}
		}
		else if (op == PdfContentStreamOperatorType.BeginMarkedContent)
		{
			// Untagged sections are counted only inside a tagged one, so each of their EMCs is
			// matched and does not end the outer section early.
			if (this.markedContentDepth > 0)
			{
				this.markedContentDepth++;
			}
		}
		else if (op == PdfContentStreamOperatorType.EndMarkedContent)
		{
			if (this.markedContentDepth > 0)
			{
				this.markedContentDepth--;
			}
			// An EMC at depth 0 also clears the ID, including one that a nested parser inherited
			// through its constructor.
			if (this.markedContentDepth == 0)
			{
				this.markedContentId = -1;
			}
		}
		else if (op == PdfContentStreamOperatorType.SaveGraphicsState)
		{
			// q pushes a copy of the current state. Because handlers modify the top entry, changes
			// made after q are discarded by the matching Q.
			base.graphicsState.Push(new PdfGraphicsState(pdfGraphicsState));
		}
		else if (op == PdfContentStreamOperatorType.RestoreGraphicsState)
		{
			PdfGraphicsState pdfGraphicsState2 = base.graphicsState.Pop();
		}
		else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
		{
			this.HandleConcatenateMatrix(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.BeginText)
		{
			this.HandleBeginText(pdfGraphicsState);
		}
		else if (op == PdfContentStreamOperatorType.SetTextMatrix)
		{
			this.HandleSetTextMatrix(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.MoveTextPosition)
		{
			this.HandleMoveTextPosition(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
		{
			this.HandleMoveTextPositionSetLeading(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.MoveStartNextTextLine)
		{
			this.HandleMoveStartNextTextLine(pdfGraphicsState);
		}
		else if (op == PdfContentStreamOperatorType.SetCharacterSpacing)
		{
			this.HandleSetCharacterSpacing(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.SetWordSpacing)
		{
			this.HandleSetWordSpacing(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.SetTextHorizontalScaling)
		{
			this.HandleSetTextHorizontalScaling(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.SetTextLeading)
		{
			this.HandleSetTextLeading(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.SetTextRendering)
		{
			this.HandleSetTextRendering(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.SetTextRise)
		{
			this.HandleSetTextRise(pdfGraphicsState, doubleOperands);
		}
		else if (op == PdfContentStreamOperatorType.BeginImage)
		{
			PdfVisualImage pdfVisualImage = this.HandleInlineImage(new PdfContentStreamContainer(diskDesigner.Resources as PdfCosDictionaryContainer), null, false, null);
		}
		else if (op == PdfContentStreamOperatorType.DisplayXObject)
		{
			// The XObject is looked up by name in the current resources. A form that is already
			// the current resources, or one of their /Parent ancestors, is skipped, which stops a
			// form from drawing itself recursively.
			diskDesigner = (base.context as DiskDesigner);
			PdfCosDictionary navigateWindow = diskDesigner.Resources;
			PdfCosName pdfCosName = objectOperands[0] as PdfCosName;
			PdfCosObject pdfCosObject = PdfContentStreamContainer.UncheckDockingPane(navigateWindow, PdfNames.XObject, pdfCosName);
			PdfCosStream pdfCosStream = pdfCosObject as PdfCosStream;
			if (pdfCosStream != null && !FormQueue.IsFormOnResourceChain(navigateWindow, pdfCosStream))
			{
				string subtype = pdfCosStream.DeployRegistry("/Subtype", "");
				if (subtype == "/Form")
				{
					// With a /Matrix, the form matrix is applied to a new state built from the
					// current one rather than to the current one. Without it, the current state
					// object itself goes to the nested parser.
					PdfCosArray pdfCosArray = pdfCosStream[PdfNames.Matrix] as PdfCosArray;
					if (pdfCosArray != null)
					{
						PdfMatrix m = new PdfMatrix(pdfCosArray.UnregisterDirectory());
						pdfGraphicsState = new PdfGraphicsState(pdfGraphicsState);
						pdfGraphicsState.CTM.Multiply(m);
					}
					PdfFormXObject pdfFormXObject = new PdfFormXObject(pdfCosStream);
					TemplateService templateService = new TemplateService(pdfFormXObject, pdfGraphicsState, this.markedContentId);
					// The /Parent link and Resources are set while the form is parsed, so
					// resource lookups can fall back to the outer resources and recursion can be
					// detected. Both are restored afterwards; an exception in ParseContent would
					// leave them changed.
					pdfCosStream[PdfNames.Parent] = navigateWindow;
					diskDesigner.Resources = pdfCosStream;
					templateService.Context = diskDesigner;
					templateService.ParseContent(pdfCosStream.DecodedStream, true, true);
					pdfCosStream[PdfNames.Parent] = null;
					diskDesigner.Resources = navigateWindow;
					// Fragments from the form are appended after those already collected, keeping
					// drawing order.
					for (int i = 0; i < templateService.ToggleCommand.Count; i++)
					{
						this.urlMap.Add(templateService.ToggleCommand[i]);
					}
				}
			}
		}
		else if (op == PdfContentStreamOperatorType.SetTextFontAndSize)
		{
			diskDesigner = (base.context as DiskDesigner);
			// Tf takes the font name from operand 0 and the size from operand 1.
			pdfGraphicsState.FontSize = doubleOperands[1];
			PdfCosName pdfCosName2 = objectOperands[0] as PdfCosName;
			pdfGraphicsState.FontDictionaryID = ((pdfCosName2 != null) ? pdfCosName2.Value : "");
			pdfGraphicsState.FontDictionary = (PdfContentStreamContainer.UncheckDockingPane(diskDesigner.Resources, PdfNames.Font, pdfCosName2) as PdfCosDictionary);
			if (pdfGraphicsState.FontDictionary == null)
			{
				// When the named font is not in the resources, a Helvetica Type1 WinAnsi
				// dictionary is built in its place, so later text still has a font to decode with.
				pdfGraphicsState.FontDictionary = new PdfCosDictionaryContainer();
				pdfGraphicsState.FontDictionary[PdfNames.Type] = PdfNames.Font;
				pdfGraphicsState.FontDictionary[PdfNames.Subtype] = PdfNames.Type1;
				pdfGraphicsState.FontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
				pdfGraphicsState.FontDictionary[PdfNames.BaseFont] = new PdfCosName("/Helvetica");
			}
			// A decoder is created once per font dictionary and reused for every later string in
			// that font.
			if (!diskDesigner.ProcessedFonts.ContainsKey(pdfGraphicsState.FontDictionary))
			{
				diskDesigner.ProcessedFonts[pdfGraphicsState.FontDictionary] = new StoreEditor(pdfGraphicsState.FontDictionary, diskDesigner.SortAspect);
			}
			if (!diskDesigner.FontMetricsCache.ContainsKey(pdfGraphicsState.FontDictionary))
			{
				PdfFontMetrics pdfFontMetrics = PdfFontMetrics.OrderTemplate(pdfGraphicsState.FontDictionary, diskDesigner.ProcessedFonts[pdfGraphicsState.FontDictionary].SortCommand);
				// Only non-null metrics are cached. A font without metrics is looked up again on
				// its next Tf, and its fragments are never laid out by ChangeStub.
				if (pdfFontMetrics != null)
				{
					diskDesigner.FontMetricsCache[pdfGraphicsState.FontDictionary] = pdfFontMetrics;
				}
			}
		}
		else if (op == PdfContentStreamOperatorType.ShowText)
		{
			PdfCosString textString = objectOperands[0] as PdfCosString;
			this.RemoveTextFile(pdfGraphicsState, diskDesigner, textString, op, this.markedContentId);
		}
		else if (op == PdfContentStreamOperatorType.ShowText3)
		{
			// The ' operator moves to the next line before showing the string.
			this.HandleMoveStartNextTextLine(pdfGraphicsState);
			PdfCosString textString2 = objectOperands[0] as PdfCosString;
			this.RemoveTextFile(pdfGraphicsState, diskDesigner, textString2, op, this.markedContentId);
		}
		else if (op == PdfContentStreamOperatorType.ShowText4)
		{
			// The " operator sets word spacing from operand 0 and character spacing from operand 1
			// before moving to the next line, so the new spacing already applies to this string.
			pdfGraphicsState.WordSpacing = doubleOperands[0];
			pdfGraphicsState.CharacterSpacing = doubleOperands[1];
			this.HandleMoveStartNextTextLine(pdfGraphicsState);
			PdfCosString textString3 = objectOperands[0] as PdfCosString;
			this.RemoveTextFile(pdfGraphicsState, diskDesigner, textString3, op, this.markedContentId);
		}
		else if (op == PdfContentStreamOperatorType.ShowText2)
		{
			// For TJ, each string in the array is decoded into glyphs, and each number is a
			// positioning adjustment in thousandths of the font size.
			PdfCosArray pdfCosArray2 = objectOperands[0] as PdfCosArray;
			diskDesigner = (base.context as DiskDesigner);
			if (pdfGraphicsState.FontDictionary != null)
			{
				if (diskDesigner.ProcessedFonts.ContainsKey(pdfGraphicsState.FontDictionary))
				{
					List<PdfTextGlyph> list = new List<PdfTextGlyph>();
					StoreEditor storeEditor = diskDesigner.ProcessedFonts[pdfGraphicsState.FontDictionary];
					// num2 is the running sum of all adjustments so far, num3 only those seen
					// since the last string.
					double num2 = 0.0;
					double num3 = 0.0;
					for (int j = 0; j < pdfCosArray2.Length; j++)
					{
						PdfCosString pdfCosString = pdfCosArray2[j] as PdfCosString;
						if (pdfCosString != null)
						{
							List<PdfTextGlyph> list2 = storeEditor.BatchBuildIcon(pdfCosString.BinaryValue);
							for (int l = 0; l < list2.Count; l++)
							{
								// The running adjustment is parked in each glyph's first corner X,
								// and ChangeStub subtracts it from the pen position. In [(AB) -200
								// (C)], A and B carry 0 and C carries -200, so C starts 200 units
								// further right.
								list2[l].GlyphCorners[0].X = num2;
							}
							// num3 restarts after each string, so only the numbers after the last
							// string remain in it.
							num3 = 0.0;
							list.AddRange(list2);
						}
						else
						{
							PdfCosNumber pdfCosNumber = pdfCosArray2[j] as PdfCosNumber;
							if (pdfCosNumber != null)
							{
								num2 += pdfCosNumber.Value;
								num3 += pdfCosNumber.Value;
							}
						}
					}
					PdfMatrix pdfMatrix = new PdfMatrix(pdfGraphicsState.CTM);
					pdfMatrix.Multiply(pdfGraphicsState.Tm);
					PdfPoint scaleFactor = pdfMatrix.GetScaleFactor();
					PdfTextFragment pdfTextFragment = new PdfTextFragment(base.contentStreamContainer);
					pdfTextFragment.FontSize = pdfGraphicsState.FontSize;
					// The transformed size is the font size times the vertical scale of CTM×Tm;
					// for example, size 12 under a matrix scaled by 2 gives 24.
					pdfTextFragment.TransformedFontSize = pdfGraphicsState.FontSize * scaleFactor.Y;
					pdfTextFragment.PostScriptFontName = pdfGraphicsState.GetFontBaseName();
					pdfTextFragment.DisposeAddin = pdfGraphicsState.FontDictionary;
					pdfTextFragment.Glyphs = new PdfTextGlyphCollection(list);
					pdfTextFragment.MarkedContentIdentifier = this.markedContentId;
					this.urlMap.Add(pdfTextFragment);
					this.ExtractIcon(pdfTextFragment, pdfGraphicsState);
					if (diskDesigner.FontMetricsCache.ContainsKey(pdfGraphicsState.FontDictionary))
					{
						PdfFontMetrics pdfFontMetrics2 = diskDesigner.FontMetricsCache[pdfGraphicsState.FontDictionary];
						this.ChangeStub(pdfTextFragment, pdfGraphicsState, pdfFontMetrics2, diskDesigner.TextExtractionOptions);
					}
					// ChangeStub advances the line matrix only to the end of the last glyph, so
					// trailing adjustments are applied here. A trailing 50 at size 10 moves it by
					// -0.5.
					if (num3 != 0.0)
					{
						pdfGraphicsState.Tlm.Translate(-num3 * pdfGraphicsState.FontSize / 1000.0, 0.0);
					}
				}
			}
		}
		this.lastOperator = op;
	}

	/// <summary>
	/// Produces nothing when no font is set or the font has no decoder. When it does produce a
	/// fragment, the fragment is added to the list before the hook and the layout run, so both
	/// change the listed object.
	/// </summary>
	protected internal virtual void RemoveTextFile(PdfGraphicsState state, DiskDesigner designer, PdfCosString textString, PdfContentStreamOperatorType op, int contentId)
	{
		byte[] binaryValue = textString.BinaryValue;
		if (state.FontDictionary != null)
		{
			if (designer.ProcessedFonts.ContainsKey(state.FontDictionary))
			{
				List<PdfTextGlyph> list = designer.ProcessedFonts[state.FontDictionary].BatchBuildIcon(binaryValue);
				PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
				pdfMatrix.Multiply(state.Tm);
				PdfPoint scaleFactor = pdfMatrix.GetScaleFactor();
				PdfTextFragment pdfTextFragment = new PdfTextFragment(base.contentStreamContainer);
				pdfTextFragment.FontSize = state.FontSize;
				pdfTextFragment.TransformedFontSize = state.FontSize * scaleFactor.Y;
				pdfTextFragment.PostScriptFontName = state.GetFontBaseName();
				pdfTextFragment.DisposeAddin = state.FontDictionary;
				pdfTextFragment.Glyphs = new PdfTextGlyphCollection(list);
				pdfTextFragment.MarkedContentIdentifier = contentId;
				this.urlMap.Add(pdfTextFragment);
				this.ExtractIcon(pdfTextFragment, state);
				if (designer.FontMetricsCache.ContainsKey(state.FontDictionary))
				{
					PdfFontMetrics pdfFontMetrics = designer.FontMetricsCache[state.FontDictionary];
					this.ChangeStub(pdfTextFragment, state, pdfFontMetrics, designer.TextExtractionOptions);
				}
			}
		}
	}

	/// <summary>
	/// Empty hook that runs after a fragment is listed and before its glyphs are laid out;
	/// subclasses can use it to inspect or change the fragment.
	/// </summary>
	protected virtual void ExtractIcon(PdfTextFragment fragment, PdfGraphicsState state)
	{
	}

	/// <summary>
	/// Walks /Parent links up from the given resources, comparing each by reference with the form.
	/// The visited set ends the walk if the links form a cycle.
	/// </summary>
	private static bool IsFormOnResourceChain(PdfCosDictionary resources, PdfCosStream form)
	{
		HashSet<PdfCosDictionary> visited = new HashSet<PdfCosDictionary>();
		for (PdfCosDictionary current = resources; current != null && visited.Add(current); current = current[PdfNames.Parent] as PdfCosDictionary)
		{
			if (object.ReferenceEquals(current, form))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays glyphs out in glyph space, in thousandths of the font size: num6 converts to text
	/// space, and CTM×Tlm, shifted by the text rise, maps the boxes onto the page. array keeps, for
	/// each glyph, its start offset and width in thousandths, and these pairs drive the line
	/// advance, the area filter and space detection.
	/// </summary>
	protected void ChangeStub(PdfTextFragment fragment, PdfGraphicsState state, PdfFontMetrics fontMetrics, PdfTextExtractionOptions options)
	{
		fragment.FontMetrics = fontMetrics;
		PdfTextGlyphCollection glyphs = fragment.Glyphs;
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		// A missing ascent of 1 or less falls back to 750, and a descent that is not negative
		// becomes 0.
		double num4 = (fontMetrics.Ascent > 1.0) ? fontMetrics.Ascent : 750.0;
		double num5 = (fontMetrics.Descent < 0.0) ? fontMetrics.Descent : 0.0;
		double num6 = state.FontSize / 1000.0;
		double[] array = new double[glyphs.Count * 2];
		PdfMatrix pdfMatrix = new PdfMatrix(state.CTM);
		pdfMatrix.Multiply(state.Tlm);
		pdfMatrix.Translate(0.0, state.TextRise);
		bool cleanDrive = fontMetrics.CleanDrive;
		fragment.SortAspect = cleanDrive;
		for (int i = 0; i < glyphs.Count; i++)
		{
			PdfPoint[] glyphCorners = glyphs[i].GlyphCorners;
			PdfPoint[] typographicGlyphCorners = glyphs[i].TypographicGlyphCorners;
			if (!cleanDrive)
			{
				// Horizontal layout: the width comes from the metrics for the glyph code. Code 32
				// decoding to a space also gets word spacing; for example, Tw 2 at size 10 adds
				// 200.
				num3 = fontMetrics.ResolveOptions(glyphs[i].DisconnectOutline);
				if (glyphs[i].DisconnectOutline == 32)
				{
					if (glyphs[i].Text == " ")
					{
						num3 += state.WordSpacing * 1000.0 / state.FontSize;
					}
				}
				array[2 * i] = num - glyphCorners[0].X;
				array[2 * i + 1] = num3;
				// At size 12 with pen 0 and width 500, the box runs from X 0 to 6 (times
				// HorizontalScaling as stored) and from Y 0 to 9 with the 750 ascent. The
				// typographic box instead starts at the descent.
				glyphCorners[0].X = (num - glyphCorners[0].X) * num6 * state.HorizontalScaling;
				glyphCorners[0].Y = 0.0;
				glyphCorners[1].X = glyphCorners[0].X + num3 * num6 * state.HorizontalScaling;
				glyphCorners[1].Y = 0.0;
				glyphCorners[2].X = glyphCorners[1].X;
				glyphCorners[2].Y = num4 * num6;
				glyphCorners[3].X = glyphCorners[0].X;
				glyphCorners[3].Y = num4 * num6;
				typographicGlyphCorners[0].X = glyphCorners[0].X;
				typographicGlyphCorners[0].Y = num5 * num6;
				typographicGlyphCorners[1].X = glyphCorners[1].X;
				typographicGlyphCorners[1].Y = num5 * num6;
				typographicGlyphCorners[2].X = typographicGlyphCorners[1].X;
				typographicGlyphCorners[2].Y = num4 * num6;
				typographicGlyphCorners[3].X = typographicGlyphCorners[0].X;
				typographicGlyphCorners[3].Y = num4 * num6;
				// The pen moves by the glyph width plus the character spacing converted to
				// thousandths.
				num = num + num3 + state.CharacterSpacing * 1000.0 / state.FontSize;
			}
			else
			{
				// Vertical layout uses the three values from ConnectProcess. Here num2 moves the
				// pen down the Y axis, and every start offset is recorded as 0, so no gaps, and
				// therefore no inferred spaces, arise in this mode.
				double[] array2 = fontMetrics.ConnectProcess(glyphs[i].DisconnectOutline);
				num3 = array2[1] * 2.0;
				array[2 * i] = 0.0;
				array[2 * i + 1] = num3;
				glyphCorners[0].X = -array2[1] * num6 * state.HorizontalScaling;
				glyphCorners[0].Y = (-array2[2] + num2 - glyphCorners[0].X) * num6;
				glyphCorners[1].X = glyphCorners[0].X + num3 * num6 * state.HorizontalScaling;
				glyphCorners[1].Y = glyphCorners[0].Y;
				glyphCorners[2].X = glyphCorners[1].X;
				glyphCorners[2].Y = glyphCorners[1].Y + array2[2] * num6;
				glyphCorners[3].X = glyphCorners[0].X;
				glyphCorners[3].Y = glyphCorners[0].Y + array2[2] * num6;
				typographicGlyphCorners[0].X = glyphCorners[0].X;
				typographicGlyphCorners[0].Y = glyphCorners[0].Y + (array2[0] + array2[2]) * num6;
				typographicGlyphCorners[1].X = glyphCorners[1].X;
				typographicGlyphCorners[1].Y = glyphCorners[0].Y + (array2[0] + array2[2]) * num6;
				typographicGlyphCorners[2].X = typographicGlyphCorners[1].X;
				typographicGlyphCorners[2].Y = glyphCorners[2].Y;
				typographicGlyphCorners[3].X = typographicGlyphCorners[0].X;
				typographicGlyphCorners[3].Y = glyphCorners[3].Y;
				double num7 = array2[0];
				if (num7 == 0.0)
				{
					num7 = -array2[2];
				}
				// When the first value is 0, the advance falls back to the negated third value.
				num2 = num2 + num7 + state.CharacterSpacing * 1000.0 / state.FontSize;
			}
			pdfMatrix.TransformPoints(glyphCorners);
			pdfMatrix.TransformPoints(typographicGlyphCorners);
		}
		double num8 = 0.0;
		if (glyphs.Count > 0)
		{
			// The line advances to the end of the last glyph; for example, offset 1500 plus width
			// 500 at size 12 gives 24. With no glyphs it does not move.
			num8 = array[array.Length - 2] + array[array.Length - 1];
		}
		state.Tlm.Translate(num8 * num6, 0.0);
		if (options != null)
		{
			if (options.ExtractProcess != null)
			{
				// Glyphs that fail the area test are dropped from the offsets, and the remaining
				// offsets are rebased so that the first one kept is 0.
				array = this.FilterGlyphsByArea(glyphs, options.ExtractProcess, options.IncludePartialMatches, array);
			}
		}
		StringBuilder stringBuilder = new StringBuilder();
		List<int> list = new List<int>();
		for (int j = 0; j < array.Length; j += 2)
		{
			if (j != 0)
			{
				// A gap of more than 170 thousandths between a glyph's start and the end of the
				// one before it inserts a space, unless either glyph is already a space. For
				// example, a glyph ending at 500 followed by one starting at 700 leaves a gap of
				// 200, which inserts one.
				if (array[j] - (array[j - 2] + array[j - 1]) > 170.0)
				{
					if (glyphs[j / 2].Text != " ")
					{
						if (glyphs[(j - 2) / 2].Text != " ")
						{
							stringBuilder.Append(" ");
							list.Add(j / 2);
						}
					}
				}
			}
			stringBuilder.Append(glyphs[j / 2].Text);
		}
		for (int k = 0; k < list.Count; k++)
		{
			// Each earlier insertion shifts later glyphs one place, so the recorded index is
			// offset by the number of spaces already inserted.
			this.InsertSpaceGlyph(glyphs, list[k] + k);
		}
		fragment.Text = stringBuilder.ToString();
	}

	/// <summary>
	/// Builds a space glyph that fills the gap between the right edge of the glyph before and the
	/// left edge of the glyph at index, in both box kinds, and hands it to AllocatePath at that
	/// index.
	/// </summary>
	private void InsertSpaceGlyph(PdfTextGlyphCollection glyphs, int index)
	{
		PdfTextGlyph pdfTextGlyph = new PdfTextGlyph();
		pdfTextGlyph.Text = " ";
		pdfTextGlyph.DisconnectOutline = 0;
		pdfTextGlyph.SortGroup = 1;
		pdfTextGlyph.GlyphCorners = new PdfPoint[]
		{
			new PdfPoint(),
			new PdfPoint(),
			new PdfPoint(),
			new PdfPoint()
		};
		// With no glyph before it, the space spans from X 0 to the left edge of the first glyph.
		if (index == 0)
		{
			pdfTextGlyph.GlyphCorners[0].X = 0.0;
			pdfTextGlyph.GlyphCorners[0].Y = glyphs[0].GlyphCorners[0].Y;
			pdfTextGlyph.GlyphCorners[1].X = glyphs[0].GlyphCorners[0].X;
			pdfTextGlyph.GlyphCorners[1].Y = glyphs[0].GlyphCorners[0].Y;
			pdfTextGlyph.GlyphCorners[2].X = glyphs[0].GlyphCorners[3].X;
			pdfTextGlyph.GlyphCorners[2].Y = glyphs[0].GlyphCorners[3].Y;
			pdfTextGlyph.GlyphCorners[3].X = 0.0;
			pdfTextGlyph.GlyphCorners[3].Y = glyphs[0].GlyphCorners[3].Y;
			pdfTextGlyph.TypographicGlyphCorners[0].X = 0.0;
			pdfTextGlyph.TypographicGlyphCorners[0].Y = glyphs[0].TypographicGlyphCorners[0].Y;
			pdfTextGlyph.TypographicGlyphCorners[1].X = glyphs[0].TypographicGlyphCorners[0].X;
			pdfTextGlyph.TypographicGlyphCorners[1].Y = glyphs[0].TypographicGlyphCorners[0].Y;
			pdfTextGlyph.TypographicGlyphCorners[2].X = glyphs[0].TypographicGlyphCorners[3].X;
			pdfTextGlyph.TypographicGlyphCorners[2].Y = glyphs[0].TypographicGlyphCorners[3].Y;
			pdfTextGlyph.TypographicGlyphCorners[3].X = 0.0;
			pdfTextGlyph.TypographicGlyphCorners[3].Y = glyphs[0].TypographicGlyphCorners[3].Y;
		}
		else
		{
			pdfTextGlyph.GlyphCorners[0].X = glyphs[index - 1].GlyphCorners[1].X;
			pdfTextGlyph.GlyphCorners[0].Y = glyphs[index - 1].GlyphCorners[1].Y;
			pdfTextGlyph.GlyphCorners[1].X = glyphs[index].GlyphCorners[0].X;
			pdfTextGlyph.GlyphCorners[1].Y = glyphs[index].GlyphCorners[0].Y;
			pdfTextGlyph.GlyphCorners[2].X = glyphs[index].GlyphCorners[3].X;
			pdfTextGlyph.GlyphCorners[2].Y = glyphs[index].GlyphCorners[3].Y;
			pdfTextGlyph.GlyphCorners[3].X = glyphs[index - 1].GlyphCorners[2].X;
			pdfTextGlyph.GlyphCorners[3].Y = glyphs[index - 1].GlyphCorners[2].Y;
			pdfTextGlyph.TypographicGlyphCorners[0].X = glyphs[index - 1].TypographicGlyphCorners[1].X;
			pdfTextGlyph.TypographicGlyphCorners[0].Y = glyphs[index - 1].TypographicGlyphCorners[1].Y;
			pdfTextGlyph.TypographicGlyphCorners[1].X = glyphs[index].TypographicGlyphCorners[0].X;
			pdfTextGlyph.TypographicGlyphCorners[1].Y = glyphs[index].TypographicGlyphCorners[0].Y;
			pdfTextGlyph.TypographicGlyphCorners[2].X = glyphs[index].TypographicGlyphCorners[3].X;
			pdfTextGlyph.TypographicGlyphCorners[2].Y = glyphs[index].TypographicGlyphCorners[3].Y;
			pdfTextGlyph.TypographicGlyphCorners[3].X = glyphs[index - 1].TypographicGlyphCorners[2].X;
			pdfTextGlyph.TypographicGlyphCorners[3].Y = glyphs[index - 1].TypographicGlyphCorners[2].Y;
		}
		glyphs.AllocatePath(index, pdfTextGlyph);
	}

	/// <summary>
	/// The walk runs backward, and each kept pair is inserted at the front, so the kept offsets
	/// stay in glyph order. A glyph is kept when all four corners are inside the area, or, in
	/// partial mode, when any one is. Others are passed to SortCommand and their offsets are
	/// dropped.
	/// </summary>
	private double[] FilterGlyphsByArea(PdfTextGlyphCollection glyphs, PdfStandardRectangle area, bool includePartialMatches, double[] offsets)
	{
		int num = 0;
		List<double> list = new List<double>(offsets.Length);
		for (int i = glyphs.Count - 1; i >= 0; i--)
		{
			num = 0;
			for (int j = 0; j < glyphs[i].GlyphCorners.Length; j++)
			{
				if (area.IsPointInRectangle(glyphs[i].GlyphCorners[j]))
				{
					num++;
					if (includePartialMatches)
					{
						break;
					}
				}
			}
			if (num == 4 || (num > 0 & includePartialMatches))
			{
				list.Insert(0, offsets[2 * i]);
				list.Insert(1, offsets[2 * i + 1]);
			}
			else
			{
				glyphs.SortCommand(i);
			}
		}
		offsets = list.ToArray();
		// Only start offsets are rebased, and widths stay as they are; for example, kept starts
		// 300 and 500 become 0 and 200.
		if (offsets.Length != 0)
		{
			double num2 = offsets[0];
			for (int i = 0; i < offsets.Length; i += 2)
			{
				offsets[i] -= num2;
			}
		}
		return offsets;
	}
}
}
