/*
 * A modal WinForms dialog that lets the user pick taxonomy terms from a tree filled through a
 * TaxonomyClient and collects the picks in a list box. ShowDialog stores the context and client,
 * then passes the form and SetupForm to the IWindowManager service. SetupForm resets the controls
 * and, in multi-select mode, seeds the list from SelectedItems. When the form is shown, the tree
 * gets the root terms; pressing Enter in the search box swaps in search results or the root terms
 * again. Each node carries a placeholder child that BeforeExpand replaces with the real children
 * on first expansion, and callers read SelectedTerms afterwards.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint.Library.Taxonomy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.SharePoint2016.Forms
{
    internal class ChooseTerms_Form : Form
    {
        #region Private variables

        /// <summary>
        /// Set only by ShowDialog(IContext, ...), and the handlers that log dereference it, so the
        /// form expects to be shown through that overload.
        /// </summary>
        private IContext _context;
        /// <summary>
        /// Supplies the root terms, search results and child terms, and is also set only by
        /// ShowDialog.
        /// </summary>
        private TaxonomyClient _client;

        #endregion Private variables

        #region Designer variables

        private IContainer components;
        private Button OK_Button;
        private Button Cancel_Button;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private GroupBox TermSet_GroupBox;
        private GroupBox SelectedTerms_GroupBox;
        private TableLayoutPanel tableLayoutPanel3;
        private ListBox SelectedTerms_ListBox;
        private Label Information_Label;
        private TableLayoutPanel tableLayoutPanel4;
        private TreeView TermSet_TreeView;
        private TextBox SearchFor_TextBox;
        private Label SearchFor_Label;

        #endregion Designer variables

        #region Constructor, Load, and Closing Methods

        public ChooseTerms_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Context and client are stored before delegating because SetupForm and the event handlers
        /// read them. The return value is whatever the window manager reports.
        /// </summary>
        public DialogResult ShowDialog(IContext context, TaxonomyClient client, IntPtr owner_handle)
        {
            _context = context;

            _client = client;

            var window_manager = _context.GetService<IWindowManager>();

            return window_manager.ShowDialog(this, PositionSetting, owner_handle, WindowStartupLocation.CenterScreen, default(Rectangle), SetupForm, null);
        }

        /// <summary>
        /// When false, the list holds at most one term, which is replaced on each tree selection,
        /// and the selected-terms group is hidden.
        /// </summary>
        public bool AllowMultiSelect { get; set; }

        public ISetting PositionSetting { get; set; }

        /// <summary>
        /// Initial picks, loaded into the list only when AllowMultiSelect is true. A null value
        /// adds nothing.
        /// </summary>
        public IEnumerable<SPTerm> SelectedItems { get; set; }

        /// <summary>
        /// Filtered lazily over the list box items, so the result reflects the list as it stands
        /// when enumerated.
        /// </summary>
        public IEnumerable<SPTerm> SelectedTerms
        {
            get { return SelectedTerms_ListBox.Items.OfType<SPTerm>(); }
        }

        /// <summary>
        /// Clears both controls so a reused form starts empty. It returns true in every case.
        /// </summary>
        private bool SetupForm()
        {
            TermSet_TreeView.Nodes.Clear();

            SelectedTerms_ListBox.Items.Clear();
            SelectedTerms_ListBox.DisplayMember = "TermInfo.Name";

            if (this.AllowMultiSelect)
            {
                TermSet_GroupBox.Text = "Select one or more terms";
                SelectedTerms_GroupBox.Visible = true;

                // In single-select mode SelectedItems is ignored, so the list starts empty.
                AddTermsToListBox(this.SelectedItems);
            }
            else
            {
                TermSet_GroupBox.Text = "Select a term";
                SelectedTerms_GroupBox.Visible = false;
            }

            // With an empty list OK starts disabled, which always happens in single-select mode.
            UpdateOKButton();

            return true;
        }

        #endregion Constructor, Load, and Closing Methods

        #region Add/Remove Items to List of Selected Terms

        private void AddNodeToListBox(TreeNode node)
        {
            if (node != null)
            {
                // The Tag holds the SPTerm that AddTermChild attached to the node.
                var term_info = (SPTerm)node.Tag;

                AddTermToListBox(term_info);
            }
        }

        private void AddTermsToListBox(IEnumerable<SPTerm> terms)
        {
            if (terms != null)
            {
                foreach (var term in terms)
                {
                    AddTermToListBox(term);
                }
            }
        }

        private void AddTermToListBox(SPTerm term)
        {
            // In single-select mode the list is emptied first, so the newest term replaces the old
            // one.
            if ((SelectedTerms_ListBox.Items.Count > 0) && !this.AllowMultiSelect)
            {
                SelectedTerms_ListBox.Items.Clear();
            }

            // Linear duplicate check by TermId that stops at the first match. Adding the same term
            // twice leaves one entry.
            bool found = false;
            for (int i = 0; (i < SelectedTerms_ListBox.Items.Count) && !found; i++)
            {
                found = ((SPTerm)SelectedTerms_ListBox.Items[i]).TermId == term.TermId;
            }

            if (!found)
            {
                _context.Logger.LogDebug($"Adding term to SelectedTerms_ListBox. Name={term.Name}");

                SelectedTerms_ListBox.Items.Add(term);
            }

            UpdateOKButton();
        }

        #endregion Add/Remove Items to List of Selected Terms

        #region Add Terms to Tree View

        /// <summary>
        /// Each term becomes a root node. Path suffixes are requested only for search results,
        /// where the tree has no hierarchy to show the context.
        /// </summary>
        private void FillTreeViewWithTerms(IEnumerable<SPTerm> term_array, bool show_path_in_names)
        {
            foreach (var term in term_array)
            {
                AddTermChild(null, term, show_path_in_names);
            }
        }

        private void PopulateTreeViewWithTermSet()
        {
            // Client failures are logged as warnings rather than thrown. The tree is cleared
            // before the call, so it keeps only the nodes added before the failure.
            Cursor = Cursors.WaitCursor;
            try
            {
                TermSet_TreeView.Nodes.Clear();

                _context.Logger.LogInformation($"Getting top level terms");

                var term_array = _client.GetRootTerms();

                FillTreeViewWithTerms(term_array, false);
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, $"{ex.ToString()}");
            }

            Cursor = Cursors.Default;
        }

        private void PopulateTreeViewWithSearchResults()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                TermSet_TreeView.Nodes.Clear();

                _context.Logger.LogInformation($"Searching for terms with label that starts with: {this.SearchFor_TextBox.Text}");

                // The text is passed exactly as typed, including surrounding spaces.
                var term_array = _client.SearchForTermsByLabel(this.SearchFor_TextBox.Text);

                FillTreeViewWithTerms(term_array, true);
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, $"{ex.ToString()}");
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The tooltip lists the name, then the quoted description on a new line if there is one,
        /// then the labels joined by "; ".
        /// </summary>
        private void AddTermChild(TreeNode parent_node, SPTerm child_term_info, bool show_path_in_name)
        {
            var childnode = new TreeNode(child_term_info.Name);
            childnode.Tag = child_term_info;
            childnode.ToolTipText = child_term_info.Name;

            if (!string.IsNullOrEmpty(child_term_info.Description))
            {
                childnode.ToolTipText += string.Format("\n\"{0}\"", child_term_info.Description);
            }

            if (child_term_info.Labels?.Any() ?? false)
            {
                childnode.ToolTipText += string.Format("\nSynonyms: {0}", string.Join("; ", child_term_info.Labels));
            }

            if (show_path_in_name)
            {
                // Path segments are separated by ';'. The last segment is dropped and the rest are
                // joined with ':'. For example, Path "Geo;Europe;France" turns "France" into
                // "France [Geo:Europe]".
                if (child_term_info.Path?.Contains(";") ?? false)
                {
                    var term_path = child_term_info.Path.Substring(0, child_term_info.Path.LastIndexOf(';'));

                    childnode.Text += string.Format(" [{0}]", term_path.Replace(';', ':'));
                }
            }

            // add a dummy node to child_term_info node
            childnode.Nodes.Add(new TreeNode(" "));
            // BeforeExpand treats the null-Tag placeholder as the marker for children not yet
            // loaded. Every node gets one, so every node shows an expand glyph even if
            // GetChildTerms later returns nothing.
            if (parent_node != null)
            {
                parent_node.Nodes.Add(childnode);
            }
            else
            {
                TermSet_TreeView.Nodes.Add(childnode);
            }
        }

        #endregion Add Terms to Tree View

        #region Button Methods

        /// <summary>
        /// OK is enabled only while at least one term is in the list.
        /// </summary>
        private void UpdateOKButton()
        {
            OK_Button.Enabled = SelectedTerms_ListBox.Items.Count > 0;
        }

        /// <summary>
        /// Nothing happens if no list item is highlighted.
        /// </summary>
        private void RemoveSelectedTermFromListBox()
        {
            if (SelectedTerms_ListBox.SelectedItem != null)
            {
                _context.Logger.LogInformation("User pressed Delete. Removing the selected item");

                SelectedTerms_ListBox.Items.Remove(SelectedTerms_ListBox.SelectedItem);

                UpdateOKButton();
            }
        }

        #endregion Button Methods

        #region TreeView, ListBox and ComboBox Events

        private void TermSet_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // In single-select mode, selecting a node immediately makes it the chosen term.
            // Multi-select needs a double-click, Space or Enter instead.
            if (!this.AllowMultiSelect)
            {
                AddNodeToListBox(TermSet_TreeView.SelectedNode);
            }

            UpdateOKButton();
        }

        private void TermSet_TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click adds the node in both modes. In single-select mode it replaces the
            // current pick.
            AddNodeToListBox(e.Node);

            UpdateOKButton();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void SelectedTerms_ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // allow the user to remove an item from SelectedTerms_ListBox when they press the Delete key
            if (e.KeyCode == Keys.Delete)
            {
                RemoveSelectedTermFromListBox();
            }
        }

        private void SelectedTerms_ListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // allow the user to remove an item from SelectedTerms_ListBox by double-clicking it
            RemoveSelectedTermFromListBox();
        }

        private void TermSet_TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // A lone child with a null Tag means the children were never loaded. Later
                // expansions skip the client call, and a term with no children is left with no
                // child nodes. Exceptions are not caught here; the finally block only restores the
                // cursor.
                if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
                {
                    e.Node.Nodes.Clear();

                    var node_info = (SPTerm)e.Node.Tag;

                    _context.Logger.LogInformation($"Getting Term {node_info.TermId} children");

                    var terms = _client.GetChildTerms(node_info.TermId);

                    if(terms != null)
                    {
                        foreach (var term_info in terms)
                        {
                            AddTermChild(e.Node, term_info, false);
                        }
                    }
                }
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Wired to the search text box's KeyPress. The '\r' character is the Enter key.
        /// </summary>
        private void SearchFor_ComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Press the Enter key
            if (e.KeyChar == '\r')
            {
                // Blank or whitespace-only text restores the root terms instead of searching.
                if (string.IsNullOrWhiteSpace(SearchFor_TextBox.Text))
                {
                    PopulateTreeViewWithTermSet();
                }
                else
                {
                    PopulateTreeViewWithSearchResults();
                }

                // Focus moves to the tree only when something was loaded, so the user can keep
                // typing after an empty result.
                if (TermSet_TreeView.Nodes.Count > 0)
                {
                    TermSet_TreeView.Focus();
                }
            }
        }

        private void TermSet_TreeView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // In multi-select mode, Space adds the selected node and Enter adds it and closes with
            // OK.
            if (this.AllowMultiSelect)
            {
                if ((e.KeyChar == ' ') && (TermSet_TreeView.SelectedNode != null))
                {
                    AddNodeToListBox(TermSet_TreeView.SelectedNode);

                    UpdateOKButton();
                }

                if ((e.KeyChar == '\r') && (TermSet_TreeView.SelectedNode != null))
                {
                    AddNodeToListBox(TermSet_TreeView.SelectedNode);

                    UpdateOKButton();

                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                // The node was already added by AfterSelect, so Enter only has to close the
                // dialog.
                if ((e.KeyChar == '\r') && (TermSet_TreeView.SelectedNode != null))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        #endregion TreeView, ListBox and ComboBox Events

        /// <summary>
        /// Refresh paints the form before the root terms load synchronously on the UI thread. Focus
        /// then goes to the search box.
        /// </summary>
        private void ChooseTerms_Form_Shown(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Refresh();

                PopulateTreeViewWithTermSet();

                SearchFor_TextBox.Focus();
            }
            finally
            {
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        #region Designer Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers: BeforeExpand, AfterSelect, KeyPress and
        /// NodeMouseDoubleClick on the tree, KeyPress on the search box, KeyDown and
        /// MouseDoubleClick on the list, and Shown on the form.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ChooseTerms_Form));
            this.OK_Button = new Button();
            this.Cancel_Button = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.TermSet_GroupBox = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.TermSet_TreeView = new TreeView();
            this.SearchFor_TextBox = new TextBox();
            this.SearchFor_Label = new Label();
            this.SelectedTerms_GroupBox = new GroupBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.SelectedTerms_ListBox = new ListBox();
            this.Information_Label = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.TermSet_GroupBox.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SelectedTerms_GroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            //
            // OK_Button
            //
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OK_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OK_Button.Location = new Point(3, 3);
            this.OK_Button.MinimumSize = new Size(90, 35);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(90, 35);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            //
            // Cancel_Button
            //
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Cancel_Button.Location = new Point(99, 3);
            this.Cancel_Button.MinimumSize = new Size(90, 35);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(90, 35);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.OK_Button, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Cancel_Button, 1, 0);
            this.tableLayoutPanel1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel1.Location = new Point(257, 392);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new Size(192, 41);
            this.tableLayoutPanel1.TabIndex = 2;
            //
            // tableLayoutPanel2
            //
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.TermSet_GroupBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.SelectedTerms_GroupBox, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new Size(452, 436);
            this.tableLayoutPanel2.TabIndex = 0;
            //
            // TermSet_GroupBox
            //
            this.TermSet_GroupBox.Controls.Add(this.tableLayoutPanel4);
            this.TermSet_GroupBox.Dock = DockStyle.Fill;
            this.TermSet_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TermSet_GroupBox.Location = new Point(6, 6);
            this.TermSet_GroupBox.Margin = new Padding(6);
            this.TermSet_GroupBox.Name = "TermSet_GroupBox";
            this.TermSet_GroupBox.Padding = new Padding(6);
            this.TermSet_GroupBox.Size = new Size(440, 245);
            this.TermSet_GroupBox.TabIndex = 0;
            this.TermSet_GroupBox.TabStop = false;
            this.TermSet_GroupBox.Text = "Choose an item";
            //
            // tableLayoutPanel4
            //
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.TermSet_TreeView, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.SearchFor_TextBox, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.SearchFor_Label, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(6, 22);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new Size(428, 217);
            this.tableLayoutPanel4.TabIndex = 0;
            //
            // TermSet_TreeView
            //
            this.tableLayoutPanel4.SetColumnSpan(this.TermSet_TreeView, 2);
            this.TermSet_TreeView.Dock = DockStyle.Fill;
            this.TermSet_TreeView.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.TermSet_TreeView.Location = new Point(3, 32);
            this.TermSet_TreeView.Name = "TermSet_TreeView";
            this.TermSet_TreeView.ShowNodeToolTips = true;
            this.TermSet_TreeView.Size = new Size(422, 182);
            this.TermSet_TreeView.TabIndex = 2;
            this.TermSet_TreeView.BeforeExpand += new TreeViewCancelEventHandler(this.TermSet_TreeView_BeforeExpand);
            this.TermSet_TreeView.AfterSelect += new TreeViewEventHandler(this.TermSet_TreeView_AfterSelect);
            this.TermSet_TreeView.KeyPress += new KeyPressEventHandler(this.TermSet_TreeView_KeyPress);
            this.TermSet_TreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.TermSet_TreeView_NodeMouseDoubleClick);
            //
            // SearchFor_TextBox
            //
            this.SearchFor_TextBox.Dock = DockStyle.Fill;
            this.SearchFor_TextBox.Location = new Point(74, 3);
            this.SearchFor_TextBox.Name = "SearchFor_TextBox";
            this.SearchFor_TextBox.Size = new Size(351, 23);
            this.SearchFor_TextBox.TabIndex = 1;
            this.SearchFor_TextBox.KeyPress += new KeyPressEventHandler(this.SearchFor_ComboBox_KeyPress);
            //
            // SearchFor_Label
            //
            this.SearchFor_Label.Anchor = AnchorStyles.Left;
            this.SearchFor_Label.AutoSize = true;
            this.SearchFor_Label.Location = new Point(3, 7);
            this.SearchFor_Label.Name = "SearchFor_Label";
            this.SearchFor_Label.Size = new Size(65, 15);
            this.SearchFor_Label.TabIndex = 0;
            this.SearchFor_Label.Text = "Search For:";
            //
            // SelectedTerms_GroupBox
            //
            this.SelectedTerms_GroupBox.AutoSize = true;
            this.SelectedTerms_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.SelectedTerms_GroupBox.Controls.Add(this.tableLayoutPanel3);
            this.SelectedTerms_GroupBox.Dock = DockStyle.Top;
            this.SelectedTerms_GroupBox.Location = new Point(6, 263);
            this.SelectedTerms_GroupBox.Margin = new Padding(6);
            this.SelectedTerms_GroupBox.MinimumSize = new Size(0, 120);
            this.SelectedTerms_GroupBox.Name = "SelectedTerms_GroupBox";
            this.SelectedTerms_GroupBox.Padding = new Padding(6);
            this.SelectedTerms_GroupBox.Size = new Size(440, 120);
            this.SelectedTerms_GroupBox.TabIndex = 1;
            this.SelectedTerms_GroupBox.TabStop = false;
            this.SelectedTerms_GroupBox.Text = "Selected Terms";
            //
            // tableLayoutPanel3
            //
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.SelectedTerms_ListBox, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.Information_Label, 0, 1);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(6, 22);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel3.Size = new Size(428, 92);
            this.tableLayoutPanel3.TabIndex = 0;
            //
            // SelectedTerms_ListBox
            //
            this.SelectedTerms_ListBox.Dock = DockStyle.Fill;
            this.SelectedTerms_ListBox.FormattingEnabled = true;
            this.SelectedTerms_ListBox.ItemHeight = 15;
            this.SelectedTerms_ListBox.Location = new Point(3, 3);
            this.SelectedTerms_ListBox.Name = "SelectedTerms_ListBox";
            this.SelectedTerms_ListBox.Size = new Size(422, 71);
            this.SelectedTerms_ListBox.TabIndex = 0;
            this.SelectedTerms_ListBox.KeyDown += new KeyEventHandler(this.SelectedTerms_ListBox_KeyDown);
            this.SelectedTerms_ListBox.MouseDoubleClick += new MouseEventHandler(this.SelectedTerms_ListBox_MouseDoubleClick);
            //
            // Information_Label
            //
            this.Information_Label.AutoSize = true;
            this.Information_Label.ForeColor = Color.SteelBlue;
            this.Information_Label.Location = new Point(3, 77);
            this.Information_Label.Name = "Information_Label";
            this.Information_Label.Size = new Size(283, 15);
            this.Information_Label.TabIndex = 1;
            this.Information_Label.Text = "Press the Delete key to remove an item from this list.";
            //
            // ChooseTerms_Form
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(452, 436);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseTerms_Form";
            this.Text = "PriraTor - Choose Terms Form";
            this.Shown += new EventHandler(this.ChooseTerms_Form_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.TermSet_GroupBox.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.SelectedTerms_GroupBox.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Designer Methods
    }
}
