using PriraTor.Desktop.UI.WinForms.Controls;

namespace PriraTor.Desktop.JobButtons.UI.WinForms
{
    partial class JobButtonEditor_Form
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
            components = new System.ComponentModel.Container();
            Layout_Table = new TableLayoutPanel();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Cancel_Button = new Button();
            OK_Button = new Button();
            Clear_Button = new Button();
            ButtonType_FlowLayoutPanel = new FlowLayoutPanel();
            ButtonType_Label = new Label();
            ButtonType_Combo = new ComboBox();
            BackgroundColour_FlowLayoutPanel = new FlowLayoutPanel();
            Colour_Label = new Label();
            Background_ColourPicker = new SimpleColourPicker();
            ShortDescription_TableLayoutPanel = new TableLayoutPanel();
            Description_Box = new TextBox();
            Description_Label = new Label();
            Options_TablessTabControl = new TablessTabControl();
            None_TabPage = new TabPage();
            None_TableLayoutPanel = new TableLayoutPanel();
            NoOptions_Label = new Label();
            Job_TabPage = new TabPage();
            Job_TableLayoutPanel = new TableLayoutPanel();
            ScanProfile_Combo = new ComboBox();
            JobAction_Combo = new ComboBox();
            JobAction_Label = new Label();
            JobName_Combo = new ComboBox();
            JobName_Label = new Label();
            ShowFileCount_CheckBox = new CheckBox();
            ScanProfile_Label = new Label();
            Upload_TabPage = new TabPage();
            Upload_TableLayoutPanel = new TableLayoutPanel();
            UploadName_Combo = new ComboBox();
            UploadName_Label = new Label();
            Command_TabPage = new TabPage();
            Command_TableLayoutPanel = new TableLayoutPanel();
            EditCommandLine_Button = new Button();
            CommandLine_Box = new TextBox();
            CommandLine_Label = new Label();
            CommandName_Box = new TextBox();
            CommandName_Label = new Label();
            URL_TabPage = new TabPage();
            URL_TableLayoutPanel = new TableLayoutPanel();
            URL_Box = new TextBox();
            URL_Label = new Label();
            URLName_Box = new TextBox();
            URLName_Label = new Label();
            Hotkey_TabPage = new TabPage();
            Hotkeys_TableLayoutPanel = new TableLayoutPanel();
            HotkeySequence_Label = new Label();
            HotkeyName_Box = new TextBox();
            HotkeyName_Label = new Label();
            Hotkey_Box = new TextBox();
            HotkeyFeedback_Label = new Label();
            AuditReport_TabPage = new TabPage();
            AuditReport_TableLayoutPanel = new TableLayoutPanel();
            ReportName_Combo = new ComboBox();
            ReportName_Label = new Label();
            Barcode_TabPage = new TabPage();
            Barcode_TableLayoutPanel = new TableLayoutPanel();
            BarcodeName_Combo = new ComboBox();
            BarcodeName_Label = new Label();
            KFILookup_TabPage = new TabPage();
            KFILookup_TableLayoutPanel = new TableLayoutPanel();
            LookupName_Combo = new ComboBox();
            Lookup_Label = new Label();
            RunRoute_TabPage = new TabPage();
            tableLayoutPanel1 = new TableLayoutPanel();
            RouteName_ComboBox = new ComboBox();
            Route_Label = new Label();
            Alias_TableLayoutPanel = new TableLayoutPanel();
            Alias_Label = new Label();
            Alias_Box = new TextBox();
            Main_ToolTip = new ToolTip(components);
            Layout_Table.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            ButtonType_FlowLayoutPanel.SuspendLayout();
            BackgroundColour_FlowLayoutPanel.SuspendLayout();
            ShortDescription_TableLayoutPanel.SuspendLayout();
            Options_TablessTabControl.SuspendLayout();
            None_TabPage.SuspendLayout();
            None_TableLayoutPanel.SuspendLayout();
            Job_TabPage.SuspendLayout();
            Job_TableLayoutPanel.SuspendLayout();
            Upload_TabPage.SuspendLayout();
            Upload_TableLayoutPanel.SuspendLayout();
            Command_TabPage.SuspendLayout();
            Command_TableLayoutPanel.SuspendLayout();
            URL_TabPage.SuspendLayout();
            URL_TableLayoutPanel.SuspendLayout();
            Hotkey_TabPage.SuspendLayout();
            Hotkeys_TableLayoutPanel.SuspendLayout();
            AuditReport_TabPage.SuspendLayout();
            AuditReport_TableLayoutPanel.SuspendLayout();
            Barcode_TabPage.SuspendLayout();
            Barcode_TableLayoutPanel.SuspendLayout();
            KFILookup_TabPage.SuspendLayout();
            KFILookup_TableLayoutPanel.SuspendLayout();
            RunRoute_TabPage.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            Alias_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Layout_Table
            // 
            Layout_Table.AutoSize = true;
            Layout_Table.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Layout_Table.ColumnCount = 1;
            Layout_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Layout_Table.Controls.Add(Buttons_FlowLayoutPanel, 0, 5);
            Layout_Table.Controls.Add(ButtonType_FlowLayoutPanel, 0, 0);
            Layout_Table.Controls.Add(BackgroundColour_FlowLayoutPanel, 0, 4);
            Layout_Table.Controls.Add(ShortDescription_TableLayoutPanel, 0, 3);
            Layout_Table.Controls.Add(Options_TablessTabControl, 0, 1);
            Layout_Table.Controls.Add(Alias_TableLayoutPanel, 0, 2);
            Layout_Table.Dock = DockStyle.Fill;
            Layout_Table.Location = new Point(0, 0);
            Layout_Table.Margin = new Padding(4);
            Layout_Table.Name = "Layout_Table";
            Layout_Table.RowCount = 6;
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.Size = new Size(554, 718);
            Layout_Table.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Clear_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new Point(4, 661);
            Buttons_FlowLayoutPanel.Margin = new Padding(4);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size(546, 53);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(400, 4);
            Cancel_Button.Margin = new Padding(4);
            Cancel_Button.MinimumSize = new Size(142, 45);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(142, 45);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Close the window without saving changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new Point(250, 4);
            OK_Button.Margin = new Padding(4);
            OK_Button.MinimumSize = new Size(142, 45);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(142, 45);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "OK";
            Main_ToolTip.SetToolTip(OK_Button, "Save this button's settings and close the window");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Clear_Button
            // 
            Clear_Button.AutoSize = true;
            Clear_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Clear_Button.Location = new Point(100, 4);
            Clear_Button.Margin = new Padding(4);
            Clear_Button.MinimumSize = new Size(142, 45);
            Clear_Button.Name = "Clear_Button";
            Clear_Button.Size = new Size(142, 45);
            Clear_Button.TabIndex = 2;
            Clear_Button.Text = "Clear";
            Main_ToolTip.SetToolTip(Clear_Button, "Clear all settings from this button");
            Clear_Button.UseVisualStyleBackColor = true;
            Clear_Button.Click += Clear_Button_Click;
            // 
            // ButtonType_FlowLayoutPanel
            // 
            ButtonType_FlowLayoutPanel.AutoSize = true;
            ButtonType_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ButtonType_FlowLayoutPanel.Controls.Add(ButtonType_Label);
            ButtonType_FlowLayoutPanel.Controls.Add(ButtonType_Combo);
            ButtonType_FlowLayoutPanel.Dock = DockStyle.Fill;
            ButtonType_FlowLayoutPanel.Location = new Point(4, 4);
            ButtonType_FlowLayoutPanel.Margin = new Padding(4);
            ButtonType_FlowLayoutPanel.Name = "ButtonType_FlowLayoutPanel";
            ButtonType_FlowLayoutPanel.Size = new Size(546, 48);
            ButtonType_FlowLayoutPanel.TabIndex = 3;
            ButtonType_FlowLayoutPanel.WrapContents = false;
            // 
            // ButtonType_Label
            // 
            ButtonType_Label.Anchor = AnchorStyles.Left;
            ButtonType_Label.AutoSize = true;
            ButtonType_Label.Location = new Point(4, 9);
            ButtonType_Label.Margin = new Padding(4, 0, 4, 0);
            ButtonType_Label.Name = "ButtonType_Label";
            ButtonType_Label.Size = new Size(132, 29);
            ButtonType_Label.TabIndex = 0;
            ButtonType_Label.Text = "Button type";
            // 
            // ButtonType_Combo
            // 
            ButtonType_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            ButtonType_Combo.FormattingEnabled = true;
            ButtonType_Combo.Location = new Point(144, 4);
            ButtonType_Combo.Margin = new Padding(4);
            ButtonType_Combo.Name = "ButtonType_Combo";
            ButtonType_Combo.Size = new Size(270, 37);
            ButtonType_Combo.TabIndex = 1;
            ButtonType_Combo.SelectedIndexChanged += ButtonType_Combo_SelectedIndexChanged;
            // 
            // BackgroundColour_FlowLayoutPanel
            // 
            BackgroundColour_FlowLayoutPanel.AutoSize = true;
            BackgroundColour_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackgroundColour_FlowLayoutPanel.Controls.Add(Colour_Label);
            BackgroundColour_FlowLayoutPanel.Controls.Add(Background_ColourPicker);
            BackgroundColour_FlowLayoutPanel.Dock = DockStyle.Fill;
            BackgroundColour_FlowLayoutPanel.Location = new Point(4, 624);
            BackgroundColour_FlowLayoutPanel.Margin = new Padding(4);
            BackgroundColour_FlowLayoutPanel.Name = "BackgroundColour_FlowLayoutPanel";
            BackgroundColour_FlowLayoutPanel.Size = new Size(546, 29);
            BackgroundColour_FlowLayoutPanel.TabIndex = 5;
            BackgroundColour_FlowLayoutPanel.WrapContents = false;
            // 
            // Colour_Label
            // 
            Colour_Label.Anchor = AnchorStyles.Left;
            Colour_Label.AutoSize = true;
            Colour_Label.Location = new Point(4, 0);
            Colour_Label.Margin = new Padding(4, 0, 4, 0);
            Colour_Label.Name = "Colour_Label";
            Colour_Label.Size = new Size(352, 29);
            Colour_Label.TabIndex = 0;
            Colour_Label.Text = "Background colour of the button";
            // 
            // Background_ColourPicker
            // 
            Background_ColourPicker.DrawMode = DrawMode.OwnerDrawFixed;
            Background_ColourPicker.DropDownStyle = ComboBoxStyle.DropDownList;
            Background_ColourPicker.FormattingEnabled = true;
            Background_ColourPicker.ItemHeight = 15;
            Background_ColourPicker.Items.AddRange(new object[] { "(None)", "(None)", "(None)" });
            Background_ColourPicker.Location = new Point(364, 4);
            Background_ColourPicker.Margin = new Padding(4);
            Background_ColourPicker.Name = "Background_ColourPicker";
            Background_ColourPicker.Size = new Size(124, 21);
            Background_ColourPicker.TabIndex = 1;
            Main_ToolTip.SetToolTip(Background_ColourPicker, "Choose the background colour of this button");
            Background_ColourPicker.ColourPicked += new ColourPickedHandler(ColourPicked);
            // 
            // ShortDescription_TableLayoutPanel
            // 
            ShortDescription_TableLayoutPanel.AutoSize = true;
            ShortDescription_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ShortDescription_TableLayoutPanel.ColumnCount = 1;
            ShortDescription_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ShortDescription_TableLayoutPanel.Controls.Add(Description_Box, 0, 1);
            ShortDescription_TableLayoutPanel.Controls.Add(Description_Label, 0, 0);
            ShortDescription_TableLayoutPanel.Dock = DockStyle.Fill;
            ShortDescription_TableLayoutPanel.Location = new Point(4, 454);
            ShortDescription_TableLayoutPanel.Margin = new Padding(4);
            ShortDescription_TableLayoutPanel.Name = "ShortDescription_TableLayoutPanel";
            ShortDescription_TableLayoutPanel.RowCount = 2;
            ShortDescription_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ShortDescription_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            ShortDescription_TableLayoutPanel.Size = new Size(546, 162);
            ShortDescription_TableLayoutPanel.TabIndex = 6;
            // 
            // Description_Box
            // 
            Description_Box.Dock = DockStyle.Fill;
            Description_Box.Location = new Point(4, 70);
            Description_Box.Margin = new Padding(4);
            Description_Box.Multiline = true;
            Description_Box.Name = "Description_Box";
            Description_Box.Size = new Size(538, 88);
            Description_Box.TabIndex = 0;
            // 
            // Description_Label
            // 
            Description_Label.AutoSize = true;
            Description_Label.Location = new Point(4, 0);
            Description_Label.Margin = new Padding(4, 0, 4, 0);
            Description_Label.Name = "Description_Label";
            Description_Label.Padding = new Padding(0, 8, 0, 0);
            Description_Label.Size = new Size(453, 66);
            Description_Label.TabIndex = 0;
            Description_Label.Text = "Short description to display on the button (optional)";
            // 
            // Options_TablessTabControl
            // 
            Options_TablessTabControl.Controls.Add(None_TabPage);
            Options_TablessTabControl.Controls.Add(Job_TabPage);
            Options_TablessTabControl.Controls.Add(Upload_TabPage);
            Options_TablessTabControl.Controls.Add(Command_TabPage);
            Options_TablessTabControl.Controls.Add(URL_TabPage);
            Options_TablessTabControl.Controls.Add(Hotkey_TabPage);
            Options_TablessTabControl.Controls.Add(AuditReport_TabPage);
            Options_TablessTabControl.Controls.Add(Barcode_TabPage);
            Options_TablessTabControl.Controls.Add(KFILookup_TabPage);
            Options_TablessTabControl.Controls.Add(RunRoute_TabPage);
            Options_TablessTabControl.Dock = DockStyle.Fill;
            Options_TablessTabControl.Location = new Point(4, 60);
            Options_TablessTabControl.Margin = new Padding(4);
            Options_TablessTabControl.Name = "Options_TablessTabControl";
            Options_TablessTabControl.SelectedIndex = 0;
            Options_TablessTabControl.Size = new Size(546, 302);
            Options_TablessTabControl.TabIndex = 7;
            // 
            // None_TabPage
            // 
            None_TabPage.Controls.Add(None_TableLayoutPanel);
            None_TabPage.Location = new Point(8, 43);
            None_TabPage.Margin = new Padding(4);
            None_TabPage.Name = "None_TabPage";
            None_TabPage.Padding = new Padding(4);
            None_TabPage.Size = new Size(530, 251);
            None_TabPage.TabIndex = 0;
            None_TabPage.Text = "None";
            None_TabPage.UseVisualStyleBackColor = true;
            // 
            // None_TableLayoutPanel
            // 
            None_TableLayoutPanel.AutoSize = true;
            None_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            None_TableLayoutPanel.ColumnCount = 1;
            None_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            None_TableLayoutPanel.Controls.Add(NoOptions_Label, 0, 0);
            None_TableLayoutPanel.Dock = DockStyle.Fill;
            None_TableLayoutPanel.Location = new Point(4, 4);
            None_TableLayoutPanel.Margin = new Padding(4);
            None_TableLayoutPanel.Name = "None_TableLayoutPanel";
            None_TableLayoutPanel.RowCount = 1;
            None_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            None_TableLayoutPanel.Size = new Size(522, 243);
            None_TableLayoutPanel.TabIndex = 1;
            // 
            // NoOptions_Label
            // 
            NoOptions_Label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            NoOptions_Label.AutoSize = true;
            NoOptions_Label.ForeColor = SystemColors.ControlDarkDark;
            NoOptions_Label.Location = new Point(4, 0);
            NoOptions_Label.Margin = new Padding(4, 0, 4, 0);
            NoOptions_Label.Name = "NoOptions_Label";
            NoOptions_Label.Size = new Size(514, 29);
            NoOptions_Label.TabIndex = 0;
            NoOptions_Label.Text = "There are no options for this button type";
            NoOptions_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Job_TabPage
            // 
            Job_TabPage.Controls.Add(Job_TableLayoutPanel);
            Job_TabPage.Location = new Point(8, 46);
            Job_TabPage.Margin = new Padding(4);
            Job_TabPage.Name = "Job_TabPage";
            Job_TabPage.Padding = new Padding(4);
            Job_TabPage.Size = new Size(530, 232);
            Job_TabPage.TabIndex = 1;
            Job_TabPage.Text = "Job";
            Job_TabPage.UseVisualStyleBackColor = true;
            // 
            // Job_TableLayoutPanel
            // 
            Job_TableLayoutPanel.AutoSize = true;
            Job_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Job_TableLayoutPanel.ColumnCount = 1;
            Job_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Job_TableLayoutPanel.Controls.Add(ScanProfile_Combo, 0, 6);
            Job_TableLayoutPanel.Controls.Add(JobAction_Combo, 0, 3);
            Job_TableLayoutPanel.Controls.Add(JobAction_Label, 0, 2);
            Job_TableLayoutPanel.Controls.Add(JobName_Combo, 0, 1);
            Job_TableLayoutPanel.Controls.Add(JobName_Label, 0, 0);
            Job_TableLayoutPanel.Controls.Add(ShowFileCount_CheckBox, 0, 4);
            Job_TableLayoutPanel.Controls.Add(ScanProfile_Label, 0, 5);
            Job_TableLayoutPanel.Dock = DockStyle.Fill;
            Job_TableLayoutPanel.Location = new Point(4, 4);
            Job_TableLayoutPanel.Margin = new Padding(4);
            Job_TableLayoutPanel.Name = "Job_TableLayoutPanel";
            Job_TableLayoutPanel.RowCount = 7;
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Job_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Job_TableLayoutPanel.Size = new Size(522, 224);
            Job_TableLayoutPanel.TabIndex = 2;
            // 
            // ScanProfile_Combo
            // 
            ScanProfile_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            ScanProfile_Combo.FormattingEnabled = true;
            ScanProfile_Combo.Location = new Point(4, 264);
            ScanProfile_Combo.Margin = new Padding(4);
            ScanProfile_Combo.Name = "ScanProfile_Combo";
            ScanProfile_Combo.Size = new Size(391, 37);
            ScanProfile_Combo.TabIndex = 8;
            ScanProfile_Combo.SelectedIndexChanged += ScanProfile_Combo_SelectedIndexChanged;
            // 
            // JobAction_Combo
            // 
            JobAction_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            JobAction_Combo.FormattingEnabled = true;
            JobAction_Combo.Location = new Point(4, 131);
            JobAction_Combo.Margin = new Padding(4);
            JobAction_Combo.Name = "JobAction_Combo";
            JobAction_Combo.Size = new Size(391, 37);
            JobAction_Combo.TabIndex = 3;
            JobAction_Combo.SelectedIndexChanged += JobAction_Combo_SelectedIndexChanged;
            // 
            // JobAction_Label
            // 
            JobAction_Label.AutoSize = true;
            JobAction_Label.Location = new Point(4, 83);
            JobAction_Label.Margin = new Padding(4, 0, 4, 0);
            JobAction_Label.Name = "JobAction_Label";
            JobAction_Label.Padding = new Padding(0, 15, 0, 0);
            JobAction_Label.Size = new Size(453, 44);
            JobAction_Label.TabIndex = 2;
            JobAction_Label.Text = "Choose the action this button will perform";
            // 
            // JobName_Combo
            // 
            JobName_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            JobName_Combo.FormattingEnabled = true;
            JobName_Combo.Location = new Point(4, 39);
            JobName_Combo.Margin = new Padding(4);
            JobName_Combo.Name = "JobName_Combo";
            JobName_Combo.Size = new Size(391, 37);
            JobName_Combo.TabIndex = 1;
            JobName_Combo.SelectedIndexChanged += JobName_Combo_SelectedIndexChanged;
            JobName_Combo.TextChanged += JobName_Combo_TextChanged;
            // 
            // JobName_Label
            // 
            JobName_Label.AutoSize = true;
            JobName_Label.Location = new Point(4, 0);
            JobName_Label.Margin = new Padding(4, 0, 4, 0);
            JobName_Label.Name = "JobName_Label";
            JobName_Label.Padding = new Padding(0, 6, 0, 0);
            JobName_Label.Size = new Size(373, 35);
            JobName_Label.TabIndex = 0;
            JobName_Label.Text = "Choose the job this button will run";
            // 
            // ShowFileCount_CheckBox
            // 
            ShowFileCount_CheckBox.AutoSize = true;
            ShowFileCount_CheckBox.Location = new Point(18, 179);
            ShowFileCount_CheckBox.Margin = new Padding(18, 4, 4, 4);
            ShowFileCount_CheckBox.Name = "ShowFileCount_CheckBox";
            ShowFileCount_CheckBox.Size = new Size(467, 33);
            ShowFileCount_CheckBox.TabIndex = 7;
            ShowFileCount_CheckBox.Text = "Show a count of files available to import";
            Main_ToolTip.SetToolTip(ShowFileCount_CheckBox, "Display a count of files waiting to be imported on the button (folder import jobs only)");
            ShowFileCount_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ScanProfile_Label
            // 
            ScanProfile_Label.AutoSize = true;
            ScanProfile_Label.Location = new Point(4, 216);
            ScanProfile_Label.Margin = new Padding(4, 0, 4, 0);
            ScanProfile_Label.Name = "ScanProfile_Label";
            ScanProfile_Label.Padding = new Padding(0, 15, 0, 0);
            ScanProfile_Label.Size = new Size(337, 44);
            ScanProfile_Label.TabIndex = 4;
            ScanProfile_Label.Text = "Choose the scan profile to use";
            // 
            // Upload_TabPage
            // 
            Upload_TabPage.Controls.Add(Upload_TableLayoutPanel);
            Upload_TabPage.Location = new Point(8, 46);
            Upload_TabPage.Margin = new Padding(4);
            Upload_TabPage.Name = "Upload_TabPage";
            Upload_TabPage.Size = new Size(530, 232);
            Upload_TabPage.TabIndex = 2;
            Upload_TabPage.Text = "Upload";
            Upload_TabPage.UseVisualStyleBackColor = true;
            // 
            // Upload_TableLayoutPanel
            // 
            Upload_TableLayoutPanel.AutoSize = true;
            Upload_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Upload_TableLayoutPanel.ColumnCount = 1;
            Upload_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Upload_TableLayoutPanel.Controls.Add(UploadName_Combo, 0, 1);
            Upload_TableLayoutPanel.Controls.Add(UploadName_Label, 0, 0);
            Upload_TableLayoutPanel.Dock = DockStyle.Fill;
            Upload_TableLayoutPanel.Location = new Point(0, 0);
            Upload_TableLayoutPanel.Margin = new Padding(4);
            Upload_TableLayoutPanel.Name = "Upload_TableLayoutPanel";
            Upload_TableLayoutPanel.RowCount = 2;
            Upload_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Upload_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Upload_TableLayoutPanel.Size = new Size(530, 232);
            Upload_TableLayoutPanel.TabIndex = 1;
            // 
            // UploadName_Combo
            // 
            UploadName_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            UploadName_Combo.FormattingEnabled = true;
            UploadName_Combo.Location = new Point(4, 33);
            UploadName_Combo.Margin = new Padding(4);
            UploadName_Combo.Name = "UploadName_Combo";
            UploadName_Combo.Size = new Size(391, 37);
            UploadName_Combo.TabIndex = 1;
            UploadName_Combo.SelectedIndexChanged += UploadName_Combo_SelectedIndexChanged;
            UploadName_Combo.TextChanged += UploadName_Combo_TextChanged;
            // 
            // UploadName_Label
            // 
            UploadName_Label.AutoSize = true;
            UploadName_Label.Location = new Point(4, 0);
            UploadName_Label.Margin = new Padding(4, 0, 4, 0);
            UploadName_Label.Name = "UploadName_Label";
            UploadName_Label.Size = new Size(413, 29);
            UploadName_Label.TabIndex = 0;
            UploadName_Label.Text = "Choose the upload this button will run";
            // 
            // Command_TabPage
            // 
            Command_TabPage.Controls.Add(Command_TableLayoutPanel);
            Command_TabPage.Location = new Point(8, 46);
            Command_TabPage.Margin = new Padding(4);
            Command_TabPage.Name = "Command_TabPage";
            Command_TabPage.Size = new Size(530, 232);
            Command_TabPage.TabIndex = 3;
            Command_TabPage.Text = "Command";
            Command_TabPage.UseVisualStyleBackColor = true;
            // 
            // Command_TableLayoutPanel
            // 
            Command_TableLayoutPanel.AutoSize = true;
            Command_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Command_TableLayoutPanel.ColumnCount = 1;
            Command_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Command_TableLayoutPanel.Controls.Add(EditCommandLine_Button, 0, 4);
            Command_TableLayoutPanel.Controls.Add(CommandLine_Box, 0, 3);
            Command_TableLayoutPanel.Controls.Add(CommandLine_Label, 0, 2);
            Command_TableLayoutPanel.Controls.Add(CommandName_Box, 0, 1);
            Command_TableLayoutPanel.Controls.Add(CommandName_Label, 0, 0);
            Command_TableLayoutPanel.Dock = DockStyle.Fill;
            Command_TableLayoutPanel.Location = new Point(0, 0);
            Command_TableLayoutPanel.Margin = new Padding(4);
            Command_TableLayoutPanel.Name = "Command_TableLayoutPanel";
            Command_TableLayoutPanel.RowCount = 5;
            Command_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Command_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Command_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Command_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Command_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Command_TableLayoutPanel.Size = new Size(530, 232);
            Command_TableLayoutPanel.TabIndex = 1;
            // 
            // EditCommandLine_Button
            // 
            EditCommandLine_Button.Location = new Point(4, 284);
            EditCommandLine_Button.Margin = new Padding(4);
            EditCommandLine_Button.Name = "EditCommandLine_Button";
            EditCommandLine_Button.Size = new Size(130, 40);
            EditCommandLine_Button.TabIndex = 4;
            EditCommandLine_Button.Text = "Edit...";
            Main_ToolTip.SetToolTip(EditCommandLine_Button, "Show the command line edit window");
            EditCommandLine_Button.UseVisualStyleBackColor = true;
            EditCommandLine_Button.Click += EditCommandLine_Button_Click;
            // 
            // CommandLine_Box
            // 
            CommandLine_Box.Dock = DockStyle.Fill;
            CommandLine_Box.Location = new Point(4, 155);
            CommandLine_Box.Margin = new Padding(4);
            CommandLine_Box.Multiline = true;
            CommandLine_Box.Name = "CommandLine_Box";
            CommandLine_Box.ScrollBars = ScrollBars.Vertical;
            CommandLine_Box.Size = new Size(522, 121);
            CommandLine_Box.TabIndex = 3;
            CommandLine_Box.TextChanged += ContentsChanged;
            // 
            // CommandLine_Label
            // 
            CommandLine_Label.AutoSize = true;
            CommandLine_Label.Location = new Point(4, 72);
            CommandLine_Label.Margin = new Padding(4, 0, 4, 0);
            CommandLine_Label.Name = "CommandLine_Label";
            CommandLine_Label.Padding = new Padding(0, 21, 0, 0);
            CommandLine_Label.Size = new Size(518, 79);
            CommandLine_Label.TabIndex = 2;
            CommandLine_Label.Text = "This button will execute the following command line";
            // 
            // CommandName_Box
            // 
            CommandName_Box.Location = new Point(4, 33);
            CommandName_Box.Margin = new Padding(4);
            CommandName_Box.Name = "CommandName_Box";
            CommandName_Box.Size = new Size(474, 35);
            CommandName_Box.TabIndex = 1;
            CommandName_Box.TextChanged += ContentsChanged;
            // 
            // CommandName_Label
            // 
            CommandName_Label.AutoSize = true;
            CommandName_Label.Location = new Point(4, 0);
            CommandName_Label.Margin = new Padding(4, 0, 4, 0);
            CommandName_Label.Name = "CommandName_Label";
            CommandName_Label.Size = new Size(432, 29);
            CommandName_Label.TabIndex = 0;
            CommandName_Label.Text = "Enter the name to display for this button";
            // 
            // URL_TabPage
            // 
            URL_TabPage.Controls.Add(URL_TableLayoutPanel);
            URL_TabPage.Location = new Point(8, 46);
            URL_TabPage.Margin = new Padding(4);
            URL_TabPage.Name = "URL_TabPage";
            URL_TabPage.Size = new Size(530, 232);
            URL_TabPage.TabIndex = 4;
            URL_TabPage.Text = "URL";
            URL_TabPage.UseVisualStyleBackColor = true;
            // 
            // URL_TableLayoutPanel
            // 
            URL_TableLayoutPanel.AutoSize = true;
            URL_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            URL_TableLayoutPanel.ColumnCount = 1;
            URL_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            URL_TableLayoutPanel.Controls.Add(URL_Box, 0, 3);
            URL_TableLayoutPanel.Controls.Add(URL_Label, 0, 2);
            URL_TableLayoutPanel.Controls.Add(URLName_Box, 0, 1);
            URL_TableLayoutPanel.Controls.Add(URLName_Label, 0, 0);
            URL_TableLayoutPanel.Dock = DockStyle.Fill;
            URL_TableLayoutPanel.Location = new Point(0, 0);
            URL_TableLayoutPanel.Margin = new Padding(4);
            URL_TableLayoutPanel.Name = "URL_TableLayoutPanel";
            URL_TableLayoutPanel.RowCount = 4;
            URL_TableLayoutPanel.RowStyles.Add(new RowStyle());
            URL_TableLayoutPanel.RowStyles.Add(new RowStyle());
            URL_TableLayoutPanel.RowStyles.Add(new RowStyle());
            URL_TableLayoutPanel.RowStyles.Add(new RowStyle());
            URL_TableLayoutPanel.Size = new Size(530, 232);
            URL_TableLayoutPanel.TabIndex = 1;
            // 
            // URL_Box
            // 
            URL_Box.Location = new Point(4, 126);
            URL_Box.Margin = new Padding(4);
            URL_Box.Name = "URL_Box";
            URL_Box.Size = new Size(474, 35);
            URL_Box.TabIndex = 3;
            URL_Box.TextChanged += ContentsChanged;
            // 
            // URL_Label
            // 
            URL_Label.AutoSize = true;
            URL_Label.Location = new Point(4, 72);
            URL_Label.Margin = new Padding(4, 0, 4, 0);
            URL_Label.Name = "URL_Label";
            URL_Label.Padding = new Padding(0, 21, 0, 0);
            URL_Label.Size = new Size(468, 50);
            URL_Label.TabIndex = 2;
            URL_Label.Text = "Enter the URL that this button should link to";
            // 
            // URLName_Box
            // 
            URLName_Box.Location = new Point(4, 33);
            URLName_Box.Margin = new Padding(4);
            URLName_Box.Name = "URLName_Box";
            URLName_Box.Size = new Size(474, 35);
            URLName_Box.TabIndex = 1;
            URLName_Box.TextChanged += ContentsChanged;
            // 
            // URLName_Label
            // 
            URLName_Label.AutoSize = true;
            URLName_Label.Location = new Point(4, 0);
            URLName_Label.Margin = new Padding(4, 0, 4, 0);
            URLName_Label.Name = "URLName_Label";
            URLName_Label.Size = new Size(432, 29);
            URLName_Label.TabIndex = 0;
            URLName_Label.Text = "Enter the name to display for this button";
            // 
            // Hotkey_TabPage
            // 
            Hotkey_TabPage.Controls.Add(Hotkeys_TableLayoutPanel);
            Hotkey_TabPage.Location = new Point(8, 46);
            Hotkey_TabPage.Margin = new Padding(4);
            Hotkey_TabPage.Name = "Hotkey_TabPage";
            Hotkey_TabPage.Padding = new Padding(4);
            Hotkey_TabPage.Size = new Size(530, 232);
            Hotkey_TabPage.TabIndex = 8;
            Hotkey_TabPage.Text = "Hotkeys";
            Hotkey_TabPage.UseVisualStyleBackColor = true;
            // 
            // Hotkeys_TableLayoutPanel
            // 
            Hotkeys_TableLayoutPanel.AutoSize = true;
            Hotkeys_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Hotkeys_TableLayoutPanel.ColumnCount = 1;
            Hotkeys_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Hotkeys_TableLayoutPanel.Controls.Add(HotkeySequence_Label, 0, 2);
            Hotkeys_TableLayoutPanel.Controls.Add(HotkeyName_Box, 0, 1);
            Hotkeys_TableLayoutPanel.Controls.Add(HotkeyName_Label, 0, 0);
            Hotkeys_TableLayoutPanel.Controls.Add(Hotkey_Box, 0, 3);
            Hotkeys_TableLayoutPanel.Controls.Add(HotkeyFeedback_Label, 0, 4);
            Hotkeys_TableLayoutPanel.Dock = DockStyle.Fill;
            Hotkeys_TableLayoutPanel.Location = new Point(4, 4);
            Hotkeys_TableLayoutPanel.Margin = new Padding(4);
            Hotkeys_TableLayoutPanel.Name = "Hotkeys_TableLayoutPanel";
            Hotkeys_TableLayoutPanel.RowCount = 5;
            Hotkeys_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Hotkeys_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Hotkeys_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Hotkeys_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Hotkeys_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Hotkeys_TableLayoutPanel.Size = new Size(522, 224);
            Hotkeys_TableLayoutPanel.TabIndex = 2;
            // 
            // HotkeySequence_Label
            // 
            HotkeySequence_Label.AutoSize = true;
            HotkeySequence_Label.Location = new Point(4, 72);
            HotkeySequence_Label.Margin = new Padding(4, 0, 4, 0);
            HotkeySequence_Label.Name = "HotkeySequence_Label";
            HotkeySequence_Label.Padding = new Padding(0, 21, 0, 0);
            HotkeySequence_Label.Size = new Size(496, 50);
            HotkeySequence_Label.TabIndex = 2;
            HotkeySequence_Label.Text = "This button will send the following keystrokes";
            // 
            // HotkeyName_Box
            // 
            HotkeyName_Box.Location = new Point(4, 33);
            HotkeyName_Box.Margin = new Padding(4);
            HotkeyName_Box.Name = "HotkeyName_Box";
            HotkeyName_Box.Size = new Size(474, 35);
            HotkeyName_Box.TabIndex = 1;
            HotkeyName_Box.TextChanged += ContentsChanged;
            // 
            // HotkeyName_Label
            // 
            HotkeyName_Label.AutoSize = true;
            HotkeyName_Label.Location = new Point(4, 0);
            HotkeyName_Label.Margin = new Padding(4, 0, 4, 0);
            HotkeyName_Label.Name = "HotkeyName_Label";
            HotkeyName_Label.Size = new Size(432, 29);
            HotkeyName_Label.TabIndex = 0;
            HotkeyName_Label.Text = "Enter the name to display for this button";
            // 
            // Hotkey_Box
            // 
            Hotkey_Box.Location = new Point(4, 126);
            Hotkey_Box.Margin = new Padding(4);
            Hotkey_Box.Name = "Hotkey_Box";
            Hotkey_Box.Size = new Size(474, 35);
            Hotkey_Box.TabIndex = 3;
            Main_ToolTip.SetToolTip(Hotkey_Box, "Enter key names. Combine keys with '+'. Separate key combinations with ','");
            Hotkey_Box.TextChanged += ContentsChanged;
            // 
            // HotkeyFeedback_Label
            // 
            HotkeyFeedback_Label.AutoSize = true;
            HotkeyFeedback_Label.Location = new Point(4, 165);
            HotkeyFeedback_Label.Margin = new Padding(4, 0, 4, 0);
            HotkeyFeedback_Label.Name = "HotkeyFeedback_Label";
            HotkeyFeedback_Label.Size = new Size(187, 29);
            HotkeyFeedback_Label.TabIndex = 4;
            HotkeyFeedback_Label.Text = "(feedback label)";
            // 
            // AuditReport_TabPage
            // 
            AuditReport_TabPage.Controls.Add(AuditReport_TableLayoutPanel);
            AuditReport_TabPage.Location = new Point(8, 46);
            AuditReport_TabPage.Margin = new Padding(4);
            AuditReport_TabPage.Name = "AuditReport_TabPage";
            AuditReport_TabPage.Size = new Size(530, 232);
            AuditReport_TabPage.TabIndex = 5;
            AuditReport_TabPage.Text = "Audit Report";
            AuditReport_TabPage.UseVisualStyleBackColor = true;
            // 
            // AuditReport_TableLayoutPanel
            // 
            AuditReport_TableLayoutPanel.AutoSize = true;
            AuditReport_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AuditReport_TableLayoutPanel.ColumnCount = 1;
            AuditReport_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AuditReport_TableLayoutPanel.Controls.Add(ReportName_Combo, 0, 1);
            AuditReport_TableLayoutPanel.Controls.Add(ReportName_Label, 0, 0);
            AuditReport_TableLayoutPanel.Dock = DockStyle.Fill;
            AuditReport_TableLayoutPanel.Location = new Point(0, 0);
            AuditReport_TableLayoutPanel.Margin = new Padding(4);
            AuditReport_TableLayoutPanel.Name = "AuditReport_TableLayoutPanel";
            AuditReport_TableLayoutPanel.RowCount = 2;
            AuditReport_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AuditReport_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AuditReport_TableLayoutPanel.Size = new Size(530, 232);
            AuditReport_TableLayoutPanel.TabIndex = 1;
            // 
            // ReportName_Combo
            // 
            ReportName_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            ReportName_Combo.FormattingEnabled = true;
            ReportName_Combo.Location = new Point(4, 33);
            ReportName_Combo.Margin = new Padding(4);
            ReportName_Combo.Name = "ReportName_Combo";
            ReportName_Combo.Size = new Size(391, 37);
            ReportName_Combo.TabIndex = 1;
            ReportName_Combo.SelectedIndexChanged += ReportName_Combo_SelectedIndexChanged;
            // 
            // ReportName_Label
            // 
            ReportName_Label.AutoSize = true;
            ReportName_Label.Location = new Point(4, 0);
            ReportName_Label.Margin = new Padding(4, 0, 4, 0);
            ReportName_Label.Name = "ReportName_Label";
            ReportName_Label.Size = new Size(403, 29);
            ReportName_Label.TabIndex = 0;
            ReportName_Label.Text = "Choose the report this button will run";
            // 
            // Barcode_TabPage
            // 
            Barcode_TabPage.Controls.Add(Barcode_TableLayoutPanel);
            Barcode_TabPage.Location = new Point(8, 46);
            Barcode_TabPage.Margin = new Padding(4);
            Barcode_TabPage.Name = "Barcode_TabPage";
            Barcode_TabPage.Size = new Size(530, 232);
            Barcode_TabPage.TabIndex = 6;
            Barcode_TabPage.Text = "Barcode";
            Barcode_TabPage.UseVisualStyleBackColor = true;
            // 
            // Barcode_TableLayoutPanel
            // 
            Barcode_TableLayoutPanel.AutoSize = true;
            Barcode_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Barcode_TableLayoutPanel.ColumnCount = 1;
            Barcode_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Barcode_TableLayoutPanel.Controls.Add(BarcodeName_Combo, 0, 1);
            Barcode_TableLayoutPanel.Controls.Add(BarcodeName_Label, 0, 0);
            Barcode_TableLayoutPanel.Dock = DockStyle.Fill;
            Barcode_TableLayoutPanel.Location = new Point(0, 0);
            Barcode_TableLayoutPanel.Margin = new Padding(4);
            Barcode_TableLayoutPanel.Name = "Barcode_TableLayoutPanel";
            Barcode_TableLayoutPanel.RowCount = 2;
            Barcode_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Barcode_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Barcode_TableLayoutPanel.Size = new Size(530, 232);
            Barcode_TableLayoutPanel.TabIndex = 1;
            // 
            // BarcodeName_Combo
            // 
            BarcodeName_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            BarcodeName_Combo.FormattingEnabled = true;
            BarcodeName_Combo.Location = new Point(4, 33);
            BarcodeName_Combo.Margin = new Padding(4);
            BarcodeName_Combo.Name = "BarcodeName_Combo";
            BarcodeName_Combo.Size = new Size(391, 37);
            BarcodeName_Combo.TabIndex = 1;
            BarcodeName_Combo.SelectedIndexChanged += BarcodeName_Combo_SelectedIndexChanged;
            BarcodeName_Combo.TextChanged += BarcodeName_Combo_TextChanged;
            // 
            // BarcodeName_Label
            // 
            BarcodeName_Label.AutoSize = true;
            BarcodeName_Label.Location = new Point(4, 0);
            BarcodeName_Label.Margin = new Padding(4, 0, 4, 0);
            BarcodeName_Label.Name = "BarcodeName_Label";
            BarcodeName_Label.Size = new Size(441, 29);
            BarcodeName_Label.TabIndex = 0;
            BarcodeName_Label.Text = "Choose the barcode this button will load";
            // 
            // KFILookup_TabPage
            // 
            KFILookup_TabPage.Controls.Add(KFILookup_TableLayoutPanel);
            KFILookup_TabPage.Location = new Point(8, 46);
            KFILookup_TabPage.Margin = new Padding(4);
            KFILookup_TabPage.Name = "KFILookup_TabPage";
            KFILookup_TabPage.Size = new Size(530, 232);
            KFILookup_TabPage.TabIndex = 7;
            KFILookup_TabPage.Text = "KFI Lookup";
            KFILookup_TabPage.UseVisualStyleBackColor = true;
            // 
            // KFILookup_TableLayoutPanel
            // 
            KFILookup_TableLayoutPanel.AutoSize = true;
            KFILookup_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            KFILookup_TableLayoutPanel.ColumnCount = 1;
            KFILookup_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            KFILookup_TableLayoutPanel.Controls.Add(LookupName_Combo, 0, 1);
            KFILookup_TableLayoutPanel.Controls.Add(Lookup_Label, 0, 0);
            KFILookup_TableLayoutPanel.Dock = DockStyle.Fill;
            KFILookup_TableLayoutPanel.Location = new Point(0, 0);
            KFILookup_TableLayoutPanel.Margin = new Padding(4);
            KFILookup_TableLayoutPanel.Name = "KFILookup_TableLayoutPanel";
            KFILookup_TableLayoutPanel.RowCount = 2;
            KFILookup_TableLayoutPanel.RowStyles.Add(new RowStyle());
            KFILookup_TableLayoutPanel.RowStyles.Add(new RowStyle());
            KFILookup_TableLayoutPanel.Size = new Size(530, 232);
            KFILookup_TableLayoutPanel.TabIndex = 1;
            // 
            // LookupName_Combo
            // 
            LookupName_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            LookupName_Combo.FormattingEnabled = true;
            LookupName_Combo.Location = new Point(4, 62);
            LookupName_Combo.Margin = new Padding(4);
            LookupName_Combo.Name = "LookupName_Combo";
            LookupName_Combo.Size = new Size(391, 37);
            LookupName_Combo.TabIndex = 1;
            LookupName_Combo.SelectedIndexChanged += LookupName_Combo_SelectedIndexChanged;
            LookupName_Combo.TextChanged += LookupName_Combo_TextChanged;
            // 
            // Lookup_Label
            // 
            Lookup_Label.AutoSize = true;
            Lookup_Label.Location = new Point(4, 0);
            Lookup_Label.Margin = new Padding(4, 0, 4, 0);
            Lookup_Label.Name = "Lookup_Label";
            Lookup_Label.Size = new Size(518, 58);
            Lookup_Label.TabIndex = 0;
            Lookup_Label.Text = "Choose the KFI lookup table that this button will load";
            // 
            // RunRoute_TabPage
            // 
            RunRoute_TabPage.Controls.Add(tableLayoutPanel1);
            RunRoute_TabPage.Location = new Point(8, 46);
            RunRoute_TabPage.Name = "RunRoute_TabPage";
            RunRoute_TabPage.Padding = new Padding(3);
            RunRoute_TabPage.Size = new Size(530, 232);
            RunRoute_TabPage.TabIndex = 9;
            RunRoute_TabPage.Text = "Route";
            RunRoute_TabPage.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(RouteName_ComboBox, 0, 1);
            tableLayoutPanel1.Controls.Add(Route_Label, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(3, 3);
            tableLayoutPanel1.Margin = new Padding(4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(524, 226);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // RouteName_ComboBox
            // 
            RouteName_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            RouteName_ComboBox.FormattingEnabled = true;
            RouteName_ComboBox.Location = new Point(4, 33);
            RouteName_ComboBox.Margin = new Padding(4);
            RouteName_ComboBox.Name = "RouteName_ComboBox";
            RouteName_ComboBox.Size = new Size(391, 37);
            RouteName_ComboBox.TabIndex = 1;
            RouteName_ComboBox.SelectedIndexChanged += RouteName_ComboBox_SelectedIndexChanged;
            RouteName_ComboBox.TextChanged += RouteName_ComboBox_TextChanged;
            // 
            // Route_Label
            // 
            Route_Label.AutoSize = true;
            Route_Label.Location = new Point(4, 0);
            Route_Label.Margin = new Padding(4, 0, 4, 0);
            Route_Label.Name = "Route_Label";
            Route_Label.Size = new Size(394, 29);
            Route_Label.TabIndex = 0;
            Route_Label.Text = "Choose the route this button will run";
            // 
            // Alias_TableLayoutPanel
            // 
            Alias_TableLayoutPanel.AutoSize = true;
            Alias_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Alias_TableLayoutPanel.BackColor = SystemColors.Control;
            Alias_TableLayoutPanel.ColumnCount = 1;
            Alias_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Alias_TableLayoutPanel.Controls.Add(Alias_Label, 0, 0);
            Alias_TableLayoutPanel.Controls.Add(Alias_Box, 0, 1);
            Alias_TableLayoutPanel.Dock = DockStyle.Fill;
            Alias_TableLayoutPanel.Location = new Point(4, 366);
            Alias_TableLayoutPanel.Margin = new Padding(4, 0, 4, 4);
            Alias_TableLayoutPanel.Name = "Alias_TableLayoutPanel";
            Alias_TableLayoutPanel.RowCount = 2;
            Alias_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Alias_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Alias_TableLayoutPanel.Size = new Size(546, 80);
            Alias_TableLayoutPanel.TabIndex = 8;
            // 
            // Alias_Label
            // 
            Alias_Label.AutoSize = true;
            Alias_Label.Location = new Point(4, 0);
            Alias_Label.Margin = new Padding(4, 0, 4, 0);
            Alias_Label.Name = "Alias_Label";
            Alias_Label.Padding = new Padding(0, 8, 0, 0);
            Alias_Label.Size = new Size(444, 37);
            Alias_Label.TabIndex = 0;
            Alias_Label.Text = "Alternative name for the button (optional)";
            // 
            // Alias_Box
            // 
            Alias_Box.Location = new Point(4, 41);
            Alias_Box.Margin = new Padding(4);
            Alias_Box.Name = "Alias_Box";
            Alias_Box.Size = new Size(402, 35);
            Alias_Box.TabIndex = 1;
            // 
            // JobButtonEditor_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = Cancel_Button;
            ClientSize = new Size(554, 718);
            Controls.Add(Layout_Table);
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(532, 700);
            Name = "JobButtonEditor_Form";
            Text = "Job Button Editor";
            FormClosing += JobButtonEditor_Form_FormClosing;
            Load += JobButtonEditor_Form_Load;
            Layout_Table.ResumeLayout(false);
            Layout_Table.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ButtonType_FlowLayoutPanel.ResumeLayout(false);
            ButtonType_FlowLayoutPanel.PerformLayout();
            BackgroundColour_FlowLayoutPanel.ResumeLayout(false);
            BackgroundColour_FlowLayoutPanel.PerformLayout();
            ShortDescription_TableLayoutPanel.ResumeLayout(false);
            ShortDescription_TableLayoutPanel.PerformLayout();
            Options_TablessTabControl.ResumeLayout(false);
            None_TabPage.ResumeLayout(false);
            None_TabPage.PerformLayout();
            None_TableLayoutPanel.ResumeLayout(false);
            None_TableLayoutPanel.PerformLayout();
            Job_TabPage.ResumeLayout(false);
            Job_TabPage.PerformLayout();
            Job_TableLayoutPanel.ResumeLayout(false);
            Job_TableLayoutPanel.PerformLayout();
            Upload_TabPage.ResumeLayout(false);
            Upload_TabPage.PerformLayout();
            Upload_TableLayoutPanel.ResumeLayout(false);
            Upload_TableLayoutPanel.PerformLayout();
            Command_TabPage.ResumeLayout(false);
            Command_TabPage.PerformLayout();
            Command_TableLayoutPanel.ResumeLayout(false);
            Command_TableLayoutPanel.PerformLayout();
            URL_TabPage.ResumeLayout(false);
            URL_TabPage.PerformLayout();
            URL_TableLayoutPanel.ResumeLayout(false);
            URL_TableLayoutPanel.PerformLayout();
            Hotkey_TabPage.ResumeLayout(false);
            Hotkey_TabPage.PerformLayout();
            Hotkeys_TableLayoutPanel.ResumeLayout(false);
            Hotkeys_TableLayoutPanel.PerformLayout();
            AuditReport_TabPage.ResumeLayout(false);
            AuditReport_TabPage.PerformLayout();
            AuditReport_TableLayoutPanel.ResumeLayout(false);
            AuditReport_TableLayoutPanel.PerformLayout();
            Barcode_TabPage.ResumeLayout(false);
            Barcode_TabPage.PerformLayout();
            Barcode_TableLayoutPanel.ResumeLayout(false);
            Barcode_TableLayoutPanel.PerformLayout();
            KFILookup_TabPage.ResumeLayout(false);
            KFILookup_TabPage.PerformLayout();
            KFILookup_TableLayoutPanel.ResumeLayout(false);
            KFILookup_TableLayoutPanel.PerformLayout();
            RunRoute_TabPage.ResumeLayout(false);
            RunRoute_TabPage.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            Alias_TableLayoutPanel.ResumeLayout(false);
            Alias_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private TableLayoutPanel Layout_Table;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private FlowLayoutPanel ButtonType_FlowLayoutPanel;
        private Label ButtonType_Label;
        private ComboBox ButtonType_Combo;
        private Label NoOptions_Label;
        private Label JobName_Label;
        private ComboBox JobName_Combo;
        private Label UploadName_Label;
        private ComboBox UploadName_Combo;
        private Label JobAction_Label;
        private ComboBox JobAction_Combo;
        private Label CommandLine_Label;
        private TextBox CommandLine_Box;
        private Button EditCommandLine_Button;
        private Label CommandName_Label;
        private TextBox CommandName_Box;
        private ToolTip Main_ToolTip;
        private Label Description_Label;
        private TextBox Description_Box;
        private FlowLayoutPanel BackgroundColour_FlowLayoutPanel;
        private Label Colour_Label;
        private SimpleColourPicker Background_ColourPicker;
        private Label ReportName_Label;
        private ComboBox ReportName_Combo;
        private Label BarcodeName_Label;
        private ComboBox BarcodeName_Combo;
        private Button Clear_Button;
        private Label Lookup_Label;
        private ComboBox LookupName_Combo;
        private Label URL_Label;
        private TextBox URL_Box;
        private Label URLName_Label;
        private TextBox URLName_Box;
        private Label ScanProfile_Label;
        private TableLayoutPanel ShortDescription_TableLayoutPanel;
        private TableLayoutPanel Job_TableLayoutPanel;
        private TableLayoutPanel Upload_TableLayoutPanel;
        private TableLayoutPanel Command_TableLayoutPanel;
        private TableLayoutPanel URL_TableLayoutPanel;
        private TableLayoutPanel AuditReport_TableLayoutPanel;
        private TableLayoutPanel Barcode_TableLayoutPanel;
        private TableLayoutPanel KFILookup_TableLayoutPanel;
        private TablessTabControl Options_TablessTabControl;
        private TabPage None_TabPage;
        private TabPage Job_TabPage;
        private TabPage Upload_TabPage;
        private TabPage Command_TabPage;
        private TabPage URL_TabPage;
        private TabPage AuditReport_TabPage;
        private TabPage Barcode_TabPage;
        private TabPage KFILookup_TabPage;
        private TableLayoutPanel None_TableLayoutPanel;
        private ComboBox ScanProfile_Combo;
        private CheckBox ShowFileCount_CheckBox;
        private TabPage Hotkey_TabPage;
        private TableLayoutPanel Hotkeys_TableLayoutPanel;
        private Label HotkeySequence_Label;
        private TextBox HotkeyName_Box;
        private Label HotkeyName_Label;
        private TextBox Hotkey_Box;
        private Label HotkeyFeedback_Label;
        private TableLayoutPanel Alias_TableLayoutPanel;
        private Label Alias_Label;
        private TextBox Alias_Box;
        private TabPage RunRoute_TabPage;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox RouteName_ComboBox;
        private Label Route_Label;
    }
}
