/*
 * Writes a document that was routed to exception into the configured exception folder, then writes
 * the side files and notification that the KFI settings call for. The document is either a copy of
 * the original imported file or a multipage TIFF rendered from the document's output pages. The
 * side files are a copy of the imported index file, a CSV index file and a zone exceptions file.
 * Each side file is named by changing the extension of the document's target path, so they share
 * its unique base name. A separate method keeps the KFI's recent exception reasons list and saves
 * settings.
 */
using System.IO;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Email;
using PriraTor.Core.IO;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Output;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Managers;

/// <summary>
/// Handles the building of KFI's exception output
/// </summary>
public static class ExceptionOutputManager
{

    /// <summary>
    /// Steps run in a fixed order: exception folder, main document, imported index copy, exception
    /// index and zone files, then email. The first failing step returns Success false with a
    /// message instead of throwing, and any exception is logged and turned into a failed result.
    /// </summary>
    public static OutputDocumentResult OutputDocumentToDirectory(
        BatchDocument document,
        KfiOutput kfi_output,
        OutputExceptionDocumentOptions options,
        Func<ImageDocumentRendererFactory> document_renderer_factory,
        PlaceholderReplacer placeholder_replacer,
        Func<ISmtpExceptionMessageHandler> smtp_exception_message_handler_factory,
        PriraTor.Core.Abstractions.Progress.IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token,
        ILogger logger)
    {
        try
        {
            FileSystemResult create_dir_result = DirectoryUtil.Create(options.ExceptionFolderPath, logger);
            // Every later file is written into this folder, so nothing else is attempted if it
            // cannot be created.
            if (create_dir_result != FileSystemResult.Success) return new() { Success = false, ErrorMessage = $"Create exception directory '{options.ExceptionFolderPath}' failed" };

            ISourceFile original_imported_file = options.OriginalFile;

            ExceptionDocumentOutputTypes document_output;

            // If the original file is wanted but is null or no longer on disk,
            // DetermineDocumentOutputType still falls back to TIFF.
            if (options.OutputOriginalImportedFile)
            {
                document_output = DetermineDocumentOutputType(original_imported_file, logger);
            }
            else
            {
                document_output = ExceptionDocumentOutputTypes.Tiff;
            }

            string target_path;
            int page_count;

            if (document_output == ExceptionDocumentOutputTypes.OriginalFile)
            {
                // The name comes from where the file was imported from, but the extension comes
                // from its current location. For example, source "scan_001.pdf" with delimiter "_"
                // and suffix "EXC" gives "scan_001_EXC.pdf" in the exception folder.
                string base_file_name = Path.GetFileNameWithoutExtension(original_imported_file.SourceDetails.SourceLocation);
                string extension = Path.GetExtension(original_imported_file.CurrentLocation);
                target_path = BuildExceptionDocumentFilePath(options.ExceptionFolderPath, base_file_name, options.BaseFileNameDelimiter, options.BaseFileNameSuffix, extension, logger);
                // A copied file is never opened, so its page count is reported as -1.
                page_count = -1;

                logger.LogInformation($"Copying original imported file '{original_imported_file.CurrentLocation}' to '{target_path}'");

                if (options.MaintainCreatedDate)
                {
                    // The created date is applied to the source file before the copy, whereas the
                    // TIFF branch stamps the rendered target after rendering.
                    DocumentOutputManager.ApplyCreatedDate(options.OriginalFile, [original_imported_file.CurrentLocation], logger);
                }

                if (FileSystemUtil.CopyFileOverWithTimestamp(original_imported_file.CurrentLocation, target_path, logger) != FileSystemResult.Success) return
                        new() { Success = false, ErrorMessage = $"Copying original imported file failed" };
            }
            else
            {
                // The finally block deletes this scratch folder on success, on render failure and
                // on the early return when it cannot be created.
                string render_temp_folder = PathUtil.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, "ExceptionDocumentRender");
                try
                {
                    if (DirectoryUtil.Create(render_temp_folder, logger) != FileSystemResult.Success) return new() { Success = false, ErrorMessage = $"Create render build directory failed" };

                    // Only the document's output pages are rendered, in their order, into one
                    // multipage TIFF.
                    IFilePageReference[] output_pages = document.OutputPages().Select(p => p.PageReference).ToArray();

                    ImageDocumentRenderOptions render_options = new ImageDocumentRenderOptions()
                    {
                        DocumentFormat = ImageXFormat.Tiff,
                        MultiPage      = true,

                        TempBuildFolder = render_temp_folder,
                    };

                    // A null base name makes the path builder use a "yyyyMMdd_HHmmss_" timestamp
                    // plus the current Windows user name.
                    target_path = BuildExceptionDocumentFilePath(options.ExceptionFolderPath, null, options.BaseFileNameDelimiter, options.BaseFileNameSuffix, ".tif", logger);
                    page_count  = output_pages.Length;

                    DocumentRenderResult render_result = DocumentRenderer.Render(output_pages, target_path, document_renderer_factory(), render_options, cancellation_token, logger);

                    if (render_result.Success)
                    {
                        if (options.MaintainCreatedDate)
                        {
                            DocumentOutputManager.ApplyCreatedDate(options.OriginalFile, [target_path], logger);
                        }
                    }
                    else
                    {
                        return new() { Success = false, ErrorMessage = render_result.HumanReadableException };
                    }
                }
                finally
                {
                    DirectoryDeleter.Instance.Delete(render_temp_folder);
                }
            }

            // The index file keeps its own extension but takes the target's base name. For
            // example, target "a_EXC.tif" with index "in.xml" gives "a_EXC.xml". A missing index
            // file is only logged and does not fail the output.
            if (options.ImportedIndexFile != null)
            {
                if (File.Exists(options.ImportedIndexFile.CurrentLocation))
                {
                    string imported_extension = Path.GetExtension(options.ImportedIndexFile.CurrentLocation);
                    string exception_file_path = Path.ChangeExtension(target_path, imported_extension);

                    logger.LogWarning($"Copying imported index file '{options.ImportedIndexFile.CurrentLocation}' to '{exception_file_path}'");

                    if (FileSystemUtil.CopyFileOver(options.ImportedIndexFile.CurrentLocation, exception_file_path, logger) != FileSystemResult.Success)
                        return new() { Success = false, ErrorMessage = $"Copy imported index file failed", };
                }
                else
                {
                    logger.LogWarning($"Index file '{options.ImportedIndexFile.CurrentLocation}' is missing");
                }
            }

            // Both the CSV and the zone file steps run only when at least one index file is
            // enabled. The CSV path is the target path with ".txt", for example "a_EXC.txt".
            var index_files_enabled = KfiOutputUtil.EnabledIndexFiles(kfi_output.KfiConfiguration).Any();
            if (index_files_enabled)
            {
                string exception_csv_path = Path.ChangeExtension(target_path, ".txt");

                if (KfiExceptionRequiresIndexFile(kfi_output.KfiConfiguration, options.ExceptionFiles))
                {
                    if (!OutputExceptionIndexFile(kfi_output, target_path, exception_csv_path, placeholder_replacer, logger))
                        return new() { Success = false, ErrorMessage = $"Output exception index file failed" };
                }

                // The zone file is named from the CSV path, so "a_EXC.txt" becomes "a_EXC.ze". Its
                // condition implies the CSV condition above, so the CSV has been written first.
                if (ZeFileRequired(kfi_output.KfiConfiguration, options.ExceptionFiles))
                {
                    (bool success, string ze_file_path) = OutputZoneExceptionsFile(kfi_output, exception_csv_path, logger);
                    if (!success)
                        return new() { Success = false, ErrorMessage = $"Create zone exceptions file failed" };
                }
            }

            // The email needs the flag and a non-blank address list, and nothing it returns
            // affects the result.
            if (kfi_output.KfiConfiguration.EmailExceptionMessages && !string.IsNullOrWhiteSpace(kfi_output.KfiConfiguration.EmailExceptionAddresses))
            {
                var smtp_exception_message_handler = smtp_exception_message_handler_factory();
                smtp_exception_message_handler.SendMessage(kfi_output.KfiConfiguration.EmailExceptionAddresses,
                    $"PriraTor Exception - Notification Email - KFI {kfi_output.KfiConfiguration.Name}",
                    $"KFI {kfi_output.KfiConfiguration.Name}: exception routed to {target_path}",
                    [], placeholder_replacer);
            }

            // The file size is read from disk, so a missing target makes FileInfo.Length throw,
            // which the catch reports as a failure.
            return new()
            {
                Success        = true,
                BaseFolderPath = options.ExceptionFolderPath,
                OutputFile     = target_path,
                OutputPageCount = page_count,
                OutputFileSize = new FileInfo(target_path).Length,
            };
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return new() { Success = false, ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Returns OriginalFile only when an original file exists both as an object and on disk at its
    /// current location.
    /// </summary>
    private static ExceptionDocumentOutputTypes DetermineDocumentOutputType(ISourceFile? original_imported_file, ILogger logger)
    {
        if (original_imported_file != null)
        {
            if (File.Exists(original_imported_file.CurrentLocation))
            {
                return ExceptionDocumentOutputTypes.OriginalFile;
            }

            logger.LogWarning($"Original file '{original_imported_file.CurrentLocation}' is missing, outputting as TIFF instead");
            return ExceptionDocumentOutputTypes.Tiff;
        }

        logger.LogWarning($"Document has no original import file, outputting as TIFF instead");
        return ExceptionDocumentOutputTypes.Tiff;
    }

    /// <summary>
    /// The delimiter is used only together with a non-empty suffix. For example, base "x",
    /// delimiter "-", suffix "" and extension ".tif" give "x.tif". The preferred path goes to
    /// GenerateVersionedFilePath, and its result is returned unchanged.
    /// </summary>
    private static string BuildExceptionDocumentFilePath(string exception_folder, string base_file_name, string name_delimiter, string name_suffix, string extension, ILogger logger)
    {
        if (string.IsNullOrEmpty(base_file_name))
        {
            base_file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss_") + System.Environment.UserName;
        }

        string file_name;

        if (!string.IsNullOrEmpty(name_suffix))
        {
            file_name = $"{base_file_name}{name_delimiter}{name_suffix}{extension}";
        }
        else
        {
            file_name = $"{base_file_name}{extension}";
        }

        string preferred_path = PathUtil.Combine(exception_folder, file_name);

        UniqueFilePathGenerator unique_file_path_generator = new UniqueFilePathGenerator(logger);

        string target_document_path = unique_file_path_generator.GenerateVersionedFilePath(preferred_path);

        return target_document_path;
    }

    /// <summary>
    /// Returns one-based positions of fields flagged FieldException. For example, flags on fields 0
    /// and 2 give [1, 3].
    /// </summary>
    private static List<int> GetExceptionFieldNumbers(KfiOutput kfi_output)
    {
        var field_config = new List<int>();

        for (int idx = 0; idx < kfi_output.Fields.Count; idx++)
        {
            if (kfi_output.Fields[idx].FieldException)
            {
                // idx is zero based index of fields
                field_config.Add(idx + 1);
            }
        }
        
        return field_config;
    }

    public static bool OutputExceptionIndexFile(KfiOutput kfi_output, string target_document_path,
        string exception_index_file_path, PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        try
        {
            // The handlers below are registered on the result of Clone, not on the instance the
            // caller passed in.
            placeholder_replacer = placeholder_replacer.Clone();
            string out_folder = Path.GetDirectoryName(target_document_path);
            placeholder_replacer.RegisterHandler(new KfiFieldOutputPlaceholderHandler(kfi_output.KfiConfiguration, kfi_output.Groups, kfi_output.Fields, false, out_folder, logger));
            placeholder_replacer.RegisterHandler(new OutputDocumentPlaceholderHandler(target_document_path, out_folder, logger));


            // The CSV folder is created if needed, although in the caller it is the exception
            // folder that already exists.
            string exception_csv_folder = Path.GetDirectoryName(exception_index_file_path);
            if (!Directory.Exists(exception_csv_folder))
            {
                Directory.CreateDirectory(exception_csv_folder);
            }

            // Any exception while building or writing is logged and reported as false.
            CsvIndexFileBuilder.OutputDefaultCsv(kfi_output.KfiConfiguration, exception_index_file_path, System.Text.Encoding.UTF8, placeholder_replacer);

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Requires an enabled index file and the CsvAndZoneExceptions setting specifically.
    /// </summary>
    public static bool ZeFileRequired(KfiConfiguration kfi, KfiExceptionFiles exception_output)
    {
        return kfi.IndexFiles.Any(f => f.Enabled) && exception_output == KfiExceptionFiles.CsvAndZoneExceptions;
    }

    public static (bool success, string exception_file_path) OutputZoneExceptionsFile(KfiOutput kfi_output,
        string exception_index_file_path, ILogger logger)
    {
        try
        {
            string ze_file_path = Path.ChangeExtension(exception_index_file_path, "ze");
            var exception_fields = GetExceptionFieldNumbers(kfi_output);

            logger.LogInformation($"Creating zone exceptions file '{ze_file_path}'");

            // AppendAllText adds to an existing file of the same name rather than replacing it. It
            // writes numbers such as "1,3", and writes an empty file when no field is flagged.
            File.AppendAllText(ze_file_path, string.Join(",", exception_fields), System.Text.Encoding.UTF8);

            return (true, ze_file_path);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return (false, string.Empty);
        }
    }

    /// <summary>
    /// Any exception-file setting other than None, with an enabled index file, needs the CSV index.
    /// </summary>
    public static bool KfiExceptionRequiresIndexFile(KfiConfiguration kfi, KfiExceptionFiles exception_output)
    {
        return kfi.IndexFiles.Any(f => f.Enabled) && exception_output != KfiExceptionFiles.None;
    }

    /// <summary>
    /// Updates the recent exception reasons.
    /// </summary>
    /// <param name="kfi">The KFI.</param>
    /// <param name="exception_reason">The exception reason.</param>
    /// <param name="save_app_settings">The save application settings.</param>
    public static void UpdateRecentExceptionReasons(KfiConfiguration kfi, string exception_reason, Action save_app_settings)
    {
        // Store recently used exceptions to KFI settings
        if (!string.IsNullOrEmpty(exception_reason))
        {
            // An empty reason returns without saving. A positive maximum updates the list, and
            // zero or less clears it, with settings saved in both cases.
            int max = kfi.MaxRecentExceptionReasons;

            if (max > 0)
            {
                // Copies are made so the stored lists are only replaced, never changed in place.
                List<string> exception_reasons = (kfi.ExceptionReasons ?? new List<string>()).ToList();
                List<string> recent_exception_reasons =
                    (kfi.RecentExceptionReasons ?? new List<string>()).ToList();

                //remove the exception if it is already in the list
                recent_exception_reasons =
                    recent_exception_reasons
                        .Where(r => !string.Equals(r, exception_reason, StringComparison.CurrentCultureIgnoreCase))
                        .ToList();

                //only add the exception if it is not in the exception reasons list
                if (!exception_reasons.Any(r =>
                        string.Equals(r, exception_reason, StringComparison.CurrentCultureIgnoreCase)))
                {
                    //add to top of list
                    recent_exception_reasons.Insert(0, exception_reason);
                }

                // Keeps the newest entries. For example, with max 2, recent ["A","B"] and reason
                // "D", the list becomes ["D","A","B"] and is trimmed to ["D","A"].
                if (recent_exception_reasons.Count > max)
                {
                    // If the reason matches a configured reason, it is still removed from the
                    // recent list above but is not re-added. So, for example, recent ["X","B"]
                    // with configured "x" becomes ["B"].
                    recent_exception_reasons.RemoveRange(max, recent_exception_reasons.Count - max);
                }

                kfi.RecentExceptionReasons = recent_exception_reasons;
            }
            else
            {
                kfi.RecentExceptionReasons = new List<string>();
            }

            save_app_settings();
        }
    }
}
