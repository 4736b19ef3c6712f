/*
 * Folder and file picker over a SharePoint site, shown as a tree that fills as it is opened.
 * SetupForm places a root node for the initial folder, or for the site when none is given. Every
 * non-file node carries a placeholder child, and BeforeExpand swaps that placeholder for the
 * node's real children from GetSubNodes. Choosing a node enables OK, and ShowDialog then reads the
 * selection from the tree, unless the nested search dialog has already supplied SelectedNode and
 * closed this form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    /// <summary>
    /// Browses the site's libraries and folders (and files, when asked) from a starting folder, and gives back the
    /// chosen URL; a Search button hands on to the folder search dialog. (Written for the build: the connector's
    /// actions and the output profile form open it, and the shipped part did not hold it.)
    /// </summary>
    public class BrowseFolders_Form : Form
    {
        /// <summary>
        /// Options read by ShowDialog, SetupForm, LoadChildren and Search; the two factory methods
        /// differ only in IncludeFiles.
        /// </summary>
        public class FormSettings
        {
            public string InitialFolderUrl { get; set; }
            public bool IncludeFiles { get; set; }
            public ISetting PositionSetting { get; set; }
            public bool EnableSearch { get; set; }
            public ISetting SearchFormPositionSetting { get; set; }

            public static FormSettings FolderBrowseDefaults() => new FormSettings { IncludeFiles = false };
            public static FormSettings FileBrowseDefaults() => new FormSettings { IncludeFiles = true };
        }

        private readonly IContext _context;
        private readonly SharePointClient _connection;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Button _search = new Button { Text = "Search...", Width = 90 };
        private readonly Button _ok = new Button { Text = "OK", Width = 90, DialogResult = DialogResult.OK, Enabled = false };
        /// <summary>
        /// Starts with folder defaults so the event handlers have settings before ShowDialog
        /// replaces them.
        /// </summary>
        private FormSettings _settings = FormSettings.FolderBrowseDefaults();

        public BrowseFolders_Form(IContext context, SharePointClient connection)
        {
            _context = context;
            _connection = connection;
            Text = "Browse SharePoint";
            ClientSize = new Size(480, 420);
            var cancel = new Button { Text = "Cancel", Width = 90, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, _ok, _search });
            Controls.Add(_tree);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = cancel;
            _tree.BeforeExpand += (s, e) => LoadChildren(e.Node);
            // OK is enabled only for a node that wraps an SPNode, which rules out the placeholder.
            // A file node enables it only when files are included.
            _tree.AfterSelect += (s, e) => _ok.Enabled = e.Node?.Tag is SPNode node && (node.Type != SPNodeType.FILE || _settings.IncludeFiles);
            _search.Click += (s, e) => Search();
        }

        /// <summary>The URL of the chosen folder or file.</summary>
        public string ChosenUrl => SelectedNode?.URL;

        public SPNode SelectedNode { get; private set; }

        public DialogResult ShowDialog(FormSettings settings, IntPtr owner_handle)
        {
            // A null settings argument means browsing folders only, with no initial folder,
            // position setting or search.
            _settings = settings ?? FormSettings.FolderBrowseDefaults();
            var window_manager = _context.GetService<IWindowManager>();
            var result = window_manager.ShowDialog(this, _settings.PositionSetting, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
            // The search path sets SelectedNode before closing the form, so the tree's selection
            // is used only when no search result is there.
            if (result == DialogResult.OK && SelectedNode == null)
            {
                SelectedNode = _tree.SelectedNode?.Tag as SPNode;
            }

            return result;
        }

        private bool SetupForm()
        {
            // Each setup rebuilds the tree from scratch.
            _search.Visible = _settings.EnableSearch;
            _tree.Nodes.Clear();
            // With no initial folder, the tree starts at the connection's SiteUrl.
            var root_url = string.IsNullOrEmpty(_settings.InitialFolderUrl) ? _connection.SiteUrl : _settings.InitialFolderUrl;
            var root = _connection.GetNode(root_url);
            var root_tree_node = CreateTreeNode(root);
            _tree.Nodes.Add(root_tree_node);
            // The root is added to the tree before it is expanded and selected, so its children
            // load through BeforeExpand and LoadChildren like any other node's. Selecting it also
            // sets the OK button's state.
            root_tree_node.Expand();
            _tree.SelectedNode = root_tree_node;
            return true;
        }

        private TreeNode CreateTreeNode(SPNode node)
        {
            var tree_node = new TreeNode(node.Name) { Tag = node };
            if (node.Type != SPNodeType.FILE)
            {
                // The placeholder has a null Tag, which is how LoadChildren tells an unloaded node
                // from a loaded one. Files get no placeholder and so show no expand sign.
                tree_node.Nodes.Add(new TreeNode("..."));
            }

            return tree_node;
        }

        private void LoadChildren(TreeNode tree_node)
        {
            // Only a node whose single child is the null-tagged placeholder gets loaded. Once real
            // children tagged with SPNode, or none at all, have replaced it, later expansions
            // return here without asking the server again.
            if (tree_node.Tag is not SPNode node || tree_node.Nodes.Count != 1 || tree_node.Nodes[0].Tag != null)
            {
                return;
            }

            tree_node.Nodes.Clear();
            // Sites, libraries, lists and folders are always listed; files are added only when the
            // settings include them.
            var types = new List<SPNodeType> { SPNodeType.SITE, SPNodeType.DOCUMENTLIBRARY, SPNodeType.GENERICLIST, SPNodeType.FOLDER };
            if (_settings.IncludeFiles)
            {
                types.Add(SPNodeType.FILE);
            }

            var children = new SPObservableCollection<SPNode>();
            try
            {
                _connection.GetSubNodes(node.URL, types, children);
            }
            catch (Exception e)
            {
                _context.Logger.LogWarning(e, e.ToString());
                _context.LogUserErrorMessage("Unable to list the contents of " + node.URL + "\r\n" + e.Message);
                return;
            }

            // Ordering by whether a node is a file puts false before true, so non-file nodes come
            // first and each group is sorted by name. For example, folders "Archive" and "Docs"
            // are followed by files "a.txt" and "b.txt".
            tree_node.Nodes.AddRange(children.OrderBy(c => c.Type == SPNodeType.FILE).ThenBy(c => c.Name).Select(CreateTreeNode).ToArray());
        }

        private void Search()
        {
            using var search_form = new SearchFolders_Form(_context, _connection);
            var settings = new SearchFolders_Form.FormSettings
            {
                SearchUrl = (_tree.SelectedNode?.Tag as SPNode)?.URL ?? _settings.InitialFolderUrl,
                PositionSetting = _settings.SearchFormPositionSetting,
                EnableBrowse = false,
            };
            if (search_form.ShowDialog(settings, Handle) == DialogResult.OK)
            {
                // Setting DialogResult on a modal form closes it with OK, and ShowDialog then
                // keeps this SelectedNode instead of the tree's selection.
                SelectedNode = search_form.SelectedNode;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
