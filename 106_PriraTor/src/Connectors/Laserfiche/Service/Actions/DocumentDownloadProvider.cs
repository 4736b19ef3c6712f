/*
 * Downloads one document by exporting it from Laserfiche into the system temp folder and reading
 * that file into memory. The export is opened with delete-on-close, so it is removed once copied,
 * and the returned stream no longer depends on the file. The file name given to the caller joins
 * the entry title with the exported file's extension. An empty id is rejected before any
 * connection is made, and failures come back as error results.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Laserfiche.Library;
using System.Threading;
using System.Threading.Tasks;
using System;
using PriraTor.Connectors.Sdk.Extensions;
using System.Dynamic;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    /// <summary>
    /// Provides methods for downloading documents from a Laserfiche repository
    /// </summary>
    class DocumentDownloadProvider : IDownload
    {
        private readonly Connector _connector;

        public DocumentDownloadProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// This action defines no download settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            return true;
        }

        public async Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // Rejecting null or empty ids here avoids opening a connection for a request that
                // cannot succeed.
                if (node_id == null || node_id == "")
                {
                    context.Logger.LogWarning("Invalid entry path specified");
                    return new GetContentStreamResult(StatusCodes.BadRequest, "Invalid entry path specified");
                }
                using (var connection = _connector.GetOrCreateConnection(context.Logger, connection_settings))
                {
                    string filePath;
                    EntryInfo ei;
                    // ExportFile reports failure by returning false rather than throwing; on
                    // success it outputs the exported file's path and the entry's details.
                    if (!connection.Instance.ExportFile(node_id, Path.GetTempPath(), out filePath, out ei))
                        return new GetContentStreamResult(StatusCodes.BadRequest, "Unable to download file '" + node_id + "'");

                    var ms = new MemoryStream();
                    try
                    {
                        // DeleteOnClose removes the temp export when this stream is disposed, on
                        // both success and failure.
                        using (var fileStm = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite,
                            FileShare.Read, 4096, FileOptions.DeleteOnClose))
                        {
                            fileStm.CopyTo(ms);
                            // Rewinding is required or the caller would read from the end and get
                            // no bytes.
                            ms.Position = 0;
                            // For an entry titled "Invoice" exported as a ".pdf" file, FileName is
                            // "Invoice.pdf".
                            return new GetContentStreamResult(StatusCodes.OK, "")
                            {
                                FileName = ei.Title + Path.GetExtension(filePath),
                                ContentStream = ms,
                                ContentLength = ms.Length
                            };
                        }
                    }
                    catch
                    {
                        // The memory stream is disposed only on failure; on success the result
                        // takes it over and the caller must dispose it.
                        ms.Dispose();
                        throw;
                    }
                }
            }
            catch (RuntimeNotFoundException ex)
            {
                return new GetContentStreamResult(StatusCodes.BadRequest, ex.Message);
            }
            catch (AuthenticationException aex)
            {
                return new GetContentStreamResult(StatusCodes.Unauthorised, aex.Message);
            }
            catch (Exception ex)
            {
                // Unlike the search action, unexpected exceptions are returned here without being
                // logged.
                return new GetContentStreamResult(StatusCodes.BadRequest, ex.Message);
            }
        }
    }
}
