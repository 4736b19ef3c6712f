namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

partial class SearchIndexes_Form
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchIndexes_Form));
        this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.SearchList_GroupBox = new System.Windows.Forms.GroupBox();
        this.Reset_Button = new System.Windows.Forms.Button();
        this.Search_Button = new System.Windows.Forms.Button();
        this.SearchList_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.SearchPanel_Control = new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.SearchPanelControl();
        this.View_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.View_Label = new System.Windows.Forms.Label();
        this.View_ComboBox = new System.Windows.Forms.ComboBox();
        this.AddViewSearch_Button = new System.Windows.Forms.Button();
        this.DialogButtons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.Add_Button = new System.Windows.Forms.Button();
        this.Cancel_Button = new System.Windows.Forms.Button();
        this.OK_Button = new System.Windows.Forms.Button();
        this.UserChoices_GroupBox = new System.Windows.Forms.GroupBox();
        this.UserChoices_ListView = new System.Windows.Forms.ListView();
        this.SearchResults_GroupBox = new System.Windows.Forms.GroupBox();
        this.SearchResults_Control = new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl();
        this.Main_TableLayoutPanel.SuspendLayout();
        this.SearchList_GroupBox.SuspendLayout();
        this.SearchList_TableLayoutPanel.SuspendLayout();
        this.View_FlowLayoutPanel.SuspendLayout();
        this.DialogButtons_TableLayoutPanel.SuspendLayout();
        this.UserChoices_GroupBox.SuspendLayout();
        this.SearchResults_GroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Main_TableLayoutPanel.ColumnCount = 1;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.Controls.Add(this.SearchList_GroupBox, 0, 1);
        this.Main_TableLayoutPanel.Controls.Add(this.View_FlowLayoutPanel, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.DialogButtons_TableLayoutPanel, 0, 4);
        this.Main_TableLayoutPanel.Controls.Add(this.UserChoices_GroupBox, 0, 3);
        this.Main_TableLayoutPanel.Controls.Add(this.SearchResults_GroupBox, 0, 2);
        this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 5;
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.Size = new System.Drawing.Size(952, 582);
        this.Main_TableLayoutPanel.TabIndex = 0;
        this.Main_TableLayoutPanel.Resize += new System.EventHandler(this.Main_TableLayoutPanel_Resize);
        // 
        // SearchList_GroupBox
        // 
        this.SearchList_GroupBox.AutoSize = true;
        this.SearchList_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.SearchList_GroupBox.Controls.Add(this.Reset_Button);
        this.SearchList_GroupBox.Controls.Add(this.Search_Button);
        this.SearchList_GroupBox.Controls.Add(this.SearchList_TableLayoutPanel);
        this.SearchList_GroupBox.Dock = System.Windows.Forms.DockStyle.Top;
        this.SearchList_GroupBox.Location = new System.Drawing.Point(3, 34);
        this.SearchList_GroupBox.MinimumSize = new System.Drawing.Size(200, 40);
        this.SearchList_GroupBox.Name = "SearchList_GroupBox";
        this.SearchList_GroupBox.Size = new System.Drawing.Size(946, 103);
        this.SearchList_GroupBox.TabIndex = 1;
        this.SearchList_GroupBox.TabStop = false;
        this.SearchList_GroupBox.Text = "Search List";
        // 
        // Reset_Button
        // 
        this.Reset_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.Reset_Button.AutoSize = true;
        this.Reset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Reset_Button.Location = new System.Drawing.Point(860, 52);
        this.Reset_Button.MinimumSize = new System.Drawing.Size(80, 30);
        this.Reset_Button.Name = "Reset_Button";
        this.Reset_Button.Size = new System.Drawing.Size(80, 30);
        this.Reset_Button.TabIndex = 2;
        this.Reset_Button.Text = "&Reset";
        this.Reset_Button.UseVisualStyleBackColor = true;
        this.Reset_Button.Click += new System.EventHandler(this.Reset_Button_Click);
        // 
        // Search_Button
        // 
        this.Search_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.Search_Button.AutoSize = true;
        this.Search_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Search_Button.Location = new System.Drawing.Point(860, 16);
        this.Search_Button.MinimumSize = new System.Drawing.Size(80, 30);
        this.Search_Button.Name = "Search_Button";
        this.Search_Button.Size = new System.Drawing.Size(80, 30);
        this.Search_Button.TabIndex = 1;
        this.Search_Button.Text = "&Search";
        this.Search_Button.UseVisualStyleBackColor = true;
        this.Search_Button.Click += new System.EventHandler(this.Search_Button_Click);
        // 
        // SearchList_TableLayoutPanel
        // 
        this.SearchList_TableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.SearchList_TableLayoutPanel.AutoScroll = true;
        this.SearchList_TableLayoutPanel.AutoSize = true;
        this.SearchList_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.SearchList_TableLayoutPanel.ColumnCount = 1;
        this.SearchList_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.SearchList_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.SearchList_TableLayoutPanel.Controls.Add(this.SearchPanel_Control, 0, 0);
        this.SearchList_TableLayoutPanel.Location = new System.Drawing.Point(3, 16);
        this.SearchList_TableLayoutPanel.Name = "SearchList_TableLayoutPanel";
        this.SearchList_TableLayoutPanel.RowCount = 1;
        this.SearchList_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.SearchList_TableLayoutPanel.Size = new System.Drawing.Size(854, 68);
        this.SearchList_TableLayoutPanel.TabIndex = 0;
        // 
        // SearchPanel_Control
        // 
        this.SearchPanel_Control.AutoSize = true;
        this.SearchPanel_Control.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.SearchPanel_Control.Dock = System.Windows.Forms.DockStyle.Top;
        this.SearchPanel_Control.Location = new System.Drawing.Point(3, 3);
        this.SearchPanel_Control.MinimumSize = new System.Drawing.Size(200, 20);
        this.SearchPanel_Control.Name = "SearchPanel_Control";
        this.SearchPanel_Control.Size = new System.Drawing.Size(848, 62);
        this.SearchPanel_Control.TabIndex = 0;
        // 
        // View_FlowLayoutPanel
        // 
        this.View_FlowLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.View_FlowLayoutPanel.AutoSize = true;
        this.View_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.View_FlowLayoutPanel.Controls.Add(this.View_Label);
        this.View_FlowLayoutPanel.Controls.Add(this.View_ComboBox);
        this.View_FlowLayoutPanel.Controls.Add(this.AddViewSearch_Button);
        this.View_FlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.View_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
        this.View_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(200, 20);
        this.View_FlowLayoutPanel.Name = "View_FlowLayoutPanel";
        this.View_FlowLayoutPanel.Size = new System.Drawing.Size(278, 31);
        this.View_FlowLayoutPanel.TabIndex = 0;
        this.View_FlowLayoutPanel.WrapContents = false;
        // 
        // View_Label
        // 
        this.View_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.View_Label.AutoSize = true;
        this.View_Label.Location = new System.Drawing.Point(3, 9);
        this.View_Label.Name = "View_Label";
        this.View_Label.Size = new System.Drawing.Size(30, 13);
        this.View_Label.TabIndex = 0;
        this.View_Label.Text = "View";
        // 
        // View_ComboBox
        // 
        this.View_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.View_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.View_ComboBox.FormattingEnabled = true;
        this.View_ComboBox.Items.AddRange(new object[] {
        "customer",
        "property",
        "subject"});
        this.View_ComboBox.Location = new System.Drawing.Point(39, 5);
        this.View_ComboBox.MaximumSize = new System.Drawing.Size(180, 0);
        this.View_ComboBox.MinimumSize = new System.Drawing.Size(180, 0);
        this.View_ComboBox.Name = "View_ComboBox";
        this.View_ComboBox.Size = new System.Drawing.Size(180, 21);
        this.View_ComboBox.TabIndex = 1;
        this.View_ComboBox.SelectedIndexChanged += new System.EventHandler(this.View_ComboBox_SelectedIndexChanged);
        // 
        // AddViewSearch_Button
        // 
        this.AddViewSearch_Button.AutoSize = true;
        this.AddViewSearch_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.AddViewSearch_Button.Location = new System.Drawing.Point(225, 3);
        this.AddViewSearch_Button.MinimumSize = new System.Drawing.Size(50, 25);
        this.AddViewSearch_Button.Name = "AddViewSearch_Button";
        this.AddViewSearch_Button.Size = new System.Drawing.Size(50, 25);
        this.AddViewSearch_Button.TabIndex = 2;
        this.AddViewSearch_Button.Text = "Add";
        this.AddViewSearch_Button.UseVisualStyleBackColor = true;
        this.AddViewSearch_Button.Click += new System.EventHandler(this.AddViewToSearchList_Button_Click);
        // 
        // DialogButtons_TableLayoutPanel
        // 
        this.DialogButtons_TableLayoutPanel.AutoSize = true;
        this.DialogButtons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.DialogButtons_TableLayoutPanel.ColumnCount = 4;
        this.DialogButtons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.DialogButtons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.DialogButtons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.DialogButtons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.DialogButtons_TableLayoutPanel.Controls.Add(this.Add_Button, 0, 0);
        this.DialogButtons_TableLayoutPanel.Controls.Add(this.Cancel_Button, 3, 0);
        this.DialogButtons_TableLayoutPanel.Controls.Add(this.OK_Button, 2, 0);
        this.DialogButtons_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.DialogButtons_TableLayoutPanel.Location = new System.Drawing.Point(3, 543);
        this.DialogButtons_TableLayoutPanel.MinimumSize = new System.Drawing.Size(200, 20);
        this.DialogButtons_TableLayoutPanel.Name = "DialogButtons_TableLayoutPanel";
        this.DialogButtons_TableLayoutPanel.RowCount = 1;
        this.DialogButtons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.DialogButtons_TableLayoutPanel.Size = new System.Drawing.Size(946, 36);
        this.DialogButtons_TableLayoutPanel.TabIndex = 4;
        // 
        // Add_Button
        // 
        this.Add_Button.AutoSize = true;
        this.Add_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Add_Button.Location = new System.Drawing.Point(3, 3);
        this.Add_Button.MinimumSize = new System.Drawing.Size(80, 30);
        this.Add_Button.Name = "Add_Button";
        this.Add_Button.Size = new System.Drawing.Size(80, 30);
        this.Add_Button.TabIndex = 0;
        this.Add_Button.Text = "&Add";
        this.Add_Button.UseVisualStyleBackColor = true;
        this.Add_Button.Click += new System.EventHandler(this.Add_Button_Click);
        // 
        // Cancel_Button
        // 
        this.Cancel_Button.AutoSize = true;
        this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Cancel_Button.Location = new System.Drawing.Point(863, 3);
        this.Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
        this.Cancel_Button.Name = "Cancel_Button";
        this.Cancel_Button.Size = new System.Drawing.Size(80, 30);
        this.Cancel_Button.TabIndex = 2;
        this.Cancel_Button.Text = "&Cancel";
        this.Cancel_Button.UseVisualStyleBackColor = true;
        this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
        // 
        // OK_Button
        // 
        this.OK_Button.AutoSize = true;
        this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.OK_Button.Location = new System.Drawing.Point(777, 3);
        this.OK_Button.MinimumSize = new System.Drawing.Size(80, 30);
        this.OK_Button.Name = "OK_Button";
        this.OK_Button.Size = new System.Drawing.Size(80, 30);
        this.OK_Button.TabIndex = 1;
        this.OK_Button.Text = "&OK";
        this.OK_Button.UseVisualStyleBackColor = true;
        this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
        // 
        // UserChoices_GroupBox
        // 
        this.UserChoices_GroupBox.Controls.Add(this.UserChoices_ListView);
        this.UserChoices_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.UserChoices_GroupBox.Location = new System.Drawing.Point(3, 383);
        this.UserChoices_GroupBox.MinimumSize = new System.Drawing.Size(200, 100);
        this.UserChoices_GroupBox.Name = "UserChoices_GroupBox";
        this.UserChoices_GroupBox.Size = new System.Drawing.Size(946, 154);
        this.UserChoices_GroupBox.TabIndex = 3;
        this.UserChoices_GroupBox.TabStop = false;
        this.UserChoices_GroupBox.Text = "Selected Items";
        // 
        // UserChoices_ListView
        // 
        this.UserChoices_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.UserChoices_ListView.FullRowSelect = true;
        this.UserChoices_ListView.HideSelection = false;
        this.UserChoices_ListView.Location = new System.Drawing.Point(3, 16);
        this.UserChoices_ListView.Name = "UserChoices_ListView";
        this.UserChoices_ListView.Size = new System.Drawing.Size(940, 135);
        this.UserChoices_ListView.TabIndex = 0;
        this.UserChoices_ListView.UseCompatibleStateImageBehavior = false;
        this.UserChoices_ListView.View = System.Windows.Forms.View.Details;
        this.UserChoices_ListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UserChoices_ListView_KeyDown);
        // 
        // SearchResults_GroupBox
        // 
        this.SearchResults_GroupBox.Controls.Add(this.SearchResults_Control);
        this.SearchResults_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.SearchResults_GroupBox.Location = new System.Drawing.Point(3, 143);
        this.SearchResults_GroupBox.MinimumSize = new System.Drawing.Size(200, 100);
        this.SearchResults_GroupBox.Name = "SearchResults_GroupBox";
        this.SearchResults_GroupBox.Size = new System.Drawing.Size(946, 234);
        this.SearchResults_GroupBox.TabIndex = 2;
        this.SearchResults_GroupBox.TabStop = false;
        this.SearchResults_GroupBox.Text = "Search results";
        // 
        // SearchResults_Control
        // 
        this.SearchResults_Control.Dock = System.Windows.Forms.DockStyle.Fill;
        this.SearchResults_Control.Location = new System.Drawing.Point(3, 16);
        this.SearchResults_Control.Name = "SearchResults_Control";
        this.SearchResults_Control.Size = new System.Drawing.Size(940, 215);
        this.SearchResults_Control.TabIndex = 0;
        this.SearchResults_Control.ItemMouseDoubleClick += new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl.ItemMouseDoubleClickDelegate(this.SearchResults_Control_ItemMouseDoubleClick);
        this.SearchResults_Control.ItemKeyDown += new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl.ItemKeyDownDelegate(this.SearchResults_Control_ItemKeyDown);
        this.SearchResults_Control.ContextMenuItemLoad += new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl.ContextMenuItemLoadDelegate(this.SearchResults_Control_ContextMenuItemLoad);
        this.SearchResults_Control.ContextMenuItemClick += new PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl.ContextMenuItemClickDelegate(this.SearchResults_Control_ContextMenuItemClick);
        // 
        // SearchIndexes_Form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.Cancel_Button;
        this.ClientSize = new System.Drawing.Size(958, 588);
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MinimumSize = new System.Drawing.Size(400, 400);
        this.Name = "SearchIndexes_Form";
        this.Padding = new System.Windows.Forms.Padding(3);
        this.Text = "Search Indexes Form";
        this.Shown += new System.EventHandler(this.SearchIndexes_Form_Shown);
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        this.SearchList_GroupBox.ResumeLayout(false);
        this.SearchList_GroupBox.PerformLayout();
        this.SearchList_TableLayoutPanel.ResumeLayout(false);
        this.SearchList_TableLayoutPanel.PerformLayout();
        this.View_FlowLayoutPanel.ResumeLayout(false);
        this.View_FlowLayoutPanel.PerformLayout();
        this.DialogButtons_TableLayoutPanel.ResumeLayout(false);
        this.DialogButtons_TableLayoutPanel.PerformLayout();
        this.UserChoices_GroupBox.ResumeLayout(false);
        this.SearchResults_GroupBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel DialogButtons_TableLayoutPanel;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.GroupBox UserChoices_GroupBox;
    private System.Windows.Forms.ListView UserChoices_ListView;
    private System.Windows.Forms.GroupBox SearchResults_GroupBox;
    private System.Windows.Forms.FlowLayoutPanel View_FlowLayoutPanel;
    private System.Windows.Forms.Label View_Label;
    private System.Windows.Forms.ComboBox View_ComboBox;
    private System.Windows.Forms.Button Add_Button;
    private PriraTor.Connectors.VelviNix.Ecm.UI.Controls.IndexViewControl SearchResults_Control;
    private System.Windows.Forms.Button AddViewSearch_Button;
    private System.Windows.Forms.GroupBox SearchList_GroupBox;
    private System.Windows.Forms.Button Search_Button;
    private System.Windows.Forms.TableLayoutPanel SearchList_TableLayoutPanel;
    private PriraTor.Connectors.VelviNix.Ecm.UI.Controls.SearchPanelControl SearchPanel_Control;
    private System.Windows.Forms.Button Reset_Button;
}
