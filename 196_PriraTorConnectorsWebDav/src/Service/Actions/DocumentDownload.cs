/*
 * Fetches a WebDAV document into a temporary file and returns it as a content stream. It first
 * creates a client, then resolves node_id to a path to get the file name. Next it downloads to a
 * temp path with a unique prefix and opens that file with DeleteOnClose, so disposing the returned
 * stream also removes the temp file. Login failures, path or download errors and exceptions become
 * Failed results carrying a message.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.WebDav.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Service.Actions;

internal class DocumentDownload : IDownload
{
    private readonly Connector _connector;

    public DocumentDownload(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// This action has no download settings of its own, so nothing is added before returning true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        return true;
    }

    public Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, 
        ClientAuthorisation client_authorisation, ISettings download_settings, string? node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            var create_client_result = _connector.CreateClient(context.Logger, connection_settings, out var client);

            if (!create_client_result.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed, "Error logging on"));
            }
            
            context.Logger.LogInformation($"Getting document by id '{node_id}'");

            FileStream? stream = null;

            // The path lookup happens before the download only to learn the item's relative path,
            // from which the file name is taken.
            var get_path_result = client.GetPath(node_id);

            if (!get_path_result.Success)
            {
                return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed,
                    $"Could not get document from path '{node_id}' - {get_path_result.ErrorMessage}"));
            }
            
            // The trailing slash is trimmed because GetFileName returns an empty string for
            // "docs/report.pdf/"; after trimming it gives "report.pdf".
            var filename = System.IO.Path.GetFileName(get_path_result.Value.RelativePath.TrimEnd('/') );
            // The temp name carries a unique prefix, so two downloads of files with the same name
            // each get their own temp path.
            var temp_path = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                $"{Guid.NewGuid():N}_{filename}");
            
            var download_result = client.DownloadFile(node_id, temp_path);

            if (!download_result.Success)
            {
                return Task.FromResult(new GetContentStreamResult(StatusCodes.Failed, download_result.ErrorMessage)
                    );
            }
            
            context.Logger.LogInformation($"Downloaded file from WebDAV server: {node_id}");

            context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{temp_path}'");
            // DeleteOnClose ties the temp file's lifetime to the returned stream, so whoever
            // disposes ContentStream also deletes the file. FileShare.Read lets other readers open
            // it meanwhile.
            stream = new FileStream(temp_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, 
                FileShare.Read, bufferSize: 4096, FileOptions.DeleteOnClose);
            
            // ContentLength is the size of the downloaded file on disk. The returned FileName is
            // built from the bare file name, not from the prefixed temp name.
            return Task.FromResult(new GetContentStreamResult
            {
                Status = StatusCodes.OK,
                FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(filename, 0),
                ContentLength = stream.Length,
                ContentStream = stream
            });
        }
        catch (Exception ex)
        {
            // The full exception is logged, and the caller gets its message with a method-name
            // prefix.
            context.Logger.LogWarning(ex, "{ExString}", ex.ToString());
            return Task.FromResult(new GetContentStreamResult(
                StatusCodes.Failed, $"GetContentStreamAsync Ex: {ex.Message}"));
        }
    }
}
