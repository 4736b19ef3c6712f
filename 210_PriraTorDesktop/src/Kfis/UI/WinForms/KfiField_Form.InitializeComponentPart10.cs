/*
 * Lays out the data, list and grid-settings controls and wires their event handlers.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
internal partial class KfiField_Form : PriraTor.Desktop.UI.WinForms.FenveTia
{
    /// <summary>
    /// Every control field must already be created, since this only sets properties.
    /// </summary>
    private void InitializeComponentPart10()
    {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiField_Form));
        this.DataUpper_RadioButton.Name = "DataUpper_RadioButton";
        this.DataUpper_RadioButton.Size = new System.Drawing.Size(59, 19);
        this.DataUpper_RadioButton.TabIndex = 2;
        this.DataUpper_RadioButton.TabStop = true;
        this.DataUpper_RadioButton.Text = "Upper";
        this.Main_ToolTip.SetToolTip(this.DataUpper_RadioButton, "Convert input values to upper case");
        DataUpper_RadioButton.UseVisualStyleBackColor = true;
        // 
        // DataLower_RadioButton
        // 
        this.DataLower_RadioButton.Anchor = AnchorStyles.Left;
        this.DataLower_RadioButton.AutoSize = true;
        this.DataLower_RadioButton.Location = new System.Drawing.Point(173, 3);
        this.DataLower_RadioButton.Name = "DataLower_RadioButton";
        this.DataLower_RadioButton.Size = new System.Drawing.Size(59, 19);
        this.DataLower_RadioButton.TabIndex = 3;
        this.DataLower_RadioButton.TabStop = true;
        this.DataLower_RadioButton.Text = "Lower";
        this.Main_ToolTip.SetToolTip(this.DataLower_RadioButton, "Convert input values to lower case");
        this.DataLower_RadioButton.UseVisualStyleBackColor = true;
        // 
        // DataTitle_RadioButton
        // 
        this.DataTitle_RadioButton.Anchor = AnchorStyles.Left;
        this.DataTitle_RadioButton.AutoSize = true;
        this.DataTitle_RadioButton.Location = new System.Drawing.Point(238, 3);
        this.DataTitle_RadioButton.Name = "DataTitle_RadioButton";
        this.DataTitle_RadioButton.Size = new System.Drawing.Size(48, 19);
        this.DataTitle_RadioButton.TabIndex = 4;
        this.DataTitle_RadioButton.TabStop = true;
        this.DataTitle_RadioButton.Text = "Title";
        this.Main_ToolTip.SetToolTip(this.DataTitle_RadioButton, "Convert input values to title case");
        this.DataTitle_RadioButton.UseVisualStyleBackColor = true;
        // 
        // DataSentence_RadioButton
        // 
        this.DataSentence_RadioButton.Anchor = AnchorStyles.Left;
        this.DataSentence_RadioButton.AutoSize = true;
        this.DataSentence_RadioButton.Location = new System.Drawing.Point(292, 3);
        this.DataSentence_RadioButton.Name = "DataSentence_RadioButton";
        this.DataSentence_RadioButton.Size = new System.Drawing.Size(77, 19);
        this.DataSentence_RadioButton.TabIndex = 5;
        this.DataSentence_RadioButton.TabStop = true;
        this.DataSentence_RadioButton.Text = "Sentence";
        this.Main_ToolTip.SetToolTip(this.DataSentence_RadioButton, "Convert input values to sentence case");
        this.DataSentence_RadioButton.UseVisualStyleBackColor = true;
        // 
        // DataRangeFrom_Label
        // 
        this.DataRangeFrom_Label.Anchor = AnchorStyles.Left;
        this.DataRangeFrom_Label.AutoSize = true;
        this.DataRangeFrom_Label.Location = new System.Drawing.Point(3, 131);
        this.DataRangeFrom_Label.Name = "DataRangeFrom_Label";
        this.DataRangeFrom_Label.Size = new System.Drawing.Size(47, 15);
        this.DataRangeFrom_Label.TabIndex = 6;
        this.DataRangeFrom_Label.Text = "Range:";
        this.Main_ToolTip.SetToolTip(this.DataRangeFrom_Label, "Enter the from range");
        // 
        // DataMinimumLength_Label
        // 
        this.DataMinimumLength_Label.Anchor = AnchorStyles.Left;
        this.DataMinimumLength_Label.AutoSize = true;
        this.DataMinimumLength_Label.Location = new System.Drawing.Point(3, 104);
        this.DataMinimumLength_Label.Name = "DataMinimumLength_Label";
        this.DataMinimumLength_Label.Size = new System.Drawing.Size(104, 15);
        this.DataMinimumLength_Label.TabIndex = 2;
        this.DataMinimumLength_Label.Text = "Minimum Length:";
        this.Main_ToolTip.SetToolTip(this.DataMinimumLength_Label, "Enter the minimum field length");
        // 
        // DataMaximumLength_Label
        // 
        this.DataMaximumLength_Label.Anchor = AnchorStyles.Left;
        this.DataMaximumLength_Label.AutoSize = true;
        this.DataMaximumLength_Label.Location = new System.Drawing.Point(213, 104);
        this.DataMaximumLength_Label.Name = "DataMaximumLength_Label";
        this.DataMaximumLength_Label.Size = new System.Drawing.Size(107, 15);
        this.DataMaximumLength_Label.TabIndex = 4;
        this.DataMaximumLength_Label.Text = "Maximum Length:";
        // 
        // DataRangeTo_Label
        // 
        this.DataRangeTo_Label.Anchor = AnchorStyles.Left;
        this.DataRangeTo_Label.AutoSize = true;
        this.DataRangeTo_Label.Location = new System.Drawing.Point(213, 131);
        this.DataRangeTo_Label.Name = "DataRangeTo_Label";
        this.DataRangeTo_Label.Size = new System.Drawing.Size(24, 15);
        this.DataRangeTo_Label.TabIndex = 8;
        this.DataRangeTo_Label.Text = "To:";
        this.Main_ToolTip.SetToolTip(this.DataRangeTo_Label, "Enter the to range");
        // 
        // DataMinimumLength_TextBox
        // 
        this.DataMinimumLength_TextBox.Anchor = AnchorStyles.Left;
        this.DataMinimumLength_TextBox.Location = new System.Drawing.Point(113, 101);
        this.DataMinimumLength_TextBox.Name = "DataMinimumLength_TextBox";
        this.DataMinimumLength_TextBox.Size = new System.Drawing.Size(93, 21);
        this.DataMinimumLength_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.DataMinimumLength_TextBox, "Enter the minimum field length");
        this.DataMinimumLength_TextBox.KeyPress += this.DataMinimumLength_TextBox_KeyPress;
        // 
        // DataMaximumLength_TextBox
        // 
        this.DataMaximumLength_TextBox.Anchor = AnchorStyles.Left;
        this.DataMaximumLength_TextBox.Location = new System.Drawing.Point(326, 101);
        this.DataMaximumLength_TextBox.Name = "DataMaximumLength_TextBox";
        this.DataMaximumLength_TextBox.Size = new System.Drawing.Size(106, 21);
        this.DataMaximumLength_TextBox.TabIndex = 5;
        this.Main_ToolTip.SetToolTip(this.DataMaximumLength_TextBox, "Enter the maximum field length");
        this.DataMaximumLength_TextBox.KeyPress += this.DataMaximumLength_TextBox_KeyPress;
        // 
        // DataRangeFrom_TextBox
        // 
        this.DataRangeFrom_TextBox.Anchor = AnchorStyles.Left;
        this.DataRangeFrom_TextBox.Location = new System.Drawing.Point(113, 128);
        this.DataRangeFrom_TextBox.Name = "DataRangeFrom_TextBox";
        this.DataRangeFrom_TextBox.Size = new System.Drawing.Size(94, 21);
        this.DataRangeFrom_TextBox.TabIndex = 7;
        this.Main_ToolTip.SetToolTip(this.DataRangeFrom_TextBox, "Enter the From range");
        this.DataRangeFrom_TextBox.KeyPress += this.DataRangeFrom_TextBox_KeyPress;
        // 
        // DataRangeTo_TextBox
        // 
        this.DataRangeTo_TextBox.Anchor = AnchorStyles.Left;
        this.DataRangeTo_TextBox.Location = new System.Drawing.Point(326, 128);
        this.DataRangeTo_TextBox.Name = "DataRangeTo_TextBox";
        this.DataRangeTo_TextBox.Size = new System.Drawing.Size(106, 21);
        this.DataRangeTo_TextBox.TabIndex = 9;
        this.Main_ToolTip.SetToolTip(this.DataRangeTo_TextBox, "Enter the To range");
        this.DataRangeTo_TextBox.KeyPress += this.DataRangeTo_TextBox_KeyPress;
        // 
        // DataFormat_Label
        // 
        this.DataFormat_Label.Anchor = AnchorStyles.Left;
        this.DataFormat_Label.AutoSize = true;
        this.DataFormat_Label.Location = new System.Drawing.Point(440, 12);
        this.DataFormat_Label.Name = "DataFormat_Label";
        this.DataFormat_Label.Size = new System.Drawing.Size(49, 15);
        this.DataFormat_Label.TabIndex = 10;
        this.DataFormat_Label.Text = "Format:";
        // 
        // DataPCDateFormat_Label
        // 
        this.DataPCDateFormat_Label.Anchor = AnchorStyles.Left;
        this.DataPCDateFormat_Label.AutoSize = true;
        this.DataSettings_TableLayoutPanel.SetColumnSpan(this.DataPCDateFormat_Label, 2);
        this.DataPCDateFormat_Label.Location = new System.Drawing.Point(440, 48);
        this.DataPCDateFormat_Label.Name = "DataPCDateFormat_Label";
        this.DataPCDateFormat_Label.Size = new System.Drawing.Size(104, 15);
        this.DataPCDateFormat_Label.TabIndex = 11;
        this.DataPCDateFormat_Label.Text = "PC Date Format =";
        // 
        // DataDisplayDate_Label
        // 
        this.DataDisplayDate_Label.Anchor = AnchorStyles.Left;
        this.DataDisplayDate_Label.AutoSize = true;
        this.DataDisplayDate_Label.Location = new System.Drawing.Point(440, 77);
        this.DataDisplayDate_Label.Name = "DataDisplayDate_Label";
        this.DataDisplayDate_Label.Size = new System.Drawing.Size(112, 15);
        this.DataDisplayDate_Label.TabIndex = 12;
        this.DataDisplayDate_Label.Text = "Display Date Mask:";
        // 
        // DataOutputDateMask_Label
        // 
        this.DataOutputDateMask_Label.Anchor = AnchorStyles.Left;
        this.DataOutputDateMask_Label.AutoSize = true;
        this.DataOutputDateMask_Label.Location = new System.Drawing.Point(440, 104);
        this.DataOutputDateMask_Label.Name = "DataOutputDateMask_Label";
        this.DataOutputDateMask_Label.Size = new System.Drawing.Size(108, 15);
        this.DataOutputDateMask_Label.TabIndex = 13;
        this.DataOutputDateMask_Label.Text = "Output Date Mask:";
        // 
        // DataFillZeros_Label
        // 
        this.DataFillZeros_Label.Anchor = AnchorStyles.Left;
        this.DataFillZeros_Label.AutoSize = true;
        this.DataFillZeros_Label.Location = new System.Drawing.Point(440, 131);
        this.DataFillZeros_Label.Name = "DataFillZeros_Label";
        this.DataFillZeros_Label.Size = new System.Drawing.Size(60, 15);
        this.DataFillZeros_Label.TabIndex = 14;
        this.DataFillZeros_Label.Text = "Fill Zeros:";
        // 
        // DataFormat_ComboBox
        // 
        this.DataFormat_ComboBox.Anchor = AnchorStyles.Left;
        this.DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.DataFormat_ComboBox.FormattingEnabled = true;
        this.DataFormat_ComboBox.Location = new System.Drawing.Point(558, 8);
        this.DataFormat_ComboBox.Name = "DataFormat_ComboBox";
        this.DataFormat_ComboBox.Size = new System.Drawing.Size(180, 23);
        this.DataFormat_ComboBox.TabIndex = 10;
        this.DataFormat_ComboBox.SelectedIndexChanged += this.DataFormat_ComboBox_SelectedIndexChanged;
        // 
        // DataDisplayDate_TextBox
        // 
        this.DataDisplayDate_TextBox.Anchor = AnchorStyles.Left;
        this.DataDisplayDate_TextBox.Location = new System.Drawing.Point(558, 74);
        this.DataDisplayDate_TextBox.Name = "DataDisplayDate_TextBox";
        this.DataDisplayDate_TextBox.Size = new System.Drawing.Size(135, 21);
        this.DataDisplayDate_TextBox.TabIndex = 11;
        this.Main_ToolTip.SetToolTip(this.DataDisplayDate_TextBox, "The date format used to display the value during KFI processing (e.g. YYYY/MM/DD ,YYYY/MM, YYYYMMDD, DDMMYYYY, DDMM, YYYY)");
        // 
        // DataOutputDateMask_TextBox
        // 
        this.DataOutputDateMask_TextBox.Anchor = AnchorStyles.Left;
        this.DataOutputDateMask_TextBox.Location = new System.Drawing.Point(558, 101);
        this.DataOutputDateMask_TextBox.Name = "DataOutputDateMask_TextBox";
        this.DataOutputDateMask_TextBox.Size = new System.Drawing.Size(135, 21);
        this.DataOutputDateMask_TextBox.TabIndex = 12;
        this.Main_ToolTip.SetToolTip(this.DataOutputDateMask_TextBox, "The final output date mask in format (e.g. YYYY/MM/DD ,YYYY/MM, YYYYMMDD, DDMMYYYY, DDMM, YYYY) usually used with the VARIABLE date format");
        // 
        // DataFillZeros_TextBox
        // 
        this.DataFillZeros_TextBox.Anchor = AnchorStyles.Left;
        this.DataFillZeros_TextBox.Location = new System.Drawing.Point(558, 128);
        this.DataFillZeros_TextBox.Name = "DataFillZeros_TextBox";
        this.DataFillZeros_TextBox.Size = new System.Drawing.Size(135, 21);
        this.DataFillZeros_TextBox.TabIndex = 13;
        this.Main_ToolTip.SetToolTip(this.DataFillZeros_TextBox, "Enter the maximum field length or -1 to remove leading zeros");
        this.DataFillZeros_TextBox.KeyPress += this.DataFillZeros_TextBox_KeyPress;
        // 
        // UseLegacyInputFilters_CheckBox
        // 
        this.UseLegacyInputFilters_CheckBox.Anchor = AnchorStyles.Left;
        this.UseLegacyInputFilters_CheckBox.AutoSize = true;
        this.DataSettings_TableLayoutPanel.SetColumnSpan(this.UseLegacyInputFilters_CheckBox, 4);
        this.UseLegacyInputFilters_CheckBox.Location = new System.Drawing.Point(3, 75);
        this.UseLegacyInputFilters_CheckBox.Name = "UseLegacyInputFilters_CheckBox";
        this.UseLegacyInputFilters_CheckBox.Size = new System.Drawing.Size(148, 19);
        this.UseLegacyInputFilters_CheckBox.TabIndex = 15;
        this.UseLegacyInputFilters_CheckBox.Text = "Use legacy input filters";
        this.Main_ToolTip.SetToolTip(this.UseLegacyInputFilters_CheckBox, resources.GetString("UseLegacyInputFilters_CheckBox.ToolTip"));
        UseLegacyInputFilters_CheckBox.UseVisualStyleBackColor = true;
        // 
        // DisplayValues_GroupBox
        // 
        this.DisplayValues_GroupBox.AutoSize = true;
        this.DisplayValues_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayValues_GroupBox.Controls.Add(this.DisplayValues_TableLayoutPanel);
        this.DisplayValues_GroupBox.Dock = DockStyle.Fill;
        this.DisplayValues_GroupBox.Location = new System.Drawing.Point(3, 314);
        this.DisplayValues_GroupBox.Name = "DisplayValues_GroupBox";
        this.DisplayValues_GroupBox.Size = new System.Drawing.Size(770, 122);
        this.DisplayValues_GroupBox.TabIndex = 2;
        this.DisplayValues_GroupBox.TabStop = false;
        this.DisplayValues_GroupBox.Text = "Display A List Of Values";
        // 
        // DisplayValues_TableLayoutPanel
        // 
        this.DisplayValues_TableLayoutPanel.AutoSize = true;
        this.DisplayValues_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayValues_TableLayoutPanel.ColumnCount = 4;
        this.DisplayValues_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.DisplayValues_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.DisplayValues_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.DisplayValues_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.DisplayList_Label, 0, 0);
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.DisplayList_ComboBox, 1, 0);
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.DisplayDefault_Label, 2, 0);
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.DisplayDefault_TextBox, 3, 0);
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.ListControls_FlowLayoutPanel, 0, 1);
        this.DisplayValues_TableLayoutPanel.Controls.Add(this.ListCheckboxes_FlowLayoutPanel, 0, 2);
        this.DisplayValues_TableLayoutPanel.Dock = DockStyle.Fill;
        this.DisplayValues_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.DisplayValues_TableLayoutPanel.Name = "DisplayValues_TableLayoutPanel";
        this.DisplayValues_TableLayoutPanel.RowCount = 3;
        this.DisplayValues_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.DisplayValues_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.DisplayValues_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.DisplayValues_TableLayoutPanel.Size = new System.Drawing.Size(764, 102);
        this.DisplayValues_TableLayoutPanel.TabIndex = 0;
        // 
        // DisplayList_Label
        // 
        this.DisplayList_Label.Anchor = AnchorStyles.Left;
        this.DisplayList_Label.AutoSize = true;
        this.DisplayList_Label.Location = new System.Drawing.Point(3, 7);
        this.DisplayList_Label.Name = "DisplayList_Label";
        this.DisplayList_Label.Size = new System.Drawing.Size(29, 15);
        this.DisplayList_Label.TabIndex = 0;
        this.DisplayList_Label.Text = "List:";
        // 
        // DisplayList_ComboBox
        // 
        this.DisplayList_ComboBox.Anchor = AnchorStyles.Left;
        this.DisplayList_ComboBox.FormattingEnabled = true;
        this.DisplayList_ComboBox.Location = new System.Drawing.Point(38, 3);
        this.DisplayList_ComboBox.Name = "DisplayList_ComboBox";
        this.DisplayList_ComboBox.Size = new System.Drawing.Size(375, 23);
        this.DisplayList_ComboBox.TabIndex = 0;
        this.DisplayList_ComboBox.KeyDown += this.DisplayList_ComboBox_KeyDown;
        // 
        // DisplayDefault_Label
        // 
        this.DisplayDefault_Label.Anchor = AnchorStyles.Left;
        this.DisplayDefault_Label.AutoSize = true;
        this.DisplayDefault_Label.Location = new System.Drawing.Point(419, 7);
        this.DisplayDefault_Label.Name = "DisplayDefault_Label";
        this.DisplayDefault_Label.Size = new System.Drawing.Size(49, 15);
        this.DisplayDefault_Label.TabIndex = 2;
        this.DisplayDefault_Label.Text = "Default:";
        // 
        // DisplayDefault_TextBox
        // 
        this.DisplayDefault_TextBox.Anchor = AnchorStyles.Left;
        this.DisplayDefault_TextBox.Location = new System.Drawing.Point(474, 4);
        this.DisplayDefault_TextBox.Name = "DisplayDefault_TextBox";
        this.DisplayDefault_TextBox.Size = new System.Drawing.Size(178, 21);
        this.DisplayDefault_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.DisplayDefault_TextBox, "Enter the default list entry to select (by value e.g. Letter or position in the list e.g. #1)");
        // 
        // ListControls_FlowLayoutPanel
        // 
        this.ListControls_FlowLayoutPanel.AutoSize = true;
        this.ListControls_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayValues_TableLayoutPanel.SetColumnSpan(this.ListControls_FlowLayoutPanel, 4);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayAdd_Button);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayDelete_Button);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayClear_Button);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayImport_Button);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayPopulateUsingODBC_CheckBox);
        this.ListControls_FlowLayoutPanel.Controls.Add(this.DisplayODBC_Button);
        this.ListControls_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ListControls_FlowLayoutPanel.Location = new System.Drawing.Point(30, 32);
        this.ListControls_FlowLayoutPanel.Margin = new Padding(30, 3, 3, 3);
        this.ListControls_FlowLayoutPanel.Name = "ListControls_FlowLayoutPanel";
        this.ListControls_FlowLayoutPanel.Size = new System.Drawing.Size(731, 36);
        this.ListControls_FlowLayoutPanel.TabIndex = 4;
        this.ListControls_FlowLayoutPanel.WrapContents = false;
        // 
        // DisplayAdd_Button
        // 
        this.DisplayAdd_Button.Anchor = AnchorStyles.Left;
        this.DisplayAdd_Button.AutoSize = true;
        this.DisplayAdd_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayAdd_Button.Location = new System.Drawing.Point(3, 3);
        this.DisplayAdd_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.DisplayAdd_Button.Name = "DisplayAdd_Button";
        this.DisplayAdd_Button.Size = new System.Drawing.Size(95, 30);
        this.DisplayAdd_Button.TabIndex = 0;
        this.DisplayAdd_Button.Text = "Add";
        this.Main_ToolTip.SetToolTip(this.DisplayAdd_Button, "Add a new list entry");
        this.DisplayAdd_Button.UseVisualStyleBackColor = true;
        this.DisplayAdd_Button.Click += this.DisplayAdd_Button_Click;
        // 
        // DisplayDelete_Button
        // 
        this.DisplayDelete_Button.Anchor = AnchorStyles.Left;
        this.DisplayDelete_Button.AutoSize = true;
        this.DisplayDelete_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayDelete_Button.Location = new System.Drawing.Point(104, 3);
        this.DisplayDelete_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.DisplayDelete_Button.Name = "DisplayDelete_Button";
        this.DisplayDelete_Button.Size = new System.Drawing.Size(95, 30);
        this.DisplayDelete_Button.TabIndex = 1;
        this.DisplayDelete_Button.Text = "Delete";
        this.Main_ToolTip.SetToolTip(this.DisplayDelete_Button, "Delete the selected list entry");
        this.DisplayDelete_Button.UseVisualStyleBackColor = true;
        this.DisplayDelete_Button.Click += this.DisplayDelete_Button_Click;
        // 
        // DisplayClear_Button
        // 
        this.DisplayClear_Button.Anchor = AnchorStyles.Left;
        this.DisplayClear_Button.AutoSize = true;
        this.DisplayClear_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayClear_Button.Location = new System.Drawing.Point(205, 3);
        this.DisplayClear_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.DisplayClear_Button.Name = "DisplayClear_Button";
        this.DisplayClear_Button.Size = new System.Drawing.Size(95, 30);
        this.DisplayClear_Button.TabIndex = 2;
        this.DisplayClear_Button.Text = "Clear";
        this.Main_ToolTip.SetToolTip(this.DisplayClear_Button, "Clear all list entries");
        this.DisplayClear_Button.UseVisualStyleBackColor = true;
        this.DisplayClear_Button.Click += this.DisplayClear_Button_Click;
        // 
        // DisplayImport_Button
        // 
        this.DisplayImport_Button.Anchor = AnchorStyles.Left;
        this.DisplayImport_Button.AutoSize = true;
        this.DisplayImport_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayImport_Button.Location = new System.Drawing.Point(306, 3);
        this.DisplayImport_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.DisplayImport_Button.Name = "DisplayImport_Button";
        this.DisplayImport_Button.Size = new System.Drawing.Size(95, 30);
        this.DisplayImport_Button.TabIndex = 3;
        this.DisplayImport_Button.Text = "Import";
        this.Main_ToolTip.SetToolTip(this.DisplayImport_Button, "Import list entries from a CSV file");
        this.DisplayImport_Button.UseVisualStyleBackColor = true;
        this.DisplayImport_Button.Click += this.DisplayImport_Button_Click;
        // 
        // DisplayPopulateUsingODBC_CheckBox
        // 
        this.DisplayPopulateUsingODBC_CheckBox.Anchor = AnchorStyles.Left;
        this.DisplayPopulateUsingODBC_CheckBox.AutoSize = true;
        this.DisplayPopulateUsingODBC_CheckBox.Location = new System.Drawing.Point(407, 8);
        this.DisplayPopulateUsingODBC_CheckBox.Name = "DisplayPopulateUsingODBC_CheckBox";
        this.DisplayPopulateUsingODBC_CheckBox.Size = new System.Drawing.Size(147, 19);
        this.DisplayPopulateUsingODBC_CheckBox.TabIndex = 4;
        this.DisplayPopulateUsingODBC_CheckBox.Text = "Populate Using ODBC";
        this.Main_ToolTip.SetToolTip(this.DisplayPopulateUsingODBC_CheckBox, "Populate list using a SQL ODBC query");
        this.DisplayPopulateUsingODBC_CheckBox.UseVisualStyleBackColor = true;
        this.DisplayPopulateUsingODBC_CheckBox.CheckedChanged += this.DisplayPopulateUsingODBC_CheckBox_CheckedChanged;
        // 
        // DisplayODBC_Button
        // 
        this.DisplayODBC_Button.Anchor = AnchorStyles.Left;
        this.DisplayODBC_Button.AutoSize = true;
        this.DisplayODBC_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayODBC_Button.Enabled = false;
        this.DisplayODBC_Button.Location = new System.Drawing.Point(560, 3);
        this.DisplayODBC_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.DisplayODBC_Button.Name = "DisplayODBC_Button";
        this.DisplayODBC_Button.Size = new System.Drawing.Size(95, 30);
        this.DisplayODBC_Button.TabIndex = 5;
        this.DisplayODBC_Button.Text = "ODBC...";
        this.Main_ToolTip.SetToolTip(this.DisplayODBC_Button, "Display the ODBC configuration form");
        this.DisplayODBC_Button.UseVisualStyleBackColor = true;
        this.DisplayODBC_Button.Click += this.DisplayODBC_Button_Click;
        // 
        // ListCheckboxes_FlowLayoutPanel
        // 
        this.ListCheckboxes_FlowLayoutPanel.AutoSize = true;
        this.ListCheckboxes_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.DisplayValues_TableLayoutPanel.SetColumnSpan(this.ListCheckboxes_FlowLayoutPanel, 4);
        this.ListCheckboxes_FlowLayoutPanel.Controls.Add(this.DisplaySortList_CheckBox);
        this.ListCheckboxes_FlowLayoutPanel.Controls.Add(this.DisplayAcceptNonListItems_CheckBox);
        this.ListCheckboxes_FlowLayoutPanel.Controls.Add(this.DisplayAppendNonListItems_CheckBox);
        this.ListCheckboxes_FlowLayoutPanel.Controls.Add(this.DisplayAutoOpenList_CheckBox);
        this.ListCheckboxes_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ListCheckboxes_FlowLayoutPanel.Location = new System.Drawing.Point(30, 74);
        this.ListCheckboxes_FlowLayoutPanel.Margin = new Padding(30, 3, 3, 3);
        this.ListCheckboxes_FlowLayoutPanel.Name = "ListCheckboxes_FlowLayoutPanel";
        this.ListCheckboxes_FlowLayoutPanel.Size = new System.Drawing.Size(731, 25);
        this.ListCheckboxes_FlowLayoutPanel.TabIndex = 2;
        this.ListCheckboxes_FlowLayoutPanel.WrapContents = false;
        // 
        // DisplaySortList_CheckBox
        // 
        this.DisplaySortList_CheckBox.AutoSize = true;
        this.DisplaySortList_CheckBox.Checked = true;
        this.DisplaySortList_CheckBox.CheckState = CheckState.Checked;
        this.DisplaySortList_CheckBox.Location = new System.Drawing.Point(3, 3);
        this.DisplaySortList_CheckBox.Name = "DisplaySortList_CheckBox";
        this.DisplaySortList_CheckBox.Size = new System.Drawing.Size(94, 19);
        this.DisplaySortList_CheckBox.TabIndex = 0;
        this.DisplaySortList_CheckBox.Text = "Sort The List";
        this.Main_ToolTip.SetToolTip(this.DisplaySortList_CheckBox, "Use a sorted list");
        this.DisplaySortList_CheckBox.UseVisualStyleBackColor = true;
        this.DisplaySortList_CheckBox.CheckedChanged += this.DisplaySortList_CheckBox_CheckedChanged;
        // 
        // DisplayAcceptNonListItems_CheckBox
        // 
        this.DisplayAcceptNonListItems_CheckBox.AutoSize = true;
        this.DisplayAcceptNonListItems_CheckBox.Location = new System.Drawing.Point(103, 3);
        this.DisplayAcceptNonListItems_CheckBox.Name = "DisplayAcceptNonListItems_CheckBox";
        this.DisplayAcceptNonListItems_CheckBox.Size = new System.Drawing.Size(144, 19);
        this.DisplayAcceptNonListItems_CheckBox.TabIndex = 1;
        this.DisplayAcceptNonListItems_CheckBox.Text = "Accept Non-List Items";
        this.Main_ToolTip.SetToolTip(this.DisplayAcceptNonListItems_CheckBox, "Allow the operator to key a new value");
        this.DisplayAcceptNonListItems_CheckBox.UseVisualStyleBackColor = true;
        // 
        // DisplayAppendNonListItems_CheckBox
        // 
        this.DisplayAppendNonListItems_CheckBox.AutoSize = true;
        this.DisplayAppendNonListItems_CheckBox.Location = new System.Drawing.Point(253, 3);
        this.DisplayAppendNonListItems_CheckBox.Name = "DisplayAppendNonListItems_CheckBox";
        this.DisplayAppendNonListItems_CheckBox.Size = new System.Drawing.Size(150, 19);
        this.DisplayAppendNonListItems_CheckBox.TabIndex = 2;
        this.DisplayAppendNonListItems_CheckBox.Text = "Append Non-List Items";
        this.Main_ToolTip.SetToolTip(this.DisplayAppendNonListItems_CheckBox, "Permanently update the list with a new keyed value");
        this.DisplayAppendNonListItems_CheckBox.UseVisualStyleBackColor = true;
        // 
        // DisplayAutoOpenList_CheckBox
        // 
        this.DisplayAutoOpenList_CheckBox.AutoSize = true;
        this.DisplayAutoOpenList_CheckBox.Location = new System.Drawing.Point(409, 3);
        this.DisplayAutoOpenList_CheckBox.Name = "DisplayAutoOpenList_CheckBox";
        this.DisplayAutoOpenList_CheckBox.Size = new System.Drawing.Size(177, 19);
        this.DisplayAutoOpenList_CheckBox.TabIndex = 3;
        this.DisplayAutoOpenList_CheckBox.Text = "Automatically Open The List";
        this.Main_ToolTip.SetToolTip(this.DisplayAutoOpenList_CheckBox, "Automatically open the list if there are list items and none has already been selected");
        this.DisplayAutoOpenList_CheckBox.UseVisualStyleBackColor = true;
        // 
        // Display_GroupBox
        // 
        this.Display_GroupBox.AutoSize = true;
        this.Display_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Display_GroupBox.Controls.Add(this.tableLayoutPanel1);
        this.Display_GroupBox.Dock = DockStyle.Top;
        this.Display_GroupBox.Location = new System.Drawing.Point(3, 234);
        this.Display_GroupBox.Name = "Display_GroupBox";
        this.Display_GroupBox.Size = new System.Drawing.Size(770, 74);
        this.Display_GroupBox.TabIndex = 3;
        this.Display_GroupBox.TabStop = false;
        this.Display_GroupBox.Text = "Display";
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel1.ColumnCount = 6;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.DisplayAllowWrapping_CheckBox, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.DisplayIndentCount_Label, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.DisplayLength_Label, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.DisplayIndentCount_TextBox, 4, 0);
        this.tableLayoutPanel1.Controls.Add(this.DisplayTextRowCount_Label, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.DisplayTextRowCount_TextBox, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.DisplayLength_TextBox, 4, 1);
        this.tableLayoutPanel1.Dock = DockStyle.Top;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 17);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.Size = new System.Drawing.Size(764, 54);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // DisplayAllowWrapping_CheckBox
        // 
        this.DisplayAllowWrapping_CheckBox.Anchor = AnchorStyles.Left;
        this.DisplayAllowWrapping_CheckBox.AutoSize = true;
        this.tableLayoutPanel1.SetColumnSpan(this.DisplayAllowWrapping_CheckBox, 2);
        this.DisplayAllowWrapping_CheckBox.Location = new System.Drawing.Point(3, 4);
        this.DisplayAllowWrapping_CheckBox.Name = "DisplayAllowWrapping_CheckBox";
        this.DisplayAllowWrapping_CheckBox.Size = new System.Drawing.Size(152, 19);
        this.DisplayAllowWrapping_CheckBox.TabIndex = 20;
        this.DisplayAllowWrapping_CheckBox.Text = "Display allow wrapping";
        this.Main_ToolTip.SetToolTip(this.DisplayAllowWrapping_CheckBox, "Check this to allow field text to be wrapped onto multiple lines in the viewer");
        this.DisplayAllowWrapping_CheckBox.CheckStateChanged += this.DisplayAllowWrapping_CheckBox_CheckedChanged;
        // 
        // DisplayIndentCount_Label
        // 
        this.DisplayIndentCount_Label.Anchor = AnchorStyles.Left;
        this.DisplayIndentCount_Label.AutoSize = true;
        this.DisplayIndentCount_Label.Location = new System.Drawing.Point(198, 6);
        this.DisplayIndentCount_Label.Name = "DisplayIndentCount_Label";
        this.DisplayIndentCount_Label.Size = new System.Drawing.Size(120, 15);
        this.DisplayIndentCount_Label.TabIndex = 22;
        this.DisplayIndentCount_Label.Text = "Display indent count:";
        // 
        // DisplayLength_Label
        // 
        this.DisplayLength_Label.Anchor = AnchorStyles.Left;
        this.DisplayLength_Label.AutoSize = true;
        this.DisplayLength_Label.Location = new System.Drawing.Point(198, 33);
        this.DisplayLength_Label.Name = "DisplayLength_Label";
        this.DisplayLength_Label.Size = new System.Drawing.Size(87, 15);
        this.DisplayLength_Label.TabIndex = 23;
        this.DisplayLength_Label.Text = "Display length:";
        // 
        // DisplayIndentCount_TextBox
        // 
        this.DisplayIndentCount_TextBox.Anchor = AnchorStyles.Left;
        this.DisplayIndentCount_TextBox.Location = new System.Drawing.Point(324, 3);
        this.DisplayIndentCount_TextBox.Name = "DisplayIndentCount_TextBox";
        this.DisplayIndentCount_TextBox.Size = new System.Drawing.Size(57, 21);
        this.DisplayIndentCount_TextBox.TabIndex = 24;
        Main_ToolTip.SetToolTip(this.DisplayIndentCount_TextBox, "Specify the number of indents from the left to apply when displaying this field in list layout mode, default is 0");
        this.DisplayIndentCount_TextBox.KeyPress += this.DisplayIndentCount_TextBox_KeyPress;
        // 
        // DisplayTextRowCount_Label
        // 
        this.DisplayTextRowCount_Label.Anchor = AnchorStyles.Left;
        this.DisplayTextRowCount_Label.AutoSize = true;
        this.DisplayTextRowCount_Label.Location = new System.Drawing.Point(20, 33);
        this.DisplayTextRowCount_Label.Margin = new Padding(20, 0, 3, 0);
        this.DisplayTextRowCount_Label.Name = "DisplayTextRowCount_Label";
        this.DisplayTextRowCount_Label.Size = new System.Drawing.Size(89, 15);
        this.DisplayTextRowCount_Label.TabIndex = 19;
        this.DisplayTextRowCount_Label.Text = "Text row count:";
        // 
        // DisplayTextRowCount_TextBox
        // 
        this.DisplayTextRowCount_TextBox.Anchor = AnchorStyles.Left;
        this.DisplayTextRowCount_TextBox.Location = new System.Drawing.Point(115, 30);
        this.DisplayTextRowCount_TextBox.Name = "DisplayTextRowCount_TextBox";
        this.DisplayTextRowCount_TextBox.Size = new System.Drawing.Size(57, 21);
        this.DisplayTextRowCount_TextBox.TabIndex = 21;
        Main_ToolTip.SetToolTip(this.DisplayTextRowCount_TextBox, resources.GetString("DisplayTextRowCount_TextBox.ToolTip"));
        this.DisplayTextRowCount_TextBox.KeyPress += this.TextRowCount_TextBox_KeyPress;
        // 
        // DisplayLength_TextBox
        // 
        this.DisplayLength_TextBox.Anchor = AnchorStyles.Left;
        this.DisplayLength_TextBox.Location = new System.Drawing.Point(324, 30);
        this.DisplayLength_TextBox.Name = "DisplayLength_TextBox";
        this.DisplayLength_TextBox.Size = new System.Drawing.Size(57, 21);
        this.DisplayLength_TextBox.TabIndex = 25;
        Main_ToolTip.SetToolTip(this.DisplayLength_TextBox, "Display length of field edit control in characters. Leave as 0 to determine based on the field's max data length.");
        this.DisplayLength_TextBox.KeyPress += this.DisplayLength_TextBox_KeyPress;
        // 
        // Main_TabControl
        // 
        this.Main_TabControl.Controls.Add(this.Format_TabPage);
        this.Main_TabControl.Controls.Add(this.Value_TabPage);
        this.Main_TabControl.Controls.Add(this.GridSettings_TabPage);
        this.Main_TabControl.Controls.Add(this.Zone_TabPage);
        this.Main_TabControl.Controls.Add(this.Recognition_TabPage);
        this.Main_TabControl.Controls.Add(this.Enhancement_TabPage);
        this.Main_TabControl.Controls.Add(this.Processing_TabPage);
        this.Main_TabControl.Controls.Add(this.Output_TabPage);
        this.Main_TabControl.Controls.Add(this.Automation_TabPage);
        this.Main_TabControl.Controls.Add(this.Action_TabPage);
        this.Main_TabControl.Controls.Add(this.AlternativeEDRMS_TabPage);
        this.Main_TabControl.Controls.Add(this.Plugin_TabPage);
        this.Main_TabControl.Controls.Add(this.Test_TabPage);
        this.Main_TabControl.Controls.Add(this.Exception_TabPage);
        this.Main_TabControl.Dock = DockStyle.Fill;
        this.Main_TabControl.Location = new System.Drawing.Point(3, 3);
        this.Main_TabControl.Name = "Main_TabControl";
        this.Main_TabControl.SelectedIndex = 0;
        this.Main_TabControl.Size = new System.Drawing.Size(790, 593);
        this.Main_TabControl.TabIndex = 0;
        this.Main_TabControl.SelectedIndexChanged += this.Main_TabControl_SelectedIndexChanged;
        // 
        // GridSettings_TabPage
        // 
        this.GridSettings_TabPage.Controls.Add(this.GridSettings_GroupBox);
        this.GridSettings_TabPage.Location = new System.Drawing.Point(4, 24);
        this.GridSettings_TabPage.Name = "GridSettings_TabPage";
        this.GridSettings_TabPage.Padding = new Padding(3);
        this.GridSettings_TabPage.Size = new System.Drawing.Size(782, 565);
        this.GridSettings_TabPage.TabIndex = 19;
        this.GridSettings_TabPage.Text = "Grid Settings";
        this.GridSettings_TabPage.UseVisualStyleBackColor = true;
        // 
        // GridSettings_GroupBox
        // 
        this.GridSettings_GroupBox.AutoSize = true;
        this.GridSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.GridSettings_GroupBox.Controls.Add(this.GridSettings_TableLayoutPanel);
        this.GridSettings_GroupBox.Dock = DockStyle.Fill;
        this.GridSettings_GroupBox.Location = new System.Drawing.Point(3, 3);
        this.GridSettings_GroupBox.Name = "GridSettings_GroupBox";
        this.GridSettings_GroupBox.Size = new System.Drawing.Size(776, 559);
        this.GridSettings_GroupBox.TabIndex = 0;
        this.GridSettings_GroupBox.TabStop = false;
        this.GridSettings_GroupBox.Text = "Grid Settings";
        // 
        // GridSettings_TableLayoutPanel
        // 
        this.GridSettings_TableLayoutPanel.ColumnCount = 1;
        this.GridSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.GridSettings_TableLayoutPanel.Controls.Add(this.GridProfiles_TableLayoutPanel, 0, 0);
        this.GridSettings_TableLayoutPanel.Dock = DockStyle.Fill;
        this.GridSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.GridSettings_TableLayoutPanel.Name = "GridSettings_TableLayoutPanel";
        this.GridSettings_TableLayoutPanel.RowCount = 3;
        this.GridSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.GridSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.GridSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.GridSettings_TableLayoutPanel.Size = new System.Drawing.Size(770, 539);
        this.GridSettings_TableLayoutPanel.TabIndex = 0;
        // 
        // GridProfiles_TableLayoutPanel
        // 
        this.GridProfiles_TableLayoutPanel.AutoSize = true;
        this.GridProfiles_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.GridProfiles_TableLayoutPanel.ColumnCount = 3;
        this.GridProfiles_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.GridProfiles_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.GridProfiles_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.GridProfiles_TableLayoutPanel.Controls.Add(this.UseAuthorityServerGridProfile_CheckBox, 0, 0);
        this.GridProfiles_TableLayoutPanel.Controls.Add(this.EditColumns_Button, 0, 1);
        this.GridProfiles_TableLayoutPanel.Controls.Add(this.GridProfiles_ComboBox, 1, 0);
        this.GridProfiles_TableLayoutPanel.Controls.Add(this.GridProfiles_DropDownButton, 2, 0);
        this.GridProfiles_TableLayoutPanel.Dock = DockStyle.Fill;
        this.GridProfiles_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
        this.GridProfiles_TableLayoutPanel.Name = "GridProfiles_TableLayoutPanel";
        this.GridProfiles_TableLayoutPanel.RowCount = 3;
        this.GridProfiles_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.GridProfiles_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.GridProfiles_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.GridProfiles_TableLayoutPanel.Size = new System.Drawing.Size(764, 533);
        this.GridProfiles_TableLayoutPanel.TabIndex = 5;
        // 
        // UseAuthorityServerGridProfile_CheckBox
        // 
        this.UseAuthorityServerGridProfile_CheckBox.Anchor = AnchorStyles.Left;
        this.UseAuthorityServerGridProfile_CheckBox.AutoSize = true;
        this.UseAuthorityServerGridProfile_CheckBox.Location = new System.Drawing.Point(3, 8);
        this.UseAuthorityServerGridProfile_CheckBox.Name = "UseAuthorityServerGridProfile_CheckBox";
        this.UseAuthorityServerGridProfile_CheckBox.Size = new System.Drawing.Size(233, 19);
        this.UseAuthorityServerGridProfile_CheckBox.TabIndex = 2;
        this.UseAuthorityServerGridProfile_CheckBox.Text = "Use Authority Server Line Items Profile";
        this.UseAuthorityServerGridProfile_CheckBox.UseVisualStyleBackColor = true;
        this.UseAuthorityServerGridProfile_CheckBox.CheckedChanged += this.UseAuthorityServerGridProfile_CheckBox_CheckedChanged;
        // 
        // EditColumns_Button
        // 
        this.EditColumns_Button.AutoSize = true;
        this.EditColumns_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.EditColumns_Button.Location = new System.Drawing.Point(3, 39);
        this.EditColumns_Button.Margin = new Padding(3, 3, 20, 3);
        this.EditColumns_Button.MinimumSize = new System.Drawing.Size(100, 30);
        this.EditColumns_Button.Name = "EditColumns_Button";
        this.EditColumns_Button.Size = new System.Drawing.Size(100, 30);
        this.EditColumns_Button.TabIndex = 0;
        this.EditColumns_Button.Text = "Grid Settings";
        this.EditColumns_Button.UseVisualStyleBackColor = true;
        this.EditColumns_Button.Click += this.EditColumns_Button_Click;
        // 
        // GridProfiles_ComboBox
        // 
        this.GridProfiles_ComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
        this.GridProfiles_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.GridProfiles_ComboBox.FormattingEnabled = true;
        this.GridProfiles_ComboBox.Location = new System.Drawing.Point(242, 6);
        this.GridProfiles_ComboBox.MinimumSize = new System.Drawing.Size(200, 0);
        this.GridProfiles_ComboBox.Name = "GridProfiles_ComboBox";
        this.GridProfiles_ComboBox.Size = new System.Drawing.Size(393, 23);
        this.GridProfiles_ComboBox.TabIndex = 3;
        this.GridProfiles_ComboBox.SelectedIndexChanged += this.GridProfiles_ComboBox_SelectedIndexChanged;
        // 
        // GridProfiles_DropDownButton
        // 
        this.GridProfiles_DropDownButton.Anchor = AnchorStyles.Left;
        this.GridProfiles_DropDownButton.AutoSize = true;
        this.GridProfiles_DropDownButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.GridProfiles_DropDownButton.Location = new System.Drawing.Point(641, 3);
        this.GridProfiles_DropDownButton.MinimumSize = new System.Drawing.Size(120, 30);
        this.GridProfiles_DropDownButton.Name = "GridProfiles_DropDownButton";
        this.GridProfiles_DropDownButton.Size = new System.Drawing.Size(120, 30);
        this.GridProfiles_DropDownButton.TabIndex = 5;
        this.GridProfiles_DropDownButton.Text = "Refresh List";
        this.GridProfiles_DropDownButton.UseVisualStyleBackColor = true;
        // 
        // Recognition_TabPage
        // 
        this.Recognition_TabPage.Controls.Add(this.Recognition_GroupBox);
        this.Recognition_TabPage.Location = new System.Drawing.Point(4, 24);
        this.Recognition_TabPage.Name = "Recognition_TabPage";
        this.Recognition_TabPage.Size = new System.Drawing.Size(782, 565);
        this.Recognition_TabPage.TabIndex = 17;
        this.Recognition_TabPage.Text = "Recognition";
        this.Recognition_TabPage.UseVisualStyleBackColor = true;
    }
}
}
