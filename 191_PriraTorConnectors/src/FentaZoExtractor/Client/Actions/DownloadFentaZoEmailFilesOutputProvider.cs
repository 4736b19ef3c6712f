/*
 * Provides a job and routing output action that reads an email file, finds a FentaZo response id
 * in its body and has FentaZoFilesHandler download that response's files into an output folder.
 * SettingDefinitions declares the action settings under the constant keys below, and LoadSettings
 * reads them back into two settings objects for each document. OutputDocument drives each run.
 * Files that are not .eml are copied if that option is set, and the service is never contacted for
 * them. For .eml files it builds a client from the connector, parses the message with
 * FentaZoEmailHandler and passes the attachment list on with the id.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using FentaZo.Exceptions;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

/// <summary>
/// Both handlers are created once per instance and reused for every document it outputs.
/// </summary>
internal class DownloadFentaZoEmailFilesOutputProvider : IJobOutputDocument, IRoutingOutputDocument
{
    #region ActionSettings

    /// <summary>
    /// Each key is used both to declare a setting and to read it back in LoadSettings, so the two
    /// places must stay in step.
    /// </summary>
    private const string OUTPUT_FOLDER = "OutputFolder";

    private const string OUTPUT_IMPORTED_INDEX_FILE = "OutputImportedIndexFile";

    private const string FENTAZO_RESPONSE_ID_PATTERN = "FentaZoResponseIdPattern";

    private const string SKIP_DOWNLOADING_EXISTING_ATTACHMENTS = "SkipDownloadingExistingAttachments";

    private const string OUTPUT_NON_EML = "OutputNonEml";

    private const string DOWNLOAD_SIGNATURES = "DownloadSignatures";

    #endregion

    /// <summary>
    /// Used only to build the API client from the connection settings.
    /// </summary>
    private readonly Connector _connector;

    private readonly FentaZoEmailHandler _fentaZoEmailHandler;
    private readonly FentaZoFilesHandler _fentaZoFilesHandler;

    public DownloadFentaZoEmailFilesOutputProvider(Connector connector)
    {
        _connector = connector;
        _fentaZoEmailHandler = new FentaZoEmailHandler();
        _fentaZoFilesHandler = new FentaZoFilesHandler();
    }


    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddBrowseSetting(OUTPUT_FOLDER, "Output Folder", "Set the folder output path.", ConnectorBrowseButtons.Folder);
        // Every checkbox stores true or false and starts unchecked.
        setting_definitions.AddCheckBoxSetting(OUTPUT_IMPORTED_INDEX_FILE, "Output Imported Index File", "Copy the imported index file to the output directory using the same base name as the download PDF", "true", "false", false);
        // The default pattern matches text such as [OF-ResponseId:12345] and captures 12345 in the
        // group named id, which OutputDocument reads by that name.
        setting_definitions.AddTextSetting(FENTAZO_RESPONSE_ID_PATTERN, "FentaZo Response Id Pattern", "The regex pattern for matching the FentaZo Response Id", ConnectorTextBoxValidations.NoValidation, "\\[OF-ResponseId:(?<id>\\d+)\\]");
        setting_definitions.AddCheckBoxSetting(SKIP_DOWNLOADING_EXISTING_ATTACHMENTS, "Skip Downloading Existing Attachments", "Skip downloading attachments from FentaZo that have already been downloading from the EML file", "true", "false", false);
        setting_definitions.AddCheckBoxSetting(OUTPUT_NON_EML, "Output Non EML Files", "Copy the Non EML files to the output directory", "true", "false", false);
        setting_definitions.AddCheckBoxSetting(DOWNLOAD_SIGNATURES, "Download Signatures", "Download Signatures on the form", "true", "false", false);
        return true;
    }
    /// <summary>
    /// Runs on every document and expands placeholders in the pattern and the folder. An invalid
    /// regex makes the Regex constructor throw, and the general catch in OutputDocument turns that
    /// into Failed.
    /// </summary>
    private (DownloadFentaZoEmailFilesSettings EmailFiles, DownloadFentaZoOutputSettings OutputFile) LoadSettings(IContext context, ISettings output_settings)
    {
#pragma warning disable CS0618

        var response_id_pattern = context.ReplacePlaceholders(output_settings[FENTAZO_RESPONSE_ID_PATTERN].Value);

        var extractor_settings = new DownloadFentaZoEmailFilesSettings()
        {
            ResponseIdPattern = new Regex(response_id_pattern, RegexOptions.IgnoreCase),
        };

        var file_settings = new DownloadFentaZoOutputSettings
        {
           OutputFolder = context.ReplacePlaceholders(output_settings[OUTPUT_FOLDER].Value),
           OutputImportedIndexFile = output_settings[OUTPUT_IMPORTED_INDEX_FILE].Checked,
           SkipDownloadingExistingAttachments = output_settings[SKIP_DOWNLOADING_EXISTING_ATTACHMENTS].Checked,
           OutputNonEml = output_settings[OUTPUT_NON_EML].Checked,
           DownloadSignatures = output_settings[DOWNLOAD_SIGNATURES].Checked,
        };

        return (extractor_settings, file_settings);
    }

    public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        context.Logger.LogDebug("Entered FentaZo Email Extractor");

        try
        {
            var (extractor_settings, copy_settings) = LoadSettings(context, output_settings);

            // The extension test ignores case, so .EML also counts as email. Any other file
            // returns success without creating a client.
            if (Path.GetExtension(document_path).ToLower() != ".eml")
            {
                if (copy_settings.OutputNonEml)
                {
                    context.Logger.LogDebug("Copying non-eml file '{FileName}' to Output folder '{OutputFolder}'", Path.GetFileName(document_path), copy_settings.OutputFolder);
                    var file_name = Path.GetFileName(document_path);
                    var target = Path.Combine(copy_settings.OutputFolder, file_name);
                    // File.Copy without overwrite throws if a file of that name already exists in
                    // the output folder, and the general catch then returns Failed.
                    File.Copy(document_path, target);
                }

                return ActionResult.Success;
            }

            // When this returns false, CreateClient has already logged the cause and shown it to
            // the user.
            if (_connector.CreateClient(context, connection_settings, out var client) == false)
            {
                context.Logger.LogError("Error creating client");
                return ActionResult.Failed;
            }

            using var stream = File.Open(document_path, FileMode.Open, FileAccess.Read);

            var email_data = _fentaZoEmailHandler.GetEmailData(context.Logger, stream);

            // Gets the first ResponseId
            var token_match = extractor_settings.ResponseIdPattern.Match(email_data.Body);
            // A body with no id is not an error: the document succeeds and nothing is downloaded.
            if (!token_match.Success)
            {
                context.Logger.LogInformation("Response Id pattern was not detected in the Email body");
                return ActionResult.Success;
            }

            // A custom pattern with no group named id gives an empty value here. A number beyond
            // the range of long also fails to parse. Both cases end as Failed.
            if (!long.TryParse(token_match.Groups["id"].Value, out var response_id))
            {
                context.Logger.LogError("The detected Response Id pattern cannot be converted to the correct type of Integer");
                context.LogUserErrorMessage("The detected Response Id pattern cannot be converted to the correct type of Integer");
                return ActionResult.Failed;
            }

            // The id goes here together with the output settings and the attachment names and
            // sizes parsed from the email.
            _fentaZoFilesHandler.DownloadFormFiles(context, document_info, client, copy_settings, response_id, email_data.Attachments);

            return ActionResult.Success;
        }
        catch (SwaggerException<FentaZo.Models.ApiErrorModel> ex)
        {

            // With no error body, the status and message come from the exception. If Data has
            // entries, each one adds a tab-indented "key: value" line after "Details:"; for
            // example, Data {field: required} adds a line "field: required".
            var message = ex.Result is null
                          ? $"HTTP {ex.StatusCode}; Message: {ex.Message}"
                          : ex.Result.Data is not null && ex.Result.Data.Any()
                          ? $"HTTP {ex.Result.StatusCode}; Message: {ex.Result.Message}\nDetails:\n\t{string.Join("\n\t", ex.Result.Data.Select(kvp => $"{kvp.Key}: {kvp.Value}"))}"
                          : $"HTTP {ex.Result.StatusCode}; Message: {ex.Result.Message}";
            context.Logger.LogWarning(ex, message);
            context.LogUserErrorMessage(message);
            return ActionResult.Failed;

        }
        catch (SwaggerException ex)
        {
            var message = $"HTTP {ex.StatusCode}; Message: {ex.Message}";
            context.Logger.LogWarning(ex, message);
            context.LogUserErrorMessage(message);
            return ActionResult.Failed;
        }
        catch (Exception ex)
        {
            // Any other failure, including file and regex errors, is logged in full while the user
            // sees only the message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage(ex.Message);
            return ActionResult.Failed;
        }
    }
}
