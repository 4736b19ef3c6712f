/*
 * Lets the user pick a TIFF path, then renders a job's pages into one multi-page TIFF there using
 * the job's own image settings. ExportPagesToTiff opens a save dialog whose starting folder
 * depends on image_type: "Debug" uses the job's debug folder, and "Template" uses a Samples folder
 * with the job name pre-filled. It then hands the chosen path to RenderTiffUsingJobSettings while
 * a progress indicator is shown. The render is written to a generated file in a temp subfolder
 * first, and only after it succeeds does it replace the target and have its permissions reset.
 * Both Task results are produced synchronously with Task.FromResult.
 */
using System.IO;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.IO;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Logging;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Windows.Native;
using System.Threading.Tasks;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Documents;

internal static class PageExportToTiffManager
{
    public static Task<bool> ExportPagesToTiff(string image_type,
                                               JobConfiguration job,
                                               IFilePageReference[] pages,
                                               AppContext app_context,
                                               IItemProgressFactory item_progress_factory,
                                               IWin32Window owner,
                                               ILogger logger)
    {
        using var fdlg = new OIFileDialog(FileDialogTypes.SaveFile, false);
        fdlg.AddFileType("TIFF Images", "*.tif");
        fdlg.DefaultFilter = 0;
        fdlg.DefaultExtension = ".tif";
        fdlg.Title = "Save " + image_type + " Image";
        var initial_directory_path = string.Empty;
        // Any image_type other than the two matched here leaves the starting folder as an empty
        // string.
        if(image_type == "Debug")
        {
            initial_directory_path = PathUtil.Combine(AppFolderPaths.Debug(app_context), job.Name);
        }
        else if(image_type == "Template")
        {
            initial_directory_path = PathUtil.Combine(AppFolderPaths.KfiTemplates(app_context), "Samples");
            // Only the template export pre-fills the file name, using the job name.
            fdlg.FilePath = job.Name;
        }

        DirectoryUtil.Create(initial_directory_path, logger);
        fdlg.DirectoryPath = initial_directory_path;
        fdlg.DisplayOverwritePrompt = false;
        // A cancelled dialog or an empty path skips rendering entirely, and the method still
        // returns true.
        if(fdlg.ShowDialog(owner) == DialogResult.OK && !string.IsNullOrEmpty(fdlg.FilePath))
        {
            var file_path_to_save = fdlg.FilePath;
            logger.LogInformation("Capturing pages for {ImageType} to file '{FilePath}'",
                                  image_type,
                                  file_path_to_save);

            if(job.UseBatchScanning)
            {
                logger.LogInformation("Building an array of selected pages");
            }

            var page_count = pages.Length;
            // The progress is disposed when the method returns; Complete is reached only after a
            // successful render.
            using var progress = item_progress_factory.CreateItemProgress("Capture Images for " + image_type,
                                                                          " ",
                                                                          page_count);

            if(!RenderTiffUsingJobSettings(file_path_to_save, job, pages, logger))
            {
                LoggingNotification.LogWarningAndShowUser("Failed to render " + image_type + " image. Unable to continue.",
                                                          ApplicationInstance.ApplicationInfo.ApplicationName +
                                                          " - Render Failed");

                // The user has already been warned at this point, so callers get false without any
                // further message.
                return Task.FromResult(false);
            }

            progress.Complete("Save pages successful");
        }

        return Task.FromResult(true);
    }

    public static bool RenderTiffUsingJobSettings(string target_file_path,
                                                  JobConfiguration job,
                                                  IFilePageReference[] pages,
                                                  ILogger logger)
    {
        var page_count = pages.Length;
        logger.LogInformation($"Saving {page_count} page(s) to the output file '{target_file_path}'");

        var image_format = ImageXFormat.Tiff;

        // All three option sets come from the job, so the export follows the job's configured
        // image output; only the TIFF format is fixed here rather than taken from the job.
        var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, image_format);
        var pdf_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(job);
        var render_img_to_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(job);

        var factory =
            new ImageDocumentRendererFactory(pdf_options,
                                             render_img_to_image_options,
                                             save_options,
                                             logger);

        // Each export gets a newly generated file name in the shared pages_render folder, so the
        // target path is touched only after a render has succeeded.
        var temp_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "pages_render");
        var temp_file_path = PathUtil.GenerateTempFilePath(temp_folder, "tif");

        // Failing to create the temp folder throws, unlike a render failure, which returns false.
        if(DirectoryUtil.Create(temp_folder, logger) != FileSystemResult.Success)
        {
            throw new DirectoryNotFoundException($"Unable to create directory '{temp_folder}'");
        }

        var options = new ImageDocumentRenderOptions
        {
            DocumentFormat = image_format,
            MultiPage = true,
            TempBuildFolder = temp_folder,
        };

        // Rendering cannot be cancelled here because CancellationToken.None is passed; a failed
        // result returns before the existing target is deleted.
        if(!DocumentRenderer.Render(pages, temp_file_path, factory, options, CancellationToken.None, logger, null,
               null, null).Success)
        {
            return false;
        }

        var deleter = new LoggedSafeFileDeleter(logger);
        // The old target is deleted first because File.Move without an overwrite flag throws when
        // the destination exists.
        deleter.Delete(target_file_path);

        var permission_resetter = new InheritedFilePermissions(logger);
        File.Move(temp_file_path, target_file_path);
        // The reset is attempted on the moved file at its final path; as a Try call, its outcome
        // does not change the true result.
        permission_resetter.TryResetOn(target_file_path);
        logger.LogInformation("Render tiff successful");
        return true;
    }
}
