/*
 * Lets the user browse an ECM hierarchy through EcmHttpClient in a tree, starting from a
 * configured parent folder, and pick a folder, file, document or electronic object, which
 * ShowDialog returns as a FolderBrowseSelection when the dialog closes with OK. The tree fills
 * lazily: each folder node gets an empty placeholder child so it can be expanded, and BeforeExpand
 * replaces its children with one page from ListResourcesByParentIdAsync. The _loadingNodes flag is
 * saved, set and restored around each load, so expansions the code causes itself do not start
 * further loads. Search jumps to a found object by expanding its parent or by rebuilding the tree
 * around it. Folders can be created under the selected folder, and documents open from a temporary
 * downloaded copy.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TreeView = System.Windows.Forms.TreeView;
using TreeViewCancelEventArgs = System.Windows.Forms.TreeViewCancelEventArgs;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal class FolderBrowse_Form : Form
{
    private readonly ILogger _logger;
    private readonly IWindowManager _windowManager;
    private readonly IFormTools _formTools;
    private readonly SearchObjectsDialogService _searchDialogService;
    private readonly EcmHttpClient _objectiveClient;

    /// <summary>
    /// When false, AddNode skips document and electronic-object nodes, and the search dialog is not
    /// offered their types.
    /// </summary>
    private bool _displayDocuments;
    /// <summary>
    /// When true, NavigateTo loads and expands the children of the object found by search.
    /// </summary>
    private bool _expandSearchResults;
    /// <summary>
    /// Set in ShowDialog before the form is shown, then read by SetupForm during Load.
    /// </summary>
    private string _rootObjectId = null!;
    /// <summary>
    /// Fetched once in SetupForm and kept so Reset To Top can rebuild the tree without fetching it
    /// again.
    /// </summary>
    private ResponseRef? _rootObject;
    /// <summary>
    /// Set only by SelectCurrentItem, and returned by ShowDialog only when the result is OK.
    /// </summary>
    private FolderBrowseSelection? _selectedObject;
    /// <summary>
    /// While true, Objective_TreeView_BeforeExpand does not load children; each user saves the old
    /// value and restores it in finally, so nested calls leave the flag as they found it.
    /// </summary>
    private bool _loadingNodes;
    /// <summary>
    /// A folder with more children than this is not shown; AddSubNodes asks for one extra item to
    /// detect that case.
    /// </summary>
    private const int FOLDER_OBJECTS_LIMIT = 1000;

    private System.ComponentModel.IContainer? components;
    private TableLayoutPanel Main_TableLayoutPanel = null!;
    private FlowLayoutPanel TopButtons_FlowLayoutPanel = null!;
    private Button Search_Button = null!;
    private Button ResetToTop_Button = null!;
    private FlowLayoutPanel BottomButtons_FlowLayoutPanel = null!;
    private Button Close_Button = null!;
    private Button Select_Button = null!;
    private Button Add_Button = null!;
    private TreeView Objective_TreeView = null!;
    private ImageList TreeView_ImageList = null!;
    private ContextMenuStrip TreeView_ContextMenuStrip = null!;
    private ToolStripMenuItem ViewDocument_MenuItem = null!;
    private ToolStripMenuItem CreateFolder_MenuItem = null!;

    /// <summary>
    /// Builds a new instance of <see cref="FolderBrowse_Form"/>.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="window_manager"></param>
    /// <param name="form_tools"></param>
    /// <param name="search_dialog_service"></param>
    /// <param name="objective_client"></param>
    public FolderBrowse_Form(ILogger logger, IWindowManager window_manager, IFormTools form_tools, SearchObjectsDialogService search_dialog_service, EcmHttpClient objective_client)
    {
        _logger = logger;
        _windowManager = window_manager;
        _formTools = form_tools;
        _searchDialogService = search_dialog_service;
        _objectiveClient = objective_client;

        InitializeComponent();
    }

    /// <summary>
    /// Displays the dialog to the user
    /// </summary>
    /// <param name="settings">Form display settings</param>
    /// <param name="owner_handle">Owner form handle</param>
    /// <returns></returns>
    public (DialogResult dialog_result, FolderBrowseSelection? selected_folder) ShowDialog(FolderBrowseFormSettings settings, nint owner_handle)
    {
        _logger.LogInformation("Initialising Browse Folder Form");

        this.Text = "PriraTor - Select Objective Folder/File";
        _displayDocuments = settings.DisplayDocuments;
        _expandSearchResults = settings.ExpandSearchResults;
        // A null or empty ParentFolderId falls back to the fixed id "fA0".
        _rootObjectId = !string.IsNullOrEmpty(settings.ParentFolderId) ? settings.ParentFolderId : "fA0";

        _logger.LogInformation("Showing Objective Browse Folder Form");

        // Blocks until the form closes; the Load event fires inside this call, so SetupForm sees
        // the settings fields assigned above.
        var dialog_result = _windowManager.ShowDialog(this, settings.FormPosition, owner_handle, WindowStartupLocation.CenterOwner);

        _logger.LogInformation("Objective Browse Folder Form Closed");
        if (dialog_result == DialogResult.OK)
        {
            _logger.LogInformation($"Objective Browse Folder Result = OK");
            return (dialog_result, _selectedObject); 
        }
        else
        {
            return (dialog_result, null);
        }
    }

    /// <summary>
    /// Any failure during setup is logged and the form stays open with whatever the tree holds; the
    /// wait cursor is restored in every case.
    /// </summary>
    private async void FolderBrowseForm_Load(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            _logger.LogInformation("Loading Objective Browse Folder Form");
            await SetupForm();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async Task SetupForm()
    {
        // The sorter is set before any nodes are added so that the later Objective_TreeView.Sort
        // calls order nodes with it.
        Objective_TreeView.TreeViewNodeSorter = new TreeViewContainerThenDocumentNodeSorter();

        // If this fetch throws, the exception reaches FolderBrowseForm_Load, which logs it, and
        // the tree stays empty.
        _rootObject = await _objectiveClient.GetObjectByIdAsync(_rootObjectId);

        // Populate top level tree items on startup
        await PopulateTreeView(_rootObject!);
    }

    /// <summary>
    /// Clears the tree and makes root_object the single top node; with child_id it adds only that
    /// one child under the root (used by NavigateTo), otherwise it loads the root's full first page
    /// of children.
    /// </summary>
    private async Task PopulateTreeView(ResponseRef root_object, string? child_id = null)
    {
        var loading_nodes = _loadingNodes;
        _loadingNodes = true;

        try
        {
            Objective_TreeView.Nodes.Clear();

            _logger.LogDebug($"Adding root node {root_object.Id}, Name='{root_object.GetName()}'");
            // The node key (Name) is the object id, which Nodes.Find, ContainsKey and the prefix
            // checks rely on; icon index 0 is used for the root.
            TreeNode root_node = Objective_TreeView.Nodes.Add(root_object.Id, root_object.GetName(), 0, 0);
            if (!string.IsNullOrEmpty(child_id))
            {
                await AddSubNode(root_node, child_id);
            }
            else
            {
                await AddSubNodes(root_node);
            }

            Objective_TreeView.Sort();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
        finally
        {
            _loadingNodes = loading_nodes;
        }
    }

    /// <summary>
    /// Replaces the children of selected_node with the items of the folder whose id is the node's
    /// Name, giving each folder child a placeholder so it shows an expand glyph.
    /// </summary>
    private async Task AddSubNodes(TreeNode selected_node)
    {
        var loading_nodes = _loadingNodes;
        _loadingNodes = true;

        try
        {
            string folder_id = selected_node.Name;

            // One page of at most FOLDER_OBJECTS_LIMIT + 1 items is requested, starting at offset 0,
            // so a folder over the limit can be detected; no further pages are fetched.
            var pagination = PageRange.FromCount(0, FOLDER_OBJECTS_LIMIT + 1);

            var options = new ListResourcesOptions
            {
                ContainersFirst = true,
                ParentId = selected_node.Name,
                SortBy = "name",
                SortDirection = "asc"
            };

            _logger.LogInformation($"Adding Sub Nodes");
            var folder_items = await _objectiveClient.ListResourcesByParentIdAsync(options, pagination);
            // A null response counts as zero items.
            var item_count = folder_items?.Count ?? 0;
            _logger.LogInformation(@$"Folder {folder_id} child count = {item_count}");

            // With the limit of 1000, the request asks for 1001 items; if 1001 come back the count
            // exceeds the limit, the warning is shown, and the node's existing children, such as
            // the placeholder, stay as they were.
            if (item_count <= FOLDER_OBJECTS_LIMIT)
            {
                // Removes the placeholder or previously loaded children so a reload does not
                // duplicate nodes.
                selected_node.Nodes.Clear();
                foreach (var child in folder_items!)
                {
                    string? file_type = null;
                    if (child is ResponseEDocument eDoc)
                    {
                        file_type = eDoc.Extension;
                    }

                    var added_node = AddNode(selected_node, child.Id, child.GetName(), file_type);
                    if (added_node != null)
                    {
                        if (child is ResponseFolder)
                        {
                            // Empty placeholder child; it makes the folder expandable, and
                            // expanding it raises BeforeExpand, which loads the real children and
                            // clears this placeholder.
                            added_node.Nodes.Add(String.Empty);
                        }
                    }
                }
            }
            else
            {
                ShowUserWarning("Unable to display folder contents, too many objects detected.\n\nTry using the Search button instead.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
        finally
        {
            _loadingNodes = loading_nodes;
        }
    }

    /// <summary>
    /// Adds a child node keyed by child_id when its id prefix is a shown kind, choosing the icon
    /// from that kind and, for documents, the file type; returns null when the kind is hidden,
    /// unknown, or adding fails.
    /// </summary>
    private TreeNode? AddNode(TreeNode selected_node, string child_id, string child_name, string? child_file_type)
    {
        // Setting loading_nodes = _loadingNodes
        // Before a resursive call, that may want to add the child notes of this node,
        // and our user.
        // If we don't do this, we will get thousands of calls to AddSubNodes for this child node.
        // When the listener detects this node being expanded (By adding the nodes)
        var loading_nodes = _loadingNodes;
        _loadingNodes = true;

        try
        {
            bool show_node = false;
            int icon_index = -1;
            // The id prefix alone decides the node kind; an id matching none of the four prefixes
            // is never added.
            if (ObjectiveFunctions.StartsWithFolderIdPrefix(child_id))
            {
                icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, TreeView_ImageList, NodeItemType.Folder, "");
                show_node = true;
            }
            else if (ObjectiveFunctions.StartsWithFileIdPrefix(child_id))
            {
                icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, TreeView_ImageList, NodeItemType.File, "");
                show_node = true;
            }
            else if (ObjectiveFunctions.StartsWithDocumentIdPrefix(child_id))
            {
                if (_displayDocuments)
                {
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, TreeView_ImageList, NodeItemType.Document, child_file_type);
                    show_node = true;
                }
            }
            else if (ObjectiveFunctions.StartsWithElectronicObjectIdPrefix(child_id))
            {
                if (_displayDocuments)
                {
                    icon_index = ObjectiveHelper.GetNodeIconIndex(_logger, TreeView_ImageList, NodeItemType.ElectronicObject, "");
                    show_node = true;
                }
            }

            if (show_node)
            {
                var added_node = selected_node.Nodes.Add(child_id, child_name, icon_index, icon_index);
                // EnsureVisible expands collapsed ancestors, which raises BeforeExpand for them;
                // the flag set above makes that handler skip loading.
                added_node.EnsureVisible();
                return added_node;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            _loadingNodes = loading_nodes;
        }

        return null;
    }

    /// <summary>
    /// Fetches one object by id and adds it under parent_node; only ResponseHierarchyObject results
    /// are added, and AddNode still applies its prefix filter, so the result can be null.
    /// </summary>
    private async Task<TreeNode?> AddSubNode(TreeNode parent_node, string child_id)
    {
        try
        {
            var obj = await _objectiveClient.GetObjectByIdAsync(child_id);
            if (obj is ResponseHierarchyObject hiearachyObject)
            {
                string? file_type = (obj as ResponseEDocument)?.Extension; // Should have value for ResponseEDocument
                return AddNode(parent_node, child_id, hiearachyObject.Name!, file_type);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }

        return null;
    }

    /// <summary>
    /// Builds the list of searchable type names from fixed type definition ids, shows the search
    /// dialog, and navigates the tree to the first object found.
    /// </summary>
    private async void Search_Button_Click(object sender, EventArgs e)
    {
        try
        {
            List<string> object_types = new();

            // Add Document if available
            if (_displayDocuments)
            {
                // The document and electronic-object type names are offered only when
                // _displayDocuments is set.
                var document_type = await _objectiveClient.GetTypeDefinition("dotdA9");
                object_types.Add(document_type?.Name);

                // Add Electronic Object
                var electonic_object_type = await _objectiveClient.GetTypeDefinition("dotdA81");
                object_types.Add(electonic_object_type?.Name);
            }

            // Add Folder
            var folder_type = await _objectiveClient.GetTypeDefinition("dotdA12");
            object_types.Add(folder_type?.Name);

            var other_type = await _objectiveClient.GetTypeDefinition("dotdA11");
            object_types.Add(other_type?.Name);

            // Default to Folder
            var default_type = await _objectiveClient.GetTypeDefinition("dotdA12");
            var default_object_type = default_type?.Name;

            var searchOptions = new SearchObjectsDialogOptions
            {
                DefaultObjectType = default_object_type,
                SearchableObjectTypes = object_types.ToArray()
            };

            var (dialog_result, found_objects) = _searchDialogService.ShowDialog(searchOptions, Handle);
            if (dialog_result == ActionResult.Ok) // jump to object folder in tree
            {
                // Only the first found object is used; its parent decides where in the tree it is
                // shown.
                var child_object = found_objects.First();
                var parent_object = child_object.GetParent();
                await NavigateTo(parent_object!, child_object);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Shows child_object under parent_object in the tree, either inside the existing tree or by
    /// making the parent the new top node, then selects it.
    /// </summary>
    private async Task NavigateTo(ResponseRef parent_object, ResponseRef child_object)
    {
        // Searching all levels by key finds the parent anywhere it has already been loaded; the
        // first match is used.
        var tree_nodes = Objective_TreeView.Nodes.Find(parent_object.Id, true);
        TreeNode? child_node = null;
        if (tree_nodes.Any())
        {
            var parent_node = tree_nodes.FirstOrDefault();
            // Expanding raises BeforeExpand, which starts AddSubNodes for the parent when no load
            // is in progress.
            parent_node.Expand();
            if (parent_node.Nodes.ContainsKey(child_object.Id))
            {
                child_node = parent_node.Nodes[child_object.Id];
            }
            else // If child hasn't been added yet, add it
            {
                // The child is fetched and added on its own when it is not yet among the parent's
                // nodes.
                child_node = await AddSubNode(parent_node, child_object.Id);
            }
        }
        else
        {
            // Repopulate tree from root node, using the child item Id
            await PopulateTreeView(parent_object, child_object.Id);

            // Just use the first node, we're going from top to bottom on search
            var parent_node = Objective_TreeView.Nodes[parent_object.Id];
            if (parent_node.Nodes.ContainsKey(child_object.Id))
            {
                child_node = parent_node.Nodes[child_object.Id];
            }
        }

        Objective_TreeView.Focus();
        // A null child_node clears the selection, and UpdateButtons then disables Select and Add.
        Objective_TreeView.SelectedNode = child_node;
        UpdateButtons();

        if (_expandSearchResults && child_node != null)
        {
            await AddSubNodes(child_node);
            child_node.Expand();
        }
    }

    /// <summary>
    /// Updates the Select and Add Folder buttons based on the current object
    /// </summary>
    private void UpdateButtons()
    {
        try
        {
            if (Objective_TreeView.SelectedNode == null)
            {
                Select_Button.Text = "&Select";
                Add_Button.Enabled = false;
                Select_Button.Enabled = false;
            }
            else
            {
                // The node Name is the object id, so the prefix checks below decide the button
                // state.
                var current_object_id = Objective_TreeView.SelectedNode.Name!;

                if (ObjectiveFunctions.StartsWithFolderIdPrefix(current_object_id))
                {
                    Select_Button.Enabled = true;
                    Select_Button.Text = "&Select Folder";
                    Add_Button.Enabled = true;
                    CreateFolder_MenuItem.Enabled = true;
                    ViewDocument_MenuItem.Enabled = false;
                }
                else if (ObjectiveFunctions.StartsWithFileIdPrefix(current_object_id))
                {
                    Select_Button.Enabled = true;
                    Select_Button.Text = "&Select File";
                    Add_Button.Enabled = false;
                    CreateFolder_MenuItem.Enabled = false;
                    ViewDocument_MenuItem.Enabled = false;
                }
                else if (ObjectiveFunctions.StartsWithDocumentIdPrefix(current_object_id))
                {
                    Select_Button.Enabled = true;
                    Select_Button.Text = "&Select Doc";
                    Add_Button.Enabled = false;
                    CreateFolder_MenuItem.Enabled = false;
                    ViewDocument_MenuItem.Enabled = true;
                }
                else if (ObjectiveFunctions.StartsWithElectronicObjectIdPrefix(current_object_id))
                {
                    Select_Button.Enabled = true;
                    Select_Button.Text = "&Select Object";
                    Add_Button.Enabled = false;
                    CreateFolder_MenuItem.Enabled = false;
                    ViewDocument_MenuItem.Enabled = false;
                }
                else
                {
                    // For an id with no known prefix, Add stays enabled and Select is disabled;
                    // the button text and menu items are left unchanged.
                    Add_Button.Enabled = true;
                    Select_Button.Enabled = false;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }
    
    private async void ViewDocument_MenuItem_Click(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            await ViewSelectedDocument();
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Downloads the selected document to a temporary file and opens it with its associated
    /// program; other node kinds only get a warning.
    /// </summary>
    private async Task ViewSelectedDocument()
    {
        try
        {
            var selected_object_id = Objective_TreeView.SelectedNode.Name;
            _logger.LogInformation($"Attempting show document {selected_object_id} in new windows");
            if (ObjectiveFunctions.StartsWithDocumentIdPrefix(selected_object_id))
            {
                var document_definition = await _objectiveClient.GetDocument(selected_object_id, null);
                // For an Id of "X", CurrentVersionNumber 3 and Extension "pdf", the file name is
                // "Xv3.pdf".
                var saveFileName = $"{document_definition.Id}v{document_definition.CurrentVersionNumber}.{document_definition.Extension}";

                var tempFilePath = Path.Combine(Path.GetTempPath(), saveFileName);
                // The combined temp path is passed through GenerateVersionedFilePath before the
                // file is created.
                tempFilePath = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(tempFilePath);
                // The using block closes the stream once the download finishes, before the file is
                // handed to another program.
                using (var file_stream = File.Create(tempFilePath))
                {
                    _logger.LogWarning("Downloading most recent document version");
                    await _objectiveClient.DownloadDocument(document_definition.Id, file_stream);
                }

                if (File.Exists(tempFilePath))
                {
                    // With UseShellExecute, the shell opens the file with the program registered
                    // for its extension.
                    var process = System.Diagnostics.Process.Start(
                        new ProcessStartInfo
                        {
                            FileName = tempFilePath,
                            UseShellExecute = true // Use shell execute to simulate double-clicking the file
                        });

                    if (process != null)
                    {
                        // The temporary copy is meant to be removed once the launched process
                        // exits.
                        process.Exited += (sender, e) =>
                        {               
                            var deleter = new InformationLoggedSafeFileDeleter(_logger);
                            deleter.Delete(tempFilePath);
                        };
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "Item must be a Document", String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    private async void CreateFolder_MenuItem_Click(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            await CreateFolder();
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Rebuilds the tree from the stored root object with its first page of children.
    /// </summary>
    private async void ResetToTop_Button_Click(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            await PopulateTreeView(_rootObject!);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// The Add Folder button and the Create Folder menu item both run CreateFolder.
    /// </summary>
    private async void Add_Button_Click(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            await CreateFolder();
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Creates a folder under the selected node after prompting for a name and checking its
    /// children for a case-insensitive name clash, then reloads the node and selects the new
    /// folder.
    /// </summary>
    private async Task CreateFolder()
    {
        try
        {
            _logger.LogInformation("Creating folder");

            if (Objective_TreeView.SelectedNode == null)
            {
                ShowUserWarning("Please select a parent folder");
                return;
            }

            var current_node = Objective_TreeView.SelectedNode;
            _logger.LogInformation($"Adding sub-folder to " + current_node.Name);

            string current_folder_id = current_node.Name;

            // Cancelling the input box shows a warning and creates nothing.
            if (_formTools.ShowInputBoxDialog("Enter a name for the new folder:", string.Empty, out string? new_folder_name, "Create Folder", Handle) != ActionResult.Ok)
            { 
                ShowUserWarning("Please enter a folder name first");
                return;
            }

            // An empty name entered with OK does nothing and shows no warning.
            if (!string.IsNullOrEmpty(new_folder_name))
            {
                _logger.LogInformation("Checking if folder already exists");
                
                var current_folder_items = await _objectiveClient.GetFoldersChildrenByIdAsync(current_folder_id);

                foreach (var obj in current_folder_items)
                {
                    // Only children whose definition id matches the type used below for new
                    // folders are compared, ignoring case under the current culture; for example
                    // "Reports" clashes with an existing "reports".
                    if (obj.Definition?.Id == "dotdA12" && string.Equals(obj.Name, new_folder_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ShowUserWarning("An item with this name already exists");
                        return;
                    }
                }

                var parentFolder = new RequestFolder()
                {
                    Name = new_folder_name,
                    ObjectType = "dotdA12",
                    ParentId = current_folder_id
                };

                // A null response is treated as failure and the tree is left unchanged.
                var created_folder = await _objectiveClient.PostFoldersAsync(parentFolder);
                if (created_folder == null)
                {
                    ShowUserWarning("Create folder failed");
                    return;
                }

                // Reloading the whole parent brings in the new folder with a placeholder; the
                // reload also applies the 1000-item limit.
                await AddSubNodes(current_node);
                current_node.Expand();

                // The new node is looked up by the returned id among the direct children only.
                var added_node = current_node.Nodes.Find(created_folder.Id, false)?.FirstOrDefault();
                if (added_node != null)
                {
                    added_node.EnsureVisible();
                    Objective_TreeView.SelectedNode = added_node;
                }
            }

            new_folder_name = null;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
    }

    private void Select_Button_Click(object sender, EventArgs e)
    {
        SelectCurrentItem();
    }

    /// <summary>
    /// Records the selected node's id and text and closes the form with OK; with nothing selected
    /// it warns and the form stays open.
    /// </summary>
    private void SelectCurrentItem()
    {
        if (Objective_TreeView.SelectedNode != null)
        {
            // Node Name holds the object id and Text the display name, as set in AddNode and
            // PopulateTreeView.
            string folder_id = Objective_TreeView.SelectedNode.Name!;
            string folder_name = Objective_TreeView.SelectedNode.Text;

            _selectedObject = new FolderBrowseSelection(folder_id, folder_name);

            // Setting DialogResult makes the ShowDialog call above return OK, so _selectedObject
            // is returned.
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            ShowUserWarning("No folder has been selected.");
        }
    }

    private void Objective_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        UpdateButtons();
    }

    /// <summary>
    /// Loads children on double-click only for a node with no child nodes at all; folder nodes
    /// carry a placeholder, so they are loaded by expansion instead.
    /// </summary>
    private async void Objective_TreeView_DoubleClick(object sender, EventArgs e)
    {
        this.SetWaitCursor();

        try
        {
            if (Objective_TreeView.SelectedNode != null)
            {
                var selected_node = Objective_TreeView.SelectedNode;
                if (selected_node.Nodes.Count == 0)
                {
                    await AddSubNodes(selected_node);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            return;
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    /// <summary>
    /// Sets the context menu items from the kind of SelectedNode rather than the node under the
    /// pointer, then shows the menu at the click point; for an id with no known prefix the items
    /// keep their previous state.
    /// </summary>
    private void Objective_TreeView_MouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right && Objective_TreeView.SelectedNode != null)
        {
            if (ObjectiveFunctions.StartsWithFolderIdPrefix(Objective_TreeView.SelectedNode.Name))
            {
                CreateFolder_MenuItem.Enabled = true;
                ViewDocument_MenuItem.Enabled = false;
            }
            else if (ObjectiveFunctions.StartsWithFileIdPrefix(Objective_TreeView.SelectedNode.Name))
            {
                CreateFolder_MenuItem.Enabled = true;
                ViewDocument_MenuItem.Enabled = false;
            }
            else if (ObjectiveFunctions.StartsWithDocumentIdPrefix(Objective_TreeView.SelectedNode.Name))
            {
                CreateFolder_MenuItem.Enabled = false;
                ViewDocument_MenuItem.Enabled = true;
            }
            else if (ObjectiveFunctions.StartsWithElectronicObjectIdPrefix(Objective_TreeView.SelectedNode.Name))
            {
                CreateFolder_MenuItem.Enabled = false;
                ViewDocument_MenuItem.Enabled = false;
            }

            // PointToScreen turns the click location, relative to the tree, into screen
            // coordinates for the menu.
            TreeView_ContextMenuStrip.Show(Objective_TreeView.PointToScreen(e.Location));
        }
    }

    /// <summary>
    /// Lazy loading entry point; skipped while _loadingNodes is set, so expansions caused by
    /// EnsureVisible, Expand or node adds during a load do not start nested loads.
    /// </summary>
    private async void Objective_TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
        if (!_loadingNodes && e.Node != null)
        {
            await AddSubNodes(e.Node);
        }
    }
    /// <summary>
    /// Alt+Enter selects the current node the same way as the Select button.
    /// </summary>
    private void Objective_TreeView_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Alt && e.KeyCode == Keys.Enter) // == Keys.Return
        {
            SelectCurrentItem();
        }
    }

    /// <summary>
    /// Shows a modal warning owned by this form with an empty caption.
    /// </summary>
    private void ShowUserWarning(string message)
    {
        MessageBox.Show(this, message, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Disposes designer components when disposing; the controls are disposed by the base Form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: a two-column table with Search and Reset To Top above the tree and a
    /// right-to-left panel of Close, Select and Add Folder below, so Close sits at the right. Close
    /// has DialogResult Cancel and is the form's CancelButton, so Escape closes with Cancel. The
    /// tree uses TreeView_ImageList for icons and wires the handlers above; the form title set here
    /// is replaced in ShowDialog.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderBrowse_Form));
        TreeView_ImageList = new ImageList();
        TreeView_ContextMenuStrip = new ContextMenuStrip();
        ViewDocument_MenuItem = new ToolStripMenuItem();
        CreateFolder_MenuItem = new ToolStripMenuItem();
        Main_TableLayoutPanel = new TableLayoutPanel();
        TopButtons_FlowLayoutPanel = new FlowLayoutPanel();
        Search_Button = new Button();
        ResetToTop_Button = new Button();
        BottomButtons_FlowLayoutPanel = new FlowLayoutPanel();
        Close_Button = new Button();
        Select_Button = new Button();
        Add_Button = new Button();
        Objective_TreeView = new TreeView();
        TreeView_ContextMenuStrip.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        TopButtons_FlowLayoutPanel.SuspendLayout();
        BottomButtons_FlowLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // TreeView_ImageList
        // 
        TreeView_ImageList.ImageStream = (ImageListStreamer)resources.GetObject("TreeView_ImageList.ImageStream");
        TreeView_ImageList.TransparentColor = System.Drawing.Color.Transparent;
        TreeView_ImageList.Images.SetKeyName(0, "Folder.bmp");
        // 
        // TreeView_ContextMenuStrip
        // 
        TreeView_ContextMenuStrip.Items.AddRange(new ToolStripItem[] { ViewDocument_MenuItem, CreateFolder_MenuItem });
        TreeView_ContextMenuStrip.Name = "TreeView_ContextMenuStrip";
        TreeView_ContextMenuStrip.Size = new System.Drawing.Size(159, 48);
        // 
        // ViewDocument_MenuItem
        // 
        ViewDocument_MenuItem.Name = "ViewDocument_MenuItem";
        ViewDocument_MenuItem.Size = new System.Drawing.Size(158, 22);
        ViewDocument_MenuItem.Text = "View Document";
        ViewDocument_MenuItem.Click += ViewDocument_MenuItem_Click;
        // 
        // CreateFolder_MenuItem
        // 
        CreateFolder_MenuItem.Name = "CreateFolder_MenuItem";
        CreateFolder_MenuItem.Size = new System.Drawing.Size(158, 22);
        CreateFolder_MenuItem.Text = "Create Folder";
        CreateFolder_MenuItem.Click += CreateFolder_MenuItem_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(TopButtons_FlowLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Controls.Add(BottomButtons_FlowLayoutPanel, 1, 3);
        Main_TableLayoutPanel.Controls.Add(Objective_TreeView, 0, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 4;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(531, 513);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // TopButtons_FlowLayoutPanel
        // 
        TopButtons_FlowLayoutPanel.AutoSize = true;
        TopButtons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(TopButtons_FlowLayoutPanel, 2);
        TopButtons_FlowLayoutPanel.Controls.Add(Search_Button);
        TopButtons_FlowLayoutPanel.Controls.Add(ResetToTop_Button);
        TopButtons_FlowLayoutPanel.Dock = DockStyle.Fill;
        TopButtons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        TopButtons_FlowLayoutPanel.Name = "TopButtons_FlowLayoutPanel";
        TopButtons_FlowLayoutPanel.Size = new System.Drawing.Size(525, 36);
        TopButtons_FlowLayoutPanel.TabIndex = 0;
        TopButtons_FlowLayoutPanel.WrapContents = false;
        // 
        // Search_Button
        // 
        Search_Button.AutoSize = true;
        Search_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Search_Button.Location = new System.Drawing.Point(3, 3);
        Search_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Search_Button.Name = "Search_Button";
        Search_Button.Size = new System.Drawing.Size(95, 30);
        Search_Button.TabIndex = 0;
        Search_Button.Text = "&Search";
        Search_Button.UseVisualStyleBackColor = true;
        Search_Button.Click += Search_Button_Click;
        // 
        // ResetToTop_Button
        // 
        ResetToTop_Button.AutoSize = true;
        ResetToTop_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ResetToTop_Button.Location = new System.Drawing.Point(104, 3);
        ResetToTop_Button.MinimumSize = new System.Drawing.Size(95, 30);
        ResetToTop_Button.Name = "ResetToTop_Button";
        ResetToTop_Button.Size = new System.Drawing.Size(95, 30);
        ResetToTop_Button.TabIndex = 1;
        ResetToTop_Button.Text = "&Reset To Top";
        ResetToTop_Button.UseVisualStyleBackColor = true;
        ResetToTop_Button.Click += ResetToTop_Button_Click;
        // 
        // BottomButtons_FlowLayoutPanel
        // 
        BottomButtons_FlowLayoutPanel.AutoSize = true;
        BottomButtons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BottomButtons_FlowLayoutPanel.Controls.Add(Close_Button);
        BottomButtons_FlowLayoutPanel.Controls.Add(Select_Button);
        BottomButtons_FlowLayoutPanel.Controls.Add(Add_Button);
        BottomButtons_FlowLayoutPanel.Dock = DockStyle.Fill;
        BottomButtons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        BottomButtons_FlowLayoutPanel.Location = new System.Drawing.Point(225, 474);
        BottomButtons_FlowLayoutPanel.Name = "BottomButtons_FlowLayoutPanel";
        BottomButtons_FlowLayoutPanel.Size = new System.Drawing.Size(303, 36);
        BottomButtons_FlowLayoutPanel.TabIndex = 2;
        BottomButtons_FlowLayoutPanel.WrapContents = false;
        // 
        // Close_Button
        // 
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Close_Button.DialogResult = DialogResult.Cancel;
        Close_Button.Location = new System.Drawing.Point(205, 3);
        Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(95, 30);
        Close_Button.TabIndex = 2;
        Close_Button.Text = "&Close";
        Close_Button.UseVisualStyleBackColor = true;
        // 
        // Select_Button
        // 
        Select_Button.AutoSize = true;
        Select_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Select_Button.Enabled = false;
        Select_Button.Location = new System.Drawing.Point(104, 3);
        Select_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Select_Button.Name = "Select_Button";
        Select_Button.Size = new System.Drawing.Size(95, 30);
        Select_Button.TabIndex = 1;
        Select_Button.Text = "S&elect";
        Select_Button.UseVisualStyleBackColor = true;
        Select_Button.Click += Select_Button_Click;
        // 
        // Add_Button
        // 
        Add_Button.AutoSize = true;
        Add_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Add_Button.Enabled = false;
        Add_Button.Location = new System.Drawing.Point(3, 3);
        Add_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Add_Button.Name = "Add_Button";
        Add_Button.Size = new System.Drawing.Size(95, 30);
        Add_Button.TabIndex = 0;
        Add_Button.Text = "&Add Folder";
        Add_Button.UseVisualStyleBackColor = true;
        Add_Button.Click += Add_Button_Click;
        // 
        // Objective_TreeView
        // 
        Main_TableLayoutPanel.SetColumnSpan(Objective_TreeView, 2);
        Objective_TreeView.Dock = DockStyle.Fill;
        Objective_TreeView.HideSelection = false;
        Objective_TreeView.ImageIndex = 0;
        Objective_TreeView.ImageList = TreeView_ImageList;
        Objective_TreeView.Location = new System.Drawing.Point(3, 45);
        Objective_TreeView.Name = "Objective_TreeView";
        Objective_TreeView.SelectedImageIndex = 0;
        Objective_TreeView.Size = new System.Drawing.Size(525, 423);
        Objective_TreeView.TabIndex = 1;
        Objective_TreeView.BeforeExpand += Objective_TreeView_BeforeExpand;
        Objective_TreeView.AfterSelect += Objective_TreeView_AfterSelect;
        Objective_TreeView.DoubleClick += Objective_TreeView_DoubleClick;
        Objective_TreeView.KeyDown += Objective_TreeView_KeyDown;
        Objective_TreeView.MouseUp += Objective_TreeView_MouseUp;
        // 
        // FolderBrowse_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = Close_Button;
        ClientSize = new System.Drawing.Size(531, 513);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Name = "FolderBrowse_Form";
        Text = "ObjectiveFolderBrowse_Form";
        Load += FolderBrowseForm_Load;
        TreeView_ContextMenuStrip.ResumeLayout(false);
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        TopButtons_FlowLayoutPanel.ResumeLayout(false);
        TopButtons_FlowLayoutPanel.PerformLayout();
        BottomButtons_FlowLayoutPanel.ResumeLayout(false);
        BottomButtons_FlowLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
