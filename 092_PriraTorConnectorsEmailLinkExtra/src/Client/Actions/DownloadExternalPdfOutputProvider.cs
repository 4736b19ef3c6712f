/*
 * Takes an .eml file, finds a PDF link in it through EmailExtractorService, and downloads that PDF
 * into the configured folder under a new GUID file name. SettingDefinitions declares the folder
 * and checkbox settings that OutputDocument later reads by the same keys. When the checkbox is
 * set, the imported index file is copied next to the PDF under the same base name before the
 * download starts. Every failure ends as ActionResult.Failed: an unsupported extension, an empty
 * URL or a missing index file returns early, and any thrown exception is caught and logged.
 */
namespace PriraTor.Connectors.EmailLinkExtractor.Client.Actions;

using PriraTor.Connectors.EmailLinkExtractor;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

/// <summary>
/// Retreive external PDF provider.
/// </summary>
internal class DownloadExternalPdfOutputProvider : IJobOutputDocument, IRoutingOutputDocument
{
    /// <summary>
    /// Key of the folder setting. The same text also serves as the setting's label.
    /// </summary>
    private const string FOLDER_PATH = "Folder";
    private const string OUTPUT_IMPORTED_INDEX_FILE = "OutputImportedIndexFile";

    /// <inheritdoc/>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The default is an empty string, so when the folder is left blank OutputDocument skips
        // CreateDirectory. Path.Combine then yields the bare GUID file name, which is relative to
        // the process working directory.
        setting_definitions.AddBrowseSetting(FOLDER_PATH, FOLDER_PATH, "Set the folder output path.", ConnectorBrowseButtons.Folder, ConnectorEditModes.Default, string.Empty);
        setting_definitions.AddCheckBoxSetting(OUTPUT_IMPORTED_INDEX_FILE, "Output Imported Index File", "Copy the imported index file to the output directory using the same base name as the download PDF", "true", "false", false);
        return true;
    }

    /// <inheritdoc/>
    public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        context.Logger.LogDebug("Entered Email Extractor");
        try
        {
            // Check file isn't .msg
            string ext = Path.GetExtension(document_path);
            // The comparison ignores case, so ".EML" is accepted. Any other extension, or none,
            // fails before the file is opened.
            if (string.Equals(ext, ".eml", StringComparison.CurrentCultureIgnoreCase) == false)
            {
                context.Logger.LogError("The file format {extension} is not supported", ext);
                return ActionResult.Failed;
            }

            context.Logger.LogDebug("Received in extractor, opening file {document_path}", document_path);
            // The download at the end also runs inside this using block, so the source file stays
            // open until the PDF has been written.
            using (FileStream stream = File.OpenRead(document_path))
            {
                EmailExtractorService service = new EmailExtractorService(context.Logger);
                context.Logger.LogDebug("EmailExtractorService created.");
                // GetUrl returns an empty string when no extractor matches. Extractor exceptions,
                // such as a missing invoice page link or HTTP errors, propagate to the catch
                // below.
                string url = service.GetUrl(stream);
                context.Logger.LogDebug("Received URL - {url}", url);

                if (string.IsNullOrEmpty(url))
                {
                    context.Logger.LogError("Received bad url.");
                    return ActionResult.Failed;
                }

                // Placeholders are replaced after the null fallback, so a null setting value
                // becomes an empty folder rather than an exception.
                string folder = context.ReplacePlaceholders(output_settings[FOLDER_PATH].Value ?? string.Empty);
                if (string.IsNullOrEmpty(folder) == false)
                {
                    Directory.CreateDirectory(folder);
                }

                string filename = $"{Guid.NewGuid()}.pdf";
                string output_file = Path.Combine(folder, filename);

                // Output source index file
                if (output_settings[OUTPUT_IMPORTED_INDEX_FILE].Checked)
                {
                    // The index file is checked and copied before the download, so a missing index
                    // file fails the action without any HTTP request. If the download fails
                    // afterwards, the copied index file remains on disk.
                    if (document_info.DocumentProperties.Contains(OutputDocumentPropertyNames.ImportedIndexFileStoredPath) == false)
                    {
                        context.Logger.LogWarning("Document does not have imported index file to copy");
                        context.LogUserErrorMessage("Document does not have imported index file to copy");
                        return ActionResult.Failed;
                    }

                    string imported_index_file_path = (document_info.DocumentProperties.ItemByName(OutputDocumentPropertyNames.ImportedIndexFileStoredPath).Value as string)!;
                    if (File.Exists(imported_index_file_path))
                    {
                        string ext2 = Path.GetExtension(imported_index_file_path);
                        // Only the extension changes: with output_file "out/abc.pdf" and an index
                        // at "in/batch.xml", the target is "out/abc.xml". An existing file there
                        // is overwritten.
                        string target_file_path = Path.ChangeExtension(output_file, ext2);

                        context.Logger.LogInformation("Copying imported index file '{SourcePath}' to '{TargetPath}'", imported_index_file_path, target_file_path);
                        File.Copy(imported_index_file_path, target_file_path, overwrite: true);
                    }
                    else
                    {
                        context.Logger.LogWarning("Imported index file '{Path}' does not exist", imported_index_file_path);
                        context.LogUserErrorMessage("Imported index file '{source_index_file}' does not exist", imported_index_file_path);
                        return ActionResult.Failed;
                    }
                }

                // The async download runs on the thread pool and is blocked on here, because
                // OutputDocument is synchronous. A failing GET throws out of GetResult into the
                // catch below.
                Task.Run(() => DownloadFileAsync(url, output_file, context.Logger)).GetAwaiter().GetResult();

                context.Logger.LogDebug("Output completed");
                return ActionResult.Success;
            }
        }
        catch (Exception e)
        {
            // Any exception from parsing, file IO or HTTP is logged in full, reported to the user
            // by its message, and turned into Failed.
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage(e.Message);
            return ActionResult.Failed;
        }
    }

    /// <summary>
    /// Download a file asynchronously to a file.
    /// </summary>
    /// <param name="url">URL to download.</param>
    /// <param name="output_file">Output file.</param>
    private async Task DownloadFileAsync(string url, string output_file, ILogger logger)
    {
        logger.LogInformation("HTTP GET {RequestUrl}", url);
        using var http_client = new HttpClient();
        // GetStreamAsync throws on a non-success status. Because that happens before the
        // FileStream is opened, a failed request leaves no output file behind.
        await using var result = await http_client.GetStreamAsync(url).ConfigureAwait(false);

        logger.LogDebug("Writing content stream to file {OutputFile}", output_file);
        // FileMode.Create truncates any existing file of the same name. FileShare.None keeps other
        // readers out until the copy finishes.
        await using var stream = new FileStream(output_file, FileMode.Create, FileAccess.Write, FileShare.None);
        await result.CopyToAsync(stream).ConfigureAwait(false);
    }
}
