using System.Windows.Forms;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

partial class DocTypeBrowse_Form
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocTypeBrowse_Form));
		Main_TableLayoutPanel = new TableLayoutPanel();
		Objective_TreeView = new TreeView();
		Objective_ImageList = new ImageList();
		Buttons_FlowLayoutPanel = new FlowLayoutPanel();
		Close_Button = new Button();
		Select_Button = new Button();
		Selection_Label = new Label();
		Main_TableLayoutPanel.SuspendLayout();
		Buttons_FlowLayoutPanel.SuspendLayout();
		SuspendLayout();
		// 
		// Main_TableLayoutPanel
		// 
		Main_TableLayoutPanel.AutoSize = true;
		Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		Main_TableLayoutPanel.ColumnCount = 2;
		Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		Main_TableLayoutPanel.Controls.Add(Objective_TreeView, 0, 0);
		Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
		Main_TableLayoutPanel.Controls.Add(Selection_Label, 0, 1);
		Main_TableLayoutPanel.Dock = DockStyle.Fill;
		Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
		Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
		Main_TableLayoutPanel.RowCount = 2;
		Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
		Main_TableLayoutPanel.Size = new System.Drawing.Size(405, 413);
		Main_TableLayoutPanel.TabIndex = 0;
		// 
		// Objective_TreeView
		// 
		Main_TableLayoutPanel.SetColumnSpan(Objective_TreeView, 2);
		Objective_TreeView.Dock = DockStyle.Fill;
		Objective_TreeView.HideSelection = false;
		Objective_TreeView.ImageIndex = 0;
		Objective_TreeView.ImageList = Objective_ImageList;
		Objective_TreeView.Location = new System.Drawing.Point(3, 3);
		Objective_TreeView.Name = "Objective_TreeView";
		Objective_TreeView.SelectedImageIndex = 0;
		Objective_TreeView.Size = new System.Drawing.Size(399, 365);
		Objective_TreeView.TabIndex = 0;
		Objective_TreeView.AfterSelect += Objective_TreeView_AfterSelect;
		Objective_TreeView.NodeMouseDoubleClick += Objective_TreeView_NodeMouseDoubleClick;
		Objective_TreeView.KeyUp += Objective_TreeView_KeyUp;
		// 
		// Objective_ImageList
		// 
		Objective_ImageList.ColorDepth = ColorDepth.Depth8Bit;
		Objective_ImageList.ImageSize = new System.Drawing.Size(16, 16);
		Objective_ImageList.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// Buttons_FlowLayoutPanel
		// 
		Buttons_FlowLayoutPanel.AutoSize = true;
		Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
		Buttons_FlowLayoutPanel.Controls.Add(Select_Button);
		Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
		Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
		Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(200, 374);
		Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
		Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(202, 36);
		Buttons_FlowLayoutPanel.TabIndex = 2;
		Buttons_FlowLayoutPanel.WrapContents = false;
		// 
		// Close_Button
		// 
		Close_Button.AutoSize = true;
		Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		Close_Button.DialogResult = DialogResult.Cancel;
		Close_Button.Location = new System.Drawing.Point(104, 3);
		Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
		Close_Button.Name = "Close_Button";
		Close_Button.Size = new System.Drawing.Size(95, 30);
		Close_Button.TabIndex = 1;
		Close_Button.Text = "&Close";
		Close_Button.UseVisualStyleBackColor = true;
		// 
		// Select_Button
		// 
		Select_Button.AutoSize = true;
		Select_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		Select_Button.Location = new System.Drawing.Point(3, 3);
		Select_Button.MinimumSize = new System.Drawing.Size(95, 30);
		Select_Button.Name = "Select_Button";
		Select_Button.Size = new System.Drawing.Size(95, 30);
		Select_Button.TabIndex = 0;
		Select_Button.Text = "&Select";
		Select_Button.UseVisualStyleBackColor = true;
		Select_Button.Click += Select_Button_Click;
		// 
		// Selection_Label
		// 
		Selection_Label.Anchor = AnchorStyles.Left;
		Selection_Label.AutoSize = true;
		Selection_Label.Location = new System.Drawing.Point(3, 384);
		Selection_Label.Margin = new Padding(3, 0, 30, 0);
		Selection_Label.Name = "Selection_Label";
		Selection_Label.Size = new System.Drawing.Size(124, 15);
		Selection_Label.TabIndex = 1;
		Selection_Label.Text = "                                       ";
		// 
		// DocTypeBrowse_Form
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = Close_Button;
		ClientSize = new System.Drawing.Size(405, 413);
		Controls.Add(Main_TableLayoutPanel);
		Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
		Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "DocTypeBrowse_Form";
		Text = "PriraTor - Select Objective Document Type";
		Load += DocTypeBrowseForm_Load;
		Main_TableLayoutPanel.ResumeLayout(false);
		Main_TableLayoutPanel.PerformLayout();
		Buttons_FlowLayoutPanel.ResumeLayout(false);
		Buttons_FlowLayoutPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}

	#endregion

	private TableLayoutPanel Main_TableLayoutPanel;
	private TreeView Objective_TreeView;
	private FlowLayoutPanel Buttons_FlowLayoutPanel;
	private Button Close_Button;
	private Button Select_Button;
	private Label Selection_Label;
	private ImageList Objective_ImageList;
}
