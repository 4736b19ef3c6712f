namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls;

partial class SearchPanelControl
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        SearchRows_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Header_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Close_Button = new System.Windows.Forms.Button();
        ViewName_Label = new System.Windows.Forms.Label();
        ExpandCollapse_Button = new System.Windows.Forms.Button();
        SearchPanel_ToolTip = new System.Windows.Forms.ToolTip(components);
        Main_TableLayoutPanel.SuspendLayout();
        Header_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // SearchRows_TableLayoutPanel
        // 
        SearchRows_TableLayoutPanel.AutoSize = true;
        SearchRows_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SearchRows_TableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
        SearchRows_TableLayoutPanel.ColumnCount = 1;
        SearchRows_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        SearchRows_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        SearchRows_TableLayoutPanel.Location = new System.Drawing.Point(4, 28);
        SearchRows_TableLayoutPanel.MinimumSize = new System.Drawing.Size(0, 30);
        SearchRows_TableLayoutPanel.Name = "SearchRows_TableLayoutPanel";
        SearchRows_TableLayoutPanel.RowCount = 1;
        SearchRows_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        SearchRows_TableLayoutPanel.Size = new System.Drawing.Size(583, 30);
        SearchRows_TableLayoutPanel.TabIndex = 1;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.BackColor = System.Drawing.Color.White;
        Main_TableLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(SearchRows_TableLayoutPanel, 0, 1);
        Main_TableLayoutPanel.Controls.Add(Header_TableLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
        Main_TableLayoutPanel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 2;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Size = new System.Drawing.Size(591, 62);
        Main_TableLayoutPanel.TabIndex = 2;
        // 
        // Header_TableLayoutPanel
        // 
        Header_TableLayoutPanel.AutoSize = true;
        Header_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Header_TableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(150, 180, 255);
        Header_TableLayoutPanel.ColumnCount = 3;
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Header_TableLayoutPanel.Controls.Add(ExpandCollapse_Button, 0, 0);
        Header_TableLayoutPanel.Controls.Add(Close_Button, 2, 0);
        Header_TableLayoutPanel.Controls.Add(ViewName_Label, 1, 0);
        Header_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Header_TableLayoutPanel.Location = new System.Drawing.Point(1, 1);
        Header_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
        Header_TableLayoutPanel.Name = "Header_TableLayoutPanel";
        Header_TableLayoutPanel.RowCount = 1;
        Header_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Header_TableLayoutPanel.Size = new System.Drawing.Size(589, 23);
        Header_TableLayoutPanel.TabIndex = 2;
        // 
        // Close_Button
        // 
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Close_Button.Cursor = System.Windows.Forms.Cursors.Hand;
        Close_Button.FlatAppearance.BorderSize = 0;
        Close_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        Close_Button.Image = global::PriraTor.Connectors.VelviNix.Ecm.UI.Resources.Icons.Remove;
        Close_Button.Location = new System.Drawing.Point(567, 0);
        Close_Button.Margin = new System.Windows.Forms.Padding(0);
        Close_Button.MinimumSize = new System.Drawing.Size(16, 16);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(22, 22);
        Close_Button.TabIndex = 9;
        Close_Button.TabStop = false;
        Close_Button.UseVisualStyleBackColor = true;
        Close_Button.Click += Close_Button_Click;
        // 
        // ViewName_Label
        // 
        ViewName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        ViewName_Label.AutoSize = true;
        ViewName_Label.BackColor = System.Drawing.Color.Transparent;
        ViewName_Label.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        ViewName_Label.Location = new System.Drawing.Point(26, 5);
        ViewName_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
        ViewName_Label.Name = "ViewName_Label";
        ViewName_Label.Size = new System.Drawing.Size(64, 13);
        ViewName_Label.TabIndex = 7;
        ViewName_Label.Text = "View Name";
        ViewName_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        // 
        // ExpandCollapse_Button
        // 
        ExpandCollapse_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
        ExpandCollapse_Button.AutoSize = true;
        ExpandCollapse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        ExpandCollapse_Button.Cursor = System.Windows.Forms.Cursors.Hand;
        ExpandCollapse_Button.FlatAppearance.BorderSize = 0;
        ExpandCollapse_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        ExpandCollapse_Button.Image = global::PriraTor.Connectors.VelviNix.Ecm.UI.Resources.Icons.Collapse;
        ExpandCollapse_Button.Location = new System.Drawing.Point(0, 0);
        ExpandCollapse_Button.Margin = new System.Windows.Forms.Padding(0);
        ExpandCollapse_Button.MinimumSize = new System.Drawing.Size(16, 16);
        ExpandCollapse_Button.Name = "ExpandCollapse_Button";
        ExpandCollapse_Button.Size = new System.Drawing.Size(23, 23);
        ExpandCollapse_Button.TabIndex = 8;
        ExpandCollapse_Button.TabStop = false;
        SearchPanel_ToolTip.SetToolTip(ExpandCollapse_Button, "Expand/Collapse Item");
        ExpandCollapse_Button.UseVisualStyleBackColor = true;
        ExpandCollapse_Button.Click += ExpandCollapse_Button_Click;
        // 
        // SearchPanelControl
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(Main_TableLayoutPanel);
        MinimumSize = new System.Drawing.Size(200, 20);
        Name = "SearchPanelControl";
        Size = new System.Drawing.Size(591, 68);
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Header_TableLayoutPanel.ResumeLayout(false);
        Header_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel SearchRows_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Header_TableLayoutPanel;
    private System.Windows.Forms.Label ViewName_Label;
    private System.Windows.Forms.Button ExpandCollapse_Button;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.ToolTip SearchPanel_ToolTip;
}
