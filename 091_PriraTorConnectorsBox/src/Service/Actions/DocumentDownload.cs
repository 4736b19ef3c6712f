/*
 * Serves a Box document as a readable stream. It reads the delete-on-download checkbox, builds a
 * client through the shared connector, and has the client save the file into the system temp
 * directory. It then opens that saved copy with DeleteOnClose, so the temp file is removed when
 * the caller disposes the stream. A failed logon or download comes back as a status result. Any
 * thrown exception is logged and returned as ServiceCallFailure.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;

namespace PriraTor.Connectors.Box.Service.Actions;

internal class DocumentDownload : IDownload
{
    /// <summary>
    /// Key shared by SettingDefinitions, which registers the checkbox, and LoadSettings, which
    /// reads it back, so both must use the same value.
    /// </summary>
    private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";
    private readonly Connector _connector;

    public DocumentDownload(Connector connector) => _connector = connector;

    public bool SettingDefinitions(
        IContext context,
        ISettings download_settings)
    {
        download_settings.AddCheckBoxSetting(
            DELETE_ON_DOWNLOAD_PARAM_ID,
            "Delete on Download",
            "Delete the downloaded file from Box, after download.",
            "true",
            "false",
            false);

        return true;
    }

    /// <summary>
    /// Only the Checked state of the registered checkbox is read; the resulting flag is handed to
    /// the client's download call.
    /// </summary>
    private static DocumentDownloadSettings LoadSettings(ISettings action_settings) => new()
    {
        DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
    };

    public async Task<GetContentStreamResult> GetContentStreamAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings download_settings,
        string node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(download_settings);

            var client_action_result = this._connector.CreateClient(
                context,
                connection_settings,
                client_authorisation,
                out var client);
            // A non-Good status stops here, and the client's own errors are appended after the
            // generic logon message.
            if (client_action_result.Status != StatusCodes.Good)
            {
                context.Logger.LogWarning(
                    "Error logging on");
                return new GetContentStreamResult(
                    client_action_result.Status,
                    new[] { "Error logging on" }
                        .Concat(client_action_result.Errors));
            }

            context.Logger.LogInformation(
                "Getting document by id '{NodeId}'",
                node_id);

            FileStream? file_stream = null;
            var temp_path = Path.GetTempPath();
            // The client writes the file under temp_path and returns only its file name; the
            // delete flag is passed through, so any removal from Box happens inside this call.
            var download_client_result = await client.DownloadFileAsync(node_id, temp_path, settings.DeleteOnDownload)
                .ConfigureAwait(false);
            if(!download_client_result.Success) return new GetContentStreamResult(download_client_result.ToStatusCode(), download_client_result.ErrorMessage);
            var filename = download_client_result.Value;
            // The stream is opened at temp_path plus the returned name, so this must match where
            // the client saved the file.
            var download_path = Path.Combine(temp_path, filename);

            context.Logger.LogInformation("Downloaded file from Box: {NodeId}", node_id);
            context.Logger.LogInformation("Opening file stream with DeleteOnClose option '{Path}'", download_path);
            // DeleteOnClose removes the temp copy once the stream is disposed, so cleanup passes
            // to whoever consumes ContentStream. FileShare.Read lets other readers open the file
            // meanwhile.
            file_stream = new FileStream(
                download_path,
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite,
                FileShare.Read,
                4096,
                FileOptions.DeleteOnClose);
            
            return new GetContentStreamResult
            {
                Status = StatusCodes.Good,
                FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(filename),
                ContentLength = file_stream.Length,
                ContentStream = file_stream
            };
        }
        catch (Exception e)
        {
            // The full exception text is logged, while the result carries only the message
            // prefixed with the method name.
            context.Logger.LogWarning(
                e,
                "{Error}",
                e.ToString());
            return new GetContentStreamResult(
                StatusCodes.ServiceCallFailure,
                "GetContentStreamAsync Ex: " + e.Message);
        }
    }
}

internal record DocumentDownloadSettings
{
    public bool DeleteOnDownload { get; init; }
}
