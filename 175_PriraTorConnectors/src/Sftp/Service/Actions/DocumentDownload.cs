/*
 * Implements the SFTP download action. It declares a delete-on-download checkbox and, on request,
 * opens a connection through the connector and downloads the file named by node_id into a fresh
 * temp folder. The file is then moved to a unique temp file and returned as a stream that deletes
 * the file when closed. Failures at logon, during download or in any later step become a Failed
 * result rather than an exception, and the connection is disposed in every case.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Service.Actions;

internal class DocumentDownload : IDownload
{
    private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

    private readonly Connector _connector;

    public DocumentDownload(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        download_settings.AddCheckBoxSetting(DELETE_ON_DOWNLOAD_PARAM_ID, "Delete on Download",
            "Delete the downloaded file from the server, after download.", "true", "false", false);

        return true;
    }

    private static DocumentDownloadSettings LoadSettings(ISettings action_settings)
    {
        // Reads the checkbox registered under the same id in SettingDefinitions.
        var delete_on_download = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked;

        return new DocumentDownloadSettings
        {
            DeleteOnDownload = delete_on_download
        };
    }

    public Task<GetContentStreamResult> GetContentStreamAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings download_settings,
        string node_id,
        CancellationToken cancellation_token)
    {
        // Declared outside the try so the finally block can dispose whatever connection was
        // obtained.
        Library.IConnectionInstance? pooled_client = null;
        try
        {
            var client_result = _connector.CreateConnection(context, connection_settings);

            if (client_result.IsFailed)
            {
                context.Logger.LogWarning("Error logging on. Error = {Error}", client_result.ErrorMessage);

                return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed, "Error logging on - " + client_result.ErrorMessage));
            }

            pooled_client = client_result.Client!;

            var client = pooled_client.Instance;

            var action_settings = LoadSettings(download_settings);

            context.Logger.LogInformation("Getting document by id '" + node_id + "'", null);


            FileStream? document = null;

            // The server file is written into a folder of its own under the temp folder, then moved
            // to a unique temp path, so two downloads of the same name never share a path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            // On success Value holds the server file name; with DeleteOnDownload set, the server
            // copy is also removed, as the setting describes.
            var result = client.DownloadFile(node_id, path, action_settings.DeleteOnDownload);
            if (!result.IsSuccess)
            {
                // Removes the temp folder before returning the download error.
                Directory.Delete(path, true);
                return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed,
                    result.ErrorMessage!));
            }

            string file_name = result.Value!;

            // The name reported to the caller is a versioned form of the server file name; the
            // stream itself reads the unique temp path.
            var unique_version_generator = new UniqueFilePathGenerator(context.Logger);
            var file_unique_name = unique_version_generator.GenerateVersionedFilePath(file_name);

            string temp_file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.Move(Path.Combine(path, file_name), temp_file);
            Directory.Delete(path, true);

            context.Logger.LogInformation("Downloaded file from SFTP server: " + node_id, null);
            context.Logger.LogInformation("Opening file stream with DeleteOnClose option '" + temp_file + "'", null);

            // DeleteOnClose removes the temp file once the caller closes the returned stream, so
            // the stream owns the file's lifetime. The file is local, so disposing the connection
            // afterwards leaves the stream readable.
            document = new FileStream(temp_file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);


            return Task.FromResult(new GetContentStreamResult
            {
                Status = StatusCodes.Succeeded,
                FileName = file_unique_name,
                ContentLength = document.Length,
                ContentStream = document,
            });

        }
        catch (Exception exception)
        {
            context.Logger.LogWarning(exception, exception.ToString());
            return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed,
                $"GetContentStreamAsync Ex: {exception.Message}"));
        }
        finally
        {
            // Runs on success and on every failure path, so the connection is released even while
            // the returned stream is still open.
            pooled_client?.Dispose();
        }
    }
}
