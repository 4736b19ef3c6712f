using System;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : PriraTor.Desktop.UI.WinForms.FenveTia, PriraTor.Desktop.Routing.UI.Wpf.RouteEditor.IRouteEditorPresenter
    {
        private void InitializeComponentPart3()
        {
            this.OcrLanguages_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OcrLanguages_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.OcrLanguages_ListView.HideSelection = false;
            this.OcrLanguages_ListView.Location = new System.Drawing.Point(233, 40);
            this.OcrLanguages_ListView.Margin = new System.Windows.Forms.Padding(4);
            this.OcrLanguages_ListView.Name = "OcrLanguages_ListView";
            this.OcrOptions_TableLayoutPanel.SetRowSpan(this.OcrLanguages_ListView, 2);
            this.OcrLanguages_ListView.ShowGroups = false;
            this.OcrLanguages_ListView.Size = new System.Drawing.Size(337, 211);
            this.OcrLanguages_ListView.TabIndex = 8;
            this.Main_ToolTip.SetToolTip(this.OcrLanguages_ListView, "Select one or more OCR languages");
            this.OcrLanguages_ListView.UseCompatibleStateImageBehavior = false;
            this.OcrLanguages_ListView.View = System.Windows.Forms.View.Details;
            this.OcrLanguages_ListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OcrLanguages_ListView_ItemChecked);
            // 
            // OCRConfidenceThreshold_Label
            // 
            this.OCRConfidenceThreshold_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OCRConfidenceThreshold_Label.AutoSize = true;
            this.OCRConfidenceThreshold_Label.Location = new System.Drawing.Point(4, 7);
            this.OCRConfidenceThreshold_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OCRConfidenceThreshold_Label.Name = "OCRConfidenceThreshold_Label";
            this.OCRConfidenceThreshold_Label.Size = new System.Drawing.Size(180, 22);
            this.OCRConfidenceThreshold_Label.TabIndex = 9;
            this.OCRConfidenceThreshold_Label.Text = "Confidence threshold";
            // 
            // OCRConfidenceThreshold_UpDown
            // 
            this.OCRConfidenceThreshold_UpDown.Location = new System.Drawing.Point(233, 4);
            this.OCRConfidenceThreshold_UpDown.Margin = new System.Windows.Forms.Padding(4);
            this.OCRConfidenceThreshold_UpDown.Name = "OCRConfidenceThreshold_UpDown";
            this.OCRConfidenceThreshold_UpDown.Size = new System.Drawing.Size(81, 28);
            this.OCRConfidenceThreshold_UpDown.TabIndex = 10;
            this.OCRConfidenceThreshold_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Main_ToolTip.SetToolTip(this.OCRConfidenceThreshold_UpDown, "Enter a percentage value for the OCR engine confidence threshold");
            // 
            // DiscardQuestionableWords_CheckBox
            // 
            this.DiscardQuestionableWords_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DiscardQuestionableWords_CheckBox.AutoSize = true;
            this.OcrOptions_TableLayoutPanel.SetColumnSpan(this.DiscardQuestionableWords_CheckBox, 2);
            this.DiscardQuestionableWords_CheckBox.Location = new System.Drawing.Point(9, 329);
            this.DiscardQuestionableWords_CheckBox.Margin = new System.Windows.Forms.Padding(9, 4, 4, 4);
            this.DiscardQuestionableWords_CheckBox.Name = "DiscardQuestionableWords_CheckBox";
            this.DiscardQuestionableWords_CheckBox.Size = new System.Drawing.Size(257, 26);
            this.DiscardQuestionableWords_CheckBox.TabIndex = 11;
            this.DiscardQuestionableWords_CheckBox.Text = "Discard questionable words";
            this.Main_ToolTip.SetToolTip(this.DiscardQuestionableWords_CheckBox, "Remove questionable words from the OCR text");
            this.DiscardQuestionableWords_CheckBox.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel17
            // 
            this.flowLayoutPanel17.AutoSize = true;
            this.flowLayoutPanel17.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OcrOptions_TableLayoutPanel.SetColumnSpan(this.flowLayoutPanel17, 3);
            this.flowLayoutPanel17.Controls.Add(this.DiscardQuestionablePages_CheckBox);
            this.flowLayoutPanel17.Controls.Add(this.QuestionablePagePercentage_UpDown);
            this.flowLayoutPanel17.Location = new System.Drawing.Point(0, 289);
            this.flowLayoutPanel17.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel17.Name = "flowLayoutPanel17";
            this.flowLayoutPanel17.Size = new System.Drawing.Size(826, 36);
            this.flowLayoutPanel17.TabIndex = 12;
            this.flowLayoutPanel17.WrapContents = false;
            // 
            // DiscardQuestionablePages_CheckBox
            // 
            this.DiscardQuestionablePages_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DiscardQuestionablePages_CheckBox.AutoSize = true;
            this.DiscardQuestionablePages_CheckBox.Location = new System.Drawing.Point(9, 5);
            this.DiscardQuestionablePages_CheckBox.Margin = new System.Windows.Forms.Padding(9, 4, 4, 4);
            this.DiscardQuestionablePages_CheckBox.Name = "DiscardQuestionablePages_CheckBox";
            this.DiscardQuestionablePages_CheckBox.Size = new System.Drawing.Size(724, 26);
            this.DiscardQuestionablePages_CheckBox.TabIndex = 0;
            this.DiscardQuestionablePages_CheckBox.Text = "Discard page OCR results when percentage of questionable characters is greater tha" +
    "n";
            this.Main_ToolTip.SetToolTip(this.DiscardQuestionablePages_CheckBox, "Remove whole pages from the OCR text when the results are questionable");
            this.DiscardQuestionablePages_CheckBox.UseVisualStyleBackColor = true;
            this.DiscardQuestionablePages_CheckBox.CheckedChanged += new System.EventHandler(this.DiscardQuestionablePages_CheckBox_CheckedChanged);
            // 
            // QuestionablePagePercentage_UpDown
            // 
            this.QuestionablePagePercentage_UpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.QuestionablePagePercentage_UpDown.Location = new System.Drawing.Point(741, 4);
            this.QuestionablePagePercentage_UpDown.Margin = new System.Windows.Forms.Padding(4);
            this.QuestionablePagePercentage_UpDown.Name = "QuestionablePagePercentage_UpDown";
            this.QuestionablePagePercentage_UpDown.Size = new System.Drawing.Size(81, 28);
            this.QuestionablePagePercentage_UpDown.TabIndex = 1;
            this.QuestionablePagePercentage_UpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Main_ToolTip.SetToolTip(this.QuestionablePagePercentage_UpDown, "The precentage threshold per page at which the OCR text will be discarded");
            // 
            // ExtractPdfText_CheckBox
            // 
            this.ExtractPdfText_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExtractPdfText_CheckBox.AutoSize = true;
            this.ExtractPdfText_CheckBox.Location = new System.Drawing.Point(9, 259);
            this.ExtractPdfText_CheckBox.Margin = new System.Windows.Forms.Padding(9, 4, 4, 4);
            this.ExtractPdfText_CheckBox.Name = "ExtractPdfText_CheckBox";
            this.ExtractPdfText_CheckBox.Size = new System.Drawing.Size(216, 26);
            this.ExtractPdfText_CheckBox.TabIndex = 13;
            this.ExtractPdfText_CheckBox.Text = "Use existing PDF Text";
            this.Main_ToolTip.SetToolTip(this.ExtractPdfText_CheckBox, "Any existing PDF text included with the source document will be used when creati" +
        "ng the output document");
            this.ExtractPdfText_CheckBox.UseVisualStyleBackColor = true;
            // 
            // UseImageCleanupForOcr_CheckBox
            // 
            this.UseImageCleanupForOcr_CheckBox.AutoSize = true;
            this.OcrOptions_TableLayoutPanel.SetColumnSpan(this.UseImageCleanupForOcr_CheckBox, 2);
            this.UseImageCleanupForOcr_CheckBox.Location = new System.Drawing.Point(9, 363);
            this.UseImageCleanupForOcr_CheckBox.Margin = new System.Windows.Forms.Padding(9, 4, 4, 4);
            this.UseImageCleanupForOcr_CheckBox.Name = "UseImageCleanupForOcr_CheckBox";
            this.UseImageCleanupForOcr_CheckBox.Size = new System.Drawing.Size(260, 26);
            this.UseImageCleanupForOcr_CheckBox.TabIndex = 14;
            this.UseImageCleanupForOcr_CheckBox.Text = "Use image cleanup for OCR";
            this.Main_ToolTip.SetToolTip(this.UseImageCleanupForOcr_CheckBox, "Apply image cleanup to optimise OCR results");
            this.UseImageCleanupForOcr_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Logging_TabPage
            // 
            this.Logging_TabPage.Controls.Add(this.LoggingSettings_GroupBox);
            this.Logging_TabPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Logging_TabPage.Location = new System.Drawing.Point(4, 22);
            this.Logging_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.Logging_TabPage.Name = "Logging_TabPage";
            this.Logging_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.Logging_TabPage.Size = new System.Drawing.Size(1220, 714);
            this.Logging_TabPage.TabIndex = 4;
            this.Logging_TabPage.Text = "Logging";
            this.Logging_TabPage.UseVisualStyleBackColor = true;
            // 
            // LoggingSettings_GroupBox
            // 
            this.LoggingSettings_GroupBox.Controls.Add(this.LoggingSettings_TableLayoutPanel);
            this.LoggingSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoggingSettings_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.LoggingSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.LoggingSettings_GroupBox.Name = "LoggingSettings_GroupBox";
            this.LoggingSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.LoggingSettings_GroupBox.Size = new System.Drawing.Size(1212, 706);
            this.LoggingSettings_GroupBox.TabIndex = 0;
            this.LoggingSettings_GroupBox.TabStop = false;
            this.LoggingSettings_GroupBox.Text = "Logging Settings";
            // 
            // LoggingSettings_TableLayoutPanel
            // 
            this.LoggingSettings_TableLayoutPanel.AutoSize = true;
            this.LoggingSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LoggingSettings_TableLayoutPanel.ColumnCount = 1;
            this.LoggingSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.Folders_TableLayoutPanel, 0, 0);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.EnableAuditLog_CheckBox, 0, 1);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.BackupAuditImages_CheckBox, 0, 3);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.BackupOcrOutputText_CheckBox, 0, 4);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.UpdateAuditDatabase_CheckBox, 0, 5);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.PrintEachDocument_CheckBox, 0, 6);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.ExceptionRules_TableLayoutPanel, 0, 7);
            this.LoggingSettings_TableLayoutPanel.Controls.Add(this.ErrorFileNaming_FlowLayoutPanel, 0, 2);
            this.LoggingSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.LoggingSettings_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.LoggingSettings_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.LoggingSettings_TableLayoutPanel.Name = "LoggingSettings_TableLayoutPanel";
            this.LoggingSettings_TableLayoutPanel.RowCount = 8;
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LoggingSettings_TableLayoutPanel.Size = new System.Drawing.Size(1204, 594);
            this.LoggingSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // Folders_TableLayoutPanel
            // 
            this.Folders_TableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Folders_TableLayoutPanel.AutoSize = true;
            this.Folders_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Folders_TableLayoutPanel.ColumnCount = 3;
            this.Folders_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.Folders_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Folders_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.Folders_TableLayoutPanel.Controls.Add(this.LoggingPath_Button, 2, 1);
            this.Folders_TableLayoutPanel.Controls.Add(this.ErrorPath_Label, 0, 0);
            this.Folders_TableLayoutPanel.Controls.Add(this.LoggingPath_Label, 0, 1);
            this.Folders_TableLayoutPanel.Controls.Add(this.ErrorPath_TextBox, 1, 0);
            this.Folders_TableLayoutPanel.Controls.Add(this.LoggingPath_TextBox, 1, 1);
            this.Folders_TableLayoutPanel.Controls.Add(this.ErrorPath_Button, 2, 0);
            this.Folders_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Folders_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.Folders_TableLayoutPanel.Name = "Folders_TableLayoutPanel";
            this.Folders_TableLayoutPanel.RowCount = 2;
            this.Folders_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Folders_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Folders_TableLayoutPanel.Size = new System.Drawing.Size(1204, 82);
            this.Folders_TableLayoutPanel.TabIndex = 0;
            // 
            // LoggingPath_Button
            // 
            this.LoggingPath_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LoggingPath_Button.AutoSize = true;
            this.LoggingPath_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LoggingPath_Button.Location = new System.Drawing.Point(1165, 45);
            this.LoggingPath_Button.Margin = new System.Windows.Forms.Padding(4);
            this.LoggingPath_Button.MinimumSize = new System.Drawing.Size(33, 33);
            this.LoggingPath_Button.Name = "LoggingPath_Button";
            this.LoggingPath_Button.Size = new System.Drawing.Size(35, 33);
            this.LoggingPath_Button.TabIndex = 5;
            this.LoggingPath_Button.Text = "...";
            this.Main_ToolTip.SetToolTip(this.LoggingPath_Button, "Browse to select the audit folder");
            this.LoggingPath_Button.UseVisualStyleBackColor = true;
            this.LoggingPath_Button.Click += new System.EventHandler(this.LoggingPath_Button_Click);
            // 
            // ErrorPath_Label
            // 
            this.ErrorPath_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorPath_Label.AutoSize = true;
            this.ErrorPath_Label.Location = new System.Drawing.Point(4, 9);
            this.ErrorPath_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ErrorPath_Label.Name = "ErrorPath_Label";
            this.ErrorPath_Label.Size = new System.Drawing.Size(111, 22);
            this.ErrorPath_Label.TabIndex = 0;
            this.ErrorPath_Label.Text = "Error Folder:";
            // 
            // LoggingPath_Label
            // 
            this.LoggingPath_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LoggingPath_Label.AutoSize = true;
            this.LoggingPath_Label.Location = new System.Drawing.Point(4, 50);
            this.LoggingPath_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LoggingPath_Label.Name = "LoggingPath_Label";
            this.LoggingPath_Label.Size = new System.Drawing.Size(135, 22);
            this.LoggingPath_Label.TabIndex = 3;
            this.LoggingPath_Label.Text = "Logging Folder:";
            // 
            // ErrorPath_TextBox
            // 
            this.ErrorPath_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ErrorPath_TextBox.Location = new System.Drawing.Point(147, 6);
            this.ErrorPath_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.ErrorPath_TextBox.Name = "ErrorPath_TextBox";
            this.ErrorPath_TextBox.Size = new System.Drawing.Size(1010, 28);
            this.ErrorPath_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.ErrorPath_TextBox, "Default error folder (Use \\<<ROUTE>> to save route errors to separate subfolder)");
            // 
            // LoggingPath_TextBox
            // 
            this.LoggingPath_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.LoggingPath_TextBox.Location = new System.Drawing.Point(147, 47);
            this.LoggingPath_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.LoggingPath_TextBox.Name = "LoggingPath_TextBox";
            this.LoggingPath_TextBox.Size = new System.Drawing.Size(1010, 28);
            this.LoggingPath_TextBox.TabIndex = 4;
            this.Main_ToolTip.SetToolTip(this.LoggingPath_TextBox, "Default audit folder (Use \\<<ROUTE>> to save route errors to separate subfolder)");
            // 
            // ErrorPath_Button
            // 
            this.ErrorPath_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorPath_Button.AutoSize = true;
            this.ErrorPath_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ErrorPath_Button.Location = new System.Drawing.Point(1165, 4);
            this.ErrorPath_Button.Margin = new System.Windows.Forms.Padding(4);
            this.ErrorPath_Button.MinimumSize = new System.Drawing.Size(33, 33);
            this.ErrorPath_Button.Name = "ErrorPath_Button";
            this.ErrorPath_Button.Size = new System.Drawing.Size(35, 33);
            this.ErrorPath_Button.TabIndex = 2;
            this.ErrorPath_Button.Text = "...";
            this.Main_ToolTip.SetToolTip(this.ErrorPath_Button, "Browse to select the error folder");
            this.ErrorPath_Button.UseVisualStyleBackColor = true;
            this.ErrorPath_Button.Click += new System.EventHandler(this.ErrorPath_Button_Click);
            // 
            // EnableAuditLog_CheckBox
            // 
            this.EnableAuditLog_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EnableAuditLog_CheckBox.AutoSize = true;
            this.EnableAuditLog_CheckBox.Location = new System.Drawing.Point(4, 86);
            this.EnableAuditLog_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.EnableAuditLog_CheckBox.Name = "EnableAuditLog_CheckBox";
            this.EnableAuditLog_CheckBox.Size = new System.Drawing.Size(161, 26);
            this.EnableAuditLog_CheckBox.TabIndex = 1;
            this.EnableAuditLog_CheckBox.Tag = "";
            this.EnableAuditLog_CheckBox.Text = "Enable Logging";
            this.Main_ToolTip.SetToolTip(this.EnableAuditLog_CheckBox, "Turn on logging of all routing transactions into a .txt file");
            this.EnableAuditLog_CheckBox.UseVisualStyleBackColor = true;
            // 
            // BackupAuditImages_CheckBox
            // 
            this.BackupAuditImages_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BackupAuditImages_CheckBox.AutoSize = true;
            this.BackupAuditImages_CheckBox.Location = new System.Drawing.Point(4, 166);
            this.BackupAuditImages_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.BackupAuditImages_CheckBox.Name = "BackupAuditImages_CheckBox";
            this.BackupAuditImages_CheckBox.Size = new System.Drawing.Size(368, 26);
            this.BackupAuditImages_CheckBox.TabIndex = 2;
            this.BackupAuditImages_CheckBox.Text = "Keep Backup Copy of All Processed Files";
            this.Main_ToolTip.SetToolTip(this.BackupAuditImages_CheckBox, "Keep a backup copy of each processed document");
            this.BackupAuditImages_CheckBox.UseVisualStyleBackColor = true;
            // 
            // BackupOcrOutputText_CheckBox
            // 
            this.BackupOcrOutputText_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BackupOcrOutputText_CheckBox.AutoSize = true;
            this.BackupOcrOutputText_CheckBox.Location = new System.Drawing.Point(4, 200);
            this.BackupOcrOutputText_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.BackupOcrOutputText_CheckBox.Name = "BackupOcrOutputText_CheckBox";
            this.BackupOcrOutputText_CheckBox.Size = new System.Drawing.Size(707, 26);
            this.BackupOcrOutputText_CheckBox.TabIndex = 3;
            this.BackupOcrOutputText_CheckBox.Text = "Keep Backup Copy of All OCR Output Text (Recommended for Test Purposes Only)";
            this.Main_ToolTip.SetToolTip(this.BackupOcrOutputText_CheckBox, "Keep a backup copy of the OCR Output text for test purposes");
            this.BackupOcrOutputText_CheckBox.UseVisualStyleBackColor = true;
            // 
            // UpdateAuditDatabase_CheckBox
            // 
            this.UpdateAuditDatabase_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UpdateAuditDatabase_CheckBox.AutoSize = true;
            this.UpdateAuditDatabase_CheckBox.Location = new System.Drawing.Point(4, 234);
            this.UpdateAuditDatabase_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.UpdateAuditDatabase_CheckBox.Name = "UpdateAuditDatabase_CheckBox";
            this.UpdateAuditDatabase_CheckBox.Size = new System.Drawing.Size(222, 26);
            this.UpdateAuditDatabase_CheckBox.TabIndex = 4;
            this.UpdateAuditDatabase_CheckBox.Text = "Update Audit Database";
            this.Main_ToolTip.SetToolTip(this.UpdateAuditDatabase_CheckBox, "Tick this to collect routing statistics (requires AUDIT module)");
            this.UpdateAuditDatabase_CheckBox.UseVisualStyleBackColor = true;
            // 
            // PrintEachDocument_CheckBox
            // 
            this.PrintEachDocument_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PrintEachDocument_CheckBox.AutoSize = true;
            this.PrintEachDocument_CheckBox.Location = new System.Drawing.Point(4, 268);
            this.PrintEachDocument_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.PrintEachDocument_CheckBox.Name = "PrintEachDocument_CheckBox";
            this.PrintEachDocument_CheckBox.Size = new System.Drawing.Size(543, 26);
            this.PrintEachDocument_CheckBox.TabIndex = 5;
            this.PrintEachDocument_CheckBox.Text = "Print Each Processed Document to the Windows Default Printer";
            this.Main_ToolTip.SetToolTip(this.PrintEachDocument_CheckBox, "Print each processed document to the windows default printer");
            this.PrintEachDocument_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ExceptionRules_TableLayoutPanel
            // 
            this.ExceptionRules_TableLayoutPanel.AutoSize = true;
            this.ExceptionRules_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ExceptionRules_TableLayoutPanel.ColumnCount = 4;
            this.ExceptionRules_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.ExceptionRules_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ExceptionRules_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.ExceptionRules_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisableAfterConsecutiveErrorCount_Label, 0, 3);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.GeneralExceptionsRule_ComboBox, 1, 0);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.GeneralExceptionsRule_Label, 0, 0);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.UploadExceptionRules_ComboBox, 1, 2);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.UploadExceptionRule_Label, 0, 2);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.KfiExceptionRule_Label, 0, 1);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.KfiExceptionRules_ComboBox, 1, 1);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.Create_Label, 2, 1);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.KfiExceptionOutput_ComboBox, 3, 1);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisableAfterConsecutiveErrorCount_OINumericUpDown, 2, 3);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailAddresses_Label, 0, 5);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailAddresses_TextBox, 1, 5);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailSubject_Label, 0, 6);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailMessage_Label, 0, 7);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailSubject_TextBox, 1, 6);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingEmailMessage_TextBox, 1, 7);
            this.ExceptionRules_TableLayoutPanel.Controls.Add(this.DisablingSendEmail_CheckBox, 1, 4);
            this.ExceptionRules_TableLayoutPanel.Location = new System.Drawing.Point(0, 298);
            this.ExceptionRules_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ExceptionRules_TableLayoutPanel.Name = "ExceptionRules_TableLayoutPanel";
            this.ExceptionRules_TableLayoutPanel.RowCount = 8;
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ExceptionRules_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.ExceptionRules_TableLayoutPanel.Size = new System.Drawing.Size(1009, 296);
            this.ExceptionRules_TableLayoutPanel.TabIndex = 6;
            // 
            // DisableAfterConsecutiveErrorCount_Label
            // 
            this.DisableAfterConsecutiveErrorCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DisableAfterConsecutiveErrorCount_Label.AutoSize = true;
            this.ExceptionRules_TableLayoutPanel.SetColumnSpan(this.DisableAfterConsecutiveErrorCount_Label, 2);
            this.DisableAfterConsecutiveErrorCount_Label.Location = new System.Drawing.Point(4, 123);
            this.DisableAfterConsecutiveErrorCount_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.DisableAfterConsecutiveErrorCount_Label.Name = "DisableAfterConsecutiveErrorCount_Label";
            this.DisableAfterConsecutiveErrorCount_Label.Size = new System.Drawing.Size(401, 22);
            this.DisableAfterConsecutiveErrorCount_Label.TabIndex = 8;
            this.DisableAfterConsecutiveErrorCount_Label.Text = "Disable Route After Consecutive Upload Failures";
            // 
            // GeneralExceptionsRule_ComboBox
            // 
            this.GeneralExceptionsRule_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.GeneralExceptionsRule_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GeneralExceptionsRule_ComboBox.FormattingEnabled = true;
            this.GeneralExceptionsRule_ComboBox.Location = new System.Drawing.Point(221, 4);
            this.GeneralExceptionsRule_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.GeneralExceptionsRule_ComboBox.MinimumSize = new System.Drawing.Size(283, 0);
            this.GeneralExceptionsRule_ComboBox.Name = "GeneralExceptionsRule_ComboBox";
            this.GeneralExceptionsRule_ComboBox.Size = new System.Drawing.Size(283, 30);
            this.GeneralExceptionsRule_ComboBox.TabIndex = 7;
            this.Main_ToolTip.SetToolTip(this.GeneralExceptionsRule_ComboBox, "Select the rule to route documents to when errors occur that are not handled by a" +
        "ny other exceptions rule");
            // 
            // GeneralExceptionsRule_Label
            // 
            this.GeneralExceptionsRule_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.GeneralExceptionsRule_Label.AutoSize = true;
            this.GeneralExceptionsRule_Label.Location = new System.Drawing.Point(4, 8);
            this.GeneralExceptionsRule_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.GeneralExceptionsRule_Label.Name = "GeneralExceptionsRule_Label";
            this.GeneralExceptionsRule_Label.Size = new System.Drawing.Size(209, 22);
            this.GeneralExceptionsRule_Label.TabIndex = 6;
            this.GeneralExceptionsRule_Label.Text = "General Exceptions Rule";
            // 
            // UploadExceptionRules_ComboBox
            // 
            this.UploadExceptionRules_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UploadExceptionRules_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UploadExceptionRules_ComboBox.FormattingEnabled = true;
            this.UploadExceptionRules_ComboBox.Location = new System.Drawing.Point(221, 80);
            this.UploadExceptionRules_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.UploadExceptionRules_ComboBox.MinimumSize = new System.Drawing.Size(283, 0);
            this.UploadExceptionRules_ComboBox.Name = "UploadExceptionRules_ComboBox";
            this.UploadExceptionRules_ComboBox.Size = new System.Drawing.Size(283, 30);
            this.UploadExceptionRules_ComboBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.UploadExceptionRules_ComboBox, "Select the rule to route Upload errors to");
            // 
            // UploadExceptionRule_Label
            // 
            this.UploadExceptionRule_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UploadExceptionRule_Label.AutoSize = true;
            this.UploadExceptionRule_Label.Location = new System.Drawing.Point(4, 84);
            this.UploadExceptionRule_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.UploadExceptionRule_Label.Name = "UploadExceptionRule_Label";
            this.UploadExceptionRule_Label.Size = new System.Drawing.Size(202, 22);
            this.UploadExceptionRule_Label.TabIndex = 2;
            this.UploadExceptionRule_Label.Text = "Upload Exceptions Rule";
            // 
            // KfiExceptionRule_Label
            // 
            this.KfiExceptionRule_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.KfiExceptionRule_Label.AutoSize = true;
            this.KfiExceptionRule_Label.Location = new System.Drawing.Point(4, 46);
            this.KfiExceptionRule_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.KfiExceptionRule_Label.Name = "KfiExceptionRule_Label";
            this.KfiExceptionRule_Label.Size = new System.Drawing.Size(172, 22);
            this.KfiExceptionRule_Label.TabIndex = 0;
            this.KfiExceptionRule_Label.Text = "KFI Exceptions Rule";
            // 
            // KfiExceptionRules_ComboBox
            // 
            this.KfiExceptionRules_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.KfiExceptionRules_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.KfiExceptionRules_ComboBox.FormattingEnabled = true;
            this.KfiExceptionRules_ComboBox.Location = new System.Drawing.Point(221, 42);
            this.KfiExceptionRules_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.KfiExceptionRules_ComboBox.MinimumSize = new System.Drawing.Size(283, 0);
            this.KfiExceptionRules_ComboBox.Name = "KfiExceptionRules_ComboBox";
            this.KfiExceptionRules_ComboBox.Size = new System.Drawing.Size(283, 30);
            this.KfiExceptionRules_ComboBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.KfiExceptionRules_ComboBox, "Select the rule to route KFI validation errors to");
            // 
            // Create_Label
            // 
            this.Create_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Create_Label.AutoSize = true;
            this.Create_Label.Location = new System.Drawing.Point(603, 46);
            this.Create_Label.Margin = new System.Windows.Forms.Padding(14, 0, 4, 0);
            this.Create_Label.Name = "Create_Label";
            this.Create_Label.Size = new System.Drawing.Size(64, 22);
            this.Create_Label.TabIndex = 4;
            this.Create_Label.Text = "Create";
            // 
            // KfiExceptionOutput_ComboBox
            // 
            this.KfiExceptionOutput_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.KfiExceptionOutput_ComboBox.FormattingEnabled = true;
            this.KfiExceptionOutput_ComboBox.Location = new System.Drawing.Point(675, 42);
            this.KfiExceptionOutput_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.KfiExceptionOutput_ComboBox.Name = "KfiExceptionOutput_ComboBox";
            this.KfiExceptionOutput_ComboBox.Size = new System.Drawing.Size(330, 30);
            this.KfiExceptionOutput_ComboBox.TabIndex = 5;
            // 
            // DisableAfterConsecutiveErrorCount_OINumericUpDown
            // 
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.Location = new System.Drawing.Point(575, 120);
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.Margin = new System.Windows.Forms.Padding(6);
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.MinimumSize = new System.Drawing.Size(90, 0);
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.Name = "DisableAfterConsecutiveErrorCount_OINumericUpDown";
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.Size = new System.Drawing.Size(90, 28);
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.TabIndex = 9;
            this.DisableAfterConsecutiveErrorCount_OINumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Main_ToolTip.SetToolTip(this.DisableAfterConsecutiveErrorCount_OINumericUpDown, "Disable this Route after the count of consecutive Upload exceptions has been rea" +
        "ched (use 0 to keep enabled despite exceptions)");
            // 
            // DisablingEmailAddresses_Label
            // 
            this.DisablingEmailAddresses_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.DisablingEmailAddresses_Label.AutoSize = true;
            this.DisablingEmailAddresses_Label.Location = new System.Drawing.Point(176, 195);
            this.DisablingEmailAddresses_Label.Margin = new System.Windows.Forms.Padding(14, 0, 4, 0);
            this.DisablingEmailAddresses_Label.Name = "DisablingEmailAddresses_Label";
            this.DisablingEmailAddresses_Label.Size = new System.Drawing.Size(37, 22);
            this.DisablingEmailAddresses_Label.TabIndex = 11;
            this.DisablingEmailAddresses_Label.Text = "To:";
            // 
            // DisablingEmailAddresses_TextBox
            // 
            this.DisablingEmailAddresses_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ExceptionRules_TableLayoutPanel.SetColumnSpan(this.DisablingEmailAddresses_TextBox, 3);
            this.DisablingEmailAddresses_TextBox.Location = new System.Drawing.Point(221, 192);
            this.DisablingEmailAddresses_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.DisablingEmailAddresses_TextBox.Name = "DisablingEmailAddresses_TextBox";
            this.DisablingEmailAddresses_TextBox.Size = new System.Drawing.Size(784, 28);
            this.DisablingEmailAddresses_TextBox.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.DisablingEmailAddresses_TextBox, "Semi-colon \';\' separated list of Email Addresses to notify when the Route is disa" +
        "bled due to errors");
            // 
            // DisablingEmailSubject_Label
            // 
            this.DisablingEmailSubject_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.DisablingEmailSubject_Label.AutoSize = true;
            this.DisablingEmailSubject_Label.Location = new System.Drawing.Point(138, 231);
            this.DisablingEmailSubject_Label.Margin = new System.Windows.Forms.Padding(14, 0, 4, 0);
            this.DisablingEmailSubject_Label.Name = "DisablingEmailSubject_Label";
            this.DisablingEmailSubject_Label.Size = new System.Drawing.Size(75, 22);
            this.DisablingEmailSubject_Label.TabIndex = 13;
            this.DisablingEmailSubject_Label.Text = "Subject:";
            // 
            // DisablingEmailMessage_Label
            // 
            this.DisablingEmailMessage_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.DisablingEmailMessage_Label.AutoSize = true;
            this.DisablingEmailMessage_Label.Location = new System.Drawing.Point(126, 267);
            this.DisablingEmailMessage_Label.Margin = new System.Windows.Forms.Padding(14, 0, 4, 0);
            this.DisablingEmailMessage_Label.Name = "DisablingEmailMessage_Label";
            this.DisablingEmailMessage_Label.Size = new System.Drawing.Size(87, 22);
            this.DisablingEmailMessage_Label.TabIndex = 14;
            this.DisablingEmailMessage_Label.Text = "Message:";
            // 
            // DisablingEmailSubject_TextBox
            // 
            this.DisablingEmailSubject_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ExceptionRules_TableLayoutPanel.SetColumnSpan(this.DisablingEmailSubject_TextBox, 3);
            this.DisablingEmailSubject_TextBox.Location = new System.Drawing.Point(221, 228);
            this.DisablingEmailSubject_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.DisablingEmailSubject_TextBox.Name = "DisablingEmailSubject_TextBox";
            this.DisablingEmailSubject_TextBox.Size = new System.Drawing.Size(784, 28);
            this.DisablingEmailSubject_TextBox.TabIndex = 15;
            this.Main_ToolTip.SetToolTip(this.DisablingEmailSubject_TextBox, "Custom subject to use for the notification emails (leave blank to use the default" +
        " subject)");
            // 
            // DisablingEmailMessage_TextBox
            // 
            this.DisablingEmailMessage_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ExceptionRules_TableLayoutPanel.SetColumnSpan(this.DisablingEmailMessage_TextBox, 3);
            this.DisablingEmailMessage_TextBox.Location = new System.Drawing.Point(221, 264);
            this.DisablingEmailMessage_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.DisablingEmailMessage_TextBox.Name = "DisablingEmailMessage_TextBox";
            this.DisablingEmailMessage_TextBox.Size = new System.Drawing.Size(784, 28);
            this.DisablingEmailMessage_TextBox.TabIndex = 16;
            this.Main_ToolTip.SetToolTip(this.DisablingEmailMessage_TextBox, "Custom message body to use for the notification emails (leave blank to use the de" +
        "fault message body)");
            // 
            // DisablingSendEmail_CheckBox
            // 
            this.DisablingSendEmail_CheckBox.AutoSize = true;
            this.DisablingSendEmail_CheckBox.Location = new System.Drawing.Point(221, 158);
            this.DisablingSendEmail_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.DisablingSendEmail_CheckBox.Name = "DisablingSendEmail_CheckBox";
            this.DisablingSendEmail_CheckBox.Size = new System.Drawing.Size(221, 26);
            this.DisablingSendEmail_CheckBox.TabIndex = 10;
            this.DisablingSendEmail_CheckBox.Text = "Send Email Notification";
            this.Main_ToolTip.SetToolTip(this.DisablingSendEmail_CheckBox, "Send an email notification when the Route is disabled due to errors");
            this.DisablingSendEmail_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ErrorFileNaming_FlowLayoutPanel
            // 
            this.ErrorFileNaming_FlowLayoutPanel.AutoSize = true;
            this.ErrorFileNaming_FlowLayoutPanel.Controls.Add(this.ErrorFileNaming_Label);
            this.ErrorFileNaming_FlowLayoutPanel.Controls.Add(this.ErrorFileNaming_ComboBox);
            this.ErrorFileNaming_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ErrorFileNaming_FlowLayoutPanel.Location = new System.Drawing.Point(4, 120);
            this.ErrorFileNaming_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.ErrorFileNaming_FlowLayoutPanel.Name = "ErrorFileNaming_FlowLayoutPanel";
            this.ErrorFileNaming_FlowLayoutPanel.Size = new System.Drawing.Size(1196, 38);
            this.ErrorFileNaming_FlowLayoutPanel.TabIndex = 2;
            // 
            // ErrorFileNaming_Label
            // 
            this.ErrorFileNaming_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorFileNaming_Label.AutoSize = true;
            this.ErrorFileNaming_Label.Location = new System.Drawing.Point(4, 8);
            this.ErrorFileNaming_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ErrorFileNaming_Label.Name = "ErrorFileNaming_Label";
            this.ErrorFileNaming_Label.Size = new System.Drawing.Size(150, 22);
            this.ErrorFileNaming_Label.TabIndex = 0;
            this.ErrorFileNaming_Label.Text = "Error File Naming";
            // 
            // ErrorFileNaming_ComboBox
            // 
            this.ErrorFileNaming_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ErrorFileNaming_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ErrorFileNaming_ComboBox.FormattingEnabled = true;
            this.ErrorFileNaming_ComboBox.Location = new System.Drawing.Point(162, 4);
            this.ErrorFileNaming_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.ErrorFileNaming_ComboBox.Name = "ErrorFileNaming_ComboBox";
            this.ErrorFileNaming_ComboBox.Size = new System.Drawing.Size(548, 30);
            this.ErrorFileNaming_ComboBox.TabIndex = 1;
            // 
            // Cascading_TabPage
            // 
            this.Cascading_TabPage.Controls.Add(this.CascadeRoute_GroupBox);
            this.Cascading_TabPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cascading_TabPage.Location = new System.Drawing.Point(4, 22);
            this.Cascading_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.Cascading_TabPage.Name = "Cascading_TabPage";
            this.Cascading_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.Cascading_TabPage.Size = new System.Drawing.Size(1220, 714);
            this.Cascading_TabPage.TabIndex = 6;
            this.Cascading_TabPage.Text = "Cascading";
            this.Cascading_TabPage.UseVisualStyleBackColor = true;
            // 
            // CascadeRoute_GroupBox
            // 
            this.CascadeRoute_GroupBox.Controls.Add(this.CascadeRoute_TableLayoutPanel);
            this.CascadeRoute_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CascadeRoute_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.CascadeRoute_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.CascadeRoute_GroupBox.Name = "CascadeRoute_GroupBox";
            this.CascadeRoute_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.CascadeRoute_GroupBox.Size = new System.Drawing.Size(1212, 706);
            this.CascadeRoute_GroupBox.TabIndex = 0;
            this.CascadeRoute_GroupBox.TabStop = false;
            this.CascadeRoute_GroupBox.Text = "Cascade Route";
            // 
            // CascadeRoute_TableLayoutPanel
            // 
            this.CascadeRoute_TableLayoutPanel.AutoSize = true;
            this.CascadeRoute_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CascadeRoute_TableLayoutPanel.ColumnCount = 2;
            this.CascadeRoute_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.CascadeRoute_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CascadeRoute_TableLayoutPanel.Controls.Add(this.InitialServiceRoute_CheckBox, 0, 2);
            this.CascadeRoute_TableLayoutPanel.Controls.Add(this.NextCascadedRoute_Label, 0, 0);
            this.CascadeRoute_TableLayoutPanel.Controls.Add(this.DoxLimit_TableLayoutPanel, 0, 1);
            this.CascadeRoute_TableLayoutPanel.Controls.Add(this.SelectCascadeOrder_Button, 0, 3);
            this.CascadeRoute_TableLayoutPanel.Controls.Add(this.CascadedRoutes_ComboBox, 1, 0);
            this.CascadeRoute_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.CascadeRoute_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.CascadeRoute_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.CascadeRoute_TableLayoutPanel.Name = "CascadeRoute_TableLayoutPanel";
            this.CascadeRoute_TableLayoutPanel.RowCount = 4;
            this.CascadeRoute_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.CascadeRoute_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.CascadeRoute_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.CascadeRoute_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CascadeRoute_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.CascadeRoute_TableLayoutPanel.Size = new System.Drawing.Size(1204, 161);
            this.CascadeRoute_TableLayoutPanel.TabIndex = 0;
            // 
            // InitialServiceRoute_CheckBox
            // 
            this.InitialServiceRoute_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.InitialServiceRoute_CheckBox.AutoSize = true;
            this.CascadeRoute_TableLayoutPanel.SetColumnSpan(this.InitialServiceRoute_CheckBox, 2);
            this.InitialServiceRoute_CheckBox.Location = new System.Drawing.Point(4, 78);
            this.InitialServiceRoute_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.InitialServiceRoute_CheckBox.Name = "InitialServiceRoute_CheckBox";
            this.InitialServiceRoute_CheckBox.Size = new System.Drawing.Size(215, 26);
            this.InitialServiceRoute_CheckBox.TabIndex = 3;
            this.InitialServiceRoute_CheckBox.Text = "Primary Service Route";
            this.Main_ToolTip.SetToolTip(this.InitialServiceRoute_CheckBox, "Switch to this Route when the Routing service starts");
            this.InitialServiceRoute_CheckBox.UseVisualStyleBackColor = true;
            this.InitialServiceRoute_CheckBox.CheckedChanged += new System.EventHandler(this.InitialServiceRoute_CheckBox_CheckedChanged);
            // 
            // NextCascadedRoute_Label
            // 
            this.NextCascadedRoute_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NextCascadedRoute_Label.AutoSize = true;
            this.NextCascadedRoute_Label.Location = new System.Drawing.Point(4, 8);
            this.NextCascadedRoute_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.NextCascadedRoute_Label.Name = "NextCascadedRoute_Label";
            this.NextCascadedRoute_Label.Size = new System.Drawing.Size(256, 22);
            this.NextCascadedRoute_Label.TabIndex = 0;
            this.NextCascadedRoute_Label.Text = "Run The Following Route Next";
            // 
            // DoxLimit_TableLayoutPanel
            // 
            this.DoxLimit_TableLayoutPanel.AutoSize = true;
            this.DoxLimit_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DoxLimit_TableLayoutPanel.ColumnCount = 2;
            this.DoxLimit_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.DoxLimit_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.DoxLimit_TableLayoutPanel.Controls.Add(this.ImportDocumentLimit_Textbox, 1, 0);
            this.DoxLimit_TableLayoutPanel.Controls.Add(this.ImportDocumentLimit_Label, 0, 0);
            this.DoxLimit_TableLayoutPanel.Location = new System.Drawing.Point(0, 38);
            this.DoxLimit_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.DoxLimit_TableLayoutPanel.Name = "DoxLimit_TableLayoutPanel";
            this.DoxLimit_TableLayoutPanel.RowCount = 1;
            this.DoxLimit_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.DoxLimit_TableLayoutPanel.Size = new System.Drawing.Size(209, 36);
            this.DoxLimit_TableLayoutPanel.TabIndex = 2;
            // 
            // ImportDocumentLimit_Textbox
            // 
            this.ImportDocumentLimit_Textbox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportDocumentLimit_Textbox.Location = new System.Drawing.Point(96, 4);
            this.ImportDocumentLimit_Textbox.Margin = new System.Windows.Forms.Padding(4);
            this.ImportDocumentLimit_Textbox.Name = "ImportDocumentLimit_Textbox";
            this.ImportDocumentLimit_Textbox.Size = new System.Drawing.Size(109, 28);
            this.ImportDocumentLimit_Textbox.TabIndex = 1;
            this.ImportDocumentLimit_Textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Main_ToolTip.SetToolTip(this.ImportDocumentLimit_Textbox, "Switch to the next cascaded route after N documents (0 = when no more documents i" +
        "n import folder, or after N documents have been processed)");
            this.ImportDocumentLimit_Textbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ImportDocumentLimit_Textbox_KeyPress);
            // 
            // ImportDocumentLimit_Label
            // 
            this.ImportDocumentLimit_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ImportDocumentLimit_Label.AutoSize = true;
            this.ImportDocumentLimit_Label.Location = new System.Drawing.Point(4, 7);
            this.ImportDocumentLimit_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ImportDocumentLimit_Label.Name = "ImportDocumentLimit_Label";
            this.ImportDocumentLimit_Label.Size = new System.Drawing.Size(84, 22);
            this.ImportDocumentLimit_Label.TabIndex = 0;
            this.ImportDocumentLimit_Label.Text = "Doc Limit";
            this.Main_ToolTip.SetToolTip(this.ImportDocumentLimit_Label, "Switch to the next cascaded route after N documents (0 = when no more documents i" +
        "n import folder, or after N documents have been processed)");
            // 
            // SelectCascadeOrder_Button
            // 
            this.SelectCascadeOrder_Button.AutoSize = true;
            this.SelectCascadeOrder_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SelectCascadeOrder_Button.Location = new System.Drawing.Point(4, 112);
            this.SelectCascadeOrder_Button.Margin = new System.Windows.Forms.Padding(4);
            this.SelectCascadeOrder_Button.MinimumSize = new System.Drawing.Size(135, 45);
            this.SelectCascadeOrder_Button.Name = "SelectCascadeOrder_Button";
            this.SelectCascadeOrder_Button.Size = new System.Drawing.Size(135, 45);
            this.SelectCascadeOrder_Button.TabIndex = 4;
            this.SelectCascadeOrder_Button.Text = "Select Order";
            this.SelectCascadeOrder_Button.UseVisualStyleBackColor = true;
            this.SelectCascadeOrder_Button.Click += new System.EventHandler(this.SelectCascadeOrder_Button_Click);
            // 
            // CascadedRoutes_ComboBox
            // 
            this.CascadedRoutes_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.CascadedRoutes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CascadedRoutes_ComboBox.FormattingEnabled = true;
            this.CascadedRoutes_ComboBox.Location = new System.Drawing.Point(268, 4);
            this.CascadedRoutes_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.CascadedRoutes_ComboBox.MinimumSize = new System.Drawing.Size(283, 0);
            this.CascadedRoutes_ComboBox.Name = "CascadedRoutes_ComboBox";
            this.CascadedRoutes_ComboBox.Size = new System.Drawing.Size(932, 30);
            this.CascadedRoutes_ComboBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.CascadedRoutes_ComboBox, "Select a route type from this list");
            this.CascadedRoutes_ComboBox.SelectedIndexChanged += new System.EventHandler(this.CascadedRoutes_ComboBox_SelectedIndexChanged);
            this.CascadedRoutes_ComboBox.TextChanged += new System.EventHandler(this.CascadedRoutes_ComboBox_TextChanged);
            // 
            // Processing_TabPage
            // 
            this.Processing_TabPage.Controls.Add(this.ProcessingDisplay_GroupBox);
            this.Processing_TabPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Processing_TabPage.Location = new System.Drawing.Point(4, 22);
            this.Processing_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.Processing_TabPage.Name = "Processing_TabPage";
            this.Processing_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.Processing_TabPage.Size = new System.Drawing.Size(1220, 714);
            this.Processing_TabPage.TabIndex = 7;
            this.Processing_TabPage.Text = "Processing";
            this.Processing_TabPage.UseVisualStyleBackColor = true;
            // 
            // ProcessingDisplay_GroupBox
            // 
            this.ProcessingDisplay_GroupBox.Controls.Add(this.ProcessingDisplay_TableLayoutPanel);
            this.ProcessingDisplay_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProcessingDisplay_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.ProcessingDisplay_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.ProcessingDisplay_GroupBox.Name = "ProcessingDisplay_GroupBox";
            this.ProcessingDisplay_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.ProcessingDisplay_GroupBox.Size = new System.Drawing.Size(1212, 706);
            this.ProcessingDisplay_GroupBox.TabIndex = 0;
            this.ProcessingDisplay_GroupBox.TabStop = false;
            this.ProcessingDisplay_GroupBox.Text = "Processing Display";
            // 
            // ProcessingDisplay_TableLayoutPanel
            // 
            this.ProcessingDisplay_TableLayoutPanel.ColumnCount = 2;
            this.ProcessingDisplay_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ProcessingDisplay_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ProcessingDisplay_TableLayoutPanel.Controls.Add(this.OcrOutput_TextBox, 0, 1);
            this.ProcessingDisplay_TableLayoutPanel.Controls.Add(this.ProcessedHistory_GroupBox, 0, 0);
            this.ProcessingDisplay_TableLayoutPanel.Controls.Add(this.PicImage_ImageXView, 1, 0);
            this.ProcessingDisplay_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProcessingDisplay_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.ProcessingDisplay_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.ProcessingDisplay_TableLayoutPanel.Name = "ProcessingDisplay_TableLayoutPanel";
            this.ProcessingDisplay_TableLayoutPanel.RowCount = 2;
            this.ProcessingDisplay_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ProcessingDisplay_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ProcessingDisplay_TableLayoutPanel.Size = new System.Drawing.Size(1204, 677);
            this.ProcessingDisplay_TableLayoutPanel.TabIndex = 0;
            // 
            // OcrOutput_TextBox
            // 
            this.OcrOutput_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OcrOutput_TextBox.Location = new System.Drawing.Point(4, 221);
            this.OcrOutput_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.OcrOutput_TextBox.Multiline = true;
            this.OcrOutput_TextBox.Name = "OcrOutput_TextBox";
            this.OcrOutput_TextBox.ReadOnly = true;
            this.OcrOutput_TextBox.Size = new System.Drawing.Size(594, 452);
            this.OcrOutput_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.OcrOutput_TextBox, "The OCR Output text is displayed in this frame");
            // 
            // ProcessedHistory_GroupBox
            // 
            this.ProcessedHistory_GroupBox.AutoSize = true;
            this.ProcessedHistory_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ProcessedHistory_GroupBox.Controls.Add(this.ProcessingHistory_TableLayoutPanel);
            this.ProcessedHistory_GroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.ProcessedHistory_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.ProcessedHistory_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.ProcessedHistory_GroupBox.Name = "ProcessedHistory_GroupBox";
            this.ProcessedHistory_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.ProcessedHistory_GroupBox.Size = new System.Drawing.Size(594, 209);
            this.ProcessedHistory_GroupBox.TabIndex = 0;
            this.ProcessedHistory_GroupBox.TabStop = false;
            this.ProcessedHistory_GroupBox.Text = "Processing History";
            // 
            // ProcessingHistory_TableLayoutPanel
            // 
            this.ProcessingHistory_TableLayoutPanel.AutoSize = true;
            this.ProcessingHistory_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ProcessingHistory_TableLayoutPanel.ColumnCount = 2;
            this.ProcessingHistory_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.ProcessingHistory_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.ProcessingHistory_TableLayoutPanel.Controls.Add(this.Routed_TableLayoutPanel, 0, 0);
            this.ProcessingHistory_TableLayoutPanel.Controls.Add(this.MatchedByRule_TableLayoutPanel, 0, 2);
            this.ProcessingHistory_TableLayoutPanel.Controls.Add(this.Since_TableLayoutPanel, 1, 0);
            this.ProcessingHistory_TableLayoutPanel.Controls.Add(this.FileName_TextBox, 0, 1);
            this.ProcessingHistory_TableLayoutPanel.Controls.Add(this.ScheduleInformation_Label, 0, 3);
            this.ProcessingHistory_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ProcessingHistory_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.ProcessingHistory_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.ProcessingHistory_TableLayoutPanel.Name = "ProcessingHistory_TableLayoutPanel";
            this.ProcessingHistory_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(9);
            this.ProcessingHistory_TableLayoutPanel.RowCount = 4;
            this.ProcessingHistory_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ProcessingHistory_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ProcessingHistory_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ProcessingHistory_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ProcessingHistory_TableLayoutPanel.Size = new System.Drawing.Size(586, 180);
            this.ProcessingHistory_TableLayoutPanel.TabIndex = 0;
            // 
            // Routed_TableLayoutPanel
            // 
            this.Routed_TableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.Routed_TableLayoutPanel.AutoSize = true;
            this.Routed_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Routed_TableLayoutPanel.ColumnCount = 2;
            this.Routed_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.Routed_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Routed_TableLayoutPanel.Controls.Add(this.RouteCount_Label, 0, 0);
            this.Routed_TableLayoutPanel.Controls.Add(this.RouteCountValue_Label, 1, 0);
            this.Routed_TableLayoutPanel.Location = new System.Drawing.Point(9, 9);
            this.Routed_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.Routed_TableLayoutPanel.Name = "Routed_TableLayoutPanel";
            this.Routed_TableLayoutPanel.RowCount = 1;
            this.Routed_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Routed_TableLayoutPanel.Size = new System.Drawing.Size(198, 22);
            this.Routed_TableLayoutPanel.TabIndex = 6;
            // 
            // RouteCount_Label
            // 
            this.RouteCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RouteCount_Label.AutoSize = true;
            this.RouteCount_Label.Location = new System.Drawing.Point(0, 0);
            this.RouteCount_Label.Margin = new System.Windows.Forms.Padding(0);
            this.RouteCount_Label.Name = "RouteCount_Label";
            this.RouteCount_Label.Size = new System.Drawing.Size(73, 22);
            this.RouteCount_Label.TabIndex = 0;
        }
    }
}
