namespace PriraTor.Desktop.Jobs.UI.WinForms;
partial class JobAdvancedSettings_Form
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
        if (disposing && components != null)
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
        this.KFI_GroupBox = new System.Windows.Forms.GroupBox();
        this.KFI_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.IgnoreUploadConnector_CheckBox = new System.Windows.Forms.CheckBox();
        this.OverrideKFIFieldProcessing_CheckBox = new System.Windows.Forms.CheckBox();
        this.SelectKFI_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.SelectKFIFromJobBarcode_Label = new System.Windows.Forms.Label();
        this.SelectKFIFromJobBarcode_ComboBox = new System.Windows.Forms.ComboBox();
        this.AllowChangeOfKFI_CheckBox = new System.Windows.Forms.CheckBox();
        this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.SelectAvailableKfiNames_Button = new System.Windows.Forms.Button();
        this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
        this.DefaultKfi_Label = new System.Windows.Forms.Label();
        this.DefaultKfiWhen_ComboBox = new System.Windows.Forms.ComboBox();
        this.Cancel_Button = new System.Windows.Forms.Button();
        this.OK_Button = new System.Windows.Forms.Button();
        this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.Form_ToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.KFI_GroupBox.SuspendLayout();
        this.KFI_TableLayoutPanel.SuspendLayout();
        this.SelectKFI_FlowLayoutPanel.SuspendLayout();
        this.flowLayoutPanel1.SuspendLayout();
        this.flowLayoutPanel2.SuspendLayout();
        this.Buttons_FlowLayoutPanel.SuspendLayout();
        this.Main_TableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // KFI_GroupBox
        // 
        this.KFI_GroupBox.AutoSize = true;
        this.KFI_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.KFI_GroupBox.Controls.Add(this.KFI_TableLayoutPanel);
        this.KFI_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.KFI_GroupBox.Location = new System.Drawing.Point(3, 3);
        this.KFI_GroupBox.Name = "KFI_GroupBox";
        this.KFI_GroupBox.Size = new System.Drawing.Size(414, 210);
        this.KFI_GroupBox.TabIndex = 0;
        this.KFI_GroupBox.TabStop = false;
        this.KFI_GroupBox.Text = "KFI";
        // 
        // KFI_TableLayoutPanel
        // 
        this.KFI_TableLayoutPanel.AutoSize = true;
        this.KFI_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.KFI_TableLayoutPanel.ColumnCount = 1;
        this.KFI_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.KFI_TableLayoutPanel.Controls.Add(this.IgnoreUploadConnector_CheckBox, 0, 5);
        this.KFI_TableLayoutPanel.Controls.Add(this.OverrideKFIFieldProcessing_CheckBox, 0, 4);
        this.KFI_TableLayoutPanel.Controls.Add(this.SelectKFI_FlowLayoutPanel, 0, 1);
        this.KFI_TableLayoutPanel.Controls.Add(this.AllowChangeOfKFI_CheckBox, 0, 0);
        this.KFI_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
        this.KFI_TableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 0, 3);
        this.KFI_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.KFI_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.KFI_TableLayoutPanel.Name = "KFI_TableLayoutPanel";
        this.KFI_TableLayoutPanel.RowCount = 6;
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.KFI_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.KFI_TableLayoutPanel.Size = new System.Drawing.Size(408, 190);
        this.KFI_TableLayoutPanel.TabIndex = 4;
        // 
        // IgnoreUploadConnector_CheckBox
        // 
        this.IgnoreUploadConnector_CheckBox.AutoSize = true;
        this.IgnoreUploadConnector_CheckBox.Location = new System.Drawing.Point(3, 165);
        this.IgnoreUploadConnector_CheckBox.Name = "IgnoreUploadConnector_CheckBox";
        this.IgnoreUploadConnector_CheckBox.Size = new System.Drawing.Size(163, 19);
        this.IgnoreUploadConnector_CheckBox.TabIndex = 3;
        this.IgnoreUploadConnector_CheckBox.Text = "Ignore Upload Connector";
        this.Form_ToolTip.SetToolTip(this.IgnoreUploadConnector_CheckBox, "Ignore Upload Connector");
        this.IgnoreUploadConnector_CheckBox.UseVisualStyleBackColor = true;
        // 
        // OverrideKFIFieldProcessing_CheckBox
        // 
        this.OverrideKFIFieldProcessing_CheckBox.AutoSize = true;
        this.OverrideKFIFieldProcessing_CheckBox.Location = new System.Drawing.Point(3, 140);
        this.OverrideKFIFieldProcessing_CheckBox.Name = "OverrideKFIFieldProcessing_CheckBox";
        this.OverrideKFIFieldProcessing_CheckBox.Size = new System.Drawing.Size(187, 19);
        this.OverrideKFIFieldProcessing_CheckBox.TabIndex = 2;
        this.OverrideKFIFieldProcessing_CheckBox.Text = "Override KFI Field Processing";
        this.Form_ToolTip.SetToolTip(this.OverrideKFIFieldProcessing_CheckBox, "Override KFI processing Rules (used only when importing Verify Txt files)");
        this.OverrideKFIFieldProcessing_CheckBox.UseVisualStyleBackColor = true;
        // 
        // SelectKFI_FlowLayoutPanel
        // 
        this.SelectKFI_FlowLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.SelectKFI_FlowLayoutPanel.AutoSize = true;
        this.SelectKFI_FlowLayoutPanel.Controls.Add(this.SelectKFIFromJobBarcode_Label);
        this.SelectKFI_FlowLayoutPanel.Controls.Add(this.SelectKFIFromJobBarcode_ComboBox);
        this.SelectKFI_FlowLayoutPanel.Location = new System.Drawing.Point(3, 28);
        this.SelectKFI_FlowLayoutPanel.Name = "SelectKFI_FlowLayoutPanel";
        this.SelectKFI_FlowLayoutPanel.Size = new System.Drawing.Size(402, 29);
        this.SelectKFI_FlowLayoutPanel.TabIndex = 1;
        this.SelectKFI_FlowLayoutPanel.WrapContents = false;
        // 
        // SelectKFIFromJobBarcode_Label
        // 
        this.SelectKFIFromJobBarcode_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SelectKFIFromJobBarcode_Label.AutoSize = true;
        this.SelectKFIFromJobBarcode_Label.Enabled = false;
        this.SelectKFIFromJobBarcode_Label.Location = new System.Drawing.Point(30, 7);
        this.SelectKFIFromJobBarcode_Label.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
        this.SelectKFIFromJobBarcode_Label.Name = "SelectKFIFromJobBarcode_Label";
        this.SelectKFIFromJobBarcode_Label.Size = new System.Drawing.Size(169, 15);
        this.SelectKFIFromJobBarcode_Label.TabIndex = 0;
        this.SelectKFIFromJobBarcode_Label.Text = "Select KFI From Job Barcode:";
        // 
        // SelectKFIFromJobBarcode_ComboBox
        // 
        this.SelectKFIFromJobBarcode_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SelectKFIFromJobBarcode_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.SelectKFIFromJobBarcode_ComboBox.Enabled = false;
        this.SelectKFI_FlowLayoutPanel.SetFlowBreak(this.SelectKFIFromJobBarcode_ComboBox, true);
        this.SelectKFIFromJobBarcode_ComboBox.FormattingEnabled = true;
        this.SelectKFIFromJobBarcode_ComboBox.Location = new System.Drawing.Point(205, 3);
        this.SelectKFIFromJobBarcode_ComboBox.Name = "SelectKFIFromJobBarcode_ComboBox";
        this.SelectKFIFromJobBarcode_ComboBox.Size = new System.Drawing.Size(188, 23);
        this.SelectKFIFromJobBarcode_ComboBox.TabIndex = 0;
        this.Form_ToolTip.SetToolTip(this.SelectKFIFromJobBarcode_ComboBox, "Choose a barcode placeholder value from this list that will contain the name of t" +
        "he KFI you want to select");
        // 
        // AllowChangeOfKFI_CheckBox
        // 
        this.AllowChangeOfKFI_CheckBox.AutoSize = true;
        this.AllowChangeOfKFI_CheckBox.Location = new System.Drawing.Point(3, 3);
        this.AllowChangeOfKFI_CheckBox.Name = "AllowChangeOfKFI_CheckBox";
        this.AllowChangeOfKFI_CheckBox.Size = new System.Drawing.Size(135, 19);
        this.AllowChangeOfKFI_CheckBox.TabIndex = 0;
        this.AllowChangeOfKFI_CheckBox.Text = "Allow Change of KFI";
        this.Form_ToolTip.SetToolTip(this.AllowChangeOfKFI_CheckBox, "Allows change of KFI during job");
        this.AllowChangeOfKFI_CheckBox.UseVisualStyleBackColor = true;
        this.AllowChangeOfKFI_CheckBox.CheckedChanged += new System.EventHandler(this.AllowChangeOfKFI_CheckBox_CheckedChanged);
        // 
        // flowLayoutPanel1
        // 
        this.flowLayoutPanel1.AutoSize = true;
        this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.flowLayoutPanel1.Controls.Add(this.SelectAvailableKfiNames_Button);
        this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 63);
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        this.flowLayoutPanel1.Size = new System.Drawing.Size(402, 36);
        this.flowLayoutPanel1.TabIndex = 4;
        this.flowLayoutPanel1.WrapContents = false;
        // 
        // SelectAvailableKfiNames_Button
        // 
        this.SelectAvailableKfiNames_Button.AutoSize = true;
        this.SelectAvailableKfiNames_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.SelectAvailableKfiNames_Button.Location = new System.Drawing.Point(30, 3);
        this.SelectAvailableKfiNames_Button.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
        this.SelectAvailableKfiNames_Button.MinimumSize = new System.Drawing.Size(90, 30);
        this.SelectAvailableKfiNames_Button.Name = "SelectAvailableKfiNames_Button";
        this.SelectAvailableKfiNames_Button.Size = new System.Drawing.Size(130, 30);
        this.SelectAvailableKfiNames_Button.TabIndex = 2;
        this.SelectAvailableKfiNames_Button.Text = "Select Available KFIs";
        this.SelectAvailableKfiNames_Button.UseVisualStyleBackColor = true;
        this.SelectAvailableKfiNames_Button.Click += new System.EventHandler(this.SelectAvailableKfiNames_Button_Click);
        // 
        // flowLayoutPanel2
        // 
        this.flowLayoutPanel2.AutoSize = true;
        this.flowLayoutPanel2.Controls.Add(this.DefaultKfi_Label);
        this.flowLayoutPanel2.Controls.Add(this.DefaultKfiWhen_ComboBox);
        this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 105);
        this.flowLayoutPanel2.Name = "flowLayoutPanel2";
        this.flowLayoutPanel2.Size = new System.Drawing.Size(402, 29);
        this.flowLayoutPanel2.TabIndex = 5;
        // 
        // DefaultKfi_Label
        // 
        this.DefaultKfi_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.DefaultKfi_Label.AutoSize = true;
        this.DefaultKfi_Label.Location = new System.Drawing.Point(30, 7);
        this.DefaultKfi_Label.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
        this.DefaultKfi_Label.Name = "DefaultKfi_Label";
        this.DefaultKfi_Label.Size = new System.Drawing.Size(67, 15);
        this.DefaultKfi_Label.TabIndex = 0;
        this.DefaultKfi_Label.Text = "Default KFI";
        // 
        // DefaultKfiWhen_ComboBox
        // 
        this.DefaultKfiWhen_ComboBox.FormattingEnabled = true;
        this.DefaultKfiWhen_ComboBox.Location = new System.Drawing.Point(103, 3);
        this.DefaultKfiWhen_ComboBox.Name = "DefaultKfiWhen_ComboBox";
        this.DefaultKfiWhen_ComboBox.Size = new System.Drawing.Size(144, 23);
        this.DefaultKfiWhen_ComboBox.TabIndex = 1;
        this.Form_ToolTip.SetToolTip(this.DefaultKfiWhen_ComboBox, "Select when to reset the KFI back to the default for this Job");
        // 
        // Cancel_Button
        // 
        this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.Cancel_Button.AutoSize = true;
        this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Cancel_Button.Location = new System.Drawing.Point(316, 3);
        this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.Cancel_Button.Name = "Cancel_Button";
        this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
        this.Cancel_Button.TabIndex = 1;
        this.Cancel_Button.Text = "&Cancel";
        this.Form_ToolTip.SetToolTip(this.Cancel_Button, "Ignore changes, close this screen");
        this.Cancel_Button.UseVisualStyleBackColor = true;
        // 
        // OK_Button
        // 
        this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.OK_Button.AutoSize = true;
        this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.OK_Button.Location = new System.Drawing.Point(215, 3);
        this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.OK_Button.Name = "OK_Button";
        this.OK_Button.Size = new System.Drawing.Size(95, 30);
        this.OK_Button.TabIndex = 0;
        this.OK_Button.Text = "&OK";
        this.Form_ToolTip.SetToolTip(this.OK_Button, "Accept the changes, close this screen");
        this.OK_Button.UseVisualStyleBackColor = true;
        this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
        // 
        // Buttons_FlowLayoutPanel
        // 
        this.Buttons_FlowLayoutPanel.AutoSize = true;
        this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
        this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
        this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 219);
        this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(414, 36);
        this.Buttons_FlowLayoutPanel.TabIndex = 3;
        this.Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Main_TableLayoutPanel.ColumnCount = 1;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.Controls.Add(this.KFI_GroupBox, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
        this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 2;
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.Size = new System.Drawing.Size(420, 258);
        this.Main_TableLayoutPanel.TabIndex = 4;
        // 
        // JobAdvancedSettings_Form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ClientSize = new System.Drawing.Size(420, 258);
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(426, 208);
        this.Name = "JobAdvancedSettings_Form";
        this.Text = "Advanced Settings";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JobAdvancedSettings_Form_FormClosing);
        this.Load += new System.EventHandler(this.JobAdvancedSettings_Form_Load);
        this.KFI_GroupBox.ResumeLayout(false);
        this.KFI_GroupBox.PerformLayout();
        this.KFI_TableLayoutPanel.ResumeLayout(false);
        this.KFI_TableLayoutPanel.PerformLayout();
        this.SelectKFI_FlowLayoutPanel.ResumeLayout(false);
        this.SelectKFI_FlowLayoutPanel.PerformLayout();
        this.flowLayoutPanel1.ResumeLayout(false);
        this.flowLayoutPanel1.PerformLayout();
        this.flowLayoutPanel2.ResumeLayout(false);
        this.flowLayoutPanel2.PerformLayout();
        this.Buttons_FlowLayoutPanel.ResumeLayout(false);
        this.Buttons_FlowLayoutPanel.PerformLayout();
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
    private System.Windows.Forms.GroupBox KFI_GroupBox;
    private System.Windows.Forms.CheckBox AllowChangeOfKFI_CheckBox;
    private System.Windows.Forms.FlowLayoutPanel SelectKFI_FlowLayoutPanel;
    private System.Windows.Forms.Label SelectKFIFromJobBarcode_Label;
    private System.Windows.Forms.ComboBox SelectKFIFromJobBarcode_ComboBox;
    private System.Windows.Forms.CheckBox OverrideKFIFieldProcessing_CheckBox;
    private System.Windows.Forms.CheckBox IgnoreUploadConnector_CheckBox;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.ToolTip Form_ToolTip;
    private System.Windows.Forms.TableLayoutPanel KFI_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Button SelectAvailableKfiNames_Button;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.Label DefaultKfi_Label;
    private System.Windows.Forms.ComboBox DefaultKfiWhen_ComboBox;
}
