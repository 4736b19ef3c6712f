/*
 * A modal dialog lets the user browse a classification tree fetched through the content server
 * client and pick one classification. When the form is shown, it fetches the classification
 * volume, then that volume's node as the root, then the root's first level of children.
 * Double-click or space reloads or clears the selected node's children. Enter or OK accepts the
 * selection only when UpdateButtons finds that node selectable. Each tree node's Tag holds its
 * NodesV2Properties, which SelectedClassification returns after the dialog closes with OK.
 */
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    internal class BrowseClassifications_Form : Form
    {
        private readonly ILogger _logger;
        private readonly IContentServerClient _client;
        /// <summary>
        /// Set only once the root node has been added, so the Shown handler loads the tree at most
        /// once.
        /// </summary>
        private bool _initialised;

        private IContainer components;
        private TreeView Classification_TreeView;
        private Button OK_Button;
        private Button Cancel_Button;
        private ImageList Image_List;
        private Button Reset_Button;
        private GroupBox Main_Groupbox;
        private ToolTip Buttons_ToolTip;
        private TableLayoutPanel Buttons_TableLayoutPanel;

        public BrowseClassifications_Form(ILogger logger, IContentServerClient client)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The client is first used when the form is shown.
            _client = client;
            _initialised = false;

            InitializeComponent();
        }

        private void ShowClientError(string error_message)
        {
            MessageBox.Show(this, error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// OK and Reset stay disabled until the root has loaded, and the Shown handler's finally
        /// block then recomputes both.
        /// </summary>
        private void BrowseClassifications_Form_Load(object sender, EventArgs e)
        {
            Reset_Button.Enabled = false;
            OK_Button.Enabled = false;
            Cancel_Button.Enabled = true;
        }

        /// <summary>
        /// The node is selected first because ExpandSelectedNodeAsync works on SelectedNode. The
        /// tree is disabled during the fetch so that no second click or key starts an overlapping
        /// load, and the finally block restores the UI even if loading throws.
        /// </summary>
        private async void Classification_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Classification_TreeView.Enabled = false;

            try
            {
                Classification_TreeView.SelectedNode = e.Node;
                await ExpandSelectedNodeAsync();
            }
            finally
            {
                Classification_TreeView.Enabled = true;
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (Classification_TreeView.SelectedNode != null)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private async void Classification_TreeView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Buttons are recomputed before the key is handled, so Enter sees the current
            // selection.
            UpdateButtons();

            if (e.KeyChar == '\r')
            {
                if (OK_Button.Enabled)
                {
                    // This goes through the OK handler, which closes the dialog with OK only when
                    // a node is selected.
                    OK_Button_Click(this, new EventArgs());
                }
                return;
            }

            if (e.KeyChar == ' ')
            {
                UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                Classification_TreeView.Enabled = false;

                try
                {
                    await ExpandSelectedNodeAsync();
                }
                finally
                {
                    Classification_TreeView.Enabled = true;
                    UseWaitCursor = false;
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void Reset_Button_Click(object sender, EventArgs e)
        {
            // Only the root's children are removed and the root stays. They come back when the
            // root is expanded again by double-click or space, because it then has no children.
            if (Classification_TreeView.Nodes.Count > 0)
            {
                Classification_TreeView.Nodes[0].Nodes.Clear();
                UpdateButtons();
            }
        }

        private void Classification_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Classification_TreeView.SelectedNode = e.Node;
            UpdateButtons();
        }

        private void Classification_TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Collapse is always cancelled, so a node's children disappear only when
            // ExpandSelectedNodeAsync or Reset clears them.
            e.Cancel = true;
        }

        private async void BrowseClassifications_Form_Shown(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Classification_TreeView.Enabled = false;

            try
            {
                if (!_initialised)
                {
                    try
                    {
                        // There are two lookups: the volume response gives the id of the root
                        // node, and GetNode2Async on that id gives the root's properties.
                        var volume_response = await _client.GetClassificationVolume();
                        if (!volume_response.Success)
                        {
                            ShowClientError(volume_response.ErrorMessage);
                            // A return inside the try block still runs the outer finally, so the
                            // cursor, tree and buttons are restored.
                            return;
                        }

                        var classification_response = await _client.GetNode2Async(volume_response.Value.Results.Data.Properties.Id);
                        if (!classification_response.Success)
                        {
                            ShowClientError(classification_response.ErrorMessage);
                            return;
                        }

                        var properties = classification_response.Value.Results.Data.Properties;

                        var parent_node = CreateTreeNode(properties);
                        Classification_TreeView.Nodes.Add(parent_node);

                        Classification_TreeView.SelectedNode = Classification_TreeView.Nodes[0];
                        // Set as soon as the root exists, so a failure while fetching its children
                        // still leaves the form initialised. GetChildNodesAsync reports that
                        // failure itself.
                        _initialised = true;
                        await GetChildNodesAsync(parent_node);
                        parent_node.Expand();
                        return;
                    }
                    catch (Exception exception)
                    {
                        _logger.LogWarning(exception, exception.ToString());
                        ShowClientError(exception.Message);
                    }
                }
            }
            finally
            {
                UpdateButtons();
                Classification_TreeView.Enabled = true;
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        private async Task ExpandSelectedNodeAsync()
        {
            var selected_node = Classification_TreeView.SelectedNode;

            if (selected_node is not null)
            {
                // This acts as a toggle. A node with no children, or one that is collapsed, gets a
                // fresh child list and is expanded. An expanded node with children has them
                // cleared, which stands in for the collapse that BeforeCollapse blocks. A first
                // space press on a node loads its children, and a second press removes them.
                if ((selected_node.Nodes.Count == 0) || !selected_node.IsExpanded)
                {
                    selected_node.Nodes.Clear();
                    await GetChildNodesAsync(selected_node);
                    selected_node.Expand();
                }
                else
                {
                    selected_node.Nodes.Clear();
                }
            }

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // With no node selected the cast gives null, which NodeIsSelectable treats as not
            // selectable, so OK is disabled.
            var classification = (NodesV2Properties)Classification_TreeView.SelectedNode?.Tag;

            OK_Button.Enabled = NodeIsSelectable(classification);
            // Reset is enabled whenever a root exists, even if it currently has no children.
            Reset_Button.Enabled = Classification_TreeView.Nodes.Count > 0;
        }

        private async Task GetChildNodesAsync(TreeNode selected_node)
        {
            try
            {
                var selected_classification = (NodesV2Properties)selected_node.Tag;

                _logger.LogDebug("Getting classification '" + selected_classification.Name + "' child nodes");

                selected_node.Nodes.Clear();

                // Subnodes arrive in pages of 50, and each page is a separate response with its
                // own Success flag.
                var enumerator = _client.GetSubnodes2PaginatedAsync(selected_classification.Id, 50).GetAsyncEnumerator();
                try
                {
                    while (await enumerator.MoveNextAsync())
                    {
                        var response = enumerator.Current;

                        if (!response.Success)
                        {
                            ShowClientError(response.ErrorMessage);
                            // A failed page stops the load. Children added from earlier pages
                            // stay, and the finally block still disposes the enumerator.
                            return;
                        }

                        foreach (var result in response.Value.Results)
                        {
                            var child_classification = result.Data.Properties;
                            // This skips entries with no properties or no name, and entries whose
                            // name already appears among the siblings, compared case-insensitively
                            // in the current culture. If "Finance" and "FINANCE" both arrive, only
                            // the first becomes a node. Each check scans the siblings added so
                            // far.
                            if (child_classification is null
                                || string.IsNullOrEmpty(child_classification.Name)
                                || selected_node.Nodes.Cast<TreeNode>().Any(x => string.Equals(x.Text, child_classification.Name, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                continue;
                            }

                            var child_node = CreateTreeNode(child_classification);
                            selected_node.Nodes.Add(child_node);
                        }
                    }
                }
                finally
                {
                    if (enumerator is not null) await enumerator.DisposeAsync();
                }
            }
            catch (Exception exception)
            {
                _logger.LogWarning(exception, exception.ToString());
                // The exception is not rethrown, so callers such as the Shown handler go on to
                // expand the node with whatever children were added.
                MessageBox.Show(exception.Message, "Unable to retrieve classification children", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private TreeNode CreateTreeNode(NodesV2Properties classification)
        {
            var node = new TreeNode();

            try
            {
                // Selectability is computed here only for the tooltip; OK is enabled separately in
                // UpdateButtons.
                var is_selectable = NodeIsSelectable(classification);

                node.Text = classification.Name;
                node.Tag = classification;

                node.ToolTipText = $"NodeId:{classification.Id}  Selectable:{is_selectable}";

                node.ImageKey = "classification.ico";
                node.SelectedImageKey = "classification.ico";
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                ShowClientError(ex.Message);
            }

            return node;
        }

        private static bool NodeIsSelectable(NodesV2Properties classification)
        {
            var result = false;

            if (classification is not null)
            {
                // A node is selectable only when AdditionalProperties holds "class_selectable" as
                // a boxed bool true. A missing key, a null dictionary, or any other value, such as
                // the string "true", gives false.
                if (classification.AdditionalProperties?.TryGetValue("class_selectable", out var classification_selectable) == true)
                {
                    result = classification_selectable is bool selectable && selectable;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws if no node is selected, so read it only after the dialog returns OK, which
        /// OK_Button_Click sets only when a node is selected.
        /// </summary>
        public NodesV2Properties SelectedClassification
        {
            get => (NodesV2Properties)Classification_TreeView.SelectedNode.Tag;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base form is disposed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires every event handler used above. It loads the image list
        /// from resources under the "classification.ico" key that CreateTreeNode assigns to each
        /// node.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BrowseClassifications_Form));
            Classification_TreeView = new TreeView();
            Image_List = new ImageList();
            OK_Button = new Button();
            Cancel_Button = new Button();
            Reset_Button = new Button();
            Main_Groupbox = new GroupBox();
            Buttons_TableLayoutPanel = new TableLayoutPanel();
            Buttons_ToolTip = new ToolTip();
            Main_Groupbox.SuspendLayout();
            Buttons_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // Classification_TreeView
            //
            Classification_TreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Classification_TreeView.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Classification_TreeView.FullRowSelect = true;
            Classification_TreeView.HideSelection = false;
            Classification_TreeView.ImageKey = "file.ico";
            Classification_TreeView.ImageList = Image_List;
            Classification_TreeView.Indent = 24;
            Classification_TreeView.ItemHeight = 20;
            Classification_TreeView.LineColor = Color.LightSteelBlue;
            Classification_TreeView.Location = new Point(9, 25);
            Classification_TreeView.Name = "Classification_TreeView";
            Classification_TreeView.SelectedImageKey = "classification.ico";
            Classification_TreeView.ShowNodeToolTips = true;
            Classification_TreeView.Size = new Size(321, 291);
            Classification_TreeView.StateImageList = Image_List;
            Classification_TreeView.TabIndex = 0;
            Classification_TreeView.BeforeCollapse += Classification_TreeView_BeforeCollapse;
            Classification_TreeView.AfterSelect += Classification_TreeView_AfterSelect;
            Classification_TreeView.NodeMouseDoubleClick += Classification_TreeView_NodeMouseDoubleClick;
            Classification_TreeView.KeyPress += Classification_TreeView_KeyPress;
            //
            // Image_List
            //
            Image_List.ImageStream = (ImageListStreamer)resources.GetObject("Image_List.ImageStream");
            Image_List.TransparentColor = SystemColors.Window;
            Image_List.Images.SetKeyName(0, "classification.ico");
            //
            // OK_Button
            //
            OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OK_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            OK_Button.Location = new Point(3, 3);
            OK_Button.Margin = new Padding(3, 3, 3, 6);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(90, 30);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            Buttons_ToolTip.SetToolTip(OK_Button, "Returns the selected Classification");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            //
            // Cancel_Button
            //
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cancel_Button.Location = new Point(99, 3);
            Cancel_Button.Margin = new Padding(3, 3, 3, 6);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(90, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Buttons_ToolTip.SetToolTip(Cancel_Button, "Cancels this form");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            //
            // Reset_Button
            //
            Reset_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Reset_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Reset_Button.Location = new Point(9, 323);
            Reset_Button.Margin = new Padding(3, 3, 3, 6);
            Reset_Button.Name = "Reset_Button";
            Reset_Button.Size = new Size(90, 30);
            Reset_Button.TabIndex = 3;
            Reset_Button.Text = "&Reset";
            Buttons_ToolTip.SetToolTip(Reset_Button, "Resets the contents of the Tree View back to the Root Classification");
            Reset_Button.UseVisualStyleBackColor = true;
            Reset_Button.Click += Reset_Button_Click;
            //
            // Main_Groupbox
            //
            Main_Groupbox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Main_Groupbox.Controls.Add(Buttons_TableLayoutPanel);
            Main_Groupbox.Controls.Add(Classification_TreeView);
            Main_Groupbox.Controls.Add(Reset_Button);
            Main_Groupbox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Main_Groupbox.Location = new Point(9, 9);
            Main_Groupbox.Name = "Main_Groupbox";
            Main_Groupbox.Padding = new Padding(6);
            Main_Groupbox.Size = new Size(339, 369);
            Main_Groupbox.TabIndex = 4;
            Main_Groupbox.TabStop = false;
            Main_Groupbox.Text = "Content Server Classifications Browser";
            //
            // Buttons_TableLayoutPanel
            //
            Buttons_TableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 2;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Buttons_TableLayoutPanel.Location = new Point(138, 320);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Buttons_TableLayoutPanel.Size = new Size(192, 39);
            Buttons_TableLayoutPanel.TabIndex = 4;
            //
            // Buttons_ToolTip
            //
            Buttons_ToolTip.AutomaticDelay = 1000;
            //
            // BrowseClassifications_Form
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(357, 387);
            Controls.Add(Main_Groupbox);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(350, 350);
            Name = "BrowseClassifications_Form";
            Padding = new Padding(6);
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Content Server Classifications Browser";
            Load += BrowseClassifications_Form_Load;
            Shown += BrowseClassifications_Form_Shown;
            Main_Groupbox.ResumeLayout(false);
            Main_Groupbox.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
