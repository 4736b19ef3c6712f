/*
 * Settings for the PDF handler, all required at initialisation: DPI bounds, the colour choice
 * given to the page details reader, and image save options.
 */
using PriraTor.Core.Pdf;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class PdfImportRenderOptions
{
    public required int              MinResolution { get; init; }
    public required int              MaxResolution { get; init; }
    public required PdfImportColourTypes ColourType { get; init; }
    public required ImageSaveOptions SaveOptions   { get; init; }
}
