/*
 * Implements an import action that lets the user pick one document from an eDocs library in a
 * browse dialog, downloads its highest-numbered version into a new file in the temp folder,
 * optionally locks it, and returns the file path and document references to the capture host.
 * SettingDefinitions registers the checkout checkbox and browse-window settings that
 * ImportDocument later reads back from import_document_settings. The REST client comes from the
 * shared Connector, and each async REST call is run with Task.Run and waited on so that this
 * synchronous interface can return a result.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Client.Actions
{
    class JobImportDocumentProvider : IJobImportDocument
    {
        /// <summary>
        /// Used both as the setting key and as its label, and ImportDocument reads the checkbox
        /// back under the same key.
        /// </summary>
        private const string CHECKOUT = "Checkout";

        private readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            // A null connector is rejected here, so the methods below use it without further
            // checks.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Called to request your Actions setting.
        /// If your Action requires any user inputs configured for a Batch Class,
        /// you should define the settings here such that if a user clicks on a task
        /// in Batch Class Designer for your Action, they will be presented with a
        /// UI containing your required configurable settings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(CHECKOUT, CHECKOUT, "Checkout document on download", "true", "false");
            // The empty key must match the one passed to LoadBrowseWindowSettings in
            // ImportDocument, or the saved browse settings would not be found.
            setting_definitions.AddBrowseWindowSettings(string.Empty);
            return true;
        }

        /// <summary>
        /// Called when the capture application requires your custom
        /// import Action to provide a document.
        /// </summary>
        public ActionResult ImportDocument(IContext context,
            ISettings connection_settings,
            ISettings import_document_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // The out parameter must be assigned before any return, including the early Failed and
            // Cancel returns.
            returned_document_path = null;

            try
            {
                EdocsClient client;
                // When no client can be obtained, the method returns Failed without logging an
                // error of its own.
                if (!_connector.GetOrCreateClient(context, connection_settings, out client))
                    return ActionResult.Failed;

                var settings = import_document_settings.LoadBrowseWindowSettings(string.Empty);
                var document = DialogUtil.SelectDocumentOrFolder(context, client, settings, context.OwnerWindowHandle, BrowseTypes.DOCUMENT);
                if (document == null)
                {
                    // A null selection means the dialog was dismissed, which is reported as Cancel
                    // rather than Failed.
                    return ActionResult.Cancel;
                }

                var document_number = document.Id.ToString();

                context.Logger.LogInformation("Getting document info: DOCNUMER=" + document_number);
                var document_with_properties = Task.Run(async () => await client.DocumentsProfileByIdGetAsync(document_number, client.ConnectionInfo.Library)).GetAwaiter().GetResult();

                context.Logger.LogInformation("Getting latest version info: DOCNUMER=" + document_number);
                // Requests at most 100 versions, sorts them by Version and takes the last, for
                // example 3 out of versions 1, 2 and 3; an empty list makes Last throw, which the
                // outer catch turns into Failed.
                var latest_version = Task.Run(async () => await client.DocumentsVersionsByIdGetAsync(document_number, library: client.ConnectionInfo.Library, start: 0, limit: 100, sort: "VERSION_ID")).GetAwaiter().GetResult().List.OrderBy(version => version.Version).Last();
                var version_id = Convert.ToString(latest_version.AdditionalProperties["VERSION_ID"]);
                var version_label = Convert.ToString(latest_version.AdditionalProperties["VERSION_LABEL"]);
                var file_extension = Convert.ToString(latest_version.AdditionalProperties["FILE_EXTENSION"]);
                // For document 12345 with extension docx this gives 12345.docx in the temp folder,
                // and the path is then passed through GenerateVersionedFilePath.
                returned_document_path = Path.Combine(Path.GetTempPath(), document_number + "." + file_extension);
                returned_document_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(returned_document_path, 0);

                context.Logger.LogInformation($"Creating file stream '{returned_document_path}'");
                // CreateNew throws instead of overwriting when the file already exists, and that
                // exception ends in the outer catch.
                using (var file_stream = new FileStream(returned_document_path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.None))
                {
                    try
                    {
                        context.Logger.LogInformation($"Download version contents: Id={version_id} Label={version_label}");
                        // The version content is written straight into the open file stream.
                        Task.Run(async () => await client.DocumentsVersionsByIdAndVersionGetAsync(document_number, version_id, client.ConnectionInfo.Library, destination: file_stream)).GetAwaiter().GetResult();
                        if (import_document_settings[CHECKOUT].Checked)
                        {
                            // A status of "3" whose typist matches the connected user, ignoring
                            // case, is treated as already checked out to that user, so no lock
                            // request is sent.
                            if (document_with_properties.Status == "3" && string.Equals(document_with_properties.TypistId, client.ConnectionInfo.UserId, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Already check-out
                                context.Logger.LogInformation("Document is already checked out to " + client.ConnectionInfo.UserId);
                            }
                            else
                            {
                                context.Logger.LogInformation("Locking document");
                                DocumentOperation operation = new DocumentOperation();
                                // The lock request names the same version id that was just
                                // downloaded.
                                operation.Status = "%LOCK";
                                operation.VersionId = version_id;
                                Task.Run(async () => await client.DocumentsProfileByIdPutAsync(document_number, client.ConnectionInfo.Library, operation)).GetAwaiter().GetResult();
                            }
                        }
                        // The document number is added as an interim value, while the name and
                        // version id are added as plain values.
                        document_references.Add("DocumentId", "Document Number", document_number, document_number, document_number, DocumentReferenceTypes.InterimValue);
                        document_references.Add("DOCNAME", "Document Name", document_with_properties.DocumentName, document_with_properties.DocumentName, document_with_properties.DocumentName, DocumentReferenceTypes.Value);
                        document_references.Add("VersionId", "Version ID", version_id, version_id, version_id, DocumentReferenceTypes.Value);

                        return ActionResult.Success;
                    }
                    catch
                    {
                        // Any failure after the file was created marks the stream for deletion on
                        // close, then rethrows so the outer handler reports it.
                        new StreamHelper(context.Logger).SetStreamToBeDeletedOnClose(file_stream);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message, and
                // the action returns Failed.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Import Document Error = " + ex.Message);
                return ActionResult.Failed;
            }
        }
    }
}
