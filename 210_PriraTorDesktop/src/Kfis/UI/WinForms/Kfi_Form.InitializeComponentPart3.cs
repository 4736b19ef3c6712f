/*
 * Lays out the viewer settings tab as two top-down columns of options and the exceptions tab as a
 * 13-row grid, attaching tooltips and event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Desktop.Kfis.UI.WinForms.Controls.ExceptionProcessing;
using PriraTor.Desktop.Kfis.UI.WinForms.Controls.MultiValueSelectors;
using PriraTor.Desktop.Kfis.UI.WinForms.Controls.ProcessComponents;
using PriraTor.Desktop.Kfis.UI.WinForms.Controls.Viewers;
using PriraTor.Desktop.Kfis.Wirings.KfiServices.LoadKfis;
using PriraTor.Desktop.Scanning.Wirings.BatchActions.DisplayScanningContentEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Common;
using PriraTor.Desktop.UI.WinForms.Tools;
using PriraTor.Integrations.Wirings.IntegrationFarms.GetIntegrationPageFromFile;
using MediatR;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form : FenveTia
    {
        /// <summary>
        /// Only sets properties on controls held in existing fields, so they must already be
        /// constructed when this runs; the resource manager supplies the two tooltips that are
        /// looked up by key.
        /// </summary>
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new(typeof(Kfi_Form));
            _ = Viewer_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Viewer_TableLayoutPanel.Controls.Add(ViewerSettings1_FlowLayoutPanel, 0, 0);
            Viewer_TableLayoutPanel.Controls.Add(ViewerSettings2_FlowLayoutPanel, 1, 0);
            Viewer_TableLayoutPanel.Dock = DockStyle.Fill;
            Viewer_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            Viewer_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            Viewer_TableLayoutPanel.Name = "Viewer_TableLayoutPanel";
            Viewer_TableLayoutPanel.RowCount = 1;
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            _ = Viewer_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 648F));
            Viewer_TableLayoutPanel.Size = new System.Drawing.Size(1034, 646);
            Viewer_TableLayoutPanel.TabIndex = 1;
            // 
            // ViewerSettings1_FlowLayoutPanel
            // 
            ViewerSettings1_FlowLayoutPanel.AutoSize = true;
            ViewerSettings1_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ViewerSettings1_FlowLayoutPanel.Controls.Add(LabelFontSize_FlowLayoutPanel);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(FontSize_FlowLayoutPanel);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(DisplayGroupNames_CheckBox);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(MaintainViewedPage_CheckBox);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(HighlightQuestionableValues_CheckBox);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(ShowHiddenFields_CheckBox);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(flowLayoutPanel2);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(DefaultViewerImagePosition_Label);
            ViewerSettings1_FlowLayoutPanel.Controls.Add(DefaultViewerImagePosition_ComboBox);
            ViewerSettings1_FlowLayoutPanel.Dock = DockStyle.Fill;
            ViewerSettings1_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            ViewerSettings1_FlowLayoutPanel.Location = new System.Drawing.Point(4, 4);
            ViewerSettings1_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            ViewerSettings1_FlowLayoutPanel.Name = "ViewerSettings1_FlowLayoutPanel";
            ViewerSettings1_FlowLayoutPanel.Size = new System.Drawing.Size(509, 638);
            ViewerSettings1_FlowLayoutPanel.TabIndex = 2;
            ViewerSettings1_FlowLayoutPanel.WrapContents = false;
            // 
            // LabelFontSize_FlowLayoutPanel
            // 
            LabelFontSize_FlowLayoutPanel.AutoSize = true;
            LabelFontSize_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            LabelFontSize_FlowLayoutPanel.Controls.Add(LabelFontSize_Label);
            LabelFontSize_FlowLayoutPanel.Controls.Add(LabelFontSize_ComboBox);
            LabelFontSize_FlowLayoutPanel.Location = new System.Drawing.Point(4, 4);
            LabelFontSize_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            LabelFontSize_FlowLayoutPanel.Name = "LabelFontSize_FlowLayoutPanel";
            LabelFontSize_FlowLayoutPanel.Size = new System.Drawing.Size(221, 38);
            LabelFontSize_FlowLayoutPanel.TabIndex = 11;
            LabelFontSize_FlowLayoutPanel.WrapContents = false;
            // 
            // LabelFontSize_Label
            // 
            LabelFontSize_Label.Anchor = AnchorStyles.Left;
            LabelFontSize_Label.AutoSize = true;
            LabelFontSize_Label.Location = new System.Drawing.Point(4, 8);
            LabelFontSize_Label.Margin = new Padding(4, 4, 0, 4);
            LabelFontSize_Label.Name = "LabelFontSize_Label";
            LabelFontSize_Label.Size = new System.Drawing.Size(125, 22);
            LabelFontSize_Label.TabIndex = 4;
            LabelFontSize_Label.Text = "Label font size";
            // 
            // LabelFontSize_ComboBox
            // 
            LabelFontSize_ComboBox.Anchor = AnchorStyles.Left;
            LabelFontSize_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            LabelFontSize_ComboBox.FormattingEnabled = true;
            LabelFontSize_ComboBox.Location = new System.Drawing.Point(133, 4);
            LabelFontSize_ComboBox.Margin = new Padding(4, 4, 4, 4);
            LabelFontSize_ComboBox.Name = "LabelFontSize_ComboBox";
            LabelFontSize_ComboBox.Size = new System.Drawing.Size(84, 30);
            LabelFontSize_ComboBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(LabelFontSize_ComboBox, "Select the Font Size to use when editing field data");
            // 
            // FontSize_FlowLayoutPanel
            // 
            FontSize_FlowLayoutPanel.AutoSize = true;
            FontSize_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FontSize_FlowLayoutPanel.Controls.Add(EditLineFontSize_Label);
            FontSize_FlowLayoutPanel.Controls.Add(FontSize_ComboBox);
            FontSize_FlowLayoutPanel.Location = new System.Drawing.Point(4, 50);
            FontSize_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            FontSize_FlowLayoutPanel.Name = "FontSize_FlowLayoutPanel";
            FontSize_FlowLayoutPanel.Size = new System.Drawing.Size(241, 38);
            FontSize_FlowLayoutPanel.TabIndex = 10;
            FontSize_FlowLayoutPanel.WrapContents = false;
            // 
            // EditLineFontSize_Label
            // 
            EditLineFontSize_Label.Anchor = AnchorStyles.Left;
            EditLineFontSize_Label.AutoSize = true;
            EditLineFontSize_Label.Location = new System.Drawing.Point(4, 8);
            EditLineFontSize_Label.Margin = new Padding(4, 4, 0, 4);
            EditLineFontSize_Label.Name = "EditLineFontSize_Label";
            EditLineFontSize_Label.Size = new System.Drawing.Size(145, 22);
            EditLineFontSize_Label.TabIndex = 4;
            EditLineFontSize_Label.Text = "Edit line font size";
            // 
            // FontSize_ComboBox
            // 
            FontSize_ComboBox.Anchor = AnchorStyles.Left;
            FontSize_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            FontSize_ComboBox.FormattingEnabled = true;
            FontSize_ComboBox.Location = new System.Drawing.Point(153, 4);
            FontSize_ComboBox.Margin = new Padding(4, 4, 4, 4);
            FontSize_ComboBox.Name = "FontSize_ComboBox";
            FontSize_ComboBox.Size = new System.Drawing.Size(84, 30);
            FontSize_ComboBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(FontSize_ComboBox, "Select the Font Size to use when editing field data");
            // 
            // DisplayGroupNames_CheckBox
            // 
            DisplayGroupNames_CheckBox.AutoSize = true;
            DisplayGroupNames_CheckBox.Location = new System.Drawing.Point(4, 96);
            DisplayGroupNames_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisplayGroupNames_CheckBox.Name = "DisplayGroupNames_CheckBox";
            DisplayGroupNames_CheckBox.Size = new System.Drawing.Size(204, 26);
            DisplayGroupNames_CheckBox.TabIndex = 12;
            DisplayGroupNames_CheckBox.Text = "Display group names";
            Main_ToolTip.SetToolTip(DisplayGroupNames_CheckBox, "Prepend the name of the first group the field belongs to (if any) to the field de" +
                    "scription displayed during processing");
            DisplayGroupNames_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MaintainViewedPage_CheckBox
            // 
            MaintainViewedPage_CheckBox.AutoSize = true;
            MaintainViewedPage_CheckBox.Location = new System.Drawing.Point(4, 130);
            MaintainViewedPage_CheckBox.Margin = new Padding(4, 4, 4, 4);
            MaintainViewedPage_CheckBox.Name = "MaintainViewedPage_CheckBox";
            MaintainViewedPage_CheckBox.Size = new System.Drawing.Size(209, 26);
            MaintainViewedPage_CheckBox.TabIndex = 14;
            MaintainViewedPage_CheckBox.Text = "Maintain viewed page";
            Main_ToolTip.SetToolTip(MaintainViewedPage_CheckBox, "Remains on the user selected page when processing dynamic and non-zone fields");
            MaintainViewedPage_CheckBox.UseVisualStyleBackColor = true;
            // 
            // HighlightQuestionableValues_CheckBox
            // 
            HighlightQuestionableValues_CheckBox.AutoSize = true;
            HighlightQuestionableValues_CheckBox.Location = new System.Drawing.Point(4, 164);
            HighlightQuestionableValues_CheckBox.Margin = new Padding(4, 4, 4, 4);
            HighlightQuestionableValues_CheckBox.Name = "HighlightQuestionableValues_CheckBox";
            HighlightQuestionableValues_CheckBox.Size = new System.Drawing.Size(270, 26);
            HighlightQuestionableValues_CheckBox.TabIndex = 13;
            HighlightQuestionableValues_CheckBox.Text = "Highlight questionable values";
            Main_ToolTip.SetToolTip(HighlightQuestionableValues_CheckBox, "When enabled highlights low confidence characters on OCR/ICR recognition fields, o" +
                    "r the background on OMR fields with a questionable fill percentage");
            HighlightQuestionableValues_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowHiddenFields_CheckBox
            // 
            ShowHiddenFields_CheckBox.AutoSize = true;
            ShowHiddenFields_CheckBox.Location = new System.Drawing.Point(4, 198);
            ShowHiddenFields_CheckBox.Margin = new Padding(4, 4, 4, 4);
            ShowHiddenFields_CheckBox.Name = "ShowHiddenFields_CheckBox";
            ShowHiddenFields_CheckBox.Size = new System.Drawing.Size(346, 26);
            ShowHiddenFields_CheckBox.TabIndex = 6;
            ShowHiddenFields_CheckBox.Text = "Show hidden fields after scan or import";
            Main_ToolTip.SetToolTip(ShowHiddenFields_CheckBox, "Tick to show hidden zones after scan or import");
            ShowHiddenFields_CheckBox.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel2.Controls.Add(ClearResueFields_Label);
            flowLayoutPanel2.Controls.Add(ClearReuseFields_ComboBox);
            flowLayoutPanel2.Location = new System.Drawing.Point(4, 232);
            flowLayoutPanel2.Margin = new Padding(4, 4, 4, 4);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(385, 38);
            flowLayoutPanel2.TabIndex = 11;
            flowLayoutPanel2.WrapContents = false;
            // 
            // ClearResueFields_Label
            // 
            ClearResueFields_Label.Anchor = AnchorStyles.Left;
            ClearResueFields_Label.AutoSize = true;
            ClearResueFields_Label.Location = new System.Drawing.Point(4, 8);
            ClearResueFields_Label.Margin = new Padding(4, 4, 0, 4);
            ClearResueFields_Label.Name = "ClearResueFields_Label";
            ClearResueFields_Label.Size = new System.Drawing.Size(150, 22);
            ClearResueFields_Label.TabIndex = 0;
            ClearResueFields_Label.Text = "Clear reuse fields";
            // 
            // ClearReuseFields_ComboBox
            // 
            ClearReuseFields_ComboBox.Anchor = AnchorStyles.Left;
            ClearReuseFields_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ClearReuseFields_ComboBox.FormattingEnabled = true;
            ClearReuseFields_ComboBox.Location = new System.Drawing.Point(158, 4);
            ClearReuseFields_ComboBox.Margin = new Padding(4, 4, 4, 4);
            ClearReuseFields_ComboBox.MinimumSize = new System.Drawing.Size(223, 0);
            ClearReuseFields_ComboBox.Name = "ClearReuseFields_ComboBox";
            ClearReuseFields_ComboBox.Size = new System.Drawing.Size(223, 30);
            ClearReuseFields_ComboBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(ClearReuseFields_ComboBox, resources.GetString("ClearReuseFields_ComboBox.ToolTip"));
            // 
            // DefaultViewerImagePosition_Label
            // 
            DefaultViewerImagePosition_Label.Anchor = AnchorStyles.Left;
            DefaultViewerImagePosition_Label.AutoSize = true;
            DefaultViewerImagePosition_Label.Location = new System.Drawing.Point(4, 278);
            DefaultViewerImagePosition_Label.Margin = new Padding(4, 4, 4, 0);
            DefaultViewerImagePosition_Label.Name = "DefaultViewerImagePosition_Label";
            DefaultViewerImagePosition_Label.Size = new System.Drawing.Size(244, 22);
            DefaultViewerImagePosition_Label.TabIndex = 8;
            DefaultViewerImagePosition_Label.Text = "Default viewer image position";
            // 
            // DefaultViewerImagePosition_ComboBox
            // 
            DefaultViewerImagePosition_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DefaultViewerImagePosition_ComboBox.FormattingEnabled = true;
            DefaultViewerImagePosition_ComboBox.Location = new System.Drawing.Point(22, 302);
            DefaultViewerImagePosition_ComboBox.Margin = new Padding(22, 2, 4, 4);
            DefaultViewerImagePosition_ComboBox.Name = "DefaultViewerImagePosition_ComboBox";
            DefaultViewerImagePosition_ComboBox.Size = new System.Drawing.Size(424, 30);
            DefaultViewerImagePosition_ComboBox.TabIndex = 9;
            Main_ToolTip.SetToolTip(DefaultViewerImagePosition_ComboBox, "Select the default viewer image position from this list (may be overrided if zone" +
                    "s are used)");
            // 
            // ViewerSettings2_FlowLayoutPanel
            // 
            ViewerSettings2_FlowLayoutPanel.AutoSize = true;
            ViewerSettings2_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ViewerSettings2_FlowLayoutPanel.Controls.Add(ProcessingMode_TableLayoutPanel);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(SummaryFrameLocation_TableLayoutPanel);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(DisablePrint_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(DisableEmail_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(DisableDelete_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(DisableRoute_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(DisableShowButton_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(HideAddZonesButton_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(HidePerformRecognitionButton_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(SkipMarkupWhenRouting_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(IgnoreSubmitUntilLastField_CheckBox);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(ApplyFieldFlowAutomation_Button);
            ViewerSettings2_FlowLayoutPanel.Controls.Add(RemoveFieldFlowAutomation_Button);
            ViewerSettings2_FlowLayoutPanel.Dock = DockStyle.Fill;
            ViewerSettings2_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            ViewerSettings2_FlowLayoutPanel.Location = new System.Drawing.Point(521, 4);
            ViewerSettings2_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            ViewerSettings2_FlowLayoutPanel.Name = "ViewerSettings2_FlowLayoutPanel";
            ViewerSettings2_FlowLayoutPanel.Size = new System.Drawing.Size(509, 638);
            ViewerSettings2_FlowLayoutPanel.TabIndex = 10;
            ViewerSettings2_FlowLayoutPanel.WrapContents = false;
            // 
            // ProcessingMode_TableLayoutPanel
            // 
            ProcessingMode_TableLayoutPanel.AutoSize = true;
            ProcessingMode_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ProcessingMode_TableLayoutPanel.ColumnCount = 2;
            _ = ProcessingMode_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _ = ProcessingMode_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ProcessingMode_TableLayoutPanel.Controls.Add(ProcessingMode_ComboBox, 1, 0);
            ProcessingMode_TableLayoutPanel.Controls.Add(ProcessingMode_Label, 0, 0);
            ProcessingMode_TableLayoutPanel.Location = new System.Drawing.Point(4, 4);
            ProcessingMode_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            ProcessingMode_TableLayoutPanel.Name = "ProcessingMode_TableLayoutPanel";
            ProcessingMode_TableLayoutPanel.RowCount = 1;
            _ = ProcessingMode_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ProcessingMode_TableLayoutPanel.Size = new System.Drawing.Size(305, 38);
            ProcessingMode_TableLayoutPanel.TabIndex = 10;
            // 
            // ProcessingMode_ComboBox
            // 
            ProcessingMode_ComboBox.Anchor = AnchorStyles.Left;
            ProcessingMode_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ProcessingMode_ComboBox.FormattingEnabled = true;
            ProcessingMode_ComboBox.Location = new System.Drawing.Point(153, 4);
            ProcessingMode_ComboBox.Margin = new Padding(4, 4, 4, 4);
            ProcessingMode_ComboBox.Name = "ProcessingMode_ComboBox";
            ProcessingMode_ComboBox.Size = new System.Drawing.Size(148, 30);
            ProcessingMode_ComboBox.TabIndex = 15;
            Main_ToolTip.SetToolTip(ProcessingMode_ComboBox, "Select the indexing method to use for field data entry, default is Wizard.");
            ProcessingMode_ComboBox.SelectedIndexChanged += ProcessingMode_ComboBox_SelectedIndexChanged;
            // 
            // ProcessingMode_Label
            // 
            ProcessingMode_Label.Anchor = AnchorStyles.Left;
            ProcessingMode_Label.AutoSize = true;
            ProcessingMode_Label.Location = new System.Drawing.Point(4, 8);
            ProcessingMode_Label.Margin = new Padding(4, 0, 4, 0);
            ProcessingMode_Label.Name = "ProcessingMode_Label";
            ProcessingMode_Label.Size = new System.Drawing.Size(141, 22);
            ProcessingMode_Label.TabIndex = 0;
            ProcessingMode_Label.Text = "Indexing Method";
            // 
            // SummaryFrameLocation_TableLayoutPanel
            // 
            SummaryFrameLocation_TableLayoutPanel.AutoSize = true;
            SummaryFrameLocation_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SummaryFrameLocation_TableLayoutPanel.ColumnCount = 2;
            _ = SummaryFrameLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _ = SummaryFrameLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            SummaryFrameLocation_TableLayoutPanel.Controls.Add(SummaryFrameLocation_Label, 0, 0);
            SummaryFrameLocation_TableLayoutPanel.Controls.Add(SummaryFrameLocation_ComboBox, 1, 0);
            SummaryFrameLocation_TableLayoutPanel.Location = new System.Drawing.Point(22, 46);
            SummaryFrameLocation_TableLayoutPanel.Margin = new Padding(22, 0, 0, 0);
            SummaryFrameLocation_TableLayoutPanel.Name = "SummaryFrameLocation_TableLayoutPanel";
            SummaryFrameLocation_TableLayoutPanel.RowCount = 1;
            _ = SummaryFrameLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
            _ = SummaryFrameLocation_TableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            SummaryFrameLocation_TableLayoutPanel.Size = new System.Drawing.Size(247, 38);
            SummaryFrameLocation_TableLayoutPanel.TabIndex = 12;
            // 
            // SummaryFrameLocation_Label
            // 
            SummaryFrameLocation_Label.Anchor = AnchorStyles.Left;
            SummaryFrameLocation_Label.AutoSize = true;
            SummaryFrameLocation_Label.Location = new System.Drawing.Point(4, 8);
            SummaryFrameLocation_Label.Margin = new Padding(4, 4, 4, 4);
            SummaryFrameLocation_Label.Name = "SummaryFrameLocation_Label";
            SummaryFrameLocation_Label.Size = new System.Drawing.Size(83, 22);
            SummaryFrameLocation_Label.TabIndex = 13;
            SummaryFrameLocation_Label.Text = "Location:";
            // 
            // SummaryFrameLocation_ComboBox
            // 
            SummaryFrameLocation_ComboBox.Anchor = AnchorStyles.Left;
            SummaryFrameLocation_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            SummaryFrameLocation_ComboBox.FormattingEnabled = true;
            SummaryFrameLocation_ComboBox.Location = new System.Drawing.Point(95, 4);
            SummaryFrameLocation_ComboBox.Margin = new Padding(4, 4, 4, 4);
            SummaryFrameLocation_ComboBox.Name = "SummaryFrameLocation_ComboBox";
            SummaryFrameLocation_ComboBox.Size = new System.Drawing.Size(148, 30);
            SummaryFrameLocation_ComboBox.TabIndex = 14;
            Main_ToolTip.SetToolTip(SummaryFrameLocation_ComboBox, "Select the display location of the KFI panel when using list layout, default is L" +
                    "eft (between thumbnails and image viewer)");
            // 
            // DisablePrint_CheckBox
            // 
            DisablePrint_CheckBox.AutoSize = true;
            DisablePrint_CheckBox.Location = new System.Drawing.Point(4, 88);
            DisablePrint_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisablePrint_CheckBox.Name = "DisablePrint_CheckBox";
            DisablePrint_CheckBox.Size = new System.Drawing.Size(138, 26);
            DisablePrint_CheckBox.TabIndex = 16;
            DisablePrint_CheckBox.Text = "Disable Print";
            Main_ToolTip.SetToolTip(DisablePrint_CheckBox, "Tick this to disable KFI print functionality");
            DisablePrint_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DisableEmail_CheckBox
            // 
            DisableEmail_CheckBox.AutoSize = true;
            DisableEmail_CheckBox.Location = new System.Drawing.Point(4, 122);
            DisableEmail_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisableEmail_CheckBox.Name = "DisableEmail_CheckBox";
            DisableEmail_CheckBox.Size = new System.Drawing.Size(145, 26);
            DisableEmail_CheckBox.TabIndex = 17;
            DisableEmail_CheckBox.Text = "Disable Email";
            Main_ToolTip.SetToolTip(DisableEmail_CheckBox, "Tick this to disable KFI email functionality");
            DisableEmail_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DisableDelete_CheckBox
            // 
            DisableDelete_CheckBox.AutoSize = true;
            DisableDelete_CheckBox.Location = new System.Drawing.Point(4, 156);
            DisableDelete_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisableDelete_CheckBox.Name = "DisableDelete_CheckBox";
            DisableDelete_CheckBox.Size = new System.Drawing.Size(153, 26);
            DisableDelete_CheckBox.TabIndex = 18;
            DisableDelete_CheckBox.Text = "Disable Delete";
            Main_ToolTip.SetToolTip(DisableDelete_CheckBox, "Tick this to disable KFI delete functionality");
            DisableDelete_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DisableRoute_CheckBox
            // 
            DisableRoute_CheckBox.AutoSize = true;
            DisableRoute_CheckBox.Location = new System.Drawing.Point(4, 190);
            DisableRoute_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisableRoute_CheckBox.Name = "DisableRoute_CheckBox";
            DisableRoute_CheckBox.Size = new System.Drawing.Size(149, 26);
            DisableRoute_CheckBox.TabIndex = 19;
            DisableRoute_CheckBox.Text = "Disable Route";
            Main_ToolTip.SetToolTip(DisableRoute_CheckBox, "Disable the Route button during KFI processing");
            DisableRoute_CheckBox.UseVisualStyleBackColor = true;
            DisableRoute_CheckBox.CheckedChanged += DisableRoute_CheckBox_CheckedChanged;
            // 
            // DisableShowButton_CheckBox
            // 
            DisableShowButton_CheckBox.AutoSize = true;
            DisableShowButton_CheckBox.Location = new System.Drawing.Point(4, 224);
            DisableShowButton_CheckBox.Margin = new Padding(4, 4, 4, 4);
            DisableShowButton_CheckBox.Name = "DisableShowButton_CheckBox";
            DisableShowButton_CheckBox.Size = new System.Drawing.Size(285, 26);
            DisableShowButton_CheckBox.TabIndex = 24;
            DisableShowButton_CheckBox.Text = "Disable Showing Hidden Fields";
            Main_ToolTip.SetToolTip(DisableShowButton_CheckBox, "Hide the Show button during KFI processing");
            DisableShowButton_CheckBox.UseVisualStyleBackColor = true;
            // 
            // HideAddZonesButton_CheckBox
            // 
            HideAddZonesButton_CheckBox.AutoSize = true;
            HideAddZonesButton_CheckBox.Location = new System.Drawing.Point(4, 258);
            HideAddZonesButton_CheckBox.Margin = new Padding(4, 4, 4, 4);
            HideAddZonesButton_CheckBox.Name = "HideAddZonesButton_CheckBox";
            HideAddZonesButton_CheckBox.Size = new System.Drawing.Size(213, 26);
            HideAddZonesButton_CheckBox.TabIndex = 25;
            HideAddZonesButton_CheckBox.Text = "Hide Add Zone Button";
            Main_ToolTip.SetToolTip(HideAddZonesButton_CheckBox, "Hide the Add Zone button during KFI processing");
            HideAddZonesButton_CheckBox.UseVisualStyleBackColor = true;
            // 
            // HidePerformRecognitionButton_CheckBox
            // 
            HidePerformRecognitionButton_CheckBox.AutoSize = true;
            HidePerformRecognitionButton_CheckBox.Location = new System.Drawing.Point(4, 292);
            HidePerformRecognitionButton_CheckBox.Margin = new Padding(4, 4, 4, 4);
            HidePerformRecognitionButton_CheckBox.Name = "HidePerformRecognitionButton_CheckBox";
            HidePerformRecognitionButton_CheckBox.Size = new System.Drawing.Size(298, 26);
            HidePerformRecognitionButton_CheckBox.TabIndex = 26;
            HidePerformRecognitionButton_CheckBox.Text = "Hide Perform Recognition Button";
            Main_ToolTip.SetToolTip(HidePerformRecognitionButton_CheckBox, "Hide the Perform Recognition button during KFI processing");
            HidePerformRecognitionButton_CheckBox.UseVisualStyleBackColor = true;
            // 
            // SkipMarkupWhenRouting_CheckBox
            // 
            SkipMarkupWhenRouting_CheckBox.AutoSize = true;
            SkipMarkupWhenRouting_CheckBox.Location = new System.Drawing.Point(4, 326);
            SkipMarkupWhenRouting_CheckBox.Margin = new Padding(4, 4, 4, 4);
            SkipMarkupWhenRouting_CheckBox.Name = "SkipMarkupWhenRouting_CheckBox";
            SkipMarkupWhenRouting_CheckBox.Size = new System.Drawing.Size(254, 26);
            SkipMarkupWhenRouting_CheckBox.TabIndex = 20;
            SkipMarkupWhenRouting_CheckBox.Text = "Skip Markup When Routing";
            Main_ToolTip.SetToolTip(SkipMarkupWhenRouting_CheckBox, "Stops markups (if any configured) being applied when the Route button is used dur" +
                    "ing document profiling");
            SkipMarkupWhenRouting_CheckBox.UseVisualStyleBackColor = true;
            // 
            // IgnoreSubmitUntilLastField_CheckBox
            // 
            IgnoreSubmitUntilLastField_CheckBox.AutoSize = true;
            IgnoreSubmitUntilLastField_CheckBox.Location = new System.Drawing.Point(4, 360);
            IgnoreSubmitUntilLastField_CheckBox.Margin = new Padding(4, 4, 4, 4);
            IgnoreSubmitUntilLastField_CheckBox.Name = "IgnoreSubmitUntilLastField_CheckBox";
            IgnoreSubmitUntilLastField_CheckBox.Size = new System.Drawing.Size(270, 26);
            IgnoreSubmitUntilLastField_CheckBox.TabIndex = 21;
            IgnoreSubmitUntilLastField_CheckBox.Text = "Ignore Submit Until Last Field";
            Main_ToolTip.SetToolTip(IgnoreSubmitUntilLastField_CheckBox, "Tick this to disable KFI submit functionality until processing last field");
            IgnoreSubmitUntilLastField_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ApplyFieldFlowAutomation_Button
            // 
            ApplyFieldFlowAutomation_Button.AutoSize = true;
            ApplyFieldFlowAutomation_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ApplyFieldFlowAutomation_Button.Location = new System.Drawing.Point(4, 394);
            ApplyFieldFlowAutomation_Button.Margin = new Padding(4, 4, 4, 4);
            ApplyFieldFlowAutomation_Button.MinimumSize = new System.Drawing.Size(280, 45);
            ApplyFieldFlowAutomation_Button.Name = "ApplyFieldFlowAutomation_Button";
            ApplyFieldFlowAutomation_Button.Size = new System.Drawing.Size(280, 45);
            ApplyFieldFlowAutomation_Button.TabIndex = 22;
            ApplyFieldFlowAutomation_Button.Text = "Apply Field Flow Automation";
            Main_ToolTip.SetToolTip(ApplyFieldFlowAutomation_Button, resources.GetString("ApplyFieldFlowAutomation_Button.ToolTip"));
            ApplyFieldFlowAutomation_Button.UseVisualStyleBackColor = true;
            ApplyFieldFlowAutomation_Button.Click += ApplyFieldFlowAutomation_Button_Click;
            // 
            // RemoveFieldFlowAutomation_Button
            // 
            RemoveFieldFlowAutomation_Button.AutoSize = true;
            RemoveFieldFlowAutomation_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveFieldFlowAutomation_Button.Location = new System.Drawing.Point(4, 447);
            RemoveFieldFlowAutomation_Button.Margin = new Padding(4, 4, 4, 4);
            RemoveFieldFlowAutomation_Button.MinimumSize = new System.Drawing.Size(280, 45);
            RemoveFieldFlowAutomation_Button.Name = "RemoveFieldFlowAutomation_Button";
            RemoveFieldFlowAutomation_Button.Size = new System.Drawing.Size(280, 45);
            RemoveFieldFlowAutomation_Button.TabIndex = 23;
            RemoveFieldFlowAutomation_Button.Text = "Remove Field Flow Automation";
            Main_ToolTip.SetToolTip(RemoveFieldFlowAutomation_Button, "Removes \"Automatically move to the next field after successfully processing this f" +
                    "ield\" and \"Automatically submit document after successfully processing this field" +
                    "\" from all the fields in this KFI");
            RemoveFieldFlowAutomation_Button.UseVisualStyleBackColor = true;
            RemoveFieldFlowAutomation_Button.Click += RemoveFieldFlowAutomation_Button_Click;
            // 
            // Exceptions_TabPage
            // 
            Exceptions_TabPage.Controls.Add(ExceptionSettings_GroupBox);
            Exceptions_TabPage.Location = new System.Drawing.Point(4, 31);
            Exceptions_TabPage.Margin = new Padding(4, 4, 4, 4);
            Exceptions_TabPage.Name = "Exceptions_TabPage";
            Exceptions_TabPage.Size = new System.Drawing.Size(1042, 675);
            Exceptions_TabPage.TabIndex = 6;
            Exceptions_TabPage.Text = "Exceptions";
            Exceptions_TabPage.UseVisualStyleBackColor = true;
            // 
            // ExceptionSettings_GroupBox
            // 
            ExceptionSettings_GroupBox.Controls.Add(tableLayoutPanel2);
            ExceptionSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ExceptionSettings_GroupBox.Location = new System.Drawing.Point(0, 0);
            ExceptionSettings_GroupBox.Margin = new Padding(4, 4, 4, 4);
            ExceptionSettings_GroupBox.Name = "ExceptionSettings_GroupBox";
            ExceptionSettings_GroupBox.Padding = new Padding(4, 4, 4, 4);
            ExceptionSettings_GroupBox.Size = new System.Drawing.Size(1042, 675);
            ExceptionSettings_GroupBox.TabIndex = 0;
            ExceptionSettings_GroupBox.TabStop = false;
            ExceptionSettings_GroupBox.Text = "Exception Settings";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 4;
            _ = tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _ = tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            _ = tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            _ = tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(JobTypesToRerouteData_Label, 0, 0);
            tableLayoutPanel2.Controls.Add(EditExceptionJobData_Button, 1, 1);
            tableLayoutPanel2.Controls.Add(AutoRerouteDataExceptionsOnFirstError_CheckBox, 2, 1);
            tableLayoutPanel2.Controls.Add(AutoRerouteDataExceptionsOnSubmit_CheckBox, 2, 2);
            tableLayoutPanel2.Controls.Add(JobTypesToRerouteRegoPoints_Label, 0, 6);
            tableLayoutPanel2.Controls.Add(EditJobExceptionRego_Button, 1, 7);
            tableLayoutPanel2.Controls.Add(AutoRerouteRegoExceptionsOnFirstError_CheckBox, 2, 7);
            tableLayoutPanel2.Controls.Add(DataExceptions_ListView, 0, 1);
            tableLayoutPanel2.Controls.Add(RegoExceptions_ListView, 0, 7);
            tableLayoutPanel2.Controls.Add(AudibleAlert_CheckBox, 0, 12);
            tableLayoutPanel2.Controls.Add(HideZones_CheckBox, 2, 3);
            tableLayoutPanel2.Controls.Add(EmailExceptions_FlowLayoutPanel, 0, 11);
            tableLayoutPanel2.Controls.Add(ExceptionOutputFiles_Label, 2, 4);
            tableLayoutPanel2.Controls.Add(ExceptionOutputFiles_ComboBox, 3, 4);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(4, 25);
            tableLayoutPanel2.Margin = new Padding(4, 4, 4, 4);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 13;
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle());
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            _ = tableLayoutPanel2.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel2.Size = new System.Drawing.Size(1034, 646);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // JobTypesToRerouteData_Label
            // 
            JobTypesToRerouteData_Label.Anchor = AnchorStyles.Left;
            JobTypesToRerouteData_Label.AutoSize = true;
            JobTypesToRerouteData_Label.Location = new System.Drawing.Point(4, 11);
            JobTypesToRerouteData_Label.Margin = new Padding(4, 0, 4, 0);
            JobTypesToRerouteData_Label.Name = "JobTypesToRerouteData_Label";
            JobTypesToRerouteData_Label.Size = new System.Drawing.Size(281, 22);
            JobTypesToRerouteData_Label.TabIndex = 0;
            JobTypesToRerouteData_Label.Text = "Jobs to reroute data exceptions to";
            // 
            // EditExceptionJobData_Button
            // 
            EditExceptionJobData_Button.AutoSize = true;
            EditExceptionJobData_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            EditExceptionJobData_Button.Location = new System.Drawing.Point(468, 49);
            EditExceptionJobData_Button.Margin = new Padding(4, 4, 4, 4);
            EditExceptionJobData_Button.MinimumSize = new System.Drawing.Size(142, 45);
            EditExceptionJobData_Button.Name = "EditExceptionJobData_Button";
            tableLayoutPanel2.SetRowSpan(EditExceptionJobData_Button, 2);
            EditExceptionJobData_Button.Size = new System.Drawing.Size(142, 45);
            EditExceptionJobData_Button.TabIndex = 2;
            EditExceptionJobData_Button.Text = "Edit";
            Main_ToolTip.SetToolTip(EditExceptionJobData_Button, "Select the job types to route exceptions to (Leave blank to choose from all)");
            EditExceptionJobData_Button.UseVisualStyleBackColor = true;
            EditExceptionJobData_Button.Click += EditExceptionJobData_Button_Click;
            // 
            // AutoRerouteDataExceptionsOnFirstError_CheckBox
            // 
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Anchor = AnchorStyles.Left;
            AutoRerouteDataExceptionsOnFirstError_CheckBox.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(AutoRerouteDataExceptionsOnFirstError_CheckBox, 2);
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Location = new System.Drawing.Point(618, 49);
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Margin = new Padding(4, 4, 4, 4);
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Name = "AutoRerouteDataExceptionsOnFirstError_CheckBox";
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Size = new System.Drawing.Size(368, 26);
            AutoRerouteDataExceptionsOnFirstError_CheckBox.TabIndex = 3;
            AutoRerouteDataExceptionsOnFirstError_CheckBox.Text = "Auto reroute data exceptions on first error";
            Main_ToolTip.SetToolTip(AutoRerouteDataExceptionsOnFirstError_CheckBox, "Automatically reroute exceptions on first error");
            AutoRerouteDataExceptionsOnFirstError_CheckBox.UseVisualStyleBackColor = true;
            AutoRerouteDataExceptionsOnFirstError_CheckBox.CheckedChanged += AutoRerouteDataExceptionsOnFirstError_CheckBox_CheckedChanged;
            // 
            // AutoRerouteDataExceptionsOnSubmit_CheckBox
            // 
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Anchor = AnchorStyles.Left;
            AutoRerouteDataExceptionsOnSubmit_CheckBox.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(AutoRerouteDataExceptionsOnSubmit_CheckBox, 2);
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Location = new System.Drawing.Point(618, 83);
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Margin = new Padding(4, 4, 4, 4);
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Name = "AutoRerouteDataExceptionsOnSubmit_CheckBox";
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Size = new System.Drawing.Size(348, 26);
            AutoRerouteDataExceptionsOnSubmit_CheckBox.TabIndex = 5;
            AutoRerouteDataExceptionsOnSubmit_CheckBox.Text = "Auto reroute data exceptions on submit";
            Main_ToolTip.SetToolTip(AutoRerouteDataExceptionsOnSubmit_CheckBox, "Find all errors, then automatically reroute to exceptions");
            AutoRerouteDataExceptionsOnSubmit_CheckBox.UseVisualStyleBackColor = true;
            AutoRerouteDataExceptionsOnSubmit_CheckBox.CheckedChanged += AutoRerouteDataExceptionsOnSubmit_CheckBox_CheckedChanged;
            // 
            // JobTypesToRerouteRegoPoints_Label
            // 
            JobTypesToRerouteRegoPoints_Label.Anchor = AnchorStyles.Left;
            JobTypesToRerouteRegoPoints_Label.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(JobTypesToRerouteRegoPoints_Label, 2);
            JobTypesToRerouteRegoPoints_Label.Enabled = false;
            JobTypesToRerouteRegoPoints_Label.Location = new System.Drawing.Point(4, 239);
            JobTypesToRerouteRegoPoints_Label.Margin = new Padding(4, 0, 4, 0);
            JobTypesToRerouteRegoPoints_Label.Name = "JobTypesToRerouteRegoPoints_Label";
            JobTypesToRerouteRegoPoints_Label.Size = new System.Drawing.Size(326, 22);
            JobTypesToRerouteRegoPoints_Label.TabIndex = 8;
            JobTypesToRerouteRegoPoints_Label.Text = "Jobs to reroute rego point exceptions to";
            // 
            // EditJobExceptionRego_Button
            // 
            EditJobExceptionRego_Button.AutoSize = true;
            EditJobExceptionRego_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            EditJobExceptionRego_Button.Enabled = false;
            EditJobExceptionRego_Button.Location = new System.Drawing.Point(468, 277);
            EditJobExceptionRego_Button.Margin = new Padding(4, 4, 4, 4);
            EditJobExceptionRego_Button.MinimumSize = new System.Drawing.Size(142, 45);
            EditJobExceptionRego_Button.Name = "EditJobExceptionRego_Button";
            tableLayoutPanel2.SetRowSpan(EditJobExceptionRego_Button, 2);
            EditJobExceptionRego_Button.Size = new System.Drawing.Size(142, 45);
            EditJobExceptionRego_Button.TabIndex = 10;
            EditJobExceptionRego_Button.Text = "Edit";
            Main_ToolTip.SetToolTip(EditJobExceptionRego_Button, "Select the job types to route rego point exceptions to (Leave blank to choose fro" +
                    "m all)");
            EditJobExceptionRego_Button.UseVisualStyleBackColor = true;
            EditJobExceptionRego_Button.Click += EditJobExceptionRego_Button_Click;
            // 
            // AutoRerouteRegoExceptionsOnFirstError_CheckBox
            // 
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Anchor = AnchorStyles.Left;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(AutoRerouteRegoExceptionsOnFirstError_CheckBox, 2);
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Enabled = false;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Location = new System.Drawing.Point(618, 277);
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Margin = new Padding(4, 4, 4, 4);
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Name = "AutoRerouteRegoExceptionsOnFirstError_CheckBox";
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Size = new System.Drawing.Size(369, 26);
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.TabIndex = 11;
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.Text = "Auto reroute rego exceptions on first error";
            Main_ToolTip.SetToolTip(AutoRerouteRegoExceptionsOnFirstError_CheckBox, "Reroute to the selected job when the required number of registration points on " +
                    "the page are not found");
            AutoRerouteRegoExceptionsOnFirstError_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DataExceptions_ListView
            // 
            DataExceptions_ListView.Columns.AddRange(new ColumnHeader[] { DataExceptions_Column });
            DataExceptions_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            DataExceptions_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            DataExceptions_ListView.HideSelection = false;
            DataExceptions_ListView.Location = new System.Drawing.Point(4, 49);
            DataExceptions_ListView.Margin = new Padding(4, 4, 4, 4);
            DataExceptions_ListView.Name = "DataExceptions_ListView";
            tableLayoutPanel2.SetRowSpan(DataExceptions_ListView, 5);
            DataExceptions_ListView.Size = new System.Drawing.Size(456, 175);
            DataExceptions_ListView.TabIndex = 1;
            Main_ToolTip.SetToolTip(DataExceptions_ListView, "The job types to route exceptions to");
            DataExceptions_ListView.UseCompatibleStateImageBehavior = false;
            DataExceptions_ListView.View = System.Windows.Forms.View.Details;
            // 
            // DataExceptions_Column
            // 
            DataExceptions_Column.Width = 214;
            // 
            // RegoExceptions_ListView
            // 
            RegoExceptions_ListView.Columns.AddRange(new ColumnHeader[] { RegoExceptions_Column });
            RegoExceptions_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            RegoExceptions_ListView.Enabled = false;
            RegoExceptions_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            RegoExceptions_ListView.HideSelection = false;
            RegoExceptions_ListView.Location = new System.Drawing.Point(4, 277);
            RegoExceptions_ListView.Margin = new Padding(4, 4, 4, 4);
            RegoExceptions_ListView.Name = "RegoExceptions_ListView";
            tableLayoutPanel2.SetRowSpan(RegoExceptions_ListView, 3);
            RegoExceptions_ListView.Size = new System.Drawing.Size(456, 174);
            RegoExceptions_ListView.TabIndex = 9;
            Main_ToolTip.SetToolTip(RegoExceptions_ListView, "The job types to route rego point exceptions to");
            RegoExceptions_ListView.UseCompatibleStateImageBehavior = false;
            RegoExceptions_ListView.View = System.Windows.Forms.View.Details;
            // 
            // RegoExceptions_Column
            // 
            RegoExceptions_Column.Width = 213;
            // 
            // AudibleAlert_CheckBox
            // 
            AudibleAlert_CheckBox.AutoSize = true;
            AudibleAlert_CheckBox.Location = new System.Drawing.Point(45, 531);
            AudibleAlert_CheckBox.Margin = new Padding(45, 4, 4, 4);
            AudibleAlert_CheckBox.Name = "AudibleAlert_CheckBox";
            AudibleAlert_CheckBox.Size = new System.Drawing.Size(136, 26);
            AudibleAlert_CheckBox.TabIndex = 12;
        }
    }
}
