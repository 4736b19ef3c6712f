namespace PriraTor.Desktop.Scanning.UI.WinForms
{
    partial class ScannerCustomCapabilities_Form
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (Main_ImagXpress != null)
                {
                    Main_ImagXpress.Dispose();
                    Main_ImagXpress = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScannerCustomCapabilities_Form));
            Apply_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Status_Label = new System.Windows.Forms.Label();
            ScannerCustomCapabilities_TabControl = new PriraTor.Desktop.UI.WinForms.Controls.EvdaNix();
            AdvancedSettings_TabPage = new System.Windows.Forms.TabPage();
            AdvancedSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            AdvancedSettings_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
            UseCustomScannerSettings_CheckBox = new System.Windows.Forms.CheckBox();
            CustomCaps_TabPage = new System.Windows.Forms.TabPage();
            Capabilities_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ExistingCaps_Label = new System.Windows.Forms.Label();
            DesiredCaps_Label = new System.Windows.Forms.Label();
            CapsComments_Label = new System.Windows.Forms.Label();
            ExistingCaps_TextBox = new System.Windows.Forms.TextBox();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            DetectUICapChanges_Button = new System.Windows.Forms.Button();
            SupportedCaps_Button = new System.Windows.Forms.Button();
            ReferenceList_Button = new System.Windows.Forms.Button();
            Caps_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(components);
            DesiredCaps_TextBox = new System.Windows.Forms.TextBox();
            CapsComments_TextBox = new System.Windows.Forms.TextBox();
            IniFile_TabPage = new System.Windows.Forms.TabPage();
            ScannerIni_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            IniPath_TextBox = new System.Windows.Forms.TextBox();
            EditIni_Button = new System.Windows.Forms.Button();
            IniBrowse_Button = new System.Windows.Forms.Button();
            IniFile_Label = new System.Windows.Forms.Label();
            ExistingSettings_Label = new System.Windows.Forms.Label();
            DesiredSettings_Label = new System.Windows.Forms.Label();
            IniComments_Label = new System.Windows.Forms.Label();
            ExistingSettings_TextBox = new System.Windows.Forms.TextBox();
            DesiredSettings_TextBox = new System.Windows.Forms.TextBox();
            IniComments_TextBox = new System.Windows.Forms.TextBox();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            DetectIniChanges_Button = new System.Windows.Forms.Button();
            Ini_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(components);
            CustomData_TabPage = new System.Windows.Forms.TabPage();
            ScannerCustomData_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ExistingDsData_Label = new System.Windows.Forms.Label();
            DesiredDsData_Label = new System.Windows.Forms.Label();
            DsDataComments_Label = new System.Windows.Forms.Label();
            ExistingDsData_TextBox = new System.Windows.Forms.TextBox();
            DesiredDsData_TextBox = new System.Windows.Forms.TextBox();
            DsDataComments_TextBox = new System.Windows.Forms.TextBox();
            tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            DetectDsDataChanges_Button = new System.Windows.Forms.Button();
            DsData_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(components);
            Main_ImagXpress = new Drarivan.ImagXpressSdk.ImagXpress(components);
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel.SuspendLayout();
            ScannerCustomCapabilities_TabControl.SuspendLayout();
            AdvancedSettings_TabPage.SuspendLayout();
            AdvancedSettings_TableLayoutPanel.SuspendLayout();
            CustomCaps_TabPage.SuspendLayout();
            Capabilities_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            IniFile_TabPage.SuspendLayout();
            ScannerIni_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            CustomData_TabPage.SuspendLayout();
            ScannerCustomData_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel8.SuspendLayout();
            SuspendLayout();
            // 
            // Apply_Button
            // 
            Apply_Button.AutoSize = true;
            Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Apply_Button.Location = new System.Drawing.Point(483, 399);
            Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Apply_Button.Name = "Apply_Button";
            Apply_Button.Size = new System.Drawing.Size(95, 30);
            Apply_Button.TabIndex = 0;
            Apply_Button.Text = "&Apply";
            toolTip1.SetToolTip(Apply_Button, "Apply desired caps");
            Apply_Button.UseVisualStyleBackColor = true;
            Apply_Button.Click += Apply_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.Location = new System.Drawing.Point(584, 399);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            toolTip1.SetToolTip(Cancel_Button, "Close this screen, ignore changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 3;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            Main_TableLayoutPanel.Controls.Add(Apply_Button, 1, 1);
            Main_TableLayoutPanel.Controls.Add(Cancel_Button, 2, 1);
            Main_TableLayoutPanel.Controls.Add(Status_Label, 0, 1);
            Main_TableLayoutPanel.Controls.Add(ScannerCustomCapabilities_TabControl, 0, 0);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(682, 432);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Status_Label
            // 
            Status_Label.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Status_Label.AutoSize = true;
            Status_Label.Location = new System.Drawing.Point(3, 399);
            Status_Label.Margin = new System.Windows.Forms.Padding(3);
            Status_Label.Name = "Status_Label";
            Status_Label.Size = new System.Drawing.Size(474, 30);
            Status_Label.TabIndex = 2;
            // 
            // ScannerCustomCapabilities_TabControl
            // 
            Main_TableLayoutPanel.SetColumnSpan(ScannerCustomCapabilities_TabControl, 3);
            ScannerCustomCapabilities_TabControl.Controls.Add(AdvancedSettings_TabPage);
            ScannerCustomCapabilities_TabControl.Controls.Add(CustomCaps_TabPage);
            ScannerCustomCapabilities_TabControl.Controls.Add(IniFile_TabPage);
            ScannerCustomCapabilities_TabControl.Controls.Add(CustomData_TabPage);
            ScannerCustomCapabilities_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            ScannerCustomCapabilities_TabControl.Location = new System.Drawing.Point(3, 3);
            ScannerCustomCapabilities_TabControl.Name = "ScannerCustomCapabilities_TabControl";
            ScannerCustomCapabilities_TabControl.SelectedIndex = 0;
            ScannerCustomCapabilities_TabControl.Size = new System.Drawing.Size(676, 390);
            ScannerCustomCapabilities_TabControl.TabIndex = 3;
            // 
            // AdvancedSettings_TabPage
            // 
            AdvancedSettings_TabPage.Controls.Add(AdvancedSettings_TableLayoutPanel);
            AdvancedSettings_TabPage.Location = new System.Drawing.Point(4, 24);
            AdvancedSettings_TabPage.Name = "AdvancedSettings_TabPage";
            AdvancedSettings_TabPage.Size = new System.Drawing.Size(668, 362);
            AdvancedSettings_TabPage.TabIndex = 3;
            AdvancedSettings_TabPage.Text = "Advanced Scan Settings";
            AdvancedSettings_TabPage.UseVisualStyleBackColor = true;
            // 
            // AdvancedSettings_TableLayoutPanel
            // 
            AdvancedSettings_TableLayoutPanel.ColumnCount = 1;
            AdvancedSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            AdvancedSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            AdvancedSettings_TableLayoutPanel.Controls.Add(AdvancedSettings_PropertyGrid, 0, 0);
            AdvancedSettings_TableLayoutPanel.Controls.Add(UseCustomScannerSettings_CheckBox, 0, 1);
            AdvancedSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            AdvancedSettings_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            AdvancedSettings_TableLayoutPanel.Name = "AdvancedSettings_TableLayoutPanel";
            AdvancedSettings_TableLayoutPanel.RowCount = 2;
            AdvancedSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            AdvancedSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            AdvancedSettings_TableLayoutPanel.Size = new System.Drawing.Size(668, 362);
            AdvancedSettings_TableLayoutPanel.TabIndex = 34;
            // 
            // AdvancedSettings_PropertyGrid
            // 
            AdvancedSettings_PropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            AdvancedSettings_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(241, 239, 226);
            AdvancedSettings_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(241, 239, 226);
            AdvancedSettings_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(113, 111, 100);
            AdvancedSettings_PropertyGrid.Location = new System.Drawing.Point(4, 3);
            AdvancedSettings_PropertyGrid.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            AdvancedSettings_PropertyGrid.Name = "AdvancedSettings_PropertyGrid";
            AdvancedSettings_PropertyGrid.ShowTooltipPopup = false;
            AdvancedSettings_PropertyGrid.Size = new System.Drawing.Size(660, 324);
            AdvancedSettings_PropertyGrid.TabIndex = 0;
            AdvancedSettings_PropertyGrid.PropertyChanged += AdvancedSettings_PropertyGrid_PropertyChanged;
            // 
            // UseCustomScannerSettings_CheckBox
            // 
            UseCustomScannerSettings_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            UseCustomScannerSettings_CheckBox.AutoSize = true;
            UseCustomScannerSettings_CheckBox.Location = new System.Drawing.Point(512, 340);
            UseCustomScannerSettings_CheckBox.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            UseCustomScannerSettings_CheckBox.Name = "UseCustomScannerSettings_CheckBox";
            UseCustomScannerSettings_CheckBox.Size = new System.Drawing.Size(153, 19);
            UseCustomScannerSettings_CheckBox.TabIndex = 34;
            UseCustomScannerSettings_CheckBox.Text = "Enable custom settings";
            UseCustomScannerSettings_CheckBox.UseVisualStyleBackColor = true;
            UseCustomScannerSettings_CheckBox.CheckedChanged += UseCustomScannerSettings_CheckBox_CheckedChanged;
            // 
            // CustomCaps_TabPage
            // 
            CustomCaps_TabPage.Controls.Add(Capabilities_TableLayoutPanel);
            CustomCaps_TabPage.Location = new System.Drawing.Point(4, 24);
            CustomCaps_TabPage.Name = "CustomCaps_TabPage";
            CustomCaps_TabPage.Padding = new System.Windows.Forms.Padding(3);
            CustomCaps_TabPage.Size = new System.Drawing.Size(668, 362);
            CustomCaps_TabPage.TabIndex = 0;
            CustomCaps_TabPage.Text = "Scanner Custom Capabilites";
            CustomCaps_TabPage.UseVisualStyleBackColor = true;
            // 
            // Capabilities_TableLayoutPanel
            // 
            Capabilities_TableLayoutPanel.AutoSize = true;
            Capabilities_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Capabilities_TableLayoutPanel.ColumnCount = 2;
            Capabilities_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Capabilities_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Capabilities_TableLayoutPanel.Controls.Add(ExistingCaps_Label, 0, 0);
            Capabilities_TableLayoutPanel.Controls.Add(DesiredCaps_Label, 0, 2);
            Capabilities_TableLayoutPanel.Controls.Add(CapsComments_Label, 0, 3);
            Capabilities_TableLayoutPanel.Controls.Add(ExistingCaps_TextBox, 1, 0);
            Capabilities_TableLayoutPanel.Controls.Add(tableLayoutPanel2, 1, 1);
            Capabilities_TableLayoutPanel.Controls.Add(DesiredCaps_TextBox, 1, 2);
            Capabilities_TableLayoutPanel.Controls.Add(CapsComments_TextBox, 1, 3);
            Capabilities_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Capabilities_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Capabilities_TableLayoutPanel.Name = "Capabilities_TableLayoutPanel";
            Capabilities_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            Capabilities_TableLayoutPanel.RowCount = 4;
            Capabilities_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            Capabilities_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            Capabilities_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            Capabilities_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            Capabilities_TableLayoutPanel.Size = new System.Drawing.Size(662, 356);
            Capabilities_TableLayoutPanel.TabIndex = 0;
            // 
            // ExistingCaps_Label
            // 
            ExistingCaps_Label.AutoSize = true;
            ExistingCaps_Label.Location = new System.Drawing.Point(6, 9);
            ExistingCaps_Label.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            ExistingCaps_Label.Name = "ExistingCaps_Label";
            ExistingCaps_Label.Size = new System.Drawing.Size(117, 15);
            ExistingCaps_Label.TabIndex = 0;
            ExistingCaps_Label.Text = "Existing Capabilities";
            // 
            // DesiredCaps_Label
            // 
            DesiredCaps_Label.AutoSize = true;
            DesiredCaps_Label.Location = new System.Drawing.Point(6, 243);
            DesiredCaps_Label.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            DesiredCaps_Label.Name = "DesiredCaps_Label";
            DesiredCaps_Label.Size = new System.Drawing.Size(117, 15);
            DesiredCaps_Label.TabIndex = 1;
            DesiredCaps_Label.Text = "Desired Capabilities";
            // 
            // CapsComments_Label
            // 
            CapsComments_Label.AutoSize = true;
            CapsComments_Label.Location = new System.Drawing.Point(6, 270);
            CapsComments_Label.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            CapsComments_Label.Name = "CapsComments_Label";
            CapsComments_Label.Size = new System.Drawing.Size(67, 15);
            CapsComments_Label.TabIndex = 2;
            CapsComments_Label.Text = "Comments";
            // 
            // ExistingCaps_TextBox
            // 
            ExistingCaps_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ExistingCaps_TextBox.Location = new System.Drawing.Point(129, 6);
            ExistingCaps_TextBox.MinimumSize = new System.Drawing.Size(4, 20);
            ExistingCaps_TextBox.Name = "ExistingCaps_TextBox";
            ExistingCaps_TextBox.Size = new System.Drawing.Size(527, 21);
            ExistingCaps_TextBox.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(DetectUICapChanges_Button, 0, 0);
            tableLayoutPanel2.Controls.Add(SupportedCaps_Button, 0, 1);
            tableLayoutPanel2.Controls.Add(ReferenceList_Button, 0, 2);
            tableLayoutPanel2.Controls.Add(Caps_ImageXView, 1, 0);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(129, 33);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(527, 201);
            tableLayoutPanel2.TabIndex = 4;
            // 
            // DetectUICapChanges_Button
            // 
            DetectUICapChanges_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DetectUICapChanges_Button.AutoSize = true;
            DetectUICapChanges_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DetectUICapChanges_Button.Location = new System.Drawing.Point(3, 17);
            DetectUICapChanges_Button.Margin = new System.Windows.Forms.Padding(3, 17, 3, 17);
            DetectUICapChanges_Button.MinimumSize = new System.Drawing.Size(95, 30);
            DetectUICapChanges_Button.Name = "DetectUICapChanges_Button";
            DetectUICapChanges_Button.Size = new System.Drawing.Size(203, 30);
            DetectUICapChanges_Button.TabIndex = 0;
            DetectUICapChanges_Button.Text = "Detect UI Capabilities Changes";
            DetectUICapChanges_Button.UseVisualStyleBackColor = true;
            DetectUICapChanges_Button.Click += DetectUICapChanges_Button_Click;
            // 
            // SupportedCaps_Button
            // 
            SupportedCaps_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            SupportedCaps_Button.AutoSize = true;
            SupportedCaps_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SupportedCaps_Button.Location = new System.Drawing.Point(3, 81);
            SupportedCaps_Button.Margin = new System.Windows.Forms.Padding(3, 17, 3, 17);
            SupportedCaps_Button.MinimumSize = new System.Drawing.Size(95, 30);
            SupportedCaps_Button.Name = "SupportedCaps_Button";
            SupportedCaps_Button.Size = new System.Drawing.Size(203, 30);
            SupportedCaps_Button.TabIndex = 1;
            SupportedCaps_Button.Text = "Scanner's Supported Capabilities";
            SupportedCaps_Button.UseVisualStyleBackColor = true;
            SupportedCaps_Button.Click += SupportedCaps_Button_Click;
            // 
            // ReferenceList_Button
            // 
            ReferenceList_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ReferenceList_Button.AutoSize = true;
            ReferenceList_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReferenceList_Button.Location = new System.Drawing.Point(3, 145);
            ReferenceList_Button.Margin = new System.Windows.Forms.Padding(3, 17, 3, 17);
            ReferenceList_Button.MinimumSize = new System.Drawing.Size(95, 30);
            ReferenceList_Button.Name = "ReferenceList_Button";
            ReferenceList_Button.Size = new System.Drawing.Size(203, 30);
            ReferenceList_Button.TabIndex = 2;
            ReferenceList_Button.Text = "TWAIN Capabilities Reference List";
            ReferenceList_Button.UseVisualStyleBackColor = true;
            ReferenceList_Button.Click += ReferenceList_Button_Click;
            // 
            // Caps_ImageXView
            // 
            Caps_ImageXView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Caps_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.BestFit;
            Caps_ImageXView.BackColor = System.Drawing.Color.WhiteSmoke;
            Caps_ImageXView.Location = new System.Drawing.Point(212, 3);
            Caps_ImageXView.Name = "Caps_ImageXView";
            tableLayoutPanel2.SetRowSpan(Caps_ImageXView, 3);
            Caps_ImageXView.Size = new System.Drawing.Size(312, 195);
            Caps_ImageXView.TabIndex = 3;
            Caps_ImageXView.ZoomFactor = 5.866397784572998e-07D;
            // 
            // DesiredCaps_TextBox
            // 
            DesiredCaps_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DesiredCaps_TextBox.Location = new System.Drawing.Point(129, 240);
            DesiredCaps_TextBox.MinimumSize = new System.Drawing.Size(4, 20);
            DesiredCaps_TextBox.Name = "DesiredCaps_TextBox";
            DesiredCaps_TextBox.Size = new System.Drawing.Size(527, 21);
            DesiredCaps_TextBox.TabIndex = 5;
            // 
            // CapsComments_TextBox
            // 
            CapsComments_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            CapsComments_TextBox.Location = new System.Drawing.Point(129, 267);
            CapsComments_TextBox.Multiline = true;
            CapsComments_TextBox.Name = "CapsComments_TextBox";
            CapsComments_TextBox.Size = new System.Drawing.Size(527, 83);
            CapsComments_TextBox.TabIndex = 6;
            // 
            // IniFile_TabPage
            // 
            IniFile_TabPage.Controls.Add(ScannerIni_TableLayoutPanel);
            IniFile_TabPage.Location = new System.Drawing.Point(4, 24);
            IniFile_TabPage.Name = "IniFile_TabPage";
            IniFile_TabPage.Padding = new System.Windows.Forms.Padding(3);
            IniFile_TabPage.Size = new System.Drawing.Size(668, 362);
            IniFile_TabPage.TabIndex = 1;
            IniFile_TabPage.Text = "Scanner INI File Settings";
            IniFile_TabPage.UseVisualStyleBackColor = true;
            // 
            // ScannerIni_TableLayoutPanel
            // 
            ScannerIni_TableLayoutPanel.AutoSize = true;
            ScannerIni_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ScannerIni_TableLayoutPanel.ColumnCount = 2;
            ScannerIni_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ScannerIni_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ScannerIni_TableLayoutPanel.Controls.Add(tableLayoutPanel4, 1, 0);
            ScannerIni_TableLayoutPanel.Controls.Add(IniFile_Label, 0, 0);
            ScannerIni_TableLayoutPanel.Controls.Add(ExistingSettings_Label, 0, 1);
            ScannerIni_TableLayoutPanel.Controls.Add(DesiredSettings_Label, 0, 3);
            ScannerIni_TableLayoutPanel.Controls.Add(IniComments_Label, 0, 4);
            ScannerIni_TableLayoutPanel.Controls.Add(ExistingSettings_TextBox, 1, 1);
            ScannerIni_TableLayoutPanel.Controls.Add(DesiredSettings_TextBox, 1, 3);
            ScannerIni_TableLayoutPanel.Controls.Add(IniComments_TextBox, 1, 4);
            ScannerIni_TableLayoutPanel.Controls.Add(tableLayoutPanel5, 1, 2);
            ScannerIni_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ScannerIni_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            ScannerIni_TableLayoutPanel.Name = "ScannerIni_TableLayoutPanel";
            ScannerIni_TableLayoutPanel.RowCount = 5;
            ScannerIni_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            ScannerIni_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            ScannerIni_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            ScannerIni_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            ScannerIni_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            ScannerIni_TableLayoutPanel.Size = new System.Drawing.Size(662, 356);
            ScannerIni_TableLayoutPanel.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel4.AutoSize = true;
            tableLayoutPanel4.ColumnCount = 3;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            tableLayoutPanel4.Controls.Add(IniPath_TextBox, 0, 0);
            tableLayoutPanel4.Controls.Add(EditIni_Button, 2, 0);
            tableLayoutPanel4.Controls.Add(IniBrowse_Button, 1, 0);
            tableLayoutPanel4.Location = new System.Drawing.Point(103, 0);
            tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel4.Size = new System.Drawing.Size(559, 36);
            tableLayoutPanel4.TabIndex = 2;
            // 
            // IniPath_TextBox
            // 
            IniPath_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            IniPath_TextBox.Location = new System.Drawing.Point(3, 5);
            IniPath_TextBox.Margin = new System.Windows.Forms.Padding(3, 5, 0, 3);
            IniPath_TextBox.Name = "IniPath_TextBox";
            IniPath_TextBox.Size = new System.Drawing.Size(420, 21);
            IniPath_TextBox.TabIndex = 0;
            // 
            // EditIni_Button
            // 
            EditIni_Button.AutoSize = true;
            EditIni_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            EditIni_Button.Location = new System.Drawing.Point(464, 3);
            EditIni_Button.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            EditIni_Button.MinimumSize = new System.Drawing.Size(95, 30);
            EditIni_Button.Name = "EditIni_Button";
            EditIni_Button.Size = new System.Drawing.Size(95, 30);
            EditIni_Button.TabIndex = 2;
            EditIni_Button.Text = "Edit";
            EditIni_Button.UseVisualStyleBackColor = true;
            EditIni_Button.Click += EditIni_Button_Click;
            // 
            // IniBrowse_Button
            // 
            IniBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            IniBrowse_Button.AutoSize = true;
            IniBrowse_Button.Location = new System.Drawing.Point(423, 3);
            IniBrowse_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            IniBrowse_Button.Name = "IniBrowse_Button";
            IniBrowse_Button.Size = new System.Drawing.Size(35, 27);
            IniBrowse_Button.TabIndex = 1;
            IniBrowse_Button.Text = "…";
            IniBrowse_Button.UseVisualStyleBackColor = true;
            IniBrowse_Button.Click += IniBrowse_Button_Click;
            // 
            // IniFile_Label
            // 
            IniFile_Label.AutoSize = true;
            IniFile_Label.Location = new System.Drawing.Point(3, 3);
            IniFile_Label.Margin = new System.Windows.Forms.Padding(3);
            IniFile_Label.Name = "IniFile_Label";
            IniFile_Label.Size = new System.Drawing.Size(45, 15);
            IniFile_Label.TabIndex = 1;
            IniFile_Label.Text = "INI File";
            // 
            // ExistingSettings_Label
            // 
            ExistingSettings_Label.AutoSize = true;
            ExistingSettings_Label.Location = new System.Drawing.Point(3, 39);
            ExistingSettings_Label.Margin = new System.Windows.Forms.Padding(3);
            ExistingSettings_Label.Name = "ExistingSettings_Label";
            ExistingSettings_Label.Size = new System.Drawing.Size(97, 15);
            ExistingSettings_Label.TabIndex = 3;
            ExistingSettings_Label.Text = "Existing Settings";
            // 
            // DesiredSettings_Label
            // 
            DesiredSettings_Label.AutoSize = true;
            DesiredSettings_Label.Location = new System.Drawing.Point(3, 252);
            DesiredSettings_Label.Margin = new System.Windows.Forms.Padding(3);
            DesiredSettings_Label.Name = "DesiredSettings_Label";
            DesiredSettings_Label.Size = new System.Drawing.Size(97, 15);
            DesiredSettings_Label.TabIndex = 4;
            DesiredSettings_Label.Text = "Desired Settings";
            // 
            // IniComments_Label
            // 
            IniComments_Label.AutoSize = true;
            IniComments_Label.Location = new System.Drawing.Point(3, 279);
            IniComments_Label.Margin = new System.Windows.Forms.Padding(3);
            IniComments_Label.Name = "IniComments_Label";
            IniComments_Label.Size = new System.Drawing.Size(67, 15);
            IniComments_Label.TabIndex = 5;
            IniComments_Label.Text = "Comments";
            // 
            // ExistingSettings_TextBox
            // 
            ExistingSettings_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ExistingSettings_TextBox.Location = new System.Drawing.Point(106, 39);
            ExistingSettings_TextBox.Name = "ExistingSettings_TextBox";
            ExistingSettings_TextBox.Size = new System.Drawing.Size(553, 21);
            ExistingSettings_TextBox.TabIndex = 6;
            toolTip1.SetToolTip(ExistingSettings_TextBox, "Existing Scanner INI file settings");
            // 
            // DesiredSettings_TextBox
            // 
            DesiredSettings_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DesiredSettings_TextBox.Location = new System.Drawing.Point(106, 252);
            DesiredSettings_TextBox.Name = "DesiredSettings_TextBox";
            DesiredSettings_TextBox.Size = new System.Drawing.Size(553, 21);
            DesiredSettings_TextBox.TabIndex = 7;
            // 
            // IniComments_TextBox
            // 
            IniComments_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            IniComments_TextBox.Location = new System.Drawing.Point(106, 279);
            IniComments_TextBox.Multiline = true;
            IniComments_TextBox.Name = "IniComments_TextBox";
            IniComments_TextBox.Size = new System.Drawing.Size(553, 74);
            IniComments_TextBox.TabIndex = 8;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel5.AutoSize = true;
            tableLayoutPanel5.ColumnCount = 2;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.Controls.Add(DetectIniChanges_Button, 0, 0);
            tableLayoutPanel5.Controls.Add(Ini_ImageXView, 1, 0);
            tableLayoutPanel5.Location = new System.Drawing.Point(103, 63);
            tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.Size = new System.Drawing.Size(559, 186);
            tableLayoutPanel5.TabIndex = 9;
            // 
            // DetectIniChanges_Button
            // 
            DetectIniChanges_Button.AutoSize = true;
            DetectIniChanges_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DetectIniChanges_Button.Location = new System.Drawing.Point(3, 3);
            DetectIniChanges_Button.MinimumSize = new System.Drawing.Size(95, 30);
            DetectIniChanges_Button.Name = "DetectIniChanges_Button";
            DetectIniChanges_Button.Size = new System.Drawing.Size(122, 30);
            DetectIniChanges_Button.TabIndex = 0;
            DetectIniChanges_Button.Text = "Detect INI Changes";
            toolTip1.SetToolTip(DetectIniChanges_Button, "Launch TWAIN UI to capture ini file changes invoked by UI");
            DetectIniChanges_Button.UseVisualStyleBackColor = true;
            DetectIniChanges_Button.Click += DetectIniChanges_Button_Click;
            // 
            // Ini_ImageXView
            // 
            Ini_ImageXView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Ini_ImageXView.Location = new System.Drawing.Point(131, 3);
            Ini_ImageXView.Name = "Ini_ImageXView";
            Ini_ImageXView.Size = new System.Drawing.Size(425, 180);
            Ini_ImageXView.TabIndex = 1;
            // 
            // CustomData_TabPage
            // 
            CustomData_TabPage.Controls.Add(ScannerCustomData_TableLayoutPanel);
            CustomData_TabPage.Location = new System.Drawing.Point(4, 24);
            CustomData_TabPage.Name = "CustomData_TabPage";
            CustomData_TabPage.Padding = new System.Windows.Forms.Padding(3);
            CustomData_TabPage.Size = new System.Drawing.Size(668, 362);
            CustomData_TabPage.TabIndex = 2;
            CustomData_TabPage.Text = "Scanner Custom Data";
            CustomData_TabPage.UseVisualStyleBackColor = true;
            // 
            // ScannerCustomData_TableLayoutPanel
            // 
            ScannerCustomData_TableLayoutPanel.AutoSize = true;
            ScannerCustomData_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ScannerCustomData_TableLayoutPanel.ColumnCount = 2;
            ScannerCustomData_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ScannerCustomData_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ScannerCustomData_TableLayoutPanel.Controls.Add(ExistingDsData_Label, 0, 0);
            ScannerCustomData_TableLayoutPanel.Controls.Add(DesiredDsData_Label, 0, 2);
            ScannerCustomData_TableLayoutPanel.Controls.Add(DsDataComments_Label, 0, 3);
            ScannerCustomData_TableLayoutPanel.Controls.Add(ExistingDsData_TextBox, 1, 0);
            ScannerCustomData_TableLayoutPanel.Controls.Add(DesiredDsData_TextBox, 1, 2);
            ScannerCustomData_TableLayoutPanel.Controls.Add(DsDataComments_TextBox, 1, 3);
            ScannerCustomData_TableLayoutPanel.Controls.Add(tableLayoutPanel8, 1, 1);
            ScannerCustomData_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ScannerCustomData_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            ScannerCustomData_TableLayoutPanel.Name = "ScannerCustomData_TableLayoutPanel";
            ScannerCustomData_TableLayoutPanel.RowCount = 4;
            ScannerCustomData_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            ScannerCustomData_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            ScannerCustomData_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            ScannerCustomData_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            ScannerCustomData_TableLayoutPanel.Size = new System.Drawing.Size(662, 356);
            ScannerCustomData_TableLayoutPanel.TabIndex = 1;
            // 
            // ExistingDsData_Label
            // 
            ExistingDsData_Label.AutoSize = true;
            ExistingDsData_Label.Location = new System.Drawing.Point(3, 3);
            ExistingDsData_Label.Margin = new System.Windows.Forms.Padding(3);
            ExistingDsData_Label.Name = "ExistingDsData_Label";
            ExistingDsData_Label.Size = new System.Drawing.Size(124, 15);
            ExistingDsData_Label.TabIndex = 3;
            ExistingDsData_Label.Text = "Existing Custom Data";
            // 
            // DesiredDsData_Label
            // 
            DesiredDsData_Label.AutoSize = true;
            DesiredDsData_Label.Location = new System.Drawing.Point(3, 241);
            DesiredDsData_Label.Margin = new System.Windows.Forms.Padding(3);
            DesiredDsData_Label.Name = "DesiredDsData_Label";
            DesiredDsData_Label.Size = new System.Drawing.Size(124, 15);
            DesiredDsData_Label.TabIndex = 4;
            DesiredDsData_Label.Text = "Desired Custom Data";
            // 
            // DsDataComments_Label
            // 
            DsDataComments_Label.AutoSize = true;
            DsDataComments_Label.Location = new System.Drawing.Point(3, 268);
            DsDataComments_Label.Margin = new System.Windows.Forms.Padding(3);
            DsDataComments_Label.Name = "DsDataComments_Label";
            DsDataComments_Label.Size = new System.Drawing.Size(67, 15);
            DsDataComments_Label.TabIndex = 5;
            DsDataComments_Label.Text = "Comments";
            // 
            // ExistingDsData_TextBox
            // 
            ExistingDsData_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ExistingDsData_TextBox.Location = new System.Drawing.Point(133, 3);
            ExistingDsData_TextBox.Name = "ExistingDsData_TextBox";
            ExistingDsData_TextBox.Size = new System.Drawing.Size(526, 21);
            ExistingDsData_TextBox.TabIndex = 6;
            // 
            // DesiredDsData_TextBox
            // 
            DesiredDsData_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DesiredDsData_TextBox.Location = new System.Drawing.Point(133, 241);
            DesiredDsData_TextBox.Name = "DesiredDsData_TextBox";
            DesiredDsData_TextBox.Size = new System.Drawing.Size(526, 21);
            DesiredDsData_TextBox.TabIndex = 7;
            // 
            // DsDataComments_TextBox
            // 
            DsDataComments_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DsDataComments_TextBox.Location = new System.Drawing.Point(133, 268);
            DsDataComments_TextBox.Multiline = true;
            DsDataComments_TextBox.Name = "DsDataComments_TextBox";
            DsDataComments_TextBox.Size = new System.Drawing.Size(526, 85);
            DsDataComments_TextBox.TabIndex = 8;
            // 
            // tableLayoutPanel8
            // 
            tableLayoutPanel8.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel8.AutoSize = true;
            tableLayoutPanel8.ColumnCount = 2;
            tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel8.Controls.Add(DetectDsDataChanges_Button, 0, 0);
            tableLayoutPanel8.Controls.Add(DsData_ImageXView, 1, 0);
            tableLayoutPanel8.Location = new System.Drawing.Point(130, 27);
            tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel8.Name = "tableLayoutPanel8";
            tableLayoutPanel8.RowCount = 1;
            tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel8.Size = new System.Drawing.Size(532, 211);
            tableLayoutPanel8.TabIndex = 9;
            // 
            // DetectDsDataChanges_Button
            // 
            DetectDsDataChanges_Button.AutoSize = true;
            DetectDsDataChanges_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DetectDsDataChanges_Button.Location = new System.Drawing.Point(3, 3);
            DetectDsDataChanges_Button.MinimumSize = new System.Drawing.Size(95, 30);
            DetectDsDataChanges_Button.Name = "DetectDsDataChanges_Button";
            DetectDsDataChanges_Button.Size = new System.Drawing.Size(178, 30);
            DetectDsDataChanges_Button.TabIndex = 0;
            DetectDsDataChanges_Button.Text = "Detect Custom Data Changes";
            DetectDsDataChanges_Button.UseVisualStyleBackColor = true;
            DetectDsDataChanges_Button.Click += DetectDsDataChanges_Button_Click;
            // 
            // DsData_ImageXView
            // 
            DsData_ImageXView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DsData_ImageXView.Location = new System.Drawing.Point(187, 3);
            DsData_ImageXView.Name = "DsData_ImageXView";
            DsData_ImageXView.Size = new System.Drawing.Size(342, 205);
            DsData_ImageXView.TabIndex = 1;
            // 
            // ScannerCustomCapabilities_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(682, 432);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ScannerCustomCapabilities_Form";
            Text = "ScannerCustomCapabilities_Form";
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ScannerCustomCapabilities_TabControl.ResumeLayout(false);
            AdvancedSettings_TabPage.ResumeLayout(false);
            AdvancedSettings_TableLayoutPanel.ResumeLayout(false);
            AdvancedSettings_TableLayoutPanel.PerformLayout();
            CustomCaps_TabPage.ResumeLayout(false);
            CustomCaps_TabPage.PerformLayout();
            Capabilities_TableLayoutPanel.ResumeLayout(false);
            Capabilities_TableLayoutPanel.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            IniFile_TabPage.ResumeLayout(false);
            IniFile_TabPage.PerformLayout();
            ScannerIni_TableLayoutPanel.ResumeLayout(false);
            ScannerIni_TableLayoutPanel.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            CustomData_TabPage.ResumeLayout(false);
            CustomData_TabPage.PerformLayout();
            ScannerCustomData_TableLayoutPanel.ResumeLayout(false);
            ScannerCustomData_TableLayoutPanel.PerformLayout();
            tableLayoutPanel8.ResumeLayout(false);
            tableLayoutPanel8.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Button Apply_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Label Status_Label;
        private PriraTor.Desktop.UI.WinForms.Controls.EvdaNix ScannerCustomCapabilities_TabControl;
        private System.Windows.Forms.TabPage CustomCaps_TabPage;
        private System.Windows.Forms.TabPage IniFile_TabPage;
        private System.Windows.Forms.TabPage CustomData_TabPage;
        private System.Windows.Forms.TableLayoutPanel Capabilities_TableLayoutPanel;
        private System.Windows.Forms.Label ExistingCaps_Label;
        private System.Windows.Forms.Label DesiredCaps_Label;
        private System.Windows.Forms.Label CapsComments_Label;
        private System.Windows.Forms.TextBox ExistingCaps_TextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button DetectUICapChanges_Button;
        private System.Windows.Forms.Button SupportedCaps_Button;
        private System.Windows.Forms.Button ReferenceList_Button;
        private System.Windows.Forms.TextBox DesiredCaps_TextBox;
        private System.Windows.Forms.TextBox CapsComments_TextBox;
        private System.Windows.Forms.TableLayoutPanel ScannerIni_TableLayoutPanel;
        private System.Windows.Forms.TextBox IniPath_TextBox;
        private System.Windows.Forms.Button IniBrowse_Button;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button EditIni_Button;
        private System.Windows.Forms.Label IniFile_Label;
        private System.Windows.Forms.Label ExistingSettings_Label;
        private System.Windows.Forms.Label DesiredSettings_Label;
        private System.Windows.Forms.Label IniComments_Label;
        private System.Windows.Forms.TextBox ExistingSettings_TextBox;
        private System.Windows.Forms.TextBox DesiredSettings_TextBox;
        private System.Windows.Forms.TextBox IniComments_TextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Button DetectIniChanges_Button;
        private Drarivan.ImagXpressSdk.ImageXView Ini_ImageXView;
        private System.Windows.Forms.TableLayoutPanel ScannerCustomData_TableLayoutPanel;
        private System.Windows.Forms.Label ExistingDsData_Label;
        private System.Windows.Forms.Label DesiredDsData_Label;
        private System.Windows.Forms.Label DsDataComments_Label;
        private System.Windows.Forms.TextBox ExistingDsData_TextBox;
        private System.Windows.Forms.TextBox DesiredDsData_TextBox;
        private System.Windows.Forms.TextBox DsDataComments_TextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Button DetectDsDataChanges_Button;
        private Drarivan.ImagXpressSdk.ImageXView DsData_ImageXView;
        private Drarivan.ImagXpressSdk.ImageXView Caps_ImageXView;
        private Drarivan.ImagXpressSdk.ImagXpress Main_ImagXpress;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabPage AdvancedSettings_TabPage;
        private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid AdvancedSettings_PropertyGrid;
        private System.Windows.Forms.TableLayoutPanel AdvancedSettings_TableLayoutPanel;
        private System.Windows.Forms.CheckBox UseCustomScannerSettings_CheckBox;
    }
}
