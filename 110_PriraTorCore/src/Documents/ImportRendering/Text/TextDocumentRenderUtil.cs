/*
 * Builds default TIFF save settings for text document imports. Each method returns new objects.
 * The bitonal and grayscale variants are made by building fresh colour settings and changing one
 * value.
 */
using Drarivan.ImagXpressSdk;

using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Documents.ImportRendering.Text;

public static class TextDocumentRenderUtil
{
    /// <summary>
    /// Takes the format from the colour settings, so it is TIFF, but turns on multipage output for
    /// the document.
    /// </summary>
    public static ImageDocumentRenderOptions FallbackImageDocumentRenderOptions()
    {
        var save_options = FallbackColourSaveOptions();
        return new ImageDocumentRenderOptions()
        {
            DocumentFormat = save_options.Format,
            MultiPage = true
        };
    }

    public static ImageSaveOptions FallbackImageSaveOptions()
    {
        return new ImageSaveOptions()
        {
            BitonalSaveOptions = FallbackBitonalSaveOptions(),
            GrayscaleSaveOptions = FallbackGrayscaleSaveOptions(),
            ColourSaveOptions = FallbackColourSaveOptions()
        };
    }

    public static SaveOptions FallbackBitonalSaveOptions()
    {
        var save_options = FallbackColourSaveOptions();
        save_options.Tiff.Compression = Compression.CompressionCCITTG4;
        return save_options;
    }

    public static SaveOptions FallbackGrayscaleSaveOptions()
    {
        var save_options = FallbackColourSaveOptions();
        save_options.Jpeg.Grayscale = true;
        return save_options;
    }

    /// <summary>
    /// Colour output is single-page LZW TIFF, and the other variants start from this.
    /// </summary>
    public static SaveOptions FallbackColourSaveOptions()
    {
        return new SaveOptions()
        {
            Format = ImageXFormat.Tiff,
            Tiff =
            {
                Compression = Compression.CompressionLZW,
                MultiPage = false
            }
        };
    }
}
