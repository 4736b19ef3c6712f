/*
 * Fetches one DocuShare document into the system temp folder and hands it back as a stream that
 * deletes the file when the caller closes it. The node id is first rewritten, then a pooled
 * connection is opened. The object is looked up so a missing id fails before any download. The
 * library call names the saved file, and that name builds both the temp path and the file name
 * reported to the caller. The connection is always disposed, but the stream is left open for the
 * caller to own.
 */
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.DocuShare.Library;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.DocuShare.Service.Actions;

internal class DocumentDownloadProvider(Connector connector) : IDownload
{
    /// <summary>
    /// The provider declares no download settings and always reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        return true;
    }

    public Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings download_settings, string node_id,
        CancellationToken cancellation_token)
    {
        IPooledConnection? connection = null;

        try
        {
            // Every occurrence of "document", in any case, is replaced with "File", so an id such
            // as "Document-12" becomes "File-12" before any library call.
            node_id = Regex.Replace(node_id, "DOCUMENT", "File", RegexOptions.IgnoreCase);

            if (_connector.CreateConnection(context, connection_settings, out connection) !=
                Sdk.Service.StatusCodes.Ok)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error, "Error logging on"));
            }

            var library = connection.Instance;

            context.Logger.LogInformation($"Getting document by id '{node_id}'");

            // A null lookup result is treated as not found and returns an Error without
            // downloading.
            var objectInfo = library.GetObjectInfo(node_id);
            if (objectInfo == null)
            {
                return Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error,
                    $"Could not get document with id '{node_id}'"));
            }

            FileStream? content_stream = null;

            // Get a temporary folder path
            var tempFolderPath = Path.GetTempPath();
            // The library writes into the temp folder and returns the saved file name in Value,
            // which the next steps join to that folder.
            var response = library.DownloadFile(node_id, tempFolderPath);

            if (!response.Success)
            {
                return Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error, response.ErrorMessage));
            }

            var fileName = response.Value;
            
            // Combine the folder path with the file name
            var tempFilePath = Path.Combine(tempFolderPath, fileName);
            
            context.Logger.LogInformation($"Downloaded file from DocuShare: {node_id}");
            
            // In client housekeeping the file won't be used, so it must be temporary
            context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{tempFilePath}'");

            // DeleteOnClose ties the temp file's life to the stream, so disposing it removes the
            // download. FileShare.Read lets other readers open it, and the length read below is
            // the full downloaded size.
            content_stream = new FileStream(tempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);

            // The reported name is built from the downloaded file name with version 0, not from
            // the temp path.
            return Task.FromResult(new GetContentStreamResult
            {
                Status = Sdk.Service.StatusCodes.Ok,
                FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(fileName, 0),
                ContentLength = content_stream.Length,
                ContentStream = content_stream
            });
        }
        catch (Exception ex)
        {
            // Exceptions are logged in full and returned as Error with the message prefixed by the
            // method name.
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new GetContentStreamResult(Sdk.Service.StatusCodes.Error,
                $"GetContentStreamAsync Ex: {ex.Message}"));
        }
        finally
        {
            // Only the connection is released here; the returned stream stays open, because the
            // caller must read it and then dispose it.
            connection?.Dispose();
        }
    }

    private readonly Connector _connector = connector;
}
