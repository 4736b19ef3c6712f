    /*
     * Builds the options for a fallback render: an image-only PDF whose searchability is set by
     * the caller, with JPEG quality 75 and both resolution limits at zero DPI.
     */
    using PriraTor.Configuration.Models;
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public static class FallbackPdfDocumentRenderUtil
{
    public static PdfDocumentRenderOptions FallbackPdfDocumentRenderOptions(bool text_searchable)
        => new()
        {
            PageRenderOptions = FallbackPdfPageRenderOptions(text_searchable)
        };

    public static PdfPageRenderOptions FallbackPdfPageRenderOptions(bool text_searchable)
        => new()
        {
            Format = PdfFormats.ImageOnly,
            TextSearchable = text_searchable,
            ImageFormat = FallbackPdfImageFormat(),
            ResolutionMinimumLimit = new Dpi(0),
            ResolutionMaximumLimit = new Dpi(0),
        };

    public static PdfImageFormat FallbackPdfImageFormat()
        => new()
        {
            JpegQuality = 75
        };
}
