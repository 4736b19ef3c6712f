namespace PriraTor.Desktop.Dialogs
{
    partial class ImportExport_Form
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExport_Form));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ImportFromExportTo_Label = new System.Windows.Forms.Label();
            this.ImportExportFromTo_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.FilePath_TextBox = new System.Windows.Forms.TextBox();
            this.ChooseFile_Button = new System.Windows.Forms.Button();
            this.ExportFileName_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ExportFileName_Label = new System.Windows.Forms.Label();
            this.ExportFileName_TextBox = new System.Windows.Forms.TextBox();
            this.Settings_GroupBox = new System.Windows.Forms.GroupBox();
            this.Settings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ImportExport_ComboBox = new System.Windows.Forms.ComboBox();
            this.IncludeReferencedItems_CheckBox = new System.Windows.Forms.CheckBox();
            this.CurrentSettings_Label = new System.Windows.Forms.Label();
            this.File_Label = new System.Windows.Forms.Label();
            this.Source_TreeView = new System.Windows.Forms.TreeView();
            this.Target_TreeView = new System.Windows.Forms.TreeView();
            this.SelectButtons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SelectOne_Button = new System.Windows.Forms.Button();
            this.SelectAll_Button = new System.Windows.Forms.Button();
            this.UnselectAll_Button = new System.Windows.Forms.Button();
            this.UnselectOne_Button = new System.Windows.Forms.Button();
            this.AlsoImportExport_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AlsoImportExport_Label = new System.Windows.Forms.Label();
            this.ImportExportAnnotations_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImportExportJobButtons_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImportExportKFITemplates_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImportExportCustomSeparators_CheckBox = new System.Windows.Forms.CheckBox();
            this.Dictionaries_CheckBox = new System.Windows.Forms.CheckBox();
            this.ImportExport_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.Progress_Label = new System.Windows.Forms.Label();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Close_Button = new System.Windows.Forms.Button();
            this.ImportExport_Button = new System.Windows.Forms.Button();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Export_BackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.Resources_CheckBox = new System.Windows.Forms.CheckBox();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.ImportExportFromTo_FlowLayoutPanel.SuspendLayout();
            this.ExportFileName_FlowLayoutPanel.SuspendLayout();
            this.Settings_GroupBox.SuspendLayout();
            this.Settings_TableLayoutPanel.SuspendLayout();
            this.SelectButtons_FlowLayoutPanel.SuspendLayout();
            this.AlsoImportExport_FlowLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.ImportFromExportTo_Label, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.ImportExportFromTo_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.ExportFileName_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Settings_GroupBox, 0, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 4);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 5;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(717, 609);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // ImportFromExportTo_Label
            // 
            this.ImportFromExportTo_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportFromExportTo_Label.AutoSize = true;
            this.ImportFromExportTo_Label.Location = new System.Drawing.Point(3, 0);
            this.ImportFromExportTo_Label.Name = "ImportFromExportTo_Label";
            this.ImportFromExportTo_Label.Size = new System.Drawing.Size(135, 15);
            this.ImportFromExportTo_Label.TabIndex = 0;
            this.ImportFromExportTo_Label.Text = "Import From /Export To:";
            // 
            // ImportExportFromTo_FlowLayoutPanel
            // 
            this.ImportExportFromTo_FlowLayoutPanel.Controls.Add(this.FilePath_TextBox);
            this.ImportExportFromTo_FlowLayoutPanel.Controls.Add(this.ChooseFile_Button);
            this.ImportExportFromTo_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImportExportFromTo_FlowLayoutPanel.Location = new System.Drawing.Point(3, 18);
            this.ImportExportFromTo_FlowLayoutPanel.Name = "ImportExportFromTo_FlowLayoutPanel";
            this.ImportExportFromTo_FlowLayoutPanel.Size = new System.Drawing.Size(711, 26);
            this.ImportExportFromTo_FlowLayoutPanel.TabIndex = 1;
            // 
            // FilePath_TextBox
            // 
            this.FilePath_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FilePath_TextBox.BackColor = System.Drawing.SystemColors.Window;
            this.FilePath_TextBox.Location = new System.Drawing.Point(3, 3);
            this.FilePath_TextBox.Name = "FilePath_TextBox";
            this.FilePath_TextBox.ReadOnly = true;
            this.FilePath_TextBox.Size = new System.Drawing.Size(519, 21);
            this.FilePath_TextBox.TabIndex = 0;
            // 
            // ChooseFile_Button
            // 
            this.ChooseFile_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ChooseFile_Button.Location = new System.Drawing.Point(528, 3);
            this.ChooseFile_Button.Name = "ChooseFile_Button";
            this.ChooseFile_Button.Size = new System.Drawing.Size(31, 21);
            this.ChooseFile_Button.TabIndex = 1;
            this.ChooseFile_Button.Text = "...";
            this.ChooseFile_Button.UseVisualStyleBackColor = true;
            this.ChooseFile_Button.Click += new System.EventHandler(this.ChooseFile_Button_Click);
            // 
            // ExportFileName_FlowLayoutPanel
            // 
            this.ExportFileName_FlowLayoutPanel.Controls.Add(this.ExportFileName_Label);
            this.ExportFileName_FlowLayoutPanel.Controls.Add(this.ExportFileName_TextBox);
            this.ExportFileName_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExportFileName_FlowLayoutPanel.Location = new System.Drawing.Point(3, 50);
            this.ExportFileName_FlowLayoutPanel.Name = "ExportFileName_FlowLayoutPanel";
            this.ExportFileName_FlowLayoutPanel.Size = new System.Drawing.Size(711, 26);
            this.ExportFileName_FlowLayoutPanel.TabIndex = 2;
            // 
            // ExportFileName_Label
            // 
            this.ExportFileName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExportFileName_Label.AutoSize = true;
            this.ExportFileName_Label.Location = new System.Drawing.Point(3, 6);
            this.ExportFileName_Label.Name = "ExportFileName_Label";
            this.ExportFileName_Label.Size = new System.Drawing.Size(105, 15);
            this.ExportFileName_Label.TabIndex = 0;
            this.ExportFileName_Label.Text = "Export File Name:";
            // 
            // ExportFileName_TextBox
            // 
            this.ExportFileName_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExportFileName_TextBox.Location = new System.Drawing.Point(114, 3);
            this.ExportFileName_TextBox.Name = "ExportFileName_TextBox";
            this.ExportFileName_TextBox.Size = new System.Drawing.Size(368, 21);
            this.ExportFileName_TextBox.TabIndex = 1;
            this.ExportFileName_TextBox.Leave += new System.EventHandler(this.ExportFileName_TextBox_Leave);
            // 
            // Settings_GroupBox
            // 
            this.Settings_GroupBox.AutoSize = true;
            this.Settings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Settings_GroupBox.Controls.Add(this.Settings_TableLayoutPanel);
            this.Settings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Settings_GroupBox.Enabled = false;
            this.Settings_GroupBox.Location = new System.Drawing.Point(3, 82);
            this.Settings_GroupBox.Name = "Settings_GroupBox";
            this.Settings_GroupBox.Size = new System.Drawing.Size(711, 482);
            this.Settings_GroupBox.TabIndex = 3;
            this.Settings_GroupBox.TabStop = false;
            this.Settings_GroupBox.Text = "Settings";
            // 
            // Settings_TableLayoutPanel
            // 
            this.Settings_TableLayoutPanel.AutoSize = true;
            this.Settings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Settings_TableLayoutPanel.ColumnCount = 3;
            this.Settings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Settings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.Settings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Settings_TableLayoutPanel.Controls.Add(this.ImportExport_ComboBox, 0, 0);
            this.Settings_TableLayoutPanel.Controls.Add(this.IncludeReferencedItems_CheckBox, 2, 0);
            this.Settings_TableLayoutPanel.Controls.Add(this.CurrentSettings_Label, 0, 1);
            this.Settings_TableLayoutPanel.Controls.Add(this.File_Label, 2, 1);
            this.Settings_TableLayoutPanel.Controls.Add(this.Source_TreeView, 0, 2);
            this.Settings_TableLayoutPanel.Controls.Add(this.Target_TreeView, 2, 2);
            this.Settings_TableLayoutPanel.Controls.Add(this.SelectButtons_FlowLayoutPanel, 1, 2);
            this.Settings_TableLayoutPanel.Controls.Add(this.AlsoImportExport_FlowLayoutPanel, 0, 3);
            this.Settings_TableLayoutPanel.Controls.Add(this.ImportExport_ProgressBar, 0, 5);
            this.Settings_TableLayoutPanel.Controls.Add(this.Progress_Label, 0, 4);
            this.Settings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Settings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Settings_TableLayoutPanel.Name = "Settings_TableLayoutPanel";
            this.Settings_TableLayoutPanel.RowCount = 6;
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Settings_TableLayoutPanel.Size = new System.Drawing.Size(705, 462);
            this.Settings_TableLayoutPanel.TabIndex = 0;
            // 
            // ImportExport_ComboBox
            // 
            this.ImportExport_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Settings_TableLayoutPanel.SetColumnSpan(this.ImportExport_ComboBox, 2);
            this.ImportExport_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ImportExport_ComboBox.FormattingEnabled = true;
            this.ImportExport_ComboBox.Location = new System.Drawing.Point(3, 4);
            this.ImportExport_ComboBox.Name = "ImportExport_ComboBox";
            this.ImportExport_ComboBox.Size = new System.Drawing.Size(347, 23);
            this.ImportExport_ComboBox.TabIndex = 0;
            this.ImportExport_ComboBox.SelectedIndexChanged += new System.EventHandler(this.ImportExport_ComboBox_SelectedIndexChanged);
            // 
            // IncludeReferencedItems_CheckBox
            // 
            this.IncludeReferencedItems_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.IncludeReferencedItems_CheckBox.AutoSize = true;
            this.IncludeReferencedItems_CheckBox.Location = new System.Drawing.Point(380, 5);
            this.IncludeReferencedItems_CheckBox.Name = "IncludeReferencedItems_CheckBox";
            this.IncludeReferencedItems_CheckBox.Size = new System.Drawing.Size(166, 19);
            this.IncludeReferencedItems_CheckBox.TabIndex = 1;
            this.IncludeReferencedItems_CheckBox.Text = "Include Referenced Items";
            this.Main_ToolTip.SetToolTip(this.IncludeReferencedItems_CheckBox, "Include Referenced Jobs, KFIs, Uploads and Lookups");
            this.IncludeReferencedItems_CheckBox.UseVisualStyleBackColor = true;
            this.IncludeReferencedItems_CheckBox.Visible = false;
            // 
            // CurrentSettings_Label
            // 
            this.CurrentSettings_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.CurrentSettings_Label.AutoSize = true;
            this.CurrentSettings_Label.Location = new System.Drawing.Point(3, 37);
            this.CurrentSettings_Label.Name = "CurrentSettings_Label";
            this.CurrentSettings_Label.Size = new System.Drawing.Size(94, 15);
            this.CurrentSettings_Label.TabIndex = 2;
            this.CurrentSettings_Label.Text = "Current Settings";
            // 
            // File_Label
            // 
            this.File_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.File_Label.AutoSize = true;
            this.File_Label.Location = new System.Drawing.Point(380, 37);
            this.File_Label.Name = "File_Label";
            this.File_Label.Size = new System.Drawing.Size(27, 15);
            this.File_Label.TabIndex = 3;
            this.File_Label.Text = "File";
            // 
            // Source_TreeView
            // 
            this.Source_TreeView.AllowDrop = true;
            this.Source_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Source_TreeView.Location = new System.Drawing.Point(3, 63);
            this.Source_TreeView.Name = "Source_TreeView";
            this.Source_TreeView.Size = new System.Drawing.Size(321, 315);
            this.Source_TreeView.TabIndex = 4;
            this.Source_TreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.Source_TreeView_ItemDrag);
            this.Source_TreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Source_TreeView_NodeMouseDoubleClick);
            this.Source_TreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.Source_TreeView_DragDrop);
            this.Source_TreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.Source_TreeView_DragEnter);
            this.Source_TreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Source_TreeView_MouseDown);
            // 
            // Target_TreeView
            // 
            this.Target_TreeView.AllowDrop = true;
            this.Target_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Target_TreeView.Location = new System.Drawing.Point(380, 63);
            this.Target_TreeView.Name = "Target_TreeView";
            this.Target_TreeView.Size = new System.Drawing.Size(322, 315);
            this.Target_TreeView.TabIndex = 5;
            this.Target_TreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.Target_TreeView_ItemDrag);
            this.Target_TreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Target_TreeView_NodeMouseDoubleClick);
            this.Target_TreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.Target_TreeView_DragDrop);
            this.Target_TreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.Target_TreeView_DragEnter);
            // 
            // SelectButtons_FlowLayoutPanel
            // 
            this.SelectButtons_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectButtons_FlowLayoutPanel.Controls.Add(this.SelectOne_Button);
            this.SelectButtons_FlowLayoutPanel.Controls.Add(this.SelectAll_Button);
            this.SelectButtons_FlowLayoutPanel.Controls.Add(this.UnselectAll_Button);
            this.SelectButtons_FlowLayoutPanel.Controls.Add(this.UnselectOne_Button);
            this.SelectButtons_FlowLayoutPanel.Location = new System.Drawing.Point(330, 139);
            this.SelectButtons_FlowLayoutPanel.Name = "SelectButtons_FlowLayoutPanel";
            this.SelectButtons_FlowLayoutPanel.Size = new System.Drawing.Size(44, 163);
            this.SelectButtons_FlowLayoutPanel.TabIndex = 6;
            // 
            // SelectOne_Button
            // 
            this.SelectOne_Button.Location = new System.Drawing.Point(3, 3);
            this.SelectOne_Button.Name = "SelectOne_Button";
            this.SelectOne_Button.Size = new System.Drawing.Size(38, 35);
            this.SelectOne_Button.TabIndex = 0;
            this.SelectOne_Button.Text = ">";
            this.SelectOne_Button.UseVisualStyleBackColor = true;
            this.SelectOne_Button.Click += new System.EventHandler(this.SelectOne_Button_Click);
            // 
            // SelectAll_Button
            // 
            this.SelectAll_Button.Location = new System.Drawing.Point(3, 44);
            this.SelectAll_Button.Name = "SelectAll_Button";
            this.SelectAll_Button.Size = new System.Drawing.Size(38, 35);
            this.SelectAll_Button.TabIndex = 1;
            this.SelectAll_Button.Text = ">>";
            this.SelectAll_Button.UseVisualStyleBackColor = true;
            this.SelectAll_Button.Click += new System.EventHandler(this.SelectAll_Button_Click);
            // 
            // UnselectAll_Button
            // 
            this.UnselectAll_Button.Location = new System.Drawing.Point(3, 85);
            this.UnselectAll_Button.Name = "UnselectAll_Button";
            this.UnselectAll_Button.Size = new System.Drawing.Size(38, 35);
            this.UnselectAll_Button.TabIndex = 2;
            this.UnselectAll_Button.Text = "<<";
            this.UnselectAll_Button.UseVisualStyleBackColor = true;
            this.UnselectAll_Button.Click += new System.EventHandler(this.UnselectAll_Button_Click);
            // 
            // UnselectOne_Button
            // 
            this.UnselectOne_Button.Location = new System.Drawing.Point(3, 126);
            this.UnselectOne_Button.Name = "UnselectOne_Button";
            this.UnselectOne_Button.Size = new System.Drawing.Size(38, 35);
            this.UnselectOne_Button.TabIndex = 3;
            this.UnselectOne_Button.Text = "<";
            this.UnselectOne_Button.UseVisualStyleBackColor = true;
            this.UnselectOne_Button.Click += new System.EventHandler(this.UnselectOne_Button_Click);
            // 
            // AlsoImportExport_FlowLayoutPanel
            // 
            this.Settings_TableLayoutPanel.SetColumnSpan(this.AlsoImportExport_FlowLayoutPanel, 3);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.AlsoImportExport_Label);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.ImportExportAnnotations_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.ImportExportJobButtons_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.ImportExportKFITemplates_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.ImportExportCustomSeparators_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.Dictionaries_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Controls.Add(this.Resources_CheckBox);
            this.AlsoImportExport_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AlsoImportExport_FlowLayoutPanel.Location = new System.Drawing.Point(3, 384);
            this.AlsoImportExport_FlowLayoutPanel.Name = "AlsoImportExport_FlowLayoutPanel";
            this.AlsoImportExport_FlowLayoutPanel.Size = new System.Drawing.Size(699, 25);
            this.AlsoImportExport_FlowLayoutPanel.TabIndex = 7;
            this.AlsoImportExport_FlowLayoutPanel.WrapContents = false;
            // 
            // AlsoImportExport_Label
            // 
            this.AlsoImportExport_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AlsoImportExport_Label.AutoSize = true;
            this.AlsoImportExport_Label.Location = new System.Drawing.Point(3, 5);
            this.AlsoImportExport_Label.Name = "AlsoImportExport_Label";
            this.AlsoImportExport_Label.Size = new System.Drawing.Size(71, 15);
            this.AlsoImportExport_Label.TabIndex = 0;
            this.AlsoImportExport_Label.Text = "Also Export:";
            // 
            // ImportExportAnnotations_CheckBox
            // 
            this.ImportExportAnnotations_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportExportAnnotations_CheckBox.AutoSize = true;
            this.ImportExportAnnotations_CheckBox.Location = new System.Drawing.Point(80, 3);
            this.ImportExportAnnotations_CheckBox.Name = "ImportExportAnnotations_CheckBox";
            this.ImportExportAnnotations_CheckBox.Size = new System.Drawing.Size(90, 19);
            this.ImportExportAnnotations_CheckBox.TabIndex = 1;
            this.ImportExportAnnotations_CheckBox.Text = "Annotations";
            this.ImportExportAnnotations_CheckBox.UseVisualStyleBackColor = true;
            this.ImportExportAnnotations_CheckBox.CheckedChanged += new System.EventHandler(this.ImportExportAnnotations_CheckBox_CheckedChanged);
            // 
            // ImportExportJobButtons_CheckBox
            // 
            this.ImportExportJobButtons_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportExportJobButtons_CheckBox.AutoSize = true;
            this.ImportExportJobButtons_CheckBox.Location = new System.Drawing.Point(176, 3);
            this.ImportExportJobButtons_CheckBox.Name = "ImportExportJobButtons_CheckBox";
            this.ImportExportJobButtons_CheckBox.Size = new System.Drawing.Size(90, 19);
            this.ImportExportJobButtons_CheckBox.TabIndex = 2;
            this.ImportExportJobButtons_CheckBox.Text = "Job Buttons";
            this.ImportExportJobButtons_CheckBox.UseVisualStyleBackColor = true;
            this.ImportExportJobButtons_CheckBox.CheckedChanged += new System.EventHandler(this.ImportExportJobButtons_CheckBox_CheckedChanged);
            // 
            // ImportExportKFITemplates_CheckBox
            // 
            this.ImportExportKFITemplates_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportExportKFITemplates_CheckBox.AutoSize = true;
            this.ImportExportKFITemplates_CheckBox.Location = new System.Drawing.Point(272, 3);
            this.ImportExportKFITemplates_CheckBox.Name = "ImportExportKFITemplates_CheckBox";
            this.ImportExportKFITemplates_CheckBox.Size = new System.Drawing.Size(105, 19);
            this.ImportExportKFITemplates_CheckBox.TabIndex = 4;
            this.ImportExportKFITemplates_CheckBox.Text = "KFI Templates";
            this.ImportExportKFITemplates_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ImportExportCustomSeparators_CheckBox
            // 
            this.ImportExportCustomSeparators_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportExportCustomSeparators_CheckBox.AutoSize = true;
            this.ImportExportCustomSeparators_CheckBox.Location = new System.Drawing.Point(383, 3);
            this.ImportExportCustomSeparators_CheckBox.Name = "ImportExportCustomSeparators_CheckBox";
            this.ImportExportCustomSeparators_CheckBox.Size = new System.Drawing.Size(131, 19);
            this.ImportExportCustomSeparators_CheckBox.TabIndex = 5;
            this.ImportExportCustomSeparators_CheckBox.Text = "Custom Separators";
            this.ImportExportCustomSeparators_CheckBox.UseVisualStyleBackColor = true;
            this.ImportExportCustomSeparators_CheckBox.CheckedChanged += new System.EventHandler(this.ImportExportCustomSeparators_CheckBox_CheckedChanged);
            // 
            // Dictionaries_CheckBox
            // 
            this.Dictionaries_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Dictionaries_CheckBox.AutoSize = true;
            this.Dictionaries_CheckBox.Location = new System.Drawing.Point(520, 3);
            this.Dictionaries_CheckBox.Name = "Dictionaries_CheckBox";
            this.Dictionaries_CheckBox.Size = new System.Drawing.Size(91, 19);
            this.Dictionaries_CheckBox.TabIndex = 6;
            this.Dictionaries_CheckBox.Text = "Dictionaries";
            this.Dictionaries_CheckBox.UseVisualStyleBackColor = true;
            this.Dictionaries_CheckBox.CheckedChanged += new System.EventHandler(this.Dictionaries_CheckBox_CheckedChanged);
            // 
            // ImportExport_ProgressBar
            // 
            this.Settings_TableLayoutPanel.SetColumnSpan(this.ImportExport_ProgressBar, 3);
            this.ImportExport_ProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ImportExport_ProgressBar.Location = new System.Drawing.Point(3, 430);
            this.ImportExport_ProgressBar.Name = "ImportExport_ProgressBar";
            this.ImportExport_ProgressBar.Size = new System.Drawing.Size(699, 29);
            this.ImportExport_ProgressBar.TabIndex = 8;
            this.ImportExport_ProgressBar.Visible = false;
            // 
            // Progress_Label
            // 
            this.Progress_Label.AutoSize = true;
            this.Settings_TableLayoutPanel.SetColumnSpan(this.Progress_Label, 3);
            this.Progress_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Progress_Label.Location = new System.Drawing.Point(3, 412);
            this.Progress_Label.Name = "Progress_Label";
            this.Progress_Label.Size = new System.Drawing.Size(699, 15);
            this.Progress_Label.TabIndex = 9;
            this.Progress_Label.Text = "Progress...";
            this.Progress_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Progress_Label.Visible = false;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Close_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.ImportExport_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 570);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(711, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 4;
            // 
            // Close_Button
            // 
            this.Close_Button.AutoSize = true;
            this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Close_Button.Location = new System.Drawing.Point(613, 3);
            this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(95, 30);
            this.Close_Button.TabIndex = 0;
            this.Close_Button.Text = "Close";
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // ImportExport_Button
            // 
            this.ImportExport_Button.AutoSize = true;
            this.ImportExport_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ImportExport_Button.Enabled = false;
            this.ImportExport_Button.Location = new System.Drawing.Point(512, 3);
            this.ImportExport_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.ImportExport_Button.Name = "ImportExport_Button";
            this.ImportExport_Button.Size = new System.Drawing.Size(95, 30);
            this.ImportExport_Button.TabIndex = 1;
            this.ImportExport_Button.Text = "Import/Export";
            this.ImportExport_Button.UseVisualStyleBackColor = true;
            this.ImportExport_Button.Click += new System.EventHandler(this.ImportExport_Button_Click);
            // 
            // Export_BackgroundWorker
            // 
            this.Export_BackgroundWorker.WorkerReportsProgress = true;
            this.Export_BackgroundWorker.WorkerSupportsCancellation = true;
            this.Export_BackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Export_BackgroundWorker_DoWork);
            this.Export_BackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.Export_BackgroundWorker_ProgressChanged);
            this.Export_BackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Export_BackgroundWorker_RunWorkerCompleted);
            // 
            // Resources_CheckBox
            // 
            this.Resources_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Resources_CheckBox.AutoSize = true;
            this.Resources_CheckBox.Location = new System.Drawing.Point(617, 3);
            this.Resources_CheckBox.Name = "Resources_CheckBox";
            this.Resources_CheckBox.Size = new System.Drawing.Size(85, 19);
            this.Resources_CheckBox.TabIndex = 7;
            this.Resources_CheckBox.Text = "Resources";
            this.Resources_CheckBox.UseVisualStyleBackColor = true;
            this.Resources_CheckBox.CheckedChanged += new System.EventHandler(this.Resources_CheckBox_CheckedChanged);
            // 
            // ImportExport_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(717, 609);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(733, 500);
            this.Name = "ImportExport_Form";
            this.Text = "Import/Export";
            this.Load += new System.EventHandler(this.ImportExport_Form_Load);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ImportExportFromTo_FlowLayoutPanel.ResumeLayout(false);
            this.ImportExportFromTo_FlowLayoutPanel.PerformLayout();
            this.ExportFileName_FlowLayoutPanel.ResumeLayout(false);
            this.ExportFileName_FlowLayoutPanel.PerformLayout();
            this.Settings_GroupBox.ResumeLayout(false);
            this.Settings_GroupBox.PerformLayout();
            this.Settings_TableLayoutPanel.ResumeLayout(false);
            this.Settings_TableLayoutPanel.PerformLayout();
            this.SelectButtons_FlowLayoutPanel.ResumeLayout(false);
            this.AlsoImportExport_FlowLayoutPanel.ResumeLayout(false);
            this.AlsoImportExport_FlowLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Label ImportFromExportTo_Label;
        private System.Windows.Forms.FlowLayoutPanel ImportExportFromTo_FlowLayoutPanel;
        private System.Windows.Forms.TextBox FilePath_TextBox;
        private System.Windows.Forms.Button ChooseFile_Button;
        private System.Windows.Forms.FlowLayoutPanel ExportFileName_FlowLayoutPanel;
        private System.Windows.Forms.Label ExportFileName_Label;
        private System.Windows.Forms.TextBox ExportFileName_TextBox;
        private System.Windows.Forms.GroupBox Settings_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Settings_TableLayoutPanel;
        private System.Windows.Forms.ComboBox ImportExport_ComboBox;
        private System.Windows.Forms.CheckBox IncludeReferencedItems_CheckBox;
        private System.Windows.Forms.Label CurrentSettings_Label;
        private System.Windows.Forms.Label File_Label;
        private System.Windows.Forms.TreeView Source_TreeView;
        private System.Windows.Forms.TreeView Target_TreeView;
        private System.Windows.Forms.FlowLayoutPanel SelectButtons_FlowLayoutPanel;
        private System.Windows.Forms.Button SelectOne_Button;
        private System.Windows.Forms.Button SelectAll_Button;
        private System.Windows.Forms.Button UnselectAll_Button;
        private System.Windows.Forms.Button UnselectOne_Button;
        private System.Windows.Forms.FlowLayoutPanel AlsoImportExport_FlowLayoutPanel;
        private System.Windows.Forms.Label AlsoImportExport_Label;
        private System.Windows.Forms.CheckBox ImportExportAnnotations_CheckBox;
        private System.Windows.Forms.CheckBox ImportExportJobButtons_CheckBox;
        private System.Windows.Forms.CheckBox ImportExportKFITemplates_CheckBox;
        private System.Windows.Forms.CheckBox ImportExportCustomSeparators_CheckBox;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Close_Button;
        private System.Windows.Forms.Button ImportExport_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.ProgressBar ImportExport_ProgressBar;
        private System.Windows.Forms.Label Progress_Label;
        private System.ComponentModel.BackgroundWorker Export_BackgroundWorker;
        private System.Windows.Forms.CheckBox Dictionaries_CheckBox;
        private System.Windows.Forms.CheckBox Resources_CheckBox;
    }
}
