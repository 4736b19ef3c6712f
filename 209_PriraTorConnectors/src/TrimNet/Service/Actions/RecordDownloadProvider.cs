/*
 * Serves a record's electronic file as a read-only stream. It connects through the client factory,
 * looks the record up by number, and rejects records that are missing, checked out or not
 * electronic. The client then imports the file to a local path, and that path is opened. The
 * stream is marked to delete its file on close, so the caller owns the stream and disposing it
 * removes the copy. The connection is released in finally, while the returned stream stays open.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TrimNet.Service.Actions;

/// <summary>
/// Download the the contents of the selected record
/// </summary>
class RecordDownloadProvider : IDownload
{
    private readonly IClientFactory _connector;

    public RecordDownloadProvider(IClientFactory connector)
    {
        this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
    }

    /// <summary>
    /// No download settings are needed, so none are registered.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings download_settings)
    {
        return true;
    }
    public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
    {
        // Connect to TRIM
        if (!this._connector.GetConnection(context, connection_settings, out Connection connection, out string error))
        {
            context.Logger.LogWarning("Connect failed - " + error);
            return new GetContentStreamResult(StatusCodes.ConnectionFailed, error);
        }

        try
        {
            IRecordsManagerClient ro = connection.ClientProxy;

            RecordInfo record = ro.GetRecordInfoByNumber(node_id);
            if (record == null)
            {
                context.Logger.LogWarning("Could not find record number " + node_id);
                return new GetContentStreamResult(StatusCodes.RecordNotFound, "Could not find record number " + node_id);
            }

            // Check if the record is checkedout
            if (!String.IsNullOrEmpty(record.CheckedOutPath))
            {
                context.Logger.LogWarning("The record " + node_id + " is currently checked out");
                return new GetContentStreamResult(StatusCodes.RecordNotFound, "The record " + node_id + " is currently checked out");
            }

            // Make sure it is electronic
            if (!record.IsElectronic)
            {
                context.Logger.LogWarning("Record " + node_id + " has no electronic file to download");
                return new GetContentStreamResult(StatusCodes.RecordNotFound, "Record " + node_id + " has no electronic file to download");
            }

            // Get the record
            string file_location;
            // On success, file_location names a local file holding the record contents, and that
            // file becomes the stream source.
            if (!ro.ImportRecord(record.Uri, out file_location, out error))
            {
                context.Logger.LogWarning("Download record " + node_id + " failed - " + error);
                return new GetContentStreamResult(StatusCodes.OperationFailed, "Download record " + node_id + " failed - " + error);
            }

            context.Logger.LogInformation("Opening readonly file stream '" + file_location + "'");

            // FileShare.Read lets other readers open the file while this stream holds it, but no
            // writers.
            var file_stream = new FileStream(file_location, FileMode.Open, FileAccess.Read, FileShare.Read);

            // Delete the file when the stream is disposed
            var stream_helper = new StreamHelper(context.Logger);
            stream_helper.SetStreamToBeDeletedOnClose(file_stream);

            // FileName joins the record Uri and Extension with a dot, so a Uri of 1234 with
            // Extension pdf gives "1234.pdf". ContentLength is the file size at the moment the
            // file is opened.
            return new GetContentStreamResult(StatusCodes.Success, "")
            {
                FileName = record.Uri + "." + record.Extension,
                ContentLength = file_stream.Length,
                ContentStream = file_stream
            };
        }
        catch (Exception ex)
        {
            // Exceptions, including one raised while opening the file, become OperationFailed
            // carrying only the message, and no log entry is written here.
            return new GetContentStreamResult(StatusCodes.OperationFailed, ex.Message);
        }
        finally
        {
            // Disconnect from TRIM
            this._connector.ReleaseConnection(context, connection);
        }
    }
}
