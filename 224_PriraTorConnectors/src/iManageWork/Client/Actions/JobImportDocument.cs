/*
 * Imports one document from iManage Work. It loads the action's settings, creates a REST client
 * and lets the user pick a document in a browse window. It then records the document's id as a
 * reference and downloads the content to a new file in the target folder. SettingDefinitions
 * registers the keys that LoadSettings reads back, so the two must stay in step. Closing the
 * browse window without a choice returns Incomplete, and every other failure is logged and
 * returned as ActionResult.Exception.
 */
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using System.IO;

#pragma warning disable CS1998 // This async method lacks 'await' operators and will run synchronously

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
    class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        /// Key shared by SettingDefinitions and LoadSettings.
        /// </summary>
        private const string MAX_RESULTS = "MaxResults";

        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            import_document_settings.AddBrowseWindowSettings();
            import_document_settings.AddTextSetting(
                MAX_RESULTS,
                "Max Results",
                "Specify the maximum number of results that search can return",
                ConnectorTextBoxValidations.Integer,
                "200");

            return true;
        }

        JobImportDocumentSettings LoadSettings(ISettings action_settings)
        {
            // ValueAsInt32 is given 200 as its fallback, the same default that SettingDefinitions
            // declares for the setting.
            return new JobImportDocumentSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
            };
        }

        public ActionResult ImportDocument(
            IContext context,
            ISettings connection_settings,
            ISettings import_document_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string target_folder,
            out string returned_document_path,
            IDocumentReferenceCollection document_references)
        {
            // The out path must be assigned before any return, so every early return leaves it
            // null.
            returned_document_path = null;

            try
            {
                var settings = LoadSettings(import_document_settings);

                // Create client to communicate with iManage Work
                if (!_connector.CreateClient(context, connection_settings, out var client, settings.MaxResults))
                {
                    return ActionResult.Exception;
                }

                // Show browse window for document selection
                var document_id = "";
                // Unlike FolderBrowseHandler, no user id or root folder is passed here.
                var browse_window = new iManageBrowseWindowMediator(context, client, null, BrowseTypes.DOCUMENT);
                var document = DialogUtil.ShowBrowseWindow<iManageBrowseWindowMediator, Document>(context, browse_window, null, settings.BrowseWindowSettings);

                if (document is not null)
                {
                    // Re-reads the picked document from the server by its Id, and that copy
                    // supplies the Id, Name and Extension used below. A null Data here raises an
                    // exception that the outer catch turns into Exception.
                    document = client.GetDocumentAsync(document.Id).GetAwaiter().GetResult().Data;
                    document_id = document.Id;
                }
                else
                {
                    return ActionResult.Incomplete;
                }

                // Guards against a fetched document whose Id is null or empty.
                if (string.IsNullOrEmpty(document_id))
                {
                    context.Logger.LogWarning("Document ID is missing");
                    context.LogUserErrorMessage("Document ID is missing");
                    return ActionResult.Exception;
                }

                // Add document ID to list of document references
                context.Logger.LogDebug($"Adding document reference: DocumentId={document_id}");
                // The same id fills all three value arguments of the DOCID reference.
                document_references.Add(
                    "DOCID",
                    "Document ID",
                    document_id,
                    document_id,
                    document_id,
                    DocumentReferenceTypes.Internal1);

                using var file = new RestFile();
                // Joins name and extension, so Name "Memo" and Extension "docx" give "Memo.docx",
                // then removes characters that are not allowed in file names.
                var document_name = new InvalidCharacters(context.Logger).RemoveFromFilename(document.Name + "." + document.Extension);
                returned_document_path = PathUtil.Combine(target_folder, document_name);
                // Replaced by GenerateVersionedFilePath's result before the stream is opened, so
                // the returned path is the file actually written.
                returned_document_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(returned_document_path);
                try
                {
                    // FileMode.Create truncates any file already at that path, and FileShare.None
                    // keeps other handles off it while writing.
                    file.Stream = new FileStream(returned_document_path, FileMode.Create, FileAccess.Write, FileShare.None);
                    client.DownloadDocumentAsync(document_id).GetAwaiter().GetResult().CopyTo(file.Stream);
                    return ActionResult.Complete;
                }
                catch (AggregateException aggregate_ex)
                {
                    // Rethrows the first inner exception of the flattened aggregate, so the outer
                    // handler logs and reports that instead of the wrapper.
                    throw aggregate_ex.Flatten().InnerException;
                }
            }
            catch (Exception ex)
            {
                // By this point returned_document_path may already hold a path if the failure came
                // during the download.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");
                return ActionResult.Exception;
            }
        }
    }
}
