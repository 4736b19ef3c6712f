using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    /// <summary>
    /// Implements the document download action
    /// </summary>
    internal class DocumentDownload : IDownload
    {
        /// <summary>
        /// The key links the checkbox defined in SettingDefinitions to the value read back in
        /// LoadSettings, so both must use the same string.
        /// </summary>
        private const string DELETE_ON_DOWNLOAD_PARAM_ID = "DeleteOnDownload";

        private readonly Connector _connector;

        public DocumentDownload(Connector connector)
        {
            _connector = connector;
        }

        #region Public Methods

        /// <summary>
        /// Get a download settings collection defining the custom download settings required by the connector
        /// for a download action. The returned collection will be managed by the PriraTor connector host,
        /// including validation in respect of managed download settings properties, such as whether a value is
        /// required or should be constrained to a list of static values.
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="download_settings">The download settings collection to be configured</param>
        /// <returns>true to proceed if no errors, otherwise false</returns>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            // The checkbox stores "true" or "false" and starts unchecked, so files stay in Dropbox
            // unless the user opts in to deletion.
            download_settings.AddCheckBoxSetting(
                DELETE_ON_DOWNLOAD_PARAM_ID,
                "Delete on Download",
                "Delete the downloaded file from Dropbox, after download.",
                "true",
                "false",
                false
            );

            return true;
        }

        /// <summary>
        /// Load download settings
        /// </summary>
        /// <param name="action_settings"></param>
        /// <returns>The loaded settings</returns>
        private static DocumentDownloadSettings LoadSettings(ISettings action_settings)
        {
            // The indexer is given the same key that SettingDefinitions registered, so a
            // mismatched key would fail here at download time rather than at configuration.
            return new DocumentDownloadSettings
            {
                DeleteOnDownload = action_settings[DELETE_ON_DOWNLOAD_PARAM_ID].Checked
            };
        }

        /// <summary>
        /// Get a FileStream providing read access to the specified document.
        /// PriraTor will delete the containing folder when the FileStream is closed.
        /// The action should not retain a reference to the FileStream.
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="connection_settings">The connection settings collection that has been
        /// configured for the connector connection</param>
        /// <param name="client_authorisation">Authorisation information and credentials for the
        /// connection</param>
        /// <param name="download_settings">The download settings collection that has been configured for
        /// the download operation</param>
        /// <param name="node_id">The node id of the document to be downloaded</param>
        /// <param name="cancellation_token">A token that may be used to request cancellation of the
        /// asynchronous operation</param>
        /// <returns>The result of the action, including whether it succeeded or failed, a
        /// FileStream and the file name of the downloaded or exported file downloaded</returns>
        public async Task<GetContentStreamResult> GetContentStreamAsync(
            IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // A failed logon returns before any settings are read or files are touched, and
                // its errors are passed on after a leading "Error logging on" line.
                var logon_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var dropbox);
                if (logon_result.Status != StatusCodes.Ok)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetContentStreamResult(logon_result.Status, new[] { "Error logging on" }.Concat(logon_result.Errors));
                }

                var settings = LoadSettings(download_settings);

                context.Logger.LogInformation($"Getting document by id '{node_id}'");

                // The file lands in the shared temp folder, and its name is taken from the client
                // result, so two downloads of same-named files could meet at one path.
                var temp_path = Path.GetTempPath();
                // Deletion from Dropbox is handed to the client together with the download, so
                // with the setting on, the stored copy may already be gone when the local stream
                // is opened.
                var client_result = await dropbox
                    .DownloadFileAsync(node_id, temp_path, settings.DeleteOnDownload).ConfigureAwait(false);

                if (!client_result.Success)
                {
                    return new GetContentStreamResult(client_result.ToStatusCode(), client_result.ErrorMessage);
                }

                // The value is treated as a bare file name and is combined with the temp folder to
                // rebuild the full path.
                var exported_file_name = client_result.Value;
                var exported_file_path = Path.Combine(temp_path, exported_file_name);

                context.Logger.LogInformation($"Downloaded file from Dropbox: {node_id}");
                context.Logger.LogInformation($"Opening file stream with DeleteOnClose option '{exported_file_path}'");

                // DeleteOnClose removes the temp copy once the host closes the stream, so nothing
                // here keeps or disposes it. OpenOrCreate means a missing file gives an empty
                // stream rather than an exception.
                var filestream = new FileStream(exported_file_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);

                return new GetContentStreamResult
                {
                    Status = StatusCodes.Ok,
                    FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(exported_file_name, 0),
                    ContentLength = filestream.Length,
                    ContentStream = filestream
                };
            }
            catch (Exception ex)
            {
                // Every failure, including a failed stream open, is caught and returned as Error
                // rather than thrown to the host.
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetContentStreamResult(StatusCodes.Error, "GetContentStreamAsync Ex: " + ex.Message);
            }
        }

        #endregion
    }
}
