/*
 * Per-page PDF source details: an optional source page, a required page image render, and whether
 * the existing text layer is ignored.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfRenderSourceDetails
{
    public PdfPageSource? SourcePdfPage { get; init; }

    public required IFilePageReference PageImageRender { get; init; }

    public required bool IgnoreExistingTextLayer { get; init; }
}
