namespace PriraTor.Connectors.DocuShare.UI.Forms;

partial class SaveAction_Form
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveAction_Form));
        Main_GroupBox = new System.Windows.Forms.GroupBox();
        Options_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        AppendFile_RadioButton = new System.Windows.Forms.RadioButton();
        PrependFile_RadioButton = new System.Windows.Forms.RadioButton();
        ReplaceFile_RadioButton = new System.Windows.Forms.RadioButton();
        UpdateExistingFile_Label = new System.Windows.Forms.Label();
        CreateCollection_RadioButton = new System.Windows.Forms.RadioButton();
        ExistingCollection_RadioButton = new System.Windows.Forms.RadioButton();
        CreateNewFile_Label = new System.Windows.Forms.Label();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        OK_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        toolTip1 = new System.Windows.Forms.ToolTip();
        Main_GroupBox.SuspendLayout();
        Options_TableLayoutPanel.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // Main_GroupBox
        // 
        Main_GroupBox.AutoSize = true;
        Main_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.SetColumnSpan(Main_GroupBox, 3);
        Main_GroupBox.Controls.Add(Options_TableLayoutPanel);
        Main_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_GroupBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Main_GroupBox.Location = new System.Drawing.Point(6, 6);
        Main_GroupBox.Name = "Main_GroupBox";
        Main_GroupBox.Size = new System.Drawing.Size(382, 224);
        Main_GroupBox.TabIndex = 0;
        Main_GroupBox.TabStop = false;
        Main_GroupBox.Text = "Choose 1 of the following options:";
        // 
        // Options_TableLayoutPanel
        // 
        Options_TableLayoutPanel.AutoSize = true;
        Options_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Options_TableLayoutPanel.ColumnCount = 1;
        Options_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Options_TableLayoutPanel.Controls.Add(AppendFile_RadioButton, 0, 7);
        Options_TableLayoutPanel.Controls.Add(PrependFile_RadioButton, 0, 6);
        Options_TableLayoutPanel.Controls.Add(ReplaceFile_RadioButton, 0, 5);
        Options_TableLayoutPanel.Controls.Add(UpdateExistingFile_Label, 0, 4);
        Options_TableLayoutPanel.Controls.Add(CreateCollection_RadioButton, 0, 2);
        Options_TableLayoutPanel.Controls.Add(ExistingCollection_RadioButton, 0, 1);
        Options_TableLayoutPanel.Controls.Add(CreateNewFile_Label, 0, 0);
        Options_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Options_TableLayoutPanel.Location = new System.Drawing.Point(3, 19);
        Options_TableLayoutPanel.Name = "Options_TableLayoutPanel";
        Options_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
        Options_TableLayoutPanel.RowCount = 8;
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Options_TableLayoutPanel.Size = new System.Drawing.Size(376, 202);
        Options_TableLayoutPanel.TabIndex = 1;
        // 
        // AppendFile_RadioButton
        // 
        AppendFile_RadioButton.AutoSize = true;
        AppendFile_RadioButton.Location = new System.Drawing.Point(6, 146);
        AppendFile_RadioButton.Name = "AppendFile_RadioButton";
        AppendFile_RadioButton.Size = new System.Drawing.Size(316, 19);
        AppendFile_RadioButton.TabIndex = 6;
        AppendFile_RadioButton.TabStop = true;
        AppendFile_RadioButton.Text = "Create new version by appending to an existing version";
        toolTip1.SetToolTip(AppendFile_RadioButton, "Append file to an existing DocuShare File");
        AppendFile_RadioButton.UseVisualStyleBackColor = true;
        AppendFile_RadioButton.CheckedChanged += BrowseActionChanged;
        // 
        // PrependFile_RadioButton
        // 
        PrependFile_RadioButton.AutoSize = true;
        PrependFile_RadioButton.Location = new System.Drawing.Point(6, 121);
        PrependFile_RadioButton.Name = "PrependFile_RadioButton";
        PrependFile_RadioButton.Size = new System.Drawing.Size(320, 19);
        PrependFile_RadioButton.TabIndex = 5;
        PrependFile_RadioButton.TabStop = true;
        PrependFile_RadioButton.Text = "Create new version by prepending to an existing version";
        toolTip1.SetToolTip(PrependFile_RadioButton, "Prepend file to an existing Docushare File");
        PrependFile_RadioButton.UseVisualStyleBackColor = true;
        PrependFile_RadioButton.CheckedChanged += BrowseActionChanged;
        // 
        // ReplaceFile_RadioButton
        // 
        ReplaceFile_RadioButton.AutoSize = true;
        ReplaceFile_RadioButton.Location = new System.Drawing.Point(6, 96);
        ReplaceFile_RadioButton.Name = "ReplaceFile_RadioButton";
        ReplaceFile_RadioButton.Size = new System.Drawing.Size(294, 19);
        ReplaceFile_RadioButton.TabIndex = 4;
        ReplaceFile_RadioButton.TabStop = true;
        ReplaceFile_RadioButton.Text = "Create new version by replacing an existing version";
        toolTip1.SetToolTip(ReplaceFile_RadioButton, "Replace an existing DocuShare File with a new version");
        ReplaceFile_RadioButton.UseVisualStyleBackColor = true;
        ReplaceFile_RadioButton.CheckedChanged += BrowseActionChanged;
        // 
        // UpdateExistingFile_Label
        // 
        UpdateExistingFile_Label.AutoSize = true;
        UpdateExistingFile_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
        UpdateExistingFile_Label.Location = new System.Drawing.Point(6, 68);
        UpdateExistingFile_Label.Name = "UpdateExistingFile_Label";
        UpdateExistingFile_Label.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
        UpdateExistingFile_Label.Size = new System.Drawing.Size(113, 25);
        UpdateExistingFile_Label.TabIndex = 3;
        UpdateExistingFile_Label.Text = "Update Existing File:";
        // 
        // CreateCollection_RadioButton
        // 
        CreateCollection_RadioButton.AutoSize = true;
        CreateCollection_RadioButton.Location = new System.Drawing.Point(6, 46);
        CreateCollection_RadioButton.Name = "CreateCollection_RadioButton";
        CreateCollection_RadioButton.Size = new System.Drawing.Size(270, 19);
        CreateCollection_RadioButton.TabIndex = 2;
        CreateCollection_RadioButton.TabStop = true;
        CreateCollection_RadioButton.Text = "Create new file in an existing or new collection";
        toolTip1.SetToolTip(CreateCollection_RadioButton, "Create a new file in a DocuShare Collection, allows new folder creation");
        CreateCollection_RadioButton.UseVisualStyleBackColor = true;
        CreateCollection_RadioButton.CheckedChanged += BrowseActionChanged;
        // 
        // ExistingCollection_RadioButton
        // 
        ExistingCollection_RadioButton.AutoSize = true;
        ExistingCollection_RadioButton.Location = new System.Drawing.Point(6, 21);
        ExistingCollection_RadioButton.Name = "ExistingCollection_RadioButton";
        ExistingCollection_RadioButton.Size = new System.Drawing.Size(257, 19);
        ExistingCollection_RadioButton.TabIndex = 1;
        ExistingCollection_RadioButton.TabStop = true;
        ExistingCollection_RadioButton.Text = "Create new file in an existing collection only";
        toolTip1.SetToolTip(ExistingCollection_RadioButton, "Create a new file in an existing DocuShare Collection");
        ExistingCollection_RadioButton.UseVisualStyleBackColor = true;
        ExistingCollection_RadioButton.CheckedChanged += BrowseActionChanged;
        // 
        // CreateNewFile_Label
        // 
        CreateNewFile_Label.AutoSize = true;
        CreateNewFile_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 0);
        CreateNewFile_Label.Location = new System.Drawing.Point(6, 3);
        CreateNewFile_Label.Name = "CreateNewFile_Label";
        CreateNewFile_Label.Size = new System.Drawing.Size(92, 15);
        CreateNewFile_Label.TabIndex = 0;
        CreateNewFile_Label.Text = "Create New File:";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.ColumnCount = 3;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.Controls.Add(Main_GroupBox, 0, 0);
        tableLayoutPanel1.Controls.Add(OK_Button, 1, 1);
        tableLayoutPanel1.Controls.Add(Cancel_Button, 2, 1);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
        tableLayoutPanel1.RowCount = 2;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.Size = new System.Drawing.Size(394, 272);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // OK_Button
        // 
        OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(222, 236);
        OK_Button.MinimumSize = new System.Drawing.Size(80, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(80, 30);
        OK_Button.TabIndex = 1;
        OK_Button.Text = "&Next";
        toolTip1.SetToolTip(OK_Button, "Advance to the next DocuShare screen");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new System.Drawing.Point(308, 236);
        Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(80, 30);
        Cancel_Button.TabIndex = 2;
        Cancel_Button.Text = "&Cancel";
        toolTip1.SetToolTip(Cancel_Button, "Abort the DocuShare Browse action, return to PriraTor");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // SaveAction_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoSize = true;
        ClientSize = new System.Drawing.Size(394, 272);
        Controls.Add(tableLayoutPanel1);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(400, 300);
        Name = "SaveAction_Form";
        Text = "Save To DocuShare";
        Main_GroupBox.ResumeLayout(false);
        Main_GroupBox.PerformLayout();
        Options_TableLayoutPanel.ResumeLayout(false);
        Options_TableLayoutPanel.PerformLayout();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.GroupBox Main_GroupBox;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label CreateNewFile_Label;
    private System.Windows.Forms.Label UpdateExistingFile_Label;
    private System.Windows.Forms.RadioButton ExistingCollection_RadioButton;
    private System.Windows.Forms.RadioButton CreateCollection_RadioButton;
    private System.Windows.Forms.RadioButton ReplaceFile_RadioButton;
    private System.Windows.Forms.RadioButton PrependFile_RadioButton;
    private System.Windows.Forms.RadioButton AppendFile_RadioButton;
    private System.Windows.Forms.TableLayoutPanel Options_TableLayoutPanel;
}
