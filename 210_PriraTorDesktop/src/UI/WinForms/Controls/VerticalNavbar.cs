/*
 * A user control that pairs an owner-drawn TreeView with add, remove, move-up and move-down
 * buttons. A hidden root NavbarItem holds the item collection, and each tree node's Tag holds its
 * NavbarItem, which SelectedItem uses to translate between the two. Button clicks change the
 * selected item's parent collection and raise ItemAdded, ItemRemoved or ItemInserted. Tree events
 * are passed on as BeforeSelect, AfterSelect and ItemCheckChanged, while _movingItem mutes the
 * selection events during a move. UpdateButtons sets which buttons are enabled from the selected
 * item and its parent, and DrawNode paints every node by hand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// ReSharper disable CheckNamespace
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// Implements a hierarchical list control with an array of buttons below it.
    /// </summary>
    /// <remarks>
    /// This control implements an alternative to a treeview control for
    /// applications that need a multi-level navigation panel.
    /// </remarks>
    internal class VerticalNavbar : UserControl
    {
        // ReSharper disable once InconsistentNaming
        public static Color BORDER_COLOR = Color.FromArgb(241, 239, 226);

        /// <summary>
        /// Hidden root whose children are the top-level items; Items and Clear both go through it.
        /// </summary>
        readonly NavbarItem _rootItem;
        /// <summary>
        /// True only inside MoveSelectedItem, so the selection changes caused by the remove and
        /// insert there do not raise BeforeSelect or AfterSelect.
        /// </summary>
        bool _movingItem;
        readonly Microsoft.Extensions.Logging.ILogger _logger;

        #region events and delegates
        /// <summary>
        /// These delegates take only the argument object, with no sender.
        /// </summary>
        internal delegate void CancelDelegate(CancelEventArgs e);
        internal delegate void ItemDelegate(ItemEventArgs e);
        internal delegate void InsertDelegate(InsertEventsArgs e);

        /// <summary>
        /// Handlers can set Cancel to veto a selection change in the tree.
        /// </summary>
        public event CancelDelegate BeforeSelect;
        public event ItemDelegate AfterSelect;
        public event ItemDelegate Renamed;
        public event ItemDelegate ItemAdded;
        /// <summary>
        /// Raised with the item's new index after a move.
        /// </summary>
        public event InsertDelegate ItemInserted;
        public event ItemDelegate ItemRemoved;
        public event ItemDelegate ItemCheckChanged;

        internal class ItemEventArgs
        {
            public ItemEventArgs(NavbarItem item)
            {
                Item = item;
            }

            public NavbarItem Item { get; set; }
        }

        internal class InsertEventsArgs : ItemEventArgs
        {
            public InsertEventsArgs(NavbarItem item, int index)
                : base(item)
            {
                Index = index;
            }

            public int Index { get; }
        }

        /// <summary>
        /// Inside this class the name CancelEventArgs refers to this nested type and not to the
        /// System.ComponentModel type, because nested types are found before using directives.
        /// </summary>
        internal class CancelEventArgs : ItemEventArgs
        {
            public CancelEventArgs(NavbarItem item, bool cancel)
                : base(item)
            {
                Cancel = cancel;
            }

            public bool Cancel { get; set; }
        }
        #endregion

        public VerticalNavbar() { 
            // A null factory or a thrown exception both fall back to NullLogger, so logging cannot
            // stop the control from being built.
            try
            {
                _logger = Core.Logging.LoggerFactory.Instance?.CreateLogger(nameof(VerticalNavbar))
                    ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
            } catch
            {
                _logger = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
            }

            InitializeComponent();

            // Rows are 1.5 times the font height; a font height of 17 gives rows of 25 pixels.
            Navbar_TreeView.ItemHeight = (int)(Font.Height * 1.5);
            // The tree height is divided by the same factor and truncated: 467 / 1.5 = 311.33,
            // which becomes 311.
            Navbar_TreeView.Height = (int)Math.Truncate(Navbar_TreeView.Height / 1.5);

            // The root is created after InitializeComponent because it needs the tree made there.
            _rootItem = new NavbarItem("Root", this, Navbar_TreeView, _logger);
        }

        public NavbarItemCollection Items => _rootItem.Items;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NavbarItem? SelectedItem
        {
            // Returns null when no node is selected or when the node's Tag is not a NavbarItem.
            get => Navbar_TreeView.SelectedNode?.Tag as NavbarItem;
            // Setting null clears the tree selection; any assignment goes through the tree's
            // select handlers below.
            set => Navbar_TreeView.SelectedNode = value?.TreeNodeInternal;
        }

        public void Clear()
        {
            _rootItem.Items.Clear();
            Navbar_TreeView.Nodes.Clear();
        }

        private void Add_Button_Click(object sender, EventArgs e) {
            var item = SelectedItem;

            if (item == null || item.CanAddItems == false)
                return;

            var addedItem = item.Items.Add(string.Empty, "new item", null, -1);
            // ItemAdded is raised before the parent expands and before the new item is selected.
            OnItemAdded(addedItem);

            item.Expand();

            // Selecting the new item runs BeforeSelect, AfterSelect and UpdateButtons for it.
            SelectedItem = addedItem;
        }

        private void Remove_Button_Click(object sender, EventArgs e) {
            var item = SelectedItem;

            // Only the parent's CanRemoveItems is checked here; the item is removed first and the
            // event raised after.
            if (item != null && (item.Parent?.CanRemoveItems ?? false))
            {
                item.Remove();
                OnItemRemoved(item);
            }
        }

        private void MoveUp_Button_Click(object sender, EventArgs e) {
            MoveSelectedItem(-1);
        }

        private void MoveDown_Button_Click(object sender, EventArgs e) {
            MoveSelectedItem(+1);
        }

        private void MoveSelectedItem(int step) {
            var item = SelectedItem;

            if (item != null)
            {
                var parent = item.Parent;
                if (parent != null && parent.CanReorderItems)
                {
                    // For example, an item at index 2 moving up targets 1; an item at 0 moving up
                    // targets -1, which is rejected below.
                    var index = item.Index + step;

                    if (index >= 0 && index < parent.Items.Count)
                    {
                        // The flag is set before the removal, so the selection change the removal
                        // causes is not passed on.
                        _movingItem = true;
                        try
                        {
                            parent.Items.Remove(item);
                            OnItemRemoved(item);

                            // The target index is computed before the removal. For example, moving
                            // down from index 1 among 4 items: the removal leaves 3 items, and
                            // inserting at 2 places the item after its old neighbour.
                            parent.Items.Insert(index, item);
                            OnItemInserted(item, index);

                            // The selection is restored while the flag is still set, so
                            // AfterSelect is not raised; UpdateButtons is therefore called
                            // directly.
                            Navbar_TreeView.SelectedNode = item.TreeNodeInternal;

                            UpdateButtons();
                        }
                        finally
                        {
                            // Runs even when an event handler throws, so later selections are
                            // passed on again.
                            _movingItem = false;
                        }
                    }
                }
            }
        }

        private void Navbar_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!_movingItem)
            {
                var item = e.Node?.Tag as NavbarItem;
                if (item != null)
                {
                    UpdateButtons();
                    OnAfterSelect(item);
                }
            }
        }

        private void Navbar_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
            // not called while moving item
            if (!_movingItem)
            {
                // may be null when selection changes because item is removed
                var item = SelectedItem;
                if (item != null)
                {
                    // The tree's cancel flag goes through the ref, so a handler's decision reaches
                    // the tree. Handlers receive the item being left, not e.Node.
                    bool cancel = e.Cancel;
                    OnBeforeSelect(item, ref cancel);
                    e.Cancel = cancel;
                }
            }
        }

        private void Navbar_TreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // An Unknown action means the check was set from code, so only user toggles raise
            // ItemCheckChanged.
            if (e.Action != TreeViewAction.Unknown)
            {
                var item = e.Node?.Tag as NavbarItem;
                if (item != null)
                {
                    // Repaints all nodes so the hand-drawn checkbox shows the new state.
                    Navbar_TreeView.Refresh();
                    OnItemCheckChanged(item);
                }
            }
        }

        /// <summary>
        /// This is rather complex because we are drawing the full-width
        /// tree view (using full-row-select), but we use indentation per
        /// level and not per node. So if we want to have full-width highlighting
        /// for the current selection, and still have borders, we need to take
        /// care of painting everything ourselves.
        /// </summary>
        private void Navbar_TreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // bug in TreeView sends bad sizes sometimes
            if (e.Bounds.Width < 1 || e.Bounds.Height < 1)
            {
                // Nodes with empty bounds are skipped and nothing is drawn for them.
                return;
            }

            // get node
            var item = e.Node?.Tag as NavbarItem;

            // pick colors: use back/fore colors and highlight colors
            var backColor = Navbar_TreeView.BackColor;
            var foreColor = Navbar_TreeView.ForeColor;
            // The selected state takes priority over the hot-tracked state.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                backColor = SystemColors.Highlight;
                foreColor = SystemColors.HighlightText;
            }
            else if ((e.State & TreeNodeStates.Hot) != 0)
            {
                backColor = SystemColors.HotTrack;
                foreColor = SystemColors.HighlightText;
            }

            // fill background
            DrawNodeBackground(e, backColor);

            // draw borders
            DrawNodeBorder(e, BORDER_COLOR);

            // draw plus/minus nodes
            if (e.Node?.Nodes.Count > 0)
            {
                // The expand chevron is drawn only for nodes that have children.
                DrawNodePlusMinus(e);
            }

            // draw checkboxes
            if (item != null && item.ShowCheckBox)
            {
                DrawNodeCheckBox(e, item);
            }

            // draw node text
            var tr = e.Node.Bounds;
            // The text area reaches from the node's left edge to the right edge of the tree's
            // display area.
            tr.Width = Navbar_TreeView.DisplayRectangle.Width - e.Node.Bounds.Left;
            TextRenderer.DrawText(e.Graphics,
                e.Node.Text,
                e.Node.TreeView.Font,
                tr,
                foreColor,
                backColor,
                TextFormatFlags.VerticalCenter);

            // we already drew it
            e.DrawDefault = false;
        }

        private void DrawNodeBackground(DrawTreeNodeEventArgs e, Color back_colour)
        {
            var rc = e.Node.Bounds;
            // The background is stretched to the right edge so the highlight covers the full row.
            rc.Width = Navbar_TreeView.DisplayRectangle.Width - rc.X;

            using (var brush = new SolidBrush(back_colour))
            {
                e.Graphics?.FillRectangle(brush, rc);
            }
        }

        private void DrawNodeBorder(DrawTreeNodeEventArgs e, Color border_colour)
        {
            // The indent strip is drawn only for nested nodes; it is Level × Indent wide. For
            // example, level 2 with an indent of 19 fills 38 pixels with the border colour.
            if (e.Node?.Level > 0)
            {
                var rc = new Rectangle
                {
                    X = e.Bounds.X,
                    Y = e.Node.Bounds.Y,
                    Width = e.Node.Level * Navbar_TreeView.Indent,
                    Height = e.Node.Bounds.Height
                };

                using (var brush = new SolidBrush(border_colour))
                {
                    e.Graphics.FillRectangle(brush, rc);
                }
            }

            // draw an outer rectange to make all adjacent borders 150% thick
            var border = e.Node.Bounds;
            
            // The outline starts after the indent strip. Width and height are each reduced by 1 so
            // DrawRectangle's right and bottom lines stay inside the row, and neighbouring rows'
            // outlines overlap at shared edges.
            border.X = (e.Bounds.X + (e.Node.Level * Navbar_TreeView.Indent));
            border.Width = Navbar_TreeView.DisplayRectangle.Width - border.X - 1;
            border.Height -= 1;

            using (var pen = new Pen(border_colour, 1))
            {
                e.Graphics?.DrawRectangle(pen, border);
            }
        }

        private void DrawNodePlusMinus(DrawTreeNodeEventArgs e)
        {
            // The chevron cell is one indent wide, placed at the node's level offset and as tall
            // as a row.
            var plusMinusBounds = new Rectangle
            {
                X = (e.Bounds.X + (e.Node.Level * Navbar_TreeView.Indent)),
                Y = e.Node.Bounds.Top,
                Width = Navbar_TreeView.Indent,
                Height = Navbar_TreeView.ItemHeight
            };

            var points = new Point[3];
            // An expanded node gets a downward 10×6 chevron, and a collapsed node a rightward 6×10
            // one. For example, with an indent of 19, a row height of 25 and the cell at (0,0),
            // the expanded points are (4,9), (9,15) and (15,9).
            if (e.Node.IsExpanded)
            {
                var size = new Size(10, 6);
                points[0] = new Point(plusMinusBounds.Left + (plusMinusBounds.Width - size.Width) / 2,
                    plusMinusBounds.Top + (plusMinusBounds.Height - size.Height) / 2);
                points[1] = new Point(
                    plusMinusBounds.Left + plusMinusBounds.Width / 2,
                    points[0].Y + size.Height);
                points[2] = new Point(
                    plusMinusBounds.Right - (plusMinusBounds.Width - size.Width) / 2,
                    points[0].Y);
            }
            else
            {
                var size = new Size(6, 10);
                points[0] = new Point(plusMinusBounds.Left + (plusMinusBounds.Width - size.Width) / 2,
                    plusMinusBounds.Top + (plusMinusBounds.Height - size.Height) / 2);
                points[1] = new Point(
                    plusMinusBounds.Right - (plusMinusBounds.Width - size.Width) / 2,
                    points[0].Y + size.Height / 2);
                points[2] = new Point(
                    points[0].X,
                    points[0].Y + size.Height);
            }

            using (var pen = new Pen(Navbar_TreeView.ForeColor, 2))
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.DrawLines(pen, points);
            }
        }

        private void DrawNodeCheckBox(DrawTreeNodeEventArgs e, NavbarItem item)
        {
            // get checkbox size and location
            var x = e.Bounds.X + ((e.Node.Level + 1) * Navbar_TreeView.Indent);
            var state = item.Checked
                ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal
                : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
            var size = CheckBoxRenderer.GetGlyphSize(e.Graphics, state);
            // Centres the glyph vertically within the row.
            var pt = new Point(x, e.Node.Bounds.Top + ((e.Node.Bounds.Height - size.Height) / 2));

            // draw the checkbox
            CheckBoxRenderer.DrawCheckBox(e.Graphics, pt, state);
        }

        private void UpdateButtons()
        {
            var item = SelectedItem;
            var parent = item?.Parent;

            // With nothing selected, Add is disabled.
            Add_Button.Enabled = item?.CanAddItems ?? false;

            if (parent != null)
            {
                // find index
                int index = parent.FindChildInternal(item);

                // enable remove button only when item can be removed
                Remove_Button.Enabled = parent.CanRemoveItems && (item?.CanRemove ?? false);

                // up/down buttons update
                if (parent.CanReorderItems && (item?.CanMove ?? false))
                {
                    // up button
                    if (index > 0)
                    {
                        // Moving also shifts the neighbour by one place, so the neighbour's
                        // CanRemove gates the button too.
                        var prevItem = parent.Items[index - 1];
                        MoveUp_Button.Enabled = prevItem.CanRemove;
                    }
                    else
                    {
                        MoveUp_Button.Enabled = false;
                    }

                    // down button
                    if (index < (parent.ChildCountInternal - 1))
                    {
                        var nextItem = parent.Items[index + 1];
                        MoveDown_Button.Enabled = nextItem.CanRemove;
                    }
                    else
                    {
                        MoveDown_Button.Enabled = false;
                    }
                }
                else
                {
                    MoveUp_Button.Enabled = false;
                    MoveDown_Button.Enabled = false;
                }
            }
            else
            {
                // With no parent, which includes when nothing is selected, only Add can remain
                // enabled.
                Remove_Button.Enabled = false;
                MoveUp_Button.Enabled = false;
                MoveDown_Button.Enabled = false;
            }
        }

        public void OnBeforeSelect(NavbarItem item, ref bool cancel)
        {
            var e = new CancelEventArgs(item, cancel);
            BeforeSelect?.Invoke(e);
            // With no handlers attached, cancel keeps the value passed in.
            cancel = e.Cancel;
        }

        public void OnAfterSelect(NavbarItem item)
        {
            var e = new ItemEventArgs(item);
            AfterSelect?.Invoke(e);
        }

        protected void OnItemRenamed(NavbarItem item)
        {
            var e = new ItemEventArgs(item);
            Renamed?.Invoke(e);
        }

        protected void OnItemAdded(NavbarItem item)
        {
            var e = new ItemEventArgs(item);
            ItemAdded?.Invoke(e);
        }

        protected void OnItemRemoved(NavbarItem item)
        {
            var e = new ItemEventArgs(item);
            ItemRemoved?.Invoke(e);
        }

        protected void OnItemInserted(NavbarItem item, int index)
        {
            var e = new InsertEventsArgs(item, index);
            ItemInserted?.Invoke(e);
        }

        protected void OnItemCheckChanged(NavbarItem item)
        {
            var e = new ItemEventArgs(item);
            ItemCheckChanged?.Invoke(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView Navbar_TreeView;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Button Add_Button;
        private System.Windows.Forms.Button MoveDown_Button;
        private System.Windows.Forms.Button Remove_Button;
        private System.Windows.Forms.Button MoveUp_Button;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Navbar_TreeView = new TreeView();
            Main_TableLayoutPanel = new TableLayoutPanel();
            Add_Button = new Button();
            Remove_Button = new Button();
            MoveDown_Button = new Button();
            MoveUp_Button = new Button();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Navbar_TreeView
            // 
            Navbar_TreeView.CheckBoxes = true;
            Navbar_TreeView.Dock = DockStyle.Fill;
            Navbar_TreeView.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            Navbar_TreeView.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Navbar_TreeView.FullRowSelect = true;
            Navbar_TreeView.HideSelection = false;
            Navbar_TreeView.Location = new Point(0, 0);
            Navbar_TreeView.Margin = new Padding(0);
            Navbar_TreeView.Name = "Navbar_TreeView";
            Main_TableLayoutPanel.SetRowSpan(Navbar_TreeView, 5);
            Navbar_TreeView.ShowLines = false;
            Navbar_TreeView.Size = new Size(348, 467);
            Navbar_TreeView.TabIndex = 0;
            Navbar_TreeView.AfterCheck += Navbar_TreeView_AfterCheck;
            Navbar_TreeView.DrawNode += Navbar_TreeView_DrawNode;
            Navbar_TreeView.BeforeSelect += Navbar_TreeView_BeforeSelect;
            Navbar_TreeView.AfterSelect += Navbar_TreeView_AfterSelect;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 2;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(Add_Button, 1, 0);
            Main_TableLayoutPanel.Controls.Add(Navbar_TreeView, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Remove_Button, 1, 1);
            Main_TableLayoutPanel.Controls.Add(MoveDown_Button, 1, 4);
            Main_TableLayoutPanel.Controls.Add(MoveUp_Button, 1, 3);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(0, 0);
            Main_TableLayoutPanel.Margin = new Padding(0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 5;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(374, 467);
            Main_TableLayoutPanel.TabIndex = 10;
            // 
            // Add_Button
            // 
            Add_Button.AutoSize = true;
            Add_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Add_Button.Enabled = false;
            Add_Button.Image = Properties.Resources.Add;
            Add_Button.Location = new Point(349, 1);
            Add_Button.Margin = new Padding(1);
            Add_Button.MinimumSize = new Size(24, 24);
            Add_Button.Name = "Add_Button";
            Add_Button.Size = new Size(24, 24);
            Add_Button.TabIndex = 6;
            Add_Button.UseVisualStyleBackColor = true;
            Add_Button.Click += Add_Button_Click;
            // 
            // Remove_Button
            // 
            Remove_Button.AutoSize = true;
            Remove_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Remove_Button.Enabled = false;
            Remove_Button.Image = Properties.Resources.Remove;
            Remove_Button.Location = new Point(349, 27);
            Remove_Button.Margin = new Padding(1);
            Remove_Button.MinimumSize = new Size(24, 24);
            Remove_Button.Name = "Remove_Button";
            Remove_Button.Size = new Size(24, 24);
            Remove_Button.TabIndex = 7;
            Remove_Button.UseVisualStyleBackColor = true;
            Remove_Button.Click += Remove_Button_Click;
            // 
            // MoveDown_Button
            // 
            MoveDown_Button.AutoSize = true;
            MoveDown_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MoveDown_Button.Enabled = false;
            MoveDown_Button.Image = Properties.Resources.ArrowDown16;
            MoveDown_Button.Location = new Point(349, 94);
            MoveDown_Button.Margin = new Padding(1);
            MoveDown_Button.MinimumSize = new Size(24, 24);
            MoveDown_Button.Name = "MoveDown_Button";
            MoveDown_Button.Size = new Size(24, 24);
            MoveDown_Button.TabIndex = 9;
            MoveDown_Button.UseVisualStyleBackColor = true;
            MoveDown_Button.Click += MoveDown_Button_Click;
            // 
            // MoveUp_Button
            // 
            MoveUp_Button.AutoSize = true;
            MoveUp_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MoveUp_Button.Enabled = false;
            MoveUp_Button.Image = Properties.Resources.ArrowUp16;
            MoveUp_Button.Location = new Point(349, 68);
            MoveUp_Button.Margin = new Padding(1);
            MoveUp_Button.MinimumSize = new Size(24, 24);
            MoveUp_Button.Name = "MoveUp_Button";
            MoveUp_Button.Size = new Size(24, 24);
            MoveUp_Button.TabIndex = 8;
            MoveUp_Button.UseVisualStyleBackColor = true;
            MoveUp_Button.Click += MoveUp_Button_Click;
            // 
            // VerticalNavbar
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(Main_TableLayoutPanel);
            Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "VerticalNavbar";
            Size = new Size(374, 467);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
