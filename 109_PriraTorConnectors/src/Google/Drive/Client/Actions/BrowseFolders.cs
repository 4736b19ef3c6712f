using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Google.Drive.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using Google.Apis.Drive.v3.Data;

namespace PriraTor.Connectors.Google.Drive.Client.Actions
{
    /// <summary>
    /// KFI Action that browses for a folder.
    /// </summary>
    internal class BrowseFolders : IAsyncKfiBrowse
    {
        private readonly Connector _connector;

        public BrowseFolders(Connector connector)
        {
            _connector = connector;
        }
        #region IActionProvider and IKfiFieldAction implementation

        //
        // This method is called when the Action is first loaded.
        // Set the Action and Setting definitions here.
        //
        // The definitions returned here must match the definitions returned by the IDocumentDefinitionStore.LoadTypeDefinition() method.
        //
        // Returning false means the loading of the Action failed. and it will not be registered as a valid Action.
        //
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Opening the start-folder picker needs a live client, so a failed connection cancels
            // the setting edit instead of storing a value.
            kfi_field_settings.SettingBrowsing += (sender, e) =>
            {
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }
                BrowseSettingsManager.OnBrowseSetting(client, e);
            };

            return BrowseSettingsManager.SettingDefinitions(context, kfi_field_settings);
        }

        //
        // This method is called to determine if this KFI will return hidden values.
        // This is generally false except for "KFI webservice", "KFI database" or "KFI file" actions.
        //
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.OK;
        }

        //
        // This method is called to determine the field type of this KFI.
        // This must always return KfiFieldTypes.Text.
        //
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.OK;
        }

        #endregion

        #region IAsyncKfiBrowse implementation

        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var settings = BrowseSettingsManager.LoadSettings(kfi_field_settings);

                // With no client the dialog cannot be shown; ERRORWARN is returned without a user
                // message from this method.
                var success = _connector.CreateClient(context, connection_settings, out DriveClient client);
                if (!success)
                {
                    return Task.FromResult(ActionResult.ERRORWARN);
                }

                context.Logger.LogInformation("Showing Browse Form");
              
                // Only folders are offered here, which is the one difference from the document
                // action.
                GoogleDriveBrowseWindowMediator mediator = new GoogleDriveBrowseWindowMediator(context,client,[BrowseTypes.FOLDER]);
                // The window starts in the configured root folder, or at its default start when no
                // folder is set (RootFolder is null).
                var result = DialogUtil.ShowBrowseWindow(context, mediator, settings.RootFolder?.Id, settings.BrowseWindowSettings, out File selected_item);
                // Result is a nullable bool, so a cancelled or closed window (false or null)
                // leaves the field as it was.
                if (result == true)
                {
                    // Get the browse result.
                    var item = new ItemMoniker() { Id = selected_item.Id, Name = selected_item.Name };

                    // The field holds exactly one serialised moniker of the folder's Id and Name,
                    // so any earlier value is replaced, not added to.
                    display_values.Clear();
                    display_values.Add(item.Serialise());

                    return Task.FromResult(ActionResult.DATACHANGED);
                }
                return Task.FromResult(ActionResult.NODATACHANGE);
            }
            catch (Exception ex)
            {
                // Both the full exception and a short message reach the log, and the caller gets
                // ERRORWARN instead of an exception.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
                return Task.FromResult(ActionResult.ERRORWARN); // Failure to suppress a user message 
            }
        }

        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values, System.Threading.CancellationToken cancellation_token)
        {
            // Values are set only through the browse dialog, so this never changes the field.
            return Task.FromResult(ActionResult.NODATACHANGE);
        }
        #endregion
    }
}
