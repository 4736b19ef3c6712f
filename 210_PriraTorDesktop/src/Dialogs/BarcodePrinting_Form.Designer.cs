namespace PriraTor.Desktop.Dialogs
{
    partial class BarcodePrinting_Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriraTor.Desktop.Dialogs.BarcodePrinting_Form));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.BarcodeControls_GroupBox = new System.Windows.Forms.GroupBox();
            this.BarcodeControls_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Barcodes_ComboBox = new System.Windows.Forms.ComboBox();
            this.New_Button = new PriraTor.Desktop.Controls.IconButton();
            this.Copy_Button = new PriraTor.Desktop.Controls.IconButton();
            this.Rename_Button = new PriraTor.Desktop.Controls.IconButton();
            this.Delete_Button = new PriraTor.Desktop.Controls.IconButton();
            this.PrinterSettings_GroupBox = new System.Windows.Forms.GroupBox();
            this.PrinterSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.BarcodePrinter_Label = new System.Windows.Forms.Label();
            this.Delay_TextBox = new System.Windows.Forms.TextBox();
            this.Delay_CheckBox = new System.Windows.Forms.CheckBox();
            this.PrintVertically_CheckBox = new System.Windows.Forms.CheckBox();
            this.Copies_Label = new System.Windows.Forms.Label();
            this.BarcodePrinter_TextBox = new System.Windows.Forms.TextBox();
            this.BrowseForBarcodePrinter_Button = new System.Windows.Forms.Button();
            this.Copies_TextBox = new System.Windows.Forms.TextBox();
            this.Increment_CheckBox = new System.Windows.Forms.CheckBox();
            this.PercentWidthOfPage_TextBox = new System.Windows.Forms.TextBox();
            this.FormFeed_CheckBox = new System.Windows.Forms.CheckBox();
            this.PercentWidthOfPage_Label = new System.Windows.Forms.Label();
            this.XOffset_TextBox = new System.Windows.Forms.TextBox();
            this.YOffset_TextBox = new System.Windows.Forms.TextBox();
            this.XOffset_Label = new System.Windows.Forms.Label();
            this.YOffset_Label = new System.Windows.Forms.Label();
            this.BarcodeSettings_GoupBox = new System.Windows.Forms.GroupBox();
            this.BarcodeSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.BarcodeType_Label = new System.Windows.Forms.Label();
            this.BarcodeType_ComboBox = new System.Windows.Forms.ComboBox();
            this.BarcodeValue_Label = new System.Windows.Forms.Label();
            this.BarcodeValue_TextBox = new System.Windows.Forms.TextBox();
            this.BarcodeHeader_Label = new System.Windows.Forms.Label();
            this.BarcodeHeader_TextBox = new System.Windows.Forms.TextBox();
            this.EnableChecksum_CheckBox = new System.Windows.Forms.CheckBox();
            this.ModuloValue_Label = new System.Windows.Forms.Label();
            this.ModuloValue_TextBox = new System.Windows.Forms.TextBox();
            this.WeightingMask_Label = new System.Windows.Forms.Label();
            this.WeightingMask_TextBox = new System.Windows.Forms.TextBox();
            this.BarcodePart2_TextBox = new System.Windows.Forms.TextBox();
            this.ChecksumValue_TextBox = new System.Windows.Forms.TextBox();
            this.SizingOptions_GroupBox = new System.Windows.Forms.GroupBox();
            this.BarcodeSettings_TablessTabControl = new PriraTor.Desktop.Controls.TablessTabControl();
            this.Settings1D_TabPage = new System.Windows.Forms.TabPage();
            this.Settings2D_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.TextFontSize1D_TextBox = new System.Windows.Forms.TextBox();
            this.ValueGap1D_TextBox = new System.Windows.Forms.TextBox();
            this.MinimumBarSize1D_TextBox = new System.Windows.Forms.TextBox();
            this.Height1D_Label = new System.Windows.Forms.Label();
            this.MinimumBarSize1D_Label = new System.Windows.Forms.Label();
            this.ValueGap1D_Label = new System.Windows.Forms.Label();
            this.TextFontSize1D_Label = new System.Windows.Forms.Label();
            this.Height1D_TextBox = new System.Windows.Forms.TextBox();
            this.Settings2D_TabPage = new System.Windows.Forms.TabPage();
            this.Settings3D_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ErrorCorrection2D_TextBox = new System.Windows.Forms.TextBox();
            this.Rows2D_TextBox = new System.Windows.Forms.TextBox();
            this.Columns2D_TextBox = new System.Windows.Forms.TextBox();
            this.Width2D_TextBox = new System.Windows.Forms.TextBox();
            this.Height2D_TextBox = new System.Windows.Forms.TextBox();
            this.TextFontSize2D_TextBox = new System.Windows.Forms.TextBox();
            this.TextFontSize2D_Label = new System.Windows.Forms.Label();
            this.Height2D_Label = new System.Windows.Forms.Label();
            this.Width2D_Label = new System.Windows.Forms.Label();
            this.Columns2D_Label = new System.Windows.Forms.Label();
            this.Rows2D_Label = new System.Windows.Forms.Label();
            this.ErrorCorrection2D_Label = new System.Windows.Forms.Label();
            this.AttachmentSettings_GroupBox = new System.Windows.Forms.GroupBox();
            this.AttachmentSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.AttachBarcode_CheckBox = new System.Windows.Forms.CheckBox();
            this.AttachmentXOffset_Label = new System.Windows.Forms.Label();
            this.AttachmentYOffset_Label = new System.Windows.Forms.Label();
            this.AttachmentXOffset_TextBox = new System.Windows.Forms.TextBox();
            this.AttachmentYOffset_TextBox = new System.Windows.Forms.TextBox();
            this.Attach_Button = new System.Windows.Forms.Button();
            this.ImportExportButtons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Print_Button = new System.Windows.Forms.Button();
            this.Coversheet_Button = new System.Windows.Forms.Button();
            this.Import_Button = new System.Windows.Forms.Button();
            this.ExportImage_Button = new System.Windows.Forms.Button();
            this.Automation_ComboBox = new System.Windows.Forms.ComboBox();
            this.Preview_GroupBox = new System.Windows.Forms.GroupBox();
            this.Preview_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(this.components);
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Close_Button = new System.Windows.Forms.Button();
            this.Save_Button = new System.Windows.Forms.Button();
            this.FitToPreview_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(this.components);
            this.Form_MenuStrip = new System.Windows.Forms.MenuStrip();
            this.adminToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licensingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel.SuspendLayout();
            this.BarcodeControls_GroupBox.SuspendLayout();
            this.BarcodeControls_FlowLayoutPanel.SuspendLayout();
            this.PrinterSettings_GroupBox.SuspendLayout();
            this.PrinterSettings_TableLayoutPanel.SuspendLayout();
            this.BarcodeSettings_GoupBox.SuspendLayout();
            this.BarcodeSettings_TableLayoutPanel.SuspendLayout();
            this.SizingOptions_GroupBox.SuspendLayout();
            this.BarcodeSettings_TablessTabControl.SuspendLayout();
            this.Settings1D_TabPage.SuspendLayout();
            this.Settings2D_TableLayoutPanel.SuspendLayout();
            this.Settings2D_TabPage.SuspendLayout();
            this.Settings3D_TableLayoutPanel.SuspendLayout();
            this.AttachmentSettings_GroupBox.SuspendLayout();
            this.AttachmentSettings_TableLayoutPanel.SuspendLayout();
            this.ImportExportButtons_FlowLayoutPanel.SuspendLayout();
            this.Preview_GroupBox.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Form_MenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 3;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 98.42209F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1.577909F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.Controls.Add(this.BarcodeControls_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.PrinterSettings_GroupBox, 2, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.BarcodeSettings_GoupBox, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.AttachmentSettings_GroupBox, 2, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.ImportExportButtons_FlowLayoutPanel, 0, 5);
            this.Main_TableLayoutPanel.Controls.Add(this.Preview_GroupBox, 0, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 1, 5);
            this.Main_TableLayoutPanel.Controls.Add(this.FitToPreview_CheckBox, 2, 4);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 6;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(846, 489);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodeControls_GroupBox
            // 
            this.BarcodeControls_GroupBox.AutoSize = true;
            this.BarcodeControls_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.BarcodeControls_GroupBox, 3);
            this.BarcodeControls_GroupBox.Controls.Add(this.BarcodeControls_FlowLayoutPanel);
            this.BarcodeControls_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodeControls_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.BarcodeControls_GroupBox.Name = "BarcodeControls_GroupBox";
            this.BarcodeControls_GroupBox.Size = new System.Drawing.Size(840, 67);
            this.BarcodeControls_GroupBox.TabIndex = 0;
            this.BarcodeControls_GroupBox.TabStop = false;
            // 
            // BarcodeControls_FlowLayoutPanel
            // 
            this.BarcodeControls_FlowLayoutPanel.AutoSize = true;
            this.BarcodeControls_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BarcodeControls_FlowLayoutPanel.Controls.Add(this.Barcodes_ComboBox);
            this.BarcodeControls_FlowLayoutPanel.Controls.Add(this.New_Button);
            this.BarcodeControls_FlowLayoutPanel.Controls.Add(this.Copy_Button);
            this.BarcodeControls_FlowLayoutPanel.Controls.Add(this.Rename_Button);
            this.BarcodeControls_FlowLayoutPanel.Controls.Add(this.Delete_Button);
            this.BarcodeControls_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodeControls_FlowLayoutPanel.Location = new System.Drawing.Point(3, 24);
            this.BarcodeControls_FlowLayoutPanel.Name = "BarcodeControls_FlowLayoutPanel";
            this.BarcodeControls_FlowLayoutPanel.Size = new System.Drawing.Size(834, 40);
            this.BarcodeControls_FlowLayoutPanel.TabIndex = 0;
            // 
            // Barcodes_ComboBox
            // 
            this.Barcodes_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Barcodes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Barcodes_ComboBox.FormattingEnabled = true;
            this.Barcodes_ComboBox.Location = new System.Drawing.Point(3, 7);
            this.Barcodes_ComboBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.Barcodes_ComboBox.Name = "Barcodes_ComboBox";
            this.Barcodes_ComboBox.Size = new System.Drawing.Size(384, 30);
            this.Barcodes_ComboBox.TabIndex = 0;
            this.Barcodes_ComboBox.SelectedIndexChanged += new System.EventHandler(this.Barcodes_ComboBox_SelectedIndexChanged);
            // 
            // New_Button
            // 
            this.New_Button.AutoSize = true;
            this.New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.New_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("New_Button.Icon")));
            this.New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.New_Button.IconMargin = 6;
            this.New_Button.IconSize = 16;
            this.New_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.New_Button.Location = new System.Drawing.Point(393, 3);
            this.New_Button.MinimumSize = new System.Drawing.Size(70, 28);
            this.New_Button.Name = "New_Button";
            this.New_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            this.New_Button.Size = new System.Drawing.Size(83, 32);
            this.New_Button.TabIndex = 1;
            this.New_Button.Text = "&New";
            this.New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Main_ToolTip.SetToolTip(this.New_Button, "Create a new set of barcode settings.");
            this.New_Button.UseVisualStyleBackColor = true;
            this.New_Button.Click += new System.EventHandler(this.New_Button_Click);
            // 
            // Copy_Button
            // 
            this.Copy_Button.AutoSize = true;
            this.Copy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Copy_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Copy_Button.Icon")));
            this.Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.Copy_Button.IconMargin = 6;
            this.Copy_Button.IconSize = 16;
            this.Copy_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Copy_Button.Location = new System.Drawing.Point(482, 3);
            this.Copy_Button.MinimumSize = new System.Drawing.Size(70, 28);
            this.Copy_Button.Name = "Copy_Button";
            this.Copy_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            this.Copy_Button.Size = new System.Drawing.Size(89, 32);
            this.Copy_Button.TabIndex = 2;
            this.Copy_Button.Text = "Cop&y";
            this.Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Main_ToolTip.SetToolTip(this.Copy_Button, "Copy current barcode settings to a new record.");
            this.Copy_Button.UseVisualStyleBackColor = true;
            this.Copy_Button.Click += new System.EventHandler(this.Copy_Button_Click);
            // 
            // Rename_Button
            // 
            this.Rename_Button.AutoSize = true;
            this.Rename_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Rename_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Rename_Button.Icon")));
            this.Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.Rename_Button.IconMargin = 6;
            this.Rename_Button.IconSize = 16;
            this.Rename_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Rename_Button.Location = new System.Drawing.Point(577, 3);
            this.Rename_Button.MinimumSize = new System.Drawing.Size(70, 28);
            this.Rename_Button.Name = "Rename_Button";
            this.Rename_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            this.Rename_Button.Size = new System.Drawing.Size(114, 32);
            this.Rename_Button.TabIndex = 3;
            this.Rename_Button.Text = "Rename";
            this.Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Main_ToolTip.SetToolTip(this.Rename_Button, "Rename the selected KFI type");
            this.Rename_Button.UseVisualStyleBackColor = true;
            this.Rename_Button.Click += new System.EventHandler(this.Rename_Button_Click);
            // 
            // Delete_Button
            // 
            this.Delete_Button.AutoSize = true;
            this.Delete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Delete_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("Delete_Button.Icon")));
            this.Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.Delete_Button.IconMargin = 6;
            this.Delete_Button.IconSize = 16;
            this.Delete_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Delete_Button.Location = new System.Drawing.Point(697, 3);
            this.Delete_Button.MinimumSize = new System.Drawing.Size(70, 28);
            this.Delete_Button.Name = "Delete_Button";
            this.Delete_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            this.Delete_Button.Size = new System.Drawing.Size(99, 32);
            this.Delete_Button.TabIndex = 4;
            this.Delete_Button.Text = "&Delete";
            this.Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Main_ToolTip.SetToolTip(this.Delete_Button, "Delete the current barcode settings.");
            this.Delete_Button.UseVisualStyleBackColor = true;
            this.Delete_Button.Click += new System.EventHandler(this.Delete_Button_Click);
            // 
            // PrinterSettings_GroupBox
            // 
            this.PrinterSettings_GroupBox.AutoSize = true;
            this.PrinterSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PrinterSettings_GroupBox.Controls.Add(this.PrinterSettings_TableLayoutPanel);
            this.PrinterSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrinterSettings_GroupBox.Location = new System.Drawing.Point(547, 76);
            this.PrinterSettings_GroupBox.Name = "PrinterSettings_GroupBox";
            this.Main_TableLayoutPanel.SetRowSpan(this.PrinterSettings_GroupBox, 2);
            this.PrinterSettings_GroupBox.Size = new System.Drawing.Size(296, 317);
            this.PrinterSettings_GroupBox.TabIndex = 3;
            this.PrinterSettings_GroupBox.TabStop = false;
            this.PrinterSettings_GroupBox.Text = "Printer Settings";
            // 
            // PrinterSettings_TableLayoutPanel
            // 
            this.PrinterSettings_TableLayoutPanel.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PrinterSettings_TableLayoutPanel.ColumnCount = 5;
            this.PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.BarcodePrinter_Label, 0, 0);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.Delay_TextBox, 1, 8);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.Delay_CheckBox, 0, 8);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.PrintVertically_CheckBox, 0, 6);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.Copies_Label, 0, 2);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.BarcodePrinter_TextBox, 0, 1);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.BrowseForBarcodePrinter_Button, 4, 1);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.Copies_TextBox, 1, 2);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.Increment_CheckBox, 0, 9);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.PercentWidthOfPage_TextBox, 2, 10);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.FormFeed_CheckBox, 0, 3);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.PercentWidthOfPage_Label, 0, 10);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.XOffset_TextBox, 4, 2);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.YOffset_TextBox, 4, 3);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.XOffset_Label, 2, 2);
            this.PrinterSettings_TableLayoutPanel.Controls.Add(this.YOffset_Label, 2, 3);
            this.PrinterSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PrinterSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            this.PrinterSettings_TableLayoutPanel.Name = "PrinterSettings_TableLayoutPanel";
            this.PrinterSettings_TableLayoutPanel.RowCount = 12;
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.PrinterSettings_TableLayoutPanel.Size = new System.Drawing.Size(290, 290);
            this.PrinterSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodePrinter_Label
            // 
            this.BarcodePrinter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BarcodePrinter_Label.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.BarcodePrinter_Label, 2);
            this.BarcodePrinter_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BarcodePrinter_Label.Location = new System.Drawing.Point(3, 0);
            this.BarcodePrinter_Label.Name = "BarcodePrinter_Label";
            this.BarcodePrinter_Label.Size = new System.Drawing.Size(135, 22);
            this.BarcodePrinter_Label.TabIndex = 0;
            this.BarcodePrinter_Label.Text = "Barcode Printer";
            // 
            // Delay_TextBox
            // 
            this.Delay_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Delay_TextBox.Enabled = false;
            this.Delay_TextBox.Location = new System.Drawing.Point(91, 159);
            this.Delay_TextBox.Name = "Delay_TextBox";
            this.Delay_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Delay_TextBox.TabIndex = 12;
            this.Delay_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Delay_TextBox, "Delay value (in seconds)");
            this.Delay_TextBox.TextChanged += new System.EventHandler(this.Delay_TextBox_TextChanged);
            this.Delay_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PositiveInteger_TextBox_KeyPress);
            // 
            // Delay_CheckBox
            // 
            this.Delay_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Delay_CheckBox.AutoSize = true;
            this.Delay_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Delay_CheckBox.Location = new System.Drawing.Point(3, 160);
            this.Delay_CheckBox.Name = "Delay_CheckBox";
            this.Delay_CheckBox.Size = new System.Drawing.Size(82, 26);
            this.Delay_CheckBox.TabIndex = 11;
            this.Delay_CheckBox.Text = "Delay";
            this.Main_ToolTip.SetToolTip(this.Delay_CheckBox, "Slows down the printing of multiple pages by the set amount of seconds (useful on" +
        " older printers)");
            this.Delay_CheckBox.UseVisualStyleBackColor = true;
            this.Delay_CheckBox.CheckedChanged += new System.EventHandler(this.Delay_CheckBox_CheckedChanged);
            // 
            // PrintVertically_CheckBox
            // 
            this.PrintVertically_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PrintVertically_CheckBox.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.PrintVertically_CheckBox, 2);
            this.PrintVertically_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PrintVertically_CheckBox.Location = new System.Drawing.Point(3, 127);
            this.PrintVertically_CheckBox.Name = "PrintVertically_CheckBox";
            this.PrintVertically_CheckBox.Size = new System.Drawing.Size(151, 26);
            this.PrintVertically_CheckBox.TabIndex = 10;
            this.PrintVertically_CheckBox.Text = "Print Vertically";
            this.Main_ToolTip.SetToolTip(this.PrintVertically_CheckBox, "Print as Protrait (Vertically) or Landscape (Horizontally)");
            this.PrintVertically_CheckBox.UseVisualStyleBackColor = true;
            this.PrintVertically_CheckBox.CheckedChanged += new System.EventHandler(this.PrintVertically_CheckBox_CheckedChanged);
            // 
            // Copies_Label
            // 
            this.Copies_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Copies_Label.AutoSize = true;
            this.Copies_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Copies_Label.Location = new System.Drawing.Point(3, 62);
            this.Copies_Label.Name = "Copies_Label";
            this.Copies_Label.Size = new System.Drawing.Size(71, 22);
            this.Copies_Label.TabIndex = 3;
            this.Copies_Label.Text = "Copies:";
            // 
            // BarcodePrinter_TextBox
            // 
            this.BarcodePrinter_TextBox.BackColor = System.Drawing.Color.White;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.BarcodePrinter_TextBox, 4);
            this.BarcodePrinter_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodePrinter_TextBox.Location = new System.Drawing.Point(3, 25);
            this.BarcodePrinter_TextBox.Name = "BarcodePrinter_TextBox";
            this.BarcodePrinter_TextBox.ReadOnly = true;
            this.BarcodePrinter_TextBox.Size = new System.Drawing.Size(237, 28);
            this.BarcodePrinter_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.BarcodePrinter_TextBox, "Name of the selected printer");
            this.BarcodePrinter_TextBox.TextChanged += new System.EventHandler(this.BarcodePrinter_TextBox_TextChanged);
            // 
            // BrowseForBarcodePrinter_Button
            // 
            this.BrowseForBarcodePrinter_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BrowseForBarcodePrinter_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BrowseForBarcodePrinter_Button.Location = new System.Drawing.Point(246, 27);
            this.BrowseForBarcodePrinter_Button.Name = "BrowseForBarcodePrinter_Button";
            this.BrowseForBarcodePrinter_Button.Size = new System.Drawing.Size(35, 23);
            this.BrowseForBarcodePrinter_Button.TabIndex = 2;
            this.BrowseForBarcodePrinter_Button.Text = "...";
            this.Main_ToolTip.SetToolTip(this.BrowseForBarcodePrinter_Button, "Browse and select a printer");
            this.BrowseForBarcodePrinter_Button.UseVisualStyleBackColor = true;
            this.BrowseForBarcodePrinter_Button.Click += new System.EventHandler(this.BrowseForBarcodePrinter_Button_Click);
            // 
            // Copies_TextBox
            // 
            this.Copies_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.Copies_TextBox.Location = new System.Drawing.Point(91, 59);
            this.Copies_TextBox.MaximumSize = new System.Drawing.Size(40, 20);
            this.Copies_TextBox.Name = "Copies_TextBox";
            this.Copies_TextBox.Size = new System.Drawing.Size(40, 20);
            this.Copies_TextBox.TabIndex = 4;
            this.Copies_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Copies_TextBox, "Number of copies to print");
            this.Copies_TextBox.TextChanged += new System.EventHandler(this.Copies_TextBox_TextChanged);
            this.Copies_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PositiveInteger_TextBox_KeyPress);
            // 
            // Increment_CheckBox
            // 
            this.Increment_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Increment_CheckBox.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.Increment_CheckBox, 2);
            this.Increment_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Increment_CheckBox.Location = new System.Drawing.Point(3, 193);
            this.Increment_CheckBox.Name = "Increment_CheckBox";
            this.Increment_CheckBox.Size = new System.Drawing.Size(114, 26);
            this.Increment_CheckBox.TabIndex = 13;
            this.Increment_CheckBox.Text = "Increment";
            this.Main_ToolTip.SetToolTip(this.Increment_CheckBox, "Add an incrementing suffix to the barcode value (when printing multiple copies)");
            this.Increment_CheckBox.UseVisualStyleBackColor = true;
            this.Increment_CheckBox.CheckedChanged += new System.EventHandler(this.Increment_CheckBox_CheckedChanged);
            // 
            // PercentWidthOfPage_TextBox
            // 
            this.PercentWidthOfPage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PercentWidthOfPage_TextBox.Location = new System.Drawing.Point(160, 225);
            this.PercentWidthOfPage_TextBox.Name = "PercentWidthOfPage_TextBox";
            this.PercentWidthOfPage_TextBox.Size = new System.Drawing.Size(40, 28);
            this.PercentWidthOfPage_TextBox.TabIndex = 15;
            this.PercentWidthOfPage_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.PercentWidthOfPage_TextBox, "Resize the barcode to take up a set percentage of the page. Default is \'-1\' wihch " +
        "will attempt to auto-size the barcode");
            this.PercentWidthOfPage_TextBox.TextChanged += new System.EventHandler(this.PercentWidthOfPage_TextBox_TextChanged);
            this.PercentWidthOfPage_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PercentWidthOfPage_TextBox_KeyPress);
            // 
            // FormFeed_CheckBox
            // 
            this.FormFeed_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FormFeed_CheckBox.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.FormFeed_CheckBox, 2);
            this.FormFeed_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FormFeed_CheckBox.Location = new System.Drawing.Point(3, 94);
            this.FormFeed_CheckBox.Name = "FormFeed_CheckBox";
            this.FormFeed_CheckBox.Size = new System.Drawing.Size(123, 26);
            this.FormFeed_CheckBox.TabIndex = 7;
            this.FormFeed_CheckBox.Text = "Form Feed";
            this.Main_ToolTip.SetToolTip(this.FormFeed_CheckBox, "Print an extra blank page between barcodes.");
            this.FormFeed_CheckBox.UseVisualStyleBackColor = true;
            this.FormFeed_CheckBox.CheckedChanged += new System.EventHandler(this.FormFeed_CheckBox_CheckedChanged);
            // 
            // PercentWidthOfPage_Label
            // 
            this.PercentWidthOfPage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PercentWidthOfPage_Label.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.PercentWidthOfPage_Label, 2);
            this.PercentWidthOfPage_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PercentWidthOfPage_Label.Location = new System.Drawing.Point(3, 228);
            this.PercentWidthOfPage_Label.Name = "PercentWidthOfPage_Label";
            this.PercentWidthOfPage_Label.Size = new System.Drawing.Size(149, 22);
            this.PercentWidthOfPage_Label.TabIndex = 14;
            this.PercentWidthOfPage_Label.Text = "% Width of Page:";
            // 
            // XOffset_TextBox
            // 
            this.XOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.XOffset_TextBox.Location = new System.Drawing.Point(246, 59);
            this.XOffset_TextBox.Name = "XOffset_TextBox";
            this.XOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            this.XOffset_TextBox.TabIndex = 6;
            this.XOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.XOffset_TextBox, "Number of pixels to offset from the left of the printed page (e.g 200)");
            this.XOffset_TextBox.TextChanged += new System.EventHandler(this.XOffet_TextBox_TextChanged);
            this.XOffset_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            // 
            // YOffset_TextBox
            // 
            this.YOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.YOffset_TextBox.Location = new System.Drawing.Point(246, 93);
            this.YOffset_TextBox.Name = "YOffset_TextBox";
            this.YOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            this.YOffset_TextBox.TabIndex = 9;
            this.YOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.YOffset_TextBox, "Number of pixels to offset from the top ot the printed page (e.g 200)");
            this.YOffset_TextBox.TextChanged += new System.EventHandler(this.YOffset_TextBox_TextChanged);
            this.YOffset_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            // 
            // XOffset_Label
            // 
            this.XOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.XOffset_Label.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.XOffset_Label, 2);
            this.XOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.XOffset_Label.Location = new System.Drawing.Point(160, 62);
            this.XOffset_Label.Name = "XOffset_Label";
            this.XOffset_Label.Size = new System.Drawing.Size(80, 22);
            this.XOffset_Label.TabIndex = 5;
            this.XOffset_Label.Text = "X Offset:";
            // 
            // YOffset_Label
            // 
            this.YOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.YOffset_Label.AutoSize = true;
            this.PrinterSettings_TableLayoutPanel.SetColumnSpan(this.YOffset_Label, 2);
            this.YOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.YOffset_Label.Location = new System.Drawing.Point(160, 96);
            this.YOffset_Label.Name = "YOffset_Label";
            this.YOffset_Label.Size = new System.Drawing.Size(80, 22);
            this.YOffset_Label.TabIndex = 8;
            this.YOffset_Label.Text = "Y Offset:";
            // 
            // BarcodeSettings_GoupBox
            // 
            this.BarcodeSettings_GoupBox.AutoSize = true;
            this.BarcodeSettings_GoupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.BarcodeSettings_GoupBox, 2);
            this.BarcodeSettings_GoupBox.Controls.Add(this.BarcodeSettings_TableLayoutPanel);
            this.BarcodeSettings_GoupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodeSettings_GoupBox.Location = new System.Drawing.Point(3, 76);
            this.BarcodeSettings_GoupBox.Name = "BarcodeSettings_GoupBox";
            this.Main_TableLayoutPanel.SetRowSpan(this.BarcodeSettings_GoupBox, 2);
            this.BarcodeSettings_GoupBox.Size = new System.Drawing.Size(538, 317);
            this.BarcodeSettings_GoupBox.TabIndex = 2;
            this.BarcodeSettings_GoupBox.TabStop = false;
            this.BarcodeSettings_GoupBox.Text = "Barcode Settings";
            // 
            // BarcodeSettings_TableLayoutPanel
            // 
            this.BarcodeSettings_TableLayoutPanel.AutoSize = true;
            this.BarcodeSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BarcodeSettings_TableLayoutPanel.ColumnCount = 5;
            this.BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeType_Label, 0, 1);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeType_ComboBox, 0, 2);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeValue_Label, 0, 3);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeValue_TextBox, 0, 4);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeHeader_Label, 0, 5);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodeHeader_TextBox, 0, 6);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.EnableChecksum_CheckBox, 0, 7);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.ModuloValue_Label, 0, 8);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.ModuloValue_TextBox, 1, 8);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.WeightingMask_Label, 0, 9);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.WeightingMask_TextBox, 1, 9);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.BarcodePart2_TextBox, 2, 4);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.ChecksumValue_TextBox, 3, 4);
            this.BarcodeSettings_TableLayoutPanel.Controls.Add(this.SizingOptions_GroupBox, 4, 0);
            this.BarcodeSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodeSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            this.BarcodeSettings_TableLayoutPanel.Name = "BarcodeSettings_TableLayoutPanel";
            this.BarcodeSettings_TableLayoutPanel.RowCount = 11;
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BarcodeSettings_TableLayoutPanel.Size = new System.Drawing.Size(532, 290);
            this.BarcodeSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodeType_Label
            // 
            this.BarcodeType_Label.AutoSize = true;
            this.BarcodeType_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BarcodeType_Label.Location = new System.Drawing.Point(3, 0);
            this.BarcodeType_Label.Name = "BarcodeType_Label";
            this.BarcodeType_Label.Size = new System.Drawing.Size(123, 22);
            this.BarcodeType_Label.TabIndex = 0;
            this.BarcodeType_Label.Text = "Barcode Type";
            // 
            // BarcodeType_ComboBox
            // 
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.BarcodeType_ComboBox, 2);
            this.BarcodeType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BarcodeType_ComboBox.FormattingEnabled = true;
            this.BarcodeType_ComboBox.Location = new System.Drawing.Point(3, 25);
            this.BarcodeType_ComboBox.Name = "BarcodeType_ComboBox";
            this.BarcodeType_ComboBox.Size = new System.Drawing.Size(194, 30);
            this.BarcodeType_ComboBox.TabIndex = 1;
            this.BarcodeType_ComboBox.SelectedIndexChanged += new System.EventHandler(this.BarcodeType_ComboBox_SelectedIndexChanged);
            // 
            // BarcodeValue_Label
            // 
            this.BarcodeValue_Label.AutoSize = true;
            this.BarcodeValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BarcodeValue_Label.Location = new System.Drawing.Point(3, 58);
            this.BarcodeValue_Label.Name = "BarcodeValue_Label";
            this.BarcodeValue_Label.Size = new System.Drawing.Size(128, 22);
            this.BarcodeValue_Label.TabIndex = 2;
            this.BarcodeValue_Label.Text = "Barcode Value";
            // 
            // BarcodeValue_TextBox
            // 
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.BarcodeValue_TextBox, 2);
            this.BarcodeValue_TextBox.Location = new System.Drawing.Point(3, 83);
            this.BarcodeValue_TextBox.Name = "BarcodeValue_TextBox";
            this.BarcodeValue_TextBox.Size = new System.Drawing.Size(177, 28);
            this.BarcodeValue_TextBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.BarcodeValue_TextBox, "The text value to be converted into a barcode");
            this.BarcodeValue_TextBox.TextChanged += new System.EventHandler(this.BarcodeValue_TextBox_TextChanged);
            this.BarcodeValue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            this.BarcodeValue_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // BarcodeHeader_Label
            // 
            this.BarcodeHeader_Label.AutoSize = true;
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.BarcodeHeader_Label, 2);
            this.BarcodeHeader_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BarcodeHeader_Label.Location = new System.Drawing.Point(3, 114);
            this.BarcodeHeader_Label.Name = "BarcodeHeader_Label";
            this.BarcodeHeader_Label.Size = new System.Drawing.Size(225, 22);
            this.BarcodeHeader_Label.TabIndex = 6;
            this.BarcodeHeader_Label.Text = "Barcode Header (Optional)";
            // 
            // BarcodeHeader_TextBox
            // 
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.BarcodeHeader_TextBox, 4);
            this.BarcodeHeader_TextBox.Location = new System.Drawing.Point(3, 139);
            this.BarcodeHeader_TextBox.Name = "BarcodeHeader_TextBox";
            this.BarcodeHeader_TextBox.Size = new System.Drawing.Size(318, 28);
            this.BarcodeHeader_TextBox.TabIndex = 7;
            this.Main_ToolTip.SetToolTip(this.BarcodeHeader_TextBox, "Optional text to appear above the barcode");
            this.BarcodeHeader_TextBox.TextChanged += new System.EventHandler(this.BarcodeHeader_TextBox_TextChanged);
            this.BarcodeHeader_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            this.BarcodeHeader_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // EnableChecksum_CheckBox
            // 
            this.EnableChecksum_CheckBox.AutoSize = true;
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.EnableChecksum_CheckBox, 2);
            this.EnableChecksum_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EnableChecksum_CheckBox.Location = new System.Drawing.Point(3, 173);
            this.EnableChecksum_CheckBox.Name = "EnableChecksum_CheckBox";
            this.EnableChecksum_CheckBox.Size = new System.Drawing.Size(181, 26);
            this.EnableChecksum_CheckBox.TabIndex = 8;
            this.EnableChecksum_CheckBox.Text = "Enable Checksum";
            this.EnableChecksum_CheckBox.UseVisualStyleBackColor = true;
            this.EnableChecksum_CheckBox.CheckedChanged += new System.EventHandler(this.EnableChecksum_CheckBox_CheckedChanged);
            // 
            // ModuloValue_Label
            // 
            this.ModuloValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ModuloValue_Label.AutoSize = true;
            this.ModuloValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ModuloValue_Label.Location = new System.Drawing.Point(3, 208);
            this.ModuloValue_Label.Name = "ModuloValue_Label";
            this.ModuloValue_Label.Size = new System.Drawing.Size(124, 22);
            this.ModuloValue_Label.TabIndex = 9;
            this.ModuloValue_Label.Text = "Modulo Value:";
            // 
            // ModuloValue_TextBox
            // 
            this.ModuloValue_TextBox.Location = new System.Drawing.Point(151, 205);
            this.ModuloValue_TextBox.Name = "ModuloValue_TextBox";
            this.ModuloValue_TextBox.Size = new System.Drawing.Size(50, 28);
            this.ModuloValue_TextBox.TabIndex = 10;
            this.Main_ToolTip.SetToolTip(this.ModuloValue_TextBox, "Modulo value used for creating the checksum");
            this.ModuloValue_TextBox.TextChanged += new System.EventHandler(this.ModuloValue_TextBox_TextChanged);
            this.ModuloValue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            this.ModuloValue_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // WeightingMask_Label
            // 
            this.WeightingMask_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.WeightingMask_Label.AutoSize = true;
            this.WeightingMask_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.WeightingMask_Label.Location = new System.Drawing.Point(3, 242);
            this.WeightingMask_Label.Name = "WeightingMask_Label";
            this.WeightingMask_Label.Size = new System.Drawing.Size(142, 22);
            this.WeightingMask_Label.TabIndex = 11;
            this.WeightingMask_Label.Text = "Weighting Mask:";
            // 
            // WeightingMask_TextBox
            // 
            this.BarcodeSettings_TableLayoutPanel.SetColumnSpan(this.WeightingMask_TextBox, 3);
            this.WeightingMask_TextBox.Location = new System.Drawing.Point(151, 239);
            this.WeightingMask_TextBox.Name = "WeightingMask_TextBox";
            this.WeightingMask_TextBox.Size = new System.Drawing.Size(166, 28);
            this.WeightingMask_TextBox.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.WeightingMask_TextBox, "Weighting mask used against the barcode value. Digits and Letters only are allowe" +
        "d. Alpha characters are used in place of values from 10-35");
            this.WeightingMask_TextBox.TextChanged += new System.EventHandler(this.WeightingMask_TextBox_TextChanged);
            this.WeightingMask_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            this.WeightingMask_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // BarcodePart2_TextBox
            // 
            this.BarcodePart2_TextBox.Location = new System.Drawing.Point(234, 83);
            this.BarcodePart2_TextBox.Name = "BarcodePart2_TextBox";
            this.BarcodePart2_TextBox.Size = new System.Drawing.Size(32, 28);
            this.BarcodePart2_TextBox.TabIndex = 4;
            this.Main_ToolTip.SetToolTip(this.BarcodePart2_TextBox, "The barcode increment value");
            this.BarcodePart2_TextBox.TextChanged += new System.EventHandler(this.BarcodePart2_TextBox_TextChanged);
            this.BarcodePart2_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            this.BarcodePart2_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // ChecksumValue_TextBox
            // 
            this.ChecksumValue_TextBox.Location = new System.Drawing.Point(272, 83);
            this.ChecksumValue_TextBox.Name = "ChecksumValue_TextBox";
            this.ChecksumValue_TextBox.Size = new System.Drawing.Size(32, 28);
            this.ChecksumValue_TextBox.TabIndex = 5;
            this.Main_ToolTip.SetToolTip(this.ChecksumValue_TextBox, "This field contains the barcode checksum");
            this.ChecksumValue_TextBox.TextChanged += new System.EventHandler(this.ChecksumValue_TextBox_TextChanged);
            this.ChecksumValue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Text_TextBox_KeyPress);
            // 
            // SizingOptions_GroupBox
            // 
            this.SizingOptions_GroupBox.AutoSize = true;
            this.SizingOptions_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SizingOptions_GroupBox.Controls.Add(this.BarcodeSettings_TablessTabControl);
            this.SizingOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SizingOptions_GroupBox.Location = new System.Drawing.Point(327, 0);
            this.SizingOptions_GroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.SizingOptions_GroupBox.Name = "SizingOptions_GroupBox";
            this.BarcodeSettings_TableLayoutPanel.SetRowSpan(this.SizingOptions_GroupBox, 11);
            this.SizingOptions_GroupBox.Size = new System.Drawing.Size(202, 287);
            this.SizingOptions_GroupBox.TabIndex = 13;
            this.SizingOptions_GroupBox.TabStop = false;
            this.SizingOptions_GroupBox.Text = "Sizing Options";
            // 
            // BarcodeSettings_TablessTabControl
            // 
            this.BarcodeSettings_TablessTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.BarcodeSettings_TablessTabControl.Controls.Add(this.Settings1D_TabPage);
            this.BarcodeSettings_TablessTabControl.Controls.Add(this.Settings2D_TabPage);
            this.BarcodeSettings_TablessTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BarcodeSettings_TablessTabControl.Location = new System.Drawing.Point(3, 24);
            this.BarcodeSettings_TablessTabControl.Name = "BarcodeSettings_TablessTabControl";
            this.BarcodeSettings_TablessTabControl.SelectedIndex = 0;
            this.BarcodeSettings_TablessTabControl.Size = new System.Drawing.Size(196, 260);
            this.BarcodeSettings_TablessTabControl.TabIndex = 0;
            // 
            // Settings1D_TabPage
            // 
            this.Settings1D_TabPage.Controls.Add(this.Settings2D_TableLayoutPanel);
            this.Settings1D_TabPage.Location = new System.Drawing.Point(4, 34);
            this.Settings1D_TabPage.Name = "Settings1D_TabPage";
            this.Settings1D_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Settings1D_TabPage.Size = new System.Drawing.Size(188, 222);
            this.Settings1D_TabPage.TabIndex = 0;
            this.Settings1D_TabPage.Text = "1D";
            this.Settings1D_TabPage.UseVisualStyleBackColor = true;
            // 
            // Settings2D_TableLayoutPanel
            // 
            this.Settings2D_TableLayoutPanel.AutoSize = true;
            this.Settings2D_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Settings2D_TableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this.Settings2D_TableLayoutPanel.ColumnCount = 2;
            this.Settings2D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Settings2D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Settings2D_TableLayoutPanel.Controls.Add(this.TextFontSize1D_TextBox, 1, 3);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.ValueGap1D_TextBox, 1, 2);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.MinimumBarSize1D_TextBox, 1, 1);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.Height1D_Label, 0, 0);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.MinimumBarSize1D_Label, 0, 1);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.ValueGap1D_Label, 0, 2);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.TextFontSize1D_Label, 0, 3);
            this.Settings2D_TableLayoutPanel.Controls.Add(this.Height1D_TextBox, 1, 0);
            this.Settings2D_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Settings2D_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.Settings2D_TableLayoutPanel.Name = "Settings2D_TableLayoutPanel";
            this.Settings2D_TableLayoutPanel.RowCount = 5;
            this.Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Settings2D_TableLayoutPanel.Size = new System.Drawing.Size(182, 216);
            this.Settings2D_TableLayoutPanel.TabIndex = 0;
            // 
            // TextFontSize1D_TextBox
            // 
            this.TextFontSize1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TextFontSize1D_TextBox.Location = new System.Drawing.Point(141, 105);
            this.TextFontSize1D_TextBox.Name = "TextFontSize1D_TextBox";
            this.TextFontSize1D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.TextFontSize1D_TextBox.TabIndex = 7;
            this.TextFontSize1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.TextFontSize1D_TextBox, "Font size for text appearing on the barcode");
            this.TextFontSize1D_TextBox.TextChanged += new System.EventHandler(this.TextFontSize1D_TextBox_TextChanged);
            this.TextFontSize1D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PositiveInteger_TextBox_KeyPress);
            this.TextFontSize1D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // ValueGap1D_TextBox
            // 
            this.ValueGap1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValueGap1D_TextBox.Location = new System.Drawing.Point(141, 71);
            this.ValueGap1D_TextBox.Name = "ValueGap1D_TextBox";
            this.ValueGap1D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.ValueGap1D_TextBox.TabIndex = 5;
            this.ValueGap1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.ValueGap1D_TextBox, "Set the whitespace gap between values on certain barcodes");
            this.ValueGap1D_TextBox.TextChanged += new System.EventHandler(this.ValueGap1D_TextBox_TextChanged);
            this.ValueGap1D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.ValueGap1D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // MinimumBarSize1D_TextBox
            // 
            this.MinimumBarSize1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinimumBarSize1D_TextBox.Location = new System.Drawing.Point(141, 37);
            this.MinimumBarSize1D_TextBox.Name = "MinimumBarSize1D_TextBox";
            this.MinimumBarSize1D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.MinimumBarSize1D_TextBox.TabIndex = 3;
            this.MinimumBarSize1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.MinimumBarSize1D_TextBox, "Minimum width of each bar inthe barcode");
            this.MinimumBarSize1D_TextBox.TextChanged += new System.EventHandler(this.MinimumBarSize1D_TextBox_TextChanged);
            this.MinimumBarSize1D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.MinimumBarSize1D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Height1D_Label
            // 
            this.Height1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height1D_Label.AutoSize = true;
            this.Height1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Height1D_Label.Location = new System.Drawing.Point(3, 6);
            this.Height1D_Label.Name = "Height1D_Label";
            this.Height1D_Label.Size = new System.Drawing.Size(132, 22);
            this.Height1D_Label.TabIndex = 0;
            this.Height1D_Label.Text = "Height (Pixels):";
            // 
            // MinimumBarSize1D_Label
            // 
            this.MinimumBarSize1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinimumBarSize1D_Label.AutoSize = true;
            this.MinimumBarSize1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.MinimumBarSize1D_Label.Location = new System.Drawing.Point(3, 40);
            this.MinimumBarSize1D_Label.Name = "MinimumBarSize1D_Label";
            this.MinimumBarSize1D_Label.Size = new System.Drawing.Size(120, 22);
            this.MinimumBarSize1D_Label.TabIndex = 2;
            this.MinimumBarSize1D_Label.Text = "Min. Bar Size:";
            // 
            // ValueGap1D_Label
            // 
            this.ValueGap1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValueGap1D_Label.AutoSize = true;
            this.ValueGap1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ValueGap1D_Label.Location = new System.Drawing.Point(3, 74);
            this.ValueGap1D_Label.Name = "ValueGap1D_Label";
            this.ValueGap1D_Label.Size = new System.Drawing.Size(100, 22);
            this.ValueGap1D_Label.TabIndex = 4;
            this.ValueGap1D_Label.Text = "Value Gap:";
            // 
            // TextFontSize1D_Label
            // 
            this.TextFontSize1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TextFontSize1D_Label.AutoSize = true;
            this.TextFontSize1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.TextFontSize1D_Label.Location = new System.Drawing.Point(3, 108);
            this.TextFontSize1D_Label.Name = "TextFontSize1D_Label";
            this.TextFontSize1D_Label.Size = new System.Drawing.Size(131, 22);
            this.TextFontSize1D_Label.TabIndex = 6;
            this.TextFontSize1D_Label.Text = "Text Font Size:";
            // 
            // Height1D_TextBox
            // 
            this.Height1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height1D_TextBox.Location = new System.Drawing.Point(141, 3);
            this.Height1D_TextBox.Name = "Height1D_TextBox";
            this.Height1D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Height1D_TextBox.TabIndex = 1;
            this.Height1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Height1D_TextBox, "Full height of the barcode in Pixels");
            this.Height1D_TextBox.TextChanged += new System.EventHandler(this.Height1D_TextBox_TextChanged);
            this.Height1D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.Height1D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Settings2D_TabPage
            // 
            this.Settings2D_TabPage.Controls.Add(this.Settings3D_TableLayoutPanel);
            this.Settings2D_TabPage.Location = new System.Drawing.Point(4, 34);
            this.Settings2D_TabPage.Name = "Settings2D_TabPage";
            this.Settings2D_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Settings2D_TabPage.Size = new System.Drawing.Size(188, 206);
            this.Settings2D_TabPage.TabIndex = 1;
            this.Settings2D_TabPage.Text = "2D";
            this.Settings2D_TabPage.UseVisualStyleBackColor = true;
            // 
            // Settings3D_TableLayoutPanel
            // 
            this.Settings3D_TableLayoutPanel.AutoSize = true;
            this.Settings3D_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Settings3D_TableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this.Settings3D_TableLayoutPanel.ColumnCount = 2;
            this.Settings3D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Settings3D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Settings3D_TableLayoutPanel.Controls.Add(this.ErrorCorrection2D_TextBox, 1, 5);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Rows2D_TextBox, 1, 4);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Columns2D_TextBox, 1, 3);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Width2D_TextBox, 1, 2);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Height2D_TextBox, 1, 1);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.TextFontSize2D_TextBox, 1, 0);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.TextFontSize2D_Label, 0, 0);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Height2D_Label, 0, 1);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Width2D_Label, 0, 2);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Columns2D_Label, 0, 3);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.Rows2D_Label, 0, 4);
            this.Settings3D_TableLayoutPanel.Controls.Add(this.ErrorCorrection2D_Label, 0, 5);
            this.Settings3D_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Settings3D_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.Settings3D_TableLayoutPanel.Name = "Settings3D_TableLayoutPanel";
            this.Settings3D_TableLayoutPanel.RowCount = 7;
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings3D_TableLayoutPanel.Size = new System.Drawing.Size(182, 200);
            this.Settings3D_TableLayoutPanel.TabIndex = 0;
            // 
            // ErrorCorrection2D_TextBox
            // 
            this.ErrorCorrection2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorCorrection2D_TextBox.Location = new System.Drawing.Point(157, 173);
            this.ErrorCorrection2D_TextBox.Name = "ErrorCorrection2D_TextBox";
            this.ErrorCorrection2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.ErrorCorrection2D_TextBox.TabIndex = 11;
            this.ErrorCorrection2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.ErrorCorrection2D_TextBox, resources.GetString("ErrorCorrection2D_TextBox.ToolTip"));
            this.ErrorCorrection2D_TextBox.TextChanged += new System.EventHandler(this.ErrorCorrection2D_TextBox_TextChanged);
            this.ErrorCorrection2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.ErrorCorrection2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Rows2D_TextBox
            // 
            this.Rows2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rows2D_TextBox.Location = new System.Drawing.Point(157, 139);
            this.Rows2D_TextBox.Name = "Rows2D_TextBox";
            this.Rows2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Rows2D_TextBox.TabIndex = 9;
            this.Rows2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Rows2D_TextBox, "Number of rows in the 2D barcode (set as -1 for auto)");
            this.Rows2D_TextBox.TextChanged += new System.EventHandler(this.Rows2D_TextBox_TextChanged);
            this.Rows2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.Rows2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Columns2D_TextBox
            // 
            this.Columns2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Columns2D_TextBox.Location = new System.Drawing.Point(157, 105);
            this.Columns2D_TextBox.Name = "Columns2D_TextBox";
            this.Columns2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Columns2D_TextBox.TabIndex = 7;
            this.Columns2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Columns2D_TextBox, "Number of columns in the 2D barcode (set as -1 for auto)");
            this.Columns2D_TextBox.TextChanged += new System.EventHandler(this.Columns2D_TextBox_TextChanged);
            this.Columns2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.Columns2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Width2D_TextBox
            // 
            this.Width2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Width2D_TextBox.Location = new System.Drawing.Point(157, 71);
            this.Width2D_TextBox.Name = "Width2D_TextBox";
            this.Width2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Width2D_TextBox.TabIndex = 5;
            this.Width2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Width2D_TextBox, "Width in columns of the 2D barcode");
            this.Width2D_TextBox.TextChanged += new System.EventHandler(this.Width2D_TextBox_TextChanged);
            this.Width2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.Width2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // Height2D_TextBox
            // 
            this.Height2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height2D_TextBox.Location = new System.Drawing.Point(157, 37);
            this.Height2D_TextBox.Name = "Height2D_TextBox";
            this.Height2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.Height2D_TextBox.TabIndex = 3;
            this.Height2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.Height2D_TextBox, "Number of rows in the 2D barcode");
            this.Height2D_TextBox.TextChanged += new System.EventHandler(this.Height2D_TextBox_TextChanged);
            this.Height2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            this.Height2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // TextFontSize2D_TextBox
            // 
            this.TextFontSize2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TextFontSize2D_TextBox.Location = new System.Drawing.Point(157, 3);
            this.TextFontSize2D_TextBox.Name = "TextFontSize2D_TextBox";
            this.TextFontSize2D_TextBox.Size = new System.Drawing.Size(40, 28);
            this.TextFontSize2D_TextBox.TabIndex = 1;
            this.TextFontSize2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.TextFontSize2D_TextBox, "Text Font size for any text appearing in the barcode area");
            this.TextFontSize2D_TextBox.TextChanged += new System.EventHandler(this.TextFontSize2D_TextBox_TextChanged);
            this.TextFontSize2D_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PositiveInteger_TextBox_KeyPress);
            this.TextFontSize2D_TextBox.Leave += new System.EventHandler(this.AnyTextBox_Leave);
            // 
            // TextFontSize2D_Label
            // 
            this.TextFontSize2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TextFontSize2D_Label.AutoSize = true;
            this.TextFontSize2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.TextFontSize2D_Label.Location = new System.Drawing.Point(3, 6);
            this.TextFontSize2D_Label.Name = "TextFontSize2D_Label";
            this.TextFontSize2D_Label.Size = new System.Drawing.Size(131, 22);
            this.TextFontSize2D_Label.TabIndex = 0;
            this.TextFontSize2D_Label.Text = "Text Font Size:";
            // 
            // Height2D_Label
            // 
            this.Height2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height2D_Label.AutoSize = true;
            this.Height2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Height2D_Label.Location = new System.Drawing.Point(3, 40);
            this.Height2D_Label.Name = "Height2D_Label";
            this.Height2D_Label.Size = new System.Drawing.Size(148, 22);
            this.Height2D_Label.TabIndex = 2;
            this.Height2D_Label.Text = "Height (in Rows):";
            // 
            // Width2D_Label
            // 
            this.Width2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Width2D_Label.AutoSize = true;
            this.Width2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Width2D_Label.Location = new System.Drawing.Point(3, 74);
            this.Width2D_Label.Name = "Width2D_Label";
            this.Width2D_Label.Size = new System.Drawing.Size(61, 22);
            this.Width2D_Label.TabIndex = 4;
            this.Width2D_Label.Text = "Width:";
            // 
            // Columns2D_Label
            // 
            this.Columns2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Columns2D_Label.AutoSize = true;
            this.Columns2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Columns2D_Label.Location = new System.Drawing.Point(3, 108);
            this.Columns2D_Label.Name = "Columns2D_Label";
            this.Columns2D_Label.Size = new System.Drawing.Size(85, 22);
            this.Columns2D_Label.TabIndex = 6;
            this.Columns2D_Label.Text = "Columns:";
            // 
            // Rows2D_Label
            // 
            this.Rows2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rows2D_Label.AutoSize = true;
            this.Rows2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Rows2D_Label.Location = new System.Drawing.Point(3, 142);
            this.Rows2D_Label.Name = "Rows2D_Label";
            this.Rows2D_Label.Size = new System.Drawing.Size(60, 22);
            this.Rows2D_Label.TabIndex = 8;
            this.Rows2D_Label.Text = "Rows:";
            // 
            // ErrorCorrection2D_Label
            // 
            this.ErrorCorrection2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorCorrection2D_Label.AutoSize = true;
            this.ErrorCorrection2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ErrorCorrection2D_Label.Location = new System.Drawing.Point(3, 176);
            this.ErrorCorrection2D_Label.Name = "ErrorCorrection2D_Label";
            this.ErrorCorrection2D_Label.Size = new System.Drawing.Size(143, 22);
            this.ErrorCorrection2D_Label.TabIndex = 10;
            this.ErrorCorrection2D_Label.Text = "Error Correction:";
            // 
            // AttachmentSettings_GroupBox
            // 
            this.AttachmentSettings_GroupBox.AutoSize = true;
            this.AttachmentSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AttachmentSettings_GroupBox.Controls.Add(this.AttachmentSettings_TableLayoutPanel);
            this.AttachmentSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttachmentSettings_GroupBox.Location = new System.Drawing.Point(547, 399);
            this.AttachmentSettings_GroupBox.Name = "AttachmentSettings_GroupBox";
            this.AttachmentSettings_GroupBox.Size = new System.Drawing.Size(296, 127);
            this.AttachmentSettings_GroupBox.TabIndex = 5;
            this.AttachmentSettings_GroupBox.TabStop = false;
            this.AttachmentSettings_GroupBox.Text = "Attachment Settings";
            // 
            // AttachmentSettings_TableLayoutPanel
            // 
            this.AttachmentSettings_TableLayoutPanel.AutoSize = true;
            this.AttachmentSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AttachmentSettings_TableLayoutPanel.ColumnCount = 3;
            this.AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.AttachBarcode_CheckBox, 0, 0);
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.AttachmentXOffset_Label, 0, 1);
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.AttachmentYOffset_Label, 0, 2);
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.AttachmentXOffset_TextBox, 1, 1);
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.AttachmentYOffset_TextBox, 1, 2);
            this.AttachmentSettings_TableLayoutPanel.Controls.Add(this.Attach_Button, 2, 1);
            this.AttachmentSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AttachmentSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            this.AttachmentSettings_TableLayoutPanel.Name = "AttachmentSettings_TableLayoutPanel";
            this.AttachmentSettings_TableLayoutPanel.RowCount = 3;
            this.AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AttachmentSettings_TableLayoutPanel.Size = new System.Drawing.Size(290, 100);
            this.AttachmentSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // AttachBarcode_CheckBox
            // 
            this.AttachBarcode_CheckBox.AutoSize = true;
            this.AttachmentSettings_TableLayoutPanel.SetColumnSpan(this.AttachBarcode_CheckBox, 3);
            this.AttachBarcode_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AttachBarcode_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.AttachBarcode_CheckBox.Name = "AttachBarcode_CheckBox";
            this.AttachBarcode_CheckBox.Size = new System.Drawing.Size(276, 26);
            this.AttachBarcode_CheckBox.TabIndex = 0;
            this.AttachBarcode_CheckBox.Text = "Attach Barcode As Annotation";
            this.Main_ToolTip.SetToolTip(this.AttachBarcode_CheckBox, "Enable this section to attach a barcode to an existing image.");
            this.AttachBarcode_CheckBox.UseVisualStyleBackColor = true;
            this.AttachBarcode_CheckBox.CheckedChanged += new System.EventHandler(this.AttachBarcode_CheckBox_CheckedChanged);
            // 
            // AttachmentXOffset_Label
            // 
            this.AttachmentXOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AttachmentXOffset_Label.AutoSize = true;
            this.AttachmentXOffset_Label.Enabled = false;
            this.AttachmentXOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AttachmentXOffset_Label.Location = new System.Drawing.Point(3, 38);
            this.AttachmentXOffset_Label.Name = "AttachmentXOffset_Label";
            this.AttachmentXOffset_Label.Size = new System.Drawing.Size(80, 22);
            this.AttachmentXOffset_Label.TabIndex = 1;
            this.AttachmentXOffset_Label.Text = "X Offset:";
            // 
            // AttachmentYOffset_Label
            // 
            this.AttachmentYOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AttachmentYOffset_Label.AutoSize = true;
            this.AttachmentYOffset_Label.Enabled = false;
            this.AttachmentYOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AttachmentYOffset_Label.Location = new System.Drawing.Point(3, 72);
            this.AttachmentYOffset_Label.Name = "AttachmentYOffset_Label";
            this.AttachmentYOffset_Label.Size = new System.Drawing.Size(80, 22);
            this.AttachmentYOffset_Label.TabIndex = 3;
            this.AttachmentYOffset_Label.Text = "Y Offset:";
            // 
            // AttachmentXOffset_TextBox
            // 
            this.AttachmentXOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AttachmentXOffset_TextBox.Enabled = false;
            this.AttachmentXOffset_TextBox.Location = new System.Drawing.Point(89, 35);
            this.AttachmentXOffset_TextBox.Name = "AttachmentXOffset_TextBox";
            this.AttachmentXOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            this.AttachmentXOffset_TextBox.TabIndex = 2;
            this.AttachmentXOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.AttachmentXOffset_TextBox, "Offset in pixels from the left of the destination page");
            this.AttachmentXOffset_TextBox.TextChanged += new System.EventHandler(this.AttachmentXOffset_TextBox_TextChanged);
            this.AttachmentXOffset_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            // 
            // AttachmentYOffset_TextBox
            // 
            this.AttachmentYOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AttachmentYOffset_TextBox.Enabled = false;
            this.AttachmentYOffset_TextBox.Location = new System.Drawing.Point(89, 69);
            this.AttachmentYOffset_TextBox.Name = "AttachmentYOffset_TextBox";
            this.AttachmentYOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            this.AttachmentYOffset_TextBox.TabIndex = 4;
            this.AttachmentYOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.AttachmentYOffset_TextBox, "Offset in pixels from the top of the destination page");
            this.AttachmentYOffset_TextBox.TextChanged += new System.EventHandler(this.AttachmentYOffset_TextBox_TextChanged);
            this.AttachmentYOffset_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Integer_TextBox_KeyPress);
            // 
            // Attach_Button
            // 
            this.Attach_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.Attach_Button.AutoSize = true;
            this.Attach_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Attach_Button.Enabled = false;
            this.Attach_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Attach_Button.Location = new System.Drawing.Point(192, 65);
            this.Attach_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Attach_Button.Name = "Attach_Button";
            this.AttachmentSettings_TableLayoutPanel.SetRowSpan(this.Attach_Button, 2);
            this.Attach_Button.Size = new System.Drawing.Size(95, 32);
            this.Attach_Button.TabIndex = 5;
            this.Attach_Button.Text = "&Attach";
            this.Main_ToolTip.SetToolTip(this.Attach_Button, "Attach barcode as an annotation to an existing image.");
            this.Attach_Button.UseVisualStyleBackColor = true;
            this.Attach_Button.Click += new System.EventHandler(this.Attach_Button_Click);
            // 
            // ImportExportButtons_FlowLayoutPanel
            // 
            this.ImportExportButtons_FlowLayoutPanel.AutoSize = true;
            this.ImportExportButtons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ImportExportButtons_FlowLayoutPanel.Controls.Add(this.Print_Button);
            this.ImportExportButtons_FlowLayoutPanel.Controls.Add(this.Coversheet_Button);
            this.ImportExportButtons_FlowLayoutPanel.Controls.Add(this.Import_Button);
            this.ImportExportButtons_FlowLayoutPanel.Controls.Add(this.ExportImage_Button);
            this.ImportExportButtons_FlowLayoutPanel.Controls.Add(this.Automation_ComboBox);
            this.ImportExportButtons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImportExportButtons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 448);
            this.ImportExportButtons_FlowLayoutPanel.Name = "ImportExportButtons_FlowLayoutPanel";
            this.ImportExportButtons_FlowLayoutPanel.Size = new System.Drawing.Size(530, 38);
            this.ImportExportButtons_FlowLayoutPanel.TabIndex = 6;
            this.ImportExportButtons_FlowLayoutPanel.WrapContents = false;
            // 
            // Print_Button
            // 
            this.Print_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Print_Button.AutoSize = true;
            this.Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Print_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Print_Button.Location = new System.Drawing.Point(3, 3);
            this.Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Print_Button.Name = "Print_Button";
            this.Print_Button.Size = new System.Drawing.Size(106, 32);
            this.Print_Button.TabIndex = 6;
            this.Print_Button.Text = "&Print Label";
            this.Main_ToolTip.SetToolTip(this.Print_Button, "Print the barcodes using the specified settings.");
            this.Print_Button.UseVisualStyleBackColor = true;
            this.Print_Button.Click += new System.EventHandler(this.Print_Button_Click);
            // 
            // Coversheet_Button
            // 
            this.Coversheet_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Coversheet_Button.AutoSize = true;
            this.Coversheet_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Coversheet_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Coversheet_Button.Location = new System.Drawing.Point(115, 3);
            this.Coversheet_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Coversheet_Button.Name = "Coversheet_Button";
            this.Coversheet_Button.Size = new System.Drawing.Size(154, 32);
            this.Coversheet_Button.TabIndex = 0;
            this.Coversheet_Button.Text = "Print C&oversheet";
            this.Main_ToolTip.SetToolTip(this.Coversheet_Button, "Create a full coversheet containing one or more barcodes.");
            this.Coversheet_Button.UseVisualStyleBackColor = true;
            this.Coversheet_Button.Click += new System.EventHandler(this.Coversheet_Button_Click);
            // 
            // Import_Button
            // 
            this.Import_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Import_Button.AutoSize = true;
            this.Import_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Import_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Import_Button.Location = new System.Drawing.Point(275, 3);
            this.Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Import_Button.Name = "Import_Button";
            this.Import_Button.Size = new System.Drawing.Size(137, 32);
            this.Import_Button.TabIndex = 2;
            this.Import_Button.Text = "Print By &Query";
            this.Main_ToolTip.SetToolTip(this.Import_Button, "Import barcodes from an ODBC data source");
            this.Import_Button.UseVisualStyleBackColor = true;
            this.Import_Button.Click += new System.EventHandler(this.Import_Button_Click);
            // 
            // ExportImage_Button
            // 
            this.ExportImage_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ExportImage_Button.AutoSize = true;
            this.ExportImage_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ExportImage_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ExportImage_Button.Location = new System.Drawing.Point(418, 3);
            this.ExportImage_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.ExportImage_Button.Name = "ExportImage_Button";
            this.ExportImage_Button.Size = new System.Drawing.Size(118, 32);
            this.ExportImage_Button.TabIndex = 1;
            this.ExportImage_Button.Text = "Print To &File";
            this.Main_ToolTip.SetToolTip(this.ExportImage_Button, "Save a copy of the barcode image to a specified location/format.");
            this.ExportImage_Button.UseVisualStyleBackColor = true;
            this.ExportImage_Button.Click += new System.EventHandler(this.ExportImage_Button_Click);
            // 
            // Automation_ComboBox
            // 
            this.Automation_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Automation_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Automation_ComboBox.FormattingEnabled = true;
            this.Automation_ComboBox.Items.AddRange(new object[] {
            "Manual Printing",
            "Auto Print Label",
            "Auto Print Coversheet",
            "Auto Run Print Query",
            "Auto Print To File"});
            this.Automation_ComboBox.Location = new System.Drawing.Point(542, 4);
            this.Automation_ComboBox.Name = "Automation_ComboBox";
            this.Automation_ComboBox.Size = new System.Drawing.Size(142, 30);
            this.Automation_ComboBox.TabIndex = 7;
            this.Main_ToolTip.SetToolTip(this.Automation_ComboBox, "Selected action is perfoermed automatically when Barcode job is run");
            this.Automation_ComboBox.SelectedIndexChanged += new System.EventHandler(this.Automation_ComboBox_SelectedIndexChanged);
            // 
            // Preview_GroupBox
            // 
            this.Preview_GroupBox.AutoSize = true;
            this.Preview_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Preview_GroupBox, 2);
            this.Preview_GroupBox.Controls.Add(this.Preview_ImageXView);
            this.Preview_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Preview_GroupBox.Location = new System.Drawing.Point(3, 399);
            this.Preview_GroupBox.Name = "Preview_GroupBox";
            this.Main_TableLayoutPanel.SetRowSpan(this.Preview_GroupBox, 2);
            this.Preview_GroupBox.Size = new System.Drawing.Size(538, 43);
            this.Preview_GroupBox.TabIndex = 4;
            this.Preview_GroupBox.TabStop = false;
            this.Preview_GroupBox.Text = "Preview";
            // 
            // Preview_ImageXView
            // 
            this.Preview_ImageXView.AutoSize = true;
            this.Preview_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Preview_ImageXView.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.Preview_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Preview_ImageXView.Location = new System.Drawing.Point(3, 24);
            this.Preview_ImageXView.Name = "Preview_ImageXView";
            this.Preview_ImageXView.Size = new System.Drawing.Size(532, 16);
            this.Preview_ImageXView.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Buttons_FlowLayoutPanel, 2);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Close_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Save_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(539, 448);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(304, 38);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Close_Button
            // 
            this.Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Close_Button.AutoSize = true;
            this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Close_Button.Location = new System.Drawing.Point(206, 3);
            this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(95, 32);
            this.Close_Button.TabIndex = 0;
            this.Close_Button.Text = "&Close";
            this.Main_ToolTip.SetToolTip(this.Close_Button, "Close this form");
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // Save_Button
            // 
            this.Save_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Save_Button.AutoSize = true;
            this.Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Save_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Save_Button.Location = new System.Drawing.Point(105, 3);
            this.Save_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Save_Button.Name = "Save_Button";
            this.Save_Button.Size = new System.Drawing.Size(95, 32);
            this.Save_Button.TabIndex = 5;
            this.Save_Button.Text = "&Save";
            this.Main_ToolTip.SetToolTip(this.Save_Button, "Save the barcode settings for later use.");
            this.Save_Button.UseVisualStyleBackColor = true;
            this.Save_Button.Click += new System.EventHandler(this.Save_Button_Click);
            // 
            // FitToPreview_CheckBox
            // 
            this.FitToPreview_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.FitToPreview_CheckBox.AutoSize = true;
            this.FitToPreview_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FitToPreview_CheckBox.Location = new System.Drawing.Point(547, 532);
            this.FitToPreview_CheckBox.Name = "FitToPreview_CheckBox";
            this.FitToPreview_CheckBox.Size = new System.Drawing.Size(199, 1);
            this.FitToPreview_CheckBox.TabIndex = 7;
            this.FitToPreview_CheckBox.Text = "Fit To Preview Pane";
            this.Main_ToolTip.SetToolTip(this.FitToPreview_CheckBox, "Fit the barcode to the preview area");
            this.FitToPreview_CheckBox.UseVisualStyleBackColor = true;
            this.FitToPreview_CheckBox.CheckedChanged += new System.EventHandler(this.FitToPreview_CheckBox_CheckedChanged);
            // 
            // Form_MenuStrip
            // 
            this.Form_MenuStrip.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.Form_MenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.Form_MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.adminToolStripMenuItem});
            this.Form_MenuStrip.Location = new System.Drawing.Point(0, 0);
            this.Form_MenuStrip.Name = "Form_MenuStrip";
            this.Form_MenuStrip.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            this.Form_MenuStrip.Size = new System.Drawing.Size(846, 24);
            this.Form_MenuStrip.TabIndex = 2;
            this.Form_MenuStrip.Text = "menuStrip1";
            this.Form_MenuStrip.Visible = false;
            // 
            // adminToolStripMenuItem
            // 
            this.adminToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.licensingToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.adminToolStripMenuItem.Name = "adminToolStripMenuItem";
            this.adminToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            this.adminToolStripMenuItem.Text = "Admin";
            // 
            // licensingToolStripMenuItem
            // 
            this.licensingToolStripMenuItem.Name = "licensingToolStripMenuItem";
            this.licensingToolStripMenuItem.Size = new System.Drawing.Size(186, 34);
            this.licensingToolStripMenuItem.Text = "Licensing";
            this.licensingToolStripMenuItem.Click += new System.EventHandler(this.licensingToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(186, 34);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // BarcodePrinting_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(846, 489);
            this.Controls.Add(this.Form_MenuStrip);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(760, 527);
            this.Name = "BarcodePrinting_Form";
            this.Text = "Barcode Printing";
            this.Shown += new System.EventHandler(this.BarcodePrinting_Form_Shown);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.BarcodeControls_GroupBox.ResumeLayout(false);
            this.BarcodeControls_GroupBox.PerformLayout();
            this.BarcodeControls_FlowLayoutPanel.ResumeLayout(false);
            this.BarcodeControls_FlowLayoutPanel.PerformLayout();
            this.PrinterSettings_GroupBox.ResumeLayout(false);
            this.PrinterSettings_GroupBox.PerformLayout();
            this.PrinterSettings_TableLayoutPanel.ResumeLayout(false);
            this.PrinterSettings_TableLayoutPanel.PerformLayout();
            this.BarcodeSettings_GoupBox.ResumeLayout(false);
            this.BarcodeSettings_GoupBox.PerformLayout();
            this.BarcodeSettings_TableLayoutPanel.ResumeLayout(false);
            this.BarcodeSettings_TableLayoutPanel.PerformLayout();
            this.SizingOptions_GroupBox.ResumeLayout(false);
            this.BarcodeSettings_TablessTabControl.ResumeLayout(false);
            this.Settings1D_TabPage.ResumeLayout(false);
            this.Settings1D_TabPage.PerformLayout();
            this.Settings2D_TableLayoutPanel.ResumeLayout(false);
            this.Settings2D_TableLayoutPanel.PerformLayout();
            this.Settings2D_TabPage.ResumeLayout(false);
            this.Settings2D_TabPage.PerformLayout();
            this.Settings3D_TableLayoutPanel.ResumeLayout(false);
            this.Settings3D_TableLayoutPanel.PerformLayout();
            this.AttachmentSettings_GroupBox.ResumeLayout(false);
            this.AttachmentSettings_GroupBox.PerformLayout();
            this.AttachmentSettings_TableLayoutPanel.ResumeLayout(false);
            this.AttachmentSettings_TableLayoutPanel.PerformLayout();
            this.ImportExportButtons_FlowLayoutPanel.ResumeLayout(false);
            this.ImportExportButtons_FlowLayoutPanel.PerformLayout();
            this.Preview_GroupBox.ResumeLayout(false);
            this.Preview_GroupBox.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Form_MenuStrip.ResumeLayout(false);
            this.Form_MenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
