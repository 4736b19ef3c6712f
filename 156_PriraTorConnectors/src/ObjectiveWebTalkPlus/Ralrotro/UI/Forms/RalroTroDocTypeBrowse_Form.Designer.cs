namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.UI.Forms;

partial class RalroTroDocTypeBrowse_Form
{
	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;

	private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;

	private System.Windows.Forms.Button Close_Button;

	private System.Windows.Forms.Button Select_Button;

	private System.Windows.Forms.FlowLayoutPanel Refresh_FlowLayoutPanel;

	private System.Windows.Forms.Button Refresh_Button;

	private System.Windows.Forms.ImageList Keywords_ImageList;

	private System.Windows.Forms.ListView DocumentType_ListView;

	private System.Windows.Forms.ToolTip Main_TtoolTip;

	private System.Windows.Forms.ColumnHeader Main_ColumnHeader;

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RalroTroDocTypeBrowse_Form));
		Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
		Close_Button = new System.Windows.Forms.Button();
		Select_Button = new System.Windows.Forms.Button();
		Refresh_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
		Refresh_Button = new System.Windows.Forms.Button();
		DocumentType_ListView = new System.Windows.Forms.ListView();
		Main_ColumnHeader = new System.Windows.Forms.ColumnHeader();
		Keywords_ImageList = new System.Windows.Forms.ImageList(components);
		Main_TtoolTip = new System.Windows.Forms.ToolTip(components);
		Main_TableLayoutPanel.SuspendLayout();
		Buttons_FlowLayoutPanel.SuspendLayout();
		Refresh_FlowLayoutPanel.SuspendLayout();
		SuspendLayout();
		// 
		// Main_TableLayoutPanel
		// 
		Main_TableLayoutPanel.AutoSize = true;
		Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Main_TableLayoutPanel.ColumnCount = 2;
		Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
		Main_TableLayoutPanel.Controls.Add(Refresh_FlowLayoutPanel, 0, 1);
		Main_TableLayoutPanel.Controls.Add(DocumentType_ListView, 0, 0);
		Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
		Main_TableLayoutPanel.RowCount = 2;
		Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		Main_TableLayoutPanel.Size = new System.Drawing.Size(512, 512);
		Main_TableLayoutPanel.TabIndex = 0;
		// 
		// Buttons_FlowLayoutPanel
		// 
		Buttons_FlowLayoutPanel.AutoSize = true;
		Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
		Buttons_FlowLayoutPanel.Controls.Add(Select_Button);
		Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(126, 468);
		Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
		Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(383, 41);
		Buttons_FlowLayoutPanel.TabIndex = 2;
		Buttons_FlowLayoutPanel.WrapContents = false;
		// 
		// Close_Button
		// 
		Close_Button.AutoSize = true;
		Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		Close_Button.Location = new System.Drawing.Point(269, 3);
		Close_Button.MinimumSize = new System.Drawing.Size(111, 35);
		Close_Button.Name = "Close_Button";
		Close_Button.Size = new System.Drawing.Size(111, 35);
		Close_Button.TabIndex = 1;
		Close_Button.Text = "&Close";
		Main_TtoolTip.SetToolTip(Close_Button, "Close without selecting an item");
		Close_Button.UseVisualStyleBackColor = true;
		// 
		// Select_Button
		// 
		Select_Button.AutoSize = true;
		Select_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Select_Button.Location = new System.Drawing.Point(152, 3);
		Select_Button.MinimumSize = new System.Drawing.Size(111, 35);
		Select_Button.Name = "Select_Button";
		Select_Button.Size = new System.Drawing.Size(111, 35);
		Select_Button.TabIndex = 0;
		Select_Button.Text = "&Select";
		Main_TtoolTip.SetToolTip(Select_Button, "Select a document type and close");
		Select_Button.UseVisualStyleBackColor = true;
		Select_Button.Click += Select_Button_Click;
		// 
		// Refresh_FlowLayoutPanel
		// 
		Refresh_FlowLayoutPanel.AutoSize = true;
		Refresh_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Refresh_FlowLayoutPanel.Controls.Add(Refresh_Button);
		Refresh_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		Refresh_FlowLayoutPanel.Location = new System.Drawing.Point(3, 468);
		Refresh_FlowLayoutPanel.Name = "Refresh_FlowLayoutPanel";
		Refresh_FlowLayoutPanel.Size = new System.Drawing.Size(117, 41);
		Refresh_FlowLayoutPanel.TabIndex = 1;
		Refresh_FlowLayoutPanel.WrapContents = false;
		// 
		// Refresh_Button
		// 
		Refresh_Button.AutoSize = true;
		Refresh_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		Refresh_Button.Location = new System.Drawing.Point(3, 3);
		Refresh_Button.MinimumSize = new System.Drawing.Size(111, 35);
		Refresh_Button.Name = "Refresh_Button";
		Refresh_Button.Size = new System.Drawing.Size(111, 35);
		Refresh_Button.TabIndex = 0;
		Refresh_Button.Text = "&Refresh";
		Main_TtoolTip.SetToolTip(Refresh_Button, "Refresh the Document Types list");
		Refresh_Button.UseVisualStyleBackColor = true;
		Refresh_Button.Click += Refresh_Button_Click;
		// 
		// DocumentType_ListView
		// 
		DocumentType_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { Main_ColumnHeader });
		Main_TableLayoutPanel.SetColumnSpan(DocumentType_ListView, 2);
		DocumentType_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
		DocumentType_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		DocumentType_ListView.HideSelection = false;
		DocumentType_ListView.Location = new System.Drawing.Point(3, 3);
		DocumentType_ListView.MultiSelect = false;
		DocumentType_ListView.Name = "DocumentType_ListView";
		DocumentType_ListView.Size = new System.Drawing.Size(506, 459);
		DocumentType_ListView.TabIndex = 0;
		DocumentType_ListView.UseCompatibleStateImageBehavior = false;
		DocumentType_ListView.View = System.Windows.Forms.View.Details;
		DocumentType_ListView.SelectedIndexChanged += DocumentType_ListView_SelectedIndexChanged;
		DocumentType_ListView.DoubleClick += DocumentType_ListView_DoubleClick;
		// 
		// Main_ColumnHeader
		// 
		Main_ColumnHeader.Text = "";
		// 
		// Keywords_ImageList
		// 
		Keywords_ImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("Keywords_ImageList.ImageStream");
		Keywords_ImageList.TransparentColor = System.Drawing.Color.Transparent;
		Keywords_ImageList.Images.SetKeyName(0, "ObjectiveKeywords.bmp");
		Keywords_ImageList.Images.SetKeyName(1, "ObjectiveKeyword.bmp");
		// 
		// RalroTroDocTypeBrowse_Form
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(512, 512);
		Controls.Add(Main_TableLayoutPanel);
		Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
		Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "RalroTroDocTypeBrowse_Form";
		Text = "PriraTor - Select Document Type";
		Load += RalroTroDocTypeBrowse_Form_Load;
		Main_TableLayoutPanel.ResumeLayout(false);
		Main_TableLayoutPanel.PerformLayout();
		Buttons_FlowLayoutPanel.ResumeLayout(false);
		Buttons_FlowLayoutPanel.PerformLayout();
		Refresh_FlowLayoutPanel.ResumeLayout(false);
		Refresh_FlowLayoutPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
