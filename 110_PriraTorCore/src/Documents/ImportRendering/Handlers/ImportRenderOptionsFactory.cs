/*
 * Builds each format's import render options from an optional render profile. A null profile, or a
 * null profile field, falls back to a built-in default. Email and zip options share the same
 * attachment filter and exclusion helpers, so both read the profile's attachment settings the same
 * way.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;
using PdfImportRenderOptions = PriraTor.Core.Documents.ImportRendering.Handlers.PdfImportRenderOptions;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public static class ImportRenderOptionsFactory
{
    /// <summary>
    /// The resolution range defaults to 0–600 DPI when the profile is null, while the bit-depth
    /// range is always 1–24, whatever the profile says.
    /// </summary>
    public static ImageImportRenderOptions ImageImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile, ImageSaveOptions image_save_options)
    {
        return new ImageImportRenderOptions
        {
            MinResolution = new Dpi(render_profile?.ImageResolutionMin ?? 0),
            MaxResolution = new Dpi(render_profile?.ImageResolutionMax ?? 600),
            MinBitDepth = 1,
            MaxBitDepth = 24,
            SaveOptions = image_save_options
        };
    }

    /// <summary>
    /// The resolution range defaults to 0–300, and the colour mode comes from the profile's colour
    /// name.
    /// </summary>
    public static PdfImportRenderOptions PdfImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile, ImageSaveOptions image_save_options)
    {
        return new PdfImportRenderOptions
        {
            MinResolution = render_profile?.PdfImportResolutionMin ?? 0,
            MaxResolution = render_profile?.PdfImportResolutionMax ?? 300,
            ColourType = PdfColourTypeFromName(render_profile?.ImportPdfColourConversion),
            SaveOptions = image_save_options
        };
    }

    /// <summary>
    /// Matches the exact, case-sensitive display names; null or any other text gives AutoDetect.
    /// </summary>
    public static PdfImportColourTypes PdfColourTypeFromName(string? import_colour_name)
    {
        return import_colour_name switch
        {
            "Black & White" => PdfImportColourTypes.Bitonal,
            "Gray Scale" => PdfImportColourTypes.Grayscale,
            "Colour (24 Bit)" => PdfImportColourTypes.Colour,
            _ => PdfImportColourTypes.AutoDetect
        };
    }

    /// <summary>
    /// A null profile gives the CAD defaults; otherwise the layout, resolution and paper size,
    /// custom dimensions included, all come from the profile.
    /// </summary>
    public static CadImportRenderOptions CadImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile)
    {
        if (render_profile == null)
        {
            return DefaultCadImportRenderOptions();
        }
        return new CadImportRenderOptions
        {
            LayoutName = render_profile.DrawingLayoutName,
            Resolution = new Dpi(render_profile.Resolution),
            UnsurePageSize = new StandardPaperSizes().GetPaperDetailsFromNameAllowingCustom(render_profile.PaperSize, render_profile.CustomPaperWidth, render_profile.CustomPaperHeight)
        };
    }

    /// <summary>
    /// The defaults are 200 DPI, A4 paper and no layout name.
    /// </summary>
    public static CadImportRenderOptions DefaultCadImportRenderOptions()
    {
        CadImportRenderOptions result = new()
        {
            LayoutName = null, 
            Resolution = new Dpi(200),
            UnsurePageSize = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4)
        };
        return result;
    }

    /// <summary>
    /// With no profile, the defaults are 200 DPI and keeping tracked changes.
    /// </summary>
    public static OfficeImportRenderOptions OfficeImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile = null)
    {
        return new OfficeImportRenderOptions
        {
            Resolution = new Dpi(render_profile?.Resolution ?? 200),
            RemoveDocumentTrackingChanges = render_profile?.RemoveOfficeDocumentTrackingChanges ?? false
        };
    }

    /// <summary>
    /// The paper size comes from the profile's name or custom dimensions and is swapped to
    /// landscape when the profile asks. A null profile gives portrait A4, an included header, the
    /// default body mode, 200 DPI and combined attachments.
    /// </summary>
    public static EmailImportRenderOptions EmailImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile, string[] image_filters, string[] document_filters, ILogger logger)
    {
        PaperDetails paper_details;

        if (render_profile != null)
        {
            paper_details = new StandardPaperSizes(logger).GetPaperDetailsFromNameAllowingCustom(render_profile.PaperSize, render_profile.CustomPaperWidth,
                render_profile.CustomPaperHeight);

            if (render_profile.Landscape)
            {
                // Width and height are swapped on the PaperDetails object returned just above.
                paper_details.SwapDimensions();
            }
        }
        else
        {
            paper_details = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4);
        }

        var options = new EmailImportRenderOptions
        {
            AttachmentFilters = GenerateExtractionFilters(render_profile, image_filters, document_filters),
            AttachmentExclusions = GenerateExtractionExclusions(render_profile),
            IncludeEmailHeader = render_profile?.IncludeEmailHeader ?? true,
            IncludeEmailBody = render_profile?.IncludeEmailBody ?? IncludeBodyModes.Default,
            PaperSize = paper_details,
            Resolution = new Dpi(render_profile?.Resolution ?? 200),
            SeparationType = render_profile?.CombineAttachmentsAction ?? CombineFileActions.CombineFiles
        };
        return options;
    }

    public static ZipImportRenderOptions ZipImportRenderOptionsFromRenderProfile(RenderProfileConfiguration? render_profile, string[] image_filters, string[] document_filters)
    {
        return new ZipImportRenderOptions
        {
            ExtractionFilters = GenerateExtractionFilters(render_profile, image_filters, document_filters),
            ExtractionExclusions = GenerateExtractionExclusions(render_profile),
            GenerateSummaryPage = render_profile?.IncludeZipSummary ?? false,
            SeparationType = render_profile?.CombineAttachmentsAction ?? CombineFileActions.CombineFiles
        };
    }

    /// <summary>
    /// Image patterns come first, then document patterns, and each kind is added only if it is
    /// included (true when there is no profile). A profile pattern string replaces the matching
    /// default array. For example, "*.png;*.jpg" gives ["*.png","*.jpg"]. Split keeps empty
    /// entries, so a trailing ";" adds "". When both kinds are excluded, the result is an empty
    /// array.
    /// </summary>
    public static string[] GenerateExtractionFilters(RenderProfileConfiguration? render_profile, string[] image_filters, string[] document_filters)
    {
        var filters = new List<string>();
        if (render_profile?.IncludeAttachedImages ?? true)
        {
            // A non-empty filter implies that render_profile is non-null, so dereferencing it here
            // cannot hit a null profile.
            filters.AddRange(string.IsNullOrEmpty(render_profile?.ImageAttachmentFilter) ? image_filters : render_profile.ImageAttachmentFilter.Split(';'));
        }

        if (render_profile?.IncludeAttachedDocuments ?? true)
        {
            filters.AddRange(string.IsNullOrEmpty(render_profile?.DocumentAttachmentFilter) ? document_filters : render_profile.DocumentAttachmentFilter.Split(';'));
        }

        return filters.ToArray();
    }

    /// <summary>
    /// Only DocumentAttachmentExclusions is used, and it applies to images as well as documents
    /// whenever either kind is included. With both excluded, or with no exclusion text, the result
    /// is empty.
    /// </summary>
    public static string[] GenerateExtractionExclusions(RenderProfileConfiguration? render_profile)
    {
        if ((render_profile?.IncludeAttachedImages ?? true) || (render_profile?.IncludeAttachedDocuments ?? true))
        {
            if (!string.IsNullOrEmpty(render_profile?.DocumentAttachmentExclusions))
            {
                return render_profile.DocumentAttachmentExclusions.Split(';');
            }
        }

        return [];
    }

    /// <summary>
    /// The profile is required here, and its run command and output path are copied unchanged.
    /// </summary>
    public static CommandLineImportRenderOptions CommandLineImportRenderOptionsFromRenderProfile(RenderProfileConfiguration render_profile)
    {
        return new CommandLineImportRenderOptions
        {
            RunCommand = render_profile.RunCommand,
            OutputFilePath = render_profile.OutputFilePath
        };
    }

    /// <summary>
    /// Excel, Word and PowerPoint map to their legacy extensions, and any type not listed gives
    /// null.
    /// </summary>
    public static string? ExtensionFromFileType(PriraTorFileType file_type)
    {
        return file_type switch
        {
            PriraTorFileType.PriraTorTif => ".tif",
            PriraTorFileType.PriraTorJpeg => ".jpg",
            PriraTorFileType.PriraTorPdf => ".pdf",
            PriraTorFileType.PriraTorBmp => ".bmp",
            PriraTorFileType.PriraTorGif => ".gif",
            PriraTorFileType.PriraTorPng => ".png",
            PriraTorFileType.PriraTorJ2K => ".jp2",
            PriraTorFileType.PriraTorDwf => ".dwf",
            PriraTorFileType.PriraTorEmail => ".eml",
            PriraTorFileType.PriraTorExcel => ".xls",
            PriraTorFileType.PriraTorWord => ".doc",
            PriraTorFileType.PriraTorPowerPoint => ".ppt",
            PriraTorFileType.PriraTorZip => ".zip",
            _ => null
        };
    }
}
