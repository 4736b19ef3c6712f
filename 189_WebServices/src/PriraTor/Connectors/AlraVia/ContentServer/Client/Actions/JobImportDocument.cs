/*
 * Copies one document from the server into the job's folder. The synchronous ImportDocument entry
 * point runs ImportDocumentAsync on the thread pool, blocks for its result, and turns any
 * exception into a logged Error. The async path opens a client through the connector and turns the
 * Document setting, after placeholder replacement, into a volume and node id. It reads that node
 * and streams its current version into a new file named after the document. Only once the file is
 * written are the id and volume added to the references and the path handed back through the out
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client.Actions
{
    /// <summary>
    /// Imports the current version of the document the Document setting names (its id||volume, as the browse gives it)
    /// into the job's folder, under the document's name; its id and volume go to the job's document references.
    /// </summary>
    internal class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        /// Key of the text setting that holds the serialised handle; SettingDefinitions registers
        /// it and ImportDocumentAsync reads it back by the same key, so the two must stay in step.
        /// </summary>
        private const string DOCUMENT = "Document";

        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// The default is empty, so each job has to supply a value.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings import_settings)
            => import_settings.AddTextSetting(DOCUMENT, "Document", "The document to import: its id||volume, as the browse gives it (placeholders allowed).", ConnectorTextBoxValidations.None, "");

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // An out parameter must be assigned on every path, the catch included, so it starts as
            // null and stays null on any failure.
            returned_document_path = null;
            try
            {
                // Task.Run moves the async work onto the thread pool so that blocking here does
                // not wait on a captured synchronisation context. GetAwaiter().GetResult()
                // rethrows the original exception rather than an AggregateException, so the catch
                // sees it directly.
                var (result, document_path) = Task.Run(() => ImportDocumentAsync(context, connection_settings, import_document_settings, target_folder, document_references)).GetAwaiter().GetResult();
                returned_document_path = document_path;
                return result;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Import failed - {ex.Message}");
                return ActionResult.Error;
            }
        }

        private async Task<(ActionResult, string)> ImportDocumentAsync(IContext context, ISettings connection_settings, ISettings import_document_settings,
            string target_folder, IDocumentReferenceCollection document_references)
        {
            var client_result = await _connector.CreateClientAsync(context, connection_settings).ConfigureAwait(false);
            if (client_result.Result != ActionResult.Success)
                return (client_result.Result, null);
            var client = client_result.Content;

            // Placeholders are replaced before the handle is parsed, so the setting can build its
            // id||volume text from job values.
            var handle = ObjectHandle.Deserialise(context.ReplacePlaceholders(import_document_settings[DOCUMENT].Value));
            var document = await client.GetNodeAsync(handle.VolumeId, handle.NodeId).ConfigureAwait(false);
            if (!document.Success)
            {
                context.LogUserErrorMessage("Get document failed. Error = " + document.ErrorMessage);
                return (ActionResult.Error, null);
            }

            // The document's name, with its file type where the name has no extension of its own.
            var file_name = string.Join("_", document.Value.Name.Split(Path.GetInvalidFileNameChars()));
            // Example: where ':' is an invalid file name character, 'Q3: report' becomes 'Q3_
            // report', and with FileType 'pdf' it becomes 'Q3_ report.pdf'. A name such as 'v1.2
            // plan' already has the extension '.2 plan' by Path.GetExtension, so no file type is
            // added to it.
            if (string.IsNullOrEmpty(Path.GetExtension(file_name)) && !string.IsNullOrEmpty(document.Value.FileType))
                file_name += "." + document.Value.FileType;
            // File.Create overwrites any file of the same name already in target_folder.
            var document_path = Path.Combine(target_folder, file_name);
            using (var target = File.Create(document_path))
            {
                // The version fetched is the VersionNum the node reported when it was read, and
                // the bytes go straight into the open file stream.
                var fetched = await client.FetchVersionAsync(document.Value.VolumeId, document.Value.ID, document.Value.VersionNum, target).ConfigureAwait(false);
                if (!fetched.Success)
                {
                    // The stream is closed first so the file is no longer held open when it is
                    // deleted; the later Dispose from the using block has nothing left to do.
                    target.Close();
                    File.Delete(document_path);
                    context.LogUserErrorMessage("Fetch document failed. Error = " + fetched.ErrorMessage);
                    return (ActionResult.Error, null);
                }
            }
            // References are recorded only after a successful fetch, so a failed import leaves the
            // collection untouched.
            document_references.AddDocumentId(document.Value.ID);
            document_references.AddVolumeId(document.Value.VolumeId);
            return (ActionResult.Success, document_path);
        }
    }
}
