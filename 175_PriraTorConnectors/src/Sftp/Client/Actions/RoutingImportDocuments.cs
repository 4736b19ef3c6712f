/*
 * Defines and uses the settings of a file import action. SettingDefinitions registers four
 * settings and hooks the browse handler, and LoadSettings turns the stored values into a
 * RoutingImportDocumentsSettings record. OnBrowseSetting opens a folder-browse dialog, and
 * ImportDocumentsAsync downloads matching files into the target folder. Both create their own
 * client from the connection settings through the connector and dispose it before returning.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.UI.Forms;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;

namespace PriraTor.Connectors.Sftp.Client.Actions;

/// <inheritdoc />
internal class RoutingImportDocuments : IRoutingImportDocuments
{
    /// <summary>
    /// These keys are shared by SettingDefinitions and LoadSettings, so both must name the same id
    /// for a value to be found again.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";
    private const string IMPORT_FOLDER_PROPERTY_ID = "ImportFolder";
    private const string FILE_LIMIT_PROPERTY_ID = "FileCountLimit";
    private const string DELETE_ON_IMPORT_PARAM_ID = "DeleteOnImport";

    private readonly Connector _connector;

    public RoutingImportDocuments(Connector connector)
    {
        this._connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings import_documents_settings)
    {
        // Subscribing here routes every browse request on these settings to OnBrowseSetting.
        import_documents_settings.SettingBrowsing += this.OnBrowseSetting;

        import_documents_settings.AddTextSetting(FORM_POSITION, "Form Position", "");
        import_documents_settings.AddBrowseSetting(IMPORT_FOLDER_PROPERTY_ID, "Folder", "Enter the folder on the FTP server to import from.");
        // The field is validated as numeric with default "0", and LoadSettings reads it with
        // ValueAsInt32(0), so a missing value also becomes 0.
        import_documents_settings.AddTextSetting(FILE_LIMIT_PROPERTY_ID, "File import limit", "Specify the maximum number of files to import per session, or leave as 0 for unlimited.", ConnectorTextBoxValidations.Numeric, "0");
        import_documents_settings.AddCheckBoxSetting(DELETE_ON_IMPORT_PARAM_ID, "Delete on Import", "Delete the imported file from the server, after download.");

        // Hidden from the user because it only holds the dialog position that OnBrowseSetting
        // hands to ShowDialog.
        import_documents_settings[FORM_POSITION].Visible = false;

        return true;
    }

    private static RoutingImportDocumentsSettings LoadSettings(IContext context, ISettings action_settings)
    {
        var result = new RoutingImportDocumentsSettings
        {
            FormPosition = action_settings[FORM_POSITION],
            ImportFolder = context.ReplacePlaceholders(action_settings[IMPORT_FOLDER_PROPERTY_ID].Value),
            FileCountLimit = action_settings[FILE_LIMIT_PROPERTY_ID].ValueAsInt32(0),
            DeleteOnImport = action_settings[DELETE_ON_IMPORT_PARAM_ID].Checked
        };

        return result;
    }

    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        IConnectionInstance? client_instance = null;

        try
        {
            var settings = LoadSettings(e.Context, e.ActionSettings);

            // The pattern binds the result and tests IsFailed in one expression. On failure the
            // browse is cancelled while client_instance is still null, so the finally block has
            // nothing to dispose.
            if (this._connector.CreateClient(e.Context, e.ConnectionSettings) is var create_client_result && create_client_result.IsFailed)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                client_instance = create_client_result.Client;

                // Only the import folder opens a dialog. Any other setting falls through to the
                // cancel at the end.
                if (e.CurrentSetting.Id == IMPORT_FOLDER_PROPERTY_ID)
                {
                    var form_tools = e.Context.GetService<IFormTools>();

                    using var form = new BrowseDialog(e.Context.Logger, form_tools, client_instance.Instance, settings.ImportFolder, false);

                    e.Context.Logger.LogInformation("Showing Browse Form");

                    // On OK the chosen path becomes the new value and the method returns early,
                    // skipping the final cancel. The form and the client are still disposed on the
                    // way out.
                    if (e.Context.GetService<IWindowManager>().ShowDialog(form, settings.FormPosition, e.Context.OwnerWindowHandle) == DialogResult.OK)
                    {
                        e.NewValue = form.NodePath;
                        e.Context.Logger.LogInformation("Item returned = " + form.NodePath);
                        return;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged in full and shown briefly to the user, then the browse ends
            // cancelled.
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
        }
        finally
        {
            client_instance?.Dispose();
        }

        // Reached when no value was returned: the dialog was not confirmed, the setting was a
        // different one, or an exception was caught.
        e.Cancel = true;
    }

    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string>? files_to_import, IEnumerable<string>? files_to_delete, string target_folder, CancellationToken cancellation_token = default)
    {
        try
        {
            var settings = LoadSettings(context, import_documents_settings);

            if (this._connector.CreateClient(context, connection_settings) is var client_result && client_result.IsFailed)
            {
                return ImportedDocumentsResult.Error("Connect failed");
            }
            else
            {
                using (var client = client_result.Client)
                {
                    // The lists are joined with '|', so ["*.pdf", "*.txt"] becomes "*.pdf|*.txt",
                    // and a null list becomes an empty string.
                    string download_matching_wildcards = files_to_import != null ? string.Join('|', files_to_import) : string.Empty;
                    string delete_matching_wildcards = files_to_delete != null ? string.Join('|', files_to_delete) : string.Empty;
                    // DownloadFiles is synchronous, so Task.Run keeps it off the calling thread.
                    // ConfigureAwait(false) lets the rest run without the captured context, and
                    // the using block disposes the client only after the await finishes.
                    var download_result = await Task.Run(() => client.Instance.DownloadFiles(settings.ImportFolder, download_matching_wildcards, delete_matching_wildcards, target_folder, settings.DeleteOnImport, settings.FileCountLimit)).ConfigureAwait(false);

                    if (download_result.IsSuccess)
                    {
                        return ImportedDocumentsResult.Accept();
                    }
                    else
                    {
                        context.LogUserErrorMessage("Download of files from server failed");

                        return ImportedDocumentsResult.Error("Download files failed");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("ImportDocuments Ex: " + ex.Message);

            // The exception message becomes the error text of the result, so the caller still gets
            // a failed result instead of an exception.
            return ImportedDocumentsResult.Error(ex.Message);
        }
    }
}
