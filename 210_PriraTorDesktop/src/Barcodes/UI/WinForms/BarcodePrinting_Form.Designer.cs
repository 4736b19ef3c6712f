using PriraTor.Desktop.UI.WinForms.Controls;

namespace PriraTor.Desktop.Barcodes.UI.WinForms
{
    partial class BarcodePrinting_Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodePrinting_Form));
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            BarcodeControls_GroupBox = new System.Windows.Forms.GroupBox();
            BarcodeControls_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Barcodes_ComboBox = new System.Windows.Forms.ComboBox();
            New_Button = new IconButton();
            Copy_Button = new IconButton();
            Rename_Button = new IconButton();
            Delete_Button = new IconButton();
            PrinterSettings_GroupBox = new System.Windows.Forms.GroupBox();
            PrinterSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            BarcodePrinter_Label = new System.Windows.Forms.Label();
            Delay_TextBox = new System.Windows.Forms.TextBox();
            Delay_CheckBox = new System.Windows.Forms.CheckBox();
            PrintVertically_CheckBox = new System.Windows.Forms.CheckBox();
            Copies_Label = new System.Windows.Forms.Label();
            BarcodePrinter_TextBox = new System.Windows.Forms.TextBox();
            BrowseForBarcodePrinter_Button = new System.Windows.Forms.Button();
            Copies_TextBox = new System.Windows.Forms.TextBox();
            Increment_CheckBox = new System.Windows.Forms.CheckBox();
            PercentWidthOfPage_TextBox = new System.Windows.Forms.TextBox();
            FormFeed_CheckBox = new System.Windows.Forms.CheckBox();
            PercentWidthOfPage_Label = new System.Windows.Forms.Label();
            XOffset_TextBox = new System.Windows.Forms.TextBox();
            YOffset_TextBox = new System.Windows.Forms.TextBox();
            XOffset_Label = new System.Windows.Forms.Label();
            YOffset_Label = new System.Windows.Forms.Label();
            BarcodeSettings_GoupBox = new System.Windows.Forms.GroupBox();
            BarcodeSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            BarcodeType_Label = new System.Windows.Forms.Label();
            BarcodeType_ComboBox = new System.Windows.Forms.ComboBox();
            BarcodeValue_Label = new System.Windows.Forms.Label();
            BarcodeValue_TextBox = new System.Windows.Forms.TextBox();
            BarcodeHeader_Label = new System.Windows.Forms.Label();
            BarcodeHeader_TextBox = new System.Windows.Forms.TextBox();
            EnableChecksum_CheckBox = new System.Windows.Forms.CheckBox();
            ModuloValue_Label = new System.Windows.Forms.Label();
            ModuloValue_TextBox = new System.Windows.Forms.TextBox();
            WeightingMask_Label = new System.Windows.Forms.Label();
            WeightingMask_TextBox = new System.Windows.Forms.TextBox();
            BarcodePart2_TextBox = new System.Windows.Forms.TextBox();
            ChecksumValue_TextBox = new System.Windows.Forms.TextBox();
            SizingOptions_GroupBox = new System.Windows.Forms.GroupBox();
            BarcodeSettings_TablessTabControl = new TablessTabControl();
            Settings1D_TabPage = new System.Windows.Forms.TabPage();
            Settings2D_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            TextFontSize1D_TextBox = new System.Windows.Forms.TextBox();
            ValueGap1D_TextBox = new System.Windows.Forms.TextBox();
            MinimumBarSize1D_TextBox = new System.Windows.Forms.TextBox();
            Height1D_Label = new System.Windows.Forms.Label();
            MinimumBarSize1D_Label = new System.Windows.Forms.Label();
            ValueGap1D_Label = new System.Windows.Forms.Label();
            TextFontSize1D_Label = new System.Windows.Forms.Label();
            Height1D_TextBox = new System.Windows.Forms.TextBox();
            Settings2D_TabPage = new System.Windows.Forms.TabPage();
            Settings3D_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ErrorCorrection2D_TextBox = new System.Windows.Forms.TextBox();
            Rows2D_TextBox = new System.Windows.Forms.TextBox();
            Columns2D_TextBox = new System.Windows.Forms.TextBox();
            Width2D_TextBox = new System.Windows.Forms.TextBox();
            Height2D_TextBox = new System.Windows.Forms.TextBox();
            TextFontSize2D_TextBox = new System.Windows.Forms.TextBox();
            TextFontSize2D_Label = new System.Windows.Forms.Label();
            Height2D_Label = new System.Windows.Forms.Label();
            Width2D_Label = new System.Windows.Forms.Label();
            Columns2D_Label = new System.Windows.Forms.Label();
            Rows2D_Label = new System.Windows.Forms.Label();
            ErrorCorrection2D_Label = new System.Windows.Forms.Label();
            AttachmentSettings_GroupBox = new System.Windows.Forms.GroupBox();
            AttachmentSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            AttachBarcode_CheckBox = new System.Windows.Forms.CheckBox();
            AttachmentXOffset_Label = new System.Windows.Forms.Label();
            AttachmentYOffset_Label = new System.Windows.Forms.Label();
            AttachmentXOffset_TextBox = new System.Windows.Forms.TextBox();
            AttachmentYOffset_TextBox = new System.Windows.Forms.TextBox();
            Attach_Button = new System.Windows.Forms.Button();
            ImportExportButtons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Print_Button = new System.Windows.Forms.Button();
            Coversheet_Button = new System.Windows.Forms.Button();
            Import_Button = new System.Windows.Forms.Button();
            ExportImage_Button = new System.Windows.Forms.Button();
            Automation_ComboBox = new System.Windows.Forms.ComboBox();
            Preview_GroupBox = new System.Windows.Forms.GroupBox();
            Preview_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(components);
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Close_Button = new System.Windows.Forms.Button();
            Save_Button = new System.Windows.Forms.Button();
            FitToPreview_CheckBox = new System.Windows.Forms.CheckBox();
            ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(components);
            Form_MenuStrip = new System.Windows.Forms.MenuStrip();
            adminToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            licensingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel.SuspendLayout();
            BarcodeControls_GroupBox.SuspendLayout();
            BarcodeControls_FlowLayoutPanel.SuspendLayout();
            PrinterSettings_GroupBox.SuspendLayout();
            PrinterSettings_TableLayoutPanel.SuspendLayout();
            BarcodeSettings_GoupBox.SuspendLayout();
            BarcodeSettings_TableLayoutPanel.SuspendLayout();
            SizingOptions_GroupBox.SuspendLayout();
            BarcodeSettings_TablessTabControl.SuspendLayout();
            Settings1D_TabPage.SuspendLayout();
            Settings2D_TableLayoutPanel.SuspendLayout();
            Settings2D_TabPage.SuspendLayout();
            Settings3D_TableLayoutPanel.SuspendLayout();
            AttachmentSettings_GroupBox.SuspendLayout();
            AttachmentSettings_TableLayoutPanel.SuspendLayout();
            ImportExportButtons_FlowLayoutPanel.SuspendLayout();
            Preview_GroupBox.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Form_MenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 3;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 98.42209F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1.577909F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(BarcodeControls_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(PrinterSettings_GroupBox, 2, 1);
            Main_TableLayoutPanel.Controls.Add(BarcodeSettings_GoupBox, 0, 1);
            Main_TableLayoutPanel.Controls.Add(AttachmentSettings_GroupBox, 2, 3);
            Main_TableLayoutPanel.Controls.Add(ImportExportButtons_FlowLayoutPanel, 0, 5);
            Main_TableLayoutPanel.Controls.Add(Preview_GroupBox, 0, 3);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 5);
            Main_TableLayoutPanel.Controls.Add(FitToPreview_CheckBox, 2, 4);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 6;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(846, 489);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodeControls_GroupBox
            // 
            BarcodeControls_GroupBox.AutoSize = true;
            BarcodeControls_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(BarcodeControls_GroupBox, 3);
            BarcodeControls_GroupBox.Controls.Add(BarcodeControls_FlowLayoutPanel);
            BarcodeControls_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodeControls_GroupBox.Location = new System.Drawing.Point(3, 3);
            BarcodeControls_GroupBox.Name = "BarcodeControls_GroupBox";
            BarcodeControls_GroupBox.Size = new System.Drawing.Size(840, 67);
            BarcodeControls_GroupBox.TabIndex = 0;
            BarcodeControls_GroupBox.TabStop = false;
            // 
            // BarcodeControls_FlowLayoutPanel
            // 
            BarcodeControls_FlowLayoutPanel.AutoSize = true;
            BarcodeControls_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BarcodeControls_FlowLayoutPanel.Controls.Add(Barcodes_ComboBox);
            BarcodeControls_FlowLayoutPanel.Controls.Add(New_Button);
            BarcodeControls_FlowLayoutPanel.Controls.Add(Copy_Button);
            BarcodeControls_FlowLayoutPanel.Controls.Add(Rename_Button);
            BarcodeControls_FlowLayoutPanel.Controls.Add(Delete_Button);
            BarcodeControls_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodeControls_FlowLayoutPanel.Location = new System.Drawing.Point(3, 24);
            BarcodeControls_FlowLayoutPanel.Name = "BarcodeControls_FlowLayoutPanel";
            BarcodeControls_FlowLayoutPanel.Size = new System.Drawing.Size(834, 40);
            BarcodeControls_FlowLayoutPanel.TabIndex = 0;
            // 
            // Barcodes_ComboBox
            // 
            Barcodes_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Barcodes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            Barcodes_ComboBox.FormattingEnabled = true;
            Barcodes_ComboBox.Location = new System.Drawing.Point(3, 7);
            Barcodes_ComboBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            Barcodes_ComboBox.Name = "Barcodes_ComboBox";
            Barcodes_ComboBox.Size = new System.Drawing.Size(384, 30);
            Barcodes_ComboBox.TabIndex = 0;
            Barcodes_ComboBox.SelectedIndexChanged += Barcodes_ComboBox_SelectedIndexChanged;
            // 
            // New_Button
            // 
            New_Button.AutoSize = true;
            New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            New_Button.Icon = (System.Drawing.Icon)resources.GetObject("New_Button.Icon");
            New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            New_Button.IconMargin = 6;
            New_Button.IconSize = 16;
            New_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            New_Button.Location = new System.Drawing.Point(393, 3);
            New_Button.MinimumSize = new System.Drawing.Size(70, 28);
            New_Button.Name = "New_Button";
            New_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            New_Button.Size = new System.Drawing.Size(83, 32);
            New_Button.TabIndex = 1;
            New_Button.Text = "&New";
            New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Main_ToolTip.SetToolTip(New_Button, "Create a new set of barcode settings.");
            New_Button.UseVisualStyleBackColor = true;
            New_Button.Click += New_Button_Click;
            // 
            // Copy_Button
            // 
            Copy_Button.AutoSize = true;
            Copy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Copy_Button.Icon = (System.Drawing.Icon)resources.GetObject("Copy_Button.Icon");
            Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Copy_Button.IconMargin = 6;
            Copy_Button.IconSize = 16;
            Copy_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Copy_Button.Location = new System.Drawing.Point(482, 3);
            Copy_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Copy_Button.Name = "Copy_Button";
            Copy_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            Copy_Button.Size = new System.Drawing.Size(89, 32);
            Copy_Button.TabIndex = 2;
            Copy_Button.Text = "Cop&y";
            Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Main_ToolTip.SetToolTip(Copy_Button, "Copy current barcode settings to a new record.");
            Copy_Button.UseVisualStyleBackColor = true;
            Copy_Button.Click += Copy_Button_Click;
            // 
            // Rename_Button
            // 
            Rename_Button.AutoSize = true;
            Rename_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Rename_Button.Icon = (System.Drawing.Icon)resources.GetObject("Rename_Button.Icon");
            Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Rename_Button.IconMargin = 6;
            Rename_Button.IconSize = 16;
            Rename_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Rename_Button.Location = new System.Drawing.Point(577, 3);
            Rename_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Rename_Button.Name = "Rename_Button";
            Rename_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            Rename_Button.Size = new System.Drawing.Size(114, 32);
            Rename_Button.TabIndex = 3;
            Rename_Button.Text = "Rename";
            Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Main_ToolTip.SetToolTip(Rename_Button, "Rename the selected KFI type");
            Rename_Button.UseVisualStyleBackColor = true;
            Rename_Button.Click += Rename_Button_Click;
            // 
            // Delete_Button
            // 
            Delete_Button.AutoSize = true;
            Delete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Delete_Button.Icon = (System.Drawing.Icon)resources.GetObject("Delete_Button.Icon");
            Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Delete_Button.IconMargin = 6;
            Delete_Button.IconSize = 16;
            Delete_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Delete_Button.Location = new System.Drawing.Point(697, 3);
            Delete_Button.MinimumSize = new System.Drawing.Size(70, 28);
            Delete_Button.Name = "Delete_Button";
            Delete_Button.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            Delete_Button.Size = new System.Drawing.Size(99, 32);
            Delete_Button.TabIndex = 4;
            Delete_Button.Text = "&Delete";
            Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Main_ToolTip.SetToolTip(Delete_Button, "Delete the current barcode settings.");
            Delete_Button.UseVisualStyleBackColor = true;
            Delete_Button.Click += Delete_Button_Click;
            // 
            // PrinterSettings_GroupBox
            // 
            PrinterSettings_GroupBox.AutoSize = true;
            PrinterSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            PrinterSettings_GroupBox.Controls.Add(PrinterSettings_TableLayoutPanel);
            PrinterSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            PrinterSettings_GroupBox.Location = new System.Drawing.Point(547, 76);
            PrinterSettings_GroupBox.Name = "PrinterSettings_GroupBox";
            Main_TableLayoutPanel.SetRowSpan(PrinterSettings_GroupBox, 2);
            PrinterSettings_GroupBox.Size = new System.Drawing.Size(296, 317);
            PrinterSettings_GroupBox.TabIndex = 3;
            PrinterSettings_GroupBox.TabStop = false;
            PrinterSettings_GroupBox.Text = "Printer Settings";
            // 
            // PrinterSettings_TableLayoutPanel
            // 
            PrinterSettings_TableLayoutPanel.AutoSize = true;
            PrinterSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            PrinterSettings_TableLayoutPanel.ColumnCount = 5;
            PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            PrinterSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            PrinterSettings_TableLayoutPanel.Controls.Add(BarcodePrinter_Label, 0, 0);
            PrinterSettings_TableLayoutPanel.Controls.Add(Delay_TextBox, 1, 8);
            PrinterSettings_TableLayoutPanel.Controls.Add(Delay_CheckBox, 0, 8);
            PrinterSettings_TableLayoutPanel.Controls.Add(PrintVertically_CheckBox, 0, 6);
            PrinterSettings_TableLayoutPanel.Controls.Add(Copies_Label, 0, 2);
            PrinterSettings_TableLayoutPanel.Controls.Add(BarcodePrinter_TextBox, 0, 1);
            PrinterSettings_TableLayoutPanel.Controls.Add(BrowseForBarcodePrinter_Button, 4, 1);
            PrinterSettings_TableLayoutPanel.Controls.Add(Copies_TextBox, 1, 2);
            PrinterSettings_TableLayoutPanel.Controls.Add(Increment_CheckBox, 0, 9);
            PrinterSettings_TableLayoutPanel.Controls.Add(PercentWidthOfPage_TextBox, 2, 10);
            PrinterSettings_TableLayoutPanel.Controls.Add(FormFeed_CheckBox, 0, 3);
            PrinterSettings_TableLayoutPanel.Controls.Add(PercentWidthOfPage_Label, 0, 10);
            PrinterSettings_TableLayoutPanel.Controls.Add(XOffset_TextBox, 4, 2);
            PrinterSettings_TableLayoutPanel.Controls.Add(YOffset_TextBox, 4, 3);
            PrinterSettings_TableLayoutPanel.Controls.Add(XOffset_Label, 2, 2);
            PrinterSettings_TableLayoutPanel.Controls.Add(YOffset_Label, 2, 3);
            PrinterSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            PrinterSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            PrinterSettings_TableLayoutPanel.Name = "PrinterSettings_TableLayoutPanel";
            PrinterSettings_TableLayoutPanel.RowCount = 12;
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            PrinterSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            PrinterSettings_TableLayoutPanel.Size = new System.Drawing.Size(290, 290);
            PrinterSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodePrinter_Label
            // 
            BarcodePrinter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BarcodePrinter_Label.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(BarcodePrinter_Label, 2);
            BarcodePrinter_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            BarcodePrinter_Label.Location = new System.Drawing.Point(3, 0);
            BarcodePrinter_Label.Name = "BarcodePrinter_Label";
            BarcodePrinter_Label.Size = new System.Drawing.Size(135, 22);
            BarcodePrinter_Label.TabIndex = 0;
            BarcodePrinter_Label.Text = "Barcode Printer";
            // 
            // Delay_TextBox
            // 
            Delay_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Delay_TextBox.Enabled = false;
            Delay_TextBox.Location = new System.Drawing.Point(91, 159);
            Delay_TextBox.Name = "Delay_TextBox";
            Delay_TextBox.Size = new System.Drawing.Size(40, 28);
            Delay_TextBox.TabIndex = 12;
            Delay_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Delay_TextBox, "Delay value (in seconds)");
            Delay_TextBox.TextChanged += Delay_TextBox_TextChanged;
            Delay_TextBox.KeyPress += PositiveInteger_TextBox_KeyPress;
            // 
            // Delay_CheckBox
            // 
            Delay_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Delay_CheckBox.AutoSize = true;
            Delay_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Delay_CheckBox.Location = new System.Drawing.Point(3, 160);
            Delay_CheckBox.Name = "Delay_CheckBox";
            Delay_CheckBox.Size = new System.Drawing.Size(82, 26);
            Delay_CheckBox.TabIndex = 11;
            Delay_CheckBox.Text = "Delay";
            Main_ToolTip.SetToolTip(Delay_CheckBox, "Slows down the printing of multiple pages by the set amount of seconds (useful on older printers)");
            Delay_CheckBox.UseVisualStyleBackColor = true;
            Delay_CheckBox.CheckedChanged += Delay_CheckBox_CheckedChanged;
            // 
            // PrintVertically_CheckBox
            // 
            PrintVertically_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            PrintVertically_CheckBox.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(PrintVertically_CheckBox, 2);
            PrintVertically_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            PrintVertically_CheckBox.Location = new System.Drawing.Point(3, 127);
            PrintVertically_CheckBox.Name = "PrintVertically_CheckBox";
            PrintVertically_CheckBox.Size = new System.Drawing.Size(151, 26);
            PrintVertically_CheckBox.TabIndex = 10;
            PrintVertically_CheckBox.Text = "Print Vertically";
            Main_ToolTip.SetToolTip(PrintVertically_CheckBox, "Print as Protrait (Vertically) or Landscape (Horizontally)");
            PrintVertically_CheckBox.UseVisualStyleBackColor = true;
            PrintVertically_CheckBox.CheckedChanged += PrintVertically_CheckBox_CheckedChanged;
            // 
            // Copies_Label
            // 
            Copies_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Copies_Label.AutoSize = true;
            Copies_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Copies_Label.Location = new System.Drawing.Point(3, 62);
            Copies_Label.Name = "Copies_Label";
            Copies_Label.Size = new System.Drawing.Size(71, 22);
            Copies_Label.TabIndex = 3;
            Copies_Label.Text = "Copies:";
            // 
            // BarcodePrinter_TextBox
            // 
            BarcodePrinter_TextBox.BackColor = System.Drawing.Color.White;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(BarcodePrinter_TextBox, 4);
            BarcodePrinter_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodePrinter_TextBox.Location = new System.Drawing.Point(3, 25);
            BarcodePrinter_TextBox.Name = "BarcodePrinter_TextBox";
            BarcodePrinter_TextBox.ReadOnly = true;
            BarcodePrinter_TextBox.Size = new System.Drawing.Size(237, 28);
            BarcodePrinter_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(BarcodePrinter_TextBox, "Name of the selected printer");
            BarcodePrinter_TextBox.TextChanged += BarcodePrinter_TextBox_TextChanged;
            // 
            // BrowseForBarcodePrinter_Button
            // 
            BrowseForBarcodePrinter_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BrowseForBarcodePrinter_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            BrowseForBarcodePrinter_Button.Location = new System.Drawing.Point(246, 27);
            BrowseForBarcodePrinter_Button.Name = "BrowseForBarcodePrinter_Button";
            BrowseForBarcodePrinter_Button.Size = new System.Drawing.Size(35, 23);
            BrowseForBarcodePrinter_Button.TabIndex = 2;
            BrowseForBarcodePrinter_Button.Text = "...";
            Main_ToolTip.SetToolTip(BrowseForBarcodePrinter_Button, "Browse and select a printer");
            BrowseForBarcodePrinter_Button.UseVisualStyleBackColor = true;
            BrowseForBarcodePrinter_Button.Click += BrowseForBarcodePrinter_Button_Click;
            // 
            // Copies_TextBox
            // 
            Copies_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Copies_TextBox.Location = new System.Drawing.Point(91, 59);
            Copies_TextBox.MaximumSize = new System.Drawing.Size(40, 20);
            Copies_TextBox.Name = "Copies_TextBox";
            Copies_TextBox.Size = new System.Drawing.Size(40, 20);
            Copies_TextBox.TabIndex = 4;
            Copies_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Copies_TextBox, "Number of copies to print");
            Copies_TextBox.TextChanged += Copies_TextBox_TextChanged;
            Copies_TextBox.KeyPress += PositiveInteger_TextBox_KeyPress;
            // 
            // Increment_CheckBox
            // 
            Increment_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Increment_CheckBox.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(Increment_CheckBox, 2);
            Increment_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Increment_CheckBox.Location = new System.Drawing.Point(3, 193);
            Increment_CheckBox.Name = "Increment_CheckBox";
            Increment_CheckBox.Size = new System.Drawing.Size(114, 26);
            Increment_CheckBox.TabIndex = 13;
            Increment_CheckBox.Text = "Increment";
            Main_ToolTip.SetToolTip(Increment_CheckBox, "Add an incrementing suffix to the barcode value (when printing multiple copies)");
            Increment_CheckBox.UseVisualStyleBackColor = true;
            Increment_CheckBox.CheckedChanged += Increment_CheckBox_CheckedChanged;
            // 
            // PercentWidthOfPage_TextBox
            // 
            PercentWidthOfPage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            PercentWidthOfPage_TextBox.Location = new System.Drawing.Point(160, 225);
            PercentWidthOfPage_TextBox.Name = "PercentWidthOfPage_TextBox";
            PercentWidthOfPage_TextBox.Size = new System.Drawing.Size(40, 28);
            PercentWidthOfPage_TextBox.TabIndex = 15;
            PercentWidthOfPage_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(PercentWidthOfPage_TextBox, "Resize the barcode to take up a set percentage of the page. Default is '-1' wihch will attempt to auto-size the barcode");
            PercentWidthOfPage_TextBox.TextChanged += PercentWidthOfPage_TextBox_TextChanged;
            PercentWidthOfPage_TextBox.KeyPress += PercentWidthOfPage_TextBox_KeyPress;
            // 
            // FormFeed_CheckBox
            // 
            FormFeed_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FormFeed_CheckBox.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(FormFeed_CheckBox, 2);
            FormFeed_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            FormFeed_CheckBox.Location = new System.Drawing.Point(3, 94);
            FormFeed_CheckBox.Name = "FormFeed_CheckBox";
            FormFeed_CheckBox.Size = new System.Drawing.Size(123, 26);
            FormFeed_CheckBox.TabIndex = 7;
            FormFeed_CheckBox.Text = "Form Feed";
            Main_ToolTip.SetToolTip(FormFeed_CheckBox, "Print an extra blank page between barcodes.");
            FormFeed_CheckBox.UseVisualStyleBackColor = true;
            FormFeed_CheckBox.CheckedChanged += FormFeed_CheckBox_CheckedChanged;
            // 
            // PercentWidthOfPage_Label
            // 
            PercentWidthOfPage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            PercentWidthOfPage_Label.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(PercentWidthOfPage_Label, 2);
            PercentWidthOfPage_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            PercentWidthOfPage_Label.Location = new System.Drawing.Point(3, 228);
            PercentWidthOfPage_Label.Name = "PercentWidthOfPage_Label";
            PercentWidthOfPage_Label.Size = new System.Drawing.Size(149, 22);
            PercentWidthOfPage_Label.TabIndex = 14;
            PercentWidthOfPage_Label.Text = "% Width of Page:";
            // 
            // XOffset_TextBox
            // 
            XOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            XOffset_TextBox.Location = new System.Drawing.Point(246, 59);
            XOffset_TextBox.Name = "XOffset_TextBox";
            XOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            XOffset_TextBox.TabIndex = 6;
            XOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(XOffset_TextBox, "Number of pixels to offset from the left of the printed page (e.g 200)");
            XOffset_TextBox.TextChanged += XOffet_TextBox_TextChanged;
            XOffset_TextBox.KeyPress += Integer_TextBox_KeyPress;
            // 
            // YOffset_TextBox
            // 
            YOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            YOffset_TextBox.Location = new System.Drawing.Point(246, 93);
            YOffset_TextBox.Name = "YOffset_TextBox";
            YOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            YOffset_TextBox.TabIndex = 9;
            YOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(YOffset_TextBox, "Number of pixels to offset from the top ot the printed page (e.g 200)");
            YOffset_TextBox.TextChanged += YOffset_TextBox_TextChanged;
            YOffset_TextBox.KeyPress += Integer_TextBox_KeyPress;
            // 
            // XOffset_Label
            // 
            XOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            XOffset_Label.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(XOffset_Label, 2);
            XOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            XOffset_Label.Location = new System.Drawing.Point(160, 62);
            XOffset_Label.Name = "XOffset_Label";
            XOffset_Label.Size = new System.Drawing.Size(80, 22);
            XOffset_Label.TabIndex = 5;
            XOffset_Label.Text = "X Offset:";
            // 
            // YOffset_Label
            // 
            YOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            YOffset_Label.AutoSize = true;
            PrinterSettings_TableLayoutPanel.SetColumnSpan(YOffset_Label, 2);
            YOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            YOffset_Label.Location = new System.Drawing.Point(160, 96);
            YOffset_Label.Name = "YOffset_Label";
            YOffset_Label.Size = new System.Drawing.Size(80, 22);
            YOffset_Label.TabIndex = 8;
            YOffset_Label.Text = "Y Offset:";
            // 
            // BarcodeSettings_GoupBox
            // 
            BarcodeSettings_GoupBox.AutoSize = true;
            BarcodeSettings_GoupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(BarcodeSettings_GoupBox, 2);
            BarcodeSettings_GoupBox.Controls.Add(BarcodeSettings_TableLayoutPanel);
            BarcodeSettings_GoupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodeSettings_GoupBox.Location = new System.Drawing.Point(3, 76);
            BarcodeSettings_GoupBox.Name = "BarcodeSettings_GoupBox";
            Main_TableLayoutPanel.SetRowSpan(BarcodeSettings_GoupBox, 2);
            BarcodeSettings_GoupBox.Size = new System.Drawing.Size(538, 317);
            BarcodeSettings_GoupBox.TabIndex = 2;
            BarcodeSettings_GoupBox.TabStop = false;
            BarcodeSettings_GoupBox.Text = "Barcode Settings";
            // 
            // BarcodeSettings_TableLayoutPanel
            // 
            BarcodeSettings_TableLayoutPanel.AutoSize = true;
            BarcodeSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BarcodeSettings_TableLayoutPanel.ColumnCount = 5;
            BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BarcodeSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeType_Label, 0, 1);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeType_ComboBox, 0, 2);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeValue_Label, 0, 3);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeValue_TextBox, 0, 4);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeHeader_Label, 0, 5);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodeHeader_TextBox, 0, 6);
            BarcodeSettings_TableLayoutPanel.Controls.Add(EnableChecksum_CheckBox, 0, 7);
            BarcodeSettings_TableLayoutPanel.Controls.Add(ModuloValue_Label, 0, 8);
            BarcodeSettings_TableLayoutPanel.Controls.Add(ModuloValue_TextBox, 1, 8);
            BarcodeSettings_TableLayoutPanel.Controls.Add(WeightingMask_Label, 0, 9);
            BarcodeSettings_TableLayoutPanel.Controls.Add(WeightingMask_TextBox, 1, 9);
            BarcodeSettings_TableLayoutPanel.Controls.Add(BarcodePart2_TextBox, 2, 4);
            BarcodeSettings_TableLayoutPanel.Controls.Add(ChecksumValue_TextBox, 3, 4);
            BarcodeSettings_TableLayoutPanel.Controls.Add(SizingOptions_GroupBox, 4, 0);
            BarcodeSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodeSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            BarcodeSettings_TableLayoutPanel.Name = "BarcodeSettings_TableLayoutPanel";
            BarcodeSettings_TableLayoutPanel.RowCount = 11;
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BarcodeSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            BarcodeSettings_TableLayoutPanel.Size = new System.Drawing.Size(532, 290);
            BarcodeSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // BarcodeType_Label
            // 
            BarcodeType_Label.AutoSize = true;
            BarcodeType_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            BarcodeType_Label.Location = new System.Drawing.Point(3, 0);
            BarcodeType_Label.Name = "BarcodeType_Label";
            BarcodeType_Label.Size = new System.Drawing.Size(123, 22);
            BarcodeType_Label.TabIndex = 0;
            BarcodeType_Label.Text = "Barcode Type";
            // 
            // BarcodeType_ComboBox
            // 
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(BarcodeType_ComboBox, 2);
            BarcodeType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            BarcodeType_ComboBox.FormattingEnabled = true;
            BarcodeType_ComboBox.Location = new System.Drawing.Point(3, 25);
            BarcodeType_ComboBox.Name = "BarcodeType_ComboBox";
            BarcodeType_ComboBox.Size = new System.Drawing.Size(194, 30);
            BarcodeType_ComboBox.TabIndex = 1;
            BarcodeType_ComboBox.SelectedIndexChanged += BarcodeType_ComboBox_SelectedIndexChanged;
            // 
            // BarcodeValue_Label
            // 
            BarcodeValue_Label.AutoSize = true;
            BarcodeValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            BarcodeValue_Label.Location = new System.Drawing.Point(3, 58);
            BarcodeValue_Label.Name = "BarcodeValue_Label";
            BarcodeValue_Label.Size = new System.Drawing.Size(128, 22);
            BarcodeValue_Label.TabIndex = 2;
            BarcodeValue_Label.Text = "Barcode Value";
            // 
            // BarcodeValue_TextBox
            // 
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(BarcodeValue_TextBox, 2);
            BarcodeValue_TextBox.Location = new System.Drawing.Point(3, 83);
            BarcodeValue_TextBox.Name = "BarcodeValue_TextBox";
            BarcodeValue_TextBox.Size = new System.Drawing.Size(177, 28);
            BarcodeValue_TextBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(BarcodeValue_TextBox, "The text value to be converted into a barcode");
            BarcodeValue_TextBox.TextChanged += BarcodeValue_TextBox_TextChanged;
            BarcodeValue_TextBox.KeyPress += Text_TextBox_KeyPress;
            BarcodeValue_TextBox.Leave += AnyTextBox_Leave;
            // 
            // BarcodeHeader_Label
            // 
            BarcodeHeader_Label.AutoSize = true;
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(BarcodeHeader_Label, 2);
            BarcodeHeader_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            BarcodeHeader_Label.Location = new System.Drawing.Point(3, 114);
            BarcodeHeader_Label.Name = "BarcodeHeader_Label";
            BarcodeHeader_Label.Size = new System.Drawing.Size(225, 22);
            BarcodeHeader_Label.TabIndex = 6;
            BarcodeHeader_Label.Text = "Barcode Header (Optional)";
            // 
            // BarcodeHeader_TextBox
            // 
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(BarcodeHeader_TextBox, 4);
            BarcodeHeader_TextBox.Location = new System.Drawing.Point(3, 139);
            BarcodeHeader_TextBox.Name = "BarcodeHeader_TextBox";
            BarcodeHeader_TextBox.Size = new System.Drawing.Size(318, 28);
            BarcodeHeader_TextBox.TabIndex = 7;
            Main_ToolTip.SetToolTip(BarcodeHeader_TextBox, "Optional text to appear above the barcode");
            BarcodeHeader_TextBox.TextChanged += BarcodeHeader_TextBox_TextChanged;
            BarcodeHeader_TextBox.KeyPress += Text_TextBox_KeyPress;
            BarcodeHeader_TextBox.Leave += AnyTextBox_Leave;
            // 
            // EnableChecksum_CheckBox
            // 
            EnableChecksum_CheckBox.AutoSize = true;
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(EnableChecksum_CheckBox, 2);
            EnableChecksum_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            EnableChecksum_CheckBox.Location = new System.Drawing.Point(3, 173);
            EnableChecksum_CheckBox.Name = "EnableChecksum_CheckBox";
            EnableChecksum_CheckBox.Size = new System.Drawing.Size(181, 26);
            EnableChecksum_CheckBox.TabIndex = 8;
            EnableChecksum_CheckBox.Text = "Enable Checksum";
            EnableChecksum_CheckBox.UseVisualStyleBackColor = true;
            EnableChecksum_CheckBox.CheckedChanged += EnableChecksum_CheckBox_CheckedChanged;
            // 
            // ModuloValue_Label
            // 
            ModuloValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ModuloValue_Label.AutoSize = true;
            ModuloValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ModuloValue_Label.Location = new System.Drawing.Point(3, 208);
            ModuloValue_Label.Name = "ModuloValue_Label";
            ModuloValue_Label.Size = new System.Drawing.Size(124, 22);
            ModuloValue_Label.TabIndex = 9;
            ModuloValue_Label.Text = "Modulo Value:";
            // 
            // ModuloValue_TextBox
            // 
            ModuloValue_TextBox.Location = new System.Drawing.Point(151, 205);
            ModuloValue_TextBox.Name = "ModuloValue_TextBox";
            ModuloValue_TextBox.Size = new System.Drawing.Size(50, 28);
            ModuloValue_TextBox.TabIndex = 10;
            Main_ToolTip.SetToolTip(ModuloValue_TextBox, "Modulo value used for creating the checksum");
            ModuloValue_TextBox.TextChanged += ModuloValue_TextBox_TextChanged;
            ModuloValue_TextBox.KeyPress += Text_TextBox_KeyPress;
            ModuloValue_TextBox.Leave += AnyTextBox_Leave;
            // 
            // WeightingMask_Label
            // 
            WeightingMask_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            WeightingMask_Label.AutoSize = true;
            WeightingMask_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            WeightingMask_Label.Location = new System.Drawing.Point(3, 242);
            WeightingMask_Label.Name = "WeightingMask_Label";
            WeightingMask_Label.Size = new System.Drawing.Size(142, 22);
            WeightingMask_Label.TabIndex = 11;
            WeightingMask_Label.Text = "Weighting Mask:";
            // 
            // WeightingMask_TextBox
            // 
            BarcodeSettings_TableLayoutPanel.SetColumnSpan(WeightingMask_TextBox, 3);
            WeightingMask_TextBox.Location = new System.Drawing.Point(151, 239);
            WeightingMask_TextBox.Name = "WeightingMask_TextBox";
            WeightingMask_TextBox.Size = new System.Drawing.Size(166, 28);
            WeightingMask_TextBox.TabIndex = 12;
            Main_ToolTip.SetToolTip(WeightingMask_TextBox, "Weighting mask used against the barcode value. Digits and Letters only are allowed. Alpha characters are used in place of values from 10-35");
            WeightingMask_TextBox.TextChanged += WeightingMask_TextBox_TextChanged;
            WeightingMask_TextBox.KeyPress += Text_TextBox_KeyPress;
            WeightingMask_TextBox.Leave += AnyTextBox_Leave;
            // 
            // BarcodePart2_TextBox
            // 
            BarcodePart2_TextBox.Location = new System.Drawing.Point(234, 83);
            BarcodePart2_TextBox.Name = "BarcodePart2_TextBox";
            BarcodePart2_TextBox.Size = new System.Drawing.Size(32, 28);
            BarcodePart2_TextBox.TabIndex = 4;
            Main_ToolTip.SetToolTip(BarcodePart2_TextBox, "The barcode increment value");
            BarcodePart2_TextBox.TextChanged += BarcodePart2_TextBox_TextChanged;
            BarcodePart2_TextBox.KeyPress += Text_TextBox_KeyPress;
            BarcodePart2_TextBox.Leave += AnyTextBox_Leave;
            // 
            // ChecksumValue_TextBox
            // 
            ChecksumValue_TextBox.Location = new System.Drawing.Point(272, 83);
            ChecksumValue_TextBox.Name = "ChecksumValue_TextBox";
            ChecksumValue_TextBox.Size = new System.Drawing.Size(32, 28);
            ChecksumValue_TextBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(ChecksumValue_TextBox, "This field contains the barcode checksum");
            ChecksumValue_TextBox.TextChanged += ChecksumValue_TextBox_TextChanged;
            ChecksumValue_TextBox.KeyPress += Text_TextBox_KeyPress;
            // 
            // SizingOptions_GroupBox
            // 
            SizingOptions_GroupBox.AutoSize = true;
            SizingOptions_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SizingOptions_GroupBox.Controls.Add(BarcodeSettings_TablessTabControl);
            SizingOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            SizingOptions_GroupBox.Location = new System.Drawing.Point(327, 0);
            SizingOptions_GroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            SizingOptions_GroupBox.Name = "SizingOptions_GroupBox";
            BarcodeSettings_TableLayoutPanel.SetRowSpan(SizingOptions_GroupBox, 11);
            SizingOptions_GroupBox.Size = new System.Drawing.Size(202, 287);
            SizingOptions_GroupBox.TabIndex = 13;
            SizingOptions_GroupBox.TabStop = false;
            SizingOptions_GroupBox.Text = "Sizing Options";
            // 
            // BarcodeSettings_TablessTabControl
            // 
            BarcodeSettings_TablessTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            BarcodeSettings_TablessTabControl.Controls.Add(Settings1D_TabPage);
            BarcodeSettings_TablessTabControl.Controls.Add(Settings2D_TabPage);
            BarcodeSettings_TablessTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            BarcodeSettings_TablessTabControl.Location = new System.Drawing.Point(3, 24);
            BarcodeSettings_TablessTabControl.Name = "BarcodeSettings_TablessTabControl";
            BarcodeSettings_TablessTabControl.SelectedIndex = 0;
            BarcodeSettings_TablessTabControl.Size = new System.Drawing.Size(196, 260);
            BarcodeSettings_TablessTabControl.TabIndex = 0;
            // 
            // Settings1D_TabPage
            // 
            Settings1D_TabPage.Controls.Add(Settings2D_TableLayoutPanel);
            Settings1D_TabPage.Location = new System.Drawing.Point(4, 34);
            Settings1D_TabPage.Name = "Settings1D_TabPage";
            Settings1D_TabPage.Padding = new System.Windows.Forms.Padding(3);
            Settings1D_TabPage.Size = new System.Drawing.Size(188, 222);
            Settings1D_TabPage.TabIndex = 0;
            Settings1D_TabPage.Text = "1D";
            Settings1D_TabPage.UseVisualStyleBackColor = true;
            // 
            // Settings2D_TableLayoutPanel
            // 
            Settings2D_TableLayoutPanel.AutoSize = true;
            Settings2D_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Settings2D_TableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            Settings2D_TableLayoutPanel.ColumnCount = 2;
            Settings2D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Settings2D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Settings2D_TableLayoutPanel.Controls.Add(TextFontSize1D_TextBox, 1, 3);
            Settings2D_TableLayoutPanel.Controls.Add(ValueGap1D_TextBox, 1, 2);
            Settings2D_TableLayoutPanel.Controls.Add(MinimumBarSize1D_TextBox, 1, 1);
            Settings2D_TableLayoutPanel.Controls.Add(Height1D_Label, 0, 0);
            Settings2D_TableLayoutPanel.Controls.Add(MinimumBarSize1D_Label, 0, 1);
            Settings2D_TableLayoutPanel.Controls.Add(ValueGap1D_Label, 0, 2);
            Settings2D_TableLayoutPanel.Controls.Add(TextFontSize1D_Label, 0, 3);
            Settings2D_TableLayoutPanel.Controls.Add(Height1D_TextBox, 1, 0);
            Settings2D_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Settings2D_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Settings2D_TableLayoutPanel.Name = "Settings2D_TableLayoutPanel";
            Settings2D_TableLayoutPanel.RowCount = 5;
            Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings2D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            Settings2D_TableLayoutPanel.Size = new System.Drawing.Size(182, 216);
            Settings2D_TableLayoutPanel.TabIndex = 0;
            // 
            // TextFontSize1D_TextBox
            // 
            TextFontSize1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            TextFontSize1D_TextBox.Location = new System.Drawing.Point(141, 105);
            TextFontSize1D_TextBox.Name = "TextFontSize1D_TextBox";
            TextFontSize1D_TextBox.Size = new System.Drawing.Size(40, 28);
            TextFontSize1D_TextBox.TabIndex = 7;
            TextFontSize1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(TextFontSize1D_TextBox, "Font size for text appearing on the barcode");
            TextFontSize1D_TextBox.TextChanged += TextFontSize1D_TextBox_TextChanged;
            TextFontSize1D_TextBox.KeyPress += PositiveInteger_TextBox_KeyPress;
            TextFontSize1D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // ValueGap1D_TextBox
            // 
            ValueGap1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ValueGap1D_TextBox.Location = new System.Drawing.Point(141, 71);
            ValueGap1D_TextBox.Name = "ValueGap1D_TextBox";
            ValueGap1D_TextBox.Size = new System.Drawing.Size(40, 28);
            ValueGap1D_TextBox.TabIndex = 5;
            ValueGap1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(ValueGap1D_TextBox, "Set the whitespace gap between values on certain barcodes");
            ValueGap1D_TextBox.TextChanged += ValueGap1D_TextBox_TextChanged;
            ValueGap1D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            ValueGap1D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // MinimumBarSize1D_TextBox
            // 
            MinimumBarSize1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MinimumBarSize1D_TextBox.Location = new System.Drawing.Point(141, 37);
            MinimumBarSize1D_TextBox.Name = "MinimumBarSize1D_TextBox";
            MinimumBarSize1D_TextBox.Size = new System.Drawing.Size(40, 28);
            MinimumBarSize1D_TextBox.TabIndex = 3;
            MinimumBarSize1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(MinimumBarSize1D_TextBox, "Minimum width of each bar inthe barcode");
            MinimumBarSize1D_TextBox.TextChanged += MinimumBarSize1D_TextBox_TextChanged;
            MinimumBarSize1D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            MinimumBarSize1D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Height1D_Label
            // 
            Height1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Height1D_Label.AutoSize = true;
            Height1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Height1D_Label.Location = new System.Drawing.Point(3, 6);
            Height1D_Label.Name = "Height1D_Label";
            Height1D_Label.Size = new System.Drawing.Size(132, 22);
            Height1D_Label.TabIndex = 0;
            Height1D_Label.Text = "Height (Pixels):";
            // 
            // MinimumBarSize1D_Label
            // 
            MinimumBarSize1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MinimumBarSize1D_Label.AutoSize = true;
            MinimumBarSize1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            MinimumBarSize1D_Label.Location = new System.Drawing.Point(3, 40);
            MinimumBarSize1D_Label.Name = "MinimumBarSize1D_Label";
            MinimumBarSize1D_Label.Size = new System.Drawing.Size(120, 22);
            MinimumBarSize1D_Label.TabIndex = 2;
            MinimumBarSize1D_Label.Text = "Min. Bar Size:";
            // 
            // ValueGap1D_Label
            // 
            ValueGap1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ValueGap1D_Label.AutoSize = true;
            ValueGap1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ValueGap1D_Label.Location = new System.Drawing.Point(3, 74);
            ValueGap1D_Label.Name = "ValueGap1D_Label";
            ValueGap1D_Label.Size = new System.Drawing.Size(100, 22);
            ValueGap1D_Label.TabIndex = 4;
            ValueGap1D_Label.Text = "Value Gap:";
            // 
            // TextFontSize1D_Label
            // 
            TextFontSize1D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            TextFontSize1D_Label.AutoSize = true;
            TextFontSize1D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            TextFontSize1D_Label.Location = new System.Drawing.Point(3, 108);
            TextFontSize1D_Label.Name = "TextFontSize1D_Label";
            TextFontSize1D_Label.Size = new System.Drawing.Size(131, 22);
            TextFontSize1D_Label.TabIndex = 6;
            TextFontSize1D_Label.Text = "Text Font Size:";
            // 
            // Height1D_TextBox
            // 
            Height1D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Height1D_TextBox.Location = new System.Drawing.Point(141, 3);
            Height1D_TextBox.Name = "Height1D_TextBox";
            Height1D_TextBox.Size = new System.Drawing.Size(40, 28);
            Height1D_TextBox.TabIndex = 1;
            Height1D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Height1D_TextBox, "Full height of the barcode in Pixels");
            Height1D_TextBox.TextChanged += Height1D_TextBox_TextChanged;
            Height1D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            Height1D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Settings2D_TabPage
            // 
            Settings2D_TabPage.Controls.Add(Settings3D_TableLayoutPanel);
            Settings2D_TabPage.Location = new System.Drawing.Point(4, 34);
            Settings2D_TabPage.Name = "Settings2D_TabPage";
            Settings2D_TabPage.Padding = new System.Windows.Forms.Padding(3);
            Settings2D_TabPage.Size = new System.Drawing.Size(188, 206);
            Settings2D_TabPage.TabIndex = 1;
            Settings2D_TabPage.Text = "2D";
            Settings2D_TabPage.UseVisualStyleBackColor = true;
            // 
            // Settings3D_TableLayoutPanel
            // 
            Settings3D_TableLayoutPanel.AutoSize = true;
            Settings3D_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Settings3D_TableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            Settings3D_TableLayoutPanel.ColumnCount = 2;
            Settings3D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Settings3D_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Settings3D_TableLayoutPanel.Controls.Add(ErrorCorrection2D_TextBox, 1, 5);
            Settings3D_TableLayoutPanel.Controls.Add(Rows2D_TextBox, 1, 4);
            Settings3D_TableLayoutPanel.Controls.Add(Columns2D_TextBox, 1, 3);
            Settings3D_TableLayoutPanel.Controls.Add(Width2D_TextBox, 1, 2);
            Settings3D_TableLayoutPanel.Controls.Add(Height2D_TextBox, 1, 1);
            Settings3D_TableLayoutPanel.Controls.Add(TextFontSize2D_TextBox, 1, 0);
            Settings3D_TableLayoutPanel.Controls.Add(TextFontSize2D_Label, 0, 0);
            Settings3D_TableLayoutPanel.Controls.Add(Height2D_Label, 0, 1);
            Settings3D_TableLayoutPanel.Controls.Add(Width2D_Label, 0, 2);
            Settings3D_TableLayoutPanel.Controls.Add(Columns2D_Label, 0, 3);
            Settings3D_TableLayoutPanel.Controls.Add(Rows2D_Label, 0, 4);
            Settings3D_TableLayoutPanel.Controls.Add(ErrorCorrection2D_Label, 0, 5);
            Settings3D_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Settings3D_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Settings3D_TableLayoutPanel.Name = "Settings3D_TableLayoutPanel";
            Settings3D_TableLayoutPanel.RowCount = 7;
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Settings3D_TableLayoutPanel.Size = new System.Drawing.Size(182, 200);
            Settings3D_TableLayoutPanel.TabIndex = 0;
            // 
            // ErrorCorrection2D_TextBox
            // 
            ErrorCorrection2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ErrorCorrection2D_TextBox.Location = new System.Drawing.Point(157, 173);
            ErrorCorrection2D_TextBox.Name = "ErrorCorrection2D_TextBox";
            ErrorCorrection2D_TextBox.Size = new System.Drawing.Size(40, 28);
            ErrorCorrection2D_TextBox.TabIndex = 11;
            ErrorCorrection2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(ErrorCorrection2D_TextBox, resources.GetString("ErrorCorrection2D_TextBox.ToolTip"));
            ErrorCorrection2D_TextBox.TextChanged += ErrorCorrection2D_TextBox_TextChanged;
            ErrorCorrection2D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            ErrorCorrection2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Rows2D_TextBox
            // 
            Rows2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Rows2D_TextBox.Location = new System.Drawing.Point(157, 139);
            Rows2D_TextBox.Name = "Rows2D_TextBox";
            Rows2D_TextBox.Size = new System.Drawing.Size(40, 28);
            Rows2D_TextBox.TabIndex = 9;
            Rows2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Rows2D_TextBox, "Number of rows in the 2D barcode (set as -1 for auto)");
            Rows2D_TextBox.TextChanged += Rows2D_TextBox_TextChanged;
            Rows2D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            Rows2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Columns2D_TextBox
            // 
            Columns2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Columns2D_TextBox.Location = new System.Drawing.Point(157, 105);
            Columns2D_TextBox.Name = "Columns2D_TextBox";
            Columns2D_TextBox.Size = new System.Drawing.Size(40, 28);
            Columns2D_TextBox.TabIndex = 7;
            Columns2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Columns2D_TextBox, "Number of columns in the 2D barcode (set as -1 for auto)");
            Columns2D_TextBox.TextChanged += Columns2D_TextBox_TextChanged;
            Columns2D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            Columns2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Width2D_TextBox
            // 
            Width2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Width2D_TextBox.Location = new System.Drawing.Point(157, 71);
            Width2D_TextBox.Name = "Width2D_TextBox";
            Width2D_TextBox.Size = new System.Drawing.Size(40, 28);
            Width2D_TextBox.TabIndex = 5;
            Width2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Width2D_TextBox, "Width in columns of the 2D barcode");
            Width2D_TextBox.TextChanged += Width2D_TextBox_TextChanged;
            Width2D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            Width2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // Height2D_TextBox
            // 
            Height2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Height2D_TextBox.Location = new System.Drawing.Point(157, 37);
            Height2D_TextBox.Name = "Height2D_TextBox";
            Height2D_TextBox.Size = new System.Drawing.Size(40, 28);
            Height2D_TextBox.TabIndex = 3;
            Height2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(Height2D_TextBox, "Number of rows in the 2D barcode");
            Height2D_TextBox.TextChanged += Height2D_TextBox_TextChanged;
            Height2D_TextBox.KeyPress += Integer_TextBox_KeyPress;
            Height2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // TextFontSize2D_TextBox
            // 
            TextFontSize2D_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            TextFontSize2D_TextBox.Location = new System.Drawing.Point(157, 3);
            TextFontSize2D_TextBox.Name = "TextFontSize2D_TextBox";
            TextFontSize2D_TextBox.Size = new System.Drawing.Size(40, 28);
            TextFontSize2D_TextBox.TabIndex = 1;
            TextFontSize2D_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(TextFontSize2D_TextBox, "Text Font size for any text appearing in the barcode area");
            TextFontSize2D_TextBox.TextChanged += TextFontSize2D_TextBox_TextChanged;
            TextFontSize2D_TextBox.KeyPress += PositiveInteger_TextBox_KeyPress;
            TextFontSize2D_TextBox.Leave += AnyTextBox_Leave;
            // 
            // TextFontSize2D_Label
            // 
            TextFontSize2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            TextFontSize2D_Label.AutoSize = true;
            TextFontSize2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            TextFontSize2D_Label.Location = new System.Drawing.Point(3, 6);
            TextFontSize2D_Label.Name = "TextFontSize2D_Label";
            TextFontSize2D_Label.Size = new System.Drawing.Size(131, 22);
            TextFontSize2D_Label.TabIndex = 0;
            TextFontSize2D_Label.Text = "Text Font Size:";
            // 
            // Height2D_Label
            // 
            Height2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Height2D_Label.AutoSize = true;
            Height2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Height2D_Label.Location = new System.Drawing.Point(3, 40);
            Height2D_Label.Name = "Height2D_Label";
            Height2D_Label.Size = new System.Drawing.Size(148, 22);
            Height2D_Label.TabIndex = 2;
            Height2D_Label.Text = "Height (in Rows):";
            // 
            // Width2D_Label
            // 
            Width2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Width2D_Label.AutoSize = true;
            Width2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Width2D_Label.Location = new System.Drawing.Point(3, 74);
            Width2D_Label.Name = "Width2D_Label";
            Width2D_Label.Size = new System.Drawing.Size(61, 22);
            Width2D_Label.TabIndex = 4;
            Width2D_Label.Text = "Width:";
            // 
            // Columns2D_Label
            // 
            Columns2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Columns2D_Label.AutoSize = true;
            Columns2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Columns2D_Label.Location = new System.Drawing.Point(3, 108);
            Columns2D_Label.Name = "Columns2D_Label";
            Columns2D_Label.Size = new System.Drawing.Size(85, 22);
            Columns2D_Label.TabIndex = 6;
            Columns2D_Label.Text = "Columns:";
            // 
            // Rows2D_Label
            // 
            Rows2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Rows2D_Label.AutoSize = true;
            Rows2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Rows2D_Label.Location = new System.Drawing.Point(3, 142);
            Rows2D_Label.Name = "Rows2D_Label";
            Rows2D_Label.Size = new System.Drawing.Size(60, 22);
            Rows2D_Label.TabIndex = 8;
            Rows2D_Label.Text = "Rows:";
            // 
            // ErrorCorrection2D_Label
            // 
            ErrorCorrection2D_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ErrorCorrection2D_Label.AutoSize = true;
            ErrorCorrection2D_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ErrorCorrection2D_Label.Location = new System.Drawing.Point(3, 176);
            ErrorCorrection2D_Label.Name = "ErrorCorrection2D_Label";
            ErrorCorrection2D_Label.Size = new System.Drawing.Size(143, 22);
            ErrorCorrection2D_Label.TabIndex = 10;
            ErrorCorrection2D_Label.Text = "Error Correction:";
            // 
            // AttachmentSettings_GroupBox
            // 
            AttachmentSettings_GroupBox.AutoSize = true;
            AttachmentSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AttachmentSettings_GroupBox.Controls.Add(AttachmentSettings_TableLayoutPanel);
            AttachmentSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            AttachmentSettings_GroupBox.Location = new System.Drawing.Point(547, 399);
            AttachmentSettings_GroupBox.Name = "AttachmentSettings_GroupBox";
            AttachmentSettings_GroupBox.Size = new System.Drawing.Size(296, 127);
            AttachmentSettings_GroupBox.TabIndex = 5;
            AttachmentSettings_GroupBox.TabStop = false;
            AttachmentSettings_GroupBox.Text = "Attachment Settings";
            // 
            // AttachmentSettings_TableLayoutPanel
            // 
            AttachmentSettings_TableLayoutPanel.AutoSize = true;
            AttachmentSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AttachmentSettings_TableLayoutPanel.ColumnCount = 3;
            AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            AttachmentSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            AttachmentSettings_TableLayoutPanel.Controls.Add(AttachBarcode_CheckBox, 0, 0);
            AttachmentSettings_TableLayoutPanel.Controls.Add(AttachmentXOffset_Label, 0, 1);
            AttachmentSettings_TableLayoutPanel.Controls.Add(AttachmentYOffset_Label, 0, 2);
            AttachmentSettings_TableLayoutPanel.Controls.Add(AttachmentXOffset_TextBox, 1, 1);
            AttachmentSettings_TableLayoutPanel.Controls.Add(AttachmentYOffset_TextBox, 1, 2);
            AttachmentSettings_TableLayoutPanel.Controls.Add(Attach_Button, 2, 1);
            AttachmentSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            AttachmentSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 24);
            AttachmentSettings_TableLayoutPanel.Name = "AttachmentSettings_TableLayoutPanel";
            AttachmentSettings_TableLayoutPanel.RowCount = 3;
            AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            AttachmentSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            AttachmentSettings_TableLayoutPanel.Size = new System.Drawing.Size(290, 100);
            AttachmentSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // AttachBarcode_CheckBox
            // 
            AttachBarcode_CheckBox.AutoSize = true;
            AttachmentSettings_TableLayoutPanel.SetColumnSpan(AttachBarcode_CheckBox, 3);
            AttachBarcode_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AttachBarcode_CheckBox.Location = new System.Drawing.Point(3, 3);
            AttachBarcode_CheckBox.Name = "AttachBarcode_CheckBox";
            AttachBarcode_CheckBox.Size = new System.Drawing.Size(276, 26);
            AttachBarcode_CheckBox.TabIndex = 0;
            AttachBarcode_CheckBox.Text = "Attach Barcode As Annotation";
            Main_ToolTip.SetToolTip(AttachBarcode_CheckBox, "Enable this section to attach a barcode to an existing image.");
            AttachBarcode_CheckBox.UseVisualStyleBackColor = true;
            AttachBarcode_CheckBox.CheckedChanged += AttachBarcode_CheckBox_CheckedChanged;
            // 
            // AttachmentXOffset_Label
            // 
            AttachmentXOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            AttachmentXOffset_Label.AutoSize = true;
            AttachmentXOffset_Label.Enabled = false;
            AttachmentXOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AttachmentXOffset_Label.Location = new System.Drawing.Point(3, 38);
            AttachmentXOffset_Label.Name = "AttachmentXOffset_Label";
            AttachmentXOffset_Label.Size = new System.Drawing.Size(80, 22);
            AttachmentXOffset_Label.TabIndex = 1;
            AttachmentXOffset_Label.Text = "X Offset:";
            // 
            // AttachmentYOffset_Label
            // 
            AttachmentYOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            AttachmentYOffset_Label.AutoSize = true;
            AttachmentYOffset_Label.Enabled = false;
            AttachmentYOffset_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AttachmentYOffset_Label.Location = new System.Drawing.Point(3, 72);
            AttachmentYOffset_Label.Name = "AttachmentYOffset_Label";
            AttachmentYOffset_Label.Size = new System.Drawing.Size(80, 22);
            AttachmentYOffset_Label.TabIndex = 3;
            AttachmentYOffset_Label.Text = "Y Offset:";
            // 
            // AttachmentXOffset_TextBox
            // 
            AttachmentXOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            AttachmentXOffset_TextBox.Enabled = false;
            AttachmentXOffset_TextBox.Location = new System.Drawing.Point(89, 35);
            AttachmentXOffset_TextBox.Name = "AttachmentXOffset_TextBox";
            AttachmentXOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            AttachmentXOffset_TextBox.TabIndex = 2;
            AttachmentXOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(AttachmentXOffset_TextBox, "Offset in pixels from the left of the destination page");
            AttachmentXOffset_TextBox.TextChanged += AttachmentXOffset_TextBox_TextChanged;
            AttachmentXOffset_TextBox.KeyPress += Integer_TextBox_KeyPress;
            // 
            // AttachmentYOffset_TextBox
            // 
            AttachmentYOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            AttachmentYOffset_TextBox.Enabled = false;
            AttachmentYOffset_TextBox.Location = new System.Drawing.Point(89, 69);
            AttachmentYOffset_TextBox.Name = "AttachmentYOffset_TextBox";
            AttachmentYOffset_TextBox.Size = new System.Drawing.Size(40, 28);
            AttachmentYOffset_TextBox.TabIndex = 4;
            AttachmentYOffset_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(AttachmentYOffset_TextBox, "Offset in pixels from the top of the destination page");
            AttachmentYOffset_TextBox.TextChanged += AttachmentYOffset_TextBox_TextChanged;
            AttachmentYOffset_TextBox.KeyPress += Integer_TextBox_KeyPress;
            // 
            // Attach_Button
            // 
            Attach_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Attach_Button.AutoSize = true;
            Attach_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Attach_Button.Enabled = false;
            Attach_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Attach_Button.Location = new System.Drawing.Point(192, 65);
            Attach_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Attach_Button.Name = "Attach_Button";
            AttachmentSettings_TableLayoutPanel.SetRowSpan(Attach_Button, 2);
            Attach_Button.Size = new System.Drawing.Size(95, 32);
            Attach_Button.TabIndex = 5;
            Attach_Button.Text = "&Attach";
            Main_ToolTip.SetToolTip(Attach_Button, "Attach barcode as an annotation to an existing image.");
            Attach_Button.UseVisualStyleBackColor = true;
            Attach_Button.Click += Attach_Button_Click;
            // 
            // ImportExportButtons_FlowLayoutPanel
            // 
            ImportExportButtons_FlowLayoutPanel.AutoSize = true;
            ImportExportButtons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ImportExportButtons_FlowLayoutPanel.Controls.Add(Print_Button);
            ImportExportButtons_FlowLayoutPanel.Controls.Add(Coversheet_Button);
            ImportExportButtons_FlowLayoutPanel.Controls.Add(Import_Button);
            ImportExportButtons_FlowLayoutPanel.Controls.Add(ExportImage_Button);
            ImportExportButtons_FlowLayoutPanel.Controls.Add(Automation_ComboBox);
            ImportExportButtons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportExportButtons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 448);
            ImportExportButtons_FlowLayoutPanel.Name = "ImportExportButtons_FlowLayoutPanel";
            ImportExportButtons_FlowLayoutPanel.Size = new System.Drawing.Size(530, 38);
            ImportExportButtons_FlowLayoutPanel.TabIndex = 6;
            ImportExportButtons_FlowLayoutPanel.WrapContents = false;
            // 
            // Print_Button
            // 
            Print_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Print_Button.AutoSize = true;
            Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Print_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Print_Button.Location = new System.Drawing.Point(3, 3);
            Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Print_Button.Name = "Print_Button";
            Print_Button.Size = new System.Drawing.Size(106, 32);
            Print_Button.TabIndex = 6;
            Print_Button.Text = "&Print Label";
            Main_ToolTip.SetToolTip(Print_Button, "Print the barcodes using the specified settings.");
            Print_Button.UseVisualStyleBackColor = true;
            Print_Button.Click += Print_Button_Click;
            // 
            // Coversheet_Button
            // 
            Coversheet_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Coversheet_Button.AutoSize = true;
            Coversheet_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Coversheet_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Coversheet_Button.Location = new System.Drawing.Point(115, 3);
            Coversheet_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Coversheet_Button.Name = "Coversheet_Button";
            Coversheet_Button.Size = new System.Drawing.Size(154, 32);
            Coversheet_Button.TabIndex = 0;
            Coversheet_Button.Text = "Print C&oversheet";
            Main_ToolTip.SetToolTip(Coversheet_Button, "Create a full coversheet containing one or more barcodes.");
            Coversheet_Button.UseVisualStyleBackColor = true;
            Coversheet_Button.Click += Coversheet_Button_Click;
            // 
            // Import_Button
            // 
            Import_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Import_Button.AutoSize = true;
            Import_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Import_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Import_Button.Location = new System.Drawing.Point(275, 3);
            Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Import_Button.Name = "Import_Button";
            Import_Button.Size = new System.Drawing.Size(137, 32);
            Import_Button.TabIndex = 2;
            Import_Button.Text = "Print By &Query";
            Main_ToolTip.SetToolTip(Import_Button, "Import barcodes from an ODBC data source");
            Import_Button.UseVisualStyleBackColor = true;
            Import_Button.Click += Import_Button_Click;
            // 
            // ExportImage_Button
            // 
            ExportImage_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            ExportImage_Button.AutoSize = true;
            ExportImage_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ExportImage_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ExportImage_Button.Location = new System.Drawing.Point(418, 3);
            ExportImage_Button.MinimumSize = new System.Drawing.Size(95, 30);
            ExportImage_Button.Name = "ExportImage_Button";
            ExportImage_Button.Size = new System.Drawing.Size(118, 32);
            ExportImage_Button.TabIndex = 1;
            ExportImage_Button.Text = "Print To &File";
            Main_ToolTip.SetToolTip(ExportImage_Button, "Save a copy of the barcode image to a specified location/format.");
            ExportImage_Button.UseVisualStyleBackColor = true;
            ExportImage_Button.Click += ExportImage_Button_Click;
            // 
            // Automation_ComboBox
            // 
            Automation_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Automation_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            Automation_ComboBox.FormattingEnabled = true;
            Automation_ComboBox.Items.AddRange(new object[] { "Manual Printing", "Auto Print Label", "Auto Print Coversheet", "Auto Run Print Query", "Auto Print To File" });
            Automation_ComboBox.Location = new System.Drawing.Point(542, 4);
            Automation_ComboBox.Name = "Automation_ComboBox";
            Automation_ComboBox.Size = new System.Drawing.Size(142, 30);
            Automation_ComboBox.TabIndex = 7;
            Main_ToolTip.SetToolTip(Automation_ComboBox, "Selected action is perfoermed automatically when Barcode job is run");
            Automation_ComboBox.SelectedIndexChanged += Automation_ComboBox_SelectedIndexChanged;
            // 
            // Preview_GroupBox
            // 
            Preview_GroupBox.AutoSize = true;
            Preview_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Preview_GroupBox, 2);
            Preview_GroupBox.Controls.Add(Preview_ImageXView);
            Preview_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Preview_GroupBox.Location = new System.Drawing.Point(3, 399);
            Preview_GroupBox.Name = "Preview_GroupBox";
            Main_TableLayoutPanel.SetRowSpan(Preview_GroupBox, 2);
            Preview_GroupBox.Size = new System.Drawing.Size(538, 43);
            Preview_GroupBox.TabIndex = 4;
            Preview_GroupBox.TabStop = false;
            Preview_GroupBox.Text = "Preview";
            // 
            // Preview_ImageXView
            // 
            Preview_ImageXView.AutoSize = true;
            Preview_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Preview_ImageXView.BackColor = System.Drawing.SystemColors.AppWorkspace;
            Preview_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            Preview_ImageXView.Location = new System.Drawing.Point(3, 24);
            Preview_ImageXView.Name = "Preview_ImageXView";
            Preview_ImageXView.Size = new System.Drawing.Size(532, 16);
            Preview_ImageXView.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
            Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Save_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(539, 448);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(304, 38);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Close_Button
            // 
            Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Close_Button.AutoSize = true;
            Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Close_Button.Location = new System.Drawing.Point(206, 3);
            Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new System.Drawing.Size(95, 32);
            Close_Button.TabIndex = 0;
            Close_Button.Text = "&Close";
            Main_ToolTip.SetToolTip(Close_Button, "Close this form");
            Close_Button.UseVisualStyleBackColor = true;
            Close_Button.Click += Close_Button_Click;
            // 
            // Save_Button
            // 
            Save_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Save_Button.AutoSize = true;
            Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Save_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Save_Button.Location = new System.Drawing.Point(105, 3);
            Save_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Save_Button.Name = "Save_Button";
            Save_Button.Size = new System.Drawing.Size(95, 32);
            Save_Button.TabIndex = 5;
            Save_Button.Text = "&Save";
            Main_ToolTip.SetToolTip(Save_Button, "Save the barcode settings for later use.");
            Save_Button.UseVisualStyleBackColor = true;
            Save_Button.Click += Save_Button_Click;
            // 
            // FitToPreview_CheckBox
            // 
            FitToPreview_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            FitToPreview_CheckBox.AutoSize = true;
            FitToPreview_CheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            FitToPreview_CheckBox.Location = new System.Drawing.Point(547, 532);
            FitToPreview_CheckBox.Name = "FitToPreview_CheckBox";
            FitToPreview_CheckBox.Size = new System.Drawing.Size(199, 1);
            FitToPreview_CheckBox.TabIndex = 7;
            FitToPreview_CheckBox.Text = "Fit To Preview Pane";
            Main_ToolTip.SetToolTip(FitToPreview_CheckBox, "Fit the barcode to the preview area");
            FitToPreview_CheckBox.UseVisualStyleBackColor = true;
            FitToPreview_CheckBox.CheckedChanged += FitToPreview_CheckBox_CheckedChanged;
            // 
            // Form_MenuStrip
            // 
            Form_MenuStrip.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            Form_MenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            Form_MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { adminToolStripMenuItem });
            Form_MenuStrip.Location = new System.Drawing.Point(0, 0);
            Form_MenuStrip.Name = "Form_MenuStrip";
            Form_MenuStrip.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            Form_MenuStrip.Size = new System.Drawing.Size(846, 24);
            Form_MenuStrip.TabIndex = 2;
            Form_MenuStrip.Text = "menuStrip1";
            Form_MenuStrip.Visible = false;
            // 
            // adminToolStripMenuItem
            // 
            adminToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { licensingToolStripMenuItem, aboutToolStripMenuItem });
            adminToolStripMenuItem.Name = "adminToolStripMenuItem";
            adminToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            adminToolStripMenuItem.Text = "Admin";
            // 
            // licensingToolStripMenuItem
            // 
            licensingToolStripMenuItem.Name = "licensingToolStripMenuItem";
            licensingToolStripMenuItem.Size = new System.Drawing.Size(186, 34);
            licensingToolStripMenuItem.Text = "Licensing";
            licensingToolStripMenuItem.Click += licensingToolStripMenuItem_Click;
            // 
            // aboutToolStripMenuItem
            // 
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new System.Drawing.Size(186, 34);
            aboutToolStripMenuItem.Text = "About";
            aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
            // 
            // BarcodePrinting_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(846, 489);
            Controls.Add(Form_MenuStrip);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(760, 527);
            Name = "BarcodePrinting_Form";
            Text = "Barcode Printing";
            Shown += BarcodePrinting_Form_Shown;
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            BarcodeControls_GroupBox.ResumeLayout(false);
            BarcodeControls_GroupBox.PerformLayout();
            BarcodeControls_FlowLayoutPanel.ResumeLayout(false);
            BarcodeControls_FlowLayoutPanel.PerformLayout();
            PrinterSettings_GroupBox.ResumeLayout(false);
            PrinterSettings_GroupBox.PerformLayout();
            PrinterSettings_TableLayoutPanel.ResumeLayout(false);
            PrinterSettings_TableLayoutPanel.PerformLayout();
            BarcodeSettings_GoupBox.ResumeLayout(false);
            BarcodeSettings_GoupBox.PerformLayout();
            BarcodeSettings_TableLayoutPanel.ResumeLayout(false);
            BarcodeSettings_TableLayoutPanel.PerformLayout();
            SizingOptions_GroupBox.ResumeLayout(false);
            BarcodeSettings_TablessTabControl.ResumeLayout(false);
            Settings1D_TabPage.ResumeLayout(false);
            Settings1D_TabPage.PerformLayout();
            Settings2D_TableLayoutPanel.ResumeLayout(false);
            Settings2D_TableLayoutPanel.PerformLayout();
            Settings2D_TabPage.ResumeLayout(false);
            Settings2D_TabPage.PerformLayout();
            Settings3D_TableLayoutPanel.ResumeLayout(false);
            Settings3D_TableLayoutPanel.PerformLayout();
            AttachmentSettings_GroupBox.ResumeLayout(false);
            AttachmentSettings_GroupBox.PerformLayout();
            AttachmentSettings_TableLayoutPanel.ResumeLayout(false);
            AttachmentSettings_TableLayoutPanel.PerformLayout();
            ImportExportButtons_FlowLayoutPanel.ResumeLayout(false);
            ImportExportButtons_FlowLayoutPanel.PerformLayout();
            Preview_GroupBox.ResumeLayout(false);
            Preview_GroupBox.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Form_MenuStrip.ResumeLayout(false);
            Form_MenuStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
