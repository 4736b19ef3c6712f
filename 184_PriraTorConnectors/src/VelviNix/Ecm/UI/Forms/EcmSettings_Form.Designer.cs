namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

partial class EcmSettings_Form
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EcmSettings_Form));
        GeneralSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        FileName_TextBox = new System.Windows.Forms.TextBox();
        OutputPath_Label = new System.Windows.Forms.Label();
        SaveAs_Button = new System.Windows.Forms.Button();
        Close_Button = new System.Windows.Forms.Button();
        Open_Button = new System.Windows.Forms.Button();
        SearchProfiles_GroupBox = new System.Windows.Forms.GroupBox();
        SearchProfiles_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        SearchProfiles_ListBox = new System.Windows.Forms.ListBox();
        AddProfile_Button = new System.Windows.Forms.Button();
        CopyProfile_Button = new System.Windows.Forms.Button();
        EditProfile_Button = new System.Windows.Forms.Button();
        DeleteProfile_Button = new System.Windows.Forms.Button();
        RenameProfile_Button = new System.Windows.Forms.Button();
        Main_ToolTip = new System.Windows.Forms.ToolTip(components);
        Save_Button = new System.Windows.Forms.Button();
        GeneralSettings_TableLayoutPanel.SuspendLayout();
        SearchProfiles_GroupBox.SuspendLayout();
        SearchProfiles_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // GeneralSettings_TableLayoutPanel
        // 
        GeneralSettings_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        GeneralSettings_TableLayoutPanel.ColumnCount = 2;
        GeneralSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        GeneralSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        GeneralSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        GeneralSettings_TableLayoutPanel.Controls.Add(FileName_TextBox, 1, 0);
        GeneralSettings_TableLayoutPanel.Controls.Add(OutputPath_Label, 0, 0);
        GeneralSettings_TableLayoutPanel.Location = new System.Drawing.Point(12, 12);
        GeneralSettings_TableLayoutPanel.Name = "GeneralSettings_TableLayoutPanel";
        GeneralSettings_TableLayoutPanel.RowCount = 1;
        GeneralSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        GeneralSettings_TableLayoutPanel.Size = new System.Drawing.Size(512, 36);
        GeneralSettings_TableLayoutPanel.TabIndex = 0;
        // 
        // FileName_TextBox
        // 
        FileName_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        FileName_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        FileName_TextBox.Location = new System.Drawing.Point(76, 4);
        FileName_TextBox.Name = "FileName_TextBox";
        FileName_TextBox.ReadOnly = true;
        FileName_TextBox.Size = new System.Drawing.Size(433, 27);
        FileName_TextBox.TabIndex = 1;
        // 
        // OutputPath_Label
        // 
        OutputPath_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        OutputPath_Label.AutoSize = true;
        OutputPath_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        OutputPath_Label.Location = new System.Drawing.Point(3, 8);
        OutputPath_Label.Name = "OutputPath_Label";
        OutputPath_Label.Size = new System.Drawing.Size(67, 20);
        OutputPath_Label.TabIndex = 0;
        OutputPath_Label.Text = "File Path:";
        // 
        // SaveAs_Button
        // 
        SaveAs_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        SaveAs_Button.AutoSize = true;
        SaveAs_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SaveAs_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        SaveAs_Button.Location = new System.Drawing.Point(307, 390);
        SaveAs_Button.MinimumSize = new System.Drawing.Size(105, 35);
        SaveAs_Button.Name = "SaveAs_Button";
        SaveAs_Button.Size = new System.Drawing.Size(105, 35);
        SaveAs_Button.TabIndex = 2;
        SaveAs_Button.Text = "Save As";
        Main_ToolTip.SetToolTip(SaveAs_Button, "Save the current settings to a new file path");
        SaveAs_Button.UseVisualStyleBackColor = true;
        SaveAs_Button.Click += new System.EventHandler(SaveAs_Button_Click);
        // 
        // Close_Button
        // 
        Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Close_Button.Location = new System.Drawing.Point(419, 390);
        Close_Button.MinimumSize = new System.Drawing.Size(105, 35);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(105, 35);
        Close_Button.TabIndex = 3;
        Close_Button.Text = "&Close";
        Close_Button.UseVisualStyleBackColor = true;
        Close_Button.Click += new System.EventHandler(Cancel_Button_Click);
        // 
        // Open_Button
        // 
        Open_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        Open_Button.AutoSize = true;
        Open_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Open_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Open_Button.Location = new System.Drawing.Point(85, 391);
        Open_Button.MinimumSize = new System.Drawing.Size(105, 35);
        Open_Button.Name = "Open_Button";
        Open_Button.Size = new System.Drawing.Size(105, 35);
        Open_Button.TabIndex = 5;
        Open_Button.Text = "&Open";
        Main_ToolTip.SetToolTip(Open_Button, "Open an existing settings file");
        Open_Button.UseVisualStyleBackColor = true;
        Open_Button.Click += new System.EventHandler(Open_Button_Click);
        // 
        // SearchProfiles_GroupBox
        // 
        SearchProfiles_GroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        SearchProfiles_GroupBox.Controls.Add(SearchProfiles_TableLayoutPanel);
        SearchProfiles_GroupBox.Location = new System.Drawing.Point(12, 54);
        SearchProfiles_GroupBox.Name = "SearchProfiles_GroupBox";
        SearchProfiles_GroupBox.Size = new System.Drawing.Size(514, 330);
        SearchProfiles_GroupBox.TabIndex = 0;
        SearchProfiles_GroupBox.TabStop = false;
        SearchProfiles_GroupBox.Text = "Search Profiles";
        // 
        // SearchProfiles_TableLayoutPanel
        // 
        SearchProfiles_TableLayoutPanel.ColumnCount = 2;
        SearchProfiles_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
        SearchProfiles_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        SearchProfiles_TableLayoutPanel.Controls.Add(SearchProfiles_ListBox, 0, 0);
        SearchProfiles_TableLayoutPanel.Controls.Add(AddProfile_Button, 1, 0);
        SearchProfiles_TableLayoutPanel.Controls.Add(CopyProfile_Button, 1, 1);
        SearchProfiles_TableLayoutPanel.Controls.Add(EditProfile_Button, 1, 2);
        SearchProfiles_TableLayoutPanel.Controls.Add(DeleteProfile_Button, 1, 4);
        SearchProfiles_TableLayoutPanel.Controls.Add(RenameProfile_Button, 1, 3);
        SearchProfiles_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        SearchProfiles_TableLayoutPanel.Location = new System.Drawing.Point(3, 23);
        SearchProfiles_TableLayoutPanel.Name = "SearchProfiles_TableLayoutPanel";
        SearchProfiles_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
        SearchProfiles_TableLayoutPanel.RowCount = 5;
        SearchProfiles_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SearchProfiles_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SearchProfiles_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SearchProfiles_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SearchProfiles_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SearchProfiles_TableLayoutPanel.Size = new System.Drawing.Size(508, 304);
        SearchProfiles_TableLayoutPanel.TabIndex = 0;
        // 
        // SearchProfiles_ListBox
        // 
        SearchProfiles_ListBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SearchProfiles_ListBox.FormattingEnabled = true;
        SearchProfiles_ListBox.ItemHeight = 20;
        SearchProfiles_ListBox.Location = new System.Drawing.Point(6, 6);
        SearchProfiles_ListBox.Name = "SearchProfiles_ListBox";
        SearchProfiles_TableLayoutPanel.SetRowSpan(SearchProfiles_ListBox, 5);
        SearchProfiles_ListBox.Size = new System.Drawing.Size(244, 292);
        SearchProfiles_ListBox.TabIndex = 4;
        SearchProfiles_ListBox.SelectedIndexChanged += new System.EventHandler(SearchProfiles_ListBox_SelectedIndexChanged);
        // 
        // AddProfile_Button
        // 
        AddProfile_Button.AutoSize = true;
        AddProfile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        AddProfile_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        AddProfile_Button.Location = new System.Drawing.Point(256, 6);
        AddProfile_Button.MinimumSize = new System.Drawing.Size(105, 35);
        AddProfile_Button.Name = "AddProfile_Button";
        AddProfile_Button.Size = new System.Drawing.Size(105, 35);
        AddProfile_Button.TabIndex = 5;
        AddProfile_Button.Text = "Add";
        AddProfile_Button.UseVisualStyleBackColor = true;
        AddProfile_Button.Click += new System.EventHandler(AddProfile_Button_Click);
        // 
        // CopyProfile_Button
        // 
        CopyProfile_Button.AutoSize = true;
        CopyProfile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        CopyProfile_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        CopyProfile_Button.Location = new System.Drawing.Point(256, 47);
        CopyProfile_Button.MinimumSize = new System.Drawing.Size(105, 35);
        CopyProfile_Button.Name = "CopyProfile_Button";
        CopyProfile_Button.Size = new System.Drawing.Size(105, 35);
        CopyProfile_Button.TabIndex = 6;
        CopyProfile_Button.Text = "Copy";
        CopyProfile_Button.UseVisualStyleBackColor = true;
        CopyProfile_Button.Click += new System.EventHandler(CopyProfile_Button_Click);
        // 
        // EditProfile_Button
        // 
        EditProfile_Button.AutoSize = true;
        EditProfile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        EditProfile_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        EditProfile_Button.Location = new System.Drawing.Point(256, 88);
        EditProfile_Button.MinimumSize = new System.Drawing.Size(105, 35);
        EditProfile_Button.Name = "EditProfile_Button";
        EditProfile_Button.Size = new System.Drawing.Size(105, 35);
        EditProfile_Button.TabIndex = 9;
        EditProfile_Button.Text = "Edit";
        EditProfile_Button.UseVisualStyleBackColor = true;
        EditProfile_Button.Click += new System.EventHandler(EditProfile_Button_Click);
        // 
        // DeleteProfile_Button
        // 
        DeleteProfile_Button.AutoSize = true;
        DeleteProfile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        DeleteProfile_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        DeleteProfile_Button.Location = new System.Drawing.Point(256, 170);
        DeleteProfile_Button.MinimumSize = new System.Drawing.Size(105, 35);
        DeleteProfile_Button.Name = "DeleteProfile_Button";
        DeleteProfile_Button.Size = new System.Drawing.Size(105, 35);
        DeleteProfile_Button.TabIndex = 8;
        DeleteProfile_Button.Text = "Delete";
        DeleteProfile_Button.UseVisualStyleBackColor = true;
        DeleteProfile_Button.Click += new System.EventHandler(DeleteProfile_Button_Click);
        // 
        // RenameProfile_Button
        // 
        RenameProfile_Button.AutoSize = true;
        RenameProfile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        RenameProfile_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        RenameProfile_Button.Location = new System.Drawing.Point(256, 129);
        RenameProfile_Button.MinimumSize = new System.Drawing.Size(105, 35);
        RenameProfile_Button.Name = "RenameProfile_Button";
        RenameProfile_Button.Size = new System.Drawing.Size(105, 35);
        RenameProfile_Button.TabIndex = 7;
        RenameProfile_Button.Text = "Rename";
        RenameProfile_Button.UseVisualStyleBackColor = true;
        RenameProfile_Button.Click += new System.EventHandler(RenameProfile_Button_Click);
        // 
        // Save_Button
        // 
        Save_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        Save_Button.AutoSize = true;
        Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Save_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Save_Button.Location = new System.Drawing.Point(196, 391);
        Save_Button.MinimumSize = new System.Drawing.Size(105, 35);
        Save_Button.Name = "Save_Button";
        Save_Button.Size = new System.Drawing.Size(105, 35);
        Save_Button.TabIndex = 7;
        Save_Button.Text = "&Save";
        Main_ToolTip.SetToolTip(Save_Button, "Save the current settings to file");
        Save_Button.UseVisualStyleBackColor = true;
        Save_Button.Click += new System.EventHandler(Save_Button_Click);
        // 
        // EcmSettings_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        CancelButton = Close_Button;
        ClientSize = new System.Drawing.Size(538, 438);
        Controls.Add(SearchProfiles_GroupBox);
        Controls.Add(Save_Button);
        Controls.Add(GeneralSettings_TableLayoutPanel);
        Controls.Add(Open_Button);
        Controls.Add(Close_Button);
        Controls.Add(SaveAs_Button);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimumSize = new System.Drawing.Size(522, 47);
        Name = "EcmSettings_Form";
        Text = "VelviNix ECM Settings";
        Shown += new System.EventHandler(GetDocumentSchema_Form_Shown);
        GeneralSettings_TableLayoutPanel.ResumeLayout(false);
        GeneralSettings_TableLayoutPanel.PerformLayout();
        SearchProfiles_GroupBox.ResumeLayout(false);
        SearchProfiles_TableLayoutPanel.ResumeLayout(false);
        SearchProfiles_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel GeneralSettings_TableLayoutPanel;
    private System.Windows.Forms.Label OutputPath_Label;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.Button SaveAs_Button;
    private System.Windows.Forms.TextBox FileName_TextBox;
    private System.Windows.Forms.Button Open_Button;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.GroupBox SearchProfiles_GroupBox;
    private System.Windows.Forms.TableLayoutPanel SearchProfiles_TableLayoutPanel;
    private System.Windows.Forms.ListBox SearchProfiles_ListBox;
    private System.Windows.Forms.Button AddProfile_Button;
    private System.Windows.Forms.Button CopyProfile_Button;
    private System.Windows.Forms.Button EditProfile_Button;
    private System.Windows.Forms.Button DeleteProfile_Button;
    private System.Windows.Forms.Button RenameProfile_Button;
    private System.Windows.Forms.Button Save_Button;
}
