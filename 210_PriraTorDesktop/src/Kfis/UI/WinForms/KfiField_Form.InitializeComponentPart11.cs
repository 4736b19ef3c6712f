/*
 * Lays out the Recognition group box as a table holding a recognition-type drop-down, a stack
 * panel with one page per type, and advanced options, then fills the BCR and OCR pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Core.Extraction.OcrRecognition;
using PriraTor.Core.Extraction.OcrRecognition.RecognitionSettings.Form;
using PriraTor.Desktop.Kfis.Extensions;
using PriraTor.Desktop.Kfis.Helpers;
using PriraTor.Desktop.Kfis.Model;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Windows.Forms.Controls;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
	internal partial class KfiField_Form : FenveTia
	{
	    /// <summary>
	    /// The mask text boxes and the highest-confidence check box start disabled, and the scan
	    /// distance is limited to 1 through 10, starting at 1.
	    /// </summary>
	    private void InitializeComponentPart11()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiField_Form));
            Recognition_GroupBox.AutoSize = true;
            Recognition_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Recognition_GroupBox.Controls.Add(Recognition_TableLayoutPanel);
            Recognition_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Recognition_GroupBox.Location = new System.Drawing.Point(0, 0);
            Recognition_GroupBox.Name = "Recognition_GroupBox";
            Recognition_GroupBox.Size = new System.Drawing.Size(782, 565);
            Recognition_GroupBox.TabIndex = 0;
            Recognition_GroupBox.TabStop = false;
            Recognition_GroupBox.Text = "Recognition";
            // 
            // Recognition_TableLayoutPanel
            // 
            Recognition_TableLayoutPanel.AutoSize = true;
            Recognition_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Recognition_TableLayoutPanel.ColumnCount = 2;
            Recognition_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Recognition_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Recognition_TableLayoutPanel.Controls.Add(SelectedRecognitionType_Label, 0, 0);
            Recognition_TableLayoutPanel.Controls.Add(RecognitionType_ComboBox, 1, 0);
            Recognition_TableLayoutPanel.Controls.Add(RecognitionType_StackPanel, 0, 1);
            Recognition_TableLayoutPanel.Controls.Add(AdvancedRecognitionOptions_GroupBox, 0, 2);
            Recognition_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Recognition_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Recognition_TableLayoutPanel.Name = "Recognition_TableLayoutPanel";
            Recognition_TableLayoutPanel.RowCount = 3;
            Recognition_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Recognition_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Recognition_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Recognition_TableLayoutPanel.Size = new System.Drawing.Size(776, 545);
            Recognition_TableLayoutPanel.TabIndex = 0;
            // 
            // SelectedRecognitionType_Label
            // 
            SelectedRecognitionType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SelectedRecognitionType_Label.AutoSize = true;
            SelectedRecognitionType_Label.Location = new System.Drawing.Point(3, 7);
            SelectedRecognitionType_Label.Name = "SelectedRecognitionType_Label";
            SelectedRecognitionType_Label.Size = new System.Drawing.Size(156, 15);
            SelectedRecognitionType_Label.TabIndex = 0;
            SelectedRecognitionType_Label.Text = "Selected Recognition Type:";
            // 
            // RecognitionType_ComboBox
            // 
            RecognitionType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            RecognitionType_ComboBox.FormattingEnabled = true;
            RecognitionType_ComboBox.Location = new System.Drawing.Point(165, 3);
            RecognitionType_ComboBox.Name = "RecognitionType_ComboBox";
            RecognitionType_ComboBox.Size = new System.Drawing.Size(178, 23);
            RecognitionType_ComboBox.Sorted = true;
            RecognitionType_ComboBox.TabIndex = 1;
            RecognitionType_ComboBox.SelectedIndexChanged += new System.EventHandler(RecognitionType_ComboBox_SelectedIndexChanged);
            // 
            // RecognitionType_StackPanel
            // 
            Recognition_TableLayoutPanel.SetColumnSpan(RecognitionType_StackPanel, 2);
            RecognitionType_StackPanel.Controls.Add(None_TabPage);
            RecognitionType_StackPanel.Controls.Add(BCR_TabPage);
            RecognitionType_StackPanel.Controls.Add(OCR_TabPage);
            RecognitionType_StackPanel.Controls.Add(ICR_TabPage);
            RecognitionType_StackPanel.Controls.Add(Discovery_TabPage);
            RecognitionType_StackPanel.Controls.Add(MICR_TabPage);
            RecognitionType_StackPanel.Controls.Add(OMR_TabPage);
            RecognitionType_StackPanel.Controls.Add(LineMarkRecognition_TabPage);
            RecognitionType_StackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            RecognitionType_StackPanel.Location = new System.Drawing.Point(3, 32);
            RecognitionType_StackPanel.Name = "RecognitionType_StackPanel";
            RecognitionType_StackPanel.SelectedIndex = 0;
            RecognitionType_StackPanel.Size = new System.Drawing.Size(770, 361);
            RecognitionType_StackPanel.TabIndex = 2;
            // 
            // None_TabPage
            // 
            None_TabPage.Controls.Add(NoRecognition_Label);
            None_TabPage.Location = new System.Drawing.Point(4, 24);
            None_TabPage.Name = "None_TabPage";
            None_TabPage.Padding = new System.Windows.Forms.Padding(3);
            None_TabPage.Size = new System.Drawing.Size(762, 333);
            None_TabPage.TabIndex = 0;
            None_TabPage.Text = NEGATE_NONE;
            None_TabPage.UseVisualStyleBackColor = true;
            // 
            // NoRecognition_Label
            // 
            NoRecognition_Label.AutoSize = true;
            NoRecognition_Label.Location = new System.Drawing.Point(13, 14);
            NoRecognition_Label.Name = "NoRecognition_Label";
            NoRecognition_Label.Size = new System.Drawing.Size(495, 15);
            NoRecognition_Label.TabIndex = 0;
            NoRecognition_Label.Text = "No Recognition type has been selected. Choose a method from the drop-down box abo" +
    "ve.";
            // 
            // BCR_TabPage
            // 
            BCR_TabPage.Controls.Add(BCR_GroupBox);
            BCR_TabPage.Location = new System.Drawing.Point(4, 24);
            BCR_TabPage.Name = "BCR_TabPage";
            BCR_TabPage.Padding = new System.Windows.Forms.Padding(3);
            BCR_TabPage.Size = new System.Drawing.Size(762, 333);
            BCR_TabPage.TabIndex = 1;
            BCR_TabPage.Text = BCR_TAB_NAME;
            BCR_TabPage.UseVisualStyleBackColor = true;
            // 
            // BCR_GroupBox
            // 
            BCR_GroupBox.Controls.Add(BCR_TableLayoutPanel);
            BCR_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            BCR_GroupBox.Location = new System.Drawing.Point(3, 3);
            BCR_GroupBox.Name = "BCR_GroupBox";
            BCR_GroupBox.Size = new System.Drawing.Size(756, 327);
            BCR_GroupBox.TabIndex = 2;
            BCR_GroupBox.TabStop = false;
            BCR_GroupBox.Text = BCR_TAB_NAME;
            // 
            // BCR_TableLayoutPanel
            // 
            BCR_TableLayoutPanel.AutoScroll = true;
            BCR_TableLayoutPanel.ColumnCount = 10;
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            BCR_TableLayoutPanel.Controls.Add(IgnoreMissingCode39StartStop_CheckBox, 1, 7);
            BCR_TableLayoutPanel.Controls.Add(BCREvaluation_Label, 5, 9);
            BCR_TableLayoutPanel.Controls.Add(BarcodeType_Label, 1, 1);
            BCR_TableLayoutPanel.Controls.Add(RotateUsingBarcode_CheckBox, 1, 6);
            BCR_TableLayoutPanel.Controls.Add(SearchEntirePage_CheckBox, 1, 5);
            BCR_TableLayoutPanel.Controls.Add(UseColumnMask_CheckBox, 1, 4);
            BCR_TableLayoutPanel.Controls.Add(UseValueFrom_Label, 1, 2);
            BCR_TableLayoutPanel.Controls.Add(BarcodeNumber_Label, 2, 2);
            BCR_TableLayoutPanel.Controls.Add(BarcodeNumber_TextBox, 3, 2);
            BCR_TableLayoutPanel.Controls.Add(StartsWith_Label, 4, 2);
            BCR_TableLayoutPanel.Controls.Add(StartsWith_TextBox, 5, 2);
            BCR_TableLayoutPanel.Controls.Add(MinimumLength_Label, 6, 2);
            BCR_TableLayoutPanel.Controls.Add(MinimumLength_TextBox, 7, 2);
            BCR_TableLayoutPanel.Controls.Add(MaximumLength_Label, 8, 2);
            BCR_TableLayoutPanel.Controls.Add(MaximumLength_TextBox, 9, 2);
            BCR_TableLayoutPanel.Controls.Add(BarcodeMaskEnd_TextBox, 4, 4);
            BCR_TableLayoutPanel.Controls.Add(BarcodeMaskStart_TextBox, 3, 4);
            BCR_TableLayoutPanel.Controls.Add(RotateUsingBarcode_TextBox, 5, 6);
            BCR_TableLayoutPanel.Controls.Add(Modulo_FlowLayoutPanel, 1, 3);
            BCR_TableLayoutPanel.Controls.Add(BarcodeTypes_TextBox, 2, 1);
            BCR_TableLayoutPanel.Controls.Add(SelectTypes_Button, 7, 1);
            BCR_TableLayoutPanel.Controls.Add(ScanDistance_Label, 1, 8);
            BCR_TableLayoutPanel.Controls.Add(ScanDistance_UpDown, 2, 8);
            BCR_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            BCR_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            BCR_TableLayoutPanel.Name = "BCR_TableLayoutPanel";
            BCR_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            BCR_TableLayoutPanel.RowCount = 11;
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            BCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            BCR_TableLayoutPanel.Size = new System.Drawing.Size(750, 307);
            BCR_TableLayoutPanel.TabIndex = 0;
            // 
            // IgnoreMissingCode39StartStop_CheckBox
            // 
            IgnoreMissingCode39StartStop_CheckBox.AutoSize = true;
            BCR_TableLayoutPanel.SetColumnSpan(IgnoreMissingCode39StartStop_CheckBox, 4);
            IgnoreMissingCode39StartStop_CheckBox.Location = new System.Drawing.Point(3, 191);
            IgnoreMissingCode39StartStop_CheckBox.Name = "IgnoreMissingCode39StartStop_CheckBox";
            IgnoreMissingCode39StartStop_CheckBox.Size = new System.Drawing.Size(260, 19);
            IgnoreMissingCode39StartStop_CheckBox.TabIndex = 26;
            IgnoreMissingCode39StartStop_CheckBox.Text = "Ignore Missing Code 39 Start/Stop Patterns";
            Main_ToolTip.SetToolTip(IgnoreMissingCode39StartStop_CheckBox, resources.GetString("IgnoreMissingCode39StartStop_CheckBox.ToolTip"));
            IgnoreMissingCode39StartStop_CheckBox.UseVisualStyleBackColor = true;
            // 
            // BCREvaluation_Label
            // 
            BCREvaluation_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            BCREvaluation_Label.AutoSize = true;
            BCR_TableLayoutPanel.SetColumnSpan(BCREvaluation_Label, 5);
            BCREvaluation_Label.ForeColor = System.Drawing.Color.Red;
            BCREvaluation_Label.Location = new System.Drawing.Point(496, 240);
            BCREvaluation_Label.Name = "BCREvaluation_Label";
            BCREvaluation_Label.Size = new System.Drawing.Size(279, 15);
            BCREvaluation_Label.TabIndex = 0;
            BCREvaluation_Label.Text = "* Enabled for Evaluation - Requires BCR Module *";
            BCREvaluation_Label.Visible = false;
            // 
            // BarcodeType_Label
            // 
            BarcodeType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BarcodeType_Label.AutoSize = true;
            BarcodeType_Label.Location = new System.Drawing.Point(3, 8);
            BarcodeType_Label.Name = "BarcodeType_Label";
            BarcodeType_Label.Size = new System.Drawing.Size(88, 15);
            BarcodeType_Label.TabIndex = 0;
            BarcodeType_Label.Text = "Barcode Types";
            // 
            // RotateUsingBarcode_CheckBox
            // 
            RotateUsingBarcode_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            RotateUsingBarcode_CheckBox.AutoSize = true;
            BCR_TableLayoutPanel.SetColumnSpan(RotateUsingBarcode_CheckBox, 4);
            RotateUsingBarcode_CheckBox.Location = new System.Drawing.Point(3, 160);
            RotateUsingBarcode_CheckBox.Name = "RotateUsingBarcode_CheckBox";
            RotateUsingBarcode_CheckBox.Size = new System.Drawing.Size(299, 19);
            RotateUsingBarcode_CheckBox.TabIndex = 18;
            RotateUsingBarcode_CheckBox.Text = "Rotate using barcode (only for use with ROUTING)";
            Main_ToolTip.SetToolTip(RotateUsingBarcode_CheckBox, "Rotate the image to match the barcode orientation");
            RotateUsingBarcode_CheckBox.UseVisualStyleBackColor = true;
            // 
            // SearchEntirePage_CheckBox
            // 
            SearchEntirePage_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchEntirePage_CheckBox.AutoSize = true;
            BCR_TableLayoutPanel.SetColumnSpan(SearchEntirePage_CheckBox, 2);
            SearchEntirePage_CheckBox.Location = new System.Drawing.Point(3, 130);
            SearchEntirePage_CheckBox.Name = "SearchEntirePage_CheckBox";
            SearchEntirePage_CheckBox.Size = new System.Drawing.Size(132, 19);
            SearchEntirePage_CheckBox.TabIndex = 17;
            SearchEntirePage_CheckBox.Text = "Search Entire Page";
            Main_ToolTip.SetToolTip(SearchEntirePage_CheckBox, "Barcode maybe located anywhere on the page");
            SearchEntirePage_CheckBox.UseVisualStyleBackColor = true;
            // 
            // UseColumnMask_CheckBox
            // 
            UseColumnMask_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            UseColumnMask_CheckBox.AutoSize = true;
            BCR_TableLayoutPanel.SetColumnSpan(UseColumnMask_CheckBox, 2);
            UseColumnMask_CheckBox.Location = new System.Drawing.Point(3, 104);
            UseColumnMask_CheckBox.Name = "UseColumnMask_CheckBox";
            UseColumnMask_CheckBox.Size = new System.Drawing.Size(127, 19);
            UseColumnMask_CheckBox.TabIndex = 14;
            UseColumnMask_CheckBox.Text = "Use Column Mask";
            Main_ToolTip.SetToolTip(UseColumnMask_CheckBox, "Use a column mask to extract part of the barcode value");
            UseColumnMask_CheckBox.UseVisualStyleBackColor = true;
            UseColumnMask_CheckBox.CheckedChanged += new System.EventHandler(UseColumnMask_CheckBox_CheckedChanged);
            // 
            // UseValueFrom_Label
            // 
            UseValueFrom_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            UseValueFrom_Label.AutoSize = true;
            UseValueFrom_Label.Location = new System.Drawing.Point(3, 37);
            UseValueFrom_Label.Name = "UseValueFrom_Label";
            UseValueFrom_Label.Size = new System.Drawing.Size(98, 15);
            UseValueFrom_Label.TabIndex = 2;
            UseValueFrom_Label.Text = "Use Value From:";
            // 
            // BarcodeNumber_Label
            // 
            BarcodeNumber_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BarcodeNumber_Label.AutoSize = true;
            BarcodeNumber_Label.Location = new System.Drawing.Point(107, 37);
            BarcodeNumber_Label.Name = "BarcodeNumber_Label";
            BarcodeNumber_Label.Size = new System.Drawing.Size(63, 15);
            BarcodeNumber_Label.TabIndex = 3;
            BarcodeNumber_Label.Text = "Barcode#:";
            // 
            // BarcodeNumber_TextBox
            // 
            BarcodeNumber_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BarcodeNumber_TextBox.Location = new System.Drawing.Point(176, 34);
            BarcodeNumber_TextBox.Name = "BarcodeNumber_TextBox";
            BarcodeNumber_TextBox.Size = new System.Drawing.Size(42, 21);
            BarcodeNumber_TextBox.TabIndex = 4;
            Main_ToolTip.SetToolTip(BarcodeNumber_TextBox, "If mutliple barcodes then specify the barcode number to read the value from (1,2,3" +
        "  etc or 0=ignore number)");
            BarcodeNumber_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(BarcodeNumber_TextBox_KeyPress);
            // 
            // StartsWith_Label
            // 
            StartsWith_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            StartsWith_Label.AutoSize = true;
            StartsWith_Label.Location = new System.Drawing.Point(224, 37);
            StartsWith_Label.Name = "StartsWith_Label";
            StartsWith_Label.Size = new System.Drawing.Size(82, 15);
            StartsWith_Label.TabIndex = 5;
            StartsWith_Label.Text = " or Starts With";
            // 
            // StartsWith_TextBox
            // 
            StartsWith_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            StartsWith_TextBox.Location = new System.Drawing.Point(312, 34);
            StartsWith_TextBox.Name = "StartsWith_TextBox";
            StartsWith_TextBox.Size = new System.Drawing.Size(86, 21);
            StartsWith_TextBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(StartsWith_TextBox, "If multiple barcodes, specify an optional string that the barcode starts with (Ca" +
        "se Sensitive) or mask in <<A9.-_/\\$%>> format");
            // 
            // MinimumLength_Label
            // 
            MinimumLength_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MinimumLength_Label.AutoSize = true;
            MinimumLength_Label.Location = new System.Drawing.Point(404, 37);
            MinimumLength_Label.Name = "MinimumLength_Label";
            MinimumLength_Label.Size = new System.Drawing.Size(75, 15);
            MinimumLength_Label.TabIndex = 7;
            MinimumLength_Label.Text = "Min. Length:";
            // 
            // MinimumLength_TextBox
            // 
            MinimumLength_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MinimumLength_TextBox.Location = new System.Drawing.Point(611, 34);
            MinimumLength_TextBox.Name = "MinimumLength_TextBox";
            MinimumLength_TextBox.Size = new System.Drawing.Size(36, 21);
            MinimumLength_TextBox.TabIndex = 8;
            Main_ToolTip.SetToolTip(MinimumLength_TextBox, "Enter the minimum length of the barcode (0 =  ignore)");
            MinimumLength_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(MinimumLength_TextBox_KeyPress);
            // 
            // MaximumLength_Label
            // 
            MaximumLength_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MaximumLength_Label.AutoSize = true;
            MaximumLength_Label.Location = new System.Drawing.Point(653, 37);
            MaximumLength_Label.Name = "MaximumLength_Label";
            MaximumLength_Label.Size = new System.Drawing.Size(75, 15);
            MaximumLength_Label.TabIndex = 9;
            MaximumLength_Label.Text = "Max Length:";
            // 
            // MaximumLength_TextBox
            // 
            MaximumLength_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MaximumLength_TextBox.Location = new System.Drawing.Point(734, 34);
            MaximumLength_TextBox.Name = "MaximumLength_TextBox";
            MaximumLength_TextBox.Size = new System.Drawing.Size(41, 21);
            MaximumLength_TextBox.TabIndex = 10;
            Main_ToolTip.SetToolTip(MaximumLength_TextBox, "Enter the maximum length of the barcode (0 =  ignore)");
            MaximumLength_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(MaximumLength_TextBox_KeyPress);
            // 
            // BarcodeMaskEnd_TextBox
            // 
            BarcodeMaskEnd_TextBox.Enabled = false;
            BarcodeMaskEnd_TextBox.Location = new System.Drawing.Point(224, 103);
            BarcodeMaskEnd_TextBox.Name = "BarcodeMaskEnd_TextBox";
            BarcodeMaskEnd_TextBox.Size = new System.Drawing.Size(42, 21);
            BarcodeMaskEnd_TextBox.TabIndex = 16;
            Main_ToolTip.SetToolTip(BarcodeMaskEnd_TextBox, "Enter the mask ending column number");
            BarcodeMaskEnd_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(BarcodeMaskEnd_TextBox_KeyPress);
            // 
            // BarcodeMaskStart_TextBox
            // 
            BarcodeMaskStart_TextBox.Enabled = false;
            BarcodeMaskStart_TextBox.Location = new System.Drawing.Point(176, 103);
            BarcodeMaskStart_TextBox.Name = "BarcodeMaskStart_TextBox";
            BarcodeMaskStart_TextBox.Size = new System.Drawing.Size(42, 21);
            BarcodeMaskStart_TextBox.TabIndex = 15;
            Main_ToolTip.SetToolTip(BarcodeMaskStart_TextBox, "Enter the mask starting column number");
            BarcodeMaskStart_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(BarcodeMaskStart_TextBox_KeyPress);
            // 
            // RotateUsingBarcode_TextBox
            // 
            RotateUsingBarcode_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BCR_TableLayoutPanel.SetColumnSpan(RotateUsingBarcode_TextBox, 5);
            RotateUsingBarcode_TextBox.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            RotateUsingBarcode_TextBox.Location = new System.Drawing.Point(312, 155);
            RotateUsingBarcode_TextBox.Name = "RotateUsingBarcode_TextBox";
            RotateUsingBarcode_TextBox.Size = new System.Drawing.Size(313, 30);
            RotateUsingBarcode_TextBox.TabIndex = 19;
            // 
            // Modulo_FlowLayoutPanel
            // 
            Modulo_FlowLayoutPanel.AutoSize = true;
            Modulo_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BCR_TableLayoutPanel.SetColumnSpan(Modulo_FlowLayoutPanel, 9);
            Modulo_FlowLayoutPanel.Controls.Add(EndsWithChecksum_Label);
            Modulo_FlowLayoutPanel.Controls.Add(BarcodeChecksumValidationType_ComboBox);
            Modulo_FlowLayoutPanel.Controls.Add(Modulo_Label);
            Modulo_FlowLayoutPanel.Controls.Add(Modulo_TextBox);
            Modulo_FlowLayoutPanel.Controls.Add(WeightingMask_Label);
            Modulo_FlowLayoutPanel.Controls.Add(WeightingMask_TextBox);
            Modulo_FlowLayoutPanel.Controls.Add(TestChecksum_Button);
            Modulo_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Modulo_FlowLayoutPanel.Location = new System.Drawing.Point(3, 61);
            Modulo_FlowLayoutPanel.Name = "Modulo_FlowLayoutPanel";
            Modulo_FlowLayoutPanel.Size = new System.Drawing.Size(772, 36);
            Modulo_FlowLayoutPanel.TabIndex = 20;
            // 
            // EndsWithChecksum_Label
            // 
            EndsWithChecksum_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            EndsWithChecksum_Label.AutoSize = true;
            EndsWithChecksum_Label.Location = new System.Drawing.Point(3, 10);
            EndsWithChecksum_Label.Name = "EndsWithChecksum_Label";
            EndsWithChecksum_Label.Size = new System.Drawing.Size(126, 15);
            EndsWithChecksum_Label.TabIndex = 12;
            EndsWithChecksum_Label.Text = "Ends With Checksum:";
            // 
            // BarcodeChecksumValidationType_ComboBox
            // 
            BarcodeChecksumValidationType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BarcodeChecksumValidationType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            BarcodeChecksumValidationType_ComboBox.FormattingEnabled = true;
            BarcodeChecksumValidationType_ComboBox.Location = new System.Drawing.Point(135, 6);
            BarcodeChecksumValidationType_ComboBox.Name = "BarcodeChecksumValidationType_ComboBox";
            BarcodeChecksumValidationType_ComboBox.Size = new System.Drawing.Size(89, 23);
            BarcodeChecksumValidationType_ComboBox.TabIndex = 14;
            BarcodeChecksumValidationType_ComboBox.SelectedIndexChanged += new System.EventHandler(BarcodeChecksumValidationType_ComboBox_SelectedIndexChanged);
            // 
            // Modulo_Label
            // 
            Modulo_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Modulo_Label.AutoSize = true;
            Modulo_Label.Location = new System.Drawing.Point(230, 10);
            Modulo_Label.Name = "Modulo_Label";
            Modulo_Label.Size = new System.Drawing.Size(52, 15);
            Modulo_Label.TabIndex = 0;
            Modulo_Label.Text = "Modulo:";
            Modulo_Label.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // Modulo_TextBox
            // 
            Modulo_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Modulo_TextBox.Location = new System.Drawing.Point(288, 7);
            Modulo_TextBox.Name = "Modulo_TextBox";
            Modulo_TextBox.Size = new System.Drawing.Size(36, 21);
            Modulo_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(Modulo_TextBox, "Enter the Modulo base value (e.g. 10, maximum is 36)");
            // 
            // WeightingMask_Label
            // 
            WeightingMask_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            WeightingMask_Label.AutoSize = true;
            WeightingMask_Label.Location = new System.Drawing.Point(330, 10);
            WeightingMask_Label.Name = "WeightingMask_Label";
            WeightingMask_Label.Size = new System.Drawing.Size(98, 15);
            WeightingMask_Label.TabIndex = 2;
            WeightingMask_Label.Text = "Weighting Mask:";
            // 
            // WeightingMask_TextBox
            // 
            WeightingMask_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            WeightingMask_TextBox.Location = new System.Drawing.Point(434, 7);
            WeightingMask_TextBox.Name = "WeightingMask_TextBox";
            WeightingMask_TextBox.Size = new System.Drawing.Size(113, 21);
            WeightingMask_TextBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(WeightingMask_TextBox, "Enter the checksum Module Weighting Mask (e.g. 13131313)");
            // 
            // TestChecksum_Button
            // 
            TestChecksum_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            TestChecksum_Button.AutoSize = true;
            TestChecksum_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            TestChecksum_Button.Location = new System.Drawing.Point(553, 3);
            TestChecksum_Button.MinimumSize = new System.Drawing.Size(95, 30);
            TestChecksum_Button.Name = "TestChecksum_Button";
            TestChecksum_Button.Size = new System.Drawing.Size(101, 30);
            TestChecksum_Button.TabIndex = 11;
            TestChecksum_Button.Text = "Test Checksum";
            Main_ToolTip.SetToolTip(TestChecksum_Button, "Test a checksum'ed value");
            TestChecksum_Button.UseVisualStyleBackColor = true;
            TestChecksum_Button.Click += new System.EventHandler(TestChecksum_Button_Click);
            // 
            // BarcodeTypes_TextBox
            // 
            BarcodeTypes_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            BCR_TableLayoutPanel.SetColumnSpan(BarcodeTypes_TextBox, 5);
            BarcodeTypes_TextBox.Location = new System.Drawing.Point(107, 5);
            BarcodeTypes_TextBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            BarcodeTypes_TextBox.Name = "BarcodeTypes_TextBox";
            BarcodeTypes_TextBox.ReadOnly = true;
            BarcodeTypes_TextBox.Size = new System.Drawing.Size(498, 21);
            BarcodeTypes_TextBox.TabIndex = 21;
            // 
            // SelectTypes_Button
            // 
            SelectTypes_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SelectTypes_Button.AutoSize = true;
            SelectTypes_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SelectTypes_Button.Location = new System.Drawing.Point(608, 3);
            SelectTypes_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            SelectTypes_Button.MinimumSize = new System.Drawing.Size(30, 21);
            SelectTypes_Button.Name = "SelectTypes_Button";
            SelectTypes_Button.Size = new System.Drawing.Size(30, 25);
            SelectTypes_Button.TabIndex = 22;
            SelectTypes_Button.Text = "...";
            Main_ToolTip.SetToolTip(SelectTypes_Button, "Select the barcode types to search for");
            SelectTypes_Button.UseVisualStyleBackColor = true;
            SelectTypes_Button.Click += new System.EventHandler(SelectTypes_Button_Click);
            // 
            // ScanDistance_Label
            // 
            ScanDistance_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ScanDistance_Label.AutoSize = true;
            ScanDistance_Label.Location = new System.Drawing.Point(3, 219);
            ScanDistance_Label.Name = "ScanDistance_Label";
            ScanDistance_Label.Size = new System.Drawing.Size(86, 15);
            ScanDistance_Label.TabIndex = 23;
            ScanDistance_Label.Text = "Scan Distance";
            //
            // ScanDistance_UpDown
            //
            ScanDistance_UpDown.Location = new System.Drawing.Point(107, 216);
            ScanDistance_UpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            ScanDistance_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ScanDistance_UpDown.Name = "ScanDistance_UpDown";
            ScanDistance_UpDown.Size = new System.Drawing.Size(52, 21);
            ScanDistance_UpDown.TabIndex = 24;
            Main_ToolTip.SetToolTip(ScanDistance_UpDown, "Reducing this value can help in finding barcodes which are short relative to their height (Valid values are 1 through 10 - default is 5)");
            ScanDistance_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // OCR_TabPage
            // 
            OCR_TabPage.Controls.Add(OCR_GroupBox);
            OCR_TabPage.Location = new System.Drawing.Point(4, 24);
            OCR_TabPage.Name = "OCR_TabPage";
            OCR_TabPage.Size = new System.Drawing.Size(762, 333);
            OCR_TabPage.TabIndex = 4;
            OCR_TabPage.Text = OCR_TAB_NAME;
            OCR_TabPage.UseVisualStyleBackColor = true;
            // 
            // OCR_GroupBox
            // 
            OCR_GroupBox.Controls.Add(OCR_TableLayoutPanel);
            OCR_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            OCR_GroupBox.Location = new System.Drawing.Point(0, 0);
            OCR_GroupBox.Name = "OCR_GroupBox";
            OCR_GroupBox.Size = new System.Drawing.Size(762, 333);
            OCR_GroupBox.TabIndex = 0;
            OCR_GroupBox.TabStop = false;
            OCR_GroupBox.Text = OCR_TAB_NAME;
            // 
            // OCR_TableLayoutPanel
            // 
            OCR_TableLayoutPanel.AutoScroll = true;
            OCR_TableLayoutPanel.ColumnCount = 7;
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OCR_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            OCR_TableLayoutPanel.Controls.Add(OcrMaxCharacterHeight_TextBox, 4, 6);
            OCR_TableLayoutPanel.Controls.Add(OcrMaxCharacterHeight_Label, 2, 6);
            OCR_TableLayoutPanel.Controls.Add(OcrMinCharacterHeight_TextBox, 1, 6);
            OCR_TableLayoutPanel.Controls.Add(OcrMinCharacterHeight_Label, 0, 6);
            OCR_TableLayoutPanel.Controls.Add(ExtractPdfText_CheckBox, 2, 5);
            OCR_TableLayoutPanel.Controls.Add(OCRConfidenceThreshold_Label, 0, 0);
            OCR_TableLayoutPanel.Controls.Add(OCRConfidenceThreshold_TextBox, 1, 0);
            OCR_TableLayoutPanel.Controls.Add(OCRLanguage_Label, 2, 0);
            OCR_TableLayoutPanel.Controls.Add(OCRLanguages_ListView, 3, 0);
            OCR_TableLayoutPanel.Controls.Add(Filters_Label, 0, 2);
            OCR_TableLayoutPanel.Controls.Add(SecondPass_GroupBox, 0, 7);
            OCR_TableLayoutPanel.Controls.Add(FindText_TableLayoutPanel, 0, 4);
            OCR_TableLayoutPanel.Controls.Add(OCRReturnLargestCharacter_CheckBox, 0, 5);
            OCR_TableLayoutPanel.Controls.Add(OCRFilterAlphaUppercase_CheckBox, 1, 2);
            OCR_TableLayoutPanel.Controls.Add(OCRFilterAlphaLowercase_CheckBox, 2, 2);
            OCR_TableLayoutPanel.Controls.Add(OcrFilterAll_Button, 1, 3);
            OCR_TableLayoutPanel.Controls.Add(OcrFilterCurrency_Button, 2, 3);
            OCR_TableLayoutPanel.Controls.Add(OCRFilterDigits_CheckBox, 3, 2);
            OCR_TableLayoutPanel.Controls.Add(OCRFilterPunctuation_CheckBox, 4, 2);
            OCR_TableLayoutPanel.Controls.Add(OcrFilterClear_Button, 3, 3);
            OCR_TableLayoutPanel.Controls.Add(OCRFilterArithmetic_CheckBox, 6, 2);
            OCR_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            OCR_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            OCR_TableLayoutPanel.Name = "OCR_TableLayoutPanel";
            OCR_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            OCR_TableLayoutPanel.RowCount = 8;
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OCR_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            OCR_TableLayoutPanel.Size = new System.Drawing.Size(756, 313);
            OCR_TableLayoutPanel.TabIndex = 0;
            // 
            // OcrMaxCharacterHeight_TextBox
            // 
            OcrMaxCharacterHeight_TextBox.Location = new System.Drawing.Point(515, 230);
            OcrMaxCharacterHeight_TextBox.Name = "OcrMaxCharacterHeight_TextBox";
            OcrMaxCharacterHeight_TextBox.Size = new System.Drawing.Size(63, 21);
            OcrMaxCharacterHeight_TextBox.TabIndex = 7;
            Main_ToolTip.SetToolTip(OcrMaxCharacterHeight_TextBox, "Enter the maximum character height in pixels");
            OcrMaxCharacterHeight_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OcrMaxCharacterHeight_TextBox_KeyPress);
            // 
            // OcrMaxCharacterHeight_Label
            // 
            OcrMaxCharacterHeight_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OcrMaxCharacterHeight_Label.AutoSize = true;
            OCR_TableLayoutPanel.SetColumnSpan(OcrMaxCharacterHeight_Label, 2);
            OcrMaxCharacterHeight_Label.Location = new System.Drawing.Point(308, 233);
            OcrMaxCharacterHeight_Label.Margin = new System.Windows.Forms.Padding(3);
            OcrMaxCharacterHeight_Label.Name = "OcrMaxCharacterHeight_Label";
            OcrMaxCharacterHeight_Label.Size = new System.Drawing.Size(129, 15);
            OcrMaxCharacterHeight_Label.TabIndex = 6;
            OcrMaxCharacterHeight_Label.Text = "Max Character Height:";
            // 
            // OcrMinCharacterHeight_TextBox
            // 
            OcrMinCharacterHeight_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OcrMinCharacterHeight_TextBox.Location = new System.Drawing.Point(182, 230);
            OcrMinCharacterHeight_TextBox.Name = "OcrMinCharacterHeight_TextBox";
            OcrMinCharacterHeight_TextBox.Size = new System.Drawing.Size(63, 21);
            OcrMinCharacterHeight_TextBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(OcrMinCharacterHeight_TextBox, "Enter the minimum character height in pixels");
            OcrMinCharacterHeight_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OcrMinCharacterHeight_TextBox_KeyPress);
            // 
            // OcrMinCharacterHeight_Label
            // 
            OcrMinCharacterHeight_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OcrMinCharacterHeight_Label.AutoSize = true;
            OcrMinCharacterHeight_Label.Location = new System.Drawing.Point(3, 233);
            OcrMinCharacterHeight_Label.Margin = new System.Windows.Forms.Padding(3);
            OcrMinCharacterHeight_Label.Name = "OcrMinCharacterHeight_Label";
            OcrMinCharacterHeight_Label.Size = new System.Drawing.Size(126, 15);
            OcrMinCharacterHeight_Label.TabIndex = 4;
            OcrMinCharacterHeight_Label.Text = "Min Character Height:";
            // 
            // ExtractPdfText_CheckBox
            // 
            ExtractPdfText_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExtractPdfText_CheckBox.AutoSize = true;
            OCR_TableLayoutPanel.SetColumnSpan(ExtractPdfText_CheckBox, 3);
            ExtractPdfText_CheckBox.Location = new System.Drawing.Point(308, 205);
            ExtractPdfText_CheckBox.Name = "ExtractPdfText_CheckBox";
            ExtractPdfText_CheckBox.Size = new System.Drawing.Size(146, 19);
            ExtractPdfText_CheckBox.TabIndex = 21;
            ExtractPdfText_CheckBox.Text = "Use existing PDF Text";
            Main_ToolTip.SetToolTip(ExtractPdfText_CheckBox, "Any existing PDF text included with the source document will be used when creatin" +
        "g the output document");
            ExtractPdfText_CheckBox.UseVisualStyleBackColor = true;
            // 
            // OCRConfidenceThreshold_Label
            // 
            OCRConfidenceThreshold_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OCRConfidenceThreshold_Label.AutoSize = true;
            OCRConfidenceThreshold_Label.Location = new System.Drawing.Point(3, 6);
            OCRConfidenceThreshold_Label.Name = "OCRConfidenceThreshold_Label";
            OCRConfidenceThreshold_Label.Size = new System.Drawing.Size(173, 15);
            OCRConfidenceThreshold_Label.TabIndex = 2;
            OCRConfidenceThreshold_Label.Text = "OCR Confidence Threshold %:";
            // 
            // OCRConfidenceThreshold_TextBox
            // 
            OCRConfidenceThreshold_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OCRConfidenceThreshold_TextBox.Location = new System.Drawing.Point(182, 3);
            OCRConfidenceThreshold_TextBox.Name = "OCRConfidenceThreshold_TextBox";
            OCRConfidenceThreshold_TextBox.Size = new System.Drawing.Size(34, 21);
            OCRConfidenceThreshold_TextBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(OCRConfidenceThreshold_TextBox, "Enter a percentage value for the OCR engine confidence threshold");
            OCRConfidenceThreshold_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OCRConfidenceThreshold_TextBox_KeyPress);
            // 
            // OCRLanguage_Label
            // 
            OCRLanguage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OCRLanguage_Label.AutoSize = true;
            OCRLanguage_Label.Location = new System.Drawing.Point(308, 6);
            OCRLanguage_Label.Name = "OCRLanguage_Label";
            OCRLanguage_Label.Size = new System.Drawing.Size(72, 15);
            OCRLanguage_Label.TabIndex = 4;
            OCRLanguage_Label.Text = "Languages:";
            // 
            // OCRLanguages_ListView
            // 
            OCRLanguages_ListView.CheckBoxes = true;
            OCRLanguages_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            LanguageName_Column});
            OCR_TableLayoutPanel.SetColumnSpan(OCRLanguages_ListView, 2);
            OCRLanguages_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            OCRLanguages_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            OCRLanguages_ListView.Location = new System.Drawing.Point(434, 3);
            OCRLanguages_ListView.Name = "OCRLanguages_ListView";
            OCR_TableLayoutPanel.SetRowSpan(OCRLanguages_ListView, 2);
            OCRLanguages_ListView.Size = new System.Drawing.Size(218, 103);
            OCRLanguages_ListView.TabIndex = 5;
            Main_ToolTip.SetToolTip(OCRLanguages_ListView, "Select one or more OCR languages");
            OCRLanguages_ListView.UseCompatibleStateImageBehavior = false;
            OCRLanguages_ListView.View = System.Windows.Forms.View.Details;
            OCRLanguages_ListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(OCRLanguages_ListView_ItemChecked);
            // 
            // LanguageName_Column
            // 
            LanguageName_Column.Width = 179;
            // 
            // Filters_Label
            // 
            Filters_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Filters_Label.AutoSize = true;
            Filters_Label.Location = new System.Drawing.Point(3, 114);
            Filters_Label.Name = "Filters_Label";
            Filters_Label.Size = new System.Drawing.Size(43, 15);
            Filters_Label.TabIndex = 8;
            Filters_Label.Text = "Filters:";
            // 
            // SecondPass_GroupBox
            // 
            SecondPass_GroupBox.AutoSize = true;
            SecondPass_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OCR_TableLayoutPanel.SetColumnSpan(SecondPass_GroupBox, 7);
            SecondPass_GroupBox.Controls.Add(OutputAsSeparateImage_TableLayoutPanel);
            SecondPass_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            SecondPass_GroupBox.Location = new System.Drawing.Point(3, 257);
            SecondPass_GroupBox.Name = "SecondPass_GroupBox";
            SecondPass_GroupBox.Size = new System.Drawing.Size(740, 53);
            SecondPass_GroupBox.TabIndex = 18;
            SecondPass_GroupBox.TabStop = false;
            SecondPass_GroupBox.Text = "OCR Second Pass";
            // 
            // OutputAsSeparateImage_TableLayoutPanel
            // 
            OutputAsSeparateImage_TableLayoutPanel.AutoSize = true;
            OutputAsSeparateImage_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OutputAsSeparateImage_TableLayoutPanel.ColumnCount = 1;
            OutputAsSeparateImage_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            OutputAsSeparateImage_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            OutputAsSeparateImage_TableLayoutPanel.Controls.Add(RunSecondPass_CheckBox, 0, 0);
            OutputAsSeparateImage_TableLayoutPanel.Controls.Add(UseHighestConfidenceCharacter_CheckBox, 0, 1);
            OutputAsSeparateImage_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            OutputAsSeparateImage_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            OutputAsSeparateImage_TableLayoutPanel.Name = "OutputAsSeparateImage_TableLayoutPanel";
            OutputAsSeparateImage_TableLayoutPanel.RowCount = 2;
            OutputAsSeparateImage_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OutputAsSeparateImage_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OutputAsSeparateImage_TableLayoutPanel.Size = new System.Drawing.Size(734, 50);
            OutputAsSeparateImage_TableLayoutPanel.TabIndex = 0;
            // 
            // RunSecondPass_CheckBox
            // 
            RunSecondPass_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            RunSecondPass_CheckBox.AutoSize = true;
            RunSecondPass_CheckBox.Location = new System.Drawing.Point(3, 3);
            RunSecondPass_CheckBox.Name = "RunSecondPass_CheckBox";
            RunSecondPass_CheckBox.Size = new System.Drawing.Size(283, 19);
            RunSecondPass_CheckBox.TabIndex = 0;
            RunSecondPass_CheckBox.Text = "Run second pass on low confidence characters";
            Main_ToolTip.SetToolTip(RunSecondPass_CheckBox, "If character confidence is low, re-run OCR on that character to verify confidence" +
        "");
            RunSecondPass_CheckBox.UseVisualStyleBackColor = true;
            RunSecondPass_CheckBox.CheckedChanged += new System.EventHandler(RunSecondPass_CheckBox_CheckedChanged);
            // 
            // UseHighestConfidenceCharacter_CheckBox
            // 
            UseHighestConfidenceCharacter_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            UseHighestConfidenceCharacter_CheckBox.AutoSize = true;
            UseHighestConfidenceCharacter_CheckBox.Enabled = false;
            UseHighestConfidenceCharacter_CheckBox.Location = new System.Drawing.Point(30, 28);
            UseHighestConfidenceCharacter_CheckBox.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            UseHighestConfidenceCharacter_CheckBox.Name = "UseHighestConfidenceCharacter_CheckBox";
            UseHighestConfidenceCharacter_CheckBox.Size = new System.Drawing.Size(233, 19);
            UseHighestConfidenceCharacter_CheckBox.TabIndex = 1;
            UseHighestConfidenceCharacter_CheckBox.Text = "Use character with highest confidence";
        }
    }
}
