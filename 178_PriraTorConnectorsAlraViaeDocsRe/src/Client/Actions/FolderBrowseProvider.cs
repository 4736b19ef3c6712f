/*
 * Lets a user pick an eDOCS folder, or a document when the Display Documents checkbox is on, in a
 * browse window, and returns the picked item's Id as the field value. SettingDefinitions declares
 * that checkbox and the standard browse window settings, which ShowBrowseDialog loads back to
 * configure the window. The client comes from the shared Connector; an empty selection yields
 * Cancel, and an exception yields Error with a logged warning and a user message.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Client.Actions
{
    class FolderBrowseProvider : IKfiBrowse
    {
        #region Setting Keys
        /// <summary>
        /// The same key declares the checkbox and reads it back in ShowBrowseDialog.
        /// </summary>
        private const string DISPLAY_DOCUMENTS = "DisplayDocuments";
        #endregion
 
        private readonly Connector _connector;

        public FolderBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Add setting for toggling document browsing
            setting_definitions.AddCheckBoxSetting(DISPLAY_DOCUMENTS, "Display Documents", "Display documents in folder browser.", "Yes", "No", false);

            // Standard browse window settings
            setting_definitions.AddBrowseWindowSettings();

            return true;
        }

        /// <summary>
        /// Results are plain text with no hidden data, so only display_values gets filled.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.FullText;
            return ActionResult.OK;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.OK;
        }


        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out var edocs_client))
                {
                    return ActionResult.Error;
                }

                // Configure browse window
                var browse_type = BrowseTypes.FOLDER;

                // Check setting for browsing documents
                if (kfi_field_settings[DISPLAY_DOCUMENTS].Checked)
                {
                    // When checked, the window opens with the DOCUMENT browse type instead of
                    // FOLDER.
                    browse_type = BrowseTypes.DOCUMENT;
                }

                var browse_settings = kfi_field_settings.LoadBrowseWindowSettings();

                // Show dialog
                var selected_item = DialogUtil.SelectDocumentOrFolder(context, edocs_client, browse_settings, context.OwnerWindowHandle, browse_type);
                // A null item means nothing was picked, which is reported as Cancel and not as
                // Error.
                if (selected_item != null)
                {
                    display_values.Clear();
                    // The item's Id, not a display name, becomes the single field value.
                    display_values.Add(selected_item.Id!);
                    return ActionResult.OK;
                }

                // Cancel
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse Folders Error = " + ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
