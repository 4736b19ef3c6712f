namespace PriraTor.Desktop.UI.WinForms
{
	internal partial class SecondaryViewer_Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox PageView_GroupBox;
		private System.Windows.Forms.Button PreviousPage_Button;
		private System.Windows.Forms.Button NextPage_Button;
		private System.Windows.Forms.Button Close_Button;
		private System.Windows.Forms.TextBox PageNumber_TextBox;
		private System.Windows.Forms.ToolTip Main_ToolTip;
		private System.Windows.Forms.ToolStrip Main_ToolStrip;
		private System.Windows.Forms.ToolStripButton Brightness_ToolStripButton;
		private System.Windows.Forms.ToolStripButton ZoomIn_ToolStripButton;
		private System.Windows.Forms.ToolStripButton ZoomOut_ToolStripButton;
		private System.Windows.Forms.ToolStripButton Crop_ToolStripButton;
		private System.Windows.Forms.ToolStripButton CropBorder_ToolStripButton;
		private System.Windows.Forms.ToolStripButton Undo_ToolStripButton;
		private System.Windows.Forms.ContextMenuStrip ImageView_ContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem cropImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem manualCropToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cropBordersToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem adjustImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem brightnessToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
		private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
		private System.Windows.Forms.Button Save_Button;
		private System.Windows.Forms.Panel Pages_Panel;
		public Drarivan.ImagXpressSdk.ImageXView Viewer_ImageXView;
		public Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
		private Drarivan.NotateXpressSdk.NotateXpress NotateXpress_Control;
		private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PageView_GroupBox = new System.Windows.Forms.GroupBox();
			this.Viewer_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(this.components);
			this.ImageView_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cropImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.manualCropToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cropBordersToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.adjustImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.brightnessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Main_ToolStrip = new System.Windows.Forms.ToolStrip();
			this.Undo_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.Brightness_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.ZoomIn_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.ZoomOut_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.Crop_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.CropBorder_ToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.PreviousPage_Button = new System.Windows.Forms.Button();
			this.NextPage_Button = new System.Windows.Forms.Button();
			this.Close_Button = new System.Windows.Forms.Button();
			this.PageNumber_TextBox = new System.Windows.Forms.TextBox();
			this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Save_Button = new System.Windows.Forms.Button();
			this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Pages_Panel = new System.Windows.Forms.Panel();
			this.ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(this.components);
			this.NotateXpress_Control = new Drarivan.NotateXpressSdk.NotateXpress(this.components);
			this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.PageView_GroupBox.SuspendLayout();
			this.ImageView_ContextMenuStrip.SuspendLayout();
			this.Main_ToolStrip.SuspendLayout();
			this.Buttons_FlowLayoutPanel.SuspendLayout();
			this.Pages_Panel.SuspendLayout();
			this.Main_TableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// PageView_GroupBox
			// 
			this.PageView_GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.Main_TableLayoutPanel.SetColumnSpan(this.PageView_GroupBox, 3);
			this.PageView_GroupBox.Controls.Add(this.Viewer_ImageXView);
			this.PageView_GroupBox.Controls.Add(this.Main_ToolStrip);
			this.PageView_GroupBox.Location = new System.Drawing.Point(3, 3);
			this.PageView_GroupBox.Name = "PageView_GroupBox";
			this.PageView_GroupBox.Size = new System.Drawing.Size(593, 459);
			this.PageView_GroupBox.TabIndex = 0;
			this.PageView_GroupBox.TabStop = false;
			this.PageView_GroupBox.Text = "Page View";
			// 
			// Viewer_ImageXView
			// 
			this.Viewer_ImageXView.AllowDrop = true;
			this.Viewer_ImageXView.AutoResize = DesignAutoResize;
			this.Viewer_ImageXView.AutoSize = true;
			this.Viewer_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Viewer_ImageXView.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Viewer_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Viewer_ImageXView.Location = new System.Drawing.Point(3, 24);
			this.Viewer_ImageXView.Name = "Viewer_ImageXView";
			this.Viewer_ImageXView.Size = new System.Drawing.Size(587, 393);
			this.Viewer_ImageXView.TabIndex = 3;
			this.Viewer_ImageXView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Viewer_ImageXView_KeyDown);
			this.Viewer_ImageXView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Viewer_ImageXView_MouseDown);
			this.Viewer_ImageXView.MouseEnter += new System.EventHandler(this.Viewer_ImageXView_MouseEnter);
			this.Viewer_ImageXView.MouseLeave += new System.EventHandler(this.Viewer_ImageXView_MouseLeave);
			this.Viewer_ImageXView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Viewer_ImageXView_MouseMove);
			this.Viewer_ImageXView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Viewer_ImageXView_MouseUp);
			// 
			// ImageView_ContextMenuStrip
			// 
			this.ImageView_ContextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.ImageView_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.cropImageToolStripMenuItem,
			this.zoomToolStripMenuItem,
			this.adjustImageToolStripMenuItem,
			this.undoToolStripMenuItem});
			this.ImageView_ContextMenuStrip.Name = "ImageView_ContextMenuStrip";
			this.ImageView_ContextMenuStrip.Size = new System.Drawing.Size(191, 132);
			// 
			// cropImageToolStripMenuItem
			// 
			this.cropImageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.manualCropToolStripMenuItem,
			this.cropBordersToolStripMenuItem1});
			this.cropImageToolStripMenuItem.Name = "cropImageToolStripMenuItem";
			this.cropImageToolStripMenuItem.Size = new System.Drawing.Size(190, 32);
			this.cropImageToolStripMenuItem.Text = "&Crop Image";
			// 
			// manualCropToolStripMenuItem
			// 
			this.manualCropToolStripMenuItem.Name = "manualCropToolStripMenuItem";
			this.manualCropToolStripMenuItem.Size = new System.Drawing.Size(219, 34);
			this.manualCropToolStripMenuItem.Text = "&Manual Crop";
			this.manualCropToolStripMenuItem.Click += new System.EventHandler(this.manualCropToolStripMenuItem_Click);
			// 
			// cropBordersToolStripMenuItem1
			// 
			this.cropBordersToolStripMenuItem1.Name = "cropBordersToolStripMenuItem1";
			this.cropBordersToolStripMenuItem1.Size = new System.Drawing.Size(219, 34);
			this.cropBordersToolStripMenuItem1.Text = "Crop &Borders";
			this.cropBordersToolStripMenuItem1.Click += new System.EventHandler(this.cropBordersToolStripMenuItem1_Click);
			// 
			// zoomToolStripMenuItem
			// 
			this.zoomToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.zoomInToolStripMenuItem,
			this.zoomOutToolStripMenuItem});
			this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
			this.zoomToolStripMenuItem.Size = new System.Drawing.Size(190, 32);
			this.zoomToolStripMenuItem.Text = "&Zoom";
			// 
			// zoomInToolStripMenuItem
			// 
			this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
			this.zoomInToolStripMenuItem.Size = new System.Drawing.Size(197, 34);
			this.zoomInToolStripMenuItem.Text = "Zoom &In";
			this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
			// 
			// zoomOutToolStripMenuItem
			// 
			this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
			this.zoomOutToolStripMenuItem.Size = new System.Drawing.Size(197, 34);
			this.zoomOutToolStripMenuItem.Text = "Zoom &Out";
			this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
			// 
			// adjustImageToolStripMenuItem
			// 
			this.adjustImageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.brightnessToolStripMenuItem});
			this.adjustImageToolStripMenuItem.Name = "adjustImageToolStripMenuItem";
			this.adjustImageToolStripMenuItem.Size = new System.Drawing.Size(190, 32);
			this.adjustImageToolStripMenuItem.Text = "&Adjust Image";
			// 
			// brightnessToolStripMenuItem
			// 
			this.brightnessToolStripMenuItem.Name = "brightnessToolStripMenuItem";
			this.brightnessToolStripMenuItem.Size = new System.Drawing.Size(196, 34);
			this.brightnessToolStripMenuItem.Text = "&Brightness";
			this.brightnessToolStripMenuItem.Click += new System.EventHandler(this.brightnessToolStripMenuItem_Click);
			// 
			// undoToolStripMenuItem
			// 
			this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
			this.undoToolStripMenuItem.Size = new System.Drawing.Size(190, 32);
			this.undoToolStripMenuItem.Text = "&Undo";
			this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
			// 
			// Main_ToolStrip
			// 
			this.Main_ToolStrip.AllowMerge = false;
			this.Main_ToolStrip.AutoSize = false;
			this.Main_ToolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.Main_ToolStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Main_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.Main_ToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.Main_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.Undo_ToolStripButton,
			this.Brightness_ToolStripButton,
			this.ZoomIn_ToolStripButton,
			this.ZoomOut_ToolStripButton,
			this.Crop_ToolStripButton,
			this.CropBorder_ToolStripButton});
			this.Main_ToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.Main_ToolStrip.Location = new System.Drawing.Point(3, 417);
			this.Main_ToolStrip.Name = "Main_ToolStrip";
			this.Main_ToolStrip.Size = new System.Drawing.Size(587, 39);
			this.Main_ToolStrip.TabIndex = 2;
			// 
			// Undo_ToolStripButton
			// 
			this.Undo_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Undo_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Undo;
			this.Undo_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Undo_ToolStripButton.Name = "Undo_ToolStripButton";
			this.Undo_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.Undo_ToolStripButton.ToolTipText = "Undo";
			this.Undo_ToolStripButton.Click += new System.EventHandler(this.Undo_ToolStripButton_Click);
			// 
			// Brightness_ToolStripButton
			// 
			this.Brightness_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Brightness_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Brightness_Transparent;
			this.Brightness_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Brightness_ToolStripButton.Name = "Brightness_ToolStripButton";
			this.Brightness_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.Brightness_ToolStripButton.ToolTipText = "Adjust Brightness and Colour Levels";
			this.Brightness_ToolStripButton.Click += new System.EventHandler(this.Brightness_ToolStripButton_Click);
			// 
			// ZoomIn_ToolStripButton
			// 
			this.ZoomIn_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomIn_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.ZoomIn;
			this.ZoomIn_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ZoomIn_ToolStripButton.Name = "ZoomIn_ToolStripButton";
			this.ZoomIn_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.ZoomIn_ToolStripButton.ToolTipText = "Zoom In";
			this.ZoomIn_ToolStripButton.Click += new System.EventHandler(this.ZoomIn_ToolStripButton_Click);
			// 
			// ZoomOut_ToolStripButton
			// 
			this.ZoomOut_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ZoomOut_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.ZoomOut;
			this.ZoomOut_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ZoomOut_ToolStripButton.Name = "ZoomOut_ToolStripButton";
			this.ZoomOut_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.ZoomOut_ToolStripButton.ToolTipText = "Zoom Out";
			this.ZoomOut_ToolStripButton.Click += new System.EventHandler(this.ZoomOut_ToolStripButton_Click);
			// 
			// Crop_ToolStripButton
			// 
			this.Crop_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Crop_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.Crop;
			this.Crop_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Crop_ToolStripButton.Name = "Crop_ToolStripButton";
			this.Crop_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.Crop_ToolStripButton.ToolTipText = "Crop";
			this.Crop_ToolStripButton.Click += new System.EventHandler(this.Crop_ToolStripButton_Click);
			// 
			// CropBorder_ToolStripButton
			// 
			this.CropBorder_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.CropBorder_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.CropBorder;
			this.CropBorder_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.CropBorder_ToolStripButton.Name = "CropBorder_ToolStripButton";
			this.CropBorder_ToolStripButton.Size = new System.Drawing.Size(34, 34);
			this.CropBorder_ToolStripButton.ToolTipText = "Crop Border";
			this.CropBorder_ToolStripButton.Click += new System.EventHandler(this.CropBorder_ToolStripButton_Click);
			// 
			// PreviousPage_Button
			// 
			this.PreviousPage_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.PreviousPage_Button.Enabled = false;
			this.PreviousPage_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PreviousPage_Button.Location = new System.Drawing.Point(20, 0);
			this.PreviousPage_Button.Name = "PreviousPage_Button";
			this.PreviousPage_Button.Size = new System.Drawing.Size(41, 34);
			this.PreviousPage_Button.TabIndex = 3;
			this.PreviousPage_Button.Text = "<";
			this.Main_ToolTip.SetToolTip(this.PreviousPage_Button, "Move To Previous Page");
			this.PreviousPage_Button.UseVisualStyleBackColor = true;
			this.PreviousPage_Button.Click += new System.EventHandler(this.PreviousPage_Button_Click);
			// 
			// NextPage_Button
			// 
			this.NextPage_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.NextPage_Button.Enabled = false;
			this.NextPage_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.NextPage_Button.Location = new System.Drawing.Point(116, 0);
			this.NextPage_Button.Margin = new System.Windows.Forms.Padding(3, 3, 100, 3);
			this.NextPage_Button.Name = "NextPage_Button";
			this.NextPage_Button.Size = new System.Drawing.Size(41, 34);
			this.NextPage_Button.TabIndex = 4;
			this.NextPage_Button.Text = ">";
			this.Main_ToolTip.SetToolTip(this.NextPage_Button, "Move To Next Page");
			this.NextPage_Button.UseVisualStyleBackColor = true;
			this.NextPage_Button.Click += new System.EventHandler(this.NextPage_Button_Click);
			// 
			// Close_Button
			// 
			this.Close_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Close_Button.AutoSize = true;
			this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close_Button.Location = new System.Drawing.Point(104, 3);
			this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Close_Button.Name = "Close_Button";
			this.Close_Button.Size = new System.Drawing.Size(95, 32);
			this.Close_Button.TabIndex = 0;
			this.Close_Button.Text = "&Close";
			this.Main_ToolTip.SetToolTip(this.Close_Button, "Close this screen");
			this.Close_Button.UseVisualStyleBackColor = true;
			this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
			// 
			// PageNumber_TextBox
			// 
			this.PageNumber_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.PageNumber_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageNumber_TextBox.Location = new System.Drawing.Point(67, 0);
			this.PageNumber_TextBox.Name = "PageNumber_TextBox";
			this.PageNumber_TextBox.Size = new System.Drawing.Size(43, 35);
			this.PageNumber_TextBox.TabIndex = 2;
			this.PageNumber_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Main_ToolTip.SetToolTip(this.PageNumber_TextBox, "Current Page Number");
			this.PageNumber_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PageNumber_TextBox_KeyPress);
			// 
			// Save_Button
			// 
			this.Save_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Save_Button.AutoSize = true;
			this.Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Save_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Save_Button.Location = new System.Drawing.Point(3, 3);
			this.Save_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Save_Button.Name = "Save_Button";
			this.Save_Button.Size = new System.Drawing.Size(95, 32);
			this.Save_Button.TabIndex = 1;
			this.Save_Button.Text = "&Save";
			this.Main_ToolTip.SetToolTip(this.Save_Button, "Save all changes and close this screen");
			this.Save_Button.UseVisualStyleBackColor = true;
			this.Save_Button.Click += new System.EventHandler(this.Save_Button_Click);
			// 
			// Buttons_FlowLayoutPanel
			// 
			this.Buttons_FlowLayoutPanel.AutoSize = true;
			this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Close_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Save_Button);
			this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(394, 468);
			this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
			this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(202, 38);
			this.Buttons_FlowLayoutPanel.TabIndex = 6;
			this.Buttons_FlowLayoutPanel.WrapContents = false;
			// 
			// Pages_Panel
			// 
			this.Pages_Panel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.Pages_Panel.Controls.Add(this.PageNumber_TextBox);
			this.Pages_Panel.Controls.Add(this.PreviousPage_Button);
			this.Pages_Panel.Controls.Add(this.NextPage_Button);
			this.Pages_Panel.Location = new System.Drawing.Point(210, 470);
			this.Pages_Panel.Name = "Pages_Panel";
			this.Pages_Panel.Size = new System.Drawing.Size(178, 36);
			this.Pages_Panel.TabIndex = 7;
			// 
			// NotateXpress_Control
			// 
			this.NotateXpress_Control.AllowPaint = true;
			this.NotateXpress_Control.FontScaling = Drarivan.NotateXpressSdk.FontScaling.Normal;
			this.NotateXpress_Control.ImagXpressLoad = true;
			this.NotateXpress_Control.ImagXpressSave = true;
			this.NotateXpress_Control.InteractMode = Drarivan.NotateXpressSdk.AnnotationMode.Edit;
			this.NotateXpress_Control.LineScaling = Drarivan.NotateXpressSdk.LineScaling.Normal;
			this.NotateXpress_Control.MultiLineEdit = false;
			this.NotateXpress_Control.RecalibrateXdpi = -1;
			this.NotateXpress_Control.RecalibrateYdpi = -1;
			this.NotateXpress_Control.ToolTipTimeEdit = 0;
			this.NotateXpress_Control.ToolTipTimeInteractive = 0;
			// 
			// Main_TableLayoutPanel
			// 
			this.Main_TableLayoutPanel.AutoSize = true;
			this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.ColumnCount = 3;
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Main_TableLayoutPanel.Controls.Add(this.PageView_GroupBox, 0, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 2, 2);
			this.Main_TableLayoutPanel.Controls.Add(this.Pages_Panel, 1, 2);
			this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			this.Main_TableLayoutPanel.RowCount = 3;
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.Size = new System.Drawing.Size(599, 509);
			this.Main_TableLayoutPanel.TabIndex = 8;
			// 
			// SecondaryViewer_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(599, 509);
			this.Controls.Add(this.Main_TableLayoutPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(615, 400);
			this.Name = "SecondaryViewer_Form";
			this.Text = "Secondary Viewer";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SecondaryViewer_Form_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SecondaryViewer_Form_FormClosed);
			this.Load += new System.EventHandler(this.SecondaryViewer_Form_Load);
			this.Shown += new System.EventHandler(this.SecondaryViewer_Form_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SecondaryViewer_Form_KeyDown);
			this.PageView_GroupBox.ResumeLayout(false);
			this.PageView_GroupBox.PerformLayout();
			this.ImageView_ContextMenuStrip.ResumeLayout(false);
			this.Main_ToolStrip.ResumeLayout(false);
			this.Main_ToolStrip.PerformLayout();
			this.Buttons_FlowLayoutPanel.ResumeLayout(false);
			this.Buttons_FlowLayoutPanel.PerformLayout();
			this.Pages_Panel.ResumeLayout(false);
			this.Pages_Panel.PerformLayout();
			this.Main_TableLayoutPanel.ResumeLayout(false);
			this.Main_TableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
