/*
 * Serves a document's content by downloading it from the ECM server into the system temp folder.
 * It then returns a stream over that file, and the file is deleted when the stream closes. The
 * node id is converted to a document id, and DownloadDocument writes the file and returns its
 * path. The pooled connection is disposed in finally. The returned stream outlives the connection
 * and belongs to whoever receives the result.
 */
using System.IO;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

internal class DownloadProvider(CmisConnector connector) : IDownload {
	private readonly CmisConnector _connector = connector;

	public bool SettingDefinitions(IContext context, ISettings download_settings) => true;

	public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token) {
		IPooledConnection? connection = null;
		try {
			var session_status = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
			if (session_status.Code != StatusCodes.Ok) {
				context.Logger.LogWarning(session_status.Message);
				return new GetContentStreamResult(session_status.Code, session_status.Message!);
			}

			var client = connection!.Instance;

			context.Logger.LogInformation($"Getting document by id '{node_id}'");

			// The incoming node id is in index-string form and must be converted to the server's
			// document id before the download call.
			var doc_id = client.DocumentIdFromIndexString(node_id).Value;

			context.Logger.LogInformation("Executing DownloadDocument");

			FileStream? stream = null;
			// The temp directory is only the destination folder. DownloadDocument returns the full
			// path of the file it wrote.
			var path = Path.GetTempPath();

			var result = client.DownloadDocument(doc_id, path);
			if (result.Success) {
				var temp_file = result.Value!;

				context.Logger.LogInformation($"Downloaded file from VelviNix ECM: {node_id}");
				context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{temp_file}'");
				// DeleteOnClose removes the temp file when the caller disposes ContentStream.
				// FileShare.Read still lets other readers open it while this stream is open.
				stream = new FileStream(temp_file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);

				return new GetContentStreamResult {
					Status = StatusCodes.Ok,
					FileName = Path.GetFileNameWithoutExtension(temp_file),
					ContentLength = stream.Length,
					ContentStream = stream
				};
			}

			// A failed download passes the client's error message through unchanged.
			return new GetContentStreamResult(StatusCodes.Error, result.ErrorMessage);
		} catch (Exception e) {
			context.Logger.LogWarning(e, e.ToString());
			// The exception message is prefixed with the method name to show where it failed.
			return new GetContentStreamResult(StatusCodes.Error, "GetContentStreamAsync Ex: " + e.Message);
		} finally {
			connection?.Dispose();
		}
	}
}
