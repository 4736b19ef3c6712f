/*
 * Recognised words kept on a PdfPageInfo for the renderer's text layer.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfPageText
{
    public required RecognitionWord[] Words { get; init; }
}
