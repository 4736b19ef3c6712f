/*
 * Implements the download action. It logs on through the shared connector and turns the node id
 * into a section number plus an optional second number. It then has the client write the document
 * into the system temp folder and returns a stream over that file, which deletes the file when the
 * stream is closed. Logon failures, download failures and exceptions all come back as results
 * rather than being thrown. No step awaits anything, so the returned task is always already
 * completed.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Therefore.Common;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Therefore.Service.Actions
{
    sealed class DocumentDownload : IDownload
    {
        readonly Connector _connector;

        public DocumentDownload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// No download-specific settings are added; the action relies only on the connection
        /// settings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings download_settings)
        {
            return true;
        }

        public Task<GetContentStreamResult> GetContentStreamAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings download_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {


                // create therefore client and logon
                var loginResult = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);

                // The logon status code is kept, and the client's own errors follow a leading
                // "Error logging on" message.
                if (loginResult.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");


                    return Task.FromResult(new GetContentStreamResult(loginResult.Status, new[] { "Error logging on" }.Concat(loginResult.Errors)));
                }

                int section_number = 0;
                // Stays -1 unless the id is a reference. For example, a plain "42" becomes (42,
                // -1), while a reference is split into both parts.
                int section_no = -1;

                if (DocumentReferenceUtil.IsReference(node_id))
                {
                    (section_number, section_no) = DocumentReferenceUtil.Split(node_id);
                }
                else
                {
                    // A non-numeric id makes int.Parse throw, and the catch below turns that into
                    // a SystemError result.
                    section_number = int.Parse(node_id);
                }
                context.Logger.LogInformation("Getting document by id '" + node_id + "'"); ;

                FileStream ret_val = null;

                var tempFolder = Path.GetTempPath();


                var result = client.DownloadDocument(section_number, section_no, tempFolder);


                if (!result.Success)
                {
                    return Task.FromResult(new GetContentStreamResult(StatusCodes.SystemError, result.ErrorMessage));
                }

                var ActualFileName = result.Value;
                // result.Value holds only a file name, so it is joined to the same temp folder
                // that was passed to DownloadDocument.
                string fullFileName = Path.Combine(tempFolder, ActualFileName);

                context.Logger.LogInformation("Downloaded file from Therefore: " + node_id);
                context.Logger.LogInformation("Opening file stream with DeleteOnClose option '" + fullFileName + "'");
                // DeleteOnClose removes the temp file once the caller disposes the stream, and
                // FileShare.Read lets other readers open it meanwhile. OpenOrCreate yields an
                // empty stream rather than an exception if the file is absent.
                ret_val = new FileStream(fullFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);



                return Task.FromResult(new GetContentStreamResult()
                {
                    Status = StatusCodes.Success,
                    FileName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(ActualFileName, 0),
                    ContentLength = ret_val.Length,
                    ContentStream = ret_val
                });
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return Task.FromResult(new GetContentStreamResult(StatusCodes.SystemError, $"{nameof(GetContentStreamAsync)} Ex: {ex.Message}"));
            }

        }
    }
}
