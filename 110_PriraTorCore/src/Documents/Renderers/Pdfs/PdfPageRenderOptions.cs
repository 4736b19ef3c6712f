/*
 * Per-page PDF output settings: format, text-searchable flag, image compression, and minimum and
 * maximum resolution limits, all but the flag required at initialisation.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class PdfPageRenderOptions
{
    public required PdfFormats Format { get; init; }

    public bool TextSearchable { get; set; }

    public required PdfImageFormat ImageFormat { get; init; }

    public required Dpi ResolutionMinimumLimit { get; init; }

    public required Dpi ResolutionMaximumLimit { get; init; }
}
