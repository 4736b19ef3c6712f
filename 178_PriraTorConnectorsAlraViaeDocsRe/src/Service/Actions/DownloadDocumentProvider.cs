/*
 * Downloads the latest version of an eDocs document into a temporary file and returns it as an
 * open stream, optionally checking the document out afterwards. GetContentStreamAsync gets a
 * client from the Connector, reads the document profile and its version list, and builds a path in
 * the temp folder from the document number and file extension. It writes the version contents into
 * a new file and rewinds it. When the Checkout setting is on, it then locks the document unless it
 * is already checked out to the connected user. The stream goes to the caller on success and is
 * disposed on any failure after it is opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Download;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    internal class DownloadDocumentProvider : IDownload
    {
        /// <summary>
        /// Used as both the setting key and its label; the checkbox defaults to unchecked.
        /// </summary>
        private const string CHECKOUT = "Checkout";

        private readonly Connector _connector;

        public DownloadDocumentProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(CHECKOUT, CHECKOUT, 
                "Checkout document on download", "true", "false", false);
            return true;
        }

        public async Task<GetContentStreamResult> GetContentStreamAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation, 
            ISettings download_settings,
            string document_number,
            CancellationToken cancellation_token)
        {
            try
            {
                (StatusCodes status_code, EdocsClient client, string status_text) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);
                if (status_code != StatusCodes.OK)
                {
                    return new GetContentStreamResult(status_code, status_text);
                }
                
                context.Logger.LogInformation("Getting document info: DOCNUMER=" + document_number);
                
                // Get descriptor/table row
                Item document = await client.DocumentsProfileByIdGetAsync(document_number, client.ConnectionInfo.Library);

                context.Logger.LogInformation("Getting latest version info: DOCNUMER=" + document_number);
                
                // Up to 100 versions are fetched and ordered by Version, and the last one is
                // taken; an empty list makes Last throw, which ends as Failed.
                Item latest_version = (await client.DocumentsVersionsByIdGetAsync(document_number, client.ConnectionInfo.Library,
                        0, 100, null, "VERSION_ID", null))
                    .List.OrderBy(version => version.Version).Last();
                

                // Get data about the file
                string version_id = Convert.ToString(latest_version.AdditionalProperties["VERSION_ID"]);
                // version_id picks which version's contents are downloaded and is also sent with
                // the lock request.
                string version_label = Convert.ToString(latest_version.AdditionalProperties["VERSION_LABEL"]);
                string file_extension = Convert.ToString(latest_version.AdditionalProperties["FILE_EXTENSION"]);

                // Generate file path
                string temp_folder = Path.GetFullPath(Path.GetTempPath());
                // For document "12345" with extension "docx" this gives "12345.docx" directly
                // under the temp folder.
                string file_name = document_number + "." + file_extension;
                string temp_file_path = Path.GetFullPath(Path.Combine(temp_folder, file_name));
                // Rejects a name with invalid file-name characters, and any name whose resolved
                // path is not directly inside the temp folder (compared case-insensitively), so
                // the server's values cannot move the file elsewhere.
                if (file_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                    !string.Equals(Path.GetDirectoryName(temp_file_path),
                        Path.TrimEndingDirectorySeparator(temp_folder),
                        StringComparison.OrdinalIgnoreCase))
                {
                    context.Logger.LogWarning("Invalid file name for document: DOCNUMBER=" + document_number);
                    return new GetContentStreamResult(StatusCodes.Failed,
                        "The document number or file extension does not form a valid file name.");
                }
                // The checked path is replaced by the one the generator returns, so the final name
                // may differ from file_name; the result's FileName is taken from this final path.
                temp_file_path =
                    new UniqueFilePathGenerator(context.Logger).
                        GenerateVersionedFilePath(temp_file_path, 0);

                context.Logger.LogInformation("Creating file stream '" +
                                              temp_file_path + "'");
                // FileMode.Create overwrites an existing file at that path; FileShare.None keeps
                // other handles out while this stream is open, and Delete is among the granted
                // rights.
                var file_stream = new FileInfo(temp_file_path).Create(
                    FileMode.Create, 
                    FileSystemRights.Read 
                    | FileSystemRights.Write
                    | FileSystemRights.Delete, 
                    FileShare.None, 
                    4 * 1024, 
                    FileOptions.None,
                    null);
                var stream_helper = new StreamHelper(context.Logger);
                // StreamHelper is asked to delete the file when the stream closes, whether that is
                // the dispose in the finally block or the caller's close.
                stream_helper.SetStreamToBeDeletedOnClose(file_stream);
                
                // Tracks who owns the stream: it stays true, and the finally block disposes the
                // stream, on every path except the successful return.
                var close_stream = true;
                try
                {
                    context.Logger.LogInformation("Download version contents: Id=" + version_id + " Label=" 
                        + version_label);
                    
                    await client.DocumentsVersionsByIdAndVersionGetAsync(document_number, version_id, client.ConnectionInfo.Library, 
                        null, null, file_stream);
                    // Rewound so the caller reads the file from its first byte.
                    file_stream.Position = 0;

                    // The lock is requested only after the contents are written; if it throws, the
                    // finally block disposes the stream and the whole download reports Failed.
                    if (download_settings[CHECKOUT].Checked)
                    {
                        // Status "3" with a typist id matching the connected user (culture-aware,
                        // ignoring case) counts as already checked out, so no second lock is sent;
                        // any other state sends the lock.
                        if (document.Status == "3" && 
                            string.Equals(document.TypistId, client.ConnectionInfo.UserId, 
                                StringComparison.CurrentCultureIgnoreCase))
                        {
                            context.Logger.LogInformation("Document is already checked out to " + client.ConnectionInfo.UserId);
                        }
                        else
                        {
                            context.Logger.LogInformation("Locking document");

                            // The lock names the version that was just downloaded.
                            var lock_doc = new DocumentOperation
                            {
                                Status = "%LOCK",
                                VersionId = version_id
                            };
                            await client.DocumentsProfileByIdPutAsync(document_number, client.ConnectionInfo.Library, lock_doc);
                        }
                    }
                    
                    // Cleared just before returning, so the finally block leaves the stream open
                    // and the caller takes over disposing it.
                    close_stream = false;
                    return new GetContentStreamResult(StatusCodes.OK, "")
                    {
                        FileName = Path.GetFileName(temp_file_path),
                        ContentLength = file_stream.Length,
                        ContentStream = file_stream
                    };
                }
                finally
                {
                    // Reached with true only when an exception left this block after the file was
                    // opened.
                    if (close_stream)
                    {
                        context.Logger.LogInformation("Disposing file stream");
                        file_stream.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures before the file exists, such as a bad profile or an empty version list,
                // end here without any stream to clean up.
                context.Logger.LogWarning(e, e.ToString());
                return new GetContentStreamResult(StatusCodes.Failed, e.Message);
            }
        }
    }
}
