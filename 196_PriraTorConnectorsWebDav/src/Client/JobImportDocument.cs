// Missing from the shipped part: the WebDAV connector's job import action (the Connector registers it), written
// from the SDK's IJobImportDocument and the output action beside it: the document to import is the first one the
// job names, or, when it names none, the one the user picks in the browse form; it is downloaded into the job's
// folder.
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.UI.Forms;

namespace PriraTor.Connectors.WebDav.Client
{
    /// <summary>
    /// Import action that turns a remote WebDAV path into a local file in the job's target folder
    /// plus a document reference pointing back at the server.
    /// </summary>
    internal class JobImportDocument : IJobImportDocument
    {
        /// <summary>
        /// Hidden setting that holds where the browse form was last placed. It is passed to the
        /// window manager with the dialog.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";
        private const string DEFAULT_PATH = "DefaultPath";

        private readonly Connector _connector;

        public JobImportDocument(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings import_settings)
        {
            import_settings.AddTextSetting(FORM_POSITION, "Form Position", string.Empty);
            import_settings.AddTextSetting(DEFAULT_PATH, "Default Path", "Enter the path to show first in the WebDAV browse form.");
            // Hidden because it stores only the form's placement, not something the user types.
            import_settings[FORM_POSITION].Visible = false;
            return true;
        }

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete, string target_folder, [NotNullWhen(true)] out string? returned_document_path, IDocumentReferenceCollection document_references)
        {
            returned_document_path = null;
            try
            {
                // When no client can be made, the import stops with Error before anything is
                // picked or downloaded.
                if (!_connector.CreateClient(context, connection_settings, out WebDavClient client))
                    return ActionResult.Error;

                // Only the first name the job gives is used. With none, the browse form is shown,
                // and a cancelled or folder pick gives null, which ends as Cancelled rather than
                // Error.
                var remote_file = files_to_import.FirstOrDefault() ?? PickFile(context, client, import_document_settings);
                if (remote_file is null)
                    return ActionResult.Cancelled;

                // The local name is the last path segment, unescaped. For example,
                // "/docs/My%20File.pdf/" is trimmed to "/docs/My%20File.pdf", unescaped to "My
                // File.pdf" and placed in target_folder.
                var local_file = Path.Combine(target_folder, Path.GetFileName(Uri.UnescapeDataString(remote_file.TrimEnd('/'))));
                var result = client.DownloadFile(remote_file, local_file);
                if (!result.Success)
                {
                    context.LogUserErrorMessage("Download of file from WebDAV server failed - " + result.ErrorMessage);
                    return ActionResult.Error;
                }

                // The out path is set only on success, as NotNullWhen(true) promises. The remote
                // path serves as every value of the DOCID reference.
                returned_document_path = local_file;
                document_references.Add("DOCID", "Document ID", remote_file, remote_file, remote_file, DocumentReferenceTypes.DocumentUri);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Opens the browse form at the configured default path. It returns the chosen item's full
        /// path only on OK with a non-collection item, so a folder is never imported.
        /// </summary>
        private static string? PickFile(IContext context, WebDavClient client, ISettings import_settings)
        {
            using var browse = new BrowseFolders(context.Logger, client, import_settings[DEFAULT_PATH].Value, false, true);
            var result = context.GetService<IWindowManager>()!.ShowDialog(browse, import_settings[FORM_POSITION], context.OwnerWindowHandle, WindowStartupLocation.CenterOwner);
            return result == DialogResult.OK && !browse.SelectedItem.IsCollection ? browse.SelectedItem.FullPath : null;
        }
    }
}
