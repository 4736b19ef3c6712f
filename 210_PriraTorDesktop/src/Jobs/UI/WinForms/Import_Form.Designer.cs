namespace PriraTor.Desktop.Jobs.UI.WinForms
{
    partial class Import_Form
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Import_Form));
            ImportMethod_GorupBox = new System.Windows.Forms.GroupBox();
            ImportMethod_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ReplacePages_RadioButton = new System.Windows.Forms.RadioButton();
            InsertPages_RadioButton = new System.Windows.Forms.RadioButton();
            AppendPages_RadioButton = new System.Windows.Forms.RadioButton();
            InsertBefore_Label = new System.Windows.Forms.Label();
            ReplaceFrom_Label = new System.Windows.Forms.Label();
            InsertBefore_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            ReplaceFrom_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            ReplaceTo_Label = new System.Windows.Forms.Label();
            ReplaceTo_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            ReplacePageCount_Label = new System.Windows.Forms.Label();
            ImportSource_GroupBox = new System.Windows.Forms.GroupBox();
            ImportSource_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            FileSystem_RadioButton = new System.Windows.Forms.RadioButton();
            EDRMS_RadioButton = new System.Windows.Forms.RadioButton();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Cancel_Button = new System.Windows.Forms.Button();
            Import_Button = new System.Windows.Forms.Button();
            Form_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Import_Form_ToolTip = new System.Windows.Forms.ToolTip(components);
            ImportMethod_GorupBox.SuspendLayout();
            ImportMethod_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)InsertBefore_NumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ReplaceFrom_NumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ReplaceTo_NumericUpDown).BeginInit();
            ImportSource_GroupBox.SuspendLayout();
            ImportSource_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Form_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ImportMethod_GorupBox
            // 
            ImportMethod_GorupBox.AutoSize = true;
            ImportMethod_GorupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ImportMethod_GorupBox.Controls.Add(ImportMethod_TableLayoutPanel);
            ImportMethod_GorupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportMethod_GorupBox.Location = new System.Drawing.Point(6, 6);
            ImportMethod_GorupBox.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
            ImportMethod_GorupBox.Name = "ImportMethod_GorupBox";
            ImportMethod_GorupBox.Size = new System.Drawing.Size(501, 99);
            ImportMethod_GorupBox.TabIndex = 0;
            ImportMethod_GorupBox.TabStop = false;
            ImportMethod_GorupBox.Text = "Import Method";
            // 
            // ImportMethod_TableLayoutPanel
            // 
            ImportMethod_TableLayoutPanel.AutoSize = true;
            ImportMethod_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ImportMethod_TableLayoutPanel.ColumnCount = 6;
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ImportMethod_TableLayoutPanel.Controls.Add(ReplacePages_RadioButton, 0, 2);
            ImportMethod_TableLayoutPanel.Controls.Add(InsertPages_RadioButton, 0, 1);
            ImportMethod_TableLayoutPanel.Controls.Add(AppendPages_RadioButton, 0, 0);
            ImportMethod_TableLayoutPanel.Controls.Add(InsertBefore_Label, 1, 1);
            ImportMethod_TableLayoutPanel.Controls.Add(ReplaceFrom_Label, 1, 2);
            ImportMethod_TableLayoutPanel.Controls.Add(InsertBefore_NumericUpDown, 2, 1);
            ImportMethod_TableLayoutPanel.Controls.Add(ReplaceFrom_NumericUpDown, 2, 2);
            ImportMethod_TableLayoutPanel.Controls.Add(ReplaceTo_Label, 3, 2);
            ImportMethod_TableLayoutPanel.Controls.Add(ReplaceTo_NumericUpDown, 4, 2);
            ImportMethod_TableLayoutPanel.Controls.Add(ReplacePageCount_Label, 5, 2);
            ImportMethod_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportMethod_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ImportMethod_TableLayoutPanel.Name = "ImportMethod_TableLayoutPanel";
            ImportMethod_TableLayoutPanel.RowCount = 4;
            ImportMethod_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ImportMethod_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ImportMethod_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ImportMethod_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ImportMethod_TableLayoutPanel.Size = new System.Drawing.Size(495, 79);
            ImportMethod_TableLayoutPanel.TabIndex = 0;
            // 
            // ReplacePages_RadioButton
            // 
            ReplacePages_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReplacePages_RadioButton.AutoSize = true;
            ReplacePages_RadioButton.Location = new System.Drawing.Point(6, 56);
            ReplacePages_RadioButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            ReplacePages_RadioButton.Name = "ReplacePages_RadioButton";
            ReplacePages_RadioButton.Size = new System.Drawing.Size(109, 19);
            ReplacePages_RadioButton.TabIndex = 6;
            ReplacePages_RadioButton.TabStop = true;
            ReplacePages_RadioButton.Text = "Replace Pages";
            Import_Form_ToolTip.SetToolTip(ReplacePages_RadioButton, "Replace using the imported pages");
            ReplacePages_RadioButton.UseVisualStyleBackColor = true;
            ReplacePages_RadioButton.CheckedChanged += DocumentAction_RadioButton_CheckedChanged;
            // 
            // InsertPages_RadioButton
            // 
            InsertPages_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            InsertPages_RadioButton.AutoSize = true;
            InsertPages_RadioButton.Location = new System.Drawing.Point(6, 29);
            InsertPages_RadioButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            InsertPages_RadioButton.Name = "InsertPages_RadioButton";
            InsertPages_RadioButton.Size = new System.Drawing.Size(93, 19);
            InsertPages_RadioButton.TabIndex = 3;
            InsertPages_RadioButton.TabStop = true;
            InsertPages_RadioButton.Text = "Insert Pages";
            Import_Form_ToolTip.SetToolTip(InsertPages_RadioButton, "Insert using the imported pages");
            InsertPages_RadioButton.UseVisualStyleBackColor = true;
            InsertPages_RadioButton.CheckedChanged += DocumentAction_RadioButton_CheckedChanged;
            // 
            // AppendPages_RadioButton
            // 
            AppendPages_RadioButton.AutoSize = true;
            AppendPages_RadioButton.Dock = System.Windows.Forms.DockStyle.Left;
            AppendPages_RadioButton.Location = new System.Drawing.Point(6, 3);
            AppendPages_RadioButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            AppendPages_RadioButton.Name = "AppendPages_RadioButton";
            AppendPages_RadioButton.Size = new System.Drawing.Size(105, 19);
            AppendPages_RadioButton.TabIndex = 0;
            AppendPages_RadioButton.TabStop = true;
            AppendPages_RadioButton.Text = "Append Pages";
            Import_Form_ToolTip.SetToolTip(AppendPages_RadioButton, "Append using the imported pages");
            AppendPages_RadioButton.UseVisualStyleBackColor = true;
            AppendPages_RadioButton.CheckedChanged += DocumentAction_RadioButton_CheckedChanged;
            // 
            // InsertBefore_Label
            // 
            InsertBefore_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            InsertBefore_Label.AutoSize = true;
            InsertBefore_Label.Enabled = false;
            InsertBefore_Label.Location = new System.Drawing.Point(130, 32);
            InsertBefore_Label.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            InsertBefore_Label.Name = "InsertBefore_Label";
            InsertBefore_Label.Size = new System.Drawing.Size(111, 15);
            InsertBefore_Label.TabIndex = 7;
            InsertBefore_Label.Text = "Insert Before Page:";
            // 
            // ReplaceFrom_Label
            // 
            ReplaceFrom_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            ReplaceFrom_Label.AutoSize = true;
            ReplaceFrom_Label.Enabled = false;
            ReplaceFrom_Label.Location = new System.Drawing.Point(121, 59);
            ReplaceFrom_Label.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            ReplaceFrom_Label.Name = "ReplaceFrom_Label";
            ReplaceFrom_Label.Size = new System.Drawing.Size(120, 15);
            ReplaceFrom_Label.TabIndex = 8;
            ReplaceFrom_Label.Text = "Replace From Page:";
            // 
            // InsertBefore_NumericUpDown
            // 
            InsertBefore_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            InsertBefore_NumericUpDown.Enabled = false;
            InsertBefore_NumericUpDown.Location = new System.Drawing.Point(247, 28);
            InsertBefore_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            InsertBefore_NumericUpDown.Name = "InsertBefore_NumericUpDown";
            InsertBefore_NumericUpDown.Size = new System.Drawing.Size(54, 21);
            InsertBefore_NumericUpDown.TabIndex = 11;
            InsertBefore_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Import_Form_ToolTip.SetToolTip(InsertBefore_NumericUpDown, "Enter the page number to start inserting before");
            InsertBefore_NumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ReplaceFrom_NumericUpDown
            // 
            ReplaceFrom_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReplaceFrom_NumericUpDown.Enabled = false;
            ReplaceFrom_NumericUpDown.Location = new System.Drawing.Point(247, 55);
            ReplaceFrom_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ReplaceFrom_NumericUpDown.Name = "ReplaceFrom_NumericUpDown";
            ReplaceFrom_NumericUpDown.Size = new System.Drawing.Size(54, 21);
            ReplaceFrom_NumericUpDown.TabIndex = 12;
            ReplaceFrom_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Import_Form_ToolTip.SetToolTip(ReplaceFrom_NumericUpDown, "Enter the page number to start replacing from");
            ReplaceFrom_NumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            ReplaceFrom_NumericUpDown.ValueChanged += ReplaceFrom_NumericUpDown_ValueChanged;
            // 
            // ReplaceTo_Label
            // 
            ReplaceTo_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            ReplaceTo_Label.AutoSize = true;
            ReplaceTo_Label.Enabled = false;
            ReplaceTo_Label.Location = new System.Drawing.Point(307, 59);
            ReplaceTo_Label.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            ReplaceTo_Label.Name = "ReplaceTo_Label";
            ReplaceTo_Label.Size = new System.Drawing.Size(17, 15);
            ReplaceTo_Label.TabIndex = 8;
            ReplaceTo_Label.Text = "to";
            // 
            // ReplaceTo_NumericUpDown
            // 
            ReplaceTo_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReplaceTo_NumericUpDown.Enabled = false;
            ReplaceTo_NumericUpDown.Location = new System.Drawing.Point(330, 55);
            ReplaceTo_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ReplaceTo_NumericUpDown.Name = "ReplaceTo_NumericUpDown";
            ReplaceTo_NumericUpDown.Size = new System.Drawing.Size(54, 21);
            ReplaceTo_NumericUpDown.TabIndex = 12;
            ReplaceTo_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Import_Form_ToolTip.SetToolTip(ReplaceTo_NumericUpDown, "Replace from the starting page to this page (inclusive).");
            ReplaceTo_NumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            ReplaceTo_NumericUpDown.ValueChanged += ReplaceTo_NumericUpDown_ValueChanged;
            // 
            // ReplacePageCount_Label
            // 
            ReplacePageCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReplacePageCount_Label.AutoSize = true;
            ReplacePageCount_Label.Location = new System.Drawing.Point(390, 58);
            ReplacePageCount_Label.MinimumSize = new System.Drawing.Size(100, 0);
            ReplacePageCount_Label.Name = "ReplacePageCount_Label";
            ReplacePageCount_Label.Size = new System.Drawing.Size(100, 15);
            ReplacePageCount_Label.TabIndex = 13;
            ReplacePageCount_Label.Text = "(0 pages)";
            Import_Form_ToolTip.SetToolTip(ReplacePageCount_Label, "The number of pages to be replaced.");
            // 
            // ImportSource_GroupBox
            // 
            ImportSource_GroupBox.AutoSize = true;
            ImportSource_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ImportSource_GroupBox.Controls.Add(ImportSource_FlowLayoutPanel);
            ImportSource_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportSource_GroupBox.Location = new System.Drawing.Point(6, 114);
            ImportSource_GroupBox.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
            ImportSource_GroupBox.Name = "ImportSource_GroupBox";
            ImportSource_GroupBox.Size = new System.Drawing.Size(501, 45);
            ImportSource_GroupBox.TabIndex = 1;
            ImportSource_GroupBox.TabStop = false;
            ImportSource_GroupBox.Text = "Import Source";
            // 
            // ImportSource_FlowLayoutPanel
            // 
            ImportSource_FlowLayoutPanel.AutoSize = true;
            ImportSource_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ImportSource_FlowLayoutPanel.Controls.Add(FileSystem_RadioButton);
            ImportSource_FlowLayoutPanel.Controls.Add(EDRMS_RadioButton);
            ImportSource_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ImportSource_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ImportSource_FlowLayoutPanel.Name = "ImportSource_FlowLayoutPanel";
            ImportSource_FlowLayoutPanel.Size = new System.Drawing.Size(495, 25);
            ImportSource_FlowLayoutPanel.TabIndex = 0;
            ImportSource_FlowLayoutPanel.WrapContents = false;
            // 
            // FileSystem_RadioButton
            // 
            FileSystem_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FileSystem_RadioButton.AutoSize = true;
            FileSystem_RadioButton.Location = new System.Drawing.Point(3, 3);
            FileSystem_RadioButton.Name = "FileSystem_RadioButton";
            FileSystem_RadioButton.Size = new System.Drawing.Size(83, 19);
            FileSystem_RadioButton.TabIndex = 0;
            FileSystem_RadioButton.TabStop = true;
            FileSystem_RadioButton.Text = "Filesystem";
            Import_Form_ToolTip.SetToolTip(FileSystem_RadioButton, "Import image from the filesystem");
            FileSystem_RadioButton.UseVisualStyleBackColor = true;
            // 
            // EDRMS_RadioButton
            // 
            EDRMS_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            EDRMS_RadioButton.AutoSize = true;
            EDRMS_RadioButton.Location = new System.Drawing.Point(92, 3);
            EDRMS_RadioButton.Name = "EDRMS_RadioButton";
            EDRMS_RadioButton.Size = new System.Drawing.Size(70, 19);
            EDRMS_RadioButton.TabIndex = 1;
            EDRMS_RadioButton.TabStop = true;
            EDRMS_RadioButton.Text = "Integration";
            Import_Form_ToolTip.SetToolTip(EDRMS_RadioButton, "Import image from the selected Integration");
            EDRMS_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Import_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 171);
            Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(504, 43);
            Buttons_FlowLayoutPanel.TabIndex = 2;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(406, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 0;
            Cancel_Button.Text = "&Cancel";
            Import_Form_ToolTip.SetToolTip(Cancel_Button, "Cancel the import");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // Import_Button
            // 
            Import_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            Import_Button.AutoSize = true;
            Import_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Import_Button.Location = new System.Drawing.Point(305, 3);
            Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Import_Button.Name = "Import_Button";
            Import_Button.Size = new System.Drawing.Size(95, 30);
            Import_Button.TabIndex = 1;
            Import_Button.Text = "&Import";
            Import_Form_ToolTip.SetToolTip(Import_Button, "Import images from a file");
            Import_Button.UseVisualStyleBackColor = true;
            Import_Button.Click += Import_Button_Click;
            // 
            // Form_TableLayoutPanel
            // 
            Form_TableLayoutPanel.AutoSize = true;
            Form_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Form_TableLayoutPanel.ColumnCount = 1;
            Form_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Form_TableLayoutPanel.Controls.Add(ImportMethod_GorupBox, 0, 0);
            Form_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Form_TableLayoutPanel.Controls.Add(ImportSource_GroupBox, 0, 1);
            Form_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Form_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Form_TableLayoutPanel.Name = "Form_TableLayoutPanel";
            Form_TableLayoutPanel.RowCount = 3;
            Form_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Form_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Form_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Form_TableLayoutPanel.Size = new System.Drawing.Size(510, 217);
            Form_TableLayoutPanel.TabIndex = 3;
            // 
            // Import_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(510, 217);
            Controls.Add(Form_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(325, 239);
            Name = "Import_Form";
            Text = "Import Form";
            ImportMethod_GorupBox.ResumeLayout(false);
            ImportMethod_GorupBox.PerformLayout();
            ImportMethod_TableLayoutPanel.ResumeLayout(false);
            ImportMethod_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)InsertBefore_NumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)ReplaceFrom_NumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)ReplaceTo_NumericUpDown).EndInit();
            ImportSource_GroupBox.ResumeLayout(false);
            ImportSource_GroupBox.PerformLayout();
            ImportSource_FlowLayoutPanel.ResumeLayout(false);
            ImportSource_FlowLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Form_TableLayoutPanel.ResumeLayout(false);
            Form_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.GroupBox ImportMethod_GorupBox;
        private System.Windows.Forms.GroupBox ImportSource_GroupBox;
        private System.Windows.Forms.FlowLayoutPanel ImportSource_FlowLayoutPanel;
        private System.Windows.Forms.RadioButton FileSystem_RadioButton;
        private System.Windows.Forms.RadioButton EDRMS_RadioButton;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button Import_Button;
        private System.Windows.Forms.TableLayoutPanel ImportMethod_TableLayoutPanel;
        private System.Windows.Forms.RadioButton ReplacePages_RadioButton;
        private System.Windows.Forms.RadioButton InsertPages_RadioButton;
        private System.Windows.Forms.RadioButton AppendPages_RadioButton;
        private System.Windows.Forms.Label InsertBefore_Label;
        private System.Windows.Forms.Label ReplaceFrom_Label;
        private System.Windows.Forms.TableLayoutPanel Form_TableLayoutPanel;
        private System.Windows.Forms.NumericUpDown InsertBefore_NumericUpDown;
        private System.Windows.Forms.NumericUpDown ReplaceFrom_NumericUpDown;
        private System.Windows.Forms.ToolTip Import_Form_ToolTip;
        private System.Windows.Forms.Label ReplaceTo_Label;
        private System.Windows.Forms.NumericUpDown ReplaceTo_NumericUpDown;
        private System.Windows.Forms.Label ReplacePageCount_Label;
    }
}
