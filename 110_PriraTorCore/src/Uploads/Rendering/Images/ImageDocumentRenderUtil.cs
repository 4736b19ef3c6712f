/*
 * Turns upload configuration into render and save options for the imaging library. The two
 * render-option builders copy the upload's minimum and maximum PDF import resolution into square
 * Dpi limits. ImageSaveOptionsFromUpload builds one SaveOptions each for bitonal, grayscale and
 * colour output. The bitonal and grayscale builders start from a fresh colour set and then adjust
 * it, so a change to the colour builder reaches all three.
 */
using Microsoft.Extensions.Logging;

using Drarivan.ImagXpressSdk;

using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;

using PriraTor.Configuration.Models;

namespace PriraTor.Core.Uploads.Rendering.Images;


/// <summary>
/// Extensions for configuring image renderer options using upload entity settings.
/// </summary>
public static class ImageDocumentRenderUtil
{
    /// <summary>
    /// The same value is used horizontally and vertically; for example, a minimum of 150 and a
    /// maximum of 300 give limits of 150x150 and 300x300. The PDF import resolution settings also
    /// drive image-to-image rendering here.
    /// </summary>
    public static RenderImageToImageOptions RenderImageToImageOptionsFromUpload(UploadConfiguration upload)
	{
        return new RenderImageToImageOptions
        {
            ResolutionMinimumLimit = new Dpi
            {
                Horizontal = upload.PdfImportResolutionMin,
                Vertical = upload.PdfImportResolutionMin
            },
            ResolutionMaximumLimit = new Dpi
            {
                Horizontal = upload.PdfImportResolutionMax,
                Vertical = upload.PdfImportResolutionMax
            }
        };
    }


	public static RenderPdfToImageOptions RenderPdfToImageOptionsFromUpload(UploadConfiguration upload)
	{
        // The colour type is fixed to auto-detect here, while the import renderer factory reads it
        // from the upload.
        return new RenderPdfToImageOptions
        {
            ColourType = PdfImportColourTypes.AutoDetect,
            ResolutionMinimumLimit = new Dpi
            {
                Horizontal = upload.PdfImportResolutionMin,
                Vertical = upload.PdfImportResolutionMin
            },
            ResolutionMaximumLimit = new Dpi
            {
                Horizontal = upload.PdfImportResolutionMax,
                Vertical = upload.PdfImportResolutionMax
            }
        };
    }
    

    /// <summary>
    /// Save options for imagexpress.
    /// </summary>
    public static ImageSaveOptions ImageSaveOptionsFromUpload(UploadConfiguration upload, ImageXFormat format)
    {
        // Each of the three sets comes from its own new SaveOptions, so adjusting one does not
        // alter the others.
        return new ImageSaveOptions
        {
            BitonalSaveOptions = BitonalSaveOptionsFromUpload(upload, format),
            GrayscaleSaveOptions = GrayscaleSaveOptionsFromUpload(upload, format),
            ColourSaveOptions = ColourSaveOptionsFromUpload(upload, format),
        };
    }


    public static SaveOptions BitonalSaveOptionsFromUpload(UploadConfiguration upload, ImageXFormat format)
    {
        // Starting from the colour set keeps the format and its settings. Only TIFF is changed
        // below, so JPEG or J2kFile bitonal output keeps the colour values.
        var save_options = ColourSaveOptionsFromUpload(upload, format);

        if (save_options.Format == ImageXFormat.Tiff)
        {
            // Group 3 fax compression replaces the JPEG compression set for colour TIFFs.
            save_options.Tiff.Compression = Compression.Ccitt_3;
        }

        return save_options;
    }


    public static SaveOptions GrayscaleSaveOptionsFromUpload(UploadConfiguration upload, ImageXFormat format)
    {
        var save_options = ColourSaveOptionsFromUpload(upload, format);

        // For JPEG this flips the Grayscale flag that the colour builder set to false; any other
        // format, such as J2kFile, is returned as built.
        switch (save_options.Format)
        {
            case ImageXFormat.Tiff:
                // For TIFF this sets only the JPEG sub-options; the JPEG compression from the
                // colour options stays as it was.
                save_options.Jpeg.Grayscale = true;
                break;

            case ImageXFormat.Jpeg:
                save_options.Jpeg.Grayscale = true;
                break;
        }

        return save_options;
    }


    public static SaveOptions ColourSaveOptionsFromUpload(UploadConfiguration upload, ImageXFormat format)
    {
        var save_options = new SaveOptions
        {
            Format = format
        };

        // A format not listed here keeps only Format set, with library defaults for everything
        // else.
        switch (format)
        {
            case ImageXFormat.Jpeg:
                // These values apply to plain JPEG output; TIFF output sets its own values (10 and
                // 10) below.
                save_options.Jpeg.Luminance = 24;
                save_options.Jpeg.Chrominance = 30;
                save_options.Jpeg.SubSampling = SubSampling.Ratio01X01;
                save_options.Jpeg.Grayscale = false;
                break;

            case ImageXFormat.J2kFile:
                save_options.Jp2.Type = Jp2Type.Jpc;
                break;

            case ImageXFormat.Tiff:
                // Each TIFF is written as one page per file, and the JPEG values here apply
                // to the JPEG compression.
                save_options.Tiff.Compression = Compression.Jpeg;
                save_options.Jpeg.Luminance = 10;
                save_options.Jpeg.Chrominance = 10;
                save_options.Jpeg.Grayscale = false;
                save_options.Tiff.MultiPage = false;
                break;
        }

        return save_options;
    }
}
