namespace PriraTor.Desktop.UI.WinForms
{
    partial class ImportFileType_Form
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Cancel_Button = new System.Windows.Forms.Button();
            OK_Button = new System.Windows.Forms.Button();
            Defaults_Button = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            FilesToImport_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            PassThroughAllFiles_RadioButton = new System.Windows.Forms.RadioButton();
            ImportFile_TextBox = new System.Windows.Forms.TextBox();
            ImportFiles_ListView = new System.Windows.Forms.ListView();
            Import_ColumnHeader = new System.Windows.Forms.ColumnHeader();
            IgnoreUnsupportedFiles_RadioButton = new System.Windows.Forms.RadioButton();
            ImportAction_Label = new System.Windows.Forms.Label();
            ForceUnsupportedFilesTo_RadioButton = new System.Windows.Forms.RadioButton();
            PassThroughUnsupportedFiles_RadioButton = new System.Windows.Forms.RadioButton();
            UnsupportedFileType_ComboBox = new System.Windows.Forms.ComboBox();
            AddImportFile_Button = new System.Windows.Forms.Button();
            RemoveImportFile_Button = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            FilesToDelete_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            DeleteFile_TextBox = new System.Windows.Forms.TextBox();
            DeleteFiles_ListView = new System.Windows.Forms.ListView();
            Delete_ColumnHeader = new System.Windows.Forms.ColumnHeader();
            AddDeleteFile_Button = new System.Windows.Forms.Button();
            RemoveDeleteFile_Button = new System.Windows.Forms.Button();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            Mian_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            groupBox1.SuspendLayout();
            FilesToImport_TableLayoutPanel.SuspendLayout();
            groupBox2.SuspendLayout();
            FilesToDelete_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Mian_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(384, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Close the form without saving changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(283, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Accept changes and close the form");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Defaults_Button
            // 
            Defaults_Button.AutoSize = true;
            Defaults_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Defaults_Button.Location = new System.Drawing.Point(135, 3);
            Defaults_Button.Margin = new System.Windows.Forms.Padding(3, 3, 50, 3);
            Defaults_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Defaults_Button.Name = "Defaults_Button";
            Defaults_Button.Size = new System.Drawing.Size(95, 30);
            Defaults_Button.TabIndex = 0;
            Defaults_Button.Text = "Defaults";
            Main_ToolTip.SetToolTip(Defaults_Button, "Reset the lists to the default values");
            Defaults_Button.UseVisualStyleBackColor = true;
            Defaults_Button.Click += Defaults_Button_Click;
            // 
            // groupBox1
            // 
            groupBox1.AutoSize = true;
            groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupBox1.Controls.Add(FilesToImport_TableLayoutPanel);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(482, 357);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Files To Import";
            // 
            // FilesToImport_TableLayoutPanel
            // 
            FilesToImport_TableLayoutPanel.AutoSize = true;
            FilesToImport_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FilesToImport_TableLayoutPanel.ColumnCount = 3;
            FilesToImport_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FilesToImport_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            FilesToImport_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FilesToImport_TableLayoutPanel.Controls.Add(PassThroughAllFiles_RadioButton, 0, 6);
            FilesToImport_TableLayoutPanel.Controls.Add(ImportFile_TextBox, 0, 0);
            FilesToImport_TableLayoutPanel.Controls.Add(ImportFiles_ListView, 0, 1);
            FilesToImport_TableLayoutPanel.Controls.Add(IgnoreUnsupportedFiles_RadioButton, 0, 3);
            FilesToImport_TableLayoutPanel.Controls.Add(ImportAction_Label, 0, 2);
            FilesToImport_TableLayoutPanel.Controls.Add(ForceUnsupportedFilesTo_RadioButton, 0, 4);
            FilesToImport_TableLayoutPanel.Controls.Add(PassThroughUnsupportedFiles_RadioButton, 0, 5);
            FilesToImport_TableLayoutPanel.Controls.Add(UnsupportedFileType_ComboBox, 1, 4);
            FilesToImport_TableLayoutPanel.Controls.Add(AddImportFile_Button, 2, 0);
            FilesToImport_TableLayoutPanel.Controls.Add(RemoveImportFile_Button, 2, 1);
            FilesToImport_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FilesToImport_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            FilesToImport_TableLayoutPanel.Name = "FilesToImport_TableLayoutPanel";
            FilesToImport_TableLayoutPanel.RowCount = 8;
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToImport_TableLayoutPanel.Size = new System.Drawing.Size(476, 337);
            FilesToImport_TableLayoutPanel.TabIndex = 0;
            // 
            // PassThroughAllFiles_RadioButton
            // 
            PassThroughAllFiles_RadioButton.AutoSize = true;
            FilesToImport_TableLayoutPanel.SetColumnSpan(PassThroughAllFiles_RadioButton, 2);
            PassThroughAllFiles_RadioButton.Location = new System.Drawing.Point(15, 287);
            PassThroughAllFiles_RadioButton.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            PassThroughAllFiles_RadioButton.Name = "PassThroughAllFiles_RadioButton";
            PassThroughAllFiles_RadioButton.Size = new System.Drawing.Size(138, 19);
            PassThroughAllFiles_RadioButton.TabIndex = 13;
            PassThroughAllFiles_RadioButton.TabStop = true;
            PassThroughAllFiles_RadioButton.Text = "Pass through all files";
            Main_ToolTip.SetToolTip(PassThroughAllFiles_RadioButton, "Select this option to pass through all files without rendering. This will force all image operations to be disabled during processing.");
            PassThroughAllFiles_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ImportFile_TextBox
            // 
            FilesToImport_TableLayoutPanel.SetColumnSpan(ImportFile_TextBox, 2);
            ImportFile_TextBox.Dock = System.Windows.Forms.DockStyle.Top;
            ImportFile_TextBox.Location = new System.Drawing.Point(3, 3);
            ImportFile_TextBox.Name = "ImportFile_TextBox";
            ImportFile_TextBox.Size = new System.Drawing.Size(369, 21);
            ImportFile_TextBox.TabIndex = 0;
            Main_ToolTip.SetToolTip(ImportFile_TextBox, "Enter the file name pattern to import (e.g. *.tif) and click Add");
            ImportFile_TextBox.TextChanged += ImportFile_TextBox_TextChanged;
            ImportFile_TextBox.KeyDown += ImportFile_TextBox_KeyDown;
            // 
            // ImportFiles_ListView
            // 
            ImportFiles_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { Import_ColumnHeader });
            FilesToImport_TableLayoutPanel.SetColumnSpan(ImportFiles_ListView, 2);
            ImportFiles_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportFiles_ListView.Location = new System.Drawing.Point(3, 39);
            ImportFiles_ListView.Name = "ImportFiles_ListView";
            ImportFiles_ListView.Size = new System.Drawing.Size(369, 152);
            ImportFiles_ListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            ImportFiles_ListView.TabIndex = 3;
            ImportFiles_ListView.UseCompatibleStateImageBehavior = false;
            ImportFiles_ListView.View = System.Windows.Forms.View.Details;
            ImportFiles_ListView.SelectedIndexChanged += ImportFiles_ListView_SelectedIndexChanged;
            // 
            // Import_ColumnHeader
            // 
            Import_ColumnHeader.Text = string.Empty;
            Import_ColumnHeader.Width = 267;
            // 
            // IgnoreUnsupportedFiles_RadioButton
            // 
            IgnoreUnsupportedFiles_RadioButton.AutoSize = true;
            IgnoreUnsupportedFiles_RadioButton.Location = new System.Drawing.Point(15, 212);
            IgnoreUnsupportedFiles_RadioButton.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            IgnoreUnsupportedFiles_RadioButton.Name = "IgnoreUnsupportedFiles_RadioButton";
            IgnoreUnsupportedFiles_RadioButton.Size = new System.Drawing.Size(157, 19);
            IgnoreUnsupportedFiles_RadioButton.TabIndex = 9;
            IgnoreUnsupportedFiles_RadioButton.TabStop = true;
            IgnoreUnsupportedFiles_RadioButton.Text = "Ignore unsupported files";
            Main_ToolTip.SetToolTip(IgnoreUnsupportedFiles_RadioButton, "Select this option to ignore file types that PriraTor cannot render");
            IgnoreUnsupportedFiles_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ImportAction_Label
            // 
            ImportAction_Label.AutoSize = true;
            ImportAction_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ImportAction_Label.Location = new System.Drawing.Point(3, 194);
            ImportAction_Label.Name = "ImportAction_Label";
            ImportAction_Label.Size = new System.Drawing.Size(104, 15);
            ImportAction_Label.TabIndex = 10;
            ImportAction_Label.Text = "Import File Action:";
            // 
            // ForceUnsupportedFilesTo_RadioButton
            // 
            ForceUnsupportedFilesTo_RadioButton.AutoSize = true;
            ForceUnsupportedFilesTo_RadioButton.Location = new System.Drawing.Point(15, 237);
            ForceUnsupportedFilesTo_RadioButton.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            ForceUnsupportedFilesTo_RadioButton.Name = "ForceUnsupportedFilesTo_RadioButton";
            ForceUnsupportedFilesTo_RadioButton.Size = new System.Drawing.Size(166, 19);
            ForceUnsupportedFilesTo_RadioButton.TabIndex = 11;
            ForceUnsupportedFilesTo_RadioButton.TabStop = true;
            ForceUnsupportedFilesTo_RadioButton.Text = "Force unsupported files to";
            Main_ToolTip.SetToolTip(ForceUnsupportedFilesTo_RadioButton, "Select this option to force unsupported files to be imported as the specified file type");
            ForceUnsupportedFilesTo_RadioButton.UseVisualStyleBackColor = true;
            ForceUnsupportedFilesTo_RadioButton.CheckedChanged += ForceUnsupportedFilesTo_RadioButton_CheckedChanged;
            // 
            // PassThroughUnsupportedFiles_RadioButton
            // 
            PassThroughUnsupportedFiles_RadioButton.AutoSize = true;
            FilesToImport_TableLayoutPanel.SetColumnSpan(PassThroughUnsupportedFiles_RadioButton, 2);
            PassThroughUnsupportedFiles_RadioButton.Location = new System.Drawing.Point(15, 262);
            PassThroughUnsupportedFiles_RadioButton.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            PassThroughUnsupportedFiles_RadioButton.Name = "PassThroughUnsupportedFiles_RadioButton";
            PassThroughUnsupportedFiles_RadioButton.Size = new System.Drawing.Size(194, 19);
            PassThroughUnsupportedFiles_RadioButton.TabIndex = 12;
            PassThroughUnsupportedFiles_RadioButton.TabStop = true;
            PassThroughUnsupportedFiles_RadioButton.Text = "Pass through unsupported files";
            Main_ToolTip.SetToolTip(PassThroughUnsupportedFiles_RadioButton, "Select this option to render supported files, and pass through unsupported files. This will force all image operations to be disabled during processing on unsupported files");
            PassThroughUnsupportedFiles_RadioButton.UseVisualStyleBackColor = true;
            // 
            // UnsupportedFileType_ComboBox
            // 
            UnsupportedFileType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            UnsupportedFileType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            UnsupportedFileType_ComboBox.FormattingEnabled = true;
            UnsupportedFileType_ComboBox.Location = new System.Drawing.Point(184, 235);
            UnsupportedFileType_ComboBox.Margin = new System.Windows.Forms.Padding(0);
            UnsupportedFileType_ComboBox.MinimumSize = new System.Drawing.Size(130, 0);
            UnsupportedFileType_ComboBox.Name = "UnsupportedFileType_ComboBox";
            UnsupportedFileType_ComboBox.Size = new System.Drawing.Size(130, 23);
            UnsupportedFileType_ComboBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(UnsupportedFileType_ComboBox, "Select the file type that unrecognised file extensions should be imported as");
            // 
            // AddImportFile_Button
            // 
            AddImportFile_Button.AutoSize = true;
            AddImportFile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AddImportFile_Button.Location = new System.Drawing.Point(378, 3);
            AddImportFile_Button.MinimumSize = new System.Drawing.Size(95, 30);
            AddImportFile_Button.Name = "AddImportFile_Button";
            AddImportFile_Button.Size = new System.Drawing.Size(95, 30);
            AddImportFile_Button.TabIndex = 1;
            AddImportFile_Button.Text = "Add";
            Main_ToolTip.SetToolTip(AddImportFile_Button, "Add the file name pattern to the import list");
            AddImportFile_Button.UseVisualStyleBackColor = true;
            AddImportFile_Button.Click += AddImportFile_Button_Click;
            // 
            // RemoveImportFile_Button
            // 
            RemoveImportFile_Button.AutoSize = true;
            RemoveImportFile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveImportFile_Button.Location = new System.Drawing.Point(378, 39);
            RemoveImportFile_Button.MinimumSize = new System.Drawing.Size(95, 30);
            RemoveImportFile_Button.Name = "RemoveImportFile_Button";
            RemoveImportFile_Button.Size = new System.Drawing.Size(95, 30);
            RemoveImportFile_Button.TabIndex = 2;
            RemoveImportFile_Button.Text = "Remove";
            Main_ToolTip.SetToolTip(RemoveImportFile_Button, "Remove the currently selected pattern from the import list");
            RemoveImportFile_Button.UseVisualStyleBackColor = true;
            RemoveImportFile_Button.Click += RemoveImportFile_Button_Click;
            // 
            // groupBox2
            // 
            groupBox2.AutoSize = true;
            groupBox2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupBox2.Controls.Add(FilesToDelete_TableLayoutPanel);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox2.Location = new System.Drawing.Point(3, 366);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(482, 139);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Files To Delete";
            // 
            // FilesToDelete_TableLayoutPanel
            // 
            FilesToDelete_TableLayoutPanel.AutoSize = true;
            FilesToDelete_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FilesToDelete_TableLayoutPanel.ColumnCount = 2;
            FilesToDelete_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            FilesToDelete_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FilesToDelete_TableLayoutPanel.Controls.Add(DeleteFile_TextBox, 0, 0);
            FilesToDelete_TableLayoutPanel.Controls.Add(DeleteFiles_ListView, 0, 1);
            FilesToDelete_TableLayoutPanel.Controls.Add(AddDeleteFile_Button, 1, 0);
            FilesToDelete_TableLayoutPanel.Controls.Add(RemoveDeleteFile_Button, 1, 1);
            FilesToDelete_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FilesToDelete_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            FilesToDelete_TableLayoutPanel.Name = "FilesToDelete_TableLayoutPanel";
            FilesToDelete_TableLayoutPanel.RowCount = 2;
            FilesToDelete_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToDelete_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FilesToDelete_TableLayoutPanel.Size = new System.Drawing.Size(476, 119);
            FilesToDelete_TableLayoutPanel.TabIndex = 0;
            // 
            // DeleteFile_TextBox
            // 
            DeleteFile_TextBox.Dock = System.Windows.Forms.DockStyle.Top;
            DeleteFile_TextBox.Location = new System.Drawing.Point(3, 3);
            DeleteFile_TextBox.Name = "DeleteFile_TextBox";
            DeleteFile_TextBox.Size = new System.Drawing.Size(369, 21);
            DeleteFile_TextBox.TabIndex = 0;
            Main_ToolTip.SetToolTip(DeleteFile_TextBox, "Enter the file name pattern to delete  (e.g. *.tmp) and click Add");
            DeleteFile_TextBox.TextChanged += DeleteFile_TextBox_TextChanged;
            DeleteFile_TextBox.KeyDown += DeleteFile_TextBox_KeyDown;
            // 
            // DeleteFiles_ListView
            // 
            DeleteFiles_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { Delete_ColumnHeader });
            DeleteFiles_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            DeleteFiles_ListView.Location = new System.Drawing.Point(3, 39);
            DeleteFiles_ListView.Name = "DeleteFiles_ListView";
            DeleteFiles_ListView.Size = new System.Drawing.Size(369, 77);
            DeleteFiles_ListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            DeleteFiles_ListView.TabIndex = 3;
            DeleteFiles_ListView.UseCompatibleStateImageBehavior = false;
            DeleteFiles_ListView.View = System.Windows.Forms.View.Details;
            DeleteFiles_ListView.SelectedIndexChanged += DeleteFiles_ListView_SelectedIndexChanged;
            // 
            // Delete_ColumnHeader
            // 
            Delete_ColumnHeader.Text = string.Empty;
            Delete_ColumnHeader.Width = 267;
            // 
            // AddDeleteFile_Button
            // 
            AddDeleteFile_Button.AutoSize = true;
            AddDeleteFile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AddDeleteFile_Button.Location = new System.Drawing.Point(378, 3);
            AddDeleteFile_Button.MinimumSize = new System.Drawing.Size(95, 30);
            AddDeleteFile_Button.Name = "AddDeleteFile_Button";
            AddDeleteFile_Button.Size = new System.Drawing.Size(95, 30);
            AddDeleteFile_Button.TabIndex = 1;
            AddDeleteFile_Button.Text = "Add";
            Main_ToolTip.SetToolTip(AddDeleteFile_Button, "Add the file name pattern to the delete list");
            AddDeleteFile_Button.UseVisualStyleBackColor = true;
            AddDeleteFile_Button.Click += AddDeleteFile_Button_Click;
            // 
            // RemoveDeleteFile_Button
            // 
            RemoveDeleteFile_Button.AutoSize = true;
            RemoveDeleteFile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveDeleteFile_Button.Location = new System.Drawing.Point(378, 39);
            RemoveDeleteFile_Button.MinimumSize = new System.Drawing.Size(95, 30);
            RemoveDeleteFile_Button.Name = "RemoveDeleteFile_Button";
            RemoveDeleteFile_Button.Size = new System.Drawing.Size(95, 30);
            RemoveDeleteFile_Button.TabIndex = 2;
            RemoveDeleteFile_Button.Text = "Remove";
            Main_ToolTip.SetToolTip(RemoveDeleteFile_Button, "Remove the currently selected pattern from the delete list");
            RemoveDeleteFile_Button.UseVisualStyleBackColor = true;
            RemoveDeleteFile_Button.Click += RemoveDeleteFile_Button_Click;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Defaults_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 511);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(482, 36);
            Buttons_FlowLayoutPanel.TabIndex = 12;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Main_ToolTip
            // 
            Main_ToolTip.AutoPopDelay = 8000;
            Main_ToolTip.InitialDelay = 500;
            Main_ToolTip.ReshowDelay = 100;
            // 
            // Mian_TableLayoutPanel
            // 
            Mian_TableLayoutPanel.AutoSize = true;
            Mian_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Mian_TableLayoutPanel.ColumnCount = 1;
            Mian_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Mian_TableLayoutPanel.Controls.Add(groupBox1, 0, 0);
            Mian_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Mian_TableLayoutPanel.Controls.Add(groupBox2, 0, 1);
            Mian_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Mian_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Mian_TableLayoutPanel.Name = "Mian_TableLayoutPanel";
            Mian_TableLayoutPanel.RowCount = 3;
            Mian_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Mian_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Mian_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Mian_TableLayoutPanel.Size = new System.Drawing.Size(488, 550);
            Mian_TableLayoutPanel.TabIndex = 13;
            // 
            // ImportFileType_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(488, 550);
            Controls.Add(Mian_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(414, 511);
            Name = "ImportFileType_Form";
            Text = "Select File Types";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            FilesToImport_TableLayoutPanel.ResumeLayout(false);
            FilesToImport_TableLayoutPanel.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            FilesToDelete_TableLayoutPanel.ResumeLayout(false);
            FilesToDelete_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Mian_TableLayoutPanel.ResumeLayout(false);
            Mian_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Defaults_Button;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox UnsupportedFileType_ComboBox;
        private System.Windows.Forms.ListView ImportFiles_ListView;
        private System.Windows.Forms.Button RemoveImportFile_Button;
        private System.Windows.Forms.Button AddImportFile_Button;
        private System.Windows.Forms.TextBox ImportFile_TextBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView DeleteFiles_ListView;
        private System.Windows.Forms.Button RemoveDeleteFile_Button;
        private System.Windows.Forms.Button AddDeleteFile_Button;
        private System.Windows.Forms.TextBox DeleteFile_TextBox;
        private System.Windows.Forms.ColumnHeader Import_ColumnHeader;
        private System.Windows.Forms.ColumnHeader Delete_ColumnHeader;
        private System.Windows.Forms.TableLayoutPanel FilesToImport_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel FilesToDelete_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.TableLayoutPanel Mian_TableLayoutPanel;
        private System.Windows.Forms.RadioButton IgnoreUnsupportedFiles_RadioButton;
        private System.Windows.Forms.Label ImportAction_Label;
        private System.Windows.Forms.RadioButton ForceUnsupportedFilesTo_RadioButton;
        private System.Windows.Forms.RadioButton PassThroughUnsupportedFiles_RadioButton;
        private System.Windows.Forms.RadioButton PassThroughAllFiles_RadioButton;
    }
}
