/*
 * Lets the user pick a folder, or a document too, from a tree that reads each folder's entries
 * only when it is first expanded. ShowDialog stores the client and the document flag, then builds
 * the root node. It expands the tree along the backslash-separated start path, so each step loads
 * the level needed to find the next name. Unloaded folders carry a single untagged placeholder
 * child. BeforeExpand swaps that placeholder for the folder's real entries. Selecting a node
 * records its EntryInfo in SelectedItemInfo.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Laserfiche.Library;

namespace PriraTor.Connectors.Laserfiche.Forms
{
    /// <summary>
    /// Picks a repository folder (or, when documents are shown, a document) from a tree that reads each folder's
    /// contents as it is opened; SelectedItemInfo holds the entry picked.
    /// </summary>
    internal class BrowseFolder_Form : Form
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
        private readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
        private ILaserficheClient _client;
        /// <summary>
        /// Read by LoadChildren: when false, only folder and series entries are added as children.
        /// </summary>
        private bool _showDocuments;

        public BrowseFolder_Form()
        {
            Text = "Browse Laserfiche";
            Width = 400;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(_ok);
            buttons.Controls.Add(_cancel);
            Controls.Add(_tree);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = _cancel;
            // Every expansion, including the ones ShowDialog triggers in code, goes through
            // LoadChildren, which uses _client.
            _tree.BeforeExpand += (sender, e) => LoadChildren(e.Node);
            // The placeholder node has no Tag, so selecting it sets SelectedItemInfo to null.
            _tree.AfterSelect += (sender, e) => SelectedItemInfo = e.Node.Tag as EntryInfo;
        }

        public EntryInfo SelectedItemInfo { get; private set; }

        /// <summary>Shows the tree from the root folder, opened down to start_path when it is given.</summary>
        public DialogResult ShowDialog(string start_path, ILaserficheClient client, bool show_documents)
        {
            // _client and _showDocuments must be set before root.Expand below, because expanding
            // calls LoadChildren, which reads both.
            _client = client;
            _showDocuments = show_documents;
            _tree.Nodes.Clear();
            var root = Node(client.GetRootFolder());
            _tree.Nodes.Add(root);
            root.Expand();
            var node = root;
            // Empty segments are dropped, so "\A\B" and "A\B" both walk A then B. Names match the
            // node text ignoring case under the current culture.
            foreach (var name in (start_path ?? string.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => string.Equals(n.Text, name, StringComparison.CurrentCultureIgnoreCase));
                if (child == null)
                {
                    // An unknown name stops the walk, and the deepest node found so far is
                    // selected.
                    break;
                }
                // Expanding loads this child's entries so the next name can be found among them.
                child.Expand();
                node = child;
            }
            _tree.SelectedNode = node;
            return ShowDialog();
        }

        private TreeNode Node(EntryInfo entry)
        {
            var node = new TreeNode(entry.Title) { Tag = entry };
            if (IsFolder(entry))
            {
                // A placeholder child, so the folder can be opened; its contents are read then.
                node.Nodes.Add(new TreeNode());
            }
            return node;
        }

        private void LoadChildren(TreeNode node)
        {
            // Exactly one child with a null Tag means the folder has not been read yet. A loaded
            // folder skips this, so each folder is read only once. An empty folder ends with no
            // children and no expand marker.
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
            {
                node.Nodes.Clear();
                foreach (var entry in _client.GetFolderContents(((EntryInfo)node.Tag).ID).Where(e => _showDocuments || IsFolder(e)))
                {
                    node.Nodes.Add(Node(entry));
                }
            }
        }

        /// <summary>
        /// Series entries count as folders: they get a placeholder and stay visible when documents
        /// are hidden.
        /// </summary>
        private static bool IsFolder(EntryInfo entry) => entry.EntryType == EntryTypes.Folder || entry.EntryType == EntryTypes.Series;
    }
}
