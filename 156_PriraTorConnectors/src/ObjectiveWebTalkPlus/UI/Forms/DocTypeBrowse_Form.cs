/*
 * Shows a modal tree for browsing the ECM server's object types, their catalogues and the fields
 * of those catalogues, and returns the node the user picks as a DocTypeBrowseSelection. ShowDialog
 * copies the settings into fields, falls back to all four root categories when none are given, and
 * hands the form to the window manager with SetupForm as its setup step, which sets the title from
 * the browse mode. On Load, SetupTreeView adds one root node per category and can expand each one,
 * while deeper levels are fetched on demand when a node with no children is double-clicked. The
 * code reads a node's level from its key, either one of the four root keys or the first character
 * (d, c or t) of the text before the first underscore. Selection is enabled only when that level
 * matches the browse mode, and the result is kept in _selectedObject until ShowDialog returns.
 */
using System.Diagnostics;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal partial class DocTypeBrowse_Form : Form
{
    private readonly ILogger _logger;

    private readonly IWindowManager _windowManager;

    private readonly EcmHttpClient _objectiveClient;

    /// <summary>
    /// Fallback root categories, used when the settings supply none; their order is only the order
    /// the roots are added, since the tree is sorted by text afterwards.
    /// </summary>
    private readonly string[] _allTypes =
    [
        DOCUMENT_TYPE,
        ELECTRONIC_OBJECT_TYPE,
        FILE_TYPE,
        FOLDER_TYPE
    ];

    /// <summary>
    /// State copied from the settings by ShowDialog before the window opens and read later by the
    /// event handlers; _selectedObject is set only by SelectCurrentItemAndClose.
    /// </summary>
    private DocumentTypeBrowseModes _formBrowseMode;
    private IEnumerable<string> _rootObjectTypes;
    private bool _expandTopLevelNodes;
    private DocTypeBrowseSelection? _selectedObject;

    /// <summary>
    /// The tree stays empty after construction; it is filled when the Load event fires.
    /// </summary>
    public DocTypeBrowse_Form(ILogger logger, IWindowManager window_manager, EcmHttpClient objective_client)
    {
        _logger = logger;
        _windowManager = window_manager;
        _objectiveClient = objective_client;
        InitializeComponent();
    }

    /// <summary>
    /// Only an OK result carries the selection; any other result, such as Cancel from the Close
    /// button, returns a null selection. The settings argument must not be null, because its
    /// properties are read straight away.
    /// </summary>
    public (DialogResult, DocTypeBrowseSelection?) ShowDialog(DocTypeBrowseFormSettings settings, IntPtr owner_handle)
    {
        _formBrowseMode = settings.BrowseMode;
        _rootObjectTypes = settings.RootObjectTypes;
        _expandTopLevelNodes = settings.ExpandTopLevelNodes;

        // Null and empty lists are treated alike, so an absent setting shows every category; a
        // list that holds only unsupported names still leaves the tree empty.
        if (_rootObjectTypes == null || !_rootObjectTypes.Any())
        {
            _rootObjectTypes = _allTypes;
        }

        // SetupForm is passed as the setup action and always reports true.
        var result = _windowManager.ShowDialog(this, settings.FormPosition, owner_handle,
            setupAction: SetupForm);

        return result == DialogResult.OK
            ? (result, _selectedObject!)
            : (result, default);
    }

    /// <summary>
    /// Sets only the window title. For a browse mode not handled by the switch, the title set in
    /// InitializeComponent stays; exceptions are logged as warnings and the method still returns
    /// true.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            _logger.LogInformation("Loading Objective Doc Type Browse Form");

            switch (_formBrowseMode)
            {
                case DocumentTypeBrowseModes.DocumentTypes:
                    _logger.LogInformation("Form mode set to browsing for Document Types");
                    Text = @"PriraTor - Select Objective Document Type";
                    break;
                case DocumentTypeBrowseModes.CatalogueTypes:
                    _logger.LogInformation("Form mode set to browsing for Catalogue Types");
                    Text = @"PriraTor - Select Objective Catalogue Type";
                    break;
                case DocumentTypeBrowseModes.Fields:
                    _logger.LogInformation("Form mode set to browsing for Fields");
                    Text = @"PriraTor - Select Objective Fields";
                    break;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
        }

        return true;
    }

    #region Event Handlers

    /// <summary>
    /// The four root keys are the Name values of the root nodes; the three prefix characters are
    /// compared with the first character of every other node's key to tell type, catalogue and
    /// field levels apart.
    /// </summary>
    private const string DOCUMENT_TYPE = "document";
    private const string ELECTRONIC_OBJECT_TYPE = "electronic object";
    private const string FILE_TYPE = "file";
    private const string FOLDER_TYPE = "folder";
    private const string DOCUMENTS_ROOT_KEY = "document-root";
    private const string EOBJECTS_ROOT_KEY = "eobject-root";
    private const string FILES_ROOT_KEY = "file-root";
    private const string FOLDERS_ROOT_KEY = "folder-root";
    private const char OBJECT_TYPE_ID_PREFIX = 'd';
    private const char CATALOGUE_ID_PREFIX = 'c';
    private const char FIELD_ID_PREFIX = 't';

    /// <summary>
    /// Nothing awaits an async void handler, so every exception must be caught here; the finally
    /// block restores the cursor even when loading fails.
    /// </summary>
    private async void DocTypeBrowseForm_Load(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            _logger.LogInformation("Loading Objective Doc Type Browse Form");
            await SetupTreeView();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// The image list is cleared before any icon index is requested, so indexes are assigned
    /// afresh; the single folder icon index is shared by every root node.
    /// </summary>
    private async Task SetupTreeView()
    {
        Objective_ImageList.Images.Clear();
        Objective_TreeView.Nodes.Clear();
        Objective_TreeView.Scrollable = true;

        // For setup define what types of nodes and corresponding icons
        var image_index =
            ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList, NodeItemType.Folder, "");

        foreach (var object_type in _rootObjectTypes)
        {
            TreeNode? root_node = null;

            // Matching ignores case, so "Document" and "DOCUMENT" both add the Document Types
            // root; a duplicate entry adds a second root with the same key.
            switch (object_type.ToLowerInvariant())
            {
                case DOCUMENT_TYPE:
                    root_node = Objective_TreeView.Nodes.Add(DOCUMENTS_ROOT_KEY, @"Document Types", image_index,
                        image_index);
                    break;
                case ELECTRONIC_OBJECT_TYPE:
                    root_node = Objective_TreeView.Nodes.Add(EOBJECTS_ROOT_KEY, @"Electronic Object Types", image_index,
                        image_index);
                    break;
                case FILE_TYPE:
                    root_node = Objective_TreeView.Nodes.Add(FILES_ROOT_KEY, @"File Types", image_index, image_index);
                    break;
                case FOLDER_TYPE:
                    root_node = Objective_TreeView.Nodes.Add(FOLDERS_ROOT_KEY, @"Folder Types", image_index,
                        image_index);
                    break;
                default:
                    _logger.LogWarning($"Root object type '{object_type}' is not supported");
                    break;
            }

            // Each root is expanded right after it is added and awaited, so the server requests
            // for several roots run one after another.
            if (_expandTopLevelNodes && root_node != null)
            {
                await ExpandSelectedNode(root_node);
            }
        }

        // Sort orders nodes by text; ExpandAll then opens every level loaded so far, including
        // children fetched above.
        Objective_TreeView.Sort();
        Objective_TreeView.ExpandAll();
    }

    /// <summary>
    /// Expands SelectedNode rather than the node carried by the event arguments, so nothing happens
    /// when no node is selected.
    /// </summary>
    private async void Objective_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            if (Objective_TreeView.SelectedNode != null)
            {
                await ExpandSelectedNode(Objective_TreeView.SelectedNode);
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Field nodes are leaves and are never loaded. Children are fetched only when the node has
    /// none, so a later double-click just reopens the cached children, while a node whose fetch
    /// added nothing is fetched again next time.
    /// </summary>
    private async Task ExpandSelectedNode(TreeNode? selected_node)
    {
        try
        {
            if (selected_node == null)
            {
                return;
            }

            // Must not be a Key Field Node
            if (selected_node.Name[0] != FIELD_ID_PREFIX)
            {
                // If no existing child nodes then add them (like a refresh)
                if (selected_node.Nodes.Count == 0)
                {
                    await AddSubNodes(selected_node);
                }

                selected_node.Expand();
            }
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, exception.ToString());
        }
    }

    /// <summary>
    /// A root key loads the category's subtypes; any other key loads catalogues for a type node or
    /// fields for a catalogue node, chosen by the first character of the key's part before the
    /// first underscore.
    /// </summary>
    private async Task AddSubNodes(TreeNode selected_node)
    {
        Debug.Assert(_objectiveClient != null);
        FormUtil.SetWaitCursor(this);

        //This will return the key of the node, from which we can get the Id of the Node xxxd-zzz where xxx is the object id
        var node_key = selected_node.Name;
        _logger.LogInformation($"Adding subnodes to key '{node_key}'");
        _logger.LogInformation($"Parent Node is Null: {selected_node == null!}");
        // root_only becomes true for any key that is not one of the four root keys; icon_index
        // starts at 1 and is replaced in every branch that uses it.
        var root_only = false;
        var icon_index = 1;

        // We need to get some definitions as all objects are part of a ObjectType Group,
        // such as Document,File,Folder,eObject and this is the best way to get those query paths for later use

        try
        {
            // root_type is used as the key of a header child node and as the RootType filter for
            // the subtype listing.
            string root_type, root_name;
            switch (node_key)
            {
                case EOBJECTS_ROOT_KEY:
                    var eobject_type_definition = await _objectiveClient.GetTypeDefinition("dotdA81");
                    root_name = eobject_type_definition?.Name;
                    root_type = "dotdA81";
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                        NodeItemType.ElectronicObject, "");
                    break;
                case FILES_ROOT_KEY:
                    var file_type_definition = await _objectiveClient.GetTypeDefinition("dotdA11");
                    root_name = file_type_definition?.Name;
                    root_type = "dotdA11";
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                        NodeItemType.File, "");
                    break;
                case FOLDERS_ROOT_KEY:
                    var folder_type_definition = await _objectiveClient.GetTypeDefinition("dotdA12");
                    root_name = folder_type_definition?.Name;
                    root_type = "dotdA12";
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                        NodeItemType.Folder, "");
                    break;
                case DOCUMENTS_ROOT_KEY:
                    var document_type_definition = await _objectiveClient.GetTypeDefinition("dotdA9");
                    root_name = document_type_definition?.Name;
                    root_type = "dotdA9"; // special case as doc is a child object
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                        NodeItemType.Document, "");
                    break;
                default:
                    // ObjectType of obj, just add child object types for Doc AND for other types
                    root_only = true;
                    root_type = "";
                    root_name = "";
                    break;
            }

            if (root_only == false)
            {
                // The header node is named from the category's type definition; it is added before
                // the listing, so it remains even when the listing fails.
                var child_parent_node = selected_node.Nodes.Add(root_type, root_name, icon_index, icon_index);
                var list_options = new ListTypeDefinitionsOptions
                {
                    SubTypesAllowed = true,
                    RootTypesOnly = false,
                    RootType = root_type
                };
                // Subtypes become siblings of the header under the selected root.
                // child_parent_node is reassigned on every pass, so EnsureVisible scrolls to the
                // last node added, or to the header when the list is empty.
                var types = await TypeDefinitions.GetObjectTypeDefinitions(_objectiveClient, list_options, 50);
                if (types != null)
                {
                    // For all defined subtypes create nodes
                    foreach (var child in types)
                    {
                        _logger.LogInformation($"Adding object type {child.Name}, ID = {child.Id} to node '{node_key}'");
                        _logger.LogInformation($"Parent Node is Null: {selected_node == null}");
                        child_parent_node = selected_node.Nodes.Add(child.Id, child.Name,
                            icon_index, icon_index);
                    }

                    Objective_TreeView.Sort();
                    child_parent_node.EnsureVisible();
                }
                else
                {
                    // A null list means the request gave no result; the user is warned and the
                    // header node stays.
                    ShowUserWarning("Unable to get object type names.");
                }

                return; // all done
            }

            //This must be a node corresponding to object, such as xxxd-zzz where xxx is the object id
            var type_id_key = node_key.Split('_')[0];
            switch (type_id_key[0])
            {
                case OBJECT_TYPE_ID_PREFIX:
                    // Expanding Object Type Catalogues
                    _logger.LogInformation("Expanding Object Type Catalogue Node");
                    _logger.LogInformation($"Parent Node is Null: {selected_node == null}");

                    {
                        icon_index =
                            ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                                NodeItemType.Catalogue, "");
                        // Catalogues are requested for the type id, and each node is keyed by
                        // catalogue Id, so expanding it later takes the catalogue-field branch.
                        var catalogues =
                            await _objectiveClient.GetDefinitionsAllcataloguesByIdAsync(type_id_key);

                        if (catalogues != null)
                        {
                            // Iterates all catalogues for the Document Type
                            foreach (var catalogue in catalogues)
                            {
                                // Tag node with the Catalogue ID with a prefix of c to distinguish
                                selected_node.Nodes.Add(catalogue.Id, catalogue.Name,
                                    icon_index, icon_index).EnsureVisible();
                            }

                            Objective_TreeView.Sort();
                        }
                        else
                        {
                            // A null result leaves the node without children, so the next
                            // double-click requests it again.
                            ShowUserWarning("Unable to obtain objects Catalogue names");
                        }
                    }
                    break;
                case CATALOGUE_ID_PREFIX:
                    // Expanding Catalogue Fields
                    _logger.LogInformation("Expanding Catalogue Field Node");

                    {
                        icon_index =
                            ObjectiveHelper.GetNodeIconIndex(_logger, Objective_ImageList,
                                NodeItemType.CatalogueField, "");
                        // Restricts the field listing to the selected catalogue id and asks for
                        // name order.
                        var options = new ListFieldDefinitionsOptions
                        {
                            ApplicableTo = [type_id_key],
                            SortBy = "Name"
                        };

                        // Results arrive page by page, and each page's fields are added as soon as
                        // it is received; 100 is passed as the page argument.
                        await foreach (var page in _objectiveClient.FieldDefinitions(options, 100))
                        {
                            // Add nodes to screen
                            foreach (var new_node in page.Content)
                            {
                                // Tag node with the Field ID with a prefix of t to distinguish
                                selected_node.Nodes.Add(new_node.Id, new_node.Name,
                                    icon_index, icon_index);
                            }
                        }
                    }
                    break;
                // Field keys and unknown prefixes add nothing, so those nodes stay leaves.
                default:
                    // Do nothing with these type_id_keys, user must select field
                    break;
            }
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, exception.ToString());
        }
        finally
        {
            // The cursor returns to default here even when called from the Load or double-click
            // handler, which reset it again in their own finally blocks.
            FormUtil.SetDefaultCursor(this);
        }
    }

    /// <summary>
    /// The button is enabled only when UpdateSelectButton approved the current node, so a click
    /// already matches the browse mode.
    /// </summary>
    private void Select_Button_Click(object sender, EventArgs e)
    {
        SelectCurrentItemAndClose();
    }

    /// <summary>
    /// Stores the id part of the key, before the first underscore, together with the node text.
    /// Setting DialogResult to OK before Close is what makes ShowDialog return the selection.
    /// </summary>
    private void SelectCurrentItemAndClose()
    {
        if (Objective_TreeView.SelectedNode != null)
        {
            var object_type_id = Objective_TreeView.SelectedNode.Name.Split('_')[0];
            var selection_name = Objective_TreeView.SelectedNode.Text;

            _selectedObject = new DocTypeBrowseSelection(object_type_id, selection_name);

            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            // With no node selected the dialog stays open and nothing is stored.
            ShowUserWarning(@"No object selected");
        }
    }

    private void Objective_TreeView_KeyUp(object sender, KeyEventArgs e)
    {
        if (Objective_TreeView.SelectedNode != null)
        {
            // Keeps the button state in step with keyboard navigation. Enter selects only when the
            // selected node's level matches the browse mode, and SelectCurrentItemAndClose does not
            // check whether the Select button is enabled.
            var can_select = UpdateSelectButton();

            if (can_select && e.KeyCode == Keys.Enter)
            {
                SelectCurrentItemAndClose();
            }
        }
    }

    /// <summary>
    /// Refreshes the label and the button for the selected node and reports whether it may be
    /// chosen. Root nodes give an empty label and a disabled button. For example, a node with text
    /// "Invoice" and key "c55_x" shows "Invoice, c55" and is enabled only in CatalogueTypes mode.
    /// </summary>
    private bool UpdateSelectButton()
    {
        var return_val = false;

        try
        {
            if (Objective_TreeView.SelectedNode != null)
            {
                // Start with default values
                var selected_name = Objective_TreeView.SelectedNode.Name;
                var return_string = "";

                if (selected_name is not DOCUMENTS_ROOT_KEY and not EOBJECTS_ROOT_KEY and not FILES_ROOT_KEY and not FOLDERS_ROOT_KEY)
                {
                    var type_id = selected_name.Split('_')[0];
                    return_string = $"{Objective_TreeView.SelectedNode.Text}, {type_id}";

                    // Enable Select Button for valid Browse Mode options ONLY
                    switch (type_id[0])
                    {
                        case OBJECT_TYPE_ID_PREFIX:
                            return_val = _formBrowseMode == DocumentTypeBrowseModes.DocumentTypes;
                            break;
                        case CATALOGUE_ID_PREFIX:
                            return_val = _formBrowseMode == DocumentTypeBrowseModes.CatalogueTypes;
                            break;
                        case FIELD_ID_PREFIX:
                            return_val = _formBrowseMode == DocumentTypeBrowseModes.Fields;
                            break;
                    }
                }

                Selection_Label.Text = return_string;
                Select_Button.Enabled = return_val;
            }

            // Returns false, without changing the label or the button, when nothing is selected.
            return return_val;
        }
        catch (Exception e)
        {
            // On an exception, such as a key too short to index, the label and the button keep
            // their previous state and false is returned.
            _logger.LogWarning(e, e.ToString());

            return false;
        }
    }

    /// <summary>
    /// Runs after every selection change, whether made by mouse or keyboard, so the label and the
    /// button follow the current node.
    /// </summary>
    private void Objective_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        if (Objective_TreeView.SelectedNode != null)
        {
            UpdateSelectButton();
        }
    }

    #endregion

    /// <summary>
    /// Passing the form as owner keeps the message box in front of this dialog; the caption is left
    /// empty.
    /// </summary>
    private void ShowUserWarning(string message)
    {
        MessageBox.Show(this, message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
