namespace PriraTor.Desktop.Kfis.UI.WinForms
{
  partial class KfiDuplicateZones_Form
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiDuplicateZones_Form));
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            CopyZonesFrom_Label = new System.Windows.Forms.Label();
            CopyZonesTo_Label = new System.Windows.Forms.Label();
            ZonesToDuplicate_GroupBox = new System.Windows.Forms.GroupBox();
            ZonesToDuplicate_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            SelectedZones_RadioButton = new System.Windows.Forms.RadioButton();
            AllZones_RadioButton = new System.Windows.Forms.RadioButton();
            ZoneTypes_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Fields_CheckBox = new System.Windows.Forms.CheckBox();
            OMRGroups_CheckBox = new System.Windows.Forms.CheckBox();
            RegistrationPoints_CheckBox = new System.Windows.Forms.CheckBox();
            OmitZones_CheckBox = new System.Windows.Forms.CheckBox();
            SelectedTypes_RadioButton = new System.Windows.Forms.RadioButton();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Cancel_Button = new System.Windows.Forms.Button();
            OK_Button = new System.Windows.Forms.Button();
            CopyZonesFromPage_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            CopyZonesToPage_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            IncludeHiddenZones_CheckBox = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            CopyFromTemplate_ComboBox = new System.Windows.Forms.ComboBox();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel.SuspendLayout();
            ZonesToDuplicate_GroupBox.SuspendLayout();
            ZonesToDuplicate_TableLayoutPanel.SuspendLayout();
            ZoneTypes_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)CopyZonesFromPage_NumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)CopyZonesToPage_NumericUpDown).BeginInit();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 2;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(CopyZonesFrom_Label, 0, 2);
            Main_TableLayoutPanel.Controls.Add(CopyZonesTo_Label, 0, 3);
            Main_TableLayoutPanel.Controls.Add(ZonesToDuplicate_GroupBox, 0, 4);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 7);
            Main_TableLayoutPanel.Controls.Add(CopyZonesFromPage_NumericUpDown, 1, 2);
            Main_TableLayoutPanel.Controls.Add(CopyZonesToPage_NumericUpDown, 1, 3);
            Main_TableLayoutPanel.Controls.Add(IncludeHiddenZones_CheckBox, 0, 6);
            Main_TableLayoutPanel.Controls.Add(label1, 0, 0);
            Main_TableLayoutPanel.Controls.Add(CopyFromTemplate_ComboBox, 0, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            Main_TableLayoutPanel.RowCount = 8;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(265, 384);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // CopyZonesFrom_Label
            // 
            CopyZonesFrom_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            CopyZonesFrom_Label.AutoSize = true;
            CopyZonesFrom_Label.Location = new System.Drawing.Point(10, 60);
            CopyZonesFrom_Label.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            CopyZonesFrom_Label.Name = "CopyZonesFrom_Label";
            CopyZonesFrom_Label.Size = new System.Drawing.Size(135, 15);
            CopyZonesFrom_Label.TabIndex = 0;
            CopyZonesFrom_Label.Text = "Copy Zones From Page";
            // 
            // CopyZonesTo_Label
            // 
            CopyZonesTo_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            CopyZonesTo_Label.AutoSize = true;
            CopyZonesTo_Label.Location = new System.Drawing.Point(10, 87);
            CopyZonesTo_Label.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            CopyZonesTo_Label.Name = "CopyZonesTo_Label";
            CopyZonesTo_Label.Size = new System.Drawing.Size(120, 15);
            CopyZonesTo_Label.TabIndex = 2;
            CopyZonesTo_Label.Text = "Copy Zones To Page";
            // 
            // ZonesToDuplicate_GroupBox
            // 
            ZonesToDuplicate_GroupBox.AutoSize = true;
            ZonesToDuplicate_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(ZonesToDuplicate_GroupBox, 2);
            ZonesToDuplicate_GroupBox.Controls.Add(ZonesToDuplicate_TableLayoutPanel);
            ZonesToDuplicate_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ZonesToDuplicate_GroupBox.Location = new System.Drawing.Point(3, 111);
            ZonesToDuplicate_GroupBox.Name = "ZonesToDuplicate_GroupBox";
            ZonesToDuplicate_GroupBox.Size = new System.Drawing.Size(259, 203);
            ZonesToDuplicate_GroupBox.TabIndex = 4;
            ZonesToDuplicate_GroupBox.TabStop = false;
            ZonesToDuplicate_GroupBox.Text = "Zones To Duplicate";
            // 
            // ZonesToDuplicate_TableLayoutPanel
            // 
            ZonesToDuplicate_TableLayoutPanel.AutoSize = true;
            ZonesToDuplicate_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZonesToDuplicate_TableLayoutPanel.ColumnCount = 1;
            ZonesToDuplicate_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ZonesToDuplicate_TableLayoutPanel.Controls.Add(SelectedZones_RadioButton, 0, 0);
            ZonesToDuplicate_TableLayoutPanel.Controls.Add(AllZones_RadioButton, 0, 1);
            ZonesToDuplicate_TableLayoutPanel.Controls.Add(ZoneTypes_FlowLayoutPanel, 0, 2);
            ZonesToDuplicate_TableLayoutPanel.Controls.Add(SelectedTypes_RadioButton, 0, 2);
            ZonesToDuplicate_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZonesToDuplicate_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ZonesToDuplicate_TableLayoutPanel.Name = "ZonesToDuplicate_TableLayoutPanel";
            ZonesToDuplicate_TableLayoutPanel.RowCount = 4;
            ZonesToDuplicate_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZonesToDuplicate_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZonesToDuplicate_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZonesToDuplicate_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ZonesToDuplicate_TableLayoutPanel.Size = new System.Drawing.Size(253, 183);
            ZonesToDuplicate_TableLayoutPanel.TabIndex = 0;
            // 
            // SelectedZones_RadioButton
            // 
            SelectedZones_RadioButton.AutoSize = true;
            SelectedZones_RadioButton.Location = new System.Drawing.Point(3, 3);
            SelectedZones_RadioButton.Name = "SelectedZones_RadioButton";
            SelectedZones_RadioButton.Size = new System.Drawing.Size(137, 19);
            SelectedZones_RadioButton.TabIndex = 0;
            SelectedZones_RadioButton.TabStop = true;
            SelectedZones_RadioButton.Text = "Selected Zones Only";
            Main_ToolTip.SetToolTip(SelectedZones_RadioButton, "Only duplicate zones that are currently selected");
            SelectedZones_RadioButton.UseVisualStyleBackColor = true;
            SelectedZones_RadioButton.CheckedChanged += SelectedZones_RadioButton_CheckedChanged;
            // 
            // AllZones_RadioButton
            // 
            AllZones_RadioButton.AutoSize = true;
            AllZones_RadioButton.Location = new System.Drawing.Point(3, 28);
            AllZones_RadioButton.Name = "AllZones_RadioButton";
            AllZones_RadioButton.Size = new System.Drawing.Size(75, 19);
            AllZones_RadioButton.TabIndex = 1;
            AllZones_RadioButton.TabStop = true;
            AllZones_RadioButton.Text = "All Zones";
            Main_ToolTip.SetToolTip(AllZones_RadioButton, "Duplicate all zones from the source page to the destination page");
            AllZones_RadioButton.UseVisualStyleBackColor = true;
            AllZones_RadioButton.CheckedChanged += AllZones_RadioButton_CheckedChanged;
            // 
            // ZoneTypes_FlowLayoutPanel
            // 
            ZoneTypes_FlowLayoutPanel.AutoSize = true;
            ZoneTypes_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneTypes_FlowLayoutPanel.Controls.Add(Fields_CheckBox);
            ZoneTypes_FlowLayoutPanel.Controls.Add(OMRGroups_CheckBox);
            ZoneTypes_FlowLayoutPanel.Controls.Add(RegistrationPoints_CheckBox);
            ZoneTypes_FlowLayoutPanel.Controls.Add(OmitZones_CheckBox);
            ZoneTypes_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneTypes_FlowLayoutPanel.Enabled = false;
            ZoneTypes_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            ZoneTypes_FlowLayoutPanel.Location = new System.Drawing.Point(3, 78);
            ZoneTypes_FlowLayoutPanel.Name = "ZoneTypes_FlowLayoutPanel";
            ZoneTypes_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            ZoneTypes_FlowLayoutPanel.Size = new System.Drawing.Size(247, 102);
            ZoneTypes_FlowLayoutPanel.TabIndex = 2;
            ZoneTypes_FlowLayoutPanel.WrapContents = false;
            // 
            // Fields_CheckBox
            // 
            Fields_CheckBox.AutoSize = true;
            Fields_CheckBox.Location = new System.Drawing.Point(33, 3);
            Fields_CheckBox.Name = "Fields_CheckBox";
            Fields_CheckBox.Size = new System.Drawing.Size(59, 19);
            Fields_CheckBox.TabIndex = 1;
            Fields_CheckBox.Text = "Fields";
            Main_ToolTip.SetToolTip(Fields_CheckBox, "Onle duplicate Data zones");
            Fields_CheckBox.UseVisualStyleBackColor = true;
            Fields_CheckBox.CheckedChanged += Fields_CheckBox_CheckedChanged;
            // 
            // OMRGroups_CheckBox
            // 
            OMRGroups_CheckBox.AutoSize = true;
            OMRGroups_CheckBox.Location = new System.Drawing.Point(33, 28);
            OMRGroups_CheckBox.Name = "OMRGroups_CheckBox";
            OMRGroups_CheckBox.Size = new System.Drawing.Size(98, 19);
            OMRGroups_CheckBox.TabIndex = 2;
            OMRGroups_CheckBox.Text = "OMR Groups";
            Main_ToolTip.SetToolTip(OMRGroups_CheckBox, "Onle duplicate Group zones");
            OMRGroups_CheckBox.UseVisualStyleBackColor = true;
            OMRGroups_CheckBox.CheckedChanged += OMRGroups_CheckBox_CheckedChanged;
            // 
            // RegistrationPoints_CheckBox
            // 
            RegistrationPoints_CheckBox.AutoSize = true;
            RegistrationPoints_CheckBox.Location = new System.Drawing.Point(33, 53);
            RegistrationPoints_CheckBox.Name = "RegistrationPoints_CheckBox";
            RegistrationPoints_CheckBox.Size = new System.Drawing.Size(129, 19);
            RegistrationPoints_CheckBox.TabIndex = 3;
            RegistrationPoints_CheckBox.Text = "Registration Points";
            Main_ToolTip.SetToolTip(RegistrationPoints_CheckBox, "Onle duplicate Rego Points");
            RegistrationPoints_CheckBox.UseVisualStyleBackColor = true;
            RegistrationPoints_CheckBox.CheckedChanged += RegistrationPoints_CheckBox_CheckedChanged;
            // 
            // OmitZones_CheckBox
            // 
            OmitZones_CheckBox.AutoSize = true;
            OmitZones_CheckBox.Location = new System.Drawing.Point(33, 78);
            OmitZones_CheckBox.Name = "OmitZones_CheckBox";
            OmitZones_CheckBox.Size = new System.Drawing.Size(89, 19);
            OmitZones_CheckBox.TabIndex = 4;
            OmitZones_CheckBox.Text = "Omit Zones";
            Main_ToolTip.SetToolTip(OmitZones_CheckBox, "Onle duplicate Omit zones");
            OmitZones_CheckBox.UseVisualStyleBackColor = true;
            OmitZones_CheckBox.CheckedChanged += OmitZones_CheckBox_CheckedChanged;
            // 
            // SelectedTypes_RadioButton
            // 
            SelectedTypes_RadioButton.AutoSize = true;
            SelectedTypes_RadioButton.Location = new System.Drawing.Point(3, 53);
            SelectedTypes_RadioButton.Name = "SelectedTypes_RadioButton";
            SelectedTypes_RadioButton.Size = new System.Drawing.Size(139, 19);
            SelectedTypes_RadioButton.TabIndex = 3;
            SelectedTypes_RadioButton.TabStop = true;
            SelectedTypes_RadioButton.Text = "Selected Zone Types";
            Main_ToolTip.SetToolTip(SelectedTypes_RadioButton, "Only duplicate zones of the specifed type");
            SelectedTypes_RadioButton.UseVisualStyleBackColor = true;
            SelectedTypes_RadioButton.CheckedChanged += SelectedTypes_RadioButton_CheckedChanged;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 345);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(259, 36);
            Buttons_FlowLayoutPanel.TabIndex = 5;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(166, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(90, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(90, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Close the form without accepting changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK_Button.Location = new System.Drawing.Point(70, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(90, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(90, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Accept these settings and close the form");
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // CopyZonesFromPage_NumericUpDown
            // 
            CopyZonesFromPage_NumericUpDown.Location = new System.Drawing.Point(151, 57);
            CopyZonesFromPage_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            CopyZonesFromPage_NumericUpDown.Name = "CopyZonesFromPage_NumericUpDown";
            CopyZonesFromPage_NumericUpDown.Size = new System.Drawing.Size(54, 21);
            CopyZonesFromPage_NumericUpDown.TabIndex = 1;
            CopyZonesFromPage_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(CopyZonesFromPage_NumericUpDown, "Select the page number that the zones are to be copied from");
            CopyZonesFromPage_NumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // CopyZonesToPage_NumericUpDown
            // 
            CopyZonesToPage_NumericUpDown.Location = new System.Drawing.Point(151, 84);
            CopyZonesToPage_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            CopyZonesToPage_NumericUpDown.Name = "CopyZonesToPage_NumericUpDown";
            CopyZonesToPage_NumericUpDown.Size = new System.Drawing.Size(54, 21);
            CopyZonesToPage_NumericUpDown.TabIndex = 3;
            CopyZonesToPage_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            Main_ToolTip.SetToolTip(CopyZonesToPage_NumericUpDown, "Select the page number that the zones are to be copied to");
            CopyZonesToPage_NumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // IncludeHiddenZones_CheckBox
            // 
            IncludeHiddenZones_CheckBox.AutoSize = true;
            Main_TableLayoutPanel.SetColumnSpan(IncludeHiddenZones_CheckBox, 2);
            IncludeHiddenZones_CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            IncludeHiddenZones_CheckBox.Location = new System.Drawing.Point(3, 320);
            IncludeHiddenZones_CheckBox.Name = "IncludeHiddenZones_CheckBox";
            IncludeHiddenZones_CheckBox.Size = new System.Drawing.Size(259, 19);
            IncludeHiddenZones_CheckBox.TabIndex = 6;
            IncludeHiddenZones_CheckBox.Text = "Include Fields Without Fixed Zones";
            Main_ToolTip.SetToolTip(IncludeHiddenZones_CheckBox, "Duplicate all fields from the specified page, even if they have no co-ordinates defined");
            IncludeHiddenZones_CheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 10);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(66, 15);
            label1.TabIndex = 7;
            label1.Text = "Copy From";
            // 
            // CopyFromTemplate_ComboBox
            // 
            Main_TableLayoutPanel.SetColumnSpan(CopyFromTemplate_ComboBox, 2);
            CopyFromTemplate_ComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            CopyFromTemplate_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CopyFromTemplate_ComboBox.FormattingEnabled = true;
            CopyFromTemplate_ComboBox.Location = new System.Drawing.Point(3, 28);
            CopyFromTemplate_ComboBox.Name = "CopyFromTemplate_ComboBox";
            CopyFromTemplate_ComboBox.Size = new System.Drawing.Size(259, 23);
            CopyFromTemplate_ComboBox.TabIndex = 8;
            CopyFromTemplate_ComboBox.SelectedIndexChanged += CopyFromTemplate_ComboBox_SelectedIndexChanged;
            // 
            // KfiDuplicateZones_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(265, 384);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(278, 356);
            Name = "KfiDuplicateZones_Form";
            Text = "Duplicate Zones";
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ZonesToDuplicate_GroupBox.ResumeLayout(false);
            ZonesToDuplicate_GroupBox.PerformLayout();
            ZonesToDuplicate_TableLayoutPanel.ResumeLayout(false);
            ZonesToDuplicate_TableLayoutPanel.PerformLayout();
            ZoneTypes_FlowLayoutPanel.ResumeLayout(false);
            ZoneTypes_FlowLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)CopyZonesFromPage_NumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)CopyZonesToPage_NumericUpDown).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.Label CopyZonesFrom_Label;
    private System.Windows.Forms.Label CopyZonesTo_Label;
    private System.Windows.Forms.GroupBox ZonesToDuplicate_GroupBox;
    private System.Windows.Forms.TableLayoutPanel ZonesToDuplicate_TableLayoutPanel;
    private System.Windows.Forms.RadioButton SelectedZones_RadioButton;
    private System.Windows.Forms.RadioButton AllZones_RadioButton;
    private System.Windows.Forms.FlowLayoutPanel ZoneTypes_FlowLayoutPanel;
    private System.Windows.Forms.CheckBox Fields_CheckBox;
    private System.Windows.Forms.CheckBox OMRGroups_CheckBox;
    private System.Windows.Forms.CheckBox RegistrationPoints_CheckBox;
    private System.Windows.Forms.CheckBox OmitZones_CheckBox;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.NumericUpDown CopyZonesFromPage_NumericUpDown;
    private System.Windows.Forms.NumericUpDown CopyZonesToPage_NumericUpDown;
    private System.Windows.Forms.RadioButton SelectedTypes_RadioButton;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.CheckBox IncludeHiddenZones_CheckBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox CopyFromTemplate_ComboBox;
  }
}
