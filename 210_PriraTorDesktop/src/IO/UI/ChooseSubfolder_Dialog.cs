/*
 * Lets the user pick one subfolder of a parent folder, showing each subfolder with its count of
 * matching files in both a tree and a flat list. When the form is shown it starts a
 * FolderTreeFiller, whose background walk reports each folder through AddNodeCallback. Those nodes
 * are buffered and then added to both views in one batch when the walk sends null. Selecting in
 * either view sets _selectedNode, which drives the OK button and the returned path.
 * ShowChooseSubfolderDialog returns that path, whether OK was used and which tab was in view, and
 * closing the form cancels the walk.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Controls;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.IO.UI
{
    
    internal partial class ChooseSubfolder_Dialog : FenveTia
    {
        
        /// <summary>
        /// Created in the Shown handler and null until then, which is why FormClosing checks it
        /// before cancelling.
        /// </summary>
        private FolderTreeFiller? _treeFiller;

        /// <summary>
        /// Empty folders keep their tree node but are drawn in the grey colour below instead of
        /// this one.
        /// </summary>
        private readonly Color NODE_TEXT_COLOUR = SystemColors.ControlText;

        private readonly Color NODE_EMPTY_COLOUR = Color.LightGray;

        /// <summary>
        /// Holds the folder icon for the tree; disposed at the end of ShowChooseSubfolderDialog.
        /// </summary>
        private readonly ImageList _icons = new();

        /// <summary>
        /// Indexes into each list item's sub-items, matching the order the two columns are added in
        /// SetupForm.
        /// </summary>
        private readonly int FOLDER_COLUMN = 0;

        private readonly int COUNT_COLUMN = 1;
        
        /// <summary>
        /// -1 means no column header has been clicked yet, so the first click on any column starts
        /// in ascending order.
        /// </summary>
        private int _lastSortColumn = -1;
         
        /// <summary>
        /// Starts descending, which is the order applied to the file count column when the list tab
        /// is entered.
        /// </summary>
        private SortOrder _listSortOrder = SortOrder.Descending;

        /// <summary>
        /// Set from whichever view is active; while it is null both public properties below return
        /// an empty string.
        /// </summary>
        private IFolderTreeNode? _selectedNode;

        public string SelectedFolderPath => _selectedNode?.FolderPath ?? string.Empty;

        public string SelectedFolderName => _selectedNode?.FolderName ?? string.Empty;

        /// <summary>
        /// Only touched on the UI thread, because AddNodeCallback marshals there first; it is
        /// emptied after each batch is added.
        /// </summary>
        private readonly List<FolderTreeNode> _nodesToAdd = [];

        private readonly ChooseFolderOptions _options;

        #region Constructor, Show

        public ChooseSubfolder_Dialog(AppContext app_context, ChooseFolderOptions options, ILogger logger) : base(app_context, logger)
        {
            // The options supply the parent path, the subfolder flag, the file patterns and the
            // tab to open on.
            _options = options;
            InitializeComponent();
        }

        public ChooseFolderResult ShowChooseSubfolderDialog(IWin32Window owner)
        {
            try
            {
                // SetupForm is handed to the base class's show method rather than called here;
                // only DialogResult.OK counts as a completed selection.
                var dialog_result = ShowOIDialog(owner, SetupForm);

                // Any tab other than Tree_Tab is reported as the flat view.
                return new ChooseFolderResult
                {
                    SelectedFolderPath = this.SelectedFolderPath,
                    UserCompletedSelection = dialog_result == DialogResult.OK,
                    SelectedTab = View_Tabs.SelectedTab == Tree_Tab  
                        ? ChooseSubfolderDialogTabs.TreeView 
                        : ChooseSubfolderDialogTabs.FlatView
                };
            }
            finally
            {
                // Runs whether the show completes or throws.
                _icons.Dispose();
            }
        }

        private bool SetupForm()
        {
            // Overrides the title and prompt text set in the designer.
            Text = "Choose the next folder to import from";
            Prompt_Label.Text = "Select a folder from the list";

            _icons.ImageSize = new Size(16, 16);
            _icons.Images.Add("folder", Resources.Folder);

            // Column order must match FOLDER_COLUMN, COUNT_COLUMN and the string order of each
            // item built in AddNodeToFolderViews.
            Folder_ListView.Columns.Add("Folder");
            Folder_ListView.Columns.Add("File count");
            Folder_ListView.View = View.Details;
            Folder_ListView.Sorting = _listSortOrder;

            // The tree starts empty; nodes arrive only when the walk has finished.
            Folder_Tree.Nodes.Clear();
            Folder_Tree.ImageList = _icons;
            Folder_Tree.ExpandAll();

            // Any tab value other than FlatView opens on the tree tab.
            switch (_options.SelectedTab)
            {
                case ChooseSubfolderDialogTabs.FlatView:
                    View_Tabs.SelectedTab = List_Tab;
                    break;

                default:
                    View_Tabs.SelectedTab = Tree_Tab;
                    break;
            }

            // Nothing is selected yet, so this leaves OK disabled.
            EnableOKButton();

            return true;
        }
        #endregion

        private void ChooseSubfolder_Dialog_Shown(object sender, EventArgs e)
        {
            // The wait cursor set here is cleared in AddNodeCallback when the walk's null end
            // marker arrives.
            FormUtil.SetWaitCursor(View_Tabs);
            _logger.LogDebug("Started finding folders");

            _treeFiller = new FolderTreeFiller(_options.ParentPath, 
                _options.IncludeAllSubfolders, 
                _options.FileTypes);

            // Fill returns straight away because the walk runs as a task; its result is not
            // checked here.
            _treeFiller.Fill(new NodeAdder(AddNodeCallback));
        }

        /// <summary>
        /// On the tree tab the selected folder must hold at least one matching file; on the list
        /// tab any selection is enough, because only folders with files are listed.
        /// </summary>
        private void EnableOKButton()
        {
            var ok_enabled = false;
            if(View_Tabs.SelectedTab == Tree_Tab)
            {
                if(Folder_Tree.SelectedNode != null &&
                    (Folder_Tree.SelectedNode?.Tag as FolderTreeNode)?.FileCount > 0)
                {
                    ok_enabled = true;
                }
            }
            else if(Folder_ListView.SelectedItems.Count > 0)
            {
                ok_enabled = true;
            }

            OK_Button.Enabled = ok_enabled;
        }

        private void ShowEmptyNodes(bool show)
        {
            // ShowNodeIfEmpty recurses, so calling it on each top-level node covers the whole
            // tree.
            foreach(TreeNode node in Folder_Tree.Nodes)
            {
                ShowNodeIfEmpty(node, show);
            }
        }

        /// <summary>
        /// Show a node if it is not empty or if it contains nodes that are
        /// not empty (or contain nods that are not empty).
        /// Hide (by turning its text colour to light grey) if it and all its
        /// child nodes are empty
        /// </summary>
        /// <param name="node">node to show</param>
        /// <param name="show_empties">Show parameter of the Show/Hide checkbox</param>
        /// <returns>True if empties are shown or the node or any of its child nodes is not empty</returns>
        private bool ShowNodeIfEmpty(TreeNode node, bool show_empties)
        {
            if(show_empties)
            {
                node.ForeColor = NODE_TEXT_COLOUR;
                foreach(TreeNode child_node in node.Nodes)
                {
                    ShowNodeIfEmpty(child_node, show_empties);
                }
                return true;
            }

            // Every tree node's Tag is a FolderTreeNode set in AddNodeToFolderViews, so the cast
            // is not checked.
            var node_not_empty = !(node.Tag as FolderTreeNode)!.IsEmpty;

            foreach(TreeNode child in node.Nodes)
            {
                // Every child is visited; with empties hidden, this call is what sets each visible
                // child's colour.
                if(ShowNodeIfEmpty(child, show_empties))
                {
                    node_not_empty = true;
                }
            }

            // For example, an empty folder whose grandchild holds 2 files stays in the normal
            // colour.
            if(node_not_empty)
            {
                node.ForeColor = NODE_TEXT_COLOUR;
                return true;
            }

            node.ForeColor = NODE_EMPTY_COLOUR;
            return false;
        }

        /// <summary>
        /// Called from the thread that does the directory searcing the add
        /// node event to the user interface done in one transaction for
        /// better performance.
        /// </summary>
        /// <param name="node">TreeNode to add</param>
        private void AddNodeCallback(FolderTreeNode? node)
        {
            // When called from a thread other than the UI  thread, invoke is required.
            if(View_Tabs.InvokeRequired)
            {
                // Invoke blocks the walking thread until the UI thread has handled this node, so
                // nodes reach _nodesToAdd in the order the walk sent them.
                View_Tabs.Invoke(new NodeAdder(AddNodeCallback), new object[] { node! });
            }
            else
            {
                // A null node is the walk's end marker and triggers the batch add.
                if(node != null)
                {
                    _nodesToAdd.Add(node);
                }
                else
                {
                    _logger.LogDebug("Started filling folder tree");

                    // Drawing is suspended for the whole batch so both views repaint once at the
                    // end.
                    ControlUtil.SuspendDrawing(View_Tabs);

                    // The walk sends each folder before its subfolders, so every parent is already
                    // in the tree when its children are added here.
                    foreach(var nd in _nodesToAdd)
                    {
                        AddNodeToFolderViews(nd);
                    }
                    _nodesToAdd.Clear();

                    // The folder column is sized to its header, the count column to its widest
                    // value.
                    Folder_ListView.AutoResizeColumn(FOLDER_COLUMN, ColumnHeaderAutoResizeStyle.HeaderSize);
                    Folder_ListView.AutoResizeColumn(COUNT_COLUMN, ColumnHeaderAutoResizeStyle.ColumnContent);

                    ControlUtil.ResumeDrawing(View_Tabs);

                    _logger.LogDebug("Finished filling folder tree");
                    FormUtil.SetDefaultCursor(View_Tabs);

                    // The search may find no subfolder, in which case Nodes is empty.
                    if(Folder_Tree.Nodes.Count > 0)
                    {
                        Folder_Tree.Nodes[0].EnsureVisible();
                    }
                }
            }
        }

        private void AddNodeToFolderViews(FolderTreeNode node)
        {
            // Parents are found by key: NodeID becomes the TreeNode name below, and Find searches
            // every level. Top-level folders have an empty ParentID, and a node whose parent is
            // not found also goes in at the top level.
            var parents = string.IsNullOrEmpty(node.ParentID) 
                            ? [] 
                            : Folder_Tree.Nodes.Find(node.ParentID, true);

            var parent_nodes = parents.Length == 0 
                                ? Folder_Tree.Nodes 
                                : parents[0].Nodes;

            var new_node = parent_nodes.Add(node.NodeID, NodeName(node));
            new_node.Tag = node;

            // Empty folders are italic and grey from the moment they are added.
            if(node.IsEmpty)
            {
                new_node.NodeFont = new Font(Folder_Tree.Font, FontStyle.Italic);
                new_node.ForeColor = NODE_EMPTY_COLOUR;
            }

            // Climbs to the top-level ancestor and recolours that whole branch with empties
            // hidden, so ancestors of a folder with files return to the normal colour.
            var parent = new_node;
            while(parent.Level > 0)
            {
                parent = parent.Parent;
            }

            ShowNodeIfEmpty(parent, false);
            new_node.EnsureVisible();

            // Only folders that hold matching files go into the flat list, so any list item can be
            // accepted.
            if(node.FileCount > 0)
            {
                ListViewItem lvi = new(new string[] { node.FolderName, node.FileCount.ToString() })
                {
                    Tag = node
                };
                Folder_ListView.Items.Add(lvi);
            }
        }

        /// <summary>
        /// For example "Photos" with 1 file becomes "Photos (1 file)", with 3 files "Photos (3
        /// files)", and with 0 files just "Photos".
        /// </summary>
        private string NodeName(FolderTreeNode node)
        {
            var p = string.Empty;
            if(node.FileCount > 0)
            {
                p =  $" ({node.FileCount} file{(node.FileCount > 1 ? "s" : string.Empty)})";
            }

            return node.FolderName + p;
        }

        private void CloseForm()
        {
            // The result is set before Close, so ShowChooseSubfolderDialog reports a completed
            // selection; the OK button and both double-click handlers come through here.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ChooseSubfolder_Dialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, by OK or by Cancel, and stops the walk; errors from cancelling
            // are logged so the close still goes ahead.
            if(_treeFiller != null)
            {
                try
                {
                    _treeFiller.Cancel();
                }
                catch(Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        private void ShowEmpties_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ShowEmptyNodes(ShowEmpties_CheckBox.Checked);
        }

        private void Folder_Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if(Folder_Tree.SelectedNode != null)
            {
                _selectedNode = (Folder_Tree.SelectedNode.Tag as IFolderTreeNode)!;
            }
            else
            {
                _selectedNode = null;
            }

            EnableOKButton();
        }

        private void Folder_Tree_DoubleClick(object sender, EventArgs e)
        {
            // Same rule as the OK button on the tree tab: a folder with no matching files cannot
            // be chosen by double-click.
            if(_selectedNode?.FileCount > 0)
            {
                CloseForm();
            }
        }

        private void Folder_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list selection leaves _selectedNode unchanged; only the OK button state
            // is refreshed.
            if(Folder_ListView.SelectedItems.Count > 0)
            {
                _selectedNode = (Folder_ListView.SelectedItems[0].Tag as IFolderTreeNode)!;
            }

            EnableOKButton();
        }

        private void Folder_ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the same column again flips the order, while a new column starts ascending.
            // The comparer compares cell text, so counts sort as text: ascending puts "10" before
            // "9".
            if(e.Column == _lastSortColumn)
            {
                _listSortOrder = _listSortOrder == SortOrder.Descending
                                    ? SortOrder.Ascending
                                    : SortOrder.Descending;
            }
            else
            {
                _listSortOrder = SortOrder.Ascending;
                _lastSortColumn = e.Column;
            }

            Folder_ListView.Sorting = _listSortOrder;
            // Assigning a new sorter makes the list re-sort straight away.
            Folder_ListView.ListViewItemSorter = new ListViewItemComparer(e.Column, _listSortOrder);
        }

        private void Folder_ListView_DoubleClick(object sender, EventArgs e)
        {
            if(Folder_ListView.SelectedItems.Count > 0)
            {
                CloseForm();
            }
        }

        private void View_Tabs_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Entering the list re-sorts it by file count in the current order, without changing
            // _lastSortColumn.
            if(e.TabPage == List_Tab)
            {
                Folder_ListView.Sorting = _listSortOrder;
                Folder_ListView.ListViewItemSorter = new ListViewItemComparer(COUNT_COLUMN, _listSortOrder);
                Folder_ListView.AutoResizeColumn(FOLDER_COLUMN, ColumnHeaderAutoResizeStyle.HeaderSize);
                Folder_ListView.AutoResizeColumn(COUNT_COLUMN, ColumnHeaderAutoResizeStyle.ColumnContent);
                Folder_ListView.Focus();
                // _selectedNode is reset from the view being entered, so the returned path follows
                // that view's own selection.
                _selectedNode = Folder_ListView.SelectedItems.Count > 0
                                    ? Folder_ListView.SelectedItems[0].Tag as IFolderTreeNode
                                    : null;
            }
            else
            {
                Folder_Tree.Focus();
                _selectedNode = Folder_Tree.SelectedNode?.Tag as IFolderTreeNode;
            }

            EnableOKButton();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // A Cancel result makes ShowChooseSubfolderDialog report the selection as not
            // completed.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// SelectedFolderPath is empty when nothing was selected.
        /// </summary>
        internal class ChooseFolderResult
        {
            public required string SelectedFolderPath { get; init; }
            public ChooseSubfolderDialogTabs SelectedTab { get; init; }
            public bool UserCompletedSelection { get; init; }
        }
    }
}
