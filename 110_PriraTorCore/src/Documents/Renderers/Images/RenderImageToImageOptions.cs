/*
 * Holds the resolution bounds applied when an image page is re-saved.
 */
using PriraTor.Drawing;
using PriraTor.Pdf;

namespace PriraTor.Core.Documents.Renderers.Images;

public class RenderImageToImageOptions
{
    public required Dpi ResolutionMinimumLimit { get; init; }
    public required Dpi ResolutionMaximumLimit { get; init; }
}
