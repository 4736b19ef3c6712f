using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Represents PDF form field text extractor.
	/// </summary>
	internal partial class TemplateService : FormQueue
	{
		/// <summary>
		/// Initializes new instance of the <see cref="TemplateService"/> class.
		/// </summary>
		public TemplateService()
		{
		}


		/// <summary>
		/// Initializes new instance of the <see cref="TemplateService"/> class.
		/// </summary>
		internal TemplateService(PdfContentStreamContainer container, PdfGraphicsState initialState, int level)
			: base(container, initialState, level)
		{
		}

		/// <summary>
		/// Handles PDF content stream operator.
		/// </summary>
		/// <param name="op">PDF content stream operator to handle</param>
		/// <param name="doubleOperands">The array of double operands</param>
		/// <param name="objectOperands">THe list of object operands</param>
		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// check if operator is valid
			if (!IsValidOperator(op, doubleOperands, objectOperands))
			{
				// An operator that fails validation is dropped without changing the graphics
				// state, so later operators see the state as it was before it.
				return;
			}


			// handling context.
			DiskDesigner handlingContext = context as DiskDesigner;


			// current PDF graphics state.
			PdfGraphicsState currentState = graphicsState.Peek();


			// SetStrokeColorSpace operator requires special way to handle the color space for proper automatic interpretation of the stroke color space.
			if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				// The colour space name is resolved against the current resources, so the handling
				// context must be a DiskDesigner whose resources are set before any page operator
				// arrives; a null name passes through unchanged.
				HandleSetStrokeColorSpace(currentState, handlingContext.Resources, objectOperands[0] as PdfCosName);
			}


			// SetFillColorSpace operator requires special way to handle the color space for proper automatic interpretation of the fill color space.
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(currentState, handlingContext.Resources, objectOperands[0] as PdfCosName);
			}


			// SetStrokeColor and SetStrokeColorN operators require special way to handle the stroke color.
			else if (op == PdfContentStreamOperatorType.SetStrokeColor || op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				// SetStrokeColorN is handled the same way as SetStrokeColor, so only the numeric
				// operands reach the state and a pattern name in the object operands is not passed
				// on here.
				HandleSetStrokeColor(currentState, doubleOperands);
			}


			// SetFillColor and SetFillColorN operators require special way to handle the fill color.
			else if (op == PdfContentStreamOperatorType.SetFillColor || op == PdfContentStreamOperatorType.SetFillColorN)
			{
				// SetFillColorN likewise passes only the numeric operands, so any pattern name in
				// the object operands is not used at this point.
				HandleSetFillColor(currentState, doubleOperands);
			}


			// SetRgbStroke operator requires special processing to handle the RGB stroke color.
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(currentState, doubleOperands);
			}


			// SetRgbFill operator requires special processing to handle RGB fill color.
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(currentState, doubleOperands);
			}


			// SetCmykStroke operator requires special processing to handle CMYK stroke color.
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(currentState, doubleOperands);
			}


			// SetCmykFill operator requires special processing to handle CMYK fill color.
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(currentState, doubleOperands);
			}


			// SetGrayStroke  operator requires special processing to handle gray stroke color.
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(currentState, doubleOperands);
			}


			// SetGrayFill  operator requires special processing to handle grey fill color.
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(currentState, doubleOperands);
			}


			// ConcatenateMatrix  operator.
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				// The matrix is applied to the state on top of the stack, so the change ends when
				// that state is popped.
				HandleConcatenateMatrix(currentState, doubleOperands);
			}


			// SetLineWidth  operator.
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(currentState, doubleOperands);
			}


			// SetLineCap  operator.
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(currentState, doubleOperands);
			}


			// SetLineJoin  operator.
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(currentState, doubleOperands);
			}


			// for all other operators.
			else
			{
				// Every operator not listed above, including state save and restore and the text
				// operators, keeps the base class behaviour.
				base.HandleOperator(op, doubleOperands, objectOperands);
			}
		}

		/// <summary>
		/// Sets the brush and pen of a text fragment from the graphics state during text handling.
		/// </summary>
		/// <param name="fragment">The currect <see cref="PdfTextFragment"/> being populated.</param>
		/// <param name="state">The current PDF graphics state.</param>
		protected override void ExtractIcon(PdfTextFragment fragment, PdfGraphicsState state)
		{
			// processing fill color.
			if (state.TextRenderingMode == PdfTextRenderingMode.FillText || state.TextRenderingMode == PdfTextRenderingMode.FillAndClipText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				// With no fill colour space or colour the brush is left untouched, so a fragment
				// drawn in a filling mode may end up with no brush.
				if (state.FillColorSpace != null && state.FillColor != null)
				{
					if (state.FillColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						// The converted colour is cast with "as", so a value that is not a
						// PdfPatternColor reaches the pattern brush as null.
						fragment.Brush = new PdfPatternBrush(state.FillColorSpace.CreateColor(state.FillColor) as PdfPatternColor);
					}
					else
					{
						fragment.Brush = new PdfBrush(state.FillColorSpace.CreateColor(state.FillColor));
					}
				}
			}


			// processing stroke color.
			if (state.TextRenderingMode == PdfTextRenderingMode.StrokeText || state.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeText || state.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				// Invisible and clip-only rendering modes match neither check, so the fragment
				// gets neither a brush nor a pen.
				if (state.StrokeColorSpace != null && state.StrokeColor != null)
				{
					if (state.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
					{
						// The pen width is the line width at the moment the text is drawn, so a
						// later SetLineWidth does not change fragments that were already
						// extracted.
						fragment.Pen = new PdfPatternPen(state.StrokeColorSpace.CreateColor(state.StrokeColor) as PdfPatternColor, state.LineWidth);
					}
					else
					{
						fragment.Pen = new PdfPen(state.StrokeColorSpace.CreateColor(state.StrokeColor), state.LineWidth);
					}

					// The cap and join are copied after the pen is built, whichever of the two pen
					// types was created, so both kinds carry the same stroke styling.
					fragment.Pen.LineCap = state.LineCap;
					fragment.Pen.LineJoin = state.LineJoin;
				}
			}
		}
	}
}
