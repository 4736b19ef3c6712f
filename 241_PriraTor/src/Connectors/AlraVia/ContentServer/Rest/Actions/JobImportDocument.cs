/*
 * Lets the user pick one document from Content Server in a browse dialog and downloads it into a
 * local target folder. ImportDocument builds an API client through the owning connector and shows
 * the dialog. It then names a local file from the node's name and MIME type, creates that file and
 * fills it with content fetched by node ID. The hidden position setting declared by
 * SettingDefinitions is the one handed to the window manager with the dialog. On success the node
 * and volume IDs go into the document references and the created file path is returned.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using static PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms.BrowseFolders_Form;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using PriraTor.Connectors.Shared.Core.IO;
using System.IO;
using System.Security.AccessControl;
using FormsDialogResult = System.Windows.Forms.DialogResult;
using Path = System.IO.Path;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    ///     Implementation of <see cref="IJobImportDocument"/> that can import documents from Content Server.
    /// </summary>
    internal class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        ///     The ID of the setting that dtermines were to show the browse dialog.
        /// </summary>
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

        /// <summary>
        ///     The owning connector.
        /// </summary>
        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc cref="IActionProvider.SettingDefinitions(IContext, ISettings)" />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Declares the setting that ImportDocument later reads from import_document_settings
            // under the same BROWSE_FORM_POSITION key.
            setting_definitions.AddTextSetting(
                BROWSE_FORM_POSITION,
                "Browse Form Position");

            // Make it hidden, the user shouldnt see or edit this
            setting_definitions[BROWSE_FORM_POSITION].Visible = false;

            return true;
        }

        /// <inheritdoc cref="IJobImportDocument.ImportDocument(IContext, ISettings, ISettings, IEnumerable&lt;string&gt;, IEnumerable&lt;string&gt;, string, out string, IDocumentReferenceCollection)" />
        public ActionResult ImportDocument(
            IContext context,
            ISettings connection_settings,
            ISettings import_document_settings,
            IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete,
            string      target_folder,
            out string  returned_document_path,
            IDocumentReferenceCollection document_references)
        {
            (ActionResult connection, IContentServerClient client) = _connector.CreateBaseApiClient(context, connection_settings);
            // A non-success result from client creation is passed straight back, and the out path
            // must still be assigned before returning.
            if (connection != ActionResult.Success)
            {
                returned_document_path = null;
                return connection;
            }

            var settings = new BrowseFolders_Form.BrowseSettings();
            // Only documents can be selected; folders, compound documents and shortcuts are
            // visible so the user can navigate through them, and browsing starts from the
            // enterprise and personal workspaces.
            settings.SelectableNodeTypes.Add(NodeTypes.Document);
            settings.VisibleNodeTypes.Add(NodeTypes.Document);
            settings.VisibleNodeTypes.Add(NodeTypes.Folder);
            settings.VisibleNodeTypes.Add(NodeTypes.CompoundDocument);
            settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
            settings.RootWorkspaces.Add(ParentNodeType_Enum.EnterpriseWorkspace);
            settings.RootWorkspaces.Add(ParentNodeType_Enum.PersonalWorkspace);

            using var dialog = new BrowseFolders_Form(context.Logger, client, settings);

            ISetting position_setting = import_document_settings[BROWSE_FORM_POSITION];
            // The dialog is shown modally with the hidden position setting and the owner window
            // handle; any result other than OK is treated as a cancel.
            FormsDialogResult dr = context.GetService<IWindowManager>().ShowDialog(dialog, position_setting, context.OwnerWindowHandle);

            if (dr == FormsDialogResult.OK)
            {
                NodesV2Properties node = dialog.SelectedNode;

                string mime_string = null;
                // mime_type is read from the node's extra properties; a missing key or a
                // non-string value leaves mime_string null, and then no extension is looked up.
                if (node.AdditionalProperties.TryGetValue("mime_type", out object mime_string_object))
                {
                    mime_string = mime_string_object as string;
                }

                string extension = string.IsNullOrEmpty(mime_string) ? string.Empty : MimeTypeMapper.Instance.QueryExtension(mime_string);
                if (!string.IsNullOrEmpty(extension))
                {
                    // Replaces or appends the extension on the selected node's own Name, so if the
                    // mapper returns .pdf, Report.docx becomes Report.pdf and Report becomes
                    // Report.pdf.
                    node.Name = Path.ChangeExtension(node.Name, extension);
                }

                returned_document_path = Path.Combine(target_folder, node.Name);
                // The combined path goes through the versioned path generator, and the generator's
                // result is the path that is created and returned.
                returned_document_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(
                    returned_document_path);
                context.Logger.LogInformation($"Opening file stream '{returned_document_path}'");

                var file_stream_access = FileSystemRights.Read | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions;
                // FileMode.Create overwrites any existing file at that path, and FileShare.None
                // keeps other handles out until the using declaration disposes the stream at the
                // end of the enclosing block.
                using var returned_file_stream = new FileInfo(returned_document_path).Create(
                    FileMode.Create, file_stream_access, FileShare.None, 4096, FileOptions.None, null);

                // Stays false on every error return, so the finally block passes the partly
                // written file stream to SetStreamToBeDeletedOnClose; it is set only after the
                // copy and the reference updates.
                bool keep_returned_file_stream = false;
                try
                {
                    // The latest-version lookup acts as a gate: content is fetched only when the
                    // lookup succeeds, and otherwise its error message is reported.
                    ClientResult<VersionsLatestVersionInfo> version_result = client.GetLatestVersionAsync($"{node.Id}").GetAwaiter().GetResult();
                    if (version_result.Success)
                    {
                        ClientResult<Stream> content_result = client.GetContent3Async(node.Id).GetAwaiter().GetResult();
                        if (!content_result.Success)
                        {
                            context.LogUserErrorMessage(content_result.ErrorMessage);
                            returned_document_path = null;
                            return ActionResult.Error;
                        }

                        // Copies the whole downloaded stream into the local file before disposing
                        // the response stream, so the logged length is the local file's length
                        // after the copy.
                        content_result.Value.CopyTo(returned_file_stream);
                        content_result.Value.Dispose();

                        context.Logger.LogInformation($"File Length = {returned_file_stream.Length}");

                        // The IDs are recorded only after the content was written, so a failed
                        // download adds no references.
                        document_references.AddDocumentId(node.Id);
                        document_references.AddVolumeId(node.VolumeId);

                        keep_returned_file_stream = true;
                        return ActionResult.Success;
                    }
                    context.LogUserErrorMessage(version_result.ErrorMessage);
                    returned_document_path = null;
                    return ActionResult.Error;
                }
                finally
                {
                    if (!keep_returned_file_stream)
                    {
                        new StreamHelper(context.Logger).SetStreamToBeDeletedOnClose(returned_file_stream);
                    }
                }
            }
            else
            {
                returned_document_path = null;
                return ActionResult.Cancelled;
            }
        }
    }
}
