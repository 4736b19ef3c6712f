using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Commands;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

using SimpleFormResult = (DialogResult Result, GroupUserBrowseSelection? Selection);

internal partial class GroupUserBrowse_Form : Form
{
    private readonly ILogger _logger;

    private readonly IWindowManager _windowManager;

    private readonly EcmHttpClient _objectiveClient;

    private GroupUserBrowseModeEnum _formBrowseMode;

    private string? _parentGroupId;

    private GroupUserBrowseSelection? _selectedMember;

    /// <summary>
    /// Id of the root group object within Objective
    /// </summary>
    private const string ROOT_GROUP_ID = "gA0";

    /// <summary>
    /// Id prefix for a user object within Objective.
    /// </summary>
    private const char USER_ID_PREFIX = 'u';

    /// <summary>
    /// Id prefix for a group object within Objective.
    /// </summary>
    private const char GROUP_ID_PREFIX = 'g';

    /// <summary>
    /// Initializes a new instance of the <see cref="GroupUserBrowse_Form"/> class.
    /// </summary>
    /// <param name="logger">The logging instance for this component.</param>
    /// <param name="window_manager">The window manager instance for this component.</param>
    /// <param name="objective_client">The client used to retrieve information about objects
    /// within the Objective system.</param>
    public GroupUserBrowse_Form(ILogger logger, IWindowManager window_manager, EcmHttpClient objective_client)
    {
        _logger = logger;
        _windowManager = window_manager;
        _objectiveClient = objective_client;
        InitializeComponent();
    }

    /// <summary>
    /// Shows the Objective browse user/group form.
    /// </summary>
    /// <param name="settings">Settings used to determine initial form position, as well
    /// as what operation mode to run in (users only, groups only, or users and groups).</param>
    /// <param name="owner_handle">Handle (of type <see cref="nint"/>) of this form's owner.</param>
    /// <returns>User interface button clicked to close form and current selection.</returns>
    public SimpleFormResult ShowDialog(
        GroupUserBrowseFormSettings settings, IntPtr owner_handle)
    {
        try
        {
            // Setup operation mode
            _formBrowseMode = settings.BrowseMode;
            _parentGroupId = string.IsNullOrEmpty(settings.ParentGroupId)
                ? ROOT_GROUP_ID
                : settings.ParentGroupId;

            // Show form
            var dialog_result = _windowManager.ShowDialog(
                this, settings.FormPosition, owner_handle,
                extra_setup: SetupForm);

            // Return result
            return dialog_result == DialogResult.OK
                ? (dialog_result, _selectedMember)
                : (dialog_result, null);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return (DialogResult.Abort, null);
        }
    }

    private bool SetupForm()
    {
        Text = "PriraTor - Select Objective User/Group";
        Objective_TreeView.Scrollable = true;
        return true;
    }

    /// <summary>
    /// Async void because it is a Load event handler; every failure must be caught here, since an
    /// exception escaping an async void handler cannot be observed by the caller.
    /// </summary>
    private async void GroupUserBrowseForm_Load(object sender, EventArgs e)
    {
        try
        {
            _logger.LogInformation("Loading Objective Browse Group/User Form");

            this.SetWaitCursor();

            // With no parent group id in the settings, this loads the root group, so the tree
            // always starts with one top-level node keyed by the group id.
            var parent_group = await _objectiveClient.Groups[_parentGroupId]
                .Expand("name")
                .GetAsync();

            var parent_node = Objective_TreeView.Nodes.Add(_parentGroupId, parent_group.Name,
                    ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList, NodeItemType.Group));

            // Only one root node exists at this point, so this sort does not change the order of
            // the children added later.
            Objective_TreeView.Sort();

            await AddSubNodes(parent_node);
        }

        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }

        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async Task AddSubNodes(TreeNode parent_node)
    {
        try
        {
            // Only group nodes have members; a user id is logged and skipped, not sent to the
            // members endpoint.
            if (parent_node.Name.StartsWith(USER_ID_PREFIX.ToString()))
            {
                _logger.LogWarning("Error in Add Sub Nodes: Unable to display contents of object type 'User'");
                return;
            }

            var parent_group_id = parent_node.Name;

            _logger.LogInformation("Loading child nodes for parent group {GroupId}", parent_group_id);

            // Members come 50 per page; each page is added to the tree as soon as it arrives, so a
            // large group fills in step by step.
            var paged_result = _objectiveClient.Groups[parent_group_id].Members.RequestPaginated(pageSize: 50);

            await foreach(var paged_result_page in paged_result)
            {
                foreach(var paged_result_item in paged_result_page.Content)
                {
                    bool show_item_in_list = false;
                    var item_name = paged_result_item.Name;
                    var item_id = paged_result_item.Id;
                    var item_icon_index = 0;

                    // The first character of the id decides the type. An item with any other
                    // prefix is never shown, and an empty id throws and ends the loading of the
                    // remaining pages.
                    var item_type_prefix = item_id[0];
                    switch (item_type_prefix)
                    {
                        case GROUP_ID_PREFIX:
                            // Always show groups, regardless of operating mode
                            show_item_in_list = true;
                            item_icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, 
                                Objective_ImageList, NodeItemType.Group);
                            break;

                        case USER_ID_PREFIX:
                            // Only show users for Users or Both operating modes
                            show_item_in_list = (_formBrowseMode != GroupUserBrowseModeEnum.GroupsOnly);
                            item_icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, 
                                Objective_ImageList, NodeItemType.User);
                            break;
                    }

                    if (show_item_in_list)
                    {
                        _logger.LogInformation("Adding child nodes {ChildId} ({ChildName})", item_id, item_name);
                        // The node key is the Objective id; the selection and the select button
                        // read the type back from this key's first character.
                        parent_node.Nodes.Add(item_id, item_name, item_icon_index, item_icon_index).EnsureVisible();
                    }
                }
            }
        }

        catch(Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            // A failed page ends the expansion; the nodes already added stay in place. Because the
            // double-click handler only expands groups with no children, that group is not loaded
            // again.
            ShowUserWarning("Expand group failed. Error = " + ex.Message);
        }
    }

    /// <summary>
    /// Runs after every selection change and every key release. It throws when no node is selected
    /// or when the key is empty; that exception is logged and the button is left as it was.
    /// </summary>
    private void UpdateSelectButton()
    {
        try
        {
            var selected_node_key = Objective_TreeView.SelectedNode.Name;
            Select_Button.Enabled = IsValidSelection(selected_node_key);
            UpdateSelectButtonText(selected_node_key);
            UpdateSelectedItemLabelText(selected_node_key);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Returns a value indicating whether the currently selected item
    /// can be selected, based upon the desired operating mode
    /// (users only, groups only, or both users and groups).
    /// </summary>
    /// <param name="selected_item_key">The id of the currently selected item</param>
    /// <returns>Boolean, true if valid</returns>
    private bool IsValidSelection(string selected_item_key)
    {
        // A groups-only mode rejects users, a users-only mode rejects groups, and any other mode
        // accepts both. Ids with any other prefix are never valid.
        switch (selected_item_key[0])
        {
            case GROUP_ID_PREFIX:
                return _formBrowseMode != GroupUserBrowseModeEnum.UsersOnly;
            case USER_ID_PREFIX:
                return _formBrowseMode != GroupUserBrowseModeEnum.GroupsOnly;
        }

        return false;
    }

    private void UpdateSelectButtonText(string selected_item_key)
    {
        // Change Text of [Select] button to reflect whether Select will select a Group or a User
        switch(selected_item_key[0])
        {
            case GROUP_ID_PREFIX:
                Select_Button.Text = "&Select Group";
                break;
            case USER_ID_PREFIX:
                Select_Button.Text = "&Select User";
                break;
            default:
                Select_Button.Text = "&Select User/Group";
                break;
        }
    }

    private void UpdateSelectedItemLabelText(string selected_item_key)
    {
        // Change text displayed for selected item
        SelectedItem_Label.Text = "Selected Item = " + selected_item_key;
    }

    private async void Objective_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        try
        {
            // Lazy loading: a group is fetched from the server only the first time it is
            // double-clicked. After that, a non-empty child collection counts as loaded.
            if (Objective_TreeView.SelectedNode is not null)
            {
                // If sub-group users or groups not yet retrieved, do so
                // Do not do so for users, as only group objects have sub-nodes
                if (Objective_TreeView.SelectedNode.Name.StartsWith(GROUP_ID_PREFIX.ToString()) &&
                    Objective_TreeView.SelectedNode.Nodes.Count == 0)
                {
                    this.SetWaitCursor();
                    try
                    {
                        await AddSubNodes(Objective_TreeView.SelectedNode);
                    }
                    finally
                    {
                        this.SetDefaultCursor();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    private void Select_Button_Click(object sender, EventArgs e)
    {
        SelectCurrentItemAndClose();
    }

    private void SelectCurrentItemAndClose()
    {
        // Checked again here because Enter reaches this method without the button's enabled state.
        if (Objective_TreeView.SelectedNode is not null && IsValidSelection(Objective_TreeView.SelectedNode.Name))
        {
            _selectedMember = new(Objective_TreeView.SelectedNode.Name, Objective_TreeView.SelectedNode.Text);
            // Setting DialogResult before Close lets ShowDialog return the selection; any other
            // result discards it.
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            ShowUserWarning("Selected item was not of the correct user or group type.");
        }
    }

    private void Objective_TreeView_KeyUp(object sender, KeyEventArgs e)
    {
        UpdateSelectButton();

        // Handled on KeyUp after the button refresh, so Enter on a disallowed item shows a warning
        // rather than closing the dialog.
        if (e.KeyCode == Keys.Enter)
        {
            SelectCurrentItemAndClose();
        }
    }

    private void Objective_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        UpdateSelectButton();
    }

    private void ShowUserWarning(string message)
    {
        MessageBox.Show(this, message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
