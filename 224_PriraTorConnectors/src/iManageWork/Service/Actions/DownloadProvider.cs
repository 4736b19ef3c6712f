/*
 * Fetches a document's metadata, then its content, through a client built from the connection
 * settings, and writes the content into a temporary file that the returned stream owns. The
 * connector creates the client first, and any status other than success from that step is returned
 * unchanged before a request is sent. The metadata supplies the number, version and extension for
 * the file name, and the Id for the download. Failures come back as results, not exceptions: API
 * exceptions map to their own service status and any other exception becomes a temporary error.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.iManageWork.RestApi;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;


namespace PriraTor.Connectors.iManageWork.Service.Actions;


internal class DownloadProvider : IDownload
{
    private readonly Connector _connector;


    public DownloadProvider(Connector connector)
    {
        _connector = connector;
    }


    /// <summary>
    /// No download settings are declared; the method adds nothing and reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        return true;
    }


    public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings download_settings, string node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            var status_code = _connector.CreateClient(context, connection_settings, client_authorisation,
                out var client, out var error_message);

            if (status_code != StatusCodes.Successful)
            {

                return new GetContentStreamResult(status_code, error_message);
            }

            context.Logger.LogInformation($"Getting document by id '{node_id}'");

            var api_response = await client.GetDocumentAsync(node_id, cancellation_token).ConfigureAwait(false);
            var document = api_response.Data;

            // A response without data is treated as a failure the caller may retry, not as a
            // missing item, so the result carries TemporaryError.
            if (document == null)
            {
                return new GetContentStreamResult(StatusCodes.TemporaryError, $"Could not get document with id '{node_id}'");
            }

            // Example: document number 1234, version 2 and extension ".docx" give "1234v2.docx";
            // trimming the leading dot means an extension stored as "docx" gives the same name.
            var service_and_version = $"{document.DocumentNumber}v{document.Version}.{document.Extension.TrimStart('.')}";
            var filename = new InvalidCharacters(context.Logger)
                .RemoveFromFilename(service_and_version);

            // The cleaned name is used only for the temporary path; the result's FileName still
            // carries the uncleaned service_and_version.
            var service_save_filename = PathUtil.Combine(Path.GetTempPath(), filename);
            service_save_filename = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(service_save_filename);

            context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{service_save_filename}'");
            // DeleteOnClose removes the temporary file when the returned stream is disposed, so
            // whoever receives ContentStream also owns the file's lifetime.
            var download_stream = new FileStream(
                service_save_filename,
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite,
                FileShare.Read,
                bufferSize: 4096,
                FileOptions.DeleteOnClose);

            var download_response = await client.DownloadDocumentAsync(document.Id, cancellation_token).ConfigureAwait(false);
            // After the copy the stream is rewound to the start, and Length gives the downloaded
            // size.
            download_response.CopyTo(download_stream);
            download_stream.Position = 0;

            return new GetContentStreamResult
            {
                Status = StatusCodes.Successful,
                FileName = service_and_version,
                ContentLength = download_stream.Length,
                ContentStream = download_stream
            };
        }
        catch (ApiException ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");
            return new GetContentStreamResult(ex.GetServiceStatusCode(), ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");
            return new GetContentStreamResult(StatusCodes.TemporaryError, "GetContentStreamAsync Ex: " + ex.Message);
        }
    }
}
