/*
 * Extends the text-fragment parser so that each extracted fragment also records the paint it was
 * drawn with. HandleOperator handles the color-space, color, line-style and matrix operators
 * itself. It applies them to the graphics state on top of the stack and passes every other
 * operator to the base parser, which builds the fragments. When the base parser creates a
 * fragment, it calls SetFragmentAppearance. That method turns the current fill and stroke settings
 * into a brush and a pen, according to the text rendering mode.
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
	/// <summary>
	/// The base parser creates this variant for every form XObject it enters, so text inside forms
	/// is also given colors.
	/// </summary>
	internal class ColoredTextFragmentParser : TextFragmentParser
	{
		public ColoredTextFragmentParser()
		{ }
		
		/// <summary>
		/// Starts from a graphics state supplied by the caller. For form XObjects, the base parser
		/// passes a state that already has the form's matrix applied when the form has one.
		/// </summary>
		internal ColoredTextFragmentParser(PdfGraphicsState initialState) 
			: base(initialState)
		{ }

		public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
		{
			// Operators rejected by IsValidOperator are dropped here and never reach the base
			// parser.
			if (!IsValidOperator(op, doubleOperands, objectOperands))
			{
				return;
			}

			// Color-space names are resolved against the factory's current resources
			// (AttachXmlFile). The base parser switches these to a form's own stream while that
			// form is parsed.
			var factory = context as ToolboxFactory;

			var graphicsState = this.graphicsState.Peek();

			if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
			{
				HandleSetStrokeColorSpace(graphicsState, factory.AttachXmlFile, objectOperands[0] as PdfCosName);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
			{
				HandleSetFillColorSpace(graphicsState, factory.AttachXmlFile, objectOperands[0] as PdfCosName);
			}
			else if (op == PdfContentStreamOperatorType.SetStrokeColor || op == PdfContentStreamOperatorType.SetStrokeColorN)
			{
				HandleSetStrokeColor(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetFillColor || op == PdfContentStreamOperatorType.SetFillColorN)
			{
				HandleSetFillColor(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetRgbStroke)
			{
				HandleSetRgbStroke(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetRgbFill)
			{
				HandleSetRgbFill(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykStroke)
			{
				HandleSetCmykStroke(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetCmykFill)
			{
				HandleSetCmykFill(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayStroke)
			{
				HandleSetGrayStroke(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetGrayFill)
			{
				HandleSetGrayFill(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.ConcatenateMatrix)
			{
				HandleConcatenateMatrix(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineWidth)
			{
				HandleSetLineWidth(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineCap)
			{
				HandleSetLineCap(graphicsState, doubleOperands);
			}
			else if (op == PdfContentStreamOperatorType.SetLineJoin)
			{
				HandleSetLineJoin(graphicsState, doubleOperands);
			}
			else
			{
				// Text showing, font selection, save/restore and everything else not matched above
				// go to the base parser.
				base.HandleOperator(op, doubleOperands, objectOperands);
			}
		}

		protected override void SetFragmentAppearance(PdfTextFragment fragment, PdfGraphicsState graphicsState)
		{
			// Fill modes (plain fill, fill with clip, fill and stroke, and its clipping form) set
			// a brush. A fragment gets no brush when the fill color space or the fill color is
			// null.
			if (graphicsState.TextRenderingMode == PdfTextRenderingMode.FillText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.FillAndClipText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				if (graphicsState.FillColorSpace != null)
				{
					if (graphicsState.FillColor != null)
					{
						// A Pattern color space yields a pattern brush built from the color cloned
						// through the space; any other space yields a plain brush.
						if (graphicsState.FillColorSpace.Type == PdfColorSpaceType.Pattern)
						{
							fragment.Brush = new PdfPatternBrush(graphicsState.FillColorSpace.CloneDevice(graphicsState.FillColor) as PdfPatternColor);
						}
						else
						{
							fragment.Brush = new PdfBrush(graphicsState.FillColorSpace.CloneDevice(graphicsState.FillColor));
						}
					}
				}
			}

			// Modes that include stroking set a pen, so the fill-and-stroke modes pass both checks
			// and get both a brush and a pen.
			if (graphicsState.TextRenderingMode == PdfTextRenderingMode.StrokeText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.StrokeAndClipText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.FillStrokeText ||
			graphicsState.TextRenderingMode == PdfTextRenderingMode.FillStrokeAndClipText)
			{
				if (graphicsState.StrokeColorSpace != null)
				{
					if (graphicsState.StrokeColor != null)
					{
						if (graphicsState.StrokeColorSpace.Type == PdfColorSpaceType.Pattern)
						{
							// The pen width is the current line width as stored in the state, with
							// no text or page matrix applied.
							fragment.Pen = new PdfPatternPen(graphicsState.StrokeColorSpace.CloneDevice(graphicsState.StrokeColor) as PdfPatternColor, graphicsState.LineWidth);
						}
						else
						{
							fragment.Pen = new PdfPen(graphicsState.StrokeColorSpace.CloneDevice(graphicsState.StrokeColor), graphicsState.LineWidth);
						}

						// Cap and join are copied only when one of the two pens above was built.
						fragment.Pen.LineCap = graphicsState.LineCap;
						fragment.Pen.LineJoin = graphicsState.LineJoin;
					}
				}
			}
		}
	}
}
