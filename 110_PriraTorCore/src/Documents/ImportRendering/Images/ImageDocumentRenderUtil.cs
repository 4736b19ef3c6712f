/*
 * Builds default resolution limits and image save settings for image and PDF imports. Every call
 * returns newly created objects, so a caller may change one without touching another. The save
 * settings start from the colour variant for a format. The bitonal and grayscale variants copy it
 * and change one setting, and the multipage TIFF variant turns on the multipage flag in all three.
 */
using Drarivan.ImagXpressSdk;

using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Documents.ImportRendering.Images;

public static class ImageDocumentRenderUtil
{
    /// <summary>
    /// The limits span 0 to 300 dpi on both axes.
    /// </summary>
    public static RenderImageToImageOptions FallbackRenderImageToImageOptions()
    {
        return new RenderImageToImageOptions
        {
            ResolutionMinimumLimit = new Dpi { Horizontal = 0, Vertical = 0 },
            ResolutionMaximumLimit = new Dpi { Horizontal = 300, Vertical = 300 }
        };
    }

    /// <summary>
    /// Same 0 to 300 dpi range as the image options, with the colour type left to auto-detection.
    /// </summary>
    public static RenderPdfToImageOptions FallbackRenderPdfToImageOptions()
    {
        return new RenderPdfToImageOptions
        {
            ColourType = PdfImportColourTypes.AutoDetect,
            ResolutionMinimumLimit = new Dpi { Horizontal = 0, Vertical = 0 },
            ResolutionMaximumLimit = new Dpi { Horizontal = 300, Vertical = 300 }
        };
    }

    public static ImageSaveOptions FallbackMultipageTiffSaveOptions()
    {
        // MultiPage can be set on each of the three separately because FallbackImageSaveOptions
        // builds each from its own new SaveOptions.
        var image_save_options = FallbackImageSaveOptions(ImageXFormat.Tiff);
        image_save_options.BitonalSaveOptions.Tiff.MultiPage = true;
        image_save_options.GrayscaleSaveOptions.Tiff.MultiPage = true;
        image_save_options.ColourSaveOptions.Tiff.MultiPage = true;
        return image_save_options;
    }

    public static ImageSaveOptions FallbackImageSaveOptions(ImageXFormat format = ImageXFormat.Tiff)
    {
        return new ImageSaveOptions
        {
            BitonalSaveOptions = FallbackBitonalSaveOptions(format),
            GrayscaleSaveOptions = FallbackGrayscaleSaveOptions(format),
            ColourSaveOptions = FallbackColourSaveOptions(format),
        };
    }

    public static SaveOptions FallbackBitonalSaveOptions(ImageXFormat format)
    {
        var save_options = FallbackColourSaveOptions(format);
        // Only TIFF changes here; for JPEG, JP2 or any other format the bitonal options equal the
        // colour ones.
        if (save_options.Format == ImageXFormat.Tiff)
        {
            // convert LZW colour to CCITTG4 Bitonal
            save_options.Tiff.Compression = Compression.CompressionCCITTG4;
        }

        return save_options;
    }

    public static SaveOptions FallbackGrayscaleSaveOptions(ImageXFormat format)
    {
        var save_options = FallbackColourSaveOptions(format);

        // TIFF and JPEG both set the same Jpeg.Grayscale flag; any other format is returned with
        // its colour settings.
        switch (save_options.Format)
        {
            case ImageXFormat.Tiff:
                save_options.Jpeg.Grayscale = true;
                break;
            case ImageXFormat.Jpeg:
                save_options.Jpeg.Grayscale = true;
                break;
        }

        return save_options;
    }

    public static SaveOptions FallbackColourSaveOptions(ImageXFormat format)
    {
        // Format is set first and the switch fills only the settings block for that format; a
        // format with no case gets only the Format value.
        var save_options = new SaveOptions() { Format = format };
        switch (format)
        {
            case ImageXFormat.Jpeg:
                // matching those of jpegs created by iphone camera
                save_options.Jpeg.Luminance = 24;
                save_options.Jpeg.Chrominance = 30;
                save_options.Jpeg.SubSampling = SubSampling.Ssample411;
                save_options.Jpeg.Grayscale = false;
                break;
            case ImageXFormat.Jp2:
                save_options.Jp2.Type = Jp2Type.Jp2File;
                break;
            // TIFF output starts as single-page LZW; FallbackMultipageTiffSaveOptions later turns
            // on MultiPage, and the bitonal variant swaps LZW for CCITT G4.
            case ImageXFormat.Tiff:
                save_options.Tiff.Compression = Compression.CompressionLZW;
                save_options.Jpeg.Luminance = 10;
                save_options.Jpeg.Chrominance = 10;
                save_options.Jpeg.Grayscale = false;
                save_options.Tiff.MultiPage = false;
                break;
        }

        return save_options;
    }
}
