/*
 * Lays out the integration and exception tabs, the profile menus and the form itself, then resumes
 * layout and ends initialization on the form's containers.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiField_Form
    {
        private void InitializeComponentPart14()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiField_Form));
            this.Action_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Action_TabPage.Name = "Action_TabPage";
            this.Action_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Action_TabPage.Size = new System.Drawing.Size(782, 565);
            this.Action_TabPage.TabIndex = 21;
            this.Action_TabPage.Text = "Action";
            this.Action_TabPage.UseVisualStyleBackColor = true;
            // 
            // AlternativeEDRMS_TabPage
            // 
            this.AlternativeEDRMS_TabPage.Controls.Add(this.EDRMS_TableLayoutPanel);
            this.AlternativeEDRMS_TabPage.Location = new System.Drawing.Point(4, 24);
            this.AlternativeEDRMS_TabPage.Name = "AlternativeEDRMS_TabPage";
            this.AlternativeEDRMS_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.AlternativeEDRMS_TabPage.Size = new System.Drawing.Size(782, 565);
            this.AlternativeEDRMS_TabPage.TabIndex = 18;
            this.AlternativeEDRMS_TabPage.Text = "Integration";
            this.AlternativeEDRMS_TabPage.UseVisualStyleBackColor = true;
            // 
            // EDRMS_TableLayoutPanel
            // 
            this.EDRMS_TableLayoutPanel.AutoSize = true;
            this.EDRMS_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EDRMS_TableLayoutPanel.ColumnCount = 2;
            this.EDRMS_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.EDRMS_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.EDRMS_TableLayoutPanel.Controls.Add(this.PrimaryEDRMSName_Label, 1, 0);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.ConnectionSettings_GroupBox, 0, 2);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.PrimaryEDRMS_Label, 0, 0);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.AlternativeEDRMS_Label, 0, 1);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.AlternativeEDRMS_ComboBox, 1, 1);
            this.EDRMS_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EDRMS_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.EDRMS_TableLayoutPanel.Name = "EDRMS_TableLayoutPanel";
            this.EDRMS_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            this.EDRMS_TableLayoutPanel.RowCount = 3;
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.EDRMS_TableLayoutPanel.Size = new System.Drawing.Size(776, 559);
            this.EDRMS_TableLayoutPanel.TabIndex = 0;
            // 
            // PrimaryEDRMSName_Label
            // 
            this.PrimaryEDRMSName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PrimaryEDRMSName_Label.AutoSize = true;
            this.PrimaryEDRMSName_Label.Location = new System.Drawing.Point(130, 3);
            this.PrimaryEDRMSName_Label.Margin = new System.Windows.Forms.Padding(0);
            this.PrimaryEDRMSName_Label.Name = "PrimaryEDRMSName_Label";
            this.PrimaryEDRMSName_Label.Size = new System.Drawing.Size(45, 15);
            this.PrimaryEDRMSName_Label.TabIndex = 8;
            this.PrimaryEDRMSName_Label.Text = "(None)";
            // 
            // ConnectionSettings_GroupBox
            // 
            this.ConnectionSettings_GroupBox.AutoSize = true;
            this.ConnectionSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EDRMS_TableLayoutPanel.SetColumnSpan(this.ConnectionSettings_GroupBox, 2);
            this.ConnectionSettings_GroupBox.Controls.Add(this.ConnectionSettings_PropertyGrid);
            this.ConnectionSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionSettings_GroupBox.Location = new System.Drawing.Point(6, 50);
            this.ConnectionSettings_GroupBox.Name = "ConnectionSettings_GroupBox";
            this.ConnectionSettings_GroupBox.Size = new System.Drawing.Size(764, 503);
            this.ConnectionSettings_GroupBox.TabIndex = 3;
            this.ConnectionSettings_GroupBox.TabStop = false;
            this.ConnectionSettings_GroupBox.Text = "Connection Settings";
            // 
            // ConnectionSettings_PropertyGrid
            // 
            this.ConnectionSettings_PropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionSettings_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
            this.ConnectionSettings_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
            this.ConnectionSettings_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(111)))), ((int)(((byte)(100)))));
            this.ConnectionSettings_PropertyGrid.Location = new System.Drawing.Point(3, 17);
            this.ConnectionSettings_PropertyGrid.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ConnectionSettings_PropertyGrid.Name = "ConnectionSettings_PropertyGrid";
            this.ConnectionSettings_PropertyGrid.ShowTooltipPopup = false;
            this.ConnectionSettings_PropertyGrid.Size = new System.Drawing.Size(758, 483);
            this.ConnectionSettings_PropertyGrid.TabIndex = 0;
            this.ConnectionSettings_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(this.ConnectionSettings_PropertyGrid_PropertyBrowsing);
            this.ConnectionSettings_PropertyGrid.PropertyChanging += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangingHandler(this.ConnectionSettings_PropertyGrid_PropertyChanging);
            this.ConnectionSettings_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(this.ConnectionSettings_PropertyGrid_PropertyChanged);
            // 
            // PrimaryEDRMS_Label
            // 
            this.PrimaryEDRMS_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PrimaryEDRMS_Label.AutoSize = true;
            this.PrimaryEDRMS_Label.Location = new System.Drawing.Point(3, 3);
            this.PrimaryEDRMS_Label.Margin = new System.Windows.Forms.Padding(0);
            this.PrimaryEDRMS_Label.Name = "PrimaryEDRMS_Label";
            this.PrimaryEDRMS_Label.Size = new System.Drawing.Size(113, 15);
            this.PrimaryEDRMS_Label.TabIndex = 4;
            this.PrimaryEDRMS_Label.Text = "Primary Integration:";
            // 
            // AlternativeEDRMS_Label
            // 
            this.AlternativeEDRMS_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AlternativeEDRMS_Label.AutoSize = true;
            this.AlternativeEDRMS_Label.Location = new System.Drawing.Point(3, 25);
            this.AlternativeEDRMS_Label.Margin = new System.Windows.Forms.Padding(0);
            this.AlternativeEDRMS_Label.Name = "AlternativeEDRMS_Label";
            this.AlternativeEDRMS_Label.Size = new System.Drawing.Size(127, 15);
            this.AlternativeEDRMS_Label.TabIndex = 5;
            this.AlternativeEDRMS_Label.Text = "Alternative Integration:";
            // 
            // AlternativeEDRMS_ComboBox
            // 
            this.AlternativeEDRMS_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AlternativeEDRMS_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AlternativeEDRMS_ComboBox.FormattingEnabled = true;
            this.AlternativeEDRMS_ComboBox.Location = new System.Drawing.Point(133, 21);
            this.AlternativeEDRMS_ComboBox.MinimumSize = new System.Drawing.Size(150, 0);
            this.AlternativeEDRMS_ComboBox.Name = "AlternativeEDRMS_ComboBox";
            this.AlternativeEDRMS_ComboBox.Size = new System.Drawing.Size(150, 23);
            this.AlternativeEDRMS_ComboBox.TabIndex = 7;
            this.AlternativeEDRMS_ComboBox.SelectedIndexChanged += new System.EventHandler(this.AlternativeEDRMS_ComboBox_SelectedIndexChanged);
            // 
            // Exception_TabPage
            // 
            this.Exception_TabPage.Controls.Add(this.Exceptions_GroupBox);
            this.Exception_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Exception_TabPage.Name = "Exception_TabPage";
            this.Exception_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Exception_TabPage.Size = new System.Drawing.Size(782, 565);
            this.Exception_TabPage.TabIndex = 20;
            this.Exception_TabPage.Text = "Exception";
            this.Exception_TabPage.UseVisualStyleBackColor = true;
            // 
            // Exceptions_GroupBox
            // 
            this.Exceptions_GroupBox.Controls.Add(this.Exceptions_TableLayoutPanel);
            this.Exceptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Exceptions_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.Exceptions_GroupBox.Name = "Exceptions_GroupBox";
            this.Exceptions_GroupBox.Size = new System.Drawing.Size(776, 559);
            this.Exceptions_GroupBox.TabIndex = 0;
            this.Exceptions_GroupBox.TabStop = false;
            this.Exceptions_GroupBox.Text = "Exception";
            // 
            // Exceptions_TableLayoutPanel
            // 
            this.Exceptions_TableLayoutPanel.AutoSize = true;
            this.Exceptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Exceptions_TableLayoutPanel.ColumnCount = 5;
            this.Exceptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Exceptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Exceptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Exceptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Exceptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Exceptions_TableLayoutPanel.Controls.Add(this.BrowseForExceptionFolder_Button, 3, 1);
            this.Exceptions_TableLayoutPanel.Controls.Add(this.ExceptionFolder_TextBox, 2, 1);
            this.Exceptions_TableLayoutPanel.Controls.Add(this.ExceptionFolder_Label, 1, 1);
            this.Exceptions_TableLayoutPanel.Controls.Add(this.SendToExceptions_CheckBox, 0, 0);
            this.Exceptions_TableLayoutPanel.Controls.Add(this.ExceptionOutputFiles_ComboBox, 2, 3);
            this.Exceptions_TableLayoutPanel.Controls.Add(this.ExceptionOutputFiles_Label, 1, 3);
            this.Exceptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.Exceptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Exceptions_TableLayoutPanel.Name = "Exceptions_TableLayoutPanel";
            this.Exceptions_TableLayoutPanel.RowCount = 4;
            this.Exceptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Exceptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Exceptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Exceptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Exceptions_TableLayoutPanel.Size = new System.Drawing.Size(770, 84);
            this.Exceptions_TableLayoutPanel.TabIndex = 0;
            // 
            // BrowseForExceptionFolder_Button
            // 
            this.BrowseForExceptionFolder_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BrowseForExceptionFolder_Button.Location = new System.Drawing.Point(743, 28);
            this.BrowseForExceptionFolder_Button.MinimumSize = new System.Drawing.Size(24, 24);
            this.BrowseForExceptionFolder_Button.Name = "BrowseForExceptionFolder_Button";
            this.BrowseForExceptionFolder_Button.Size = new System.Drawing.Size(24, 24);
            this.BrowseForExceptionFolder_Button.TabIndex = 2;
            this.BrowseForExceptionFolder_Button.Text = "...";
            this.BrowseForExceptionFolder_Button.UseVisualStyleBackColor = true;
            this.BrowseForExceptionFolder_Button.Click += new System.EventHandler(this.BrowseForExceptionFolder_Button_Click);
            // 
            // ExceptionFolder_TextBox
            // 
            this.ExceptionFolder_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ExceptionFolder_TextBox.Location = new System.Drawing.Point(127, 29);
            this.ExceptionFolder_TextBox.MinimumSize = new System.Drawing.Size(300, 21);
            this.ExceptionFolder_TextBox.Name = "ExceptionFolder_TextBox";
            this.ExceptionFolder_TextBox.Size = new System.Drawing.Size(610, 21);
            this.ExceptionFolder_TextBox.TabIndex = 1;
            // 
            // ExceptionFolder_Label
            // 
            this.ExceptionFolder_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ExceptionFolder_Label.AutoSize = true;
            this.ExceptionFolder_Label.Location = new System.Drawing.Point(23, 32);
            this.ExceptionFolder_Label.Name = "ExceptionFolder_Label";
            this.ExceptionFolder_Label.Size = new System.Drawing.Size(98, 15);
            this.ExceptionFolder_Label.TabIndex = 0;
            this.ExceptionFolder_Label.Text = "Exception folder:";
            // 
            // SendToExceptions_CheckBox
            // 
            this.SendToExceptions_CheckBox.AutoSize = true;
            this.Exceptions_TableLayoutPanel.SetColumnSpan(this.SendToExceptions_CheckBox, 4);
            this.SendToExceptions_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.SendToExceptions_CheckBox.Name = "SendToExceptions_CheckBox";
            this.SendToExceptions_CheckBox.Size = new System.Drawing.Size(138, 19);
            this.SendToExceptions_CheckBox.TabIndex = 16;
            this.SendToExceptions_CheckBox.Text = "Send To Exceptions:";
            this.SendToExceptions_CheckBox.UseVisualStyleBackColor = true;
            this.SendToExceptions_CheckBox.CheckedChanged += new System.EventHandler(this.SendToExceptions_CheckBox_CheckedChanged);
            // 
            // ExceptionOutputFiles_ComboBox
            // 
            this.ExceptionOutputFiles_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExceptionOutputFiles_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ExceptionOutputFiles_ComboBox.FormattingEnabled = true;
            this.ExceptionOutputFiles_ComboBox.Location = new System.Drawing.Point(127, 58);
            this.ExceptionOutputFiles_ComboBox.MinimumSize = new System.Drawing.Size(200, 0);
            this.ExceptionOutputFiles_ComboBox.Name = "ExceptionOutputFiles_ComboBox";
            this.ExceptionOutputFiles_ComboBox.Size = new System.Drawing.Size(200, 23);
            this.ExceptionOutputFiles_ComboBox.TabIndex = 17;
            // 
            // ExceptionOutputFiles_Label
            // 
            this.ExceptionOutputFiles_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExceptionOutputFiles_Label.AutoSize = true;
            this.ExceptionOutputFiles_Label.Location = new System.Drawing.Point(23, 62);
            this.ExceptionOutputFiles_Label.Name = "ExceptionOutputFiles_Label";
            this.ExceptionOutputFiles_Label.Size = new System.Drawing.Size(71, 15);
            this.ExceptionOutputFiles_Label.TabIndex = 0;
            this.ExceptionOutputFiles_Label.Text = "Create files:";
            // 
            // GridProfiles_ContextMenuStrip
            // 
            this.GridProfiles_ContextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.GridProfiles_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CreateNewGridProfile_ToolStripMenuItem,
            this.DeleteGridProfile_ToolStripMenuItem,
            this.RefreshGridProfiles_ToolStripMenuItem,
            this.RenameGridProfile_ToolStripMenuItem});
            this.GridProfiles_ContextMenuStrip.Name = "GridProfiles_ContextMenuStrip";
            this.GridProfiles_ContextMenuStrip.Size = new System.Drawing.Size(173, 92);
            // 
            // CreateNewGridProfile_ToolStripMenuItem
            // 
            this.CreateNewGridProfile_ToolStripMenuItem.Name = "CreateNewGridProfile_ToolStripMenuItem";
            this.CreateNewGridProfile_ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.CreateNewGridProfile_ToolStripMenuItem.Text = "Create New Profile";
            this.CreateNewGridProfile_ToolStripMenuItem.ToolTipText = "Upload the current Line Items settings as a new profile to Authority Server.";
            // 
            // DeleteGridProfile_ToolStripMenuItem
            // 
            this.DeleteGridProfile_ToolStripMenuItem.Name = "DeleteGridProfile_ToolStripMenuItem";
            this.DeleteGridProfile_ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.DeleteGridProfile_ToolStripMenuItem.Text = "Delete Profile";
            this.DeleteGridProfile_ToolStripMenuItem.ToolTipText = "Delete profile on Authority Server.";
            // 
            // RefreshGridProfiles_ToolStripMenuItem
            // 
            this.RefreshGridProfiles_ToolStripMenuItem.Name = "RefreshGridProfiles_ToolStripMenuItem";
            this.RefreshGridProfiles_ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.RefreshGridProfiles_ToolStripMenuItem.Text = "Refresh List";
            this.RefreshGridProfiles_ToolStripMenuItem.ToolTipText = "Refresh the list of profiles on Authority Server.";
            // 
            // RenameGridProfile_ToolStripMenuItem
            // 
            this.RenameGridProfile_ToolStripMenuItem.Name = "RenameGridProfile_ToolStripMenuItem";
            this.RenameGridProfile_ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.RenameGridProfile_ToolStripMenuItem.Text = "Rename Profile";
            this.RenameGridProfile_ToolStripMenuItem.ToolTipText = "Renames the profile on Authority Server.";
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Main_TabControl, 0, 0);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(796, 641);
            this.Main_TableLayoutPanel.TabIndex = 2;
            // 
            // DiscoveryProfileSets_ContextMenuStrip
            // 
            this.DiscoveryProfileSets_ContextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.DiscoveryProfileSets_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CreateNewDiscoveryProfileSet_ToolStripMenuItem,
            this.DeleteDiscoveryProfileSet_ToolStripMenuItem,
            this.RefreshDiscoveryProfileSetList_ToolStripMenuItem,
            this.RenameDiscoveryProfileSet_ToolStripMenuItem});
            this.DiscoveryProfileSets_ContextMenuStrip.Name = "DiscoveryProfileSets_ContextMenuStrip";
            this.DiscoveryProfileSets_ContextMenuStrip.Size = new System.Drawing.Size(136, 92);
            // 
            // CreateNewDiscoveryProfileSet_ToolStripMenuItem
            // 
            this.CreateNewDiscoveryProfileSet_ToolStripMenuItem.Name = "CreateNewDiscoveryProfileSet_ToolStripMenuItem";
            this.CreateNewDiscoveryProfileSet_ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.CreateNewDiscoveryProfileSet_ToolStripMenuItem.Text = "Create New";
            // 
            // DeleteDiscoveryProfileSet_ToolStripMenuItem
            // 
            this.DeleteDiscoveryProfileSet_ToolStripMenuItem.Name = "DeleteDiscoveryProfileSet_ToolStripMenuItem";
            this.DeleteDiscoveryProfileSet_ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.DeleteDiscoveryProfileSet_ToolStripMenuItem.Text = "Delete";
            // 
            // RefreshDiscoveryProfileSetList_ToolStripMenuItem
            // 
            this.RefreshDiscoveryProfileSetList_ToolStripMenuItem.Name = "RefreshDiscoveryProfileSetList_ToolStripMenuItem";
            this.RefreshDiscoveryProfileSetList_ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.RefreshDiscoveryProfileSetList_ToolStripMenuItem.Text = "Refresh List";
            // 
            // RenameDiscoveryProfileSet_ToolStripMenuItem
            // 
            this.RenameDiscoveryProfileSet_ToolStripMenuItem.Name = "RenameDiscoveryProfileSet_ToolStripMenuItem";
            this.RenameDiscoveryProfileSet_ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.RenameDiscoveryProfileSet_ToolStripMenuItem.Text = "Rename";
            // 
            // KfiField_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(796, 641);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(812, 680);
            this.Name = "KfiField_Form";
            this.Text = "KFI Field Form";
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Test_TabPage.ResumeLayout(false);
            this.Test_TabPage.PerformLayout();
            this.Test_GroupBox.ResumeLayout(false);
            this.Test_TableLayoutPanel.ResumeLayout(false);
            this.Test_TableLayoutPanel.PerformLayout();
            this.RecognitionResult_TableLayoutPanel.ResumeLayout(false);
            this.RecognitionResult_TableLayoutPanel.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.Plugin_TabPage.ResumeLayout(false);
            this.Plugin_TabPage.PerformLayout();
            this.Plugin_GroupBox.ResumeLayout(false);
            this.Plugin_GroupBox.PerformLayout();
            this.Automation_TabPage.ResumeLayout(false);
            this.Automation_TabPage.PerformLayout();
            this.Automation_GroupBox.ResumeLayout(false);
            this.Automation_GroupBox.PerformLayout();
            this.AutomationSettings_TableLayoutPanel.ResumeLayout(false);
            this.AutomationSettings_TableLayoutPanel.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.FieldAction_GroupBox.ResumeLayout(false);
            this.FieldAction_GroupBox.PerformLayout();
            this.FieldAction_TableLayoutPanel.ResumeLayout(false);
            this.FieldAction_TableLayoutPanel.PerformLayout();
            this.HideAndSkipActions_GroupBox.ResumeLayout(false);
            this.ProcessOrSkipActions_GroupBox.ResumeLayout(false);
            this.ProcessOrSkipActions_TableLayoutPanel.ResumeLayout(false);
            this.Output_TabPage.ResumeLayout(false);
            this.Output_TabPage.PerformLayout();
            this.Output_TableLayoutPanel.ResumeLayout(false);
            this.Output_TableLayoutPanel.PerformLayout();
            this.OutputValue_GroupBox.ResumeLayout(false);
            this.OutputValue_GroupBox.PerformLayout();
            this.OutputValue_TableLayoutPanel.ResumeLayout(false);
            this.OutputValue_TableLayoutPanel.PerformLayout();
            this.ExecuteSQLStatement_GroupBox.ResumeLayout(false);
            this.ExecuteSQLStatement_GroupBox.PerformLayout();
            this.ExecuteSQLStatement_FlowLayoutPanel.ResumeLayout(false);
            this.ExecuteSQLStatement_FlowLayoutPanel.PerformLayout();
            this.UseOutputValue_GroupBox.ResumeLayout(false);
            this.UseOutputValue_GroupBox.PerformLayout();
            this.UseOutputValue_TableLayoutPanel.ResumeLayout(false);
            this.UseOutputValue_TableLayoutPanel.PerformLayout();
            this.WriteGlobalVariable_FlowLayoutPanel.ResumeLayout(false);
            this.WriteGlobalVariable_FlowLayoutPanel.PerformLayout();
            this.OutputOriginalFile_GroupBox.ResumeLayout(false);
            this.OutputOriginalFile_GroupBox.PerformLayout();
            this.OutputOriginalFile_TableLayoutPanel.ResumeLayout(false);
            this.OutputOriginalFile_TableLayoutPanel.PerformLayout();
            this.Processing_TabPage.ResumeLayout(false);
            this.InputValue_GroupBox.ResumeLayout(false);
            this.InputValue_GroupBox.PerformLayout();
            this.Processing_TableLayoutPanel.ResumeLayout(false);
            this.Processing_TableLayoutPanel.PerformLayout();
            this.EraseFieldValue_FlowLayoutPanel.ResumeLayout(false);
            this.EraseFieldValue_FlowLayoutPanel.PerformLayout();
            this.Checksum_FlowLayoutPanel.ResumeLayout(false);
            this.Checksum_FlowLayoutPanel.PerformLayout();
            this.ToolTipMessage_FlowLayoutPanel.ResumeLayout(false);
            this.ToolTipMessage_FlowLayoutPanel.PerformLayout();
            this.SetError_FlowLayoutPanel.ResumeLayout(false);
            this.SetError_FlowLayoutPanel.PerformLayout();
            this.Validation_FlowLayoutPanel.ResumeLayout(false);
            this.Validation_FlowLayoutPanel.PerformLayout();
            this.ReplaceTextUsingRegex_FlowLayoutPanel.ResumeLayout(false);
            this.ReplaceTextUsingRegex_FlowLayoutPanel.PerformLayout();
            this.ReplaceTextMatching_FlowLayoutPanel.ResumeLayout(false);
            this.ReplaceTextMatching_FlowLayoutPanel.PerformLayout();
            this.RemoveTheseCharacters_FlowLayoutPanel.ResumeLayout(false);
            this.RemoveTheseCharacters_FlowLayoutPanel.PerformLayout();
            this.NumberOfRows_FlowLayoutPanel.ResumeLayout(false);
            this.NumberOfRows_FlowLayoutPanel.PerformLayout();
            this.ExpectedAnswer_FlowLayoutPanel.ResumeLayout(false);
            this.ExpectedAnswer_FlowLayoutPanel.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.Enhancement_TabPage.ResumeLayout(false);
            this.ZoneEnhancement_GroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.Enhancement_FlowLayoutPanel.ResumeLayout(false);
            this.Enhancement_FlowLayoutPanel.PerformLayout();
            this.ConvertColourOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ConvertColourOptions_FlowLayoutPanel.PerformLayout();
            this.RotateOptions_FlowLayoutPanel.ResumeLayout(false);
            this.RotateOptions_FlowLayoutPanel.PerformLayout();
            this.CombRemovalOptions_FlowLayoutPanel.ResumeLayout(false);
            this.CombRemovalOptions_FlowLayoutPanel.PerformLayout();
            this.LineRemovalOptions_FlowLayoutPanel.ResumeLayout(false);
            this.LineRemovalOptions_FlowLayoutPanel.PerformLayout();
            this.ResizeOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ResizeOptions_FlowLayoutPanel.PerformLayout();
            this.NegateOptions_FlowLayoutPanel.ResumeLayout(false);
            this.NegateOptions_FlowLayoutPanel.PerformLayout();
            this.DotMatrixOptions_FlowLayoutPanel.ResumeLayout(false);
            this.DotMatrixOptions_FlowLayoutPanel.PerformLayout();
            this.SmoothOptions_FlowLayoutPanel.ResumeLayout(false);
            this.SmoothOptions_FlowLayoutPanel.PerformLayout();
            this.DynamicThickenThinOptions_FlowLayoutPanel.ResumeLayout(false);
            this.DynamicThickenThinOptions_FlowLayoutPanel.PerformLayout();
            this.ThickenOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ThickenOptions_FlowLayoutPanel.PerformLayout();
            this.ThinOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ThinOptions_FlowLayoutPanel.PerformLayout();
            this.DespeckleOptions_FlowLayoutPanel.ResumeLayout(false);
            this.DespeckleOptions_FlowLayoutPanel.PerformLayout();
            this.DeskewOptions_FlowLayoutPanel.ResumeLayout(false);
            this.DeskewOptions_FlowLayoutPanel.PerformLayout();
            this.ShearOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ShearOptions_FlowLayoutPanel.PerformLayout();
            this.AdjustBrightness_FlowLayoutPanel.ResumeLayout(false);
            this.AdjustBrightness_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AdjustBrightness_NumericUpDown)).EndInit();
            this.AdjustColourLevels_FlowLayoutPanel.ResumeLayout(false);
            this.AdjustColourLevels_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Red_NumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Green_NumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Blue_NumericUpDown)).EndInit();
            this.Zone_TabPage.ResumeLayout(false);
            this.Zone_TabPage.PerformLayout();
            this.Zone_TableLayoutPanel.ResumeLayout(false);
            this.Zone_TableLayoutPanel.PerformLayout();
            this.ZoneOutput_GroupBox.ResumeLayout(false);
            this.ZoneOutput_GroupBox.PerformLayout();
            this.ZoneOutput_TableLayoutPanel.ResumeLayout(false);
            this.ZoneOutput_TableLayoutPanel.PerformLayout();
            this.FieldImageOutputSettings_TableLayoutPanel.ResumeLayout(false);
            this.FieldImageOutputSettings_TableLayoutPanel.PerformLayout();
            this.OutputImage1_FlowLayoutPanel.ResumeLayout(false);
            this.OutputImage1_FlowLayoutPanel.PerformLayout();
            this.OutputImage2_FlowLayoutPanel.ResumeLayout(false);
            this.OutputImage2_FlowLayoutPanel.PerformLayout();
            this.OutputImage3_FlowLayoutPanel.ResumeLayout(false);
            this.OutputImage3_FlowLayoutPanel.PerformLayout();
            this.OutputImage4_FlowLayoutPanel.ResumeLayout(false);
            this.OutputImage4_FlowLayoutPanel.PerformLayout();
            this.ZoneImageOutputPath_FlowLayoutPanel.ResumeLayout(false);
            this.ZoneImageOutputPath_FlowLayoutPanel.PerformLayout();
            this.ZoneLocation_GroupBox.ResumeLayout(false);
            this.ZoneLocation_GroupBox.PerformLayout();
            this.ZoneLocation_TableLayoutPanel.ResumeLayout(false);
            this.ZoneLocation_TableLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ZoneLocation_FlowLayoutPanel.ResumeLayout(false);
            this.ZoneLocation_FlowLayoutPanel.PerformLayout();
            this.FixedLocation_GroupBox.ResumeLayout(false);
            this.FixedLocation_GroupBox.PerformLayout();
            this.FixedLocation_TableLayoutPanel.ResumeLayout(false);
            this.FixedLocation_TableLayoutPanel.PerformLayout();
            this.OverrideZOnePositioning_FlowLayoutPanel.ResumeLayout(false);
            this.OverrideZOnePositioning_FlowLayoutPanel.PerformLayout();
            this.ZoneLTRB_FlowLayoutPanel.ResumeLayout(false);
            this.ZoneLTRB_FlowLayoutPanel.PerformLayout();
            this.Resolution_FlowLayoutPanel.ResumeLayout(false);
            this.Resolution_FlowLayoutPanel.PerformLayout();
            this.Value_TabPage.ResumeLayout(false);
            this.Value_TabPage.PerformLayout();
            this.ExtractValueFrom_GroupBox.ResumeLayout(false);
            this.ExtractValueFrom_GroupBox.PerformLayout();
            this.ExtractValue_TableLayoutPanel.ResumeLayout(false);
            this.ExtractValue_TableLayoutPanel.PerformLayout();
            this.ProfilingBarcodeValue_GroupBox.ResumeLayout(false);
            this.ProfilingBarcodeValue_GroupBox.PerformLayout();
            this.ProfilingBarcodeValue_TableLayoutPanel.ResumeLayout(false);
            this.ProfilingBarcodeValue_TableLayoutPanel.PerformLayout();
            this.ProfilingBatches_FlowLayoutPanel.ResumeLayout(false);
            this.ProfilingBatches_FlowLayoutPanel.PerformLayout();
            this.ProfilingBarcodes_FlowLayoutPanel.ResumeLayout(false);
            this.ProfilingBarcodes_FlowLayoutPanel.PerformLayout();
            this.PreviousFieldValue_GroupBox.ResumeLayout(false);
            this.PreviousFieldValue_GroupBox.PerformLayout();
            this.PreviousFieldValue_TableLayoutPanel.ResumeLayout(false);
            this.PreviousFieldValue_TableLayoutPanel.PerformLayout();
            this.BrowseForFolder_GroupBox.ResumeLayout(false);
            this.BrowseForFolder_GroupBox.PerformLayout();
            this.BrowseForFolder_FlowLayoutPanel.ResumeLayout(false);
            this.BrowseForFolder_FlowLayoutPanel.PerformLayout();
            this.DateTime_GroupBox.ResumeLayout(false);
            this.DateTime_GroupBox.PerformLayout();
            this.DateAnTime_FlowLayoutPanel.ResumeLayout(false);
            this.DateAnTime_FlowLayoutPanel.PerformLayout();
            this.OtherSource_GroupBox.ResumeLayout(false);
            this.OtherSource_GroupBox.PerformLayout();
            this.OtherSource_TableLayoutPanel.ResumeLayout(false);
            this.OtherSource_TableLayoutPanel.PerformLayout();
            this.ExtractionOptions_GroupBox.ResumeLayout(false);
            this.ExtractionOptions_GroupBox.PerformLayout();
            this.ExtractionOptions_TableLayoutPanel.ResumeLayout(false);
            this.ExtractionOptions_TableLayoutPanel.PerformLayout();
            this.Format_TabPage.ResumeLayout(false);
            this.Format_TabPage.PerformLayout();
            this.Format_TableLayoutPanel.ResumeLayout(false);
            this.Format_TableLayoutPanel.PerformLayout();
            this.Field_GroupBox.ResumeLayout(false);
            this.Field_GroupBox.PerformLayout();
            this.FieldName_FlowLayoutPanel.ResumeLayout(false);
            this.FieldName_FlowLayoutPanel.PerformLayout();
            this.DataSettings_GroupBox.ResumeLayout(false);
            this.DataSettings_GroupBox.PerformLayout();
            this.DataSettings_TableLayoutPanel.ResumeLayout(false);
            this.DataSettings_TableLayoutPanel.PerformLayout();
            this.FieldType_FlowLayoutPanel.ResumeLayout(false);
            this.FieldType_FlowLayoutPanel.PerformLayout();
            this.DataCase_FlowLayoutPanel.ResumeLayout(false);
            this.DataCase_FlowLayoutPanel.PerformLayout();
            this.DisplayValues_GroupBox.ResumeLayout(false);
            this.DisplayValues_GroupBox.PerformLayout();
            this.DisplayValues_TableLayoutPanel.ResumeLayout(false);
            this.DisplayValues_TableLayoutPanel.PerformLayout();
            this.ListControls_FlowLayoutPanel.ResumeLayout(false);
            this.ListControls_FlowLayoutPanel.PerformLayout();
            this.ListCheckboxes_FlowLayoutPanel.ResumeLayout(false);
            this.ListCheckboxes_FlowLayoutPanel.PerformLayout();
            this.Display_GroupBox.ResumeLayout(false);
            this.Display_GroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.Main_TabControl.ResumeLayout(false);
            this.GridSettings_TabPage.ResumeLayout(false);
            this.GridSettings_TabPage.PerformLayout();
            this.GridSettings_GroupBox.ResumeLayout(false);
            this.GridSettings_TableLayoutPanel.ResumeLayout(false);
            this.GridSettings_TableLayoutPanel.PerformLayout();
            this.GridProfiles_TableLayoutPanel.ResumeLayout(false);
            this.GridProfiles_TableLayoutPanel.PerformLayout();
            this.Recognition_TabPage.ResumeLayout(false);
            this.Recognition_TabPage.PerformLayout();
            this.Recognition_GroupBox.ResumeLayout(false);
            this.Recognition_GroupBox.PerformLayout();
            this.Recognition_TableLayoutPanel.ResumeLayout(false);
            this.Recognition_TableLayoutPanel.PerformLayout();
            this.RecognitionType_StackPanel.ResumeLayout(false);
            this.None_TabPage.ResumeLayout(false);
            this.None_TabPage.PerformLayout();
            this.BCR_TabPage.ResumeLayout(false);
            this.BCR_GroupBox.ResumeLayout(false);
            this.BCR_TableLayoutPanel.ResumeLayout(false);
            this.BCR_TableLayoutPanel.PerformLayout();
            this.Modulo_FlowLayoutPanel.ResumeLayout(false);
            this.Modulo_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ScanDistance_UpDown)).EndInit();
            this.OCR_TabPage.ResumeLayout(false);
            this.OCR_GroupBox.ResumeLayout(false);
            this.OCR_TableLayoutPanel.ResumeLayout(false);
            this.OCR_TableLayoutPanel.PerformLayout();
            this.SecondPass_GroupBox.ResumeLayout(false);
            this.SecondPass_GroupBox.PerformLayout();
            this.OutputAsSeparateImage_TableLayoutPanel.ResumeLayout(false);
            this.OutputAsSeparateImage_TableLayoutPanel.PerformLayout();
            this.FindText_TableLayoutPanel.ResumeLayout(false);
            this.FindText_TableLayoutPanel.PerformLayout();
            this.ICR_TabPage.ResumeLayout(false);
            this.ICROCR_GroupBox.ResumeLayout(false);
            this.ICROCR_TableLayoutPanel.ResumeLayout(false);
            this.ICROCR_TableLayoutPanel.PerformLayout();
            this.Warnings_FlowLayoutPanel.ResumeLayout(false);
            this.Warnings_FlowLayoutPanel.PerformLayout();
            this.ICROCR_FlowLayoutPanel.ResumeLayout(false);
            this.ICROCR_FlowLayoutPanel.PerformLayout();
            this.Discovery_TabPage.ResumeLayout(false);
            this.Discovery_TabPage.PerformLayout();
            this.Discovery_GroupBox.ResumeLayout(false);
            this.Discovery_TableLayoutPanel.ResumeLayout(false);
            this.Discovery_TableLayoutPanel.PerformLayout();
            this.DiscoverySkipPagesLargerThan_FlowLayoutPanel.ResumeLayout(false);
            this.DiscoverySkipPagesLargerThan_FlowLayoutPanel.PerformLayout();
            this.DiscoveryTest_FlowLayoutPanel.ResumeLayout(false);
            this.DiscoveryTest_FlowLayoutPanel.PerformLayout();
            this.MICR_TabPage.ResumeLayout(false);
            this.MICR_TabPage.PerformLayout();
            this.MICR_GroupBox.ResumeLayout(false);
            this.MICR_TableLayoutPanel.ResumeLayout(false);
            this.MICR_TableLayoutPanel.PerformLayout();
            this.OMR_TabPage.ResumeLayout(false);
            this.OMR_TabPage.PerformLayout();
            this.OMR_GroupBox.ResumeLayout(false);
            this.OMR_TableLayoutPanel.ResumeLayout(false);
            this.OMR_TableLayoutPanel.PerformLayout();
            this.LineMarkRecognition_TabPage.ResumeLayout(false);
            this.LineMarkRecognition_TabPage.PerformLayout();
            this.LineMarkRecognition_GroupBox.ResumeLayout(false);
            this.AdvancedRecognitionOptions_GroupBox.ResumeLayout(false);
            this.AdvancedRecognitionOptions_GroupBox.PerformLayout();
            this.AdvancedRecognition_TableLayoutPanel.ResumeLayout(false);
            this.AdvancedRecognition_TableLayoutPanel.PerformLayout();
            this.AllowMultipleAdhocSelections_FlowLayoutPanel.ResumeLayout(false);
            this.AllowMultipleAdhocSelections_FlowLayoutPanel.PerformLayout();
            this.Action_TabPage.ResumeLayout(false);
            this.Action_TabPage.PerformLayout();
            this.AlternativeEDRMS_TabPage.ResumeLayout(false);
            this.AlternativeEDRMS_TabPage.PerformLayout();
            this.EDRMS_TableLayoutPanel.ResumeLayout(false);
            this.EDRMS_TableLayoutPanel.PerformLayout();
            this.ConnectionSettings_GroupBox.ResumeLayout(false);
            this.Exception_TabPage.ResumeLayout(false);
            this.Exceptions_GroupBox.ResumeLayout(false);
            this.Exceptions_GroupBox.PerformLayout();
            this.Exceptions_TableLayoutPanel.ResumeLayout(false);
            this.Exceptions_TableLayoutPanel.PerformLayout();
            this.GridProfiles_ContextMenuStrip.ResumeLayout(false);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.DiscoveryProfileSets_ContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
