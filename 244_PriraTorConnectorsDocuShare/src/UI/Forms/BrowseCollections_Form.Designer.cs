namespace PriraTor.Connectors.DocuShare.UI.Forms;

partial class BrowseCollections_Form
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseCollections_Form));
            DS_Tree = new System.Windows.Forms.TreeView();
            DS_ImageList = new System.Windows.Forms.ImageList();
            Select_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Handle_Text = new System.Windows.Forms.Label();
            Node_MenuStrip = new System.Windows.Forms.ContextMenuStrip();
            AddCollection_MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            Properties_MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            Reset_Button = new System.Windows.Forms.Button();
            Search_Button = new System.Windows.Forms.Button();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            Add_Button = new System.Windows.Forms.Button();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            toolTip1 = new System.Windows.Forms.ToolTip();
            Node_MenuStrip.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // DS_Tree
            // 
            DS_Tree.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            DS_Tree.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            DS_Tree.ImageKey = "folder";
            DS_Tree.ImageList = DS_ImageList;
            DS_Tree.Indent = 22;
            DS_Tree.Location = new System.Drawing.Point(4, 48);
            DS_Tree.Margin = new System.Windows.Forms.Padding(4);
            DS_Tree.Name = "DS_Tree";
            DS_Tree.SelectedImageIndex = 0;
            DS_Tree.Size = new System.Drawing.Size(526, 316);
            DS_Tree.TabIndex = 1;
            DS_Tree.AfterSelect += DS_Tree_AfterSelect;
            DS_Tree.MouseDoubleClick += DS_Tree_MouseDoubleClick;
            DS_Tree.KeyPress += DS_Tree_KeyPress;
            // 
            // DS_ImageList
            // 
            DS_ImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("DS_ImageList.ImageStream");
            DS_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            DS_ImageList.Images.SetKeyName(0, "folder");
            DS_ImageList.Images.SetKeyName(1, "file");
            // 
            // Select_Button
            // 
            Select_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Select_Button.AutoSize = true;
            Select_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Select_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Select_Button.Location = new System.Drawing.Point(356, 4);
            Select_Button.Margin = new System.Windows.Forms.Padding(4);
            Select_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Select_Button.Name = "Select_Button";
            Select_Button.Size = new System.Drawing.Size(80, 30);
            Select_Button.TabIndex = 1;
            Select_Button.Text = "&Select";
            toolTip1.SetToolTip(Select_Button, "Choose an item from the list above and return to the previous screen.");
            Select_Button.UseVisualStyleBackColor = true;
            Select_Button.Click += Select_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Cancel_Button.Location = new System.Drawing.Point(444, 4);
            Cancel_Button.Margin = new System.Windows.Forms.Padding(4);
            Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(80, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            toolTip1.SetToolTip(Cancel_Button, "Close this screen.");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Handle_Text
            // 
            Handle_Text.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Handle_Text.AutoSize = true;
            Handle_Text.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Handle_Text.ForeColor = System.Drawing.SystemColors.ControlText;
            Handle_Text.Location = new System.Drawing.Point(181, 11);
            Handle_Text.Name = "Handle_Text";
            Handle_Text.Size = new System.Drawing.Size(130, 15);
            Handle_Text.TabIndex = 0;
            Handle_Text.Text = "Selected Item Handle =";
            // 
            // Node_MenuStrip
            // 
            Node_MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { AddCollection_MenuItem, toolStripSeparator1, Properties_MenuItem });
            Node_MenuStrip.Name = "Node_MenuStrip";
            Node_MenuStrip.Size = new System.Drawing.Size(154, 54);
            Node_MenuStrip.Opening += Node_MenuStrip_Opening;
            // 
            // AddCollection_MenuItem
            // 
            AddCollection_MenuItem.Name = "AddCollection_MenuItem";
            AddCollection_MenuItem.Size = new System.Drawing.Size(153, 22);
            AddCollection_MenuItem.Text = "Add Collection";
            AddCollection_MenuItem.Click += AddCollection_MenuItem_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(150, 6);
            // 
            // Properties_MenuItem
            // 
            Properties_MenuItem.Name = "Properties_MenuItem";
            Properties_MenuItem.Size = new System.Drawing.Size(153, 22);
            Properties_MenuItem.Text = "Properties";
            Properties_MenuItem.Click += Properties_MenuItem_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Handle_Text, 2, 0);
            tableLayoutPanel1.Controls.Add(Reset_Button, 0, 0);
            tableLayoutPanel1.Controls.Add(Search_Button, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(528, 38);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // Reset_Button
            // 
            Reset_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Reset_Button.AutoSize = true;
            Reset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Reset_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Reset_Button.Location = new System.Drawing.Point(92, 4);
            Reset_Button.Margin = new System.Windows.Forms.Padding(4);
            Reset_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Reset_Button.Name = "Reset_Button";
            Reset_Button.Size = new System.Drawing.Size(82, 30);
            Reset_Button.TabIndex = 1;
            Reset_Button.Text = "&Reset To Top";
            toolTip1.SetToolTip(Reset_Button, "Reset the explorer to top level collection.");
            Reset_Button.UseVisualStyleBackColor = true;
            Reset_Button.Click += Reset_Button_Click;
            // 
            // Search_Button
            // 
            Search_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Search_Button.AutoSize = true;
            Search_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Search_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Search_Button.Location = new System.Drawing.Point(4, 4);
            Search_Button.Margin = new System.Windows.Forms.Padding(4);
            Search_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Search_Button.Name = "Search_Button";
            Search_Button.Size = new System.Drawing.Size(80, 30);
            Search_Button.TabIndex = 0;
            Search_Button.Text = "Search";
            toolTip1.SetToolTip(Search_Button, "Run the search.");
            Search_Button.UseVisualStyleBackColor = true;
            Search_Button.Click += Search_Button_Click;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 4;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.Controls.Add(Select_Button, 2, 0);
            tableLayoutPanel2.Controls.Add(Cancel_Button, 3, 0);
            tableLayoutPanel2.Controls.Add(Add_Button, 0, 0);
            tableLayoutPanel2.Location = new System.Drawing.Point(3, 371);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(528, 38);
            tableLayoutPanel2.TabIndex = 2;
            // 
            // Add_Button
            // 
            Add_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Add_Button.AutoSize = true;
            Add_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Add_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Add_Button.Location = new System.Drawing.Point(4, 4);
            Add_Button.Margin = new System.Windows.Forms.Padding(4);
            Add_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Add_Button.Name = "Add_Button";
            Add_Button.Size = new System.Drawing.Size(80, 30);
            Add_Button.TabIndex = 3;
            Add_Button.Text = "&Add";
            toolTip1.SetToolTip(Add_Button, "Create a collection inside the selected collection.");
            Add_Button.UseVisualStyleBackColor = true;
            Add_Button.Click += Add_Button_Click;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(tableLayoutPanel1, 0, 0);
            tableLayoutPanel3.Controls.Add(DS_Tree, 0, 1);
            tableLayoutPanel3.Controls.Add(tableLayoutPanel2, 0, 2);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 3;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.Size = new System.Drawing.Size(534, 412);
            tableLayoutPanel3.TabIndex = 3;
            // 
            // BrowseCollections_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(534, 412);
            Controls.Add(tableLayoutPanel3);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(500, 350);
            Name = "BrowseCollections_Form";
            Text = "Select DocuShare File to Append To:";
            Load += BrowseCollections_Form_Load;
            Shown += BrowseCollections_Form_Shown;
            Node_MenuStrip.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ResumeLayout(false);
    }

    #endregion

    private TreeView DS_Tree;
    private Button  Select_Button;
    private Button  Cancel_Button;
    private ImageList DS_ImageList;
    private Label Handle_Text;
    private ContextMenuStrip Node_MenuStrip;
    private ToolStripMenuItem AddCollection_MenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem Properties_MenuItem;
    private TableLayoutPanel tableLayoutPanel1;
    private Button Reset_Button;
    private Button Search_Button;
    private TableLayoutPanel tableLayoutPanel2;
    private ToolTip toolTip1;
    private TableLayoutPanel tableLayoutPanel3;
    private Button Add_Button;
}
