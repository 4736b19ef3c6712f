/*
 * Fixed DPI the SVG handler sets as the PDF render override.
 */
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class SvgImportRenderOptions
{
    public required Dpi Resolution { get; init; }
}
