/*
 * Lets the user browse a tree of remote collections and files through IWebClient and pick one item
 * as the dialog's result. Load applies the BrowseCollectionsParams options to the buttons. Shown
 * then builds the root level with SetupTreeview, and AddSubNodes fetches one level of children on
 * demand: at setup, on double-click, or after a collection is created. AfterSelect enables Select
 * and Add from the selected item's kind, handle number and file type. Select, Enter or a
 * double-click on a selectable file closes the form with OK, and callers read SelectedItem; Search
 * and Reset rebuild the tree in place.
 */
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.UI.Controls;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

public partial class BrowseCollections_Form : Form
{
    #region Member Variables

    private readonly ILogger _logger;
    /// <summary>
    /// Remote calls go through this client, and their results are checked for Success before Value
    /// is read.
    /// </summary>
    private readonly IWebClient _client;
    private readonly BrowseCollectionsParams _browseOptions;

    /// <summary>
    /// Pseudo-handle that roots the tree at the server when no root handle is configured;
    /// SetupTreeview compares it ignoring case, Node_MenuStrip_Opening compares it exactly.
    /// </summary>
    private const string SERVER_HANDLE      = "Server";
    private const string DEFAULT_ROOT_NAME  = "DocuShare";

    #endregion

    #region Constructors

    /// <summary>
    /// No remote call happens here; the tree is loaded only once the form is shown.
    /// </summary>
    public BrowseCollections_Form(ILogger logger, IWebClient client, BrowseCollectionsParams browse_options)
    {
        _logger         = logger;
        _client         = client;
        _browseOptions  = browse_options;

        InitializeComponent();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Null when nothing is selected or the selected node is not a DSTreeNode.
    /// </summary>
    private DSTreeNode? SelectedNode => DS_Tree.SelectedNode as DSTreeNode;

    /// <summary>
    /// Null after Cancel, because Cancel clears the selection before closing.
    /// </summary>
    public DSItemInfo SelectedItem => SelectedNode?.NodeInfo;

    #endregion

    #region Event Handlers

    /// <summary>
    /// Reads SelectedItem without a null check, relying on Node_MenuStrip_Opening cancelling the
    /// menu when nothing is selected.
    /// </summary>
    private void Properties_MenuItem_Click(object sender, EventArgs e)
    {
        MessageBox.Show(""
           + $"{nameof(SelectedItem.Title)}: {SelectedItem.Title}\n"
           + $"{nameof(SelectedItem.Handle)}: {SelectedItem.Handle}\n"
           + $"{nameof(SelectedItem.IsCollection)}: {SelectedItem.IsCollection}\n"
           + $"{nameof(SelectedItem.IsLocked)}: {SelectedItem.IsLocked}\n"
        );
    }

    private void AddCollection_MenuItem_Click(object sender, EventArgs e)
    {
        if (SelectedItem != null)
        {
            AddCollection();
        }
    }

    /// <summary>
    /// A cancelled title dialog does nothing. On a failed create the error is shown and the tree is
    /// left as it was; on success the selected node's children are reloaded from the server so the
    /// new collection appears under it.
    /// </summary>
    private void AddCollection()
    {
        var title = "";

        using var form = new CreateCollection_Form();
        if (form.ShowDialog() == DialogResult.OK)
        {
            title = form.CollectionTitle;

            var result = _client.CreateCollection(SelectedItem.Handle, title, "Collection");
            if (!result.Success)
            {
                MessageBox.Show(this, result.ErrorMessage, $"Unable to add collection '{title}'", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Refresh node's child collection items.
            SelectedNode.Nodes.Clear();
            AddSubNodes(SelectedNode);
        }
    }

    /// <summary>
    /// Runs on Load, before any node exists, so Select and Add start disabled until AfterSelect
    /// enables them; Add is hidden entirely when creating collections is not allowed.
    /// </summary>
    private void SetupForm()
    {
        Text = _browseOptions.FormCaption;

        Handle_Text.Text            = "";

        Select_Button.Enabled       = false;
        Select_Button.Text          = "&Select Collection";

        Add_Button.Visible          = _browseOptions.CanCreateCollections;
        AddCollection_MenuItem.Visible = _browseOptions.CanCreateCollections;
        Add_Button.Enabled          = false;
        AddCollection_MenuItem.Enabled = false;
    }

    /// <summary>
    /// Returns false for a non-collection without touching its nodes. For a collection it clears
    /// the children and then requests them; on failure the node is left empty and false is returned
    /// with no message. A collection with 3 children ends with 3 child nodes.
    /// </summary>
    private bool AddSubNodes(DSTreeNode parent)
    {
        if(! parent.NodeInfo.IsCollection) return false;

        // Clear existing subnodes.
        parent.Nodes.Clear();

        var result = _client.GetCollectionChildren(parent.NodeInfo.Handle);
        if (result.Success)
        {
            var items = result.Value;
            for(int i = 0; i < items.Count; i++)
            {
                // Child nodes get the shared context menu; top-level nodes built in SetupTreeview
                // do not.
                var subnode = new DSTreeNode(items[i], DS_Tree) {
                    ContextMenuStrip    = Node_MenuStrip,
                };

                parent.Nodes.Add(subnode);
            }
        }

        return result.Success;
    }

    private void Select_Button_Click(object sender, EventArgs e)
    {
        if(SelectedItem != null)
        {
            DialogResult    = DialogResult.OK;
            Close();
        }
    }

    /// <summary>
    /// Loading runs in Shown so the window is already visible: Enabled = false blocks input and
    /// Refresh paints the form before the blocking calls. If the root fails to load, the form
    /// closes with Abort, and the finally block still restores the cursor.
    /// </summary>
    private void BrowseCollections_Form_Shown(object sender, EventArgs e)
    {
        UseWaitCursor   = true;
        Cursor.Current  = Cursors.WaitCursor;

        try
        {
            Enabled = false;

            Refresh();

            var result = SetupTreeview(_browseOptions.RootCollectionTitle, _browseOptions.RootCollectionHandle);
            if (! result.Success)
            {
                MessageBox.Show(this, result.ErrorMessage, "Unable to load root collection", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult    = System.Windows.Forms.DialogResult.Abort;
                Close();
            }
        }
        finally
        {
            Enabled     = true;
            UseWaitCursor   = false;
            Cursor.Current  = Cursors.Default;
        }
    }

    /// <summary>
    /// A failing client result is returned unchanged, and focus moves to the tree in either case.
    /// With the server as root, every child of the server becomes a top-level node; otherwise one
    /// node is built from GetObjectInfo. Each top-level node gets one level of children loaded.
    /// </summary>
    private ClientResult SetupTreeview(string root_name, string root_handle)
    {
        try
        {
            DS_Tree.Nodes.Clear();

            if(string.IsNullOrEmpty(root_handle))
            {
                _logger.LogDebug("Using Server as root node");
                root_name   = DEFAULT_ROOT_NAME;
                root_handle = SERVER_HANDLE;
            }
            
            // Handle priviledged access for Server role.
            // http://xdocs.xerox.com/pages/viewpage.action?pageId=22806642#Roles&AccessLevels-PrivateandPrivilegedAccess
            List<DSItemInfo> collection_items;

            // Matching ignores case, so a configured handle "server" also takes this branch.
            if(string.Equals(root_handle, SERVER_HANDLE, StringComparison.CurrentCultureIgnoreCase))
            {
                var result  = _client.GetCollectionChildren(SERVER_HANDLE);
                if (!result.Success) return result;

                collection_items    = result.Value;
            }
            else
            {
                var result = _client.GetObjectInfo(root_handle);
                if (!result.Success) return result;

                // Create collection items list with a single item so the foreach loop below will work unchanged.
                collection_items    = new List<DSItemInfo>();
                collection_items.Add(result.Value);
            }

            if (string.IsNullOrEmpty(root_name))
            {
                root_name   = DEFAULT_ROOT_NAME;
            }

            // A failure from AddSubNodes is ignored here; that top-level node just shows no
            // children.
            foreach(var item in collection_items)
            {
                var node = new DSTreeNode(item, DS_Tree);
                DS_Tree.Nodes.Add(node);

                AddSubNodes(node);

                // Expand or collapse root so user can see all child collections.
                if (collection_items.Count > 1)
                {
                    node.Collapse();
                }
                else
                {
                    DS_Tree.SelectedNode = node;
                    node.Expand();
                }
            }

            return ClientResult.Ok();
        }
        finally
        {
            DS_Tree.Focus();
        }
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DS_Tree.SelectedNode = null;
        DialogResult    = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// A collection with HandleNum above zero can be selected or extended as the options allow;
    /// zero or below disables both. A file can be selected only when files are allowed and its type
    /// passes SelectedFileIsSupported.
    /// </summary>
    private void DS_Tree_AfterSelect(object sender, TreeViewEventArgs e)
    {
        Handle_Text.Text    = $"{SelectedItem.Handle}";

        if (SelectedItem.IsCollection)
        {
            if (SelectedItem.HandleNum > 0)
            {
                Select_Button.Enabled       = _browseOptions.CanSelectCollections;
                Select_Button.Text          = "&Select Collection";

                // Always allow adding child collections even if Search root doesn't have write access.
                Add_Button.Enabled          = _browseOptions.CanCreateCollections;
                AddCollection_MenuItem.Enabled = _browseOptions.CanCreateCollections;
            }
            else
            {
                // Disable buttons when a virtual coll like Search/Favorites/Categories/Recent folder is selected.
                Select_Button.Enabled       = false;
                Select_Button.Text          = "&Select Collection";

                Add_Button.Enabled          = false;
                AddCollection_MenuItem.Enabled = false;
            }
        }
        else
        {
            Select_Button.Enabled           = _browseOptions.CanSelectFiles && SelectedFileIsSupported();
            Select_Button.Text              = "&Select File";

            Add_Button.Enabled              = false;
            AddCollection_MenuItem.Enabled     = false;
        }
    }

    /// <summary>
    /// A null or empty AllowedFileTypes accepts every file. Otherwise the MIME type is mapped to an
    /// extension, leading dots are stripped, and the result is compared ignoring case: a mapped
    /// ".pdf" becomes "pdf" and matches an entry "PDF". A null mapping becomes an empty string.
    /// </summary>
    private bool SelectedFileIsSupported()
    {
        var isOK = true;

        if (_browseOptions.AllowedFileTypes is { Length : > 0 })
        {
            var file_type = MimeTypeMapper.Instance.QueryExtension(SelectedItem.MimeType);

            file_type   = (file_type ?? ("")).TrimStart('.');
            isOK        = Array.Exists(_browseOptions.AllowedFileTypes, s => string.Compare(s, file_type, ignoreCase: true) == 0);
        }

        return isOK;
    }

    /// <summary>
    /// A collection with no child nodes is loaded and expanded. If it has children and is not
    /// expanded at this point, they are dropped, so the next expansion fetches them again. A file
    /// acts like the Select button when that button is enabled.
    /// </summary>
    private void DS_Tree_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        Cursor  = Cursors.WaitCursor;
        UseWaitCursor   = true;

        // Expand/Collapse collections and files.
        if (SelectedItem.IsCollection)
        {
            if(SelectedNode.Nodes.Count == 0)
            {
                // Expanding leaf - get all items from DS.
                AddSubNodes(SelectedNode);
                SelectedNode.Expand();
            }
            else if(! SelectedNode.IsExpanded)
            {
                // Collapsing a branch - clear down a level to reduce memory. DS gets a second chance.
                SelectedNode.Nodes.Clear();
            }
        }
        else if(Select_Button.Enabled)
        {
            Select_Button_Click(this, new System.EventArgs());
        }

        Cursor  = Cursors.Default;
        UseWaitCursor   = false;
    }

    /// <summary>
    /// For items other than the server handle this overrides the Add Collection state set by
    /// AfterSelect, also disabling it for locked collections; for the server handle the earlier
    /// state is kept.
    /// </summary>
    private void Node_MenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (SelectedItem == null)
        {
            e.Cancel = true;
            return;
        }

        if (SelectedItem.Handle != SERVER_HANDLE)
        {
            AddCollection_MenuItem.Enabled     = SelectedItem.IsCollection && ! SelectedItem.IsLocked;
        }
    }

    /// <summary>
    /// Results of SetupTreeview are not checked here, so a failed load leaves the tree empty
    /// without a message.
    /// </summary>
    private void Search_Button_Click(object sender, EventArgs e)
    {
        Cursor  = Cursors.WaitCursor;
        UseWaitCursor   = true;

        using var form  = new SearchCollections_Form(_logger, _client);

        DSItemInfo selected;
        _logger.LogInformation("Showing SearchCollections_Form");
        if (form.ShowDialog(out selected) == DialogResult.OK)
        {
            switch (_browseOptions.SearchFormReturnType)
            {
                case SearchFormReturnType.SelectedObjectAndParent:
                    SetupTreeview("", selected.ParentHandle);

                    // Takes the first visible node as the parent, which matches when the parent
                    // handle yields a single root.
                    var parent_node = DS_Tree.TopNode as DSTreeNode;

                    ExpandNodeAndSelectChild(parent_node, selected);
                    break;

                case SearchFormReturnType.SelectedObjectOnly:
                default:
                    SetupTreeview(selected.Title, selected.Handle);
                    break;
            }
        }

        Cursor  = Cursors.Default;
        UseWaitCursor   = false;
    }

    /// <summary>
    /// Reloads the parent's children, then selects and focuses the first child whose handle matches
    /// ignoring case. With no match, the selection stays cleared.
    /// </summary>
    private void ExpandNodeAndSelectChild(DSTreeNode? parent_node, DSItemInfo child_info)
    {
        if(parent_node == null) return;

        DS_Tree.SelectedNode    = null;

        AddSubNodes(parent_node);

        // Highlight child node.
        foreach (DSTreeNode node in parent_node.Nodes)
        {
            if (string.Compare(node.NodeInfo.Handle, child_info.Handle, true) == 0)
            {
                DS_Tree.SelectedNode    = node;
                DS_Tree.Focus();

                return;
            }
        }
    }

    /// <summary>
    /// Same reload as Shown but without disabling the form; a failure closes the form with Abort.
    /// </summary>
    private void Reset_Button_Click(object sender, EventArgs e)
    {
        Cursor  = Cursors.WaitCursor;
        UseWaitCursor   = true;

        var result = SetupTreeview(_browseOptions.RootCollectionTitle, _browseOptions.RootCollectionHandle);
        if (! result.Success)
        {
            MessageBox.Show(this, result.ErrorMessage, "Unable to load root collection", MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult    = System.Windows.Forms.DialogResult.Abort;
            Close();
        }

        Cursor  = Cursors.Default;
        UseWaitCursor   = false;
    }

    private void Add_Button_Click(object sender, EventArgs e)
    {
        if (SelectedItem != null)
        {
            AddCollection();
        }
    }

    /// <summary>
    /// Enter works like the Select button; Handled stops the key from being processed further.
    /// </summary>
    private void DS_Tree_KeyPress(object sender, KeyPressEventArgs e)
    {
        if(e.KeyChar == '\r')
        {
            if(SelectedItem != null && Select_Button.Enabled)
            {
                e.Handled       = true;

                DialogResult    = DialogResult.OK;
                Close();
            }
        }
    }

    /// <summary>
    /// Load runs before Shown, so the button states are set before the tree is filled.
    /// </summary>
    private void BrowseCollections_Form_Load(object sender, EventArgs e)
    {
        SetupForm();
    }

    #endregion
}
