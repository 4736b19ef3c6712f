/*
 * Downloads a record's stored file into a uniquely named temporary file and returns that file's
 * path with its content type and attachment filename. GetContentStreamAsync gets a service client
 * through the shared Connector and fetches the record's Location to confirm it has stored content.
 * It then streams the file to disk and builds the headers from the same record.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions;

internal class DocumentDownloadProvider (Connector connector)
    : Sdk.Service.Actions.IDownload
{    
    private readonly Connector _connector = connector ?? throw new System.ArgumentNullException(nameof(connector));

    /// <summary>
    /// No download settings are defined, and returning true reports success.
    /// </summary>
    public bool SettingDefinitions(Sdk.Service.IContext context, Sdk.Service.ISettings download_settings)
    {
        return true;
    }

    public async Task<GetContentStreamResult> GetContentStreamAsync(Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, Sdk.Service.ISettings download_settings, string node_id, CancellationToken cancellation_token)
    {
        var trim_client = _connector.CreateServiceClient(context, connection_settings);

        // node_id is parsed as the record's numeric Uri, so it must be a whole number within long
        // range.
        var recordsResponse = await trim_client.GetRecordsAsync(
            new() {
                Uris = [ new(long.Parse(node_id)) ],
                Fields = { "Location" }
            },
            cancellation_token
        ).ConfigureAwait(false);

        var record = recordsResponse.Results[0];
        
        // A record with no Location is reported as ConnectorError, and nothing is written to disk.
        if (record.Location == null)
        {
            return new GetContentStreamResult(Sdk.Service.StatusCodes.ConnectorError, null);
        }

        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PriraTor.Connectors.QuabeVex.ContentManager"));        

        // The name joins node_id and a new GUID, so two downloads of one record never share a
        // file. For example, node 42 gives d-42-<guid> under the connector's temp folder.
        var tmpfile = Path.Combine(Path.GetTempPath(), "PriraTor.Connectors.QuabeVex.ContentManager", @"d-" + node_id + "-" + System.Guid.NewGuid());
        // The using declaration keeps the stream open until the method returns, so the file is
        // complete and closed before the caller opens it by TempFileName.
        using var stream = new FileStream(tmpfile, FileMode.OpenOrCreate);

        await trim_client.GetRecordFileAsync(
            new() {
                Uri = record.Uri
            },
            PipeTo.Stream(stream),
            cancellation_token
        ).ConfigureAwait(false);

        string content_type = new MediaTypeWithQualityHeaderValue(record.MimeType).ToString();

        // The external version's filename is used when there is one; otherwise the record's home
        // filename is used.
        var content_disposition = record.ExternalVersion != null
            ? new ContentDispositionHeaderValue("attachment") { FileName = record.ExternalVersion.Filename }
            : new ContentDispositionHeaderValue("attachment") { FileName = record.HomeFilename };
        
        context.Logger.LogDebug(
            "Returning file: uri={uri}, tempfile={tmpfile}, content_type={content_type}, file_name={content_disposition.FileName}",
            record.Uri, tmpfile, content_type, content_disposition.FileName
        );

        return new GetContentStreamResult(
            Sdk.Service.StatusCodes.OK,
            new FileStreamResult() {
                ContentDisposition = content_disposition.ToString(),
                ContentType = content_type,
                TempFileName = tmpfile,
            }
        );
    }
}
