/*
 * Mutable holder shared by page render steps; the OCR step sets Text and the renderer reads it.
 */
namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfPageInfo
{
    public PdfPageText? Text { get; set; }
}
