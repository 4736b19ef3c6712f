/*
 * Adds the job's batch to a support zip as one multi-page TIFF, rendered fresh from the batch
 * pages with the job's own image settings. AddTo picks a temp folder and file, and RenderTo builds
 * the renderer from the job configuration and writes the TIFF into them. The file goes into the
 * zip only when the render succeeds. The temp folder is handed to the deleter afterwards whether
 * rendering succeeds, fails or throws.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Support;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Data.DI;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Logging;
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;
using PriraTor.Documents;
using PriraTor.IO;

namespace PriraTor.Desktop.Support;

/// <summary>
/// Support bundle resource that re-renders the input batch into a temporary TIFF before
/// adding it into the zip.
/// </summary>
internal sealed class SupportBundleBatchAsTiffResource : ISupportBundleResource
{
    private readonly Job _job;
    private readonly ILogger _logger;

    public SupportBundleBatchAsTiffResource(Job job, ILogger logger)
    {
        _job = job;
        _logger = logger;
    }

    public void AddTo(ZipArchive zip)
    {
        var base_temp_build_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "problem_render");
        var temp_output_file = PathUtil.GenerateTempFilePath(base_temp_build_folder, "tif");

        try
        {
            // A failed render has already warned the user, so the zip gets no entry for the batch;
            // the finally block still runs.
            if (!RenderTo(base_temp_build_folder, temp_output_file))
                return;

            // Scanned batches are named from the batch creation time, converted to local time and
            // formatted as yyyyMMdd-HHmmss. Other batches reuse the primary input's original file
            // name with the extension swapped, e.g. "invoice.pdf" becomes "invoice.tif".
            string filename = _job.BatchContext.Batch.InitialSource == BatchSources.Scanner
                ? ("Scanned Document - " + _job.BatchContext.Batch.DateCreated.ToDateTimeOffset().ToLocalTime().ToString("yyyyMMdd-HHmmss") + ".tif")
                : Path.GetFileNameWithoutExtension(_job.BatchContext.Batch.PrimaryInputDocument!.SourceFile!.SourceDetails.OriginalFileName) + ".tif";

            zip.AddFile(temp_output_file, filename);
        }
        finally
        {
            // Runs even when RenderTo throws, so a failed directory creation or a render exception
            // still leads to a cleanup attempt.
            new DebugLoggedSafeDirectoryDeleter(_logger)
                    .Delete(base_temp_build_folder);
        }
    }

    private bool RenderTo(string temp_output_folder, string temp_output_file)
    {
        JobConfiguration job_configuration = _job.JobConfiguration;
        const Drarivan.ImagXpressSdk.ImageXFormat tiff_image_format = Drarivan.ImagXpressSdk.ImageXFormat.Tiff;

        // Save, PDF-to-image and image-to-image options all come from the job configuration, so
        // the TIFF follows that job's image settings.
        var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job_configuration, tiff_image_format);
        var img_render_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(job_configuration);
        var txt_render_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(job_configuration);
        var render_factory = new ImageDocumentRendererFactory(
                img_render_options,
                txt_render_options,
                save_options,
                _logger);

        // Rendering needs the folder to exist. Failure here is thrown rather than returned as
        // false, so it propagates out of AddTo after the cleanup.
        if (DirectoryUtil.Create(temp_output_folder, _logger) != FileSystemResult.Success)
        {
            throw new DirectoryNotFoundException("Unable to create directory '" + temp_output_folder + "'");
        }

        var render_options = new ImageDocumentRenderOptions()
        {
            DocumentFormat = tiff_image_format,
            MultiPage = true,
            TempBuildFolder = temp_output_folder,
            // Watermark =  Not set, because we don't know if we're drawing onto a PDF or what.
        };

        // Every page reference of the batch goes into the single output file. The default token
        // means this render cannot be cancelled.
        var result = DocumentRenderer.Render(
                _job.BatchContext.Batch.Pages().Select(page => page.PageReference).ToArray(),
                temp_output_file,
                render_factory,
                render_options,
                cancellation_token: default,
                _logger);

        if (!result.Success)
        {
            LoggingNotification.LogWarningAndShowUser(
                    "Failed to render problem image. Unable to continue.",
                    ApplicationInstance.ApplicationInfo.ApplicationName + " - Render Failed");
        }

        return result.Success;
    }
}
