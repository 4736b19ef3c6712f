/*
 * Settings shared by render stages: output folder, the lookup picking a handler for intermediate
 * files, and an optional PDF resolution.
 */
using PriraTor.Drawing;

namespace PriraTor.Core.Documents.ImportRendering;

public class ImportRenderOptions
{
    public required string TargetFolderPath { get; init; }

    public Func<string, IImportRenderHandler>? NextRenderHandler { get; set; }

    public Dpi? PdfRenderResolutionOverride { get; set; }

    public ImportRenderOptions Clone()
    {
        return (ImportRenderOptions)MemberwiseClone();
    }
}
