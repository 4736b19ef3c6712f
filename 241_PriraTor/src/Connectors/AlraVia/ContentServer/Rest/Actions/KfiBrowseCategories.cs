/*
 * Lets the user pick a category from Content Server's category workspace and returns it as a field
 * value. ShowBrowseDialog creates an API client through the owning connector and opens the browse
 * dialog using the field's hidden-items and position settings. On OK it writes the category name
 * as the display value and a serialised node and volume ID handle as the hidden value. The other
 * interface members give fixed answers: the field returns hidden data and uses the
 * hidden/select-folder field type.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using static PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms.BrowseFolders_Form;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using FormsDialogResult = System.Windows.Forms.DialogResult;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    ///     Implementation of <see cref="IKfiBrowse"/> that allows browsing content server categories.
    /// </summary>
    internal class KfiBrowseCategories : IKfiBrowse
    {
        /// <summary>
        ///     The ID of the setting that shows hidden items.
        /// </summary>
        private const string SHOW_HIDDEN_ITEMS = "ShowHiddenItems";

        /// <summary>
        ///     The ID of the setting that dtermines were to show the browse dialog.
        /// </summary>
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

        /// <summary>
        ///     The owning connector.
        /// </summary>
        private readonly Connector _connector;

        public KfiBrowseCategories(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc cref="IKfiBrowse.FieldReturnsHiddenData(IContext, ISettings, ISettings, out bool)" />
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Always true, because ShowBrowseDialog puts the serialised handle into hidden_values.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        /// <inheritdoc cref="IKfiBrowse.GetFieldValues(IContext, ISettings, ISettings, List&lt;string&gt;, List&lt;string&gt;)" />
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Throws on every call; field values come only from ShowBrowseDialog.
            throw new NotSupportedException();
        }

        /// <inheritdoc cref="IKfiBrowse.GetKfiFieldType(IContext, ISettings, ISettings, out KfiFieldTypes)" />
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Hidden_HiddenOrSelectFolder;
            return ActionResult.Success;
        }

        /// <inheritdoc cref="IActionProvider.SettingDefinitions(IContext, ISettings)" />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // ShowBrowseDialog reads both settings back from kfi_field_settings under these same
            // keys.
            setting_definitions.AddCheckBoxSetting(
                SHOW_HIDDEN_ITEMS,
                "Show Hidden Items",
                "Use this to show hidden items when browsing folders.");

            setting_definitions.AddTextSetting(
                BROWSE_FORM_POSITION,
                "Browse Form Position");

            // Make it hidden, the user shouldnt see or edit this
            setting_definitions[BROWSE_FORM_POSITION].Visible = false;

            return true;
        }

        /// <inheritdoc cref="IKfiBrowse.ShowBrowseDialog(IContext, ISettings, ISettings, List&lt;string&gt;, List&lt;string&gt;)" />
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // The try covers client creation, the settings lookups and the dialog, so any
            // exception becomes a logged warning, a user error message and ActionResult.Error.
            try
            {
                (ActionResult connection, var client) = _connector.CreateBaseApiClient(context, connection_settings);
                if (connection != ActionResult.Success)
                {
                    return connection;
                }

                var settings = new BrowseFolders_Form.BrowseSettings();
                {
                    // The checkbox setting declared in SettingDefinitions decides whether the
                    // dialog lists hidden items.
                    settings.ShowHiddenItems = kfi_field_settings[SHOW_HIDDEN_ITEMS].Checked;
                }
                // Only categories can be selected; category folders, folders and shortcuts are
                // visible for navigation, and the category workspace is the only root.
                settings.SelectableNodeTypes.Add(NodeTypes.Category);
                settings.VisibleNodeTypes.Add(NodeTypes.Category);
                settings.VisibleNodeTypes.Add(NodeTypes.CategoryFolder);
                settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                settings.RootWorkspaces.Add(ParentNodeType_Enum.CategoryWorkspace);

                using var dialog = new BrowseFolders_Form(context.Logger, client, settings);

                ISetting position_setting = kfi_field_settings[BROWSE_FORM_POSITION];
                FormsDialogResult dr = context.GetService<IWindowManager>().ShowDialog(dialog, position_setting, context.OwnerWindowHandle);

                // On OK both lists are cleared first, so each holds exactly one entry: the display
                // name at index 0 pairs with the serialised handle at index 0.
                if (dr == FormsDialogResult.OK)
                {
                    NodesV2Properties node = dialog.SelectedNode;

                    // The handle carries both the node ID and the volume ID into a single
                    // serialised hidden string.
                    var handle = new ObjectHandle(node.Id, node.VolumeId);

                    display_values.Clear();
                    display_values.Add(node.Name);
                    hidden_values.Clear();
                    hidden_values.Add(handle.Serialise());

                    return ActionResult.Success;
                }

                // Cancel, or any other dialog result, leaves both lists as they were.
                return ActionResult.Cancelled;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
