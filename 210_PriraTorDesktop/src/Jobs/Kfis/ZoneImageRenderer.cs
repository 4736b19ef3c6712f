/*
 * Renders one source page into a single output file of a chosen image or PDF type. Render picks a
 * renderer factory and options from the file type and the job's settings. It makes sure a
 * ZoneRender subfolder of the application temp folder exists as the build folder, then hands the
 * one page to the shared DocumentRenderer. Only the success flag and exception come back. A
 * finally block disposes the factory whether rendering succeeds, fails or throws.
 * ImageXFormatFromFileType maps the image target types to ImageXFormat values.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Kfis.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.Rendering.Pdfs;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis;

/// <summary>
/// Renders a single source page, rather than the entire document.
/// </summary>
internal class ZoneImageRenderer : IZoneImageRenderer
{
    /// <summary>
    /// Job settings supply the image save, conversion, PDF and OCR options for every render.
    /// </summary>
    private readonly JobConfiguration _job;
    /// <summary>
    /// Passed to DocumentRenderer so a render in progress can be cancelled.
    /// </summary>
    private readonly CancellationToken _cancellationToken;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public ZoneImageRenderer(JobConfiguration job, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
    {
        _job = job;
        _cancellationToken = cancellation_token;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// replace_placeholders, batch_source and the three Func arguments are used only for PDF
    /// targets; pdf_metadata is invoked there once per call, while the two settings-text functions
    /// are passed on unevaluated.
    /// </summary>
    public ZoneImageRenderResult Render(IFilePageReference source_page,
                           PriraTorTargetFileTypes file_type,
                           string target_file_path,
                           PriraTor.Core.Common.AppContext app_context,
                           ReplacePlaceholdersDelegate replace_placeholders,
                           BatchSources batch_source,
                           Func<PdfMetadata> pdf_metadata,
                           Func<string> scan_settings_text,
                           Func<string> enhance_settings_text)
    {
        // Every render shares this one folder; it is created only after the switch, so an
        // unsupported file type throws before anything touches the disk.
        var folder = PathUtil.Combine(ApplicationInstance.TempFolder, "ZoneRender");
        // Declared outside the try so the finally can dispose whichever factory got created; if
        // the switch throws, it stays null and nothing is disposed.
        IDocumentRendererFactory? factory = null;

        try
        {
            IRenderOptions options;

            switch (file_type)
            {
                case PriraTorTargetFileTypes.Tiff:
                case PriraTorTargetFileTypes.Png:
                case PriraTorTargetFileTypes.Jpeg:
                case PriraTorTargetFileTypes.Gif:
                case PriraTorTargetFileTypes.Bmp:
                // XPS is treated as an image target and goes through the same image factory with
                // the XPS format.
                case PriraTorTargetFileTypes.Xps:
                    var image_format = ImageXFormatFromFileType(file_type);
                    var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_job, image_format);
                    var options_for_pdf_to_image = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(_job);
                    var options_for_image_to_image = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(_job);

                    // The job supplies options for both PDF-to-image and image-to-image
                    // conversion, so the factory has settings whichever kind of page the source
                    // is.
                    factory = new ImageDocumentRendererFactory(options_for_pdf_to_image, options_for_image_to_image, image_save_options, _logger);
                    // MultiPage is off because exactly one page is rendered.
                    options = new ImageDocumentRenderOptions
                    {
                        DocumentFormat = image_format,
                        MultiPage = false,
                    };
                    break;

                case PriraTorTargetFileTypes.Pdf:
                case PriraTorTargetFileTypes.PdfTextSearchable:
                    var pdf_options = PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromJob(_job, replace_placeholders.Invoke, batch_source, pdf_metadata(), scan_settings_text, enhance_settings_text);
                    pdf_options.OutputAsSinglePages = true;                                        //<- Render output as 1 page
                    // PdfTextSearchable turns on a text layer; plain Pdf leaves it off.
                    pdf_options.PageRenderOptions.TextSearchable = file_type == PriraTorTargetFileTypes.PdfTextSearchable;

                    image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_job, ImageXFormat.Tiff);        // Needed for pdf_mode=Image option
                    // Null-object implementations are passed for the zone selector, word verifier
                    // and image optimiser, while the OCR options and the PDF text extraction flag
                    // still come from the job.
                    factory = new MivozaPdfDocumentRendererFactory(
                                    new NullManualOcrZoneSelector(),
                                    new NullOcrWordVerifier(),
                                    pdf_options,
                                    OcrOptionsFactory.CreateJobOcrOptions(_job),
                                    _job.ExtractPdfText,
                                    null,
                                    null,
                                    image_save_options,
                                    NullOcrImageOptimiser.Instance,
                                    _memoryServices,
                                    _logger);
                    // The same object configures the factory and serves as the render options, so
                    // the temp folder set below reaches both.
                    options = pdf_options;
                    break;

                default:
                    // For example, a target type outside these eight cases lands here; the finally
                    // then runs with factory still null.
                    throw new InvalidOperationException($"No renderer handler found for the file type '{file_type}'");
            }

            // Any result other than Success throws DirectoryNotFoundException; the factory already
            // exists and is disposed in the finally.
            if (DirectoryUtil.Create(folder, _logger) != FileSystemResult.Success)
            {
                throw new DirectoryNotFoundException($"Unable to create directory '{folder}'");
            }

            options.TempBuildFolder = folder;

            // The collection expression wraps the single page, and the output is written to
            // target_file_path.
            var result = Core.Documents.Renderers.DocumentRenderer.Render([source_page], target_file_path, factory, options, _cancellationToken, _logger);

            // Only the success flag and exception are passed back; the rest of the render result
            // is dropped.
            return new ZoneImageRenderResult
            {
                Success = result.Success,
                Exception = result.Exception,
            };
        }
        finally
        {
            (factory as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Maps each image target type to its ImageXFormat, for example Png to ImageXFormat.Png. Any
    /// other type, such as Pdf, throws ArgumentException. Render calls this only for the six image
    /// cases, so its own calls never reach the throw arm.
    /// </summary>
    public static ImageXFormat ImageXFormatFromFileType(PriraTorTargetFileTypes file_type)
    {
        return file_type switch
        {
            PriraTorTargetFileTypes.Tiff => ImageXFormat.Tiff,
            PriraTorTargetFileTypes.Png => ImageXFormat.Png,
            PriraTorTargetFileTypes.Jpeg => ImageXFormat.Jpeg,
            PriraTorTargetFileTypes.Gif => ImageXFormat.Gif,
            PriraTorTargetFileTypes.Bmp => ImageXFormat.Bmp,
            PriraTorTargetFileTypes.Xps => ImageXFormat.XPS,
            _ => throw new ArgumentException($"{nameof(PriraTorTargetFileTypes)} of '{file_type}' has no supported {nameof(ImageXFormat)} mapping"),
        };
    }
}
