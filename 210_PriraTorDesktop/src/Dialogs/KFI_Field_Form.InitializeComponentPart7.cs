/*
 * Lays out the dialog's folder, date, extraction and format controls and wires their event
 * handlers.
 */
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form
    {
        /// <summary>
        /// Assigns properties only, so every control field must already be constructed.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KFI_Field_Form));
            BrowseForFolder_GroupBox.TabIndex = 3;
            BrowseForFolder_GroupBox.TabStop = false;
            BrowseForFolder_GroupBox.Text = "Browse For Folder";
            // 
            // BrowseForFolder_FlowLayoutPanel
            // 
            BrowseForFolder_FlowLayoutPanel.AutoSize = true;
            BrowseForFolder_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BrowseForFolder_FlowLayoutPanel.Controls.Add(UseSubfolderName_CheckBox);
            BrowseForFolder_FlowLayoutPanel.Dock = DockStyle.Fill;
            BrowseForFolder_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            BrowseForFolder_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            BrowseForFolder_FlowLayoutPanel.Name = "BrowseForFolder_FlowLayoutPanel";
            BrowseForFolder_FlowLayoutPanel.Size = new System.Drawing.Size(147, 54);
            BrowseForFolder_FlowLayoutPanel.TabIndex = 0;
            BrowseForFolder_FlowLayoutPanel.WrapContents = false;
            // 
            // UseSubfolderName_CheckBox
            // 
            UseSubfolderName_CheckBox.AutoSize = true;
            UseSubfolderName_CheckBox.Location = new System.Drawing.Point(3, 3);
            UseSubfolderName_CheckBox.Name = "UseSubfolderName_CheckBox";
            UseSubfolderName_CheckBox.Size = new System.Drawing.Size(141, 19);
            UseSubfolderName_CheckBox.TabIndex = 0;
            UseSubfolderName_CheckBox.Text = "Use Subfolder Name";
            Main_ToolTip.SetToolTip(UseSubfolderName_CheckBox, "Select/Create a subdirectory name within the default output directory");
            UseSubfolderName_CheckBox.UseVisualStyleBackColor = true;
            UseSubfolderName_CheckBox.CheckedChanged += UseSubfolderName_CheckBox_CheckedChanged;
            //
            // DateTime_GroupBox
            //
            DateTime_GroupBox.AutoSize = true;
            DateTime_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DateTime_GroupBox.Controls.Add(DateAnTime_FlowLayoutPanel);
            DateTime_GroupBox.Dock = DockStyle.Fill;
            DateTime_GroupBox.Location = new System.Drawing.Point(499, 256);
            DateTime_GroupBox.Name = "DateTime_GroupBox";
            DateTime_GroupBox.Size = new System.Drawing.Size(109, 74);
            DateTime_GroupBox.TabIndex = 2;
            DateTime_GroupBox.TabStop = false;
            DateTime_GroupBox.Text = "Date && Time";
            //
            // DateAnTime_FlowLayoutPanel
            //
            DateAnTime_FlowLayoutPanel.AutoSize = true;
            DateAnTime_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DateAnTime_FlowLayoutPanel.Controls.Add(CurrentDate_CheckBox);
            DateAnTime_FlowLayoutPanel.Controls.Add(CurrentTime_CheckBox);
            DateAnTime_FlowLayoutPanel.Dock = DockStyle.Fill;
            DateAnTime_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            DateAnTime_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            DateAnTime_FlowLayoutPanel.Name = "DateAnTime_FlowLayoutPanel";
            DateAnTime_FlowLayoutPanel.Size = new System.Drawing.Size(103, 54);
            DateAnTime_FlowLayoutPanel.TabIndex = 0;
            DateAnTime_FlowLayoutPanel.WrapContents = false;
            // 
            // CurrentDate_CheckBox
            // 
            CurrentDate_CheckBox.Anchor = AnchorStyles.Left;
            CurrentDate_CheckBox.AutoSize = true;
            CurrentDate_CheckBox.Location = new System.Drawing.Point(3, 3);
            CurrentDate_CheckBox.Name = "CurrentDate_CheckBox";
            CurrentDate_CheckBox.Size = new System.Drawing.Size(95, 19);
            CurrentDate_CheckBox.TabIndex = 0;
            CurrentDate_CheckBox.Text = "Current Date";
            Main_ToolTip.SetToolTip(CurrentDate_CheckBox, "Use todays date as the field value");
            CurrentDate_CheckBox.UseVisualStyleBackColor = true;
            // 
            // CurrentTime_CheckBox
            // 
            CurrentTime_CheckBox.Anchor = AnchorStyles.Left;
            CurrentTime_CheckBox.AutoSize = true;
            CurrentTime_CheckBox.Location = new System.Drawing.Point(3, 28);
            CurrentTime_CheckBox.Name = "CurrentTime_CheckBox";
            CurrentTime_CheckBox.Size = new System.Drawing.Size(97, 19);
            CurrentTime_CheckBox.TabIndex = 1;
            CurrentTime_CheckBox.Text = "Current Time";
            Main_ToolTip.SetToolTip(CurrentTime_CheckBox, "Use the current time (in 24:mm format) as the field value");
            CurrentTime_CheckBox.UseVisualStyleBackColor = true;
            //
            // OtherSource_GroupBox
            //
            OtherSource_GroupBox.AutoSize = true;
            OtherSource_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ExtractValue_TableLayoutPanel.SetColumnSpan(OtherSource_GroupBox, 3);
            OtherSource_GroupBox.Controls.Add(OtherSource_TableLayoutPanel);
            OtherSource_GroupBox.Dock = DockStyle.Fill;
            OtherSource_GroupBox.Location = new System.Drawing.Point(3, 3);
            OtherSource_GroupBox.Name = "OtherSource_GroupBox";
            OtherSource_GroupBox.Size = new System.Drawing.Size(764, 247);
            OtherSource_GroupBox.TabIndex = 0;
            OtherSource_GroupBox.TabStop = false;
            OtherSource_GroupBox.Text = "Other Source";
            //
            // OtherSource_TableLayoutPanel
            //
            OtherSource_TableLayoutPanel.AutoSize = true;
            OtherSource_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OtherSource_TableLayoutPanel.ColumnCount = 6;
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OtherSource_TableLayoutPanel.Controls.Add(ReadVariableType_ComboBox, 1, 4);
            OtherSource_TableLayoutPanel.Controls.Add(ExtractFrom_Label, 0, 0);
            OtherSource_TableLayoutPanel.Controls.Add(WindowTitle_Label, 0, 1);
            OtherSource_TableLayoutPanel.Controls.Add(EntryInDataFile_Label, 0, 2);
            OtherSource_TableLayoutPanel.Controls.Add(SequenceNo_Label, 0, 3);
            OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_Label, 0, 6);
            OtherSource_TableLayoutPanel.Controls.Add(PreviousFieldToCopy_ComboBox, 1, 0);
            OtherSource_TableLayoutPanel.Controls.Add(WindowTitle_TextBox, 1, 1);
            OtherSource_TableLayoutPanel.Controls.Add(EntryInDataFile_TextBox, 1, 2);
            OtherSource_TableLayoutPanel.Controls.Add(SequenceNo_TextBox, 1, 3);
            OtherSource_TableLayoutPanel.Controls.Add(IncrementAfterDoc_CheckBox, 2, 3);
            OtherSource_TableLayoutPanel.Controls.Add(IncrementAfterBatch_CheckBox, 3, 3);
            OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_TextBox, 1, 6);
            OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_ComboBox, 4, 6);
            OtherSource_TableLayoutPanel.Controls.Add(Tag_Button, 5, 6);
            OtherSource_TableLayoutPanel.Controls.Add(ExtractionOptions_GroupBox, 4, 0);
            OtherSource_TableLayoutPanel.Controls.Add(ReadGlobalVariable_Label, 0, 4);
            OtherSource_TableLayoutPanel.Controls.Add(ReadGlobalVariable_ComboBox, 2, 4);
            OtherSource_TableLayoutPanel.Dock = DockStyle.Fill;
            OtherSource_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            OtherSource_TableLayoutPanel.Name = "OtherSource_TableLayoutPanel";
            OtherSource_TableLayoutPanel.RowCount = 7;
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OtherSource_TableLayoutPanel.Size = new System.Drawing.Size(758, 227);
            OtherSource_TableLayoutPanel.TabIndex = 0;
            // 
            // ReadVariableType_ComboBox
            // 
            ReadVariableType_ComboBox.Anchor = AnchorStyles.Left;
            ReadVariableType_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ReadVariableType_ComboBox.FormattingEnabled = true;
            ReadVariableType_ComboBox.Location = new System.Drawing.Point(111, 113);
            ReadVariableType_ComboBox.MinimumSize = new System.Drawing.Size(90, 0);
            ReadVariableType_ComboBox.Name = "ReadVariableType_ComboBox";
            ReadVariableType_ComboBox.Size = new System.Drawing.Size(90, 23);
            ReadVariableType_ComboBox.TabIndex = 11;
            Main_ToolTip.SetToolTip(ReadVariableType_ComboBox, "Select the variable source, default option is global.");
            // 
            // ExtractFrom_Label
            // 
            ExtractFrom_Label.Anchor = AnchorStyles.Left;
            ExtractFrom_Label.AutoSize = true;
            ExtractFrom_Label.Location = new System.Drawing.Point(3, 7);
            ExtractFrom_Label.Name = "ExtractFrom_Label";
            ExtractFrom_Label.Size = new System.Drawing.Size(79, 15);
            ExtractFrom_Label.TabIndex = 0;
            ExtractFrom_Label.Text = "Extract From:";
            // 
            // WindowTitle_Label
            // 
            WindowTitle_Label.Anchor = AnchorStyles.Left;
            WindowTitle_Label.AutoSize = true;
            WindowTitle_Label.Location = new System.Drawing.Point(3, 35);
            WindowTitle_Label.Name = "WindowTitle_Label";
            WindowTitle_Label.Size = new System.Drawing.Size(80, 15);
            WindowTitle_Label.TabIndex = 1;
            WindowTitle_Label.Text = "Window Title:";
            // 
            // EntryInDataFile_Label
            // 
            EntryInDataFile_Label.Anchor = AnchorStyles.Left;
            EntryInDataFile_Label.AutoSize = true;
            EntryInDataFile_Label.Location = new System.Drawing.Point(3, 62);
            EntryInDataFile_Label.Name = "EntryInDataFile_Label";
            EntryInDataFile_Label.Size = new System.Drawing.Size(102, 15);
            EntryInDataFile_Label.TabIndex = 2;
            EntryInDataFile_Label.Text = "Entry In Data File:";
            // 
            // SequenceNo_Label
            // 
            SequenceNo_Label.Anchor = AnchorStyles.Left;
            SequenceNo_Label.AutoSize = true;
            SequenceNo_Label.Location = new System.Drawing.Point(3, 89);
            SequenceNo_Label.Name = "SequenceNo_Label";
            SequenceNo_Label.Size = new System.Drawing.Size(85, 15);
            SequenceNo_Label.TabIndex = 3;
            SequenceNo_Label.Text = "Sequence No:";
            // 
            // CustomExtract_Label
            // 
            CustomExtract_Label.Anchor = AnchorStyles.Left;
            CustomExtract_Label.AutoSize = true;
            CustomExtract_Label.Location = new System.Drawing.Point(3, 202);
            CustomExtract_Label.Name = "CustomExtract_Label";
            CustomExtract_Label.Size = new System.Drawing.Size(92, 15);
            CustomExtract_Label.TabIndex = 5;
            CustomExtract_Label.Text = "Custom Extract:";
            // 
            // PreviousFieldToCopy_ComboBox
            // 
            PreviousFieldToCopy_ComboBox.Anchor = AnchorStyles.Left;
            OtherSource_TableLayoutPanel.SetColumnSpan(PreviousFieldToCopy_ComboBox, 3);
            PreviousFieldToCopy_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            PreviousFieldToCopy_ComboBox.FormattingEnabled = true;
            PreviousFieldToCopy_ComboBox.Location = new System.Drawing.Point(111, 3);
            PreviousFieldToCopy_ComboBox.Name = "PreviousFieldToCopy_ComboBox";
            PreviousFieldToCopy_ComboBox.Size = new System.Drawing.Size(218, 23);
            PreviousFieldToCopy_ComboBox.TabIndex = 0;
            Main_ToolTip.SetToolTip(PreviousFieldToCopy_ComboBox, "Select an item to derive the value from");
            // 
            // WindowTitle_TextBox
            // 
            WindowTitle_TextBox.Anchor = AnchorStyles.Left;
            OtherSource_TableLayoutPanel.SetColumnSpan(WindowTitle_TextBox, 3);
            WindowTitle_TextBox.Location = new System.Drawing.Point(111, 32);
            WindowTitle_TextBox.Name = "WindowTitle_TextBox";
            WindowTitle_TextBox.Size = new System.Drawing.Size(218, 21);
            WindowTitle_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(WindowTitle_TextBox, "Enter the partial title of the window whose name you wish to find");
            // 
            // EntryInDataFile_TextBox
            // 
            EntryInDataFile_TextBox.Anchor = AnchorStyles.Left;
            OtherSource_TableLayoutPanel.SetColumnSpan(EntryInDataFile_TextBox, 3);
            EntryInDataFile_TextBox.Location = new System.Drawing.Point(111, 59);
            EntryInDataFile_TextBox.Name = "EntryInDataFile_TextBox";
            EntryInDataFile_TextBox.Size = new System.Drawing.Size(218, 21);
            EntryInDataFile_TextBox.TabIndex = 2;
            Main_ToolTip.SetToolTip(EntryInDataFile_TextBox, "The column or path of the value to read when importing from an existing index file");
            // 
            // SequenceNo_TextBox
            // 
            SequenceNo_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            SequenceNo_TextBox.Location = new System.Drawing.Point(111, 86);
            SequenceNo_TextBox.Name = "SequenceNo_TextBox";
            SequenceNo_TextBox.Size = new System.Drawing.Size(90, 21);
            SequenceNo_TextBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(SequenceNo_TextBox, "Sequence Number Next Value (0 = disabled)");
            SequenceNo_TextBox.KeyPress += SequenceNo_TextBox_KeyPress;
            // 
            // IncrementAfterDoc_CheckBox
            // 
            IncrementAfterDoc_CheckBox.Anchor = AnchorStyles.Left;
            IncrementAfterDoc_CheckBox.AutoSize = true;
            IncrementAfterDoc_CheckBox.Location = new System.Drawing.Point(207, 87);
            IncrementAfterDoc_CheckBox.Name = "IncrementAfterDoc_CheckBox";
            IncrementAfterDoc_CheckBox.Size = new System.Drawing.Size(98, 19);
            IncrementAfterDoc_CheckBox.TabIndex = 4;
            IncrementAfterDoc_CheckBox.Text = "Incr After Doc";
            Main_ToolTip.SetToolTip(IncrementAfterDoc_CheckBox, "Increment sequence number after each document is profiled");
            IncrementAfterDoc_CheckBox.UseVisualStyleBackColor = true;
            IncrementAfterDoc_CheckBox.CheckedChanged += IncrementAfterDoc_CheckBox_CheckedChanged;
            // 
            // IncrementAfterBatch_CheckBox
            // 
            IncrementAfterBatch_CheckBox.Anchor = AnchorStyles.Left;
            IncrementAfterBatch_CheckBox.AutoSize = true;
            IncrementAfterBatch_CheckBox.Location = new System.Drawing.Point(311, 87);
            IncrementAfterBatch_CheckBox.Name = "IncrementAfterBatch_CheckBox";
            IncrementAfterBatch_CheckBox.Size = new System.Drawing.Size(79, 19);
            IncrementAfterBatch_CheckBox.TabIndex = 5;
            IncrementAfterBatch_CheckBox.Text = "Incr After Batch";
            Main_ToolTip.SetToolTip(IncrementAfterBatch_CheckBox, "Increment sequence number after each batch is profiled");
            IncrementAfterBatch_CheckBox.UseVisualStyleBackColor = true;
            IncrementAfterBatch_CheckBox.CheckedChanged += IncrementAfterBatch_CheckBox_CheckedChanged;
            // 
            // CustomExtract_TextBox
            // 
            OtherSource_TableLayoutPanel.SetColumnSpan(CustomExtract_TextBox, 3);
            CustomExtract_TextBox.Dock = DockStyle.Fill;
            CustomExtract_TextBox.Location = new System.Drawing.Point(111, 195);
            CustomExtract_TextBox.Name = "CustomExtract_TextBox";
            CustomExtract_TextBox.Size = new System.Drawing.Size(279, 21);
            CustomExtract_TextBox.TabIndex = 7;
            Main_ToolTip.SetToolTip(CustomExtract_TextBox, "Enter the custom extract field value or select values from the list (to add or subtract values use something like =<<Pages In Document>>+<<Starting Page No>>)");
            // 
            // CustomExtract_ComboBox
            // 
            CustomExtract_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            CustomExtract_ComboBox.FormattingEnabled = true;
            CustomExtract_ComboBox.Location = new System.Drawing.Point(396, 195);
            CustomExtract_ComboBox.Name = "CustomExtract_ComboBox";
            CustomExtract_ComboBox.Size = new System.Drawing.Size(261, 23);
            CustomExtract_ComboBox.TabIndex = 9;
            CustomExtract_ComboBox.SelectedIndexChanged += CustomExtract_ComboBox_SelectedIndexChanged;
            // 
            // Tag_Button
            // 
            Tag_Button.AutoSize = true;
            Tag_Button.Location = new System.Drawing.Point(663, 194);
            Tag_Button.Margin = new Padding(3, 2, 3, 3);
            Tag_Button.Name = "Tag_Button";
            Tag_Button.Size = new System.Drawing.Size(52, 30);
            Tag_Button.TabIndex = 10;
            Tag_Button.Text = "Tag";
            Main_ToolTip.SetToolTip(Tag_Button, "Insert image tag (EXIF) values in to the custom extract data");
            Tag_Button.UseVisualStyleBackColor = true;
            Tag_Button.Click += Tag_Button_Click;
            // 
            // ExtractionOptions_GroupBox
            //
            ExtractionOptions_GroupBox.AutoSize = true;
            ExtractionOptions_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OtherSource_TableLayoutPanel.SetColumnSpan(ExtractionOptions_GroupBox, 2);
            ExtractionOptions_GroupBox.Controls.Add(ExtractionOptions_TableLayoutPanel);
            ExtractionOptions_GroupBox.Dock = DockStyle.Fill;
            ExtractionOptions_GroupBox.Location = new System.Drawing.Point(396, 3);
            ExtractionOptions_GroupBox.Name = "ExtractionOptions_GroupBox";
            OtherSource_TableLayoutPanel.SetRowSpan(ExtractionOptions_GroupBox, 6);
            ExtractionOptions_GroupBox.Size = new System.Drawing.Size(359, 186);
            ExtractionOptions_GroupBox.TabIndex = 8;
            ExtractionOptions_GroupBox.TabStop = false;
            ExtractionOptions_GroupBox.Text = "Extraction Options";
            //
            // ExtractionOptions_TableLayoutPanel
            //
            ExtractionOptions_TableLayoutPanel.AutoSize = true;
            ExtractionOptions_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ExtractionOptions_TableLayoutPanel.ColumnCount = 4;
            ExtractionOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ExtractionOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ExtractionOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ExtractionOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ExtractionOptions_TableLayoutPanel.Controls.Add(LimitExtractValueRegex_Label, 0, 5);
            ExtractionOptions_TableLayoutPanel.Controls.Add(SplitDelimiter_TextBox, 3, 0);
            ExtractionOptions_TableLayoutPanel.Controls.Add(ExtractItem_Label, 0, 0);
            ExtractionOptions_TableLayoutPanel.Controls.Add(UseColumns_Label, 0, 1);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepLeftOf_Label, 0, 2);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepLeftNumber_Label, 0, 3);
            ExtractionOptions_TableLayoutPanel.Controls.Add(IncrementBy_Label, 0, 4);
            ExtractionOptions_TableLayoutPanel.Controls.Add(ExtractItem_TextBox, 1, 0);
            ExtractionOptions_TableLayoutPanel.Controls.Add(ColumnMaskStart_TextBox, 1, 1);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepLeftOf_TextBox, 1, 2);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepLeftNumber_TextBox, 1, 3);
            ExtractionOptions_TableLayoutPanel.Controls.Add(IncrementBy_TextBox, 1, 4);
            ExtractionOptions_TableLayoutPanel.Controls.Add(SplitDelimiter_Label, 2, 0);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepRightOf_Label, 2, 2);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepRightNumber_Label, 2, 3);
            ExtractionOptions_TableLayoutPanel.Controls.Add(ColumnMaskEnd_TextBox, 2, 1);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepRightOf_TextBox, 3, 2);
            ExtractionOptions_TableLayoutPanel.Controls.Add(KeepRightNumber_TextBox, 3, 3);
            ExtractionOptions_TableLayoutPanel.Controls.Add(LimitExtractValueRegex_TextBox, 1, 5);
            ExtractionOptions_TableLayoutPanel.Controls.Add(EditLimitExtractValueRegex_Button, 3, 5);
            ExtractionOptions_TableLayoutPanel.Dock = DockStyle.Fill;
            ExtractionOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ExtractionOptions_TableLayoutPanel.Name = "ExtractionOptions_TableLayoutPanel";
            ExtractionOptions_TableLayoutPanel.RowCount = 6;
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ExtractionOptions_TableLayoutPanel.Size = new System.Drawing.Size(353, 166);
            ExtractionOptions_TableLayoutPanel.TabIndex = 0;
            // 
            // LimitExtractValueRegex_Label
            // 
            LimitExtractValueRegex_Label.Anchor = AnchorStyles.Left;
            LimitExtractValueRegex_Label.AutoSize = true;
            LimitExtractValueRegex_Label.Location = new System.Drawing.Point(3, 143);
            LimitExtractValueRegex_Label.Name = "LimitExtractValueRegex_Label";
            LimitExtractValueRegex_Label.Size = new System.Drawing.Size(76, 15);
            LimitExtractValueRegex_Label.TabIndex = 17;
            LimitExtractValueRegex_Label.Text = "Limit Regex:";
            // 
            // SplitDelimiter_TextBox
            // 
            SplitDelimiter_TextBox.Anchor = AnchorStyles.Left;
            SplitDelimiter_TextBox.Location = new System.Drawing.Point(302, 3);
            SplitDelimiter_TextBox.Name = "SplitDelimiter_TextBox";
            SplitDelimiter_TextBox.Size = new System.Drawing.Size(48, 21);
            SplitDelimiter_TextBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(SplitDelimiter_TextBox, "Enter the delimiter character used to split the values from this field (e.g \\)");
            // 
            // ExtractItem_Label
            // 
            ExtractItem_Label.Anchor = AnchorStyles.Left;
            ExtractItem_Label.AutoSize = true;
            ExtractItem_Label.Location = new System.Drawing.Point(3, 6);
            ExtractItem_Label.Name = "ExtractItem_Label";
            ExtractItem_Label.Size = new System.Drawing.Size(74, 15);
            ExtractItem_Label.TabIndex = 0;
            ExtractItem_Label.Text = "Extract Item:";
            // 
            // UseColumns_Label
            // 
            UseColumns_Label.Anchor = AnchorStyles.Left;
            UseColumns_Label.AutoSize = true;
            UseColumns_Label.Location = new System.Drawing.Point(3, 33);
            UseColumns_Label.Name = "UseColumns_Label";
            UseColumns_Label.Size = new System.Drawing.Size(84, 15);
            UseColumns_Label.TabIndex = 4;
            UseColumns_Label.Text = "Use Columns:";
            // 
            // KeepLeftOf_Label
            // 
            KeepLeftOf_Label.Anchor = AnchorStyles.Left;
            KeepLeftOf_Label.AutoSize = true;
            KeepLeftOf_Label.Location = new System.Drawing.Point(3, 60);
            KeepLeftOf_Label.Name = "KeepLeftOf_Label";
            KeepLeftOf_Label.Size = new System.Drawing.Size(77, 15);
            KeepLeftOf_Label.TabIndex = 7;
            KeepLeftOf_Label.Text = "Keep Left Of:";
            // 
            // KeepLeftNumber_Label
            // 
            KeepLeftNumber_Label.Anchor = AnchorStyles.Left;
            KeepLeftNumber_Label.AutoSize = true;
            KeepLeftNumber_Label.Location = new System.Drawing.Point(3, 87);
            KeepLeftNumber_Label.Name = "KeepLeftNumber_Label";
            KeepLeftNumber_Label.Size = new System.Drawing.Size(72, 15);
            KeepLeftNumber_Label.TabIndex = 11;
            KeepLeftNumber_Label.Text = "Keep Left #:";
            // 
            // IncrementBy_Label
            // 
            IncrementBy_Label.Anchor = AnchorStyles.Left;
            IncrementBy_Label.AutoSize = true;
            IncrementBy_Label.Location = new System.Drawing.Point(3, 114);
            IncrementBy_Label.Name = "IncrementBy_Label";
            IncrementBy_Label.Size = new System.Drawing.Size(81, 15);
            IncrementBy_Label.TabIndex = 15;
            IncrementBy_Label.Text = "Increment By:";
            // 
            // ExtractItem_TextBox
            // 
            ExtractItem_TextBox.Anchor = AnchorStyles.Left;
            ExtractItem_TextBox.Location = new System.Drawing.Point(93, 3);
            ExtractItem_TextBox.Name = "ExtractItem_TextBox";
            ExtractItem_TextBox.Size = new System.Drawing.Size(59, 21);
            ExtractItem_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(ExtractItem_TextBox, resources.GetString("ExtractItem_TextBox.ToolTip"));
            ExtractItem_TextBox.KeyPress += ExtractItem_TextBox_KeyPress;
            // 
            // ColumnMaskStart_TextBox
            // 
            ColumnMaskStart_TextBox.Anchor = AnchorStyles.Left;
            ColumnMaskStart_TextBox.Location = new System.Drawing.Point(93, 30);
            ColumnMaskStart_TextBox.Name = "ColumnMaskStart_TextBox";
            ColumnMaskStart_TextBox.Size = new System.Drawing.Size(59, 21);
            ColumnMaskStart_TextBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(ColumnMaskStart_TextBox, "Enter the mask starting column number");
            ColumnMaskStart_TextBox.KeyPress += ColumnMaskStart_TextBox_KeyPress;
            // 
            // KeepLeftOf_TextBox
            // 
            KeepLeftOf_TextBox.Anchor = AnchorStyles.Left;
            KeepLeftOf_TextBox.Location = new System.Drawing.Point(93, 57);
            KeepLeftOf_TextBox.Name = "KeepLeftOf_TextBox";
            KeepLeftOf_TextBox.Size = new System.Drawing.Size(59, 21);
            KeepLeftOf_TextBox.TabIndex = 8;
            Main_ToolTip.SetToolTip(KeepLeftOf_TextBox, "Keep the copied field text that sits to the left of these characters");
            // 
            // KeepLeftNumber_TextBox
            // 
            KeepLeftNumber_TextBox.Anchor = AnchorStyles.Left;
            KeepLeftNumber_TextBox.Location = new System.Drawing.Point(93, 84);
            KeepLeftNumber_TextBox.Name = "KeepLeftNumber_TextBox";
            KeepLeftNumber_TextBox.Size = new System.Drawing.Size(59, 21);
            KeepLeftNumber_TextBox.TabIndex = 12;
            Main_ToolTip.SetToolTip(KeepLeftNumber_TextBox, "Keep/Remove this many characters starting from the left (-value = remove, 0 = disabled, +value = keep)");
            KeepLeftNumber_TextBox.KeyPress += KeepLeftNumber_TextBox_KeyPress;
            // 
            // IncrementBy_TextBox
            // 
            IncrementBy_TextBox.Anchor = AnchorStyles.Left;
            IncrementBy_TextBox.Location = new System.Drawing.Point(93, 111);
            IncrementBy_TextBox.Name = "IncrementBy_TextBox";
            IncrementBy_TextBox.Size = new System.Drawing.Size(59, 21);
            IncrementBy_TextBox.TabIndex = 16;
            Main_ToolTip.SetToolTip(IncrementBy_TextBox, "Enter a numeric value to increment by e.g. -1, 1,2 (0 = disabled)");
            // 
            // SplitDelimiter_Label
            // 
            SplitDelimiter_Label.Anchor = AnchorStyles.Left;
            SplitDelimiter_Label.AutoSize = true;
            SplitDelimiter_Label.Location = new System.Drawing.Point(209, 6);
            SplitDelimiter_Label.Name = "SplitDelimiter_Label";
            SplitDelimiter_Label.Size = new System.Drawing.Size(87, 15);
            SplitDelimiter_Label.TabIndex = 2;
            SplitDelimiter_Label.Text = "Split Delimiter:";
            // 
            // KeepRightOf_Label
            // 
            KeepRightOf_Label.Anchor = AnchorStyles.Left;
            KeepRightOf_Label.AutoSize = true;
            KeepRightOf_Label.Location = new System.Drawing.Point(209, 60);
            KeepRightOf_Label.Name = "KeepRightOf_Label";
            KeepRightOf_Label.Size = new System.Drawing.Size(86, 15);
            KeepRightOf_Label.TabIndex = 9;
            KeepRightOf_Label.Text = "Keep Right Of:";
            // 
            // KeepRightNumber_Label
            // 
            KeepRightNumber_Label.Anchor = AnchorStyles.Left;
            KeepRightNumber_Label.AutoSize = true;
            KeepRightNumber_Label.Location = new System.Drawing.Point(209, 87);
            KeepRightNumber_Label.Name = "KeepRightNumber_Label";
            KeepRightNumber_Label.Size = new System.Drawing.Size(81, 15);
            KeepRightNumber_Label.TabIndex = 13;
            KeepRightNumber_Label.Text = "Keep Right #:";
            // 
            // ColumnMaskEnd_TextBox
            // 
            ColumnMaskEnd_TextBox.Anchor = AnchorStyles.Left;
            ColumnMaskEnd_TextBox.Location = new System.Drawing.Point(209, 30);
            ColumnMaskEnd_TextBox.Name = "ColumnMaskEnd_TextBox";
            ColumnMaskEnd_TextBox.Size = new System.Drawing.Size(59, 21);
            ColumnMaskEnd_TextBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(ColumnMaskEnd_TextBox, "Enter the mask ending column number");
            ColumnMaskEnd_TextBox.KeyPress += ColumnMaskEnd_TextBox_KeyPress;
            // 
            // KeepRightOf_TextBox
            // 
            KeepRightOf_TextBox.Anchor = AnchorStyles.Left;
            KeepRightOf_TextBox.Location = new System.Drawing.Point(302, 57);
            KeepRightOf_TextBox.Name = "KeepRightOf_TextBox";
            KeepRightOf_TextBox.Size = new System.Drawing.Size(48, 21);
            KeepRightOf_TextBox.TabIndex = 10;
            Main_ToolTip.SetToolTip(KeepRightOf_TextBox, "Keep the copied field text that sits to the right of these characters");
            // 
            // KeepRightNumber_TextBox
            // 
            KeepRightNumber_TextBox.Anchor = AnchorStyles.Left;
            KeepRightNumber_TextBox.Location = new System.Drawing.Point(302, 84);
            KeepRightNumber_TextBox.Name = "KeepRightNumber_TextBox";
            KeepRightNumber_TextBox.Size = new System.Drawing.Size(48, 21);
            KeepRightNumber_TextBox.TabIndex = 14;
            Main_ToolTip.SetToolTip(KeepRightNumber_TextBox, "Keep/Remove this many characters starting from the right (-value = remove, 0 = disabled, +value = keep)");
            KeepRightNumber_TextBox.KeyPress += KeepRightNumber_TextBox_KeyPress;
            // 
            // LimitExtractValueRegex_TextBox
            // 
            LimitExtractValueRegex_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ExtractionOptions_TableLayoutPanel.SetColumnSpan(LimitExtractValueRegex_TextBox, 2);
            LimitExtractValueRegex_TextBox.Location = new System.Drawing.Point(93, 140);
            LimitExtractValueRegex_TextBox.Name = "LimitExtractValueRegex_TextBox";
            LimitExtractValueRegex_TextBox.Size = new System.Drawing.Size(203, 21);
            LimitExtractValueRegex_TextBox.TabIndex = 18;
            Main_ToolTip.SetToolTip(LimitExtractValueRegex_TextBox, "Limit the extracted value using a regular expression");
            // 
            // EditLimitExtractValueRegex_Button
            // 
            EditLimitExtractValueRegex_Button.AutoSize = true;
            EditLimitExtractValueRegex_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            EditLimitExtractValueRegex_Button.Location = new System.Drawing.Point(302, 138);
            EditLimitExtractValueRegex_Button.MinimumSize = new System.Drawing.Size(25, 25);
            EditLimitExtractValueRegex_Button.Name = "EditLimitExtractValueRegex_Button";
            EditLimitExtractValueRegex_Button.Size = new System.Drawing.Size(26, 25);
            EditLimitExtractValueRegex_Button.TabIndex = 19;
            EditLimitExtractValueRegex_Button.Text = "...";
            EditLimitExtractValueRegex_Button.UseVisualStyleBackColor = true;
            EditLimitExtractValueRegex_Button.Click += EditLimitExtractValueRegex_Button_Click;
            // 
            // ReadGlobalVariable_Label
            // 
            ReadGlobalVariable_Label.Anchor = AnchorStyles.Left;
            ReadGlobalVariable_Label.AutoSize = true;
            ReadGlobalVariable_Label.Location = new System.Drawing.Point(3, 117);
            ReadGlobalVariable_Label.Name = "ReadGlobalVariable_Label";
            ReadGlobalVariable_Label.Size = new System.Drawing.Size(55, 15);
            ReadGlobalVariable_Label.TabIndex = 4;
            ReadGlobalVariable_Label.Text = "Variable:";
            // 
            // ReadGlobalVariable_ComboBox
            // 
            ReadGlobalVariable_ComboBox.Anchor = AnchorStyles.Left;
            OtherSource_TableLayoutPanel.SetColumnSpan(ReadGlobalVariable_ComboBox, 2);
            ReadGlobalVariable_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ReadGlobalVariable_ComboBox.FormattingEnabled = true;
            ReadGlobalVariable_ComboBox.Location = new System.Drawing.Point(207, 113);
            ReadGlobalVariable_ComboBox.Name = "ReadGlobalVariable_ComboBox";
            ReadGlobalVariable_ComboBox.Size = new System.Drawing.Size(125, 23);
            ReadGlobalVariable_ComboBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(ReadGlobalVariable_ComboBox, "Select a variable to use as the field value");
            //
            // Format_TabPage
            //
            Format_TabPage.Controls.Add(Format_TableLayoutPanel);
            Format_TabPage.Location = new System.Drawing.Point(4, 24);
            Format_TabPage.Name = "Format_TabPage";
            Format_TabPage.Padding = new Padding(3);
            Format_TabPage.Size = new System.Drawing.Size(782, 565);
            Format_TabPage.TabIndex = 0;
            Format_TabPage.Text = "Format";
            Format_TabPage.UseVisualStyleBackColor = true;
            //
            // Format_TableLayoutPanel
            //
            Format_TableLayoutPanel.AutoSize = true;
            Format_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Format_TableLayoutPanel.ColumnCount = 1;
            Format_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Format_TableLayoutPanel.Controls.Add(Field_GroupBox, 0, 0);
            Format_TableLayoutPanel.Controls.Add(DataSettings_GroupBox, 0, 1);
            Format_TableLayoutPanel.Controls.Add(DisplayValues_GroupBox, 0, 3);
            Format_TableLayoutPanel.Controls.Add(Display_GroupBox, 0, 2);
            Format_TableLayoutPanel.Dock = DockStyle.Fill;
            Format_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Format_TableLayoutPanel.Name = "Format_TableLayoutPanel";
            Format_TableLayoutPanel.RowCount = 5;
            Format_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Format_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Format_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Format_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Format_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Format_TableLayoutPanel.Size = new System.Drawing.Size(776, 559);
            Format_TableLayoutPanel.TabIndex = 4;
            //
            // Field_GroupBox
            //
            Field_GroupBox.AutoSize = true;
            Field_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Field_GroupBox.Controls.Add(FieldName_FlowLayoutPanel);
            Field_GroupBox.Dock = DockStyle.Fill;
            Field_GroupBox.Location = new System.Drawing.Point(3, 3);
            Field_GroupBox.Name = "Field_GroupBox";
            Field_GroupBox.Size = new System.Drawing.Size(770, 47);
            Field_GroupBox.TabIndex = 0;
            Field_GroupBox.TabStop = false;
            Field_GroupBox.Text = "Field";
            //
            // FieldName_FlowLayoutPanel
            //
            FieldName_FlowLayoutPanel.AutoSize = true;
            FieldName_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FieldName_FlowLayoutPanel.Controls.Add(FieldName_Label);
            FieldName_FlowLayoutPanel.Controls.Add(FieldName_TextBox);
            FieldName_FlowLayoutPanel.Controls.Add(FieldMandatory_CheckBox);
            FieldName_FlowLayoutPanel.Controls.Add(FieldDisableDataEntry_CheckBox);
            FieldName_FlowLayoutPanel.Dock = DockStyle.Fill;
            FieldName_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            FieldName_FlowLayoutPanel.Name = "FieldName_FlowLayoutPanel";
            FieldName_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
            FieldName_FlowLayoutPanel.TabIndex = 0;
            FieldName_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldName_Label
            // 
            FieldName_Label.Anchor = AnchorStyles.Left;
            FieldName_Label.AutoSize = true;
            FieldName_Label.Location = new System.Drawing.Point(3, 6);
            FieldName_Label.Name = "FieldName_Label";
            FieldName_Label.Size = new System.Drawing.Size(44, 15);
            FieldName_Label.TabIndex = 0;
            FieldName_Label.Text = "Name:";
            Main_ToolTip.SetToolTip(FieldName_Label, "Enter the field name");
            // 
            // FieldName_TextBox
            // 
            FieldName_TextBox.Anchor = AnchorStyles.Left;
            FieldName_TextBox.Location = new System.Drawing.Point(53, 3);
            FieldName_TextBox.Name = "FieldName_TextBox";
            FieldName_TextBox.Size = new System.Drawing.Size(294, 21);
            FieldName_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(FieldName_TextBox, "Enter the field name");
            FieldName_TextBox.Leave += FieldName_TextBox_Leave;
            // 
            // FieldMandatory_CheckBox
            // 
            FieldMandatory_CheckBox.Anchor = AnchorStyles.Left;
            FieldMandatory_CheckBox.AutoSize = true;
            FieldMandatory_CheckBox.Location = new System.Drawing.Point(353, 4);
            FieldMandatory_CheckBox.Name = "FieldMandatory_CheckBox";
            FieldMandatory_CheckBox.Size = new System.Drawing.Size(84, 19);
            FieldMandatory_CheckBox.TabIndex = 2;
            FieldMandatory_CheckBox.Text = "Mandatory";
            Main_ToolTip.SetToolTip(FieldMandatory_CheckBox, "Make field completion mandatory");
            FieldMandatory_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FieldDisableDataEntry_CheckBox
            // 
            FieldDisableDataEntry_CheckBox.Anchor = AnchorStyles.Left;
            FieldDisableDataEntry_CheckBox.AutoSize = true;
            FieldDisableDataEntry_CheckBox.Location = new System.Drawing.Point(443, 4);
            FieldDisableDataEntry_CheckBox.Name = "FieldDisableDataEntry_CheckBox";
            FieldDisableDataEntry_CheckBox.Size = new System.Drawing.Size(127, 19);
            FieldDisableDataEntry_CheckBox.TabIndex = 0;
            FieldDisableDataEntry_CheckBox.Text = "Disable Data Entry";
            Main_ToolTip.SetToolTip(FieldDisableDataEntry_CheckBox, "Disable keyboard data entry (accepts F3 browse data input only)");
            FieldDisableDataEntry_CheckBox.UseVisualStyleBackColor = true;
            //
            // DataSettings_GroupBox
            //
            DataSettings_GroupBox.AutoSize = true;
            DataSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DataSettings_GroupBox.Controls.Add(DataSettings_TableLayoutPanel);
            DataSettings_GroupBox.Dock = DockStyle.Top;
            DataSettings_GroupBox.Location = new System.Drawing.Point(3, 56);
            DataSettings_GroupBox.Name = "DataSettings_GroupBox";
            DataSettings_GroupBox.Size = new System.Drawing.Size(770, 172);
            DataSettings_GroupBox.TabIndex = 1;
            DataSettings_GroupBox.TabStop = false;
            DataSettings_GroupBox.Text = "Data Settings";
            //
            // DataSettings_TableLayoutPanel
            //
            DataSettings_TableLayoutPanel.AutoSize = true;
            DataSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DataSettings_TableLayoutPanel.ColumnCount = 6;
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DataSettings_TableLayoutPanel.Controls.Add(FieldType_FlowLayoutPanel, 0, 0);
            DataSettings_TableLayoutPanel.Controls.Add(DataCase_FlowLayoutPanel, 0, 1);
            DataSettings_TableLayoutPanel.Controls.Add(DataRangeFrom_Label, 0, 4);
            DataSettings_TableLayoutPanel.Controls.Add(DataMinimumLength_Label, 0, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataMaximumLength_Label, 2, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataRangeTo_Label, 2, 4);
            DataSettings_TableLayoutPanel.Controls.Add(DataMinimumLength_TextBox, 1, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataMaximumLength_TextBox, 3, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataRangeFrom_TextBox, 1, 4);
            DataSettings_TableLayoutPanel.Controls.Add(DataRangeTo_TextBox, 3, 4);
            DataSettings_TableLayoutPanel.Controls.Add(DataFormat_Label, 4, 0);
            DataSettings_TableLayoutPanel.Controls.Add(DataPCDateFormat_Label, 4, 1);
            DataSettings_TableLayoutPanel.Controls.Add(DataDisplayDate_Label, 4, 2);
            DataSettings_TableLayoutPanel.Controls.Add(DataOutputDateMask_Label, 4, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataFillZeros_Label, 4, 4);
            DataSettings_TableLayoutPanel.Controls.Add(DataFormat_ComboBox, 5, 0);
            DataSettings_TableLayoutPanel.Controls.Add(DataDisplayDate_TextBox, 5, 2);
            DataSettings_TableLayoutPanel.Controls.Add(DataOutputDateMask_TextBox, 5, 3);
            DataSettings_TableLayoutPanel.Controls.Add(DataFillZeros_TextBox, 5, 4);
            DataSettings_TableLayoutPanel.Controls.Add(UseLegacyInputFilters_CheckBox, 0, 2);
            DataSettings_TableLayoutPanel.Dock = DockStyle.Top;
            DataSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            DataSettings_TableLayoutPanel.Name = "DataSettings_TableLayoutPanel";
            DataSettings_TableLayoutPanel.RowCount = 6;
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DataSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            DataSettings_TableLayoutPanel.Size = new System.Drawing.Size(764, 152);
            DataSettings_TableLayoutPanel.TabIndex = 0;
            //
            // FieldType_FlowLayoutPanel
            //
            FieldType_FlowLayoutPanel.Anchor = AnchorStyles.Left;
            DataSettings_TableLayoutPanel.SetColumnSpan(FieldType_FlowLayoutPanel, 4);
            FieldType_FlowLayoutPanel.Controls.Add(DataType_Label);
            FieldType_FlowLayoutPanel.Controls.Add(DataAlphaNumeric_RadioButton);
            FieldType_FlowLayoutPanel.Controls.Add(DataNumeric_RadioButton);
            FieldType_FlowLayoutPanel.Controls.Add(DataDate_RadioButton);
            FieldType_FlowLayoutPanel.Controls.Add(DataGrid_RadioButton);
            FieldType_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            FieldType_FlowLayoutPanel.Name = "FieldType_FlowLayoutPanel";
            FieldType_FlowLayoutPanel.Size = new System.Drawing.Size(431, 34);
            FieldType_FlowLayoutPanel.TabIndex = 0;
            // 
            // DataType_Label
            // 
            DataType_Label.Anchor = AnchorStyles.Left;
            DataType_Label.AutoSize = true;
            DataType_Label.Location = new System.Drawing.Point(3, 5);
            DataType_Label.Name = "DataType_Label";
            DataType_Label.Size = new System.Drawing.Size(36, 15);
            DataType_Label.TabIndex = 0;
            DataType_Label.Text = "Type:";
            // 
            // DataAlphaNumeric_RadioButton
            // 
            DataAlphaNumeric_RadioButton.Anchor = AnchorStyles.Left;
            DataAlphaNumeric_RadioButton.AutoSize = true;
            DataAlphaNumeric_RadioButton.Location = new System.Drawing.Point(45, 3);
            DataAlphaNumeric_RadioButton.Name = "DataAlphaNumeric_RadioButton";
            DataAlphaNumeric_RadioButton.Size = new System.Drawing.Size(107, 19);
            DataAlphaNumeric_RadioButton.TabIndex = 1;
            DataAlphaNumeric_RadioButton.TabStop = true;
            DataAlphaNumeric_RadioButton.Text = "Alpha-Numeric";
            Main_ToolTip.SetToolTip(DataAlphaNumeric_RadioButton, "Choose one of these field data types");
            DataAlphaNumeric_RadioButton.UseVisualStyleBackColor = true;
            DataAlphaNumeric_RadioButton.CheckedChanged += DataAlphaNumeric_RadioButton_CheckedChanged;
            // 
            // DataNumeric_RadioButton
            // 
            DataNumeric_RadioButton.Anchor = AnchorStyles.Left;
            DataNumeric_RadioButton.AutoSize = true;
            DataNumeric_RadioButton.Location = new System.Drawing.Point(158, 3);
            DataNumeric_RadioButton.Name = "DataNumeric_RadioButton";
            DataNumeric_RadioButton.Size = new System.Drawing.Size(72, 19);
            DataNumeric_RadioButton.TabIndex = 2;
            DataNumeric_RadioButton.TabStop = true;
            DataNumeric_RadioButton.Text = "Numeric";
            Main_ToolTip.SetToolTip(DataNumeric_RadioButton, "Choose one of these field data types");
            DataNumeric_RadioButton.UseVisualStyleBackColor = true;
            DataNumeric_RadioButton.CheckedChanged += DataNumeric_RadioButton_CheckedChanged;
            // 
            // DataDate_RadioButton
            // 
            DataDate_RadioButton.Anchor = AnchorStyles.Left;
            DataDate_RadioButton.AutoSize = true;
            DataDate_RadioButton.Location = new System.Drawing.Point(236, 3);
            DataDate_RadioButton.Name = "DataDate_RadioButton";
            DataDate_RadioButton.Size = new System.Drawing.Size(51, 19);
            DataDate_RadioButton.TabIndex = 3;
            DataDate_RadioButton.TabStop = true;
            DataDate_RadioButton.Text = FIELD_TYPE_DATE;
            Main_ToolTip.SetToolTip(DataDate_RadioButton, "Choose one of these field data types");
            DataDate_RadioButton.UseVisualStyleBackColor = true;
            DataDate_RadioButton.CheckedChanged += DataDate_RadioButton_CheckedChanged;
            // 
            // DataGrid_RadioButton
            // 
            DataGrid_RadioButton.Anchor = AnchorStyles.Left;
            DataGrid_RadioButton.AutoSize = true;
            DataGrid_RadioButton.Location = new System.Drawing.Point(293, 3);
            DataGrid_RadioButton.Name = "DataGrid_RadioButton";
            DataGrid_RadioButton.Size = new System.Drawing.Size(48, 19);
            DataGrid_RadioButton.TabIndex = 4;
            DataGrid_RadioButton.TabStop = true;
            DataGrid_RadioButton.Text = "Grid";
            Main_ToolTip.SetToolTip(DataGrid_RadioButton, "Choose one of these field data types");
            DataGrid_RadioButton.UseVisualStyleBackColor = true;
            DataGrid_RadioButton.CheckedChanged += DataGrid_RadioButton_CheckedChanged;
            //
            // DataCase_FlowLayoutPanel
            //
            DataCase_FlowLayoutPanel.AutoSize = true;
            DataCase_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DataSettings_TableLayoutPanel.SetColumnSpan(DataCase_FlowLayoutPanel, 4);
            DataCase_FlowLayoutPanel.Controls.Add(DataCase_Label);
            DataCase_FlowLayoutPanel.Controls.Add(DataNone_RadioButton);
            DataCase_FlowLayoutPanel.Controls.Add(DataUpper_RadioButton);
            DataCase_FlowLayoutPanel.Controls.Add(DataLower_RadioButton);
            DataCase_FlowLayoutPanel.Controls.Add(DataTitle_RadioButton);
            DataCase_FlowLayoutPanel.Controls.Add(DataSentence_RadioButton);
            DataCase_FlowLayoutPanel.Dock = DockStyle.Fill;
            DataCase_FlowLayoutPanel.Location = new System.Drawing.Point(3, 43);
            DataCase_FlowLayoutPanel.Name = "DataCase_FlowLayoutPanel";
            DataCase_FlowLayoutPanel.Size = new System.Drawing.Size(431, 25);
            DataCase_FlowLayoutPanel.TabIndex = 1;
            // 
            // DataCase_Label
            // 
            DataCase_Label.Anchor = AnchorStyles.Left;
            DataCase_Label.AutoSize = true;
            DataCase_Label.Location = new System.Drawing.Point(3, 5);
            DataCase_Label.Name = "DataCase_Label";
            DataCase_Label.Size = new System.Drawing.Size(38, 15);
            DataCase_Label.TabIndex = 0;
            DataCase_Label.Text = "Case:";
            // 
            // DataNone_RadioButton
            // 
            DataNone_RadioButton.Anchor = AnchorStyles.Left;
            DataNone_RadioButton.AutoSize = true;
            DataNone_RadioButton.Location = new System.Drawing.Point(47, 3);
            DataNone_RadioButton.Name = "DataNone_RadioButton";
            DataNone_RadioButton.Size = new System.Drawing.Size(55, 19);
            DataNone_RadioButton.TabIndex = 1;
            DataNone_RadioButton.TabStop = true;
            DataNone_RadioButton.Text = NEGATE_NONE;
            Main_ToolTip.SetToolTip(DataNone_RadioButton, "No change to input data case");
            DataNone_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DataUpper_RadioButton
            // 
            DataUpper_RadioButton.Anchor = AnchorStyles.Left;
            DataUpper_RadioButton.AutoSize = true;
            DataUpper_RadioButton.Location = new System.Drawing.Point(108, 3);
            DataUpper_RadioButton.Name = "DataUpper_RadioButton";
            DataUpper_RadioButton.Size = new System.Drawing.Size(59, 19);
            DataUpper_RadioButton.TabIndex = 2;
            DataUpper_RadioButton.TabStop = true;
            DataUpper_RadioButton.Text = "Upper";
            Main_ToolTip.SetToolTip(DataUpper_RadioButton, "Convert input values to upper case");
            DataUpper_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DataLower_RadioButton
            // 
            DataLower_RadioButton.Anchor = AnchorStyles.Left;
            DataLower_RadioButton.AutoSize = true;
            DataLower_RadioButton.Location = new System.Drawing.Point(173, 3);
            DataLower_RadioButton.Name = "DataLower_RadioButton";
            DataLower_RadioButton.Size = new System.Drawing.Size(59, 19);
            DataLower_RadioButton.TabIndex = 3;
            DataLower_RadioButton.TabStop = true;
            DataLower_RadioButton.Text = "Lower";
            Main_ToolTip.SetToolTip(DataLower_RadioButton, "Convert input values to lower case");
            DataLower_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DataTitle_RadioButton
            // 
            DataTitle_RadioButton.Anchor = AnchorStyles.Left;
            DataTitle_RadioButton.AutoSize = true;
            DataTitle_RadioButton.Location = new System.Drawing.Point(238, 3);
            DataTitle_RadioButton.Name = "DataTitle_RadioButton";
            DataTitle_RadioButton.Size = new System.Drawing.Size(48, 19);
            DataTitle_RadioButton.TabIndex = 4;
            DataTitle_RadioButton.TabStop = true;
            DataTitle_RadioButton.Text = "Title";
            Main_ToolTip.SetToolTip(DataTitle_RadioButton, "Convert input values to title case");
            DataTitle_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DataSentence_RadioButton
            // 
            DataSentence_RadioButton.Anchor = AnchorStyles.Left;
            DataSentence_RadioButton.AutoSize = true;
            DataSentence_RadioButton.Location = new System.Drawing.Point(292, 3);
            DataSentence_RadioButton.Name = "DataSentence_RadioButton";
            DataSentence_RadioButton.Size = new System.Drawing.Size(77, 19);
            DataSentence_RadioButton.TabIndex = 5;
            DataSentence_RadioButton.TabStop = true;
            DataSentence_RadioButton.Text = "Sentence";
            Main_ToolTip.SetToolTip(DataSentence_RadioButton, "Convert input values to sentence case");
            DataSentence_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DataRangeFrom_Label
            // 
            DataRangeFrom_Label.Anchor = AnchorStyles.Left;
            DataRangeFrom_Label.AutoSize = true;
            DataRangeFrom_Label.Location = new System.Drawing.Point(3, 131);
            DataRangeFrom_Label.Name = "DataRangeFrom_Label";
            DataRangeFrom_Label.Size = new System.Drawing.Size(47, 15);
            DataRangeFrom_Label.TabIndex = 6;
            DataRangeFrom_Label.Text = "Range:";
            Main_ToolTip.SetToolTip(DataRangeFrom_Label, "Enter the from range");
            // 
            // DataMinimumLength_Label
            // 
            DataMinimumLength_Label.Anchor = AnchorStyles.Left;
            DataMinimumLength_Label.AutoSize = true;
            DataMinimumLength_Label.Location = new System.Drawing.Point(3, 104);
            DataMinimumLength_Label.Name = "DataMinimumLength_Label";
            DataMinimumLength_Label.Size = new System.Drawing.Size(104, 15);
            DataMinimumLength_Label.TabIndex = 2;
            DataMinimumLength_Label.Text = "Minimum Length:";
            Main_ToolTip.SetToolTip(DataMinimumLength_Label, "Enter the minimum field length");
            // 
            // DataMaximumLength_Label
            // 
            DataMaximumLength_Label.Anchor = AnchorStyles.Left;
            DataMaximumLength_Label.AutoSize = true;
            DataMaximumLength_Label.Location = new System.Drawing.Point(213, 104);
            DataMaximumLength_Label.Name = "DataMaximumLength_Label";
            DataMaximumLength_Label.Size = new System.Drawing.Size(107, 15);
            DataMaximumLength_Label.TabIndex = 4;
            DataMaximumLength_Label.Text = "Maximum Length:";
            // 
            // DataRangeTo_Label
            // 
            DataRangeTo_Label.Anchor = AnchorStyles.Left;
            DataRangeTo_Label.AutoSize = true;
            DataRangeTo_Label.Location = new System.Drawing.Point(213, 131);
            DataRangeTo_Label.Name = "DataRangeTo_Label";
            DataRangeTo_Label.Size = new System.Drawing.Size(24, 15);
            DataRangeTo_Label.TabIndex = 8;
            DataRangeTo_Label.Text = "To:";
            Main_ToolTip.SetToolTip(DataRangeTo_Label, "Enter the to range");
            // 
            // DataMinimumLength_TextBox
            // 
            DataMinimumLength_TextBox.Anchor = AnchorStyles.Left;
            DataMinimumLength_TextBox.Location = new System.Drawing.Point(113, 101);
            DataMinimumLength_TextBox.Name = "DataMinimumLength_TextBox";
            DataMinimumLength_TextBox.Size = new System.Drawing.Size(93, 21);
            DataMinimumLength_TextBox.TabIndex = 3;
        }
    }
}
