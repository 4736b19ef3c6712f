/*
 * Sets layout, tab order, tooltips and event handlers for the field dialog's recognition,
 * discovery, MICR, OMR and line-mark tabs.
 */
using PriraTor.Desktop.UI.WinForms;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        /// <summary>
        /// Only assigns properties to existing controls, so every control must already be
        /// constructed before this runs.
        /// </summary>
        private void InitializeComponentPart10()
        {
            Main_ToolTip.SetToolTip(ICRSplitMergedChars_CheckBox, "Tick this to enable the splitting of merged characters  by the ICR engine (not usually required if using character boxes)");
            ICRSplitMergedChars_CheckBox.UseVisualStyleBackColor = true;

            ICRSplitOverlappingChars_CheckBox.AutoSize = true;
            ICROCR_TableLayoutPanel.SetColumnSpan(ICRSplitOverlappingChars_CheckBox, 2);
            ICRSplitOverlappingChars_CheckBox.Location = new Point(302, 63);
            ICRSplitOverlappingChars_CheckBox.Name = "ICRSplitOverlappingChars_CheckBox";
            ICRSplitOverlappingChars_CheckBox.Size = new Size(181, 19);
            ICRSplitOverlappingChars_CheckBox.TabIndex = 9;
            ICRSplitOverlappingChars_CheckBox.Text = "Split Overlapping Characters";
            Main_ToolTip.SetToolTip(ICRSplitOverlappingChars_CheckBox, "Tick this to enable the splitting of overlapping characters  by the ICR engine (not usually required if using character boxes)");
            ICRSplitOverlappingChars_CheckBox.UseVisualStyleBackColor = true;

            OCRSplitOverlappingChars_CheckBox.AutoSize = true;
            ICROCR_TableLayoutPanel.SetColumnSpan(OCRSplitOverlappingChars_CheckBox, 2);
            OCRSplitOverlappingChars_CheckBox.Location = new Point(302, 88);
            OCRSplitOverlappingChars_CheckBox.Name = "OCRSplitOverlappingChars_CheckBox";
            OCRSplitOverlappingChars_CheckBox.Size = new Size(181, 19);
            OCRSplitOverlappingChars_CheckBox.TabIndex = 13;
            OCRSplitOverlappingChars_CheckBox.Text = "Split Overlapping Characters";
            Main_ToolTip.SetToolTip(OCRSplitOverlappingChars_CheckBox, "Tick this to enable the splitting of overlapping characters by the OCR engine (not usually required if using character boxes)");
            OCRSplitOverlappingChars_CheckBox.UseVisualStyleBackColor = true;

            ICRMultipleTextLines_CheckBox.AutoSize = true;
            ICROCR_TableLayoutPanel.SetColumnSpan(ICRMultipleTextLines_CheckBox, 2);
            ICRMultipleTextLines_CheckBox.Location = new Point(514, 63);
            ICRMultipleTextLines_CheckBox.Name = "ICRMultipleTextLines_CheckBox";
            ICRMultipleTextLines_CheckBox.Size = new Size(129, 19);
            ICRMultipleTextLines_CheckBox.TabIndex = 10;
            ICRMultipleTextLines_CheckBox.Text = "Multiple Text Lines";
            Main_ToolTip.SetToolTip(ICRMultipleTextLines_CheckBox, "Tick this to enable the detection of multiple text lines by the ICR engine (only enable if reading more than 1 line of boxes for a field value, otherwise may result in lower accuracy)");
            ICRMultipleTextLines_CheckBox.UseVisualStyleBackColor = true;

            OCRMultipleTextLines_CheckBox.AutoSize = true;
            ICROCR_TableLayoutPanel.SetColumnSpan(OCRMultipleTextLines_CheckBox, 2);
            OCRMultipleTextLines_CheckBox.Location = new Point(514, 88);
            OCRMultipleTextLines_CheckBox.Name = "OCRMultipleTextLines_CheckBox";
            OCRMultipleTextLines_CheckBox.Size = new Size(129, 19);
            OCRMultipleTextLines_CheckBox.TabIndex = 14;
            OCRMultipleTextLines_CheckBox.Text = "Multiple Text Lines";
            Main_ToolTip.SetToolTip(OCRMultipleTextLines_CheckBox, "Tick this to enable the detection of multiple text lines by the OCR engine (only enable if reading more than 1 line of boxes for a field value, otherwise may result in lower accuracy)");
            OCRMultipleTextLines_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FilterCustom_CheckBox
            // 
            FilterCustom_CheckBox.AutoSize = true;
            FilterCustom_CheckBox.Location = new Point(138, 163);
            FilterCustom_CheckBox.Name = "FilterCustom_CheckBox";
            FilterCustom_CheckBox.Size = new Size(98, 19);
            FilterCustom_CheckBox.TabIndex = 23;
            FilterCustom_CheckBox.Text = "Custom Filter";
            FilterCustom_CheckBox.UseVisualStyleBackColor = true;
            FilterCustom_CheckBox.CheckedChanged += FilterCustom_CheckBox_CheckedChanged;
            // 
            // FilterCurrency_CheckBox
            // 
            FilterCurrency_CheckBox.Anchor = AnchorStyles.Left;
            FilterCurrency_CheckBox.AutoSize = true;
            FilterCurrency_CheckBox.Location = new Point(138, 138);
            FilterCurrency_CheckBox.Name = "FilterCurrency_CheckBox";
            FilterCurrency_CheckBox.Size = new Size(74, 19);
            FilterCurrency_CheckBox.TabIndex = 20;
            FilterCurrency_CheckBox.Text = FIELD_TYPE_CURRENCY;
            Main_ToolTip.SetToolTip(FilterCurrency_CheckBox, @"$");
            FilterCurrency_CheckBox.UseVisualStyleBackColor = true;
            FilterCurrency_CheckBox.CheckedChanged += FilterCurrency_CheckBox_CheckedChanged;
            // 
            // FilterCustom_TextBox
            // 
            ICROCR_TableLayoutPanel.SetColumnSpan(FilterCustom_TextBox, 4);
            FilterCustom_TextBox.Enabled = false;
            FilterCustom_TextBox.Location = new Point(302, 163);
            FilterCustom_TextBox.Name = "FilterCustom_TextBox";
            FilterCustom_TextBox.Size = new Size(394, 21);
            FilterCustom_TextBox.TabIndex = 24;
            Main_ToolTip.SetToolTip(FilterCustom_TextBox, "List of characters to be allowed");
            // 
            // FilterDigits_CheckBox
            // 
            FilterDigits_CheckBox.Anchor = AnchorStyles.Left;
            FilterDigits_CheckBox.AutoSize = true;
            FilterDigits_CheckBox.Location = new Point(302, 138);
            FilterDigits_CheckBox.Name = "FilterDigits_CheckBox";
            FilterDigits_CheckBox.Size = new Size(57, 19);
            FilterDigits_CheckBox.TabIndex = 21;
            FilterDigits_CheckBox.Text = "Digits";
            Main_ToolTip.SetToolTip(FilterDigits_CheckBox, @"0 1 2 3 4 5 6 7 8 9");
            FilterDigits_CheckBox.UseVisualStyleBackColor = true;
            FilterDigits_CheckBox.CheckedChanged += FilterDigits_CheckBox_CheckedChanged;
            // 
            // FilterAll_CheckBox
            // 
            FilterAll_CheckBox.Anchor = AnchorStyles.Left;
            FilterAll_CheckBox.AutoSize = true;
            FilterAll_CheckBox.Location = new Point(428, 138);
            FilterAll_CheckBox.Name = "FilterAll_CheckBox";
            FilterAll_CheckBox.Size = new Size(39, 19);
            FilterAll_CheckBox.TabIndex = 22;
            FilterAll_CheckBox.Text = "All";
            Main_ToolTip.SetToolTip(FilterAll_CheckBox, "All characters");
            FilterAll_CheckBox.UseVisualStyleBackColor = true;
            FilterAll_CheckBox.CheckedChanged += FilterAll_CheckBox_CheckedChanged;
            // 
            // RecognitionFieldType_Label
            // 
            RecognitionFieldType_Label.Anchor = AnchorStyles.Left;
            RecognitionFieldType_Label.AutoSize = true;
            RecognitionFieldType_Label.Location = new Point(3, 194);
            RecognitionFieldType_Label.Name = "RecognitionFieldType_Label";
            RecognitionFieldType_Label.Size = new Size(66, 15);
            RecognitionFieldType_Label.TabIndex = 25;
            RecognitionFieldType_Label.Text = "Field Type:";
            // 
            // RecognitionFieldType_ComboBox
            // 
            RecognitionFieldType_ComboBox.Anchor = AnchorStyles.Left;
            RecognitionFieldType_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            RecognitionFieldType_ComboBox.FormattingEnabled = true;
            RecognitionFieldType_ComboBox.Location = new Point(138, 190);
            RecognitionFieldType_ComboBox.Name = "RecognitionFieldType_ComboBox";
            RecognitionFieldType_ComboBox.Size = new Size(158, 23);
            RecognitionFieldType_ComboBox.TabIndex = 26;
            Main_ToolTip.SetToolTip(RecognitionFieldType_ComboBox, @"Select appropriate option for improved recognition results on common field types");
            RecognitionFieldType_ComboBox.SelectedIndexChanged += RecognitionFieldType_ComboBox_SelectedIndexChanged;
            // 
            // RecognitionFieldTypeRegex_TextBox
            // 
            ICROCR_TableLayoutPanel.SetColumnSpan(RecognitionFieldTypeRegex_TextBox, 4);
            RecognitionFieldTypeRegex_TextBox.Location = new Point(302, 190);
            RecognitionFieldTypeRegex_TextBox.Name = "RecognitionFieldTypeRegex_TextBox";
            RecognitionFieldTypeRegex_TextBox.Size = new Size(397, 21);
            RecognitionFieldTypeRegex_TextBox.TabIndex = 27;
            Main_ToolTip.SetToolTip(RecognitionFieldTypeRegex_TextBox, "Enter a regular expression to validate against during field recognition");
            RecognitionFieldTypeRegex_TextBox.Visible = false;
            // 
            // IcrMinCharacterHeight_Label
            // 
            IcrMinCharacterHeight_Label.Anchor = AnchorStyles.Left;
            IcrMinCharacterHeight_Label.AutoSize = true;
            IcrMinCharacterHeight_Label.Location = new Point(3, 222);
            IcrMinCharacterHeight_Label.Margin = new Padding(3);
            IcrMinCharacterHeight_Label.Name = "IcrMinCharacterHeight_Label";
            IcrMinCharacterHeight_Label.Size = new Size(126, 15);
            IcrMinCharacterHeight_Label.TabIndex = 28;
            IcrMinCharacterHeight_Label.Text = "Min Character Height:";
            // 
            // IcrMinCharacterHeight_TextBox
            // 
            IcrMinCharacterHeight_TextBox.Anchor = AnchorStyles.Left;
            IcrMinCharacterHeight_TextBox.Location = new Point(138, 219);
            IcrMinCharacterHeight_TextBox.Name = "IcrMinCharacterHeight_TextBox";
            IcrMinCharacterHeight_TextBox.Size = new Size(63, 21);
            IcrMinCharacterHeight_TextBox.TabIndex = 29;
            Main_ToolTip.SetToolTip(IcrMinCharacterHeight_TextBox, "Enter the minimum character height in pixels");
            IcrMinCharacterHeight_TextBox.KeyPress += IcrMinCharacterHeight_TextBox_KeyPress;
            // 
            // IcrMaxCharacterHeight_Label
            // 
            IcrMaxCharacterHeight_Label.Anchor = AnchorStyles.Left;
            IcrMaxCharacterHeight_Label.AutoSize = true;
            IcrMaxCharacterHeight_Label.Location = new Point(3, 249);
            IcrMaxCharacterHeight_Label.Margin = new Padding(3);
            IcrMaxCharacterHeight_Label.Name = "IcrMaxCharacterHeight_Label";
            IcrMaxCharacterHeight_Label.Size = new Size(129, 15);
            IcrMaxCharacterHeight_Label.TabIndex = 30;
            IcrMaxCharacterHeight_Label.Text = "Max Character Height:";
            // 
            // IcrMaxCharacterHeight_TextBox
            // 
            IcrMaxCharacterHeight_TextBox.Location = new Point(138, 246);
            IcrMaxCharacterHeight_TextBox.Name = "IcrMaxCharacterHeight_TextBox";
            IcrMaxCharacterHeight_TextBox.Size = new Size(63, 21);
            IcrMaxCharacterHeight_TextBox.TabIndex = 31;
            Main_ToolTip.SetToolTip(IcrMaxCharacterHeight_TextBox, "Enter the maximum character height in pixels");
            IcrMaxCharacterHeight_TextBox.KeyPress += IcrMaxCharacterHeight_TextBox_KeyPress;
            // 
            // Discovery_TabPage
            // 
            Discovery_TabPage.Controls.Add(Discovery_GroupBox);
            Discovery_TabPage.Location = new Point(4, 24);
            Discovery_TabPage.Name = "Discovery_TabPage";
            Discovery_TabPage.Size = new Size(762, 333);
            Discovery_TabPage.TabIndex = 3;
            Discovery_TabPage.Text = DISCOVERY_TAB_NAME;
            Discovery_TabPage.UseVisualStyleBackColor = true;
            // 
            // Discovery_GroupBox
            // 
            Discovery_GroupBox.AutoSize = true;
            Discovery_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Discovery_GroupBox.Controls.Add(Discovery_TableLayoutPanel);
            Discovery_GroupBox.Dock = DockStyle.Fill;
            Discovery_GroupBox.Location = new Point(0, 0);
            Discovery_GroupBox.Name = "Discovery_GroupBox";
            Discovery_GroupBox.Size = new Size(762, 333);
            Discovery_GroupBox.TabIndex = 6;
            Discovery_GroupBox.TabStop = false;
            Discovery_GroupBox.Text = DISCOVERY_TAB_NAME;
            // 
            // Discovery_TableLayoutPanel
            // 
            Discovery_TableLayoutPanel.AutoScroll = true;
            Discovery_TableLayoutPanel.ColumnCount = 5;
            Discovery_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Discovery_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Discovery_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Discovery_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Discovery_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Discovery_TableLayoutPanel.Controls.Add(Discovery_Button, 4, 0);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryUsePessimisticPageSearch_CheckBox, 0, 2);
            Discovery_TableLayoutPanel.Controls.Add(DiscoverySkipPagesLargerThan_FlowLayoutPanel, 0, 3);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryTest_FlowLayoutPanel, 1, 1);
            Discovery_TableLayoutPanel.Controls.Add(UseTextFrom_Label, 0, 1);
            Discovery_TableLayoutPanel.Controls.Add(SyncDiscoveryProfilesToAuthorityServer_CheckBox, 0, 4);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryProfileSet_Label, 0, 5);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryProfileSets_DropDownButton, 4, 5);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryProfileSets_ComboBox, 1, 5);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryOCRConfidenceThreshold_Label, 0, 0);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryOCRConfidenceThreshold_TextBox, 1, 0);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryLanguage_Label, 2, 0);
            Discovery_TableLayoutPanel.Controls.Add(DiscoveryLanguage_ComboBox, 3, 0);
            Discovery_TableLayoutPanel.Controls.Add(UseOCRPageCache_CheckBox, 4, 1);
            Discovery_TableLayoutPanel.Dock = DockStyle.Fill;
            Discovery_TableLayoutPanel.Location = new Point(3, 17);
            Discovery_TableLayoutPanel.Name = "Discovery_TableLayoutPanel";
            Discovery_TableLayoutPanel.Padding = new Padding(0, 0, 10, 0);
            Discovery_TableLayoutPanel.RowCount = 7;
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Discovery_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            Discovery_TableLayoutPanel.Size = new Size(756, 313);
            Discovery_TableLayoutPanel.TabIndex = 0;
            // 
            // Discovery_Button
            // 
            Discovery_Button.Anchor = AnchorStyles.Left;
            Discovery_Button.AutoSize = true;
            Discovery_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Discovery_Button.Location = new Point(570, 3);
            Discovery_Button.MinimumSize = new Size(95, 30);
            Discovery_Button.Name = "Discovery_Button";
            Discovery_Button.Size = new Size(95, 30);
            Discovery_Button.TabIndex = 2;
            Discovery_Button.Text = DISCOVERY_TAB_NAME;
            Main_ToolTip.SetToolTip(Discovery_Button, "Display the Discover Options form");
            Discovery_Button.UseVisualStyleBackColor = true;
            Discovery_Button.Click += Discovery_Button_Click;
            // 
            // DiscoveryUsePessimisticPageSearch_CheckBox
            // 
            DiscoveryUsePessimisticPageSearch_CheckBox.AutoSize = true;
            Discovery_TableLayoutPanel.SetColumnSpan(DiscoveryUsePessimisticPageSearch_CheckBox, 5);
            DiscoveryUsePessimisticPageSearch_CheckBox.Location = new Point(6, 120);
            DiscoveryUsePessimisticPageSearch_CheckBox.Margin = new Padding(6, 3, 3, 3);
            DiscoveryUsePessimisticPageSearch_CheckBox.Name = "DiscoveryUsePessimisticPageSearch_CheckBox";
            DiscoveryUsePessimisticPageSearch_CheckBox.Size = new Size(198, 19);
            DiscoveryUsePessimisticPageSearch_CheckBox.TabIndex = 23;
            DiscoveryUsePessimisticPageSearch_CheckBox.Text = "Search all pages for best match";
            Main_ToolTip.SetToolTip(DiscoveryUsePessimisticPageSearch_CheckBox, @"Search all pages for best match, or leave unticked to optimistically search pages until a match is found.");
            DiscoveryUsePessimisticPageSearch_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DiscoverySkipPagesLargerThan_FlowLayoutPanel
            // 
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.AutoSize = true;
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Discovery_TableLayoutPanel.SetColumnSpan(DiscoverySkipPagesLargerThan_FlowLayoutPanel, 5);
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Controls.Add(DiscoverySkipPagesLargerThan_Label);
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Controls.Add(DiscoverySkipPagesLargerThan_ComboBox);
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Location = new Point(3, 145);
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Name = "DiscoverySkipPagesLargerThan_FlowLayoutPanel";
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.Size = new Size(740, 29);
            DiscoverySkipPagesLargerThan_FlowLayoutPanel.TabIndex = 26;
            // 
            // DiscoverySkipPagesLargerThan_Label
            // 
            DiscoverySkipPagesLargerThan_Label.Anchor = AnchorStyles.Left;
            DiscoverySkipPagesLargerThan_Label.AutoSize = true;
            DiscoverySkipPagesLargerThan_Label.Location = new Point(3, 7);
            DiscoverySkipPagesLargerThan_Label.Name = "DiscoverySkipPagesLargerThan_Label";
            DiscoverySkipPagesLargerThan_Label.Size = new Size(139, 15);
            DiscoverySkipPagesLargerThan_Label.TabIndex = 24;
            DiscoverySkipPagesLargerThan_Label.Text = "Skip Pages Larger Than";
            // 
            // DiscoverySkipPagesLargerThan_ComboBox
            // 
            DiscoverySkipPagesLargerThan_ComboBox.Anchor = AnchorStyles.Left;
            DiscoverySkipPagesLargerThan_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DiscoverySkipPagesLargerThan_ComboBox.FormattingEnabled = true;
            DiscoverySkipPagesLargerThan_ComboBox.Location = new Point(148, 3);
            DiscoverySkipPagesLargerThan_ComboBox.MaximumSize = new Size(150, 0);
            DiscoverySkipPagesLargerThan_ComboBox.Name = "DiscoverySkipPagesLargerThan_ComboBox";
            DiscoverySkipPagesLargerThan_ComboBox.Size = new Size(121, 23);
            DiscoverySkipPagesLargerThan_ComboBox.TabIndex = 25;
            // 
            // DiscoveryTest_FlowLayoutPanel
            // 
            DiscoveryTest_FlowLayoutPanel.AutoSize = true;
            Discovery_TableLayoutPanel.SetColumnSpan(DiscoveryTest_FlowLayoutPanel, 3);
            DiscoveryTest_FlowLayoutPanel.Controls.Add(DiscoveryOcrOnly_RadioButton);
            DiscoveryTest_FlowLayoutPanel.Controls.Add(DiscoveryPdfText_RadioButton);
            DiscoveryTest_FlowLayoutPanel.Controls.Add(DiscoveryPdfTextOnly_RadioButton);
            DiscoveryTest_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            DiscoveryTest_FlowLayoutPanel.Location = new Point(182, 39);
            DiscoveryTest_FlowLayoutPanel.Name = "DiscoveryTest_FlowLayoutPanel";
            DiscoveryTest_FlowLayoutPanel.Size = new Size(176, 75);
            DiscoveryTest_FlowLayoutPanel.TabIndex = 27;
            // 
            // DiscoveryOcrOnly_RadioButton
            // 
            DiscoveryOcrOnly_RadioButton.AutoSize = true;
            DiscoveryOcrOnly_RadioButton.Location = new Point(3, 3);
            DiscoveryOcrOnly_RadioButton.Name = "DiscoveryOcrOnly_RadioButton";
            DiscoveryOcrOnly_RadioButton.Size = new Size(51, 19);
            DiscoveryOcrOnly_RadioButton.TabIndex = 0;
            DiscoveryOcrOnly_RadioButton.TabStop = true;
            DiscoveryOcrOnly_RadioButton.Text = OCR_TAB_NAME;
            Main_ToolTip.SetToolTip(DiscoveryOcrOnly_RadioButton, "Only use OCR to extract text");
            DiscoveryOcrOnly_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DiscoveryPdfText_RadioButton
            // 
            DiscoveryPdfText_RadioButton.AutoSize = true;
            DiscoveryPdfText_RadioButton.Location = new Point(3, 28);
            DiscoveryPdfText_RadioButton.Name = "DiscoveryPdfText_RadioButton";
            DiscoveryPdfText_RadioButton.Size = new Size(170, 19);
            DiscoveryPdfText_RadioButton.TabIndex = 1;
            DiscoveryPdfText_RadioButton.TabStop = true;
            DiscoveryPdfText_RadioButton.Text = "Existing PDF text and OCR";
            Main_ToolTip.SetToolTip(DiscoveryPdfText_RadioButton, "Use PDF text when available combined with any text extracted with OCR");
            DiscoveryPdfText_RadioButton.UseVisualStyleBackColor = true;
            // 
            // DiscoveryPdfTextOnly_RadioButton
            // 
            DiscoveryPdfTextOnly_RadioButton.AutoSize = true;
            DiscoveryPdfTextOnly_RadioButton.Location = new Point(3, 53);
            DiscoveryPdfTextOnly_RadioButton.Name = "DiscoveryPdfTextOnly_RadioButton";
            DiscoveryPdfTextOnly_RadioButton.Size = new Size(160, 19);
            DiscoveryPdfTextOnly_RadioButton.TabIndex = 2;
            DiscoveryPdfTextOnly_RadioButton.TabStop = true;
            DiscoveryPdfTextOnly_RadioButton.Text = "Existing PDF text or OCR";
            Main_ToolTip.SetToolTip(DiscoveryPdfTextOnly_RadioButton, "Use PDF text only when available, otherwise use text extracted from OCR");
            DiscoveryPdfTextOnly_RadioButton.UseVisualStyleBackColor = true;
            // 
            // UseTextFrom_Label
            // 
            UseTextFrom_Label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            UseTextFrom_Label.AutoSize = true;
            UseTextFrom_Label.Location = new Point(93, 42);
            UseTextFrom_Label.Margin = new Padding(3, 6, 3, 0);
            UseTextFrom_Label.Name = "UseTextFrom_Label";
            UseTextFrom_Label.Size = new Size(83, 15);
            UseTextFrom_Label.TabIndex = 28;
            UseTextFrom_Label.Text = "Use Text from";
            // 
            // SyncDiscoveryProfilesToAuthorityServer_CheckBox
            // 
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.Anchor = AnchorStyles.Left;
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.AutoSize = true;
            Discovery_TableLayoutPanel.SetColumnSpan(SyncDiscoveryProfilesToAuthorityServer_CheckBox, 5);
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.Location = new Point(3, 180);
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.Name = "SyncDiscoveryProfilesToAuthorityServer_CheckBox";
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.Size = new Size(236, 19);
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.TabIndex = 29;
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.Text = "Synchronise profiles to Authority Server";
            SyncDiscoveryProfilesToAuthorityServer_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DiscoveryProfileSet_Label
            // 
            DiscoveryProfileSet_Label.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            DiscoveryProfileSet_Label.AutoSize = true;
            DiscoveryProfileSet_Label.Location = new Point(20, 212);
            DiscoveryProfileSet_Label.Margin = new Padding(20, 3, 3, 3);
            DiscoveryProfileSet_Label.Name = "DiscoveryProfileSet_Label";
            DiscoveryProfileSet_Label.Size = new Size(156, 15);
            DiscoveryProfileSet_Label.TabIndex = 30;
            DiscoveryProfileSet_Label.Text = "Discovery Profile Set:";
            // 
            // DiscoveryProfileSets_DropDownButton
            // 
            DiscoveryProfileSets_DropDownButton.Anchor = AnchorStyles.Left;
            DiscoveryProfileSets_DropDownButton.AutoSize = true;
            DiscoveryProfileSets_DropDownButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DiscoveryProfileSets_DropDownButton.Location = new Point(570, 205);
            DiscoveryProfileSets_DropDownButton.MinimumSize = new Size(120, 30);
            DiscoveryProfileSets_DropDownButton.Name = "DiscoveryProfileSets_DropDownButton";
            DiscoveryProfileSets_DropDownButton.Size = new Size(120, 30);
            DiscoveryProfileSets_DropDownButton.TabIndex = 32;
            DiscoveryProfileSets_DropDownButton.Text = "Refresh List";
            DiscoveryProfileSets_DropDownButton.UseVisualStyleBackColor = true;
            // 
            // DiscoveryProfileSets_ComboBox
            // 
            DiscoveryProfileSets_ComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Discovery_TableLayoutPanel.SetColumnSpan(DiscoveryProfileSets_ComboBox, 3);
            DiscoveryProfileSets_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DiscoveryProfileSets_ComboBox.FormattingEnabled = true;
            DiscoveryProfileSets_ComboBox.Location = new Point(182, 209);
            DiscoveryProfileSets_ComboBox.MinimumSize = new Size(200, 0);
            DiscoveryProfileSets_ComboBox.Name = "DiscoveryProfileSets_ComboBox";
            DiscoveryProfileSets_ComboBox.Size = new Size(382, 23);
            DiscoveryProfileSets_ComboBox.TabIndex = 31;
            // 
            // DiscoveryOCRConfidenceThreshold_Label
            // 
            DiscoveryOCRConfidenceThreshold_Label.Anchor = AnchorStyles.Left;
            DiscoveryOCRConfidenceThreshold_Label.AutoSize = true;
            DiscoveryOCRConfidenceThreshold_Label.Location = new Point(3, 10);
            DiscoveryOCRConfidenceThreshold_Label.Name = "DiscoveryOCRConfidenceThreshold_Label";
            DiscoveryOCRConfidenceThreshold_Label.Size = new Size(173, 15);
            DiscoveryOCRConfidenceThreshold_Label.TabIndex = 3;
            DiscoveryOCRConfidenceThreshold_Label.Text = "OCR Confidence Threshold %:";
            // 
            // DiscoveryOCRConfidenceThreshold_TextBox
            // 
            DiscoveryOCRConfidenceThreshold_TextBox.Anchor = AnchorStyles.Left;
            DiscoveryOCRConfidenceThreshold_TextBox.Location = new Point(182, 7);
            DiscoveryOCRConfidenceThreshold_TextBox.Name = "DiscoveryOCRConfidenceThreshold_TextBox";
            DiscoveryOCRConfidenceThreshold_TextBox.Size = new Size(42, 21);
            DiscoveryOCRConfidenceThreshold_TextBox.TabIndex = 4;
            Main_ToolTip.SetToolTip(DiscoveryOCRConfidenceThreshold_TextBox, "Enter a percentage value for the OCR engine confidence threshold");
            DiscoveryOCRConfidenceThreshold_TextBox.KeyPress += DiscoveryOCRConfidenceThreshold_TextBox_KeyPress;
            // 
            // DiscoveryLanguage_Label
            // 
            DiscoveryLanguage_Label.Anchor = AnchorStyles.Left;
            DiscoveryLanguage_Label.AutoSize = true;
            DiscoveryLanguage_Label.Location = new Point(230, 10);
            DiscoveryLanguage_Label.Name = "DiscoveryLanguage_Label";
            DiscoveryLanguage_Label.Size = new Size(66, 15);
            DiscoveryLanguage_Label.TabIndex = 5;
            DiscoveryLanguage_Label.Text = "Language:";
            // 
            // DiscoveryLanguage_ComboBox
            // 
            DiscoveryLanguage_ComboBox.Anchor = AnchorStyles.Left;
            DiscoveryLanguage_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DiscoveryLanguage_ComboBox.FormattingEnabled = true;
            DiscoveryLanguage_ComboBox.Location = new Point(302, 7);
            DiscoveryLanguage_ComboBox.Name = "DiscoveryLanguage_ComboBox";
            DiscoveryLanguage_ComboBox.Size = new Size(243, 23);
            DiscoveryLanguage_ComboBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(DiscoveryLanguage_ComboBox, "Select a language");
            // 
            // UseOCRPageCache_CheckBox
            // 
            UseOCRPageCache_CheckBox.AutoSize = true;
            UseOCRPageCache_CheckBox.Location = new Point(570, 39);
            UseOCRPageCache_CheckBox.Name = "UseOCRPageCache_CheckBox";
            UseOCRPageCache_CheckBox.Size = new Size(144, 19);
            UseOCRPageCache_CheckBox.TabIndex = 7;
            UseOCRPageCache_CheckBox.Text = "Use OCR page cache";
            UseOCRPageCache_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MICR_TabPage
            // 
            MICR_TabPage.Controls.Add(MICR_GroupBox);
            MICR_TabPage.Location = new Point(4, 24);
            MICR_TabPage.Name = "MICR_TabPage";
            MICR_TabPage.Size = new Size(762, 333);
            MICR_TabPage.TabIndex = 2;
            MICR_TabPage.Text = MICR_TAB_NAME;
            MICR_TabPage.UseVisualStyleBackColor = true;
            // 
            // MICR_GroupBox
            // 
            MICR_GroupBox.AutoSize = true;
            MICR_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MICR_GroupBox.Controls.Add(MICR_TableLayoutPanel);
            MICR_GroupBox.Dock = DockStyle.Fill;
            MICR_GroupBox.Location = new Point(0, 0);
            MICR_GroupBox.Name = "MICR_GroupBox";
            MICR_GroupBox.Size = new Size(762, 333);
            MICR_GroupBox.TabIndex = 4;
            MICR_GroupBox.TabStop = false;
            MICR_GroupBox.Text = MICR_TAB_NAME;
            // 
            // MICR_TableLayoutPanel
            // 
            MICR_TableLayoutPanel.AutoScroll = true;
            MICR_TableLayoutPanel.ColumnCount = 3;
            MICR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            MICR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            MICR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            MICR_TableLayoutPanel.Controls.Add(MicrMinCharacterHeight_Label, 0, 1);
            MICR_TableLayoutPanel.Controls.Add(MICRConfidenceThreshold_Label, 0, 0);
            MICR_TableLayoutPanel.Controls.Add(PercentSymbol_Label, 2, 0);
            MICR_TableLayoutPanel.Controls.Add(MicrMinCharacterHeight_TextBox, 1, 1);
            MICR_TableLayoutPanel.Controls.Add(MICRConfidenceThreshold_TextBox, 1, 0);
            MICR_TableLayoutPanel.Controls.Add(MicrMaxCharacterHeight_TextBox, 1, 2);
            MICR_TableLayoutPanel.Controls.Add(MicrMaxCharacterHeight_Label, 0, 2);
            MICR_TableLayoutPanel.Dock = DockStyle.Fill;
            MICR_TableLayoutPanel.Location = new Point(3, 17);
            MICR_TableLayoutPanel.Name = "MICR_TableLayoutPanel";
            MICR_TableLayoutPanel.Padding = new Padding(0, 0, 10, 0);
            MICR_TableLayoutPanel.RowCount = 4;
            MICR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MICR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MICR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MICR_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MICR_TableLayoutPanel.Size = new Size(756, 313);
            MICR_TableLayoutPanel.TabIndex = 0;
            // 
            // MicrMinCharacterHeight_Label
            // 
            MicrMinCharacterHeight_Label.Anchor = AnchorStyles.Left;
            MicrMinCharacterHeight_Label.AutoSize = true;
            MicrMinCharacterHeight_Label.Location = new Point(3, 33);
            MicrMinCharacterHeight_Label.Margin = new Padding(3);
            MicrMinCharacterHeight_Label.Name = "MicrMinCharacterHeight_Label";
            MicrMinCharacterHeight_Label.Size = new Size(126, 15);
            MicrMinCharacterHeight_Label.TabIndex = 5;
            MicrMinCharacterHeight_Label.Text = "Min Character Height:";
            // 
            // MICRConfidenceThreshold_Label
            // 
            MICRConfidenceThreshold_Label.Anchor = AnchorStyles.Left;
            MICRConfidenceThreshold_Label.AutoSize = true;
            MICRConfidenceThreshold_Label.Location = new Point(3, 6);
            MICRConfidenceThreshold_Label.Name = "MICRConfidenceThreshold_Label";
            MICRConfidenceThreshold_Label.Size = new Size(130, 15);
            MICRConfidenceThreshold_Label.TabIndex = 0;
            MICRConfidenceThreshold_Label.Text = "Confidence Threshold:";
            // 
            // PercentSymbol_Label
            // 
            PercentSymbol_Label.Anchor = AnchorStyles.Left;
            PercentSymbol_Label.AutoSize = true;
            PercentSymbol_Label.Location = new Point(208, 6);
            PercentSymbol_Label.Name = "PercentSymbol_Label";
            PercentSymbol_Label.Size = new Size(18, 15);
            PercentSymbol_Label.TabIndex = 2;
            PercentSymbol_Label.Text = "%";
            // 
            // MicrMinCharacterHeight_TextBox
            // 
            MicrMinCharacterHeight_TextBox.Anchor = AnchorStyles.Left;
            MicrMinCharacterHeight_TextBox.Location = new Point(139, 30);
            MicrMinCharacterHeight_TextBox.Name = "MicrMinCharacterHeight_TextBox";
            MicrMinCharacterHeight_TextBox.Size = new Size(63, 21);
            MicrMinCharacterHeight_TextBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(MicrMinCharacterHeight_TextBox, "Enter the minimum character height in pixels");
            MicrMinCharacterHeight_TextBox.KeyPress += MicrMinCharacterHeight_TextBox_KeyPress;
            // 
            // MICRConfidenceThreshold_TextBox
            // 
            MICRConfidenceThreshold_TextBox.Anchor = AnchorStyles.Left;
            MICRConfidenceThreshold_TextBox.Location = new Point(139, 3);
            MICRConfidenceThreshold_TextBox.Name = "MICRConfidenceThreshold_TextBox";
            MICRConfidenceThreshold_TextBox.Size = new Size(63, 21);
            MICRConfidenceThreshold_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(MICRConfidenceThreshold_TextBox, "Enter a percentage value for the MICR confidence threshold");
            MICRConfidenceThreshold_TextBox.KeyPress += MICRConfidenceThreshold_TextBox_KeyPress;
            // 
            // MicrMaxCharacterHeight_TextBox
            // 
            MicrMaxCharacterHeight_TextBox.Location = new Point(139, 57);
            MicrMaxCharacterHeight_TextBox.Name = "MicrMaxCharacterHeight_TextBox";
            MicrMaxCharacterHeight_TextBox.Size = new Size(63, 21);
            MicrMaxCharacterHeight_TextBox.TabIndex = 8;
            Main_ToolTip.SetToolTip(MicrMaxCharacterHeight_TextBox, "Enter the maximum character height in pixels");
            MicrMaxCharacterHeight_TextBox.KeyPress += MicrMaxCharacterHeight_TextBox_KeyPress;
            // 
            // MicrMaxCharacterHeight_Label
            // 
            MicrMaxCharacterHeight_Label.Anchor = AnchorStyles.Left;
            MicrMaxCharacterHeight_Label.AutoSize = true;
            MicrMaxCharacterHeight_Label.Location = new Point(3, 60);
            MicrMaxCharacterHeight_Label.Margin = new Padding(3);
            MicrMaxCharacterHeight_Label.Name = "MicrMaxCharacterHeight_Label";
            MicrMaxCharacterHeight_Label.Size = new Size(129, 15);
            MicrMaxCharacterHeight_Label.TabIndex = 9;
            MicrMaxCharacterHeight_Label.Text = "Max Character Height:";
            // 
            // OMR_TabPage
            // 
            OMR_TabPage.Controls.Add(OMR_GroupBox);
            OMR_TabPage.Location = new Point(4, 24);
            OMR_TabPage.Name = "OMR_TabPage";
            OMR_TabPage.Size = new Size(762, 333);
            OMR_TabPage.TabIndex = 6;
            OMR_TabPage.Text = OMR_TAB_NAME;
            OMR_TabPage.UseVisualStyleBackColor = true;
            // 
            // OMR_GroupBox
            // 
            OMR_GroupBox.AutoSize = true;
            OMR_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OMR_GroupBox.Controls.Add(OMR_TableLayoutPanel);
            OMR_GroupBox.Dock = DockStyle.Fill;
            OMR_GroupBox.Location = new Point(0, 0);
            OMR_GroupBox.Name = "OMR_GroupBox";
            OMR_GroupBox.Size = new Size(762, 333);
            OMR_GroupBox.TabIndex = 6;
            OMR_GroupBox.TabStop = false;
            OMR_GroupBox.Text = OMR_TAB_NAME;
            // 
            // OMR_TableLayoutPanel
            // 
            OMR_TableLayoutPanel.AutoScroll = true;
            OMR_TableLayoutPanel.ColumnCount = 8;
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OMR_TableLayoutPanel.Controls.Add(NAValue_TextBox, 5, 3);
            OMR_TableLayoutPanel.Controls.Add(HitFillMinimum_Label, 0, 1);
            OMR_TableLayoutPanel.Controls.Add(HitFillMaximum_Label, 0, 2);
            OMR_TableLayoutPanel.Controls.Add(HitFillQuestionable_Label, 2, 1);
            OMR_TableLayoutPanel.Controls.Add(Border_Label, 2, 2);
            OMR_TableLayoutPanel.Controls.Add(HitFillMinimum_TextBox, 1, 1);
            OMR_TableLayoutPanel.Controls.Add(HitFillMaximum_TextBox, 1, 2);
            OMR_TableLayoutPanel.Controls.Add(HitFillQuestionable_TextBox, 3, 1);
            OMR_TableLayoutPanel.Controls.Add(HitValue_Label, 4, 1);
            OMR_TableLayoutPanel.Controls.Add(MissValue_Label, 4, 2);
            OMR_TableLayoutPanel.Controls.Add(HitValue_TextBox, 5, 1);
            OMR_TableLayoutPanel.Controls.Add(MissValue_TextBox, 5, 2);
            OMR_TableLayoutPanel.Controls.Add(UseTemplateLevelDefaults_CheckBox, 0, 0);
            OMR_TableLayoutPanel.Controls.Add(NAValue_Label, 4, 3);
            OMR_TableLayoutPanel.Controls.Add(Border_TextBox, 3, 2);
            OMR_TableLayoutPanel.Dock = DockStyle.Fill;
            OMR_TableLayoutPanel.Location = new Point(3, 17);
            OMR_TableLayoutPanel.Name = "OMR_TableLayoutPanel";
            OMR_TableLayoutPanel.Padding = new Padding(0, 0, 10, 0);
            OMR_TableLayoutPanel.RowCount = 5;
            OMR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OMR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OMR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OMR_TableLayoutPanel.RowStyles.Add(new RowStyle());
            OMR_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            OMR_TableLayoutPanel.Size = new Size(756, 313);
            OMR_TableLayoutPanel.TabIndex = 0;
            // 
            // NAValue_TextBox
            // 
            NAValue_TextBox.Anchor = AnchorStyles.Left;
            NAValue_TextBox.Location = new Point(454, 82);
            NAValue_TextBox.Name = "NAValue_TextBox";
            NAValue_TextBox.Size = new Size(175, 21);
            NAValue_TextBox.TabIndex = 14;
            Main_ToolTip.SetToolTip(NAValue_TextBox, @"Enter the output value that will be used when the zone is not applicable. This is a special case, do not use it unless you really need to!  (ignored when left blank). ");
            // 
            // HitFillMinimum_Label
            // 
            HitFillMinimum_Label.Anchor = AnchorStyles.Left;
            HitFillMinimum_Label.AutoSize = true;
            HitFillMinimum_Label.Location = new Point(3, 31);
            HitFillMinimum_Label.Name = "HitFillMinimum_Label";
            HitFillMinimum_Label.Size = new Size(114, 15);
            HitFillMinimum_Label.TabIndex = 1;
            HitFillMinimum_Label.Text = "Hit Fill Minimum %:";
            // 
            // HitFillMaximum_Label
            // 
            HitFillMaximum_Label.Anchor = AnchorStyles.Left;
            HitFillMaximum_Label.AutoSize = true;
            HitFillMaximum_Label.Location = new Point(3, 58);
            HitFillMaximum_Label.Name = "HitFillMaximum_Label";
            HitFillMaximum_Label.Size = new Size(117, 15);
            HitFillMaximum_Label.TabIndex = 3;
            HitFillMaximum_Label.Text = "Hit Fill Maximum %:";
            // 
            // HitFillQuestionable_Label
            // 
            HitFillQuestionable_Label.Anchor = AnchorStyles.Left;
            HitFillQuestionable_Label.AutoSize = true;
            HitFillQuestionable_Label.Location = new Point(189, 31);
            HitFillQuestionable_Label.Name = "HitFillQuestionable_Label";
            HitFillQuestionable_Label.Size = new Size(134, 15);
            HitFillQuestionable_Label.TabIndex = 5;
            HitFillQuestionable_Label.Text = "Hit Fill Questionable %:";
            // 
            // Border_Label
            // 
            Border_Label.Anchor = AnchorStyles.Left;
            Border_Label.AutoSize = true;
            Border_Label.Location = new Point(189, 58);
            Border_Label.Name = "Border_Label";
            Border_Label.Size = new Size(61, 15);
            Border_Label.TabIndex = 7;
            Border_Label.Text = "Border %:";
            // 
            // HitFillMinimum_TextBox
            // 
            HitFillMinimum_TextBox.Anchor = AnchorStyles.Left;
            HitFillMinimum_TextBox.Location = new Point(126, 28);
            HitFillMinimum_TextBox.Name = "HitFillMinimum_TextBox";
            HitFillMinimum_TextBox.Size = new Size(43, 21);
            HitFillMinimum_TextBox.TabIndex = 2;
            Main_ToolTip.SetToolTip(HitFillMinimum_TextBox, "Enter the % black fill that is considered a hit in this zone");
            HitFillMinimum_TextBox.KeyPress += HitFillMinimum_TextBox_KeyPress;
            HitFillMinimum_TextBox.Leave += HitFillMinimum_TextBox_Leave;
            // 
            // HitFillMaximum_TextBox
            // 
            HitFillMaximum_TextBox.Anchor = AnchorStyles.Left;
            HitFillMaximum_TextBox.Location = new Point(126, 55);
            HitFillMaximum_TextBox.Name = "HitFillMaximum_TextBox";
            HitFillMaximum_TextBox.Size = new Size(43, 21);
            HitFillMaximum_TextBox.TabIndex = 4;
            Main_ToolTip.SetToolTip(HitFillMaximum_TextBox, "Enter the maximum % black fill expected in this zone. Anything detected over this value is questionable");
            HitFillMaximum_TextBox.KeyPress += HitFillMaximum_TextBox_KeyPress;
            HitFillMaximum_TextBox.Leave += HitFillMaximum_TextBox_Leave;
            // 
            // HitFillQuestionable_TextBox
            // 
            HitFillQuestionable_TextBox.Anchor = AnchorStyles.Left;
            HitFillQuestionable_TextBox.Location = new Point(329, 28);
            HitFillQuestionable_TextBox.Name = "HitFillQuestionable_TextBox";
            HitFillQuestionable_TextBox.Size = new Size(43, 21);
            HitFillQuestionable_TextBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(HitFillQuestionable_TextBox, "Enter the questionable fill percentage, that will be used to test whether the minimum fill percentage value has been unquestionably reached");
            HitFillQuestionable_TextBox.KeyPress += HitFillQuestionable_TextBox_KeyPress;
            HitFillQuestionable_TextBox.Leave += HitFillQuestionable_TextBox_Leave;
            // 
            // HitValue_Label
            // 
            HitValue_Label.Anchor = AnchorStyles.Left;
            HitValue_Label.AutoSize = true;
            HitValue_Label.Location = new Point(378, 31);
            HitValue_Label.Name = "HitValue_Label";
            HitValue_Label.Size = new Size(59, 15);
            HitValue_Label.TabIndex = 9;
            HitValue_Label.Text = "Hit Value:";
            // 
            // MissValue_Label
            // 
            MissValue_Label.Anchor = AnchorStyles.Left;
            MissValue_Label.AutoSize = true;
            MissValue_Label.Location = new Point(378, 58);
            MissValue_Label.Name = "MissValue_Label";
            MissValue_Label.Size = new Size(70, 15);
            MissValue_Label.TabIndex = 11;
            MissValue_Label.Text = "Miss Value:";
            // 
            // HitValue_TextBox
            // 
            HitValue_TextBox.Anchor = AnchorStyles.Left;
            HitValue_TextBox.Location = new Point(454, 28);
            HitValue_TextBox.Name = "HitValue_TextBox";
            HitValue_TextBox.Size = new Size(175, 21);
            HitValue_TextBox.TabIndex = 10;
            Main_ToolTip.SetToolTip(HitValue_TextBox, "Enter the output value that will be used when the zone hit fill minimum percentage has been reached");
            // 
            // MissValue_TextBox
            // 
            MissValue_TextBox.Anchor = AnchorStyles.Left;
            MissValue_TextBox.Location = new Point(454, 55);
            MissValue_TextBox.Name = "MissValue_TextBox";
            MissValue_TextBox.Size = new Size(175, 21);
            MissValue_TextBox.TabIndex = 12;
            Main_ToolTip.SetToolTip(MissValue_TextBox, "Enter the output value that will be used when the zone hit fill minimum percentage is not reached");
            // 
            // UseTemplateLevelDefaults_CheckBox
            // 
            UseTemplateLevelDefaults_CheckBox.Anchor = AnchorStyles.Left;
            UseTemplateLevelDefaults_CheckBox.AutoSize = true;
            OMR_TableLayoutPanel.SetColumnSpan(UseTemplateLevelDefaults_CheckBox, 2);
            UseTemplateLevelDefaults_CheckBox.Location = new Point(3, 3);
            UseTemplateLevelDefaults_CheckBox.Name = "UseTemplateLevelDefaults_CheckBox";
            UseTemplateLevelDefaults_CheckBox.Size = new Size(180, 19);
            UseTemplateLevelDefaults_CheckBox.TabIndex = 0;
            UseTemplateLevelDefaults_CheckBox.Text = "Use Template-level Defaults";
            Main_ToolTip.SetToolTip(UseTemplateLevelDefaults_CheckBox, "Use template level defaults");
            UseTemplateLevelDefaults_CheckBox.UseVisualStyleBackColor = true;
            UseTemplateLevelDefaults_CheckBox.CheckedChanged += UseTemplateLevelDefaults_CheckBox_CheckedChanged_1;
            // 
            // NAValue_Label
            // 
            NAValue_Label.Anchor = AnchorStyles.Left;
            NAValue_Label.AutoSize = true;
            NAValue_Label.Location = new Point(378, 85);
            NAValue_Label.Name = "NAValue_Label";
            NAValue_Label.Size = new Size(63, 15);
            NAValue_Label.TabIndex = 13;
            NAValue_Label.Text = "N/A Value:";
            // 
            // Border_TextBox
            // 
            Border_TextBox.Anchor = AnchorStyles.Left;
            Border_TextBox.Location = new Point(329, 55);
            Border_TextBox.Name = "Border_TextBox";
            Border_TextBox.Size = new Size(43, 21);
            Border_TextBox.TabIndex = 16;
            Main_ToolTip.SetToolTip(Border_TextBox, "Zone border % (0 = disabled, < 0 = expands area outside the box by this % , > 0 shrinks area inside the box by this %)");
            Border_TextBox.KeyPress += Border_TextBox_KeyPress;
            Border_TextBox.Leave += Border_TextBox_Leave;
            // 
            // LineMarkRecognition_TabPage
            // 
            LineMarkRecognition_TabPage.Controls.Add(LineMarkRecognition_GroupBox);
            LineMarkRecognition_TabPage.Location = new Point(4, 24);
            LineMarkRecognition_TabPage.Name = "LineMarkRecognition_TabPage";
            LineMarkRecognition_TabPage.Padding = new Padding(3);
            LineMarkRecognition_TabPage.Size = new Size(762, 333);
            LineMarkRecognition_TabPage.TabIndex = 7;
            LineMarkRecognition_TabPage.Text = LINE_MARK_RECOGNITION_TAB_NAME;
            LineMarkRecognition_TabPage.UseVisualStyleBackColor = true;
            // 
            // LineMarkRecognition_GroupBox
            // 
            LineMarkRecognition_GroupBox.AutoSize = true;
            LineMarkRecognition_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LineMarkRecognition_GroupBox.Controls.Add(LineMarkRecognition_PropertyGrid);
            LineMarkRecognition_GroupBox.Dock = DockStyle.Fill;
            LineMarkRecognition_GroupBox.Location = new Point(3, 3);
            LineMarkRecognition_GroupBox.Name = "LineMarkRecognition_GroupBox";
            LineMarkRecognition_GroupBox.Size = new Size(756, 327);
            LineMarkRecognition_GroupBox.TabIndex = 0;
            LineMarkRecognition_GroupBox.TabStop = false;
            LineMarkRecognition_GroupBox.Text = LINE_MARK_RECOGNITION_TAB_NAME;
            // 
            // LineMarkRecognition_PropertyGrid
            // 
            LineMarkRecognition_PropertyGrid.AutoAddMissingCategories = false;
            LineMarkRecognition_PropertyGrid.AutoScroll = true;
            LineMarkRecognition_PropertyGrid.Dock = DockStyle.Top;
            LineMarkRecognition_PropertyGrid.GridLinesColour = Color.FromArgb(241, 239, 226);
            LineMarkRecognition_PropertyGrid.GridToTooltipRatio = 0.8M;
            LineMarkRecognition_PropertyGrid.HeaderBackColour = Color.FromArgb(241, 239, 226);
            LineMarkRecognition_PropertyGrid.HeaderForeColour = Color.FromArgb(113, 111, 100);
            LineMarkRecognition_PropertyGrid.Location = new Point(3, 17);
            LineMarkRecognition_PropertyGrid.Margin = new Padding(4, 5, 4, 5);
            LineMarkRecognition_PropertyGrid.MaximumSize = new Size(350, 300);
            LineMarkRecognition_PropertyGrid.MinimumSize = new Size(350, 300);
            LineMarkRecognition_PropertyGrid.Name = "LineMarkRecognition_PropertyGrid";
            LineMarkRecognition_PropertyGrid.ShowTooltipPopup = false;
            LineMarkRecognition_PropertyGrid.Size = new Size(350, 300);
            LineMarkRecognition_PropertyGrid.TabIndex = 0;
            // 
            // AdvancedRecognitionOptions_GroupBox
            // 
            AdvancedRecognitionOptions_GroupBox.AutoSize = true;
            AdvancedRecognitionOptions_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Recognition_TableLayoutPanel.SetColumnSpan(AdvancedRecognitionOptions_GroupBox, 2);
            AdvancedRecognitionOptions_GroupBox.Controls.Add(AdvancedRecognition_TableLayoutPanel);
            AdvancedRecognitionOptions_GroupBox.Dock = DockStyle.Top;
            AdvancedRecognitionOptions_GroupBox.Location = new Point(3, 399);
            AdvancedRecognitionOptions_GroupBox.Name = "AdvancedRecognitionOptions_GroupBox";
            AdvancedRecognitionOptions_GroupBox.Size = new Size(770, 78);
            AdvancedRecognitionOptions_GroupBox.TabIndex = 3;
            AdvancedRecognitionOptions_GroupBox.TabStop = false;
            AdvancedRecognitionOptions_GroupBox.Text = "Advanced";
            // 
            // AdvancedRecognition_TableLayoutPanel
            // 
            AdvancedRecognition_TableLayoutPanel.AutoSize = true;
            AdvancedRecognition_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AdvancedRecognition_TableLayoutPanel.ColumnCount = 1;
            AdvancedRecognition_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AdvancedRecognition_TableLayoutPanel.Controls.Add(AllowMultipleAdhocSelections_FlowLayoutPanel, 0, 0);
            AdvancedRecognition_TableLayoutPanel.Dock = DockStyle.Fill;
            AdvancedRecognition_TableLayoutPanel.Location = new Point(3, 17);
            AdvancedRecognition_TableLayoutPanel.Name = "AdvancedRecognition_TableLayoutPanel";
            AdvancedRecognition_TableLayoutPanel.RowCount = 1;
            AdvancedRecognition_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            AdvancedRecognition_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 58F));
            AdvancedRecognition_TableLayoutPanel.Size = new Size(764, 58);
            AdvancedRecognition_TableLayoutPanel.TabIndex = 3;
            // 
            // AllowMultipleAdhocSelections_FlowLayoutPanel
            // 
            AllowMultipleAdhocSelections_FlowLayoutPanel.AutoSize = true;
            AllowMultipleAdhocSelections_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AllowMultipleAdhocSelections_FlowLayoutPanel.Controls.Add(AllowMultipleAdhocSelections_CheckBox);
            AllowMultipleAdhocSelections_FlowLayoutPanel.Controls.Add(AdhocSelectionDelimiter_Label);
            AllowMultipleAdhocSelections_FlowLayoutPanel.Controls.Add(AdhocSelectionDelimiter_TextBox);
            AllowMultipleAdhocSelections_FlowLayoutPanel.Location = new Point(3, 3);
            AllowMultipleAdhocSelections_FlowLayoutPanel.Name = "AllowMultipleAdhocSelections_FlowLayoutPanel";
            AllowMultipleAdhocSelections_FlowLayoutPanel.Size = new Size(370, 52);
            AllowMultipleAdhocSelections_FlowLayoutPanel.TabIndex = 3;
            // 
            // AllowMultipleAdhocSelections_CheckBox
            // 
            AllowMultipleAdhocSelections_CheckBox.AutoSize = true;
            AllowMultipleAdhocSelections_FlowLayoutPanel.SetFlowBreak(AllowMultipleAdhocSelections_CheckBox, true);
            AllowMultipleAdhocSelections_CheckBox.Location = new Point(3, 3);
            AllowMultipleAdhocSelections_CheckBox.Name = "AllowMultipleAdhocSelections_CheckBox";
            AllowMultipleAdhocSelections_CheckBox.Size = new Size(197, 19);
            AllowMultipleAdhocSelections_CheckBox.TabIndex = 0;
            AllowMultipleAdhocSelections_CheckBox.Text = "Allow multiple adhoc selections";
            AllowMultipleAdhocSelections_CheckBox.UseVisualStyleBackColor = true;
            AllowMultipleAdhocSelections_CheckBox.CheckedChanged += AllowMultipleAdhocSelections_CheckBox_CheckedChanged;
            // 
            // AdhocSelectionDelimiter_Label
            // 
            AdhocSelectionDelimiter_Label.Anchor = AnchorStyles.Left;
            AdhocSelectionDelimiter_Label.AutoSize = true;
            AdhocSelectionDelimiter_Label.Location = new Point(20, 31);
            AdhocSelectionDelimiter_Label.Margin = new Padding(20, 3, 3, 3);
            AdhocSelectionDelimiter_Label.Name = "AdhocSelectionDelimiter_Label";
            AdhocSelectionDelimiter_Label.Size = new Size(144, 15);
            AdhocSelectionDelimiter_Label.TabIndex = 3;
            AdhocSelectionDelimiter_Label.Text = "Adhoc selection delimiter";
            // 
            // AdhocSelectionDelimiter_TextBox
            // 
            AdhocSelectionDelimiter_TextBox.Anchor = AnchorStyles.Left;
            AdhocSelectionDelimiter_TextBox.Location = new Point(170, 28);
            AdhocSelectionDelimiter_TextBox.MinimumSize = new Size(30, 4);
            AdhocSelectionDelimiter_TextBox.Name = "AdhocSelectionDelimiter_TextBox";
            AdhocSelectionDelimiter_TextBox.Size = new Size(30, 21);
            AdhocSelectionDelimiter_TextBox.TabIndex = 4;
            AdhocSelectionDelimiter_TextBox.Text = " - ";
            // 
            // Action_TabPage
            // 
            Action_TabPage.Controls.Add(FieldAction_GroupBox);
            Action_TabPage.Location = new Point(4, 24);
            Action_TabPage.Name = "Action_TabPage";
            Action_TabPage.Padding = new Padding(3);
        }
    }
}
