/*
 * Fixed settings for the CAD handler; every property must be supplied at creation.
 */
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class CadImportRenderOptions
{
    public required string LayoutName { get; init; }
    public required Dpi Resolution { get; init; }

    public required PaperDetails UnsurePageSize { get; init; }
}
