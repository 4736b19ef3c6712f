/*
 * Lets the user browse the Content Server folder tree and pick a document or folder. The node name
 * becomes the display value, and an ObjectHandle built from its node id and volume id, serialised
 * to text, becomes the hidden value. Checkbox settings decide which node types are visible and
 * selectable and which workspaces appear as roots. A Top Level Folder setting adds a specified
 * folder as another root. SettingDefinitions also subscribes OnSettingBrowsing, so browsing that
 * setting opens the same BrowseFolders_Form limited to folders and stores its choice with
 * ObjectHandle.Serialise; ShowBrowseDialog later reads it back with ObjectHandle.Deserialise.
 * Errors are logged, shown to the user and turned into Error or a cancelled browse.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    /// Provides the ability to display a list of documents and select a single document.
    /// </summary>
    internal class KfiBrowseDocumentsAndFolders : IKfiBrowse
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions, OnSettingBrowsing and ShowBrowseDialog; each
        /// setting is looked up by these exact strings.
        /// </summary>
        private const string CAN_SELECT_DOCUMENT = "CanSelectDocument";
        private const string CAN_SELECT_FOLDER = "CanSelectFolder";
        private const string SHOW_ENTERPRISE_WORKSPACE = "ShowEnterpriseWorkspace";
        private const string SHOW_PERSONAL_WORKSPACE = "ShowPersonalWorkspace";
        private const string ROOT_FOLDER = "RootFolder";
        private const string SHOW_HIDDEN_ITEMS = "ShowHiddenItems";
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

        private readonly Connector _connector;

        /// <summary>
        ///     Initializes a new instance of the <see cref="KfiBrowseDocumentsAndFolders" /> class.
        /// </summary>
        public KfiBrowseDocumentsAndFolders(Connector connector)
        {
            // A null connector fails here at construction rather than on the first browse.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc />
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // ShowBrowseDialog fills hidden_values with the serialised node handle alongside the
            // display name.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Values can't be listed without the dialog; callers must use ShowBrowseDialog.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.String;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddCheckBoxSetting(CAN_SELECT_DOCUMENT, "Can Select Document", "Allow user to select documents.");
            setting_definitions.AddCheckBoxSetting(CAN_SELECT_FOLDER, "Can Select Folder", "Allow user to select folders.", "true", "false", true);
            setting_definitions.AddCheckBoxSetting(SHOW_ENTERPRISE_WORKSPACE, "Show Enterprise Workspace", "Allow user to browse Enterprise workspace.", "true", "false", true);
            setting_definitions.AddCheckBoxSetting(SHOW_PERSONAL_WORKSPACE, "Show Personal Workspace", "Allow user to browse Personal workspace.", "true", "false", true);
            // A value picked here is written by ObjectHandle.Serialise in OnSettingBrowsing and
            // read by ObjectHandle.Deserialise in ShowBrowseDialog, so typed-in text must follow
            // the same form.
            setting_definitions.AddBrowseSetting(ROOT_FOLDER, "Top Level Folder", "Specify the parent folder to load when the Browse Specified Folder option is selected. Note: Format is \"folderID||volumeID\"");
            setting_definitions.AddCheckBoxSetting(SHOW_HIDDEN_ITEMS, "Show Hidden Items", "Use this to show hidden items when browsing folders.");
            setting_definitions.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "");
            // The position is kept per field but hidden from the settings UI.
            setting_definitions[BROWSE_FORM_POSITION].Visible = false;

            // This hooks the browse button of the settings; OnSettingBrowsing handles only
            // ROOT_FOLDER.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;
            return true;
        }

        /// <summary>
        /// Handles the browse button for a setting. Any other setting falls through with no new
        /// value and no cancel, while a failed client creation cancels the browse.
        /// </summary>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var (result, contentServerClient) = _connector.CreateBaseApiClient(e.Context, e.ConnectionSettings);
                if (result != ActionResult.Success)
                {
                    e.Cancel = true;
                    return;
                }

                if (e.CurrentSetting.Id == ROOT_FOLDER)
                {
                    // The top-level folder picker allows only folders to be chosen, shows folders
                    // and shortcuts, offers both workspaces and shows hidden items, whatever the
                    // field's own checkboxes say.
                    var browseSettings = new BrowseFolders_Form.BrowseSettings();
                    browseSettings.SelectableNodeTypes.Add(NodeTypes.Folder);
                    browseSettings.VisibleNodeTypes.Add(NodeTypes.Folder);
                    browseSettings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                    browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
                    browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);
                    browseSettings.ShowHiddenItems = true;

                    using (var form = new BrowseFolders_Form(e.Context.Logger, contentServerClient, browseSettings))
                    {
                        // The owner handle is wrapped so the dialog is modal to the host window;
                        // unlike ShowBrowseDialog, no stored position is used.
                        if (form.ShowDialog(new SimpleNativeWindow(e.Context.OwnerWindowHandle)) == DialogResult.OK)
                        {
                            var node = form.SelectedNode;
                            var folder = new ObjectHandle(node.Id, node.VolumeId);
                            // NewValue is set only on OK; any other dialog result leaves the
                            // setting unchanged without cancelling.
                            e.NewValue = folder.Serialise();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                // Exceptions are logged, shown to the user, and the browse is cancelled.
                e.Cancel = true;
            }
        }

        /// <inheritdoc />
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                var (result, contentServerClient) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.Success)
                {
                    return result;
                }

                var browseSettings = new BrowseFolders_Form.BrowseSettings();
                // Hidden items follow the field's checkbox here, unlike the folder picker for the
                // setting, which always shows them.
                browseSettings.ShowHiddenItems = kfi_field_settings[SHOW_HIDDEN_ITEMS].Checked;

                // Folders and shortcuts are always visible so the tree can be navigated, even if
                // neither documents nor folders are selectable.
                browseSettings.VisibleNodeTypes.Add(NodeTypes.Folder);
                browseSettings.VisibleNodeTypes.Add(NodeTypes.Shortcut);

                if (kfi_field_settings[CAN_SELECT_DOCUMENT].Checked)
                {
                    // Document selection makes compound documents, shortcuts and documents
                    // selectable, and adds the two document types to the visible ones.
                    browseSettings.SelectableNodeTypes.Add(NodeTypes.CompoundDocument);
                    browseSettings.SelectableNodeTypes.Add(NodeTypes.Shortcut);
                    browseSettings.SelectableNodeTypes.Add(NodeTypes.Document);

                    browseSettings.VisibleNodeTypes.Add(NodeTypes.CompoundDocument);
                    browseSettings.VisibleNodeTypes.Add(NodeTypes.Document);
                }

                if (kfi_field_settings[CAN_SELECT_FOLDER].Checked)
                {
                    browseSettings.SelectableNodeTypes.Add(NodeTypes.Folder);

                    // The Contains check stops Shortcut being added twice; with both checkboxes
                    // set, the selectable list is CompoundDocument, Shortcut, Document, Folder.
                    if (!browseSettings.SelectableNodeTypes.Contains(NodeTypes.Shortcut))
                    {
                        browseSettings.SelectableNodeTypes.Add(NodeTypes.Shortcut);
                    }
                }

                // Root workspaces are added in this order: enterprise, personal, then the
                // specified folder.
                if (kfi_field_settings[SHOW_ENTERPRISE_WORKSPACE].Checked)
                {
                    browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.EnterpriseWorkspace);
                }

                if (kfi_field_settings[SHOW_PERSONAL_WORKSPACE].Checked)
                {
                    browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.PersonalWorkspace);
                }

                // Placeholders are expanded first; an empty result means no specified folder root
                // is added.
                var root_folder = context.ReplacePlaceholders(kfi_field_settings[ROOT_FOLDER].Value);
                if (!string.IsNullOrEmpty(root_folder))
                {
                    // A value that can't be deserialised throws here and is caught below, so the
                    // whole browse returns Error.
                    var oh = ObjectHandle.Deserialise(root_folder);
                    browseSettings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.SpecifiedFolder);
                    // The specified folder root is located by the node id and volume id from the
                    // parsed handle.
                    browseSettings.ParentID = oh.NodeId;
                    browseSettings.ParentVolume = oh.VolumeId;
                }

                using (var form = new BrowseFolders_Form(context.Logger, contentServerClient, browseSettings))
                {
                    // Show the dialog on top of the owner window.
                    var formPosition = kfi_field_settings[BROWSE_FORM_POSITION];
                    // The window manager shows the form modally over the host window, using the
                    // stored position.
                    var dialog_result = context.GetService<IWindowManager>().ShowDialog(form, formPosition, context.OwnerWindowHandle);
                    if (dialog_result == DialogResult.OK)
                    {
                        var node = form.SelectedNode;
                        // The hidden value uses the same serialised handle form as the ROOT_FOLDER
                        // setting.
                        var oh = new ObjectHandle(node.Id, node.VolumeId);

                        // Both lists are cleared and refilled, so each ends with one entry for the
                        // same node.
                        display_values.Clear();
                        display_values.Add(node.Name);

                        hidden_values.Clear();
                        hidden_values.Add(oh.Serialise());

                        return ActionResult.Success;
                    }
                }

                // Any dialog result other than OK ends here, leaving both lists unchanged.
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // Exceptions from client creation, handle parsing or the form are logged, shown by
                // message and returned as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
