/*
 * Holds the resolution range, bit-depth range and image save settings that image import rendering
 * works within; all are fixed at construction.
 */
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class ImageImportRenderOptions
{
    public required Dpi MinResolution
    {
        get;
        init;
    }

    public required Dpi MaxResolution
    {
        get;
        init;
    }

    public required int MinBitDepth
    {
        get;
        init;
    }

    public required int MaxBitDepth
    {
        get;
        init;
    }

    public required ImageSaveOptions SaveOptions
    {
        get;
        init;
    }
}
