namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// Input field setup form
    /// </summary>
    partial class KfiField_Form
    {
        private void InitializeComponentPart4()
        {
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(UseFolderRange_TextBox), "type in a new range value (e.g. 0001-0999) then press enter to add it to the list");
            ((System.Windows.Forms.Control)(UseFolderRange_TextBox)).KeyPress += new System.Windows.Forms.KeyPressEventHandler(UseFolderRange_TextBox_KeyPress);
            // 
            // FolderRange_ListView
            // 
            ((System.Windows.Forms.Control)(FolderRange_ListView)).Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            FolderRange_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader1});
            FolderRange_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            ((System.Windows.Forms.Control)(FolderRange_ListView)).Location = new System.Drawing.Point(546, 3);
            ((System.Windows.Forms.Control)(FolderRange_ListView)).MaximumSize = new System.Drawing.Size(4, 135);
            ((System.Windows.Forms.Control)(FolderRange_ListView)).MinimumSize = new System.Drawing.Size(88, 4);
            FolderRange_ListView.MultiSelect = false;
            ((System.Windows.Forms.Control)(FolderRange_ListView)).Name = "FolderRange_ListView";
            UseOutputValue_TableLayoutPanel.SetRowSpan((System.Windows.Forms.Control)(FolderRange_ListView), 3);
            ((System.Windows.Forms.Control)(FolderRange_ListView)).Size = new System.Drawing.Size(88, 112);
            ((System.Windows.Forms.Control)(FolderRange_ListView)).TabIndex = 5;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(FolderRange_ListView), "List of available sub directory ranges, double click to remove an entry from list");
            FolderRange_ListView.UseCompatibleStateImageBehavior = false;
            FolderRange_ListView.View = System.Windows.Forms.View.Details;
            ((System.Windows.Forms.Control)(FolderRange_ListView)).DoubleClick += new System.EventHandler(FolderRange_ListView_DoubleClick);
            // 
            // ColumnHeader1
            // 
            ColumnHeader1.Width = 200;
            // 
            // AsPartOfExceptionFileName_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).AutoSize = true;
            UseOutputValue_TableLayoutPanel.SetColumnSpan((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox), 3);
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).Location = new System.Drawing.Point(261, 96);
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).Name = "AsPartOfExceptionFileName_CheckBox";
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).Size = new System.Drawing.Size(196, 19);
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).TabIndex = 7;
            ((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox)).Text = "As Part Of Exception File Name";
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(AsPartOfExceptionFileName_CheckBox), "Use this field value in the exception filename");
            AsPartOfExceptionFileName_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsRoutingRuleText_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).AutoSize = true;
            UseOutputValue_TableLayoutPanel.SetColumnSpan((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox), 3);
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).Location = new System.Drawing.Point(261, 121);
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).Name = "AsRoutingRuleText_CheckBox";
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).Size = new System.Drawing.Size(279, 19);
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).TabIndex = 10;
            ((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox)).Text = "As Routing Rule Text (For Use With ROUTING)";
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(AsRoutingRuleText_CheckBox), "Use this field value as the routing rule text value");
            AsRoutingRuleText_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFBookmarkTitle_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).AutoSize = true;
            UseOutputValue_TableLayoutPanel.SetColumnSpan((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox), 3);
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).Location = new System.Drawing.Point(261, 146);
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).Name = "AsPartOfPDFBookmarkTitle_CheckBox";
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).Size = new System.Drawing.Size(191, 19);
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).TabIndex = 13;
            ((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox)).Text = "As Part Of PDF Bookmark Title";
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(AsPartOfPDFBookmarkTitle_CheckBox), "Use this field value in the PDF Document bookmark title");
            AsPartOfPDFBookmarkTitle_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsMarkupValue_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).AutoSize = true;
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).Location = new System.Drawing.Point(3, 171);
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).Name = "AsMarkupValue_CheckBox";
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).Size = new System.Drawing.Size(118, 19);
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).TabIndex = 15;
            ((System.Windows.Forms.Control)(AsMarkupValue_CheckBox)).Text = "As Markup Value";
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(AsMarkupValue_CheckBox), "Apply this field value as markup on the document (requires a fixed/dynamic zone to" +
        " be specified)");
            AsMarkupValue_CheckBox.UseVisualStyleBackColor = true;
            AsMarkupValue_CheckBox.CheckedChanged += new System.EventHandler(AsMarkupValue_CheckBox_CheckedChanged);
            // 
            // MarkupSettings_Button
            // 
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).AutoSize = true;
            MarkupSettings_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Enabled = false;
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Location = new System.Drawing.Point(149, 171);
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).MinimumSize = new System.Drawing.Size(95, 30);
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Name = "MarkupSettings_Button";
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Size = new System.Drawing.Size(106, 30);
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).TabIndex = 16;
            ((System.Windows.Forms.Control)(MarkupSettings_Button)).Text = "Markup Settings";
            MarkupSettings_Button.UseVisualStyleBackColor = true;
            MarkupSettings_Button.Click += new System.EventHandler(MarkupSettings_Button_Click);
            // 
            // AsPartOfPDFAuthor_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).AutoSize = true;
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).Location = new System.Drawing.Point(546, 121);
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).Name = "AsPartOfPDFAuthor_CheckBox";
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).Size = new System.Drawing.Size(142, 19);
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).TabIndex = 8;
            ((System.Windows.Forms.Control)(AsPartOfPDFAuthor_CheckBox)).Text = "As Part of PDF Author";
            AsPartOfPDFAuthor_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFTitle_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).AutoSize = true;
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).Location = new System.Drawing.Point(546, 146);
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).Name = "AsPartOfPDFTitle_CheckBox";
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).Size = new System.Drawing.Size(130, 19);
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).TabIndex = 11;
            ((System.Windows.Forms.Control)(AsPartOfPDFTitle_CheckBox)).Text = "As Part of PDF Title";
            AsPartOfPDFTitle_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AsPartOfPDFSubject_CheckBox
            // 
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).AutoSize = true;
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).Location = new System.Drawing.Point(546, 171);
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).Name = "AsPartOfPDFSubject_CheckBox";
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).Size = new System.Drawing.Size(148, 19);
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).TabIndex = 14;
            ((System.Windows.Forms.Control)(AsPartOfPDFSubject_CheckBox)).Text = "As Part of PDF Subject";
            AsPartOfPDFSubject_CheckBox.UseVisualStyleBackColor = true;
            // 
            // WriteGlobalVariable_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).AutoSize = true;
            WriteGlobalVariable_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            UseOutputValue_TableLayoutPanel.SetColumnSpan((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel), 3);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(WriteGlobalVariable_Label));
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(WriteVariableType_ComboBox));
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox));
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Location = new System.Drawing.Point(258, 171);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Name = "WriteGlobalVariable_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).Size = new System.Drawing.Size(285, 29);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_FlowLayoutPanel)).TabIndex = 19;
            WriteGlobalVariable_FlowLayoutPanel.WrapContents = false;
            // 
            // WriteGlobalVariable_Label
            // 
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Location = new System.Drawing.Point(3, 3);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Margin = new System.Windows.Forms.Padding(3);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Name = "WriteGlobalVariable_Label";
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Size = new System.Drawing.Size(71, 15);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).TabIndex = 17;
            ((System.Windows.Forms.Control)(WriteGlobalVariable_Label)).Text = "As Variable:";
            // 
            // WriteVariableType_ComboBox
            // 
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            WriteVariableType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            WriteVariableType_ComboBox.FormattingEnabled = true;
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).Location = new System.Drawing.Point(80, 3);
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).MinimumSize = new System.Drawing.Size(90, 0);
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).Name = "WriteVariableType_ComboBox";
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).Size = new System.Drawing.Size(90, 23);
            ((System.Windows.Forms.Control)(WriteVariableType_ComboBox)).TabIndex = 19;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(WriteVariableType_ComboBox), "Select the variable source, default option is global.");
            // 
            // WriteGlobalVariable_ComboBox
            // 
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            WriteGlobalVariable_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            WriteGlobalVariable_ComboBox.FormattingEnabled = true;
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).Location = new System.Drawing.Point(176, 3);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).MinimumSize = new System.Drawing.Size(90, 0);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).Name = "WriteGlobalVariable_ComboBox";
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).Size = new System.Drawing.Size(90, 23);
            ((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox)).TabIndex = 18;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(WriteGlobalVariable_ComboBox), "Select a global variable to write field value to");
            // 
            // OutputOriginalFile_GroupBox
            // 
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).AutoSize = true;
            OutputOriginalFile_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Controls.Add((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel));
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Dock = System.Windows.Forms.DockStyle.Top;
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Location = new System.Drawing.Point(6, 510);
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Margin = new System.Windows.Forms.Padding(6, 3, 6, 6);
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Name = "OutputOriginalFile_GroupBox";
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Size = new System.Drawing.Size(770, 49);
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).TabIndex = 3;
            OutputOriginalFile_GroupBox.TabStop = false;
            ((System.Windows.Forms.Control)(OutputOriginalFile_GroupBox)).Text = "Output Original File";
            // 
            // OutputOriginalFile_TableLayoutPanel
            // 
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).AutoSize = true;
            OutputOriginalFile_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OutputOriginalFile_TableLayoutPanel.ColumnCount = 3;
            OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OutputOriginalFile_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            OutputOriginalFile_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox), 0, 0);
            OutputOriginalFile_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox), 2, 0);
            OutputOriginalFile_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox), 1, 0);
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).Location = new System.Drawing.Point(3, 17);
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).Name = "OutputOriginalFile_TableLayoutPanel";
            OutputOriginalFile_TableLayoutPanel.RowCount = 1;
            OutputOriginalFile_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            OutputOriginalFile_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).Size = new System.Drawing.Size(764, 29);
            ((System.Windows.Forms.Control)(OutputOriginalFile_TableLayoutPanel)).TabIndex = 22;
            // 
            // EnableOutputOriginalFile_CheckBox
            // 
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).AutoSize = true;
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).Location = new System.Drawing.Point(3, 5);
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).Name = "EnableOutputOriginalFile_CheckBox";
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).Size = new System.Drawing.Size(166, 19);
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).TabIndex = 20;
            ((System.Windows.Forms.Control)(EnableOutputOriginalFile_CheckBox)).Text = "Output Original File When";
            EnableOutputOriginalFile_CheckBox.UseVisualStyleBackColor = true;
            EnableOutputOriginalFile_CheckBox.CheckedChanged += new System.EventHandler(EnableOutputOriginalFile_CheckBox_CheckedChanged);
            // 
            // OutputOriginalFileComparisonValue_TextBox
            // 
            ((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox)).Location = new System.Drawing.Point(306, 4);
            ((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox)).Name = "OutputOriginalFileComparisonValue_TextBox";
            ((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox)).Size = new System.Drawing.Size(161, 21);
            ((System.Windows.Forms.Control)(OutputOriginalFileComparisonValue_TextBox)).TabIndex = 21;
            // 
            // OutputOriginalFileCondition_ComboBox
            // 
            ((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            OutputOriginalFileCondition_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            OutputOriginalFileCondition_ComboBox.FormattingEnabled = true;
            ((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox)).Location = new System.Drawing.Point(175, 3);
            ((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox)).Name = "OutputOriginalFileCondition_ComboBox";
            ((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox)).Size = new System.Drawing.Size(125, 23);
            ((System.Windows.Forms.Control)(OutputOriginalFileCondition_ComboBox)).TabIndex = 22;
            // 
            // Processing_TabPage
            // 
            ((System.Windows.Forms.Control)(Processing_TabPage)).Controls.Add((System.Windows.Forms.Control)(InputValue_GroupBox));
            Processing_TabPage.Location = new System.Drawing.Point(4, 24);
            ((System.Windows.Forms.Control)(Processing_TabPage)).Name = "Processing_TabPage";
            ((System.Windows.Forms.Control)(Processing_TabPage)).Padding = new System.Windows.Forms.Padding(3);
            ((System.Windows.Forms.Control)(Processing_TabPage)).Size = new System.Drawing.Size(782, 565);
            Processing_TabPage.TabIndex = 6;
            ((System.Windows.Forms.Control)(Processing_TabPage)).Text = "Processing";
            Processing_TabPage.UseVisualStyleBackColor = true;
            // 
            // InputValue_GroupBox
            // 
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Controls.Add((System.Windows.Forms.Control)(Processing_TableLayoutPanel));
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Location = new System.Drawing.Point(3, 3);
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Margin = new System.Windows.Forms.Padding(6);
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Name = "InputValue_GroupBox";
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Size = new System.Drawing.Size(776, 559);
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).TabIndex = 0;
            InputValue_GroupBox.TabStop = false;
            ((System.Windows.Forms.Control)(InputValue_GroupBox)).Text = "Input Value";
            // 
            // Processing_TableLayoutPanel
            // 
            ((System.Windows.Forms.ScrollableControl)(Processing_TableLayoutPanel)).AutoScroll = true;
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).AutoSize = true;
            Processing_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Processing_TableLayoutPanel.ColumnCount = 1;
            Processing_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel), 0, 9);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel), 0, 7);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel), 0, 6);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(SetError_FlowLayoutPanel), 0, 5);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(Validation_FlowLayoutPanel), 0, 4);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel), 0, 3);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel), 0, 2);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(RemoveTheseCharacters_FlowLayoutPanel), 0, 1);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(NumberOfRows_FlowLayoutPanel), 0, 0);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(ExpectedAnswer_FlowLayoutPanel), 0, 10);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(flowLayoutPanel2), 0, 11);
            Processing_TableLayoutPanel.Controls.Add((System.Windows.Forms.Control)(ChecksumTooltip_Label), 0, 8);
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            Processing_TableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).Location = new System.Drawing.Point(3, 17);
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).Name = "Processing_TableLayoutPanel";
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).Padding = new System.Windows.Forms.Padding(3);
            Processing_TableLayoutPanel.RowCount = 12;
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Processing_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).Size = new System.Drawing.Size(770, 539);
            ((System.Windows.Forms.Control)(Processing_TableLayoutPanel)).TabIndex = 0;
            // 
            // EraseFieldValue_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).AutoSize = true;
            EraseFieldValue_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(EraseFieldValueLength_Label));
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox));
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label));
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox));
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 335);
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Name = "EraseFieldValue_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 27);
            ((System.Windows.Forms.Control)(EraseFieldValue_FlowLayoutPanel)).TabIndex = 8;
            EraseFieldValue_FlowLayoutPanel.WrapContents = false;
            // 
            // EraseFieldValueLength_Label
            // 
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).Location = new System.Drawing.Point(3, 6);
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).Name = "EraseFieldValueLength_Label";
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).Size = new System.Drawing.Size(234, 15);
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(EraseFieldValueLength_Label)).Text = "Erase field value when length is less than:";
            // 
            // EraseFieldValueLength_TextBox
            // 
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).Location = new System.Drawing.Point(243, 3);
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).Name = "EraseFieldValueLength_TextBox";
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).Size = new System.Drawing.Size(50, 21);
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).TabIndex = 1;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox), "Erase the field value when number of recognition characters is < this value (0= di" +
        "sabled)");
            ((System.Windows.Forms.Control)(EraseFieldValueLength_TextBox)).KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EraseFieldValueLength_TextBox_KeyPress);
            // 
            // EraseFieldValueConfidence_Label
            // 
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).Location = new System.Drawing.Point(299, 6);
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).Name = "EraseFieldValueConfidence_Label";
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).Size = new System.Drawing.Size(262, 15);
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).TabIndex = 2;
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_Label)).Text = "Erase field value when Confidence is less than:";
            // 
            // EraseFieldValueConfidence_TextBox
            // 
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).Location = new System.Drawing.Point(567, 3);
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).Name = "EraseFieldValueConfidence_TextBox";
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).Size = new System.Drawing.Size(50, 21);
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).TabIndex = 3;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox), "Erase the field value when recognition confidence is < this value (0= disabled)");
            ((System.Windows.Forms.Control)(EraseFieldValueConfidence_TextBox)).KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EraseFieldValueConfidence_TextBox_KeyPress);
            // 
            // Checksum_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).AutoSize = true;
            Checksum_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputEndsWithChecksum_Label));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputTestChecksum_TextBox));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputModulo_Label));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputModulo_TextBox));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputWeightingMask_Label));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputWeightingMask_TextBox));
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 246);
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Name = "Checksum_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 63);
            ((System.Windows.Forms.Control)(Checksum_FlowLayoutPanel)).TabIndex = 7;
            // 
            // InputEndsWithChecksum_Label
            // 
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).Location = new System.Drawing.Point(3, 10);
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).Name = "InputEndsWithChecksum_Label";
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).Size = new System.Drawing.Size(126, 15);
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(InputEndsWithChecksum_Label)).Text = "Ends With Checksum:";
            // 
            // InputChecksumValidationType_ComboBox
            // 
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            InputChecksumValidationType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            InputChecksumValidationType_ComboBox.FormattingEnabled = true;
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).Location = new System.Drawing.Point(135, 6);
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).MinimumSize = new System.Drawing.Size(80, 0);
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).Name = "InputChecksumValidationType_ComboBox";
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).Size = new System.Drawing.Size(200, 23);
            ((System.Windows.Forms.Control)(InputChecksumValidationType_ComboBox)).TabIndex = 7;
            InputChecksumValidationType_ComboBox.SelectedIndexChanged += new System.EventHandler(this.InputChecksumValidationType_ComboBox_SelectedIndexChanged);
            // 
            // InputTestChecksum_TextBox
            // 
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).AutoSize = true;
            InputTestChecksum_TextBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Checksum_FlowLayoutPanel.SetFlowBreak((System.Windows.Forms.Control)(InputTestChecksum_TextBox), true);
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Location = new System.Drawing.Point(348, 3);
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).MinimumSize = new System.Drawing.Size(95, 30);
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Name = "InputTestChecksum_TextBox";
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Size = new System.Drawing.Size(101, 30);
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).TabIndex = 5;
            ((System.Windows.Forms.Control)(InputTestChecksum_TextBox)).Text = "Test Checksum";
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputTestChecksum_TextBox), "Test a checksum\'ed value");
            InputTestChecksum_TextBox.UseVisualStyleBackColor = true;
            InputTestChecksum_TextBox.Click += new System.EventHandler(this.InputTestChecksum_TextBox_Click);
            // 
            // InputModulo_Label
            // 
            ((System.Windows.Forms.Control)(InputModulo_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputModulo_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputModulo_Label)).Location = new System.Drawing.Point(3, 42);
            ((System.Windows.Forms.Control)(InputModulo_Label)).Name = "InputModulo_Label";
            ((System.Windows.Forms.Control)(InputModulo_Label)).Size = new System.Drawing.Size(52, 15);
            ((System.Windows.Forms.Control)(InputModulo_Label)).TabIndex = 1;
            ((System.Windows.Forms.Control)(InputModulo_Label)).Text = "Modulo:";
            // 
            // InputModulo_TextBox
            // 
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).Location = new System.Drawing.Point(61, 39);
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).Name = "InputModulo_TextBox";
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).Size = new System.Drawing.Size(50, 21);
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).TabIndex = 2;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputModulo_TextBox), "Enter the Modulo base value (e.g. 10, maximum is 36)");
            ((System.Windows.Forms.Control)(InputModulo_TextBox)).KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.InputModulo_TextBox_KeyPress);
            // 
            // InputWeightingMask_Label
            // 
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).Location = new System.Drawing.Point(117, 42);
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).Name = "InputWeightingMask_Label";
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).Size = new System.Drawing.Size(98, 15);
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).TabIndex = 3;
            ((System.Windows.Forms.Control)(InputWeightingMask_Label)).Text = "Weighting Mask:";
            // 
            // InputWeightingMask_TextBox
            // 
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).Location = new System.Drawing.Point(221, 39);
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).MinimumSize = new System.Drawing.Size(120, 4);
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).Name = "InputWeightingMask_TextBox";
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).Size = new System.Drawing.Size(120, 21);
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).TabIndex = 4;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputWeightingMask_TextBox), "Enter the checksum Module Weighting Mask (e.g. 13131313)");
            ((System.Windows.Forms.Control)(InputWeightingMask_TextBox)).KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.InputWeightingMask_TextBox_KeyPress);
            // 
            // ToolTipMessage_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).AutoSize = true;
            ToolTipMessage_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(TooltipMessage_Label));
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(TooltipMessage_TextBox));
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 213);
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Name = "ToolTipMessage_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 27);
            ((System.Windows.Forms.Control)(ToolTipMessage_FlowLayoutPanel)).TabIndex = 6;
            ToolTipMessage_FlowLayoutPanel.WrapContents = false;
            // 
            // TooltipMessage_Label
            // 
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).Location = new System.Drawing.Point(3, 6);
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).Name = "TooltipMessage_Label";
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).Size = new System.Drawing.Size(101, 15);
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(TooltipMessage_Label)).Text = "Tooltip Message:";
            // 
            // TooltipMessage_TextBox
            // 
            ((System.Windows.Forms.Control)(TooltipMessage_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(TooltipMessage_TextBox)).Location = new System.Drawing.Point(110, 3);
            ((System.Windows.Forms.Control)(TooltipMessage_TextBox)).Name = "TooltipMessage_TextBox";
            ((System.Windows.Forms.Control)(TooltipMessage_TextBox)).Size = new System.Drawing.Size(623, 21);
            ((System.Windows.Forms.Control)(TooltipMessage_TextBox)).TabIndex = 1;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(TooltipMessage_TextBox), "Enter the field tooltip message you want to display to the operator");
            // 
            // SetError_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).AutoSize = true;
            SetError_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label));
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox));
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label));
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox));
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 180);
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Name = "SetError_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 27);
            ((System.Windows.Forms.Control)(SetError_FlowLayoutPanel)).TabIndex = 5;
            SetError_FlowLayoutPanel.WrapContents = false;
            // 
            // SetErrorWhenTextEquals_Label
            // 
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).Location = new System.Drawing.Point(3, 6);
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).Name = "SetErrorWhenTextEquals_Label";
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).Size = new System.Drawing.Size(160, 15);
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_Label)).Text = "Set Error When Text Equals:";
            // 
            // SetErrorWhenTextEquals_TextBox
            // 
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox)).Location = new System.Drawing.Point(169, 3);
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox)).Name = "SetErrorWhenTextEquals_TextBox";
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox)).Size = new System.Drawing.Size(157, 21);
            ((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox)).TabIndex = 1;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(SetErrorWhenTextEquals_TextBox), "Force a validation error when the value of the field is equal to the entered text" +
        " value");
            // 
            // SetErrorWhenTextDoesNotEqual_Label
            // 
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).Location = new System.Drawing.Point(332, 6);
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).Name = "SetErrorWhenTextDoesNotEqual_Label";
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).Size = new System.Drawing.Size(199, 15);
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).TabIndex = 2;
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_Label)).Text = "Set Error When Text Doesn\'t Equal:";
            // 
            // SetErrorWhenTextDoesNotEqual_TextBox
            // 
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox)).Location = new System.Drawing.Point(537, 3);
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox)).Name = "SetErrorWhenTextDoesNotEqual_TextBox";
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox)).Size = new System.Drawing.Size(196, 21);
            ((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox)).TabIndex = 3;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(SetErrorWhenTextDoesNotEqual_TextBox), "Force a validation error when the value of the field is not equal to the entered" +
        " text value");
            // 
            // Validation_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).AutoSize = true;
            Validation_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputValidationMask_Label));
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputValidationMask_TextBox));
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputValidationString_Label));
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputValidationString_TextBox));
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 147);
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Name = "Validation_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 27);
            ((System.Windows.Forms.Control)(Validation_FlowLayoutPanel)).TabIndex = 4;
            Validation_FlowLayoutPanel.WrapContents = false;
            // 
            // InputValidationMask_Label
            // 
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).Location = new System.Drawing.Point(3, 6);
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).Name = "InputValidationMask_Label";
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).Size = new System.Drawing.Size(97, 15);
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(InputValidationMask_Label)).Text = "Validation Mask:";
            // 
            // InputValidationMask_TextBox
            // 
            ((System.Windows.Forms.Control)(InputValidationMask_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputValidationMask_TextBox)).Location = new System.Drawing.Point(106, 3);
            ((System.Windows.Forms.Control)(InputValidationMask_TextBox)).Name = "InputValidationMask_TextBox";
            ((System.Windows.Forms.Control)(InputValidationMask_TextBox)).Size = new System.Drawing.Size(198, 21);
            ((System.Windows.Forms.Control)(InputValidationMask_TextBox)).TabIndex = 1;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputValidationMask_TextBox), "Enter validation mask as any combination of the following characters A9Z?*.,/\\|-" +
        "_  e.g. AAA.999.999Z (where A=Alpha, 9=Numeric, Z=AlphaNumeric, ?=Any, *=Accept " +
        "All Remaining characters)");
            // 
            // InputValidationString_Label
            // 
            ((System.Windows.Forms.Control)(InputValidationString_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputValidationString_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputValidationString_Label)).Location = new System.Drawing.Point(310, 6);
            ((System.Windows.Forms.Control)(InputValidationString_Label)).Name = "InputValidationString_Label";
            ((System.Windows.Forms.Control)(InputValidationString_Label)).Size = new System.Drawing.Size(99, 15);
            ((System.Windows.Forms.Control)(InputValidationString_Label)).TabIndex = 2;
            ((System.Windows.Forms.Control)(InputValidationString_Label)).Text = "Validation String:";
            // 
            // InputValidationString_TextBox
            // 
            ((System.Windows.Forms.Control)(InputValidationString_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputValidationString_TextBox)).Location = new System.Drawing.Point(415, 3);
            ((System.Windows.Forms.Control)(InputValidationString_TextBox)).Name = "InputValidationString_TextBox";
            ((System.Windows.Forms.Control)(InputValidationString_TextBox)).Size = new System.Drawing.Size(198, 21);
            ((System.Windows.Forms.Control)(InputValidationString_TextBox)).TabIndex = 3;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputValidationString_TextBox), "A specific text string that must appear in the field value. ?=Any single character" +
        ", *=Zero or more characters, #=Any single digit (0–9)");
            // 
            // ReplaceTextUsingRegex_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).AutoSize = true;
            ReplaceTextUsingRegex_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceRegex_Label));
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputRegexEdit_Button));
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox));
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 105);
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Name = "ReplaceTextUsingRegex_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 36);
            ((System.Windows.Forms.Control)(ReplaceTextUsingRegex_FlowLayoutPanel)).TabIndex = 3;
            ReplaceTextUsingRegex_FlowLayoutPanel.WrapContents = false;
            // 
            // InputReplaceRegex_Label
            // 
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).Location = new System.Drawing.Point(3, 10);
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).Name = "InputReplaceRegex_Label";
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).Size = new System.Drawing.Size(156, 15);
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(InputReplaceRegex_Label)).Text = "Replace Text Using Regex:";
            // 
            // InputRegexEdit_Button
            // 
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).AutoSize = true;
            InputRegexEdit_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).Location = new System.Drawing.Point(165, 3);
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).MinimumSize = new System.Drawing.Size(95, 30);
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).Name = "InputRegexEdit_Button";
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).Size = new System.Drawing.Size(95, 30);
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).TabIndex = 1;
            ((System.Windows.Forms.Control)(InputRegexEdit_Button)).Text = "Regex Edit";
            InputRegexEdit_Button.UseVisualStyleBackColor = true;
            InputRegexEdit_Button.Click += new System.EventHandler(this.InputRegexEdit_Button_Click);
            // 
            // InputReplaceTextUsingRegex_TextBox
            // 
            ((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox)).Location = new System.Drawing.Point(266, 7);
            ((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox)).Name = "InputReplaceTextUsingRegex_TextBox";
            ((System.Windows.Forms.TextBoxBase)(InputReplaceTextUsingRegex_TextBox)).ReadOnly = true;
            ((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox)).Size = new System.Drawing.Size(410, 21);
            ((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox)).TabIndex = 2;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputReplaceTextUsingRegex_TextBox), "These are the regex replace/with pairs");
            // 
            // ReplaceTextMatching_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).AutoSize = true;
            ReplaceTextMatching_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceText_Label));
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceMatching_TextBox));
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceWith_Label));
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputReplaceWith_TextBox));
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Location = new System.Drawing.Point(3, 72);
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Name = "ReplaceTextMatching_FlowLayoutPanel";
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).Size = new System.Drawing.Size(764, 27);
            ((System.Windows.Forms.Control)(ReplaceTextMatching_FlowLayoutPanel)).TabIndex = 2;
            ReplaceTextMatching_FlowLayoutPanel.WrapContents = false;
            // 
            // InputReplaceText_Label
            // 
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).Location = new System.Drawing.Point(3, 6);
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).Name = "InputReplaceText_Label";
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).Size = new System.Drawing.Size(136, 15);
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).TabIndex = 0;
            ((System.Windows.Forms.Control)(InputReplaceText_Label)).Text = "Replace Text Matching:";
            // 
            // InputReplaceMatching_TextBox
            // 
            ((System.Windows.Forms.Control)(InputReplaceMatching_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceMatching_TextBox)).Location = new System.Drawing.Point(145, 3);
            ((System.Windows.Forms.Control)(InputReplaceMatching_TextBox)).Name = "InputReplaceMatching_TextBox";
            ((System.Windows.Forms.Control)(InputReplaceMatching_TextBox)).Size = new System.Drawing.Size(198, 21);
            ((System.Windows.Forms.Control)(InputReplaceMatching_TextBox)).TabIndex = 1;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputReplaceMatching_TextBox), "Enter the character/string you want to find, or use E_M_P_T_Y to replace a blank " +
        "zone with the replacement string");
            // 
            // InputReplaceWith_Label
            // 
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).AutoSize = true;
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).Location = new System.Drawing.Point(349, 6);
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).Name = "InputReplaceWith_Label";
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).Size = new System.Drawing.Size(34, 15);
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).TabIndex = 2;
            ((System.Windows.Forms.Control)(InputReplaceWith_Label)).Text = "With:";
            // 
            // InputReplaceWith_TextBox
            // 
            ((System.Windows.Forms.Control)(InputReplaceWith_TextBox)).Anchor = System.Windows.Forms.AnchorStyles.Left;
            ((System.Windows.Forms.Control)(InputReplaceWith_TextBox)).Location = new System.Drawing.Point(389, 3);
            ((System.Windows.Forms.Control)(InputReplaceWith_TextBox)).Name = "InputReplaceWith_TextBox";
            ((System.Windows.Forms.Control)(InputReplaceWith_TextBox)).Size = new System.Drawing.Size(198, 21);
            ((System.Windows.Forms.Control)(InputReplaceWith_TextBox)).TabIndex = 3;
            Main_ToolTip.SetToolTip((System.Windows.Forms.Control)(InputReplaceWith_TextBox), "Enter the character/string you want to replace it with (supports using system plac" +
        "eholders)");
            // 
            // RemoveTheseCharacters_FlowLayoutPanel
            // 
            ((System.Windows.Forms.Control)(RemoveTheseCharacters_FlowLayoutPanel)).AutoSize = true;
            RemoveTheseCharacters_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ((System.Windows.Forms.Control)(RemoveTheseCharacters_FlowLayoutPanel)).Controls.Add((System.Windows.Forms.Control)(InputRemoveCharacters_Label));
        }
    }
}
