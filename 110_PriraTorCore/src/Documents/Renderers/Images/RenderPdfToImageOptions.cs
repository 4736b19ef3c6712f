/*
 * Holds the resolution bounds and colour setting used when rasterising PDF pages to images.
 */
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Pdf;

namespace PriraTor.Core.Documents.Renderers.Images;

public class RenderPdfToImageOptions
{
    public required Dpi ResolutionMinimumLimit { get; init; }
    public required Dpi ResolutionMaximumLimit { get; init; }
    public required PdfImportColourTypes ColourType { get; init; }
}
