/*
 * Dialog that lists the layers from an ILayersCode object, each with a check box set from its
 * visibility, and offers buttons to show, hide, delete or collapse all layers. Each button calls
 * the matching ILayersCode method and then reloads the list through RefreshLayerList. Ticking a
 * box in the list changes no layer and only updates which of Show and Hide are enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class Layers_Form : FenveTia
    {
        private readonly ILayersCode _layersCode;
        private IContainer components;
        private TableLayoutPanel Main_TableLayoutPanel;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button Close_Button;
        private Button Delete_Button;
        private Button Hide_Button;
        private Button Show_Button;
        private ListView Layers_ListView;
        private ColumnHeader Main_Column;
        private Button Collapse_Button;
        private ColumnHeader SubItem1_Column;
        private ColumnHeader SubItem2_Column;

        public Layers_Form(PriraTor.Core.Common.AppContext app_context, ILayersCode layers_interface, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
            _layersCode = layers_interface;
        }

        /// <summary>
        /// Hides Form.ShowDialog rather than overriding it, so a caller holding a Form or FenveTia
        /// reference skips this setup.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            int checked_count = Layers_ListView.CheckedItems.Count;
            // Show stays enabled while any layer is unchecked, and Hide while any is checked. With
            // an empty list both are disabled, because 0 < 0 is false.
            Show_Button.Enabled = checked_count < Layers_ListView.Items.Count;
            Hide_Button.Enabled = checked_count > 0;
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Layers";
            RefreshLayerList();

            return base.ShowDialog(owner);
        }

        /// <summary>
        /// Applies the same rule as ShowDialog and runs again on each ItemChecked event.
        /// </summary>
        private void EnableDisableButtons()
        {
            int checked_count = Layers_ListView.CheckedItems.Count;
            Show_Button.Enabled = checked_count < Layers_ListView.Items.Count;
            Hide_Button.Enabled = checked_count > 0;
        }

        private void RefreshLayerList()
        {
            // Any exception from the layer code or from filling the list is logged and swallowed,
            // and the list keeps whatever rows were already added.
            try
            {
                LayerDetails[] layers = _layersCode.RefreshLayerList();
                Layers_ListView.Items.Clear();
                if (layers != null)
                {
                    // Walks the array backwards so the last layer is listed first. Each row holds
                    // the name, then the layer number and handle as subitems.
                    for (int index = layers.Length - 1; index >= 0; index--)
                    {
                        LayerDetails layer = layers[index];
                        Layers_ListView.Items.Add(layer.Name);
                        Layers_ListView.Items[Layers_ListView.Items.Count - 1].SubItems.Add(layer.LayerNumber.ToString());
                        Layers_ListView.Items[Layers_ListView.Items.Count - 1].SubItems.Add(layer.Handle.ToString());
                        Layers_ListView.Items[Layers_ListView.Items.Count - 1].Checked = layer.Visible;
                    }
                }
                // Width -1 fits the column to its longest item and -2 fits it to its header. An
                // empty list has no items to measure, so it uses -2.
                if (Layers_ListView.Items.Count > 0)
                {
                    Layers_ListView.Columns[0].Width = -1;
                }
                else
                {
                    Layers_ListView.Columns[0].Width = -2;
                }
                Layers_ListView.Columns[1].Width = -2;
                Layers_ListView.Columns[2].Width = -2;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void Show_Button_Click(object sender, EventArgs e)
        {
            // Passes true; the Hide handler passes false to the same method.
            _layersCode.SetAllLayersActiveAndVisible(true);
            RefreshLayerList();
        }

        private void Layers_ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            EnableDisableButtons();
        }

        private void Hide_Button_Click(object sender, EventArgs e)
        {
            _layersCode.SetAllLayersActiveAndVisible(false);
            RefreshLayerList();
        }

        private void Delete_Button_Click(object sender, EventArgs e)
        {
            _layersCode.DeleteAllLayers();
            RefreshLayerList();
        }

        private void Collapse_Button_Click(object sender, EventArgs e)
        {
            _layersCode.CollapseLayers();
            RefreshLayerList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            Main_TableLayoutPanel = new TableLayoutPanel();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Close_Button = new Button();
            Collapse_Button = new Button();
            Delete_Button = new Button();
            Hide_Button = new Button();
            Show_Button = new Button();
            Layers_ListView = new ListView();
            Main_Column = new ColumnHeader();
            SubItem1_Column = new ColumnHeader();
            SubItem2_Column = new ColumnHeader();
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Layers_ListView, 0, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 74.09638F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25.90361F));
            Main_TableLayoutPanel.Size = new System.Drawing.Size(517, 215);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Collapse_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Delete_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Hide_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Show_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 176);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(511, 36);
            Buttons_FlowLayoutPanel.TabIndex = 0;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Close_Button
            // 
            Close_Button.AutoSize = true;
            Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Close_Button.DialogResult = DialogResult.OK;
            Close_Button.Location = new System.Drawing.Point(413, 3);
            Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new System.Drawing.Size(95, 30);
            Close_Button.TabIndex = 0;
            Close_Button.Text = "&Close";
            Close_Button.UseVisualStyleBackColor = true;
            // 
            // Collapse_Button
            // 
            Collapse_Button.AutoSize = true;
            Collapse_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Collapse_Button.Location = new System.Drawing.Point(312, 3);
            Collapse_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Collapse_Button.Name = "Collapse_Button";
            Collapse_Button.Size = new System.Drawing.Size(95, 30);
            Collapse_Button.TabIndex = 4;
            Collapse_Button.Text = "&Collapse";
            Collapse_Button.UseVisualStyleBackColor = true;
            Collapse_Button.Click += Collapse_Button_Click;
            // 
            // Delete_Button
            // 
            Delete_Button.AutoSize = true;
            Delete_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Delete_Button.Location = new System.Drawing.Point(211, 3);
            Delete_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Delete_Button.Name = "Delete_Button";
            Delete_Button.Size = new System.Drawing.Size(95, 30);
            Delete_Button.TabIndex = 3;
            Delete_Button.Text = "&Delete";
            Delete_Button.UseVisualStyleBackColor = true;
            Delete_Button.Click += Delete_Button_Click;
            // 
            // Hide_Button
            // 
            Hide_Button.AutoSize = true;
            Hide_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Hide_Button.Location = new System.Drawing.Point(110, 3);
            Hide_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Hide_Button.Name = "Hide_Button";
            Hide_Button.Size = new System.Drawing.Size(95, 30);
            Hide_Button.TabIndex = 2;
            Hide_Button.Text = "&Hide";
            Hide_Button.UseVisualStyleBackColor = true;
            Hide_Button.Click += Hide_Button_Click;
            // 
            // Show_Button
            // 
            Show_Button.AutoSize = true;
            Show_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Show_Button.Location = new System.Drawing.Point(9, 3);
            Show_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Show_Button.Name = "Show_Button";
            Show_Button.Size = new System.Drawing.Size(95, 30);
            Show_Button.TabIndex = 1;
            Show_Button.Text = "&Show";
            Show_Button.UseVisualStyleBackColor = true;
            Show_Button.Click += Show_Button_Click;
            // 
            // Layers_ListView
            // 
            Layers_ListView.CheckBoxes = true;
            Layers_ListView.Columns.AddRange(new ColumnHeader[] { Main_Column, SubItem1_Column, SubItem2_Column });
            Layers_ListView.Dock = DockStyle.Fill;
            Layers_ListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            Layers_ListView.Location = new System.Drawing.Point(3, 3);
            Layers_ListView.Name = "Layers_ListView";
            Layers_ListView.Size = new System.Drawing.Size(511, 153);
            Layers_ListView.TabIndex = 0;
            Layers_ListView.UseCompatibleStateImageBehavior = false;
            Layers_ListView.View = View.Details;
            Layers_ListView.ItemChecked += Layers_ListView_ItemChecked;
            // 
            // Main_Column
            // 
            Main_Column.Text = "Layer Name";
            Main_Column.Width = 93;
            // 
            // SubItem1_Column
            // 
            SubItem1_Column.Text = "Handle";
            SubItem1_Column.Width = 65;
            // 
            // SubItem2_Column
            // 
            SubItem2_Column.Text = "Position";
            // 
            // Layers_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(517, 215);
            ControlBox = false;
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimumSize = new System.Drawing.Size(519, 217);
            Name = "Layers_Form";
            Text = "Layers";
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
