/*
 * Lets the user pick a content server node from a tree of workspaces loaded on demand, shaped by a
 * BrowseSettings. On load, one top node is added for each entry of RootWorkspaces, each fetched
 * from the client as workspace info. Double-clicking a container node fetches its sub-nodes and
 * shows those that pass the visible-type and hidden filters. Each node carries its NodeInfo in
 * Tag, which the selectable-type check and the OK handler read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    /// <summary>
    /// The node picker the category editor opens (not shipped in this part; written for the build from its callers):
    /// the chosen root workspaces, their sub-nodes of the visible types loaded when a node is double-clicked; OK takes
    /// the selected node when its type is selectable.
    /// </summary>
    internal class BrowseFolders_Form : Form
    {
        public enum ParentNodeType_Enum
        {
            EnterpriseWorkspace,
            PersonalWorkspace,
            CategoryWorkspace,
        }

        /// <summary>What the dialog shows and lets the user pick.</summary>
        public class BrowseSettings
        {
            /// <summary>
            /// Each selected node's SubType is checked against this list; when it is empty, OK
            /// never becomes enabled.
            /// </summary>
            public List<NodeTypes> SelectableNodeTypes { get; } = new();
            /// <summary>
            /// Children are filtered by SubType; an empty list shows children of every type.
            /// </summary>
            public List<NodeTypes> VisibleNodeTypes { get; } = new();
            /// <summary>
            /// One top node is added per entry, in list order, so duplicate entries give duplicate
            /// top nodes.
            /// </summary>
            public List<ParentNodeType_Enum> RootWorkspaces { get; } = new();
            /// <summary>Whether nodes the server lists as hidden are shown too.</summary>
            public bool ShowHiddenItems { get; set; }
        }

        private readonly ILogger _logger;
        private readonly IContentServerClient _client;
        private readonly BrowseSettings _settings;
        private readonly TreeView Nodes_TreeView = new() { Dock = DockStyle.Fill };
        private readonly Button OK_Button = new() { Text = "OK", Dock = DockStyle.Right, Enabled = false };
        private readonly Button Cancel_Button = new() { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };

        public BrowseFolders_Form(ILogger logger, IContentServerClient client, BrowseSettings settings)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            // A null settings object falls back to empty lists, which shows no roots at all.
            _settings = settings ?? new BrowseSettings();

            Text = "Browse";
            Width = 420;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(OK_Button);
            buttons.Controls.Add(Cancel_Button);
            Controls.Add(Nodes_TreeView);
            Controls.Add(buttons);
            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;

            Load += async (sender, e) => await LoadRootsAsync();
            // OK is enabled only when the selected node's tag is a NodeInfo whose SubType is in
            // SelectableNodeTypes.
            Nodes_TreeView.AfterSelect += (sender, e) => OK_Button.Enabled = e.Node?.Tag is NodeInfo node && _settings.SelectableNodeTypes.Contains(node.SubType);
            Nodes_TreeView.NodeMouseDoubleClick += async (sender, e) => await LoadChildrenAsync(e.Node);
            OK_Button.Click += (sender, e) =>
            {
                SelectedNode = Nodes_TreeView.SelectedNode?.Tag as NodeInfo;
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        /// <summary>The node chosen when the dialog closed with OK.</summary>
        public NodeInfo SelectedNode { get; private set; }

        private async Task LoadRootsAsync()
        {
            Nodes_TreeView.Nodes.Clear();
            foreach (var workspace in _settings.RootWorkspaces)
            {
                // PersonalWorkspace and CategoryWorkspace map to their own workspace types; every
                // other value, EnterpriseWorkspace included, falls to Enterprise.
                var workspace_type = workspace switch
                {
                    ParentNodeType_Enum.PersonalWorkspace => WorkspaceTypes.Personal,
                    ParentNodeType_Enum.CategoryWorkspace => WorkspaceTypes.Category,
                    _ => WorkspaceTypes.Enterprise,
                };
                var root = await _client.GetWorkspacesInfoAsync(workspace_type);
                if (!root.Success)
                {
                    ShowClientError(root.ErrorMessage);
                    // Returning here skips the remaining workspaces, while roots added before the
                    // failure stay in the tree.
                    return;
                }
                Nodes_TreeView.Nodes.Add(new TreeNode(root.Value.Name) { Tag = root.Value });
            }
        }

        private async Task LoadChildrenAsync(TreeNode selected_node)
        {
            // Nodes that are not containers are skipped without a server call, so double-clicking
            // a leaf does nothing.
            if (selected_node?.Tag is not NodeInfo node || !node.Container)
            {
                return;
            }
            _logger.LogDebug("Getting '" + node.Name + "' child nodes");
            var children = await _client.GetSubNodesAsync(node);
            if (!children.Success)
            {
                ShowClientError(children.ErrorMessage);
                return;
            }
            // The subnodes are cleared only after a successful call, so each double-click reloads
            // the children and a failed reload keeps the old ones.
            selected_node.Nodes.Clear();
            // A child is kept when its type passes the visible filter and it is either not hidden
            // or hidden items are shown. For example, with VisibleNodeTypes empty and
            // ShowHiddenItems false, only children whose Display is Hidden are dropped.
            foreach (var child in children.Value.Where(child => (_settings.VisibleNodeTypes.Count == 0 || _settings.VisibleNodeTypes.Contains(child.SubType))
                && (_settings.ShowHiddenItems || child.Display != DisplayTypes.Hidden)))
            {
                selected_node.Nodes.Add(new TreeNode(child.Name) { Tag = child });
            }
            selected_node.Expand();
        }

        private void ShowClientError(string error_message)
        {
            MessageBox.Show(this, error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
