/*
 * Rewrites a page's content stream one operator at a time, removing text drawn in invisible
 * rendering mode while keeping text positioning. The current rendering mode is tracked in a
 * PdfGraphicsStateStack held by the instance: q saves a copy, Q restores, and Tr sets the mode on
 * the top state. As a result the mode follows the PDF save and restore nesting across successive
 * TransformOperator calls.
 */
using PriraTor.WebApps.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Transforms;

namespace PriraTor.WebApps.Pdf.Transforms;

/// <summary>
///     This class implements a PDF page transform that removes invisible text from the content of a PDF document page.
/// </summary>
public sealed class RemoveInvisibleTextPageTransform : PdfPageTransform
{
    private readonly PdfGraphicsStateStack _graphicsStateStack;

    public RemoveInvisibleTextPageTransform() : base()
    {
        _graphicsStateStack = new PdfGraphicsStateStack();
    }

    protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
    {
        // The state is fetched before the switch; for Tr it is the top state that receives the new
        // mode.
        var graphicsState = _graphicsStateStack.CurrentGraphicsState;
        var appendOriginalOperator = true;

        switch (input.Type)
        {
                // General graphics state operators
            case PdfContentStreamOperatorType.q:
                _graphicsStateStack.Save();
                break;
            case PdfContentStreamOperatorType.Q:
                _graphicsStateStack.Restore();
                break;

                // Text state operators
            case PdfContentStreamOperatorType.Tr:
                var setTextRenderingOperator = (PdfSetTextRenderingOperator)input;

                // Values outside 0 to 7 are ignored, and the mode stays as it was.
                if (setTextRenderingOperator.TextRendering > -1 && setTextRenderingOperator.TextRendering < 8)
                    graphicsState.TextRenderingMode = (PdfTextRenderingMode)setTextRenderingOperator.TextRendering;
                break;

                // Text showing operators
            case PdfContentStreamOperatorType.TJ:
            case PdfContentStreamOperatorType.Tj:
                // Tj and TJ only show text, so under invisible mode they are dropped entirely.
                appendOriginalOperator = graphicsState.TextRenderingMode != PdfTextRenderingMode.Invisible;
                break;
            case PdfContentStreamOperatorType.SingleQuote:
                // The ' operator moves to the next line and then shows text; replacing it with T*
                // keeps only the line move.
                if (graphicsState.TextRenderingMode == PdfTextRenderingMode.Invisible)
                    input = new PdfContentStreamOperator(PdfContentStreamOperatorType.TStar);
                break;
            case PdfContentStreamOperatorType.DoubleQuote:
                var setTextShowOperator = (PdfShowText4Operator)input;

                // The " operator sets word and character spacing, moves to the next line and shows
                // text. It is replaced by Tw, Tc and T*, so later text keeps the same spacing and
                // position.
                if (graphicsState.TextRenderingMode == PdfTextRenderingMode.Invisible)
                {
                    output.Add(new PdfSetWordSpacingOperator(setTextShowOperator.WordSpacing));
                    output.Add(new PdfSetCharacterSpacingOperator(setTextShowOperator.CharacterSpacing));
                    output.Add(new PdfContentStreamOperator(PdfContentStreamOperatorType.TStar));
                    appendOriginalOperator = false;
                }

                break;
        }

        if (appendOriginalOperator)
            output.Add(input);
    }
}
