/*
 * Writes the job's finished file back to the server. OutputDocument blocks on OutputDocumentAsync
 * through Task.Run and turns any exception into a logged Error. The async path opens a client,
 * reads the target folder from the Folder setting's handle, picks the document name from the
 * setting or the file, and looks for a node of that name in the folder. If one exists, it either
 * adds a version or fails, depending on Add Version and on whether that node is a document;
 * otherwise it creates a new document. The id and volume of whichever node receives the file go
 * into the references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client.Actions
{
    /// <summary>
    /// Saves the job's document into the folder the Folder setting names, as a new document, or as a new version of the
    /// document of the same name there when Add Version is set; the saved document's id and volume go to the job's
    /// document references.
    /// </summary>
    internal class JobOutputDocument : IJobOutputDocument
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions and OutputDocumentAsync; renaming one on only
        /// one side would make the lookup miss.
        /// </summary>
        private const string FOLDER = "Folder";
        private const string DOCUMENT_NAME = "DocumentName";
        private const string ADD_VERSION = "AddVersion";

        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            // The default is the Enterprise workspace, as for the upload's Document/Folder field.
            output_settings.AddTextSetting(FOLDER, "Folder", "The folder to save into: its id||volume, as the upload's Document/Folder field takes it (placeholders allowed).", ConnectorTextBoxValidations.None, "2000||-2000");
            // If the value is blank after placeholder replacement, the name falls back to the
            // local file name, extension included.
            output_settings.AddTextSetting(DOCUMENT_NAME, "Document Name", "The name of the document (placeholders allowed), or blank for the output file's name.", ConnectorTextBoxValidations.None, "");
            // Read back through Checked in OutputDocumentAsync to choose between adding a version
            // and failing when the name is already taken.
            output_settings.AddCheckBoxSetting(ADD_VERSION, "Add Version to Existing Document", "Check to add a version to a document of the same name in the folder; otherwise the save fails.", "true", "false", false);
            return true;
        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                // As in the import action, Task.Run plus GetResult keeps the blocking wait off any
                // synchronisation context and lets the catch below see the original exception.
                return Task.Run(() => OutputDocumentAsync(context, connection_settings, output_settings, document_path, document_references)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Save document failed - {ex.Message}");
                return ActionResult.Error;
            }
        }

        private async Task<ActionResult> OutputDocumentAsync(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references)
        {
            var client_result = await _connector.CreateClientAsync(context, connection_settings).ConfigureAwait(false);
            if (client_result.Result != ActionResult.Success)
                return client_result.Result;
            var client = client_result.Content;

            // The folder is read from the server first, both to confirm it exists and because the
            // name lookup and the create call need its NodeInfo, ID and VolumeId.
            var folder_handle = ObjectHandle.Deserialise(context.ReplacePlaceholders(output_settings[FOLDER].Value));
            var folder = await client.GetNodeAsync(folder_handle.VolumeId, folder_handle.NodeId).ConfigureAwait(false);
            if (!folder.Success)
            {
                context.LogUserErrorMessage("Get folder failed. Error = " + folder.ErrorMessage);
                return ActionResult.Error;
            }

            var document_name = context.ReplacePlaceholders(output_settings[DOCUMENT_NAME].Value);
            // Example: with a blank setting and document_path '/jobs/out/Invoice 42.pdf', the name
            // becomes 'Invoice 42.pdf'.
            if (string.IsNullOrEmpty(document_name))
                document_name = Path.GetFileName(document_path);
            var file = new FileInfo(document_path);

            // The name lookup decides the branch: a successful call with a node means a clash,
            // while a failed call or a null value both fall through to creating a new document.
            var existing = await client.GetNodeByNameAsync(folder.Value, document_name).ConfigureAwait(false);
            if (existing.Success && existing.Value != null)
            {
                // A clash fails when Add Version is unchecked, and also when the existing node is
                // not a document, such as a folder of that name, since only a document takes a
                // version here.
                if (!output_settings[ADD_VERSION].Checked || existing.Value.SubType != NodeTypes.Document)
                {
                    context.LogUserErrorMessage($"Unable to save the document. '{document_name}' already exists in the folder.");
                    return ActionResult.Error;
                }
                context.Logger.LogInformation($"Adding a version to document '{existing.Value.ID}'");
                // The new version is added as a major version that inherits categories, with no
                // category values and an empty description.
                var version = await client.AddVersionAsync(existing.Value, file, new List<CategoryValue>(), string.Empty, true, true).ConfigureAwait(false);
                if (!version.Success)
                {
                    context.LogUserErrorMessage("Add version failed. Error = " + version.ErrorMessage);
                    return ActionResult.Error;
                }
                // Adding a version keeps the existing document's id, so its own id and volume
                // become the references.
                document_references.AddDocumentId(existing.Value.ID);
                document_references.AddVolumeId(existing.Value.VolumeId);
                return ActionResult.Success;
            }

            // The document is created under folder.Value.ID without advanced versioning,
            // inheriting categories, with no category values and an empty description; the call
            // returns only the new node's id.
            var created = await client.CreateDocumentAsync(0, folder.Value.ID, document_name, file, new List<CategoryValue>(), string.Empty, false, true).ConfigureAwait(false);
            if (!created.Success)
            {
                context.LogUserErrorMessage("Save document failed. Error = " + created.ErrorMessage);
                return ActionResult.Error;
            }
            context.Logger.LogInformation($"Saved document: Id={created.Value}");
            document_references.AddDocumentId(created.Value);
            // The create call gives back no volume, so the volume is taken from the folder the
            // document was created in.
            document_references.AddVolumeId(folder.Value.VolumeId);
            return ActionResult.Success;
        }
    }
}
