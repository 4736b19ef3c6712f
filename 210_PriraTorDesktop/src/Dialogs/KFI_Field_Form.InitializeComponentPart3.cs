using PriraTor.Kfis;

namespace PriraTor.Desktop.Dialogs
{
    using PriraTor.Primitives;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Class KFI_Field_Form.
    /// Implements the <see cref="PriraTor.Desktop.UI.WinForms.FenveTia" />
    /// </summary>
    /// <seealso cref="PriraTor.Desktop.UI.WinForms.FenveTia" />
    internal partial class KFI_Field_Form : UI.WinForms.FenveTia
    {
        /// <summary>
        /// Initializes the component part3.
        /// </summary>
        private void InitializeComponentPart3()
        {
            this.OutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddSuffix_ComboBox, 4, 1);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddPrefix_ComboBox, 4, 0);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddPrefix_Label, 0, 0);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddSuffix_Label, 0, 1);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputRemoveCharacters_Label, 0, 2);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceTextMatching_Label, 0, 3);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceTextRegex_Label, 0, 4);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.UseOutputFieldFromFilter_Label, 0, 5);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddPrefix_TextBox, 1, 0);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputAddSuffix_TextBox, 1, 1);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputRemoveCharacters_TextBox, 1, 2);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputRegexEdit_Button, 1, 4);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceTextMatching_TextBox, 1, 3);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.UseOutputFieldFormFilter_ComboBox, 1, 5);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceWith_Label, 2, 3);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceWith_TextBox, 3, 3);
            this.OutputValue_TableLayoutPanel.Controls.Add(this.OutputReplaceTextRegex_TextBox, 2, 4);
            this.OutputValue_TableLayoutPanel.Dock = DockStyle.Fill;
            this.OutputValue_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.OutputValue_TableLayoutPanel.Name = "OutputValue_TableLayoutPanel";
            this.OutputValue_TableLayoutPanel.RowCount = 6;
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.OutputValue_TableLayoutPanel.Size = new System.Drawing.Size(764, 177);
            this.OutputValue_TableLayoutPanel.TabIndex = 0;
            // 
            // OutputAddSuffix_ComboBox
            // 
            this.OutputAddSuffix_ComboBox.Anchor = AnchorStyles.Left;
            this.OutputAddSuffix_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OutputAddSuffix_ComboBox.FormattingEnabled = true;
            this.OutputAddSuffix_ComboBox.Location = new System.Drawing.Point(508, 32);
            this.OutputAddSuffix_ComboBox.Name = "OutputAddSuffix_ComboBox";
            this.OutputAddSuffix_ComboBox.Size = new System.Drawing.Size(192, 23);
            this.OutputAddSuffix_ComboBox.TabIndex = 5;
            this.OutputAddSuffix_ComboBox.SelectedIndexChanged += new EventHandler(OutputAddSuffix_ComboBox_SelectedIndexChanged);
            // 
            // OutputAddPrefix_ComboBox
            // 
            this.OutputAddPrefix_ComboBox.Anchor = AnchorStyles.Left;
            this.OutputAddPrefix_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OutputAddPrefix_ComboBox.FormattingEnabled = true;
            this.OutputAddPrefix_ComboBox.Location = new System.Drawing.Point(508, 3);
            this.OutputAddPrefix_ComboBox.Name = "OutputAddPrefix_ComboBox";
            this.OutputAddPrefix_ComboBox.Size = new System.Drawing.Size(192, 23);
            this.OutputAddPrefix_ComboBox.TabIndex = 2;
            this.OutputAddPrefix_ComboBox.SelectedIndexChanged += new EventHandler(OutputAddPrefix_ComboBox_SelectedIndexChanged);
            // 
            // OutputAddPrefix_Label
            // 
            this.OutputAddPrefix_Label.Anchor = AnchorStyles.Left;
            this.OutputAddPrefix_Label.AutoSize = true;
            this.OutputAddPrefix_Label.Location = new System.Drawing.Point(3, 7);
            this.OutputAddPrefix_Label.Name = "OutputAddPrefix_Label";
            this.OutputAddPrefix_Label.Size = new System.Drawing.Size(155, 15);
            this.OutputAddPrefix_Label.TabIndex = 0;
            this.OutputAddPrefix_Label.Text = "Add Prefix To Output Value:";
            // 
            // OutputAddSuffix_Label
            // 
            this.OutputAddSuffix_Label.Anchor = AnchorStyles.Left;
            this.OutputAddSuffix_Label.AutoSize = true;
            this.OutputAddSuffix_Label.Location = new System.Drawing.Point(3, 36);
            this.OutputAddSuffix_Label.Name = "OutputAddSuffix_Label";
            this.OutputAddSuffix_Label.Size = new System.Drawing.Size(154, 15);
            this.OutputAddSuffix_Label.TabIndex = 3;
            this.OutputAddSuffix_Label.Text = "Add Suffix To Output Value:";
            // 
            // OutputRemoveCharacters_Label
            // 
            this.OutputRemoveCharacters_Label.Anchor = AnchorStyles.Left;
            this.OutputRemoveCharacters_Label.AutoSize = true;
            this.OutputRemoveCharacters_Label.Location = new System.Drawing.Point(3, 64);
            this.OutputRemoveCharacters_Label.Name = "OutputRemoveCharacters_Label";
            this.OutputRemoveCharacters_Label.Size = new System.Drawing.Size(155, 15);
            this.OutputRemoveCharacters_Label.TabIndex = 6;
            this.OutputRemoveCharacters_Label.Text = "Remove These Characters:";
            // 
            // OutputReplaceTextMatching_Label
            // 
            this.OutputReplaceTextMatching_Label.Anchor = AnchorStyles.Left;
            this.OutputReplaceTextMatching_Label.AutoSize = true;
            this.OutputReplaceTextMatching_Label.Location = new System.Drawing.Point(3, 91);
            this.OutputReplaceTextMatching_Label.Name = "OutputReplaceTextMatching_Label";
            this.OutputReplaceTextMatching_Label.Size = new System.Drawing.Size(136, 15);
            this.OutputReplaceTextMatching_Label.TabIndex = 8;
            this.OutputReplaceTextMatching_Label.Text = "Replace Text Matching:";
            // 
            // OutputReplaceTextRegex_Label
            // 
            this.OutputReplaceTextRegex_Label.Anchor = AnchorStyles.Left;
            this.OutputReplaceTextRegex_Label.AutoSize = true;
            this.OutputReplaceTextRegex_Label.Location = new System.Drawing.Point(3, 122);
            this.OutputReplaceTextRegex_Label.Name = "OutputReplaceTextRegex_Label";
            this.OutputReplaceTextRegex_Label.Size = new System.Drawing.Size(156, 15);
            this.OutputReplaceTextRegex_Label.TabIndex = 12;
            this.OutputReplaceTextRegex_Label.Text = "Replace Text Using Regex:";
            // 
            // UseOutputFieldFromFilter_Label
            // 
            this.UseOutputFieldFromFilter_Label.Anchor = AnchorStyles.Left;
            this.UseOutputFieldFromFilter_Label.AutoSize = true;
            this.UseOutputFieldFromFilter_Label.Location = new System.Drawing.Point(3, 155);
            this.UseOutputFieldFromFilter_Label.Name = "UseOutputFieldFromFilter_Label";
            this.UseOutputFieldFromFilter_Label.Size = new System.Drawing.Size(180, 15);
            this.UseOutputFieldFromFilter_Label.TabIndex = 15;
            this.UseOutputFieldFromFilter_Label.Text = "Use An Output Field Form Filter:";
            // 
            // OutputAddPrefix_TextBox
            // 
            this.OutputAddPrefix_TextBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.OutputAddPrefix_TextBox, 3);
            this.OutputAddPrefix_TextBox.Location = new System.Drawing.Point(189, 4);
            this.OutputAddPrefix_TextBox.Name = "OutputAddPrefix_TextBox";
            this.OutputAddPrefix_TextBox.Size = new System.Drawing.Size(313, 21);
            this.OutputAddPrefix_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.OutputAddPrefix_TextBox, "Enter the characters you want to insert at the start of the field output value");
            // 
            // OutputAddSuffix_TextBox
            // 
            this.OutputAddSuffix_TextBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.OutputAddSuffix_TextBox, 3);
            this.OutputAddSuffix_TextBox.Location = new System.Drawing.Point(189, 33);
            this.OutputAddSuffix_TextBox.Name = "OutputAddSuffix_TextBox";
            this.OutputAddSuffix_TextBox.Size = new System.Drawing.Size(313, 21);
            this.OutputAddSuffix_TextBox.TabIndex = 4;
            this.Main_ToolTip.SetToolTip(this.OutputAddSuffix_TextBox, "Enter the characters you want to append to the field output value");
            // 
            // OutputRemoveCharacters_TextBox
            // 
            this.OutputRemoveCharacters_TextBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.OutputRemoveCharacters_TextBox, 3);
            this.OutputRemoveCharacters_TextBox.Location = new System.Drawing.Point(189, 61);
            this.OutputRemoveCharacters_TextBox.Name = "OutputRemoveCharacters_TextBox";
            this.OutputRemoveCharacters_TextBox.Size = new System.Drawing.Size(313, 21);
            this.OutputRemoveCharacters_TextBox.TabIndex = 7;
            this.Main_ToolTip.SetToolTip(this.OutputRemoveCharacters_TextBox, "Enter the characters you want to remove from the field output text");
            // 
            // OutputRegexEdit_Button
            // 
            this.OutputRegexEdit_Button.Anchor = AnchorStyles.Left;
            this.OutputRegexEdit_Button.AutoSize = true;
            this.OutputRegexEdit_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputRegexEdit_Button.Location = new System.Drawing.Point(189, 115);
            this.OutputRegexEdit_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OutputRegexEdit_Button.Name = "OutputRegexEdit_Button";
            this.OutputRegexEdit_Button.Size = new System.Drawing.Size(95, 30);
            this.OutputRegexEdit_Button.TabIndex = 13;
            this.OutputRegexEdit_Button.Text = "Regex Edit";
            this.OutputRegexEdit_Button.UseVisualStyleBackColor = true;
            this.OutputRegexEdit_Button.Click += new EventHandler(OutputRegexEdit_Button_Click);
            // 
            // OutputReplaceTextMatching_TextBox
            // 
            this.OutputReplaceTextMatching_TextBox.Anchor = AnchorStyles.Left;
            this.OutputReplaceTextMatching_TextBox.Location = new System.Drawing.Point(189, 88);
            this.OutputReplaceTextMatching_TextBox.Name = "OutputReplaceTextMatching_TextBox";
            this.OutputReplaceTextMatching_TextBox.Size = new System.Drawing.Size(178, 21);
            this.OutputReplaceTextMatching_TextBox.TabIndex = 9;
            this.Main_ToolTip.SetToolTip(this.OutputReplaceTextMatching_TextBox, "Enter the character/string you want to find, or use E_M_P_T_Y to replace a blank" +
    " zone with the replacement string");
            // 
            // UseOutputFieldFormFilter_ComboBox
            // 
            this.UseOutputFieldFormFilter_ComboBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.UseOutputFieldFormFilter_ComboBox, 3);
            this.UseOutputFieldFormFilter_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.UseOutputFieldFormFilter_ComboBox.FormattingEnabled = true;
            this.UseOutputFieldFormFilter_ComboBox.Location = new System.Drawing.Point(189, 151);
            this.UseOutputFieldFormFilter_ComboBox.Name = "UseOutputFieldFormFilter_ComboBox";
            this.UseOutputFieldFormFilter_ComboBox.Size = new System.Drawing.Size(313, 23);
            this.UseOutputFieldFormFilter_ComboBox.TabIndex = 16;
            // 
            // OutputReplaceWith_Label
            // 
            this.OutputReplaceWith_Label.Anchor = AnchorStyles.Left;
            this.OutputReplaceWith_Label.AutoSize = true;
            this.OutputReplaceWith_Label.Location = new System.Drawing.Point(373, 91);
            this.OutputReplaceWith_Label.Name = "OutputReplaceWith_Label";
            this.OutputReplaceWith_Label.Size = new System.Drawing.Size(34, 15);
            this.OutputReplaceWith_Label.TabIndex = 10;
            this.OutputReplaceWith_Label.Text = "With:";
            // 
            // OutputReplaceWith_TextBox
            // 
            this.OutputReplaceWith_TextBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.OutputReplaceWith_TextBox, 2);
            this.OutputReplaceWith_TextBox.Location = new System.Drawing.Point(413, 88);
            this.OutputReplaceWith_TextBox.Name = "OutputReplaceWith_TextBox";
            this.OutputReplaceWith_TextBox.Size = new System.Drawing.Size(137, 21);
            this.OutputReplaceWith_TextBox.TabIndex = 11;
            this.Main_ToolTip.SetToolTip(this.OutputReplaceWith_TextBox, "Enter the character/string you want to replace it with (supports using system pla" +
    "ceholders)");
            // 
            // OutputReplaceTextRegex_TextBox
            // 
            this.OutputReplaceTextRegex_TextBox.Anchor = AnchorStyles.Left;
            this.OutputValue_TableLayoutPanel.SetColumnSpan(this.OutputReplaceTextRegex_TextBox, 3);
            this.OutputReplaceTextRegex_TextBox.Location = new System.Drawing.Point(373, 119);
            this.OutputReplaceTextRegex_TextBox.Name = "OutputReplaceTextRegex_TextBox";
            this.OutputReplaceTextRegex_TextBox.ReadOnly = true;
            this.OutputReplaceTextRegex_TextBox.Size = new System.Drawing.Size(327, 21);
            this.OutputReplaceTextRegex_TextBox.TabIndex = 14;
            // 
            // ExecuteSQLStatement_GroupBox
            // 
            this.ExecuteSQLStatement_GroupBox.AutoSize = true;
            this.ExecuteSQLStatement_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ExecuteSQLStatement_GroupBox.Controls.Add(this.ExecuteSQLStatement_FlowLayoutPanel);
            this.ExecuteSQLStatement_GroupBox.Dock = DockStyle.Fill;
            this.ExecuteSQLStatement_GroupBox.Location = new System.Drawing.Point(6, 445);
            this.ExecuteSQLStatement_GroupBox.Margin = new Padding(6, 3, 6, 6);
            this.ExecuteSQLStatement_GroupBox.Name = "ExecuteSQLStatement_GroupBox";
            this.ExecuteSQLStatement_GroupBox.Size = new System.Drawing.Size(770, 56);
            this.ExecuteSQLStatement_GroupBox.TabIndex = 2;
            this.ExecuteSQLStatement_GroupBox.TabStop = false;
            this.ExecuteSQLStatement_GroupBox.Text = "Execute SQL Statement";
            // 
            // ExecuteSQLStatement_FlowLayoutPanel
            // 
            this.ExecuteSQLStatement_FlowLayoutPanel.AutoSize = true;
            this.ExecuteSQLStatement_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ExecuteSQLStatement_FlowLayoutPanel.Controls.Add(this.ExecuteSQLStatement_CheckBox);
            this.ExecuteSQLStatement_FlowLayoutPanel.Controls.Add(this.OutputODBC_Button);
            this.ExecuteSQLStatement_FlowLayoutPanel.Controls.Add(this.ExecuteForFirstPageOnly_CheckBox);
            this.ExecuteSQLStatement_FlowLayoutPanel.Dock = DockStyle.Fill;
            this.ExecuteSQLStatement_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ExecuteSQLStatement_FlowLayoutPanel.Name = "ExecuteSQLStatement_FlowLayoutPanel";
            this.ExecuteSQLStatement_FlowLayoutPanel.Size = new System.Drawing.Size(764, 36);
            this.ExecuteSQLStatement_FlowLayoutPanel.TabIndex = 0;
            this.ExecuteSQLStatement_FlowLayoutPanel.WrapContents = false;
            // 
            // ExecuteSQLStatement_CheckBox
            // 
            this.ExecuteSQLStatement_CheckBox.Anchor = AnchorStyles.Left;
            this.ExecuteSQLStatement_CheckBox.AutoSize = true;
            this.ExecuteSQLStatement_CheckBox.Location = new System.Drawing.Point(3, 8);
            this.ExecuteSQLStatement_CheckBox.Name = "ExecuteSQLStatement_CheckBox";
            this.ExecuteSQLStatement_CheckBox.Size = new System.Drawing.Size(228, 19);
            this.ExecuteSQLStatement_CheckBox.TabIndex = 0;
            this.ExecuteSQLStatement_CheckBox.Text = "Execute SQL Statement Using ODBC";
            this.Main_ToolTip.SetToolTip(this.ExecuteSQLStatement_CheckBox, "Execute a SQL statement Using ODBC");
            this.ExecuteSQLStatement_CheckBox.UseVisualStyleBackColor = true;
            this.ExecuteSQLStatement_CheckBox.CheckedChanged += new EventHandler(ExecuteSQLStatement_CheckBox_CheckedChanged);
            // 
            // OutputODBC_Button
            // 
            this.OutputODBC_Button.Anchor = AnchorStyles.Left;
            this.OutputODBC_Button.AutoSize = true;
            this.OutputODBC_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputODBC_Button.Enabled = false;
            this.OutputODBC_Button.Location = new System.Drawing.Point(237, 3);
            this.OutputODBC_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OutputODBC_Button.Name = "OutputODBC_Button";
            this.OutputODBC_Button.Size = new System.Drawing.Size(95, 30);
            this.OutputODBC_Button.TabIndex = 1;
            this.OutputODBC_Button.Text = "ODBC...";
            this.Main_ToolTip.SetToolTip(this.OutputODBC_Button, "Display the ODBC configuration form");
            this.OutputODBC_Button.UseVisualStyleBackColor = true;
            this.OutputODBC_Button.Click += new EventHandler(OutputODBC_Button_Click);
            // 
            // ExecuteForFirstPageOnly_CheckBox
            // 
            this.ExecuteForFirstPageOnly_CheckBox.Anchor = AnchorStyles.Left;
            this.ExecuteForFirstPageOnly_CheckBox.AutoSize = true;
            this.ExecuteForFirstPageOnly_CheckBox.Enabled = false;
            this.ExecuteForFirstPageOnly_CheckBox.Location = new System.Drawing.Point(338, 8);
            this.ExecuteForFirstPageOnly_CheckBox.Name = "ExecuteForFirstPageOnly_CheckBox";
            this.ExecuteForFirstPageOnly_CheckBox.Size = new System.Drawing.Size(176, 19);
            this.ExecuteForFirstPageOnly_CheckBox.TabIndex = 2;
            this.ExecuteForFirstPageOnly_CheckBox.Text = "Execute For First Page Only";
            this.Main_ToolTip.SetToolTip(this.ExecuteForFirstPageOnly_CheckBox, "Execute the SQL Statement on the first page only for documents output as a single" +
    " file per page");
            this.ExecuteForFirstPageOnly_CheckBox.UseVisualStyleBackColor = true;
            // 
            // UseOutputValue_GroupBox
            // 
            this.UseOutputValue_GroupBox.AutoSize = true;
            this.UseOutputValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.UseOutputValue_GroupBox.Controls.Add(this.UseOutputValue_TableLayoutPanel);
            this.UseOutputValue_GroupBox.Dock = DockStyle.Fill;
            this.UseOutputValue_GroupBox.Location = new System.Drawing.Point(6, 212);
            this.UseOutputValue_GroupBox.Margin = new Padding(6, 3, 6, 6);
            this.UseOutputValue_GroupBox.Name = "UseOutputValue_GroupBox";
            this.UseOutputValue_GroupBox.Size = new System.Drawing.Size(770, 224);
            this.UseOutputValue_GroupBox.TabIndex = 1;
            this.UseOutputValue_GroupBox.TabStop = false;
            this.UseOutputValue_GroupBox.Text = "Use Output Value";
            // 
            // UseOutputValue_TableLayoutPanel
            // 
            this.UseOutputValue_TableLayoutPanel.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.UseOutputValue_TableLayoutPanel.ColumnCount = 6;
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.UseOutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsSubfolderName_CheckBox, 0, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfOutputFileName_CheckBox, 0, 2);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPageNumberOffset_CheckBox, 0, 3);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfPDFKeyword_CheckBox, 0, 4);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.TruncateLength_Label, 1, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.TruncateLength_TextBox, 2, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.UseFolderRange_Label, 3, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.UseFolderRange_TextBox, 4, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.FolderRange_ListView, 5, 0);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfExceptionFileName_CheckBox, 2, 2);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsRoutingRuleText_CheckBox, 2, 3);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfPDFBookmarkTitle_CheckBox, 2, 4);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsMarkupValue_CheckBox, 0, 5);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.MarkupSettings_Button, 1, 5);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfPDFAuthor_CheckBox, 5, 3);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfPDFTitle_CheckBox, 5, 4);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.AsPartOfPDFSubject_CheckBox, 5, 5);
            this.UseOutputValue_TableLayoutPanel.Controls.Add(this.WriteGlobalVariable_FlowLayoutPanel, 2, 5);
            this.UseOutputValue_TableLayoutPanel.Dock = DockStyle.Fill;
            this.UseOutputValue_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.UseOutputValue_TableLayoutPanel.Name = "UseOutputValue_TableLayoutPanel";
            this.UseOutputValue_TableLayoutPanel.RowCount = 6;
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.UseOutputValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.UseOutputValue_TableLayoutPanel.Size = new System.Drawing.Size(764, 204);
            this.UseOutputValue_TableLayoutPanel.TabIndex = 0;
            // 
            // AsSubfolderName_CheckBox
            // 
            this.AsSubfolderName_CheckBox.AutoSize = true;
            this.AsSubfolderName_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.AsSubfolderName_CheckBox.Name = "AsSubfolderName_CheckBox";
            this.AsSubfolderName_CheckBox.Size = new System.Drawing.Size(140, 19);
            this.AsSubfolderName_CheckBox.TabIndex = 0;
            this.AsSubfolderName_CheckBox.Text = "As Sub-Folder Name";
            this.Main_ToolTip.SetToolTip(this.AsSubfolderName_CheckBox, "Use this field value as output subdirectory name (range option requires a NUMERI" +
    "C field)");
            this.AsSubfolderName_CheckBox.UseVisualStyleBackColor = true;
            this.AsSubfolderName_CheckBox.CheckedChanged += new EventHandler(AsSubfolderName_CheckBox_CheckedChanged);
            // 
            // AsPartOfOutputFileName_CheckBox
            // 
            this.AsPartOfOutputFileName_CheckBox.Anchor = AnchorStyles.Left;
            this.AsPartOfOutputFileName_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsPartOfOutputFileName_CheckBox, 2);
            this.AsPartOfOutputFileName_CheckBox.Location = new System.Drawing.Point(3, 96);
            this.AsPartOfOutputFileName_CheckBox.Name = "AsPartOfOutputFileName_CheckBox";
            this.AsPartOfOutputFileName_CheckBox.Size = new System.Drawing.Size(178, 19);
            this.AsPartOfOutputFileName_CheckBox.TabIndex = 6;
            this.AsPartOfOutputFileName_CheckBox.Text = "As Part Of Output File Name";
            this.Main_ToolTip.SetToolTip(this.AsPartOfOutputFileName_CheckBox, "Use this field value in the output filename");
            this.AsPartOfOutputFileName_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPageNumberOffset_CheckBox
            // 
            this.AsPageNumberOffset_CheckBox.Anchor = AnchorStyles.Left;
            this.AsPageNumberOffset_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsPageNumberOffset_CheckBox, 2);
            this.AsPageNumberOffset_CheckBox.Location = new System.Drawing.Point(3, 121);
            this.AsPageNumberOffset_CheckBox.Name = "AsPageNumberOffset_CheckBox";
            this.AsPageNumberOffset_CheckBox.Size = new System.Drawing.Size(153, 19);
            this.AsPageNumberOffset_CheckBox.TabIndex = 9;
            this.AsPageNumberOffset_CheckBox.Text = "As Page Number Offset";
            this.Main_ToolTip.SetToolTip(this.AsPageNumberOffset_CheckBox, "Use this field value in the output filename");
            this.AsPageNumberOffset_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFKeyword_CheckBox
            // 
            this.AsPartOfPDFKeyword_CheckBox.Anchor = AnchorStyles.Left;
            this.AsPartOfPDFKeyword_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsPartOfPDFKeyword_CheckBox, 2);
            this.AsPartOfPDFKeyword_CheckBox.Location = new System.Drawing.Point(3, 146);
            this.AsPartOfPDFKeyword_CheckBox.Name = "AsPartOfPDFKeyword_CheckBox";
            this.AsPartOfPDFKeyword_CheckBox.Size = new System.Drawing.Size(156, 19);
            this.AsPartOfPDFKeyword_CheckBox.TabIndex = 12;
            this.AsPartOfPDFKeyword_CheckBox.Text = "As Part Of PDF Keyword";
            this.Main_ToolTip.SetToolTip(this.AsPartOfPDFKeyword_CheckBox, "Use this field value in the PDF Document keyword field");
            this.AsPartOfPDFKeyword_CheckBox.UseVisualStyleBackColor = true;
            // 
            // TruncateLength_Label
            // 
            this.TruncateLength_Label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.TruncateLength_Label.AutoSize = true;
            this.TruncateLength_Label.Location = new System.Drawing.Point(156, 4);
            this.TruncateLength_Label.Margin = new Padding(3, 4, 3, 3);
            this.TruncateLength_Label.Name = "TruncateLength_Label";
            this.TruncateLength_Label.Size = new System.Drawing.Size(99, 15);
            this.TruncateLength_Label.TabIndex = 1;
            this.TruncateLength_Label.Text = "Truncate Length:";
            // 
            // TruncateLength_TextBox
            // 
            this.TruncateLength_TextBox.Location = new System.Drawing.Point(261, 3);
            this.TruncateLength_TextBox.Name = "TruncateLength_TextBox";
            this.TruncateLength_TextBox.Size = new System.Drawing.Size(45, 21);
            this.TruncateLength_TextBox.TabIndex = 2;
            this.Main_ToolTip.SetToolTip(this.TruncateLength_TextBox, "Truncate the value to this length before using it.(0 = don\'t truncate the value)" +
    "");
            this.TruncateLength_TextBox.KeyPress += new KeyPressEventHandler(TruncateLength_TextBox_KeyPress);
            // 
            // UseFolderRange_Label
            // 
            this.UseFolderRange_Label.AutoSize = true;
            this.UseFolderRange_Label.Location = new System.Drawing.Point(312, 4);
            this.UseFolderRange_Label.Margin = new Padding(3, 4, 3, 3);
            this.UseFolderRange_Label.Name = "UseFolderRange_Label";
            this.UseFolderRange_Label.Size = new System.Drawing.Size(110, 15);
            this.UseFolderRange_Label.TabIndex = 3;
            this.UseFolderRange_Label.Text = "Use Folder Range:";
            // 
            // UseFolderRange_TextBox
            // 
            this.UseFolderRange_TextBox.Location = new System.Drawing.Point(428, 3);
            this.UseFolderRange_TextBox.MinimumSize = new System.Drawing.Size(100, 4);
            this.UseFolderRange_TextBox.Name = "UseFolderRange_TextBox";
            this.UseFolderRange_TextBox.Size = new System.Drawing.Size(100, 21);
            this.UseFolderRange_TextBox.TabIndex = 4;
            this.Main_ToolTip.SetToolTip(this.UseFolderRange_TextBox, "type in a new range value (e.g. 0001-0999) then press enter to add it to the list");
            this.UseFolderRange_TextBox.KeyPress += new KeyPressEventHandler(UseFolderRange_TextBox_KeyPress);
            // 
            // FolderRange_ListView
            // 
            this.FolderRange_ListView.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.FolderRange_ListView.Columns.AddRange(new ColumnHeader[] {
            this.ColumnHeader1});
            this.FolderRange_ListView.HeaderStyle = ColumnHeaderStyle.None;
            this.FolderRange_ListView.HideSelection = false;
            this.FolderRange_ListView.Location = new System.Drawing.Point(546, 3);
            this.FolderRange_ListView.MaximumSize = new System.Drawing.Size(4, 135);
            this.FolderRange_ListView.MinimumSize = new System.Drawing.Size(88, 4);
            this.FolderRange_ListView.MultiSelect = false;
            this.FolderRange_ListView.Name = "FolderRange_ListView";
            this.UseOutputValue_TableLayoutPanel.SetRowSpan(this.FolderRange_ListView, 3);
            this.FolderRange_ListView.Size = new System.Drawing.Size(88, 112);
            this.FolderRange_ListView.TabIndex = 5;
            this.Main_ToolTip.SetToolTip(this.FolderRange_ListView, "List of available sub directory ranges, double click to remove an entry from list" +
    "");
            this.FolderRange_ListView.UseCompatibleStateImageBehavior = false;
            this.FolderRange_ListView.View = View.Details;
            this.FolderRange_ListView.DoubleClick += new EventHandler(FolderRange_ListView_DoubleClick);
            // 
            // ColumnHeader1
            // 
            this.ColumnHeader1.Width = 200;
            // 
            // AsPartOfExceptionFileName_CheckBox
            // 
            this.AsPartOfExceptionFileName_CheckBox.Anchor = AnchorStyles.Left;
            this.AsPartOfExceptionFileName_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsPartOfExceptionFileName_CheckBox, 3);
            this.AsPartOfExceptionFileName_CheckBox.Location = new System.Drawing.Point(261, 96);
            this.AsPartOfExceptionFileName_CheckBox.Name = "AsPartOfExceptionFileName_CheckBox";
            this.AsPartOfExceptionFileName_CheckBox.Size = new System.Drawing.Size(196, 19);
            this.AsPartOfExceptionFileName_CheckBox.TabIndex = 7;
            this.AsPartOfExceptionFileName_CheckBox.Text = "As Part Of Exception File Name";
            this.Main_ToolTip.SetToolTip(this.AsPartOfExceptionFileName_CheckBox, "Use this field value in the exception filename");
            this.AsPartOfExceptionFileName_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsRoutingRuleText_CheckBox
            // 
            this.AsRoutingRuleText_CheckBox.Anchor = AnchorStyles.Left;
            this.AsRoutingRuleText_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsRoutingRuleText_CheckBox, 3);
            this.AsRoutingRuleText_CheckBox.Location = new System.Drawing.Point(261, 121);
            this.AsRoutingRuleText_CheckBox.Name = "AsRoutingRuleText_CheckBox";
            this.AsRoutingRuleText_CheckBox.Size = new System.Drawing.Size(279, 19);
            this.AsRoutingRuleText_CheckBox.TabIndex = 10;
            this.AsRoutingRuleText_CheckBox.Text = "As Routing Rule Text (For Use With ROUTING)";
            this.Main_ToolTip.SetToolTip(this.AsRoutingRuleText_CheckBox, "Use this field value as the routing rule text value");
            this.AsRoutingRuleText_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFBookmarkTitle_CheckBox
            // 
            this.AsPartOfPDFBookmarkTitle_CheckBox.Anchor = AnchorStyles.Left;
            this.AsPartOfPDFBookmarkTitle_CheckBox.AutoSize = true;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.AsPartOfPDFBookmarkTitle_CheckBox, 3);
            this.AsPartOfPDFBookmarkTitle_CheckBox.Location = new System.Drawing.Point(261, 146);
            this.AsPartOfPDFBookmarkTitle_CheckBox.Name = "AsPartOfPDFBookmarkTitle_CheckBox";
            this.AsPartOfPDFBookmarkTitle_CheckBox.Size = new System.Drawing.Size(191, 19);
            this.AsPartOfPDFBookmarkTitle_CheckBox.TabIndex = 13;
            this.AsPartOfPDFBookmarkTitle_CheckBox.Text = "As Part Of PDF Bookmark Title";
            this.Main_ToolTip.SetToolTip(this.AsPartOfPDFBookmarkTitle_CheckBox, "Use this field value in the PDF Document bookmark title");
            this.AsPartOfPDFBookmarkTitle_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsMarkupValue_CheckBox
            // 
            this.AsMarkupValue_CheckBox.AutoSize = true;
            this.AsMarkupValue_CheckBox.Location = new System.Drawing.Point(3, 171);
            this.AsMarkupValue_CheckBox.Name = "AsMarkupValue_CheckBox";
            this.AsMarkupValue_CheckBox.Size = new System.Drawing.Size(118, 19);
            this.AsMarkupValue_CheckBox.TabIndex = 15;
            this.AsMarkupValue_CheckBox.Text = "As Markup Value";
            this.Main_ToolTip.SetToolTip(this.AsMarkupValue_CheckBox, "Apply this field value as markup on the document (requires a fixed/dynamic zone t" +
    "o be specified)");
            this.AsMarkupValue_CheckBox.UseVisualStyleBackColor = true;
            this.AsMarkupValue_CheckBox.CheckedChanged += new EventHandler(AsMarkupValue_CheckBox_CheckedChanged);
            // 
            // MarkupSettings_Button
            // 
            this.MarkupSettings_Button.Anchor = AnchorStyles.Left;
            this.MarkupSettings_Button.AutoSize = true;
            this.MarkupSettings_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.MarkupSettings_Button.Enabled = false;
            this.MarkupSettings_Button.Location = new System.Drawing.Point(149, 171);
            this.MarkupSettings_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.MarkupSettings_Button.Name = "MarkupSettings_Button";
            this.MarkupSettings_Button.Size = new System.Drawing.Size(106, 30);
            this.MarkupSettings_Button.TabIndex = 16;
            this.MarkupSettings_Button.Text = "Markup Settings";
            this.MarkupSettings_Button.UseVisualStyleBackColor = true;
            this.MarkupSettings_Button.Click += new EventHandler(MarkupSettings_Button_Click);
            // 
            // AsPartOfPDFAuthor_CheckBox
            // 
            this.AsPartOfPDFAuthor_CheckBox.AutoSize = true;
            this.AsPartOfPDFAuthor_CheckBox.Location = new System.Drawing.Point(546, 121);
            this.AsPartOfPDFAuthor_CheckBox.Name = "AsPartOfPDFAuthor_CheckBox";
            this.AsPartOfPDFAuthor_CheckBox.Size = new System.Drawing.Size(142, 19);
            this.AsPartOfPDFAuthor_CheckBox.TabIndex = 8;
            this.AsPartOfPDFAuthor_CheckBox.Text = "As Part of PDF Author";
            this.AsPartOfPDFAuthor_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFTitle_CheckBox
            // 
            this.AsPartOfPDFTitle_CheckBox.AutoSize = true;
            this.AsPartOfPDFTitle_CheckBox.Location = new System.Drawing.Point(546, 146);
            this.AsPartOfPDFTitle_CheckBox.Name = "AsPartOfPDFTitle_CheckBox";
            this.AsPartOfPDFTitle_CheckBox.Size = new System.Drawing.Size(130, 19);
            this.AsPartOfPDFTitle_CheckBox.TabIndex = 11;
            this.AsPartOfPDFTitle_CheckBox.Text = "As Part of PDF Title";
            this.AsPartOfPDFTitle_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFSubject_CheckBox
            // 
            this.AsPartOfPDFSubject_CheckBox.AutoSize = true;
            this.AsPartOfPDFSubject_CheckBox.Location = new System.Drawing.Point(546, 171);
            this.AsPartOfPDFSubject_CheckBox.Name = "AsPartOfPDFSubject_CheckBox";
            this.AsPartOfPDFSubject_CheckBox.Size = new System.Drawing.Size(148, 19);
            this.AsPartOfPDFSubject_CheckBox.TabIndex = 14;
            this.AsPartOfPDFSubject_CheckBox.Text = "As Part of PDF Subject";
            this.AsPartOfPDFSubject_CheckBox.UseVisualStyleBackColor = true;
            // 
            // WriteGlobalVariable_FlowLayoutPanel
            // 
            this.WriteGlobalVariable_FlowLayoutPanel.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.WriteGlobalVariable_FlowLayoutPanel.AutoSize = true;
            this.WriteGlobalVariable_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.UseOutputValue_TableLayoutPanel.SetColumnSpan(this.WriteGlobalVariable_FlowLayoutPanel, 3);
            this.WriteGlobalVariable_FlowLayoutPanel.Controls.Add(this.WriteGlobalVariable_Label);
            this.WriteGlobalVariable_FlowLayoutPanel.Controls.Add(this.WriteVariableType_ComboBox);
            this.WriteGlobalVariable_FlowLayoutPanel.Controls.Add(this.WriteGlobalVariable_ComboBox);
            this.WriteGlobalVariable_FlowLayoutPanel.Location = new System.Drawing.Point(258, 171);
            this.WriteGlobalVariable_FlowLayoutPanel.Margin = new Padding(0);
            this.WriteGlobalVariable_FlowLayoutPanel.Name = "WriteGlobalVariable_FlowLayoutPanel";
            this.WriteGlobalVariable_FlowLayoutPanel.Size = new System.Drawing.Size(285, 29);
            this.WriteGlobalVariable_FlowLayoutPanel.TabIndex = 19;
            this.WriteGlobalVariable_FlowLayoutPanel.WrapContents = false;
            // 
            // WriteGlobalVariable_Label
            // 
            this.WriteGlobalVariable_Label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.WriteGlobalVariable_Label.AutoSize = true;
            this.WriteGlobalVariable_Label.Location = new System.Drawing.Point(3, 3);
            this.WriteGlobalVariable_Label.Margin = new Padding(3);
            this.WriteGlobalVariable_Label.Name = "WriteGlobalVariable_Label";
            this.WriteGlobalVariable_Label.Size = new System.Drawing.Size(71, 15);
            this.WriteGlobalVariable_Label.TabIndex = 17;
            this.WriteGlobalVariable_Label.Text = "As Variable:";
            // 
            // WriteVariableType_ComboBox
            // 
            this.WriteVariableType_ComboBox.Anchor = AnchorStyles.Left;
            this.WriteVariableType_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.WriteVariableType_ComboBox.FormattingEnabled = true;
            this.WriteVariableType_ComboBox.Location = new System.Drawing.Point(80, 3);
            this.WriteVariableType_ComboBox.MinimumSize = new System.Drawing.Size(90, 0);
            this.WriteVariableType_ComboBox.Name = "WriteVariableType_ComboBox";
            this.WriteVariableType_ComboBox.Size = new System.Drawing.Size(90, 23);
            this.WriteVariableType_ComboBox.TabIndex = 19;
            this.Main_ToolTip.SetToolTip(this.WriteVariableType_ComboBox, "Select the variable source, default option is global.");
            // 
            // WriteGlobalVariable_ComboBox
            // 
            this.WriteGlobalVariable_ComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.WriteGlobalVariable_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.WriteGlobalVariable_ComboBox.FormattingEnabled = true;
            this.WriteGlobalVariable_ComboBox.Location = new System.Drawing.Point(176, 3);
            this.WriteGlobalVariable_ComboBox.MinimumSize = new System.Drawing.Size(90, 0);
            this.WriteGlobalVariable_ComboBox.Name = "WriteGlobalVariable_ComboBox";
            this.WriteGlobalVariable_ComboBox.Size = new System.Drawing.Size(90, 23);
            this.WriteGlobalVariable_ComboBox.TabIndex = 18;
            this.Main_ToolTip.SetToolTip(this.WriteGlobalVariable_ComboBox, "Select a global variable to write field value to");
            // 
            // OutputOriginalFile_GroupBox
            // 
            this.OutputOriginalFile_GroupBox.AutoSize = true;
            this.OutputOriginalFile_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputOriginalFile_GroupBox.Controls.Add(this.OutputOriginalFile_TableLayoutPanel);
            this.OutputOriginalFile_GroupBox.Dock = DockStyle.Top;
            this.OutputOriginalFile_GroupBox.Location = new System.Drawing.Point(6, 510);
            this.OutputOriginalFile_GroupBox.Margin = new Padding(6, 3, 6, 6);
            this.OutputOriginalFile_GroupBox.Name = "OutputOriginalFile_GroupBox";
            this.OutputOriginalFile_GroupBox.Size = new System.Drawing.Size(770, 49);
            this.OutputOriginalFile_GroupBox.TabIndex = 3;
            this.OutputOriginalFile_GroupBox.TabStop = false;
            this.OutputOriginalFile_GroupBox.Text = "Output Original File";
            // 
            // OutputOriginalFile_TableLayoutPanel
            // 
            this.OutputOriginalFile_TableLayoutPanel.AutoSize = true;
            this.OutputOriginalFile_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputOriginalFile_TableLayoutPanel.ColumnCount = 3;
            this.OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.OutputOriginalFile_TableLayoutPanel.Controls.Add(this.EnableOutputOriginalFile_CheckBox, 0, 0);
            this.OutputOriginalFile_TableLayoutPanel.Controls.Add(this.OutputOriginalFileComparisonValue_TextBox, 2, 0);
            this.OutputOriginalFile_TableLayoutPanel.Controls.Add(this.OutputOriginalFileCondition_ComboBox, 1, 0);
            this.OutputOriginalFile_TableLayoutPanel.Dock = DockStyle.Fill;
            this.OutputOriginalFile_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.OutputOriginalFile_TableLayoutPanel.Name = "OutputOriginalFile_TableLayoutPanel";
            this.OutputOriginalFile_TableLayoutPanel.RowCount = 1;
            this.OutputOriginalFile_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.OutputOriginalFile_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.OutputOriginalFile_TableLayoutPanel.Size = new System.Drawing.Size(764, 29);
            this.OutputOriginalFile_TableLayoutPanel.TabIndex = 22;
            // 
            // EnableOutputOriginalFile_CheckBox
            // 
            this.EnableOutputOriginalFile_CheckBox.Anchor = AnchorStyles.Left;
            this.EnableOutputOriginalFile_CheckBox.AutoSize = true;
            this.EnableOutputOriginalFile_CheckBox.Location = new System.Drawing.Point(3, 5);
            this.EnableOutputOriginalFile_CheckBox.Name = "EnableOutputOriginalFile_CheckBox";
            this.EnableOutputOriginalFile_CheckBox.Size = new System.Drawing.Size(166, 19);
            this.EnableOutputOriginalFile_CheckBox.TabIndex = 20;
            this.EnableOutputOriginalFile_CheckBox.Text = "Output Original File When";
            this.EnableOutputOriginalFile_CheckBox.UseVisualStyleBackColor = true;
            this.EnableOutputOriginalFile_CheckBox.CheckedChanged += new EventHandler(EnableOutputOriginalFile_CheckBox_CheckedChanged);
            // 
            // OutputOriginalFileComparisonValue_TextBox
            // 
            this.OutputOriginalFileComparisonValue_TextBox.Anchor = AnchorStyles.Left;
            this.OutputOriginalFileComparisonValue_TextBox.Location = new System.Drawing.Point(306, 4);
            this.OutputOriginalFileComparisonValue_TextBox.Name = "OutputOriginalFileComparisonValue_TextBox";
            this.OutputOriginalFileComparisonValue_TextBox.Size = new System.Drawing.Size(161, 21);
            this.OutputOriginalFileComparisonValue_TextBox.TabIndex = 21;
            // 
            // OutputOriginalFileCondition_ComboBox
            // 
            this.OutputOriginalFileCondition_ComboBox.Anchor = AnchorStyles.Left;
            this.OutputOriginalFileCondition_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OutputOriginalFileCondition_ComboBox.FormattingEnabled = true;
            this.OutputOriginalFileCondition_ComboBox.Location = new System.Drawing.Point(175, 3);
            this.OutputOriginalFileCondition_ComboBox.Name = "OutputOriginalFileCondition_ComboBox";
            this.OutputOriginalFileCondition_ComboBox.Size = new System.Drawing.Size(125, 23);
            this.OutputOriginalFileCondition_ComboBox.TabIndex = 22;
            // 
            // Processing_TabPage
            // 
            this.Processing_TabPage.Controls.Add(this.InputValue_GroupBox);
            this.Processing_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Processing_TabPage.Name = "Processing_TabPage";
            this.Processing_TabPage.Padding = new Padding(3);
            this.Processing_TabPage.Size = new System.Drawing.Size(782, 565);
            this.Processing_TabPage.TabIndex = 6;
            this.Processing_TabPage.Text = "Processing";
            this.Processing_TabPage.UseVisualStyleBackColor = true;
            // 
            // InputValue_GroupBox
            // 
            this.InputValue_GroupBox.Controls.Add(this.Processing_TableLayoutPanel);
            this.InputValue_GroupBox.Dock = DockStyle.Fill;
            this.InputValue_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.InputValue_GroupBox.Margin = new Padding(6);
            this.InputValue_GroupBox.Name = "InputValue_GroupBox";
            this.InputValue_GroupBox.Size = new System.Drawing.Size(776, 559);
            this.InputValue_GroupBox.TabIndex = 0;
            this.InputValue_GroupBox.TabStop = false;
            this.InputValue_GroupBox.Text = "Input Value";
            // 
            // Processing_TableLayoutPanel
            // 
            this.Processing_TableLayoutPanel.AutoScroll = true;
            this.Processing_TableLayoutPanel.AutoSize = true;
            this.Processing_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Processing_TableLayoutPanel.ColumnCount = 1;
            this.Processing_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.Processing_TableLayoutPanel.Controls.Add(this.EraseFieldValue_FlowLayoutPanel, 0, 9);
            this.Processing_TableLayoutPanel.Controls.Add(this.Checksum_FlowLayoutPanel, 0, 7);
            this.Processing_TableLayoutPanel.Controls.Add(this.ToolTipMessage_FlowLayoutPanel, 0, 6);
            this.Processing_TableLayoutPanel.Controls.Add(this.SetError_FlowLayoutPanel, 0, 5);
            this.Processing_TableLayoutPanel.Controls.Add(this.Validation_FlowLayoutPanel, 0, 4);
            this.Processing_TableLayoutPanel.Controls.Add(this.ReplaceTextUsingRegex_FlowLayoutPanel, 0, 3);
            this.Processing_TableLayoutPanel.Controls.Add(this.ReplaceTextMatching_FlowLayoutPanel, 0, 2);
            this.Processing_TableLayoutPanel.Controls.Add(this.RemoveTheseCharacters_FlowLayoutPanel, 0, 1);
            this.Processing_TableLayoutPanel.Controls.Add(this.NumberOfRows_FlowLayoutPanel, 0, 0);
            this.Processing_TableLayoutPanel.Controls.Add(this.ExpectedAnswer_FlowLayoutPanel, 0, 10);
            this.Processing_TableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 0, 11);
            this.Processing_TableLayoutPanel.Controls.Add(this.ChecksumTooltip_Label, 0, 8);
            this.Processing_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Processing_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            this.Processing_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Processing_TableLayoutPanel.Name = "Processing_TableLayoutPanel";
            this.Processing_TableLayoutPanel.Padding = new Padding(3);
            this.Processing_TableLayoutPanel.RowCount = 12;
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Processing_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.Processing_TableLayoutPanel.Size = new System.Drawing.Size(770, 539);
            this.Processing_TableLayoutPanel.TabIndex = 0;
            // 
            // EraseFieldValue_FlowLayoutPanel
            // 
            this.EraseFieldValue_FlowLayoutPanel.AutoSize = true;
            this.EraseFieldValue_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.EraseFieldValue_FlowLayoutPanel.Controls.Add(this.EraseFieldValueLength_Label);
            this.EraseFieldValue_FlowLayoutPanel.Controls.Add(this.EraseFieldValueLength_TextBox);
            this.EraseFieldValue_FlowLayoutPanel.Controls.Add(this.EraseFieldValueConfidence_Label);
            this.EraseFieldValue_FlowLayoutPanel.Controls.Add(this.EraseFieldValueConfidence_TextBox);
            this.EraseFieldValue_FlowLayoutPanel.Dock = DockStyle.Fill;
            this.EraseFieldValue_FlowLayoutPanel.Location = new System.Drawing.Point(3, 335);
            this.EraseFieldValue_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
            this.EraseFieldValue_FlowLayoutPanel.Name = "EraseFieldValue_FlowLayoutPanel";
            this.EraseFieldValue_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
            this.EraseFieldValue_FlowLayoutPanel.TabIndex = 8;
            this.EraseFieldValue_FlowLayoutPanel.WrapContents = false;
            // 
            // EraseFieldValueLength_Label
            // 
            this.EraseFieldValueLength_Label.Anchor = AnchorStyles.Left;
            this.EraseFieldValueLength_Label.AutoSize = true;
            this.EraseFieldValueLength_Label.Location = new System.Drawing.Point(3, 6);
            this.EraseFieldValueLength_Label.Name = "EraseFieldValueLength_Label";
            this.EraseFieldValueLength_Label.Size = new System.Drawing.Size(234, 15);
            this.EraseFieldValueLength_Label.TabIndex = 0;
            this.EraseFieldValueLength_Label.Text = "Erase field value when length is less than:";
            // 
            // EraseFieldValueLength_TextBox
            // 
            this.EraseFieldValueLength_TextBox.Anchor = AnchorStyles.Left;
            this.EraseFieldValueLength_TextBox.Location = new System.Drawing.Point(243, 3);
            this.EraseFieldValueLength_TextBox.Name = "EraseFieldValueLength_TextBox";
            this.EraseFieldValueLength_TextBox.Size = new System.Drawing.Size(50, 21);
            this.EraseFieldValueLength_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.EraseFieldValueLength_TextBox, "Erase the field value when number of recognition characters is < this value (0= d" +
    "isabled)");
            this.EraseFieldValueLength_TextBox.KeyPress += new KeyPressEventHandler(EraseFieldValueLength_TextBox_KeyPress);
            // 
            // EraseFieldValueConfidence_Label
            // 
            this.EraseFieldValueConfidence_Label.Anchor = AnchorStyles.Left;
            this.EraseFieldValueConfidence_Label.AutoSize = true;
            this.EraseFieldValueConfidence_Label.Location = new System.Drawing.Point(299, 6);
            this.EraseFieldValueConfidence_Label.Name = "EraseFieldValueConfidence_Label";
            this.EraseFieldValueConfidence_Label.Size = new System.Drawing.Size(262, 15);
            this.EraseFieldValueConfidence_Label.TabIndex = 2;
            this.EraseFieldValueConfidence_Label.Text = "Erase field value when Confidence is less than:";
            // 
            // EraseFieldValueConfidence_TextBox
            // 
            this.EraseFieldValueConfidence_TextBox.Anchor = AnchorStyles.Left;
            this.EraseFieldValueConfidence_TextBox.Location = new System.Drawing.Point(567, 3);
            this.EraseFieldValueConfidence_TextBox.Name = "EraseFieldValueConfidence_TextBox";
            this.EraseFieldValueConfidence_TextBox.Size = new System.Drawing.Size(50, 21);
            this.EraseFieldValueConfidence_TextBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.EraseFieldValueConfidence_TextBox, "Erase the field value when recognition confidence is < this value (0= disabled)");
            this.EraseFieldValueConfidence_TextBox.KeyPress += new KeyPressEventHandler(EraseFieldValueConfidence_TextBox_KeyPress);
            // 
            // Checksum_FlowLayoutPanel
            // 
            this.Checksum_FlowLayoutPanel.AutoSize = true;
            this.Checksum_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputEndsWithChecksum_Label);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputChecksumValidationType_ComboBox);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputTestChecksum_TextBox);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputModulo_Label);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputModulo_TextBox);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputWeightingMask_Label);
            this.Checksum_FlowLayoutPanel.Controls.Add(this.InputWeightingMask_TextBox);
            this.Checksum_FlowLayoutPanel.Dock = DockStyle.Fill;
            this.Checksum_FlowLayoutPanel.Location = new System.Drawing.Point(3, 246);
            this.Checksum_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
            this.Checksum_FlowLayoutPanel.Name = "Checksum_FlowLayoutPanel";
            this.Checksum_FlowLayoutPanel.Size = new System.Drawing.Size(764, 63);
            this.Checksum_FlowLayoutPanel.TabIndex = 7;
            // 
            // InputEndsWithChecksum_Label
            // 
            this.InputEndsWithChecksum_Label.Anchor = AnchorStyles.Left;
            this.InputEndsWithChecksum_Label.AutoSize = true;
            this.InputEndsWithChecksum_Label.Location = new System.Drawing.Point(3, 10);
            this.InputEndsWithChecksum_Label.Name = "InputEndsWithChecksum_Label";
            this.InputEndsWithChecksum_Label.Size = new System.Drawing.Size(126, 15);
            this.InputEndsWithChecksum_Label.TabIndex = 0;
            this.InputEndsWithChecksum_Label.Text = "Ends With Checksum:";
            // 
            // InputChecksumValidationType_ComboBox
            // 
            this.InputChecksumValidationType_ComboBox.Anchor = AnchorStyles.Left;
            this.InputChecksumValidationType_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.InputChecksumValidationType_ComboBox.FormattingEnabled = true;
            this.InputChecksumValidationType_ComboBox.Location = new System.Drawing.Point(135, 7);
            this.InputChecksumValidationType_ComboBox.MinimumSize = new System.Drawing.Size(80, 0);
            this.InputChecksumValidationType_ComboBox.Name = "InputChecksumValidationType_ComboBox";
            this.InputChecksumValidationType_ComboBox.Size = new System.Drawing.Size(200, 23);
            this.InputChecksumValidationType_ComboBox.TabIndex = 7;
            this.InputChecksumValidationType_ComboBox.SelectedIndexChanged += new EventHandler(InputChecksumValidationType_ComboBox_SelectedIndexChanged);
            // 
            // InputTestChecksum_TextBox
            // 
            this.InputTestChecksum_TextBox.Anchor = AnchorStyles.Left;
            this.InputTestChecksum_TextBox.AutoSize = true;
            this.InputTestChecksum_TextBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Checksum_FlowLayoutPanel.SetFlowBreak(this.InputTestChecksum_TextBox, true);
            this.InputTestChecksum_TextBox.Location = new System.Drawing.Point(348, 3);
            this.InputTestChecksum_TextBox.Margin = new Padding(10, 3, 3, 3);
            this.InputTestChecksum_TextBox.MinimumSize = new System.Drawing.Size(95, 30);
            this.InputTestChecksum_TextBox.Name = "InputTestChecksum_TextBox";
            this.InputTestChecksum_TextBox.Size = new System.Drawing.Size(101, 30);
            this.InputTestChecksum_TextBox.TabIndex = 5;
            this.InputTestChecksum_TextBox.Text = "Test Checksum";
            this.Main_ToolTip.SetToolTip(this.InputTestChecksum_TextBox, "Test a checksum\'ed value");
            this.InputTestChecksum_TextBox.UseVisualStyleBackColor = true;
            this.InputTestChecksum_TextBox.Click += new EventHandler(InputTestChecksum_TextBox_Click);
            // 
            // InputModulo_Label
            // 
            this.InputModulo_Label.Anchor = AnchorStyles.Left;
            this.InputModulo_Label.AutoSize = true;
            this.InputModulo_Label.Location = new System.Drawing.Point(3, 42);
            this.InputModulo_Label.Name = "InputModulo_Label";
            this.InputModulo_Label.Size = new System.Drawing.Size(52, 15);
            this.InputModulo_Label.TabIndex = 1;
            this.InputModulo_Label.Text = "Modulo:";
            // 
            // InputModulo_TextBox
            // 
            this.InputModulo_TextBox.Anchor = AnchorStyles.Left;
            this.InputModulo_TextBox.Location = new System.Drawing.Point(61, 39);
            this.InputModulo_TextBox.Name = "InputModulo_TextBox";
            this.InputModulo_TextBox.Size = new System.Drawing.Size(50, 21);
            this.InputModulo_TextBox.TabIndex = 2;
            this.Main_ToolTip.SetToolTip(this.InputModulo_TextBox, "Enter the Modulo base value (e.g. 10, maximum is 36)");
            this.InputModulo_TextBox.KeyPress += new KeyPressEventHandler(InputModulo_TextBox_KeyPress);
            // 
            // InputWeightingMask_Label
            // 
            this.InputWeightingMask_Label.Anchor = AnchorStyles.Left;
            this.InputWeightingMask_Label.AutoSize = true;
            this.InputWeightingMask_Label.Location = new System.Drawing.Point(117, 42);
            this.InputWeightingMask_Label.Name = "InputWeightingMask_Label";
            this.InputWeightingMask_Label.Size = new System.Drawing.Size(98, 15);
            this.InputWeightingMask_Label.TabIndex = 3;
            this.InputWeightingMask_Label.Text = "Weighting Mask:";
            // 
            // InputWeightingMask_TextBox
            // 
            this.InputWeightingMask_TextBox.Anchor = AnchorStyles.Left;
            this.InputWeightingMask_TextBox.Location = new System.Drawing.Point(221, 39);
            this.InputWeightingMask_TextBox.MinimumSize = new System.Drawing.Size(120, 4);
            this.InputWeightingMask_TextBox.Name = "InputWeightingMask_TextBox";
            this.InputWeightingMask_TextBox.Size = new System.Drawing.Size(120, 21);
            this.InputWeightingMask_TextBox.TabIndex = 4;
            this.Main_ToolTip.SetToolTip(this.InputWeightingMask_TextBox, "Enter the checksum Module Weighting Mask (e.g. 13131313)");
            this.InputWeightingMask_TextBox.KeyPress += new KeyPressEventHandler(InputWeightingMask_TextBox_KeyPress);
            // 
            // ToolTipMessage_FlowLayoutPanel
            // 
            this.ToolTipMessage_FlowLayoutPanel.AutoSize = true;
            this.ToolTipMessage_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ToolTipMessage_FlowLayoutPanel.Controls.Add(this.TooltipMessage_Label);
            this.ToolTipMessage_FlowLayoutPanel.Controls.Add(this.TooltipMessage_TextBox);
            this.ToolTipMessage_FlowLayoutPanel.Dock = DockStyle.Fill;
            this.ToolTipMessage_FlowLayoutPanel.Location = new System.Drawing.Point(3, 213);
            this.ToolTipMessage_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
        }
    }
}
