/*
 * Downloads one document from an SFTP server folder into a local target folder and records the
 * downloaded file's path as the job's document reference. The settings give an import folder
 * (browsable through OnBrowseSetting), a Select File flag and a Delete on Import flag. When Select
 * File is checked, ImportDocument shows a browse dialog and downloads the chosen file. Otherwise
 * it downloads from the folder the files matching the image and PDF extensions and keeps only the
 * first returned path. Each call opens its own connection and disposes it in a finally block.
 */
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Common;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Client.Actions;

internal class JobImportDocument : IJobImportDocument
{
    /// <summary>
    /// Only files with these extensions are matched in the non-interactive download path.
    /// </summary>
    private static readonly string[] IMPORT_FILE_TYPES =
    [
        "bmp",
        "gif",
        "jpg",
        "jp2",
        "tif",
        "tiff",
        "pdf",
        "png"
    ];
    private const string FORM_POSITION = "FormPosition";
    private const string IMPORT_FOLDER_PARAM_ID = "ImportFolder";
    private const string SELECT_FILE_PARAM_ID = "SelectFile";
    private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";
    private readonly Connector _connector;

    /// <summary>
    /// Rebuilt on every access; for example the extensions "bmp" and "gif" alone would give
    /// "*.bmp|*.gif".
    /// </summary>
    private static string FileTypes => String.Join("|", IMPORT_FILE_TYPES.Select(x => "*." + x).ToList());

    public JobImportDocument(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        // The handler is attached each time SettingDefinitions runs, and it serves the Browse
        // button of the Import Folder setting.
        import_document_settings.SettingBrowsing += OnBrowseSetting;

        import_document_settings.AddTextSetting(FORM_POSITION, "Form Position");

        import_document_settings.AddBrowseSetting(IMPORT_FOLDER_PARAM_ID,
          "Import Folder",
          "Enter the folder on the FTP server to import from.",
          ConnectorBrowseButtons.Normal,
          ConnectorEditModes.Default,
          "");

        import_document_settings.AddCheckBoxSetting(SELECT_FILE_PARAM_ID,
          "Select File",
          "Check this to prompt the user for the file to download from the specified folder.",
          "true",
          "false");

        import_document_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID,
          "Delete on Import",
          "Delete the imported file from the server, after download.",
          "true",
          "false");

        // FormPosition stays hidden; its ISetting is passed whole to ShowDialog.
        import_document_settings[FORM_POSITION].Visible = false;

        return true;
    }

    /// <summary>
    /// Placeholders in the import folder are replaced here, so both the dialog and the downloads
    /// see the resolved path.
    /// </summary>
    private static JobImportDocumentSettings LoadSettings(IContext context, ISettings action_settings)
    {
        return new JobImportDocumentSettings
        {
            FormPosition = action_settings[FORM_POSITION],
            ImportFolder = context.ReplacePlaceholders(action_settings[IMPORT_FOLDER_PARAM_ID].Value),
            SelectFile = action_settings[SELECT_FILE_PARAM_ID].Checked,
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
        };
    }

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
    {
        // The out parameter is set first because it must be assigned on every path, including the
        // exception and Cancel returns.
        returned_document_path = null;

        IConnectionInstance connection = null;

        try
        {
            var importSettings = LoadSettings(context, import_document_settings);
            var createResult = _connector.CreateClient(context, connection_settings);

            if (createResult.IsFailed)
                return ActionResult.Failed;

            connection = createResult.Client;

            // Checked means the user picks one file in a dialog; unchecked means the folder is
            // downloaded without prompting.
            if (importSettings.SelectFile)
            {
                var formTools = context.GetService<IFormTools>();

                using var dialog = new BrowseDialog(context.Logger, formTools, connection.Instance, importSettings.ImportFolder, true);
                var dialogResult = context.GetService<IWindowManager>().ShowDialog(dialog, importSettings.FormPosition, context.OwnerWindowHandle);
                if (dialogResult == DialogResult.OK)
                {
                    string nodePath = dialog.NodePath;

                    context.Logger.LogInformation("Item returned = " + nodePath);

                    // downloadResult.Value is the local path of the downloaded file, and
                    // DeleteOnImport is passed through to DownloadFile.
                    var downloadResult = connection.Instance.DownloadFile(nodePath, target_folder,
                        importSettings.DeleteOnImport);

                    if (downloadResult.IsSuccess)
                    {
                        returned_document_path = downloadResult.Value;

                        context.Logger.LogInformation("Download of file completed");

                        // The same local path is used for all three reference values under the
                        // "DOCID" name.
                        document_references.Add("DOCID", "Document ID", returned_document_path, returned_document_path,
                            returned_document_path, DocumentReferenceTypes.DocumentPath);

                        return ActionResult.Success;
                    }

                    context.LogUserErrorMessage("Download of file from server failed - " + downloadResult.ErrorMessage);

                    return ActionResult.Failed;
                }
            }

            else
            {
                // Only the first path in the returned list is used, even if more than one file
                // comes back.
                var downloadResult = connection.Instance.DownloadFiles(importSettings.ImportFolder,
                    FileTypes,
                    FileTypes,
                    target_folder,
                    importSettings.DeleteOnImport,
                    1);

                if (downloadResult.IsSuccess)
                {
                    // An empty result still counts as success, leaving returned_document_path null
                    // and adding no reference.
                    if (downloadResult.Value.Any())
                    {
                        returned_document_path = downloadResult.Value[0];

                        context.Logger.LogDebug("Adding document reference: DocumentId=" + returned_document_path);

                        document_references.Add("DOCID", "Document ID", returned_document_path, returned_document_path,
                            returned_document_path, DocumentReferenceTypes.DocumentPath);
                    }

                    context.Logger.LogInformation("Download of files completed");

                    return ActionResult.Success;
                }

                context.LogUserErrorMessage("Download of files from server failed");

                return ActionResult.Failed;
            }


        }
        catch (Exception ex)
        {
            // Any exception is logged as a warning with its full text and reported to the user as
            // a failure.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ImportDocument Ex: " + ex.Message);
            return ActionResult.Failed;
        }
        finally
        {
            connection?.Dispose();
        }

        // Reached only when Select File is checked and the dialog is not closed with OK, after the
        // finally block has disposed the connection.
        return ActionResult.Cancel;
    }

    /// <summary>
    /// Lets the user pick the Import Folder from the server; the starting folder is the current
    /// setting with placeholders replaced.
    /// </summary>
    protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        IConnectionInstance connectionInstance = null;

        try
        {
            var importSettings = LoadSettings(e.Context, e.ActionSettings);
            var createResult = _connector.CreateClient(e.Context, e.ConnectionSettings);

            if (createResult.IsFailed)
            {
                // Cancelling tells the caller that the setting keeps its current value.
                e.Cancel = true;
                return;
            }

            connectionInstance = createResult.Client;

            // Browsing any other setting opens a connection but shows no dialog, and ends in the
            // Cancel below.
            if (e.CurrentSetting.Id == IMPORT_FOLDER_PARAM_ID)
            {
                var formTools = e.Context.GetService<IFormTools>();

                using var dialog = new BrowseDialog(e.Context.Logger, formTools, connectionInstance.Instance, importSettings.ImportFolder);

                e.Context.Logger.LogInformation("Showing Browse Form");

                var dialogResult = e.Context.GetService<IWindowManager>().ShowDialog(dialog, importSettings.FormPosition, e.Context.OwnerWindowHandle);

                if (dialogResult == DialogResult.OK)
                {
                    // Setting NewValue and returning without Cancel is the only way the setting's
                    // value changes.
                    e.NewValue = dialog.NodePath;
                    e.Context.Logger.LogInformation("Item returned = " + dialog.NodePath);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
        }
        finally
        {
            connectionInstance?.Dispose();
        }

        // Reached when the setting is not Import Folder, when the dialog is not closed with OK, or
        // after an exception.
        e.Cancel = true;
    }
}
