/*
 * Lets the user pick a records management classification from a tree that grows on demand. When
 * the form loads, the client's root classification becomes the single top node. Double-clicking
 * any node asks the client for that classification's children and replaces the node's subnodes
 * with them. Each tree node carries its ClassificationInfo in Tag, and both the selection handler
 * and the OK handler read it back from there. A client failure shows a message box and leaves the
 * tree as it was.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    /// <summary>
    /// The classification picker the classification panel opens (not shipped in this part; written for the build after
    /// the REST connector's form of the same name): the records management root classification, its children loaded
    /// when a node is double-clicked; OK takes the selected classification when it is selectable.
    /// </summary>
    internal class BrowseClassifications_Form : Form
    {
        private readonly ILogger _logger;
        private readonly IRecordsManagementClient _client;
        /// <summary>
        /// The tooltip on each node shows the classification id and its Selectable flag, both set
        /// in CreateTreeNode.
        /// </summary>
        private readonly TreeView Classification_TreeView = new() { Dock = DockStyle.Fill, ShowNodeToolTips = true };
        private readonly Button OK_Button = new() { Text = "OK", Dock = DockStyle.Right, Enabled = false };
        private readonly Button Cancel_Button = new() { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };

        public BrowseClassifications_Form(ILogger logger, IRecordsManagementClient client)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _client = client ?? throw new ArgumentNullException(nameof(client));

            Text = "Browse for Classification";
            Width = 420;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(OK_Button);
            buttons.Controls.Add(Cancel_Button);
            // The tree is added before the bottom button panel, so the panel docks first and the
            // tree fills the space left above it.
            Controls.Add(Classification_TreeView);
            Controls.Add(buttons);
            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;

            Load += async (sender, e) => await LoadRootAsync();
            // OK is enabled only for a node whose Tag is a ClassificationInfo with Selectable
            // true; a null node or any other tag disables it.
            Classification_TreeView.AfterSelect += (sender, e) => OK_Button.Enabled = (e.Node?.Tag as ClassificationInfo)?.Selectable == true;
            Classification_TreeView.NodeMouseDoubleClick += async (sender, e) => await LoadChildrenAsync(e.Node);
            OK_Button.Click += (sender, e) =>
            {
                // The value is taken from the node selected at click time. Cancel closes the
                // dialog through its DialogResult without reaching this handler, so
                // SelectedClassification stays null.
                SelectedClassification = Classification_TreeView.SelectedNode?.Tag as ClassificationInfo;
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        /// <summary>The classification chosen when the dialog closed with OK.</summary>
        public ClassificationInfo SelectedClassification { get; private set; }

        private async Task LoadRootAsync()
        {
            Classification_TreeView.Nodes.Clear();
            var root = await _client.GetClassificationRootAsync();
            // On failure the tree stays empty, because it was cleared before the call.
            if (!root.Success)
            {
                ShowClientError(root.ErrorMessage);
                return;
            }
            Classification_TreeView.Nodes.Add(CreateTreeNode(root.Value));
        }

        private async Task LoadChildrenAsync(TreeNode selected_node)
        {
            if (selected_node?.Tag is not ClassificationInfo classification)
            {
                return;
            }
            _logger.LogDebug("Getting classification '" + classification.Name + "' child nodes");
            var children = await _client.GetClassificationChildrenAsync(classification.Id);
            if (!children.Success)
            {
                ShowClientError(children.ErrorMessage);
                return;
            }
            // Existing subnodes are cleared only after a successful call. Double-clicking again
            // therefore reloads the children instead of adding duplicates, and a failed reload
            // keeps the old ones.
            selected_node.Nodes.Clear();
            foreach (var child in children.Value)
            {
                selected_node.Nodes.Add(CreateTreeNode(child));
            }
            selected_node.Expand();
        }

        private static TreeNode CreateTreeNode(ClassificationInfo classification) => new(classification.Name)
        {
            Tag = classification,
            ToolTipText = $"NodeId:{classification.Id}  Selectable:{classification.Selectable}",
        };

        private void ShowClientError(string error_message)
        {
            MessageBox.Show(this, error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
