/*
 * Shows ECM index search results in one of two stacked, docked controls and turns user actions on
 * them into this control's own events. Initialise must run first: it stores the client and logger
 * and sets up the tree. ShowItems then picks the tree when any result has sub-items and the flat
 * list otherwise, fills that control and records it in _currentSearchControl. SelectedItem and
 * SelectedItems read the selection only from that recorded control. The key, double-click and
 * context-menu handlers pass the selected IndexInfo and the chosen menu option to subscribers, and
 * the ContextMenuItemLoad subscriber decides which menu entries are enabled.
 */
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls
{
    public partial class IndexViewControl : UserControl
    {
        public IndexViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds whichever control ShowItems last filled, and stays null until then, so the
        /// selection getters fall through to their empty results.
        /// </summary>
        private Control _currentSearchControl;
        private ILogger _logger;
        private IEcmClient _client;

        #region OUTGOING EVENTS

        /// <summary>
        /// Browsable(true) with a Description makes each event visible in the Windows Forms
        /// designer's property grid.
        /// </summary>
        [Browsable(true)]
        [Description("Occurs when the user double-clicks on an index item.")]
        public event ItemMouseDoubleClickDelegate ItemMouseDoubleClick;
        public delegate void ItemMouseDoubleClickDelegate(IndexInfo selected_index);

        [Browsable(true)]
        [Description("Occurs when the user presses a key on an index item.")]
        public event ItemKeyDownDelegate ItemKeyDown;
        public delegate void ItemKeyDownDelegate(IndexInfo selected_index, KeyEventArgs e);

        [Browsable(true)]
        [Description("Occurs when a context menu item is loading.")]
        public event ContextMenuItemLoadDelegate ContextMenuItemLoad;
        /// <summary>
        /// The subscriber sets enable_item through the out parameter. With several subscribers
        /// attached, the value assigned by the last one invoked is the one that is kept.
        /// </summary>
        public delegate void ContextMenuItemLoadDelegate(IndexInfo selected_index, ContextMenuOptions menu_item, out bool enable_item);

        [Browsable(true)]
        [Description("Occurs when a context menu item is clicked.")]
        public event ContextMenuItemClickDelegate ContextMenuItemClick;
        public delegate void ContextMenuItemClickDelegate(IndexInfo selected_index, ContextMenuOptions menu_item);

        #endregion


        #region Public Methods

        /// <summary>
        /// A null client throws ArgumentNullException before any state is set. The logger is stored
        /// as given and is used later by ShowItems and by the catch blocks.
        /// </summary>
        internal void Initialise(ILogger logger, IEcmClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _logger = logger;

            SearchResults_TreeView.ShowLines = false;
            SearchResults_TreeView.ShowNodeToolTips = false;
            SearchResults_TreeView.ShowPlusMinus = true;
            SearchResults_TreeView.ShowRootLines = true;
            SearchResults_TreeView.FullRowSelect = true;
            SearchResults_ListView.FullRowSelect = true;

            // Both controls are docked to fill the same area, so only the one brought to the front
            // is visible.
            SearchResults_ListView.BringToFront();

            ClearItems();
        }

        /// <summary>
        /// Each populate method clears only its own control, so the hidden control keeps its
        /// previous contents. Those contents are never read, because the selection getters check
        /// _currentSearchControl. An empty array takes the list path, which leaves the list with no
        /// rows and no columns.
        /// </summary>
        internal void ShowItems(IndexInfo[] item_array, bool auto_expand_results)
        {
            if (SearchResultsRequiresTreeView(item_array))
            {
                _logger.LogInformation("Populating SearchResults_TreeView");
                _currentSearchControl = SearchResults_TreeView;
                PopulateTreeViewWithSearchResults(SearchResults_TreeView, item_array, auto_expand_results);
            }
            else
            {
                _logger.LogInformation("Populating SearchResults_ListView");
                _currentSearchControl = SearchResults_ListView;
                PopulateListViewWithSearchResults(SearchResults_ListView, item_array);
            }
        }

        /// <summary>
        /// ListView.Clear removes the columns as well as the items. Both controls are reset
        /// whichever one is current.
        /// </summary>
        internal void ClearItems()
        {
            SearchResults_ListView.Clear();
            SearchResults_ListView.SelectedItems.Clear();
            SearchResults_TreeView.Nodes.Clear();
            SearchResults_TreeView.SelectedNode = null;
        }

        /// <summary>
        /// Never returns null when nothing is selected. Before ShowItems has run, or with no
        /// selection, it returns a fresh empty IndexInfo, and the event handlers pass that object
        /// on to subscribers.
        /// </summary>
        internal IndexInfo SelectedItem
        {
            get
            {
                if (_currentSearchControl == SearchResults_ListView && SearchResults_ListView.SelectedItems.Count > 0)
                {
                    return (IndexInfo)SearchResults_ListView.SelectedItems[0].Tag;
                }
                else if (_currentSearchControl == SearchResults_TreeView && SearchResults_TreeView.SelectedNode != null)
                {
                    return (IndexInfo)SearchResults_TreeView.SelectedNode.Tag;
                }
                else
                {
                    return new IndexInfo();
                }
            }
        }

        /// <summary>
        /// The list can return several selected items. The tree can return at most one, because it
        /// has only a single SelectedNode. With no current control or no selection the result is an
        /// empty list.
        /// </summary>
        internal List<IndexInfo> SelectedItems
        {
            get
            {
                List<IndexInfo> list = new List<IndexInfo>();
                if (_currentSearchControl == SearchResults_ListView)
                {
                    foreach (ListViewItem item in SearchResults_ListView.SelectedItems)
                    {
                        list.Add((IndexInfo)item.Tag);
                    }
                    return list;
                }
                else if (_currentSearchControl == SearchResults_TreeView && SearchResults_TreeView.SelectedNode != null)
                {
                    list.Add((IndexInfo)SearchResults_TreeView.SelectedNode.Tag);
                }
                return list;
            }
        }

        /// <summary>
        /// The sort is case-insensitive and follows the current culture, and OrderBy keeps equal
        /// keys in their input order. For example, "beta", "Alpha" and "alpha2" become "Alpha",
        /// "alpha2", "beta". ToList runs the sort once, so the callers' repeated enumerations reuse
        /// the sorted result.
        /// </summary>
        private static IEnumerable<IndexInfo> SortIndexesAscending(IEnumerable<IndexInfo> search_results)
        {
            if (search_results == null) { return null; }

            return search_results.OrderBy(search_result => search_result.ConcatenatedDisplayFields, StringComparer.CurrentCultureIgnoreCase).ToList();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Populate the ListView control with the Search Result records as returned from the ECM back-end service
        /// </summary>
        /// <param name="list_view">A reference to the ListView being populated</param>
        /// <param name="search_results">The search results returned from the back-end service as Index_Info objects</param>
        private void PopulateListViewWithSearchResults(ListView list_view, IEnumerable<IndexInfo> search_results)
        {
            // Any exception is logged as a warning and swallowed, which can leave the list partly
            // filled.
            try
            {
                list_view.BringToFront();
                // reset the search results ListView headings
                list_view.Items.Clear();
                list_view.Columns.Clear();

                // The columns are built from the first sorted result's DisplayFieldsOrdered
                // captions. Each row takes its cell values from its own DisplayFieldsOrdered, in
                // order.
                if (search_results.Count() > 0)
                {
                    // sort values, ascending
                    search_results = SortIndexesAscending(search_results);

                    // loop through the column headings
                    foreach (IndexField display_field in search_results.First().DisplayFieldsOrdered)
                    {
                        ColumnHeader column_header = new ColumnHeader();
                        // assign column name and caption
                        column_header.Name = display_field.Caption;
                        // The caption serves as both the column key and the visible heading text.
                        column_header.Text = display_field.Caption;
                        // add ColumnHeader to ListView
                        list_view.Columns.Add(column_header);
                    }

                    // Enumerate the items returned
                    foreach (IndexInfo search_result in search_results)
                    {
                        // Setup the Microsoft.Windows.Forms.ListViewItem
                        ListViewItem lvi = new ListViewItem(search_result.DisplayFieldsOrdered.Select(i => i.Value).ToArray());

                        // assign the Index_Info object for this record to the ListViewItem tag
                        lvi.Tag = search_result;
                        // Each row's Tag holds its IndexInfo, and SelectedItem, SelectedItems and
                        // the double-click handler cast that Tag back to IndexInfo.
                        list_view.Items.Add(lvi);
                    }
                    // Alternate row colours
                    AlternateListViewBackgroundColour(list_view);

                    // Resize the item columns to fit content
                    ResizeListViewColumns(list_view);

                    // Set first row to be selected
                    if (list_view.Items.Count > 0)
                    {
                        // The first row of the sorted list is selected and focused, so keyboard
                        // events and the context menu have an item straight after a search.
                        list_view.Items[0].Selected = true;
                        list_view.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        private static void ResizeListViewColumns(ListView list_view)
        {
            foreach (ColumnHeader column_header in list_view.Columns)
            {
                // Each column is sized to its widest cell. The width is not rechecked when the
                // heading text is wider than the cells.
                column_header.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private static void AlternateListViewBackgroundColour(ListView list_view)
        {
            foreach (ListViewItem lvi in list_view.Items)
            {
                // Stripes by row position: row 0 is White, row 1 is Azure, row 2 is White, and so
                // on.
                if (lvi.Index % 2 == 0)
                {
                    lvi.BackColor = System.Drawing.Color.White;
                }
                else
                {
                    lvi.BackColor = System.Drawing.Color.Azure;
                }
            }
        }


        /// <summary>
        /// Populate the TreeView control with the Search Result records as returned from the ECM back-end service
        /// </summary>
        private void PopulateTreeViewWithSearchResults(TreeView tree_view, IEnumerable<IndexInfo> search_results, bool auto_expand_results)
        {
            // Any failure is logged as a warning and swallowed, so the tree may be left partly
            // built.
            try
            {
                tree_view.BringToFront();
                tree_view.Nodes.Clear();

                // sort nodes, ascending
                search_results = SortIndexesAscending(search_results);

                // Enumerate the items returned
                foreach (IndexInfo top_index in search_results)
                {
                    TreeNode top_node = AddIndexToTreeView(tree_view, top_index, null);
                    // The node is fully expanded first. Collapse(true) then also collapses every
                    // descendant, so auto_expand_results false leaves the whole subtree closed,
                    // not only the top node.
                    top_node.ExpandAll();
                    if (!auto_expand_results)
                    {
                        top_node.Collapse(true);
                    }
                }

                // alternate TreeNode colours
                AlternateTreeViewBackgroundColour(tree_view);

                if (tree_view.Nodes.Count > 0)
                {
                    tree_view.SelectedNode = tree_view.Nodes[0];
                }
                // Focus is given to the tree even when it has no nodes, whereas the list path
                // focuses only when it has rows.
                tree_view.Focus();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        private static void AlternateTreeViewBackgroundColour(TreeView tree_view)
        {
            // The counter is shared by reference across the whole depth-first walk, so the stripes
            // follow pre-order position, which includes collapsed nodes, rather than visible rows.
            int NodeIndex = 0;
            foreach (TreeNode node in tree_view.Nodes)
            {
                // Incrementing before each top node makes numbering start at 1. For a top node A
                // with children A1 and A2, then a top node B, the numbers are 1, 2, 3, 4, giving
                // Azure, White, Azure, White.
                NodeIndex++;
                AlternateTreeNodeBackColour(node, ref NodeIndex);
            }
        }

        private static void AlternateTreeNodeBackColour(TreeNode tree_node, ref int node_index)
        {
            if (node_index % 2 == 0)
            {
                tree_node.BackColor = System.Drawing.Color.White;
            }
            else
            {
                tree_node.BackColor = System.Drawing.Color.Azure;
            }
            foreach (TreeNode sub_node in tree_node.Nodes)
            {
                // The recursive call increments the counter past the whole child subtree, so the
                // next sibling continues from the last number used.
                node_index = node_index + 1;
                AlternateTreeNodeBackColour(sub_node, ref node_index);
            }
        }

        /// <summary>
        /// Adds one node and all its sub-items recursively, each level sorted ascending. It returns
        /// the node created for index_info.
        /// </summary>
        private TreeNode AddIndexToTreeView(TreeView tree_view, IndexInfo index_info, TreeNode parent_index_node)
        {
            TreeNode node = null;
            try
            {
                node = new TreeNode(index_info.ConcatenatedDisplayFields);
                node.Tag = index_info;
                // Tree nodes carry the same context menu that the designer attaches to the list
                // view, so the same menu serves both controls.
                node.ContextMenuStrip = Index_ContextMenuStrip;
                if (parent_index_node == null)
                {
                    // A null parent means a top-level node, which is added to the tree's root
                    // collection.
                    parent_index_node = node;
                    tree_view.Nodes.Add(parent_index_node);
                }
                else
                {
                    parent_index_node.Nodes.Add(node);
                    // The parameter is reused to point at the new node, so the recursive calls
                    // below attach the sub-items under it.
                    parent_index_node = node;
                }
                // are there any subitems?
                if ((index_info.SubItems).Any())
                {
                    // sort records, ascending
                    IEnumerable<IndexInfo> search_results = SortIndexesAscending(index_info.SubItems);
                    foreach (IndexInfo search_result in search_results)
                    {
                        AddIndexToTreeView(tree_view, search_result, parent_index_node);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
            // When construction itself threw, node is still null here. Otherwise the node is
            // returned even if some of its children failed.
            return node;
        }

        #endregion

        #region Event Methods

        #region Context Menu Event Handlers

        /// <summary>
        /// These four handlers do nothing when there is no subscriber. When nothing is selected,
        /// the subscriber receives the empty IndexInfo from SelectedItem.
        /// </summary>
        private void Properties_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ContextMenuItemClick != null)
            {
                ContextMenuItemClick.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.Properties);
            }
        }

        private void AddIndex_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ContextMenuItemClick != null)
            {
                ContextMenuItemClick.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.AddIndex);
            }
        }

        private void EditIndex_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ContextMenuItemClick != null)
            {
                ContextMenuItemClick.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.EditIndex);
            }
        }

        private void ShowLinks_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ContextMenuItemClick != null)
            {
                ContextMenuItemClick.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.ShowLinks);
            }
        }

        #endregion

        /// <summary>
        /// The selection check uses the list itself, but the item passed on comes from
        /// SelectedItem. That getter reads from _currentSearchControl and returns only the first
        /// selected row.
        /// </summary>
        private void SearchResults_ListView_KeyDown(object sender, KeyEventArgs e)
        {
            var selected_items = SearchResults_ListView.SelectedItems;
            if (selected_items.Count > 0)
            {
                if (ItemKeyDown != null)
                {
                    ItemKeyDown.Invoke((IndexInfo)SelectedItem, e);
                }
            }
        }

        private void SearchResults_TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (SearchResults_TreeView.SelectedNode != null)
            {
                if (ItemKeyDown != null)
                {
                    ItemKeyDown.Invoke((IndexInfo)SelectedItem, e);
                }
            }
        }

        private void SearchResults_ListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // A hit test at the mouse position means that a double-click on empty space below
                // the rows raises no event.
                ListViewItem selected_item = SearchResults_ListView.GetItemAt(e.X, e.Y);

                if (selected_item != null)
                {
                    IndexInfo index_info = (IndexInfo)selected_item.Tag;
                    if (ItemMouseDoubleClick != null)
                    {
                        // double click event
                        ItemMouseDoubleClick.Invoke(index_info);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        private void SearchResults_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // Uses the node that was clicked rather than the current selection, so the event
                // reports the item under the mouse.
                IndexInfo index_info = (IndexInfo)e.Node.Tag;
                if (ItemMouseDoubleClick != null)
                {
                    // double click event
                    ItemMouseDoubleClick.Invoke(index_info);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Returns true as soon as one result has at least one sub-item. An empty array returns
        /// false. A null array, or a null SubItems, would throw here, outside any try block.
        /// </summary>
        private static bool SearchResultsRequiresTreeView(IndexInfo[] search_results)
        {
            if (search_results.Length > 0)
            {
                foreach (var search_result in search_results)
                {
                    if (search_result.SubItems.Count > 0)
                    {
                        // at least one index associated, suggest showing in the Tree View control
                        return true;
                    }
                }
            }
            return false;
        }

        private void Index_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Invoke events to see what should be enabled/disabled in the context menu
            bool AddIndex_Enable = false;
            // These are the defaults used when there is no subscriber: only Properties is enabled.
            bool EditIndex_Enable = false;
            bool ShowLinks_Enable = false;
            bool Properties_Enable = true;
            // With a subscriber, all four flags come from the out parameter, Properties included,
            // so the defaults above are replaced. SelectedItem is re-read for each of the four
            // calls.
            if (ContextMenuItemLoad != null)
            {
                ContextMenuItemLoad.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.AddIndex, out AddIndex_Enable);
                ContextMenuItemLoad.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.EditIndex, out EditIndex_Enable);
                ContextMenuItemLoad.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.ShowLinks, out ShowLinks_Enable);
                ContextMenuItemLoad.Invoke((IndexInfo)SelectedItem, ContextMenuOptions.Properties, out Properties_Enable);
            }
            // The menu entries are updated every time the menu opens, so they reflect the
            // selection at that moment.
            AddIndex_ToolStripMenuItem.Enabled = AddIndex_Enable;
            EditIndex_ToolStripMenuItem.Enabled = EditIndex_Enable;
            ShowLinks_ToolStripMenuItem.Enabled = ShowLinks_Enable;
            Properties_ToolStripMenuItem.Enabled = Properties_Enable;
        }

        #endregion
    }
}
