/*
 * Downloads one document by node id into the system temp folder and hands it back as a stream that
 * deletes the file when closed. Settings are read through LoadSettings and a client comes from the
 * shared Connector. A failed logon, a failed download call or any exception inside the try is
 * returned as a GetContentStreamResult rather than thrown.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using Authorisation = PriraTor.Connectors.Sdk.Service.Authorisation;
using Download = PriraTor.Connectors.Sdk.Service.Actions.Download;

namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

internal class DocumentDownload(Connector connector) : IDownload
{
    /// <summary>
    /// These ids both declare the settings and read them back in LoadSettings, so the two uses must
    /// stay equal.
    /// </summary>
    private const string IMPORT_FILE_PATH_PARAM_ID = "ImportFilePath";
    private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

    private readonly Connector _connector = connector;

    /// <summary>
    /// Registers the two download settings under the ids above and returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        download_settings.AddTextSetting(IMPORT_FILE_PATH_PARAM_ID, "Import File Path", "Enter the file id in Dropbox to import from.");
        download_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download", "Delete the downloaded file from Dropbox, after download.", "true", "false", false);
        return true;
    }

    /// <summary>
    /// Reads both settings by id into an immutable record; the checkbox's Checked state becomes
    /// DeleteOnDownload.
    /// </summary>
    private static DocumentDownloadSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentDownloadSettings
            {
                ImportFilePath = action_settings[IMPORT_FILE_PATH_PARAM_ID].Value,
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }

    /// <summary>
    /// Download and return content stream of the document.
    /// </summary>
    public async Task<Download.GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
    {
        Library.IFlexClient client = null;
        try
        {
            // On failure the status is kept and a logon message is put before the client's errors,
            // so errors [x] become ["Error logging on", x].
            var result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
            if (result.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return new Download.GetContentStreamResult(result.Status, ["Error logging on", .. result.Errors]);
            }

            var settings = LoadSettings(download_settings);

            context.Logger.LogInformation("Getting document by id '" + node_id + "'");

            FileStream file_stream = null;
            var temp_path = Path.GetTempPath();
            // The client downloads into the temp folder and returns only the file name in Value;
            // DeleteOnDownload is passed through to it.
            var result_download = await client.DownloadFileAsync(node_id, temp_path, settings.DeleteOnDownload, cancellation_token).ConfigureAwait(false);
            if (!result_download.Success)
                return new Download.GetContentStreamResult(result_download.ToStatusCode(), result_download.ErrorMessage);

            var downloaded_file_name = result_download.Value;

            // The full local path is rebuilt from the temp folder and the returned name.
            var downloaded_file_path = Path.Combine(temp_path, downloaded_file_name);
            context.Logger.LogInformation("Downloaded file from Dropbox: " + node_id);

            context.Logger.LogInformation("Opening file stream with DeleteOnClose option '" + downloaded_file_path + "'");
            // DeleteOnClose removes the temp file once the caller disposes the returned stream,
            // and FileShare.Read lets others read it while it is open.
            file_stream = new FileStream(downloaded_file_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);
            // The reported name is passed through UniqueFilePathGenerator, and ContentLength is
            // the size of the opened file.
            return new Download.GetContentStreamResult
            {
                Status = StatusCodes.Success,
                FileName = new Shared.Core.IO.UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(downloaded_file_name),
                ContentLength = file_stream.Length,
                ContentStream = file_stream
            };
        }
        catch (Exception ex)
        {
            // Any exception, including one raised by cancellation, ends here and becomes a Failure
            // result carrying its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new Download.GetContentStreamResult(StatusCodes.Failure, "GetContentStreamAsync Ex: " + ex.Message);
        }
    }
}
