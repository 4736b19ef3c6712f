/*
 * Sets the remaining control properties and event handlers, then resumes the panels' layouts.
 */
using System.Drawing;
using PriraTor.Desktop.UI.WinForms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class Kfi_Form : FenveTia
{
	/// <summary>
	/// Layouts resume only after every property above is set, so panels lay out once.
	/// </summary>
	private void InitializeComponentPart4()
	{
		System.ComponentModel.ComponentResourceManager resources = new(typeof(Kfi_Form));
		this.AudibleAlert_CheckBox.Text = "Audible alert";
		this.Main_ToolTip.SetToolTip(this.AudibleAlert_CheckBox, "Play an alert sound when an exception occurs");
		this.AudibleAlert_CheckBox.UseVisualStyleBackColor = true;
		this.HideZones_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.HideZones_CheckBox.AutoSize = true;
		this.tableLayoutPanel2.SetColumnSpan(this.HideZones_CheckBox, 2);
		this.HideZones_CheckBox.Location = new Point(618, 117);
		this.HideZones_CheckBox.Margin = new System.Windows.Forms.Padding(4);
		this.HideZones_CheckBox.Name = "HideZones_CheckBox";
		this.HideZones_CheckBox.Size = new Size(125, 26);
		this.HideZones_CheckBox.TabIndex = 4;
		this.HideZones_CheckBox.Text = "Hide zones";
		this.Main_ToolTip.SetToolTip(this.HideZones_CheckBox, "Select to hide the blue zone rectangles during processing");
		this.HideZones_CheckBox.UseVisualStyleBackColor = true;
			// 
			// EmailExceptions_FlowLayoutPanel
			// 
		this.EmailExceptions_FlowLayoutPanel.AutoSize = true;
		this.EmailExceptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel2.SetColumnSpan(this.EmailExceptions_FlowLayoutPanel, 4);
			this.EmailExceptions_FlowLayoutPanel.Controls.Add(this.EmailExceptionMessages_CheckBox);
			this.EmailExceptions_FlowLayoutPanel.Controls.Add(this.EmailExceptionAddresses_TextBox);
		this.EmailExceptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.EmailExceptions_FlowLayoutPanel.Location = new Point(0, 479);
		this.EmailExceptions_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
		this.EmailExceptions_FlowLayoutPanel.Name = "EmailExceptions_FlowLayoutPanel";
		this.EmailExceptions_FlowLayoutPanel.Size = new Size(1030, 44);
		this.EmailExceptions_FlowLayoutPanel.TabIndex = 13;
		this.EmailExceptions_FlowLayoutPanel.WrapContents = false;
		// 
		// EmailExceptionMessages_CheckBox
		// 
		this.EmailExceptionMessages_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.EmailExceptionMessages_CheckBox.AutoSize = true;
		this.EmailExceptionMessages_CheckBox.Location = new Point(45, 5);
		this.EmailExceptionMessages_CheckBox.Margin = new System.Windows.Forms.Padding(45, 4, 4, 4);
		this.EmailExceptionMessages_CheckBox.Name = "EmailExceptionMessages_CheckBox";
		this.EmailExceptionMessages_CheckBox.Size = new Size(268, 26);
		this.EmailExceptionMessages_CheckBox.TabIndex = 6;
		this.EmailExceptionMessages_CheckBox.Text = "Email exception messages to";
		this.Main_ToolTip.SetToolTip(this.EmailExceptionMessages_CheckBox, "Email exception messages to the following email addresses");
		this.EmailExceptionMessages_CheckBox.UseVisualStyleBackColor = true;
		this.EmailExceptionMessages_CheckBox.CheckedChanged += (s, e) => this.EmailExceptionMessages_CheckBox_CheckedChanged(s, e);
		// 
		// EmailExceptionAddresses_TextBox
		// 
		this.EmailExceptionAddresses_TextBox.Enabled = false;
		this.EmailExceptionAddresses_TextBox.Location = new Point(321, 4);
		this.EmailExceptionAddresses_TextBox.Margin = new System.Windows.Forms.Padding(4);
		this.EmailExceptionAddresses_TextBox.Name = "EmailExceptionAddresses_TextBox";
		this.EmailExceptionAddresses_TextBox.Size = new Size(432, 28);
		this.EmailExceptionAddresses_TextBox.TabIndex = 7;
		this.Main_ToolTip.SetToolTip(this.EmailExceptionAddresses_TextBox, "Enter in format someone@somewhere.com;someoneelese@somewhere_else.com and so on");
		// 
		// ExceptionOutputFiles_Label
		// 
		this.ExceptionOutputFiles_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.ExceptionOutputFiles_Label.AutoSize = true;
		this.ExceptionOutputFiles_Label.Location = new Point(618, 155);
		this.ExceptionOutputFiles_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.ExceptionOutputFiles_Label.Name = "ExceptionOutputFiles_Label";
		this.ExceptionOutputFiles_Label.Size = new Size(106, 22);
		this.ExceptionOutputFiles_Label.TabIndex = 14;
		this.ExceptionOutputFiles_Label.Text = "Create files:";
		// 
		// ExceptionOutputFiles_ComboBox
		// 
		this.ExceptionOutputFiles_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.ExceptionOutputFiles_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.ExceptionOutputFiles_ComboBox.FormattingEnabled = true;
		this.ExceptionOutputFiles_ComboBox.Location = new Point(732, 151);
		this.ExceptionOutputFiles_ComboBox.Margin = new System.Windows.Forms.Padding(4);
		this.ExceptionOutputFiles_ComboBox.MinimumSize = new Size(298, 0);
		this.ExceptionOutputFiles_ComboBox.Name = "ExceptionOutputFiles_ComboBox";
		this.ExceptionOutputFiles_ComboBox.Size = new Size(298, 30);
		this.ExceptionOutputFiles_ComboBox.TabIndex = 15;
		// 
		// KFI_ComboBox
		// 
		this.KFI_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left 
		                           | System.Windows.Forms.AnchorStyles.Right;
		this.KFI_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.KFI_ComboBox.FormattingEnabled = true;
		this.KFI_ComboBox.Location = new Point(4, 11);
		this.KFI_ComboBox.Margin = new System.Windows.Forms.Padding(4);
		this.KFI_ComboBox.Name = "KFI_ComboBox";
		this.KFI_ComboBox.Size = new Size(531, 30);
		this.KFI_ComboBox.Sorted = true;
		this.KFI_ComboBox.TabIndex = 0;
		this.KFI_ComboBox.SelectedIndexChanged += (s, e) => this.KFI_ComboBox_SelectedIndexChanged(s, e);
		this.KFI_ComboBox.TextChanged += (s, e) => this.KFI_ComboBox_TextChanged(s, e);
		// 
		// New_Button
		// 
		this.New_Button.AutoSize = true;
		this.New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.New_Button.Icon = (System.Drawing.Icon)resources.GetObject("New_Button.Icon");
		this.New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		this.New_Button.IconMargin = 6;
		this.New_Button.IconSize = 16;
		this.New_Button.Location = new Point(548, 4);
		this.New_Button.Margin = new System.Windows.Forms.Padding(9, 4, 4, 4);
		this.New_Button.MinimumSize = new Size(105, 42);
		this.New_Button.Name = "New_Button";
		this.New_Button.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
		this.New_Button.Size = new Size(105, 42);
		this.New_Button.TabIndex = 1;
		this.New_Button.Text = "New";
		this.New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.Main_ToolTip.SetToolTip(this.New_Button, "Create a new KFI type");
		this.New_Button.UseVisualStyleBackColor = true;
		this.New_Button.Click += (s, e) => this.New_Button_Click(s, e);
		// 
		// Copy_Button
		// 
		this.Copy_Button.AutoSize = true;
		this.Copy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Copy_Button.Icon = (System.Drawing.Icon)resources.GetObject("Copy_Button.Icon");
		this.Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		this.Copy_Button.IconMargin = 6;
		this.Copy_Button.IconSize = 16;
		this.Copy_Button.Location = new Point(661, 4);
		this.Copy_Button.Margin = new System.Windows.Forms.Padding(4);
		this.Copy_Button.MinimumSize = new Size(105, 42);
		this.Copy_Button.Name = "Copy_Button";
		this.Copy_Button.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
		this.Copy_Button.Size = new Size(105, 42);
		this.Copy_Button.TabIndex = 2;
		this.Copy_Button.Text = "Copy";
		this.Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.Main_ToolTip.SetToolTip(this.Copy_Button, "Create a new KFI type based on the current settings");
		this.Copy_Button.UseVisualStyleBackColor = true;
		this.Copy_Button.Click += (s, e) => this.Copy_Button_Click(s, e);
		// 
		// Rename_Button
		// 
		this.Rename_Button.AutoSize = true;
		this.Rename_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Rename_Button.Icon = (System.Drawing.Icon)resources.GetObject("Rename_Button.Icon");
		this.Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		this.Rename_Button.IconMargin = 6;
		this.Rename_Button.IconSize = 16;
		this.Rename_Button.Location = new Point(774, 4);
		this.Rename_Button.Margin = new System.Windows.Forms.Padding(4);
		this.Rename_Button.MinimumSize = new Size(105, 42);
		this.Rename_Button.Name = "Rename_Button";
		this.Rename_Button.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
		this.Rename_Button.Size = new Size(117, 42);
		this.Rename_Button.TabIndex = 3;
		this.Rename_Button.Text = "Rename";
		this.Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.Main_ToolTip.SetToolTip(this.Rename_Button, "Rename the selected KFI type");
		this.Rename_Button.UseVisualStyleBackColor = true;
		this.Rename_Button.Click += (s, e) => this.Rename_Button_Click(s, e);
		// 
		// EditNotes_Button
		// 
		this.EditNotes_Button.AutoSize = true;
		this.EditNotes_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.EditNotes_Button.Image = Properties.Resources.EditNotes;
		this.EditNotes_Button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.EditNotes_Button.Location = new Point(1012, 4);
		this.EditNotes_Button.Margin = new System.Windows.Forms.Padding(4);
		this.EditNotes_Button.MinimumSize = new Size(42, 42);
		this.EditNotes_Button.Name = "EditNotes_Button";
		this.EditNotes_Button.Size = new Size(42, 42);
		this.EditNotes_Button.TabIndex = 7;
		this.Main_ToolTip.SetToolTip(this.EditNotes_Button, "Edit Notes");
		this.EditNotes_Button.UseVisualStyleBackColor = true;
		this.EditNotes_Button.Click += (s, e) => this.EditNotes_Button_Click(s, e);
		// 
		// Delete_Button
		// 
		this.Delete_Button.AutoSize = true;
		this.Delete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Delete_Button.Icon = (System.Drawing.Icon)resources.GetObject("Delete_Button.Icon");
		this.Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		this.Delete_Button.IconMargin = 6;
		this.Delete_Button.IconSize = 16;
		this.Delete_Button.Location = new Point(899, 4);
		this.Delete_Button.Margin = new System.Windows.Forms.Padding(4);
		this.Delete_Button.MinimumSize = new Size(105, 42);
		this.Delete_Button.Name = "Delete_Button";
		this.Delete_Button.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
		this.Delete_Button.Size = new Size(105, 42);
		this.Delete_Button.TabIndex = 4;
		this.Delete_Button.Text = "Delete";
		this.Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.Main_ToolTip.SetToolTip(this.Delete_Button, "Remove the currently selected KFI type from the list");
		this.Delete_Button.UseVisualStyleBackColor = true;
		this.Delete_Button.Click += (s, e) => this.Delete_Button_Click(s, e);
		// 
		// Buttons_FlowLayoutPanel
		// 
		this.Buttons_FlowLayoutPanel.AutoSize = true;
		this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Apply_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.LicenseStatus_Label);
		this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
		this.Buttons_FlowLayoutPanel.Location = new Point(4, 807);
		this.Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
		this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
		this.Buttons_FlowLayoutPanel.Size = new Size(1066, 53);
		this.Buttons_FlowLayoutPanel.TabIndex = 0;
		this.Buttons_FlowLayoutPanel.WrapContents = false;
		// 
		// Cancel_Button
		// 
		this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.Cancel_Button.AutoSize = true;
		this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Cancel_Button.Location = new Point(920, 4);
		this.Cancel_Button.Margin = new System.Windows.Forms.Padding(4);
		this.Cancel_Button.MinimumSize = new Size(142, 45);
		this.Cancel_Button.Name = "Cancel_Button";
		this.Cancel_Button.Size = new Size(142, 45);
		this.Cancel_Button.TabIndex = 2;
		this.Cancel_Button.Text = "&Cancel";
		this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Close this screen");
		this.Cancel_Button.UseVisualStyleBackColor = true;
		this.Cancel_Button.Click += (s, e) => this.Cancel_Button_Click(s, e);
		// 
		// Apply_Button
		// 
		this.Apply_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.Apply_Button.AutoSize = true;
		this.Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Apply_Button.Location = new Point(770, 4);
		this.Apply_Button.Margin = new System.Windows.Forms.Padding(4);
		this.Apply_Button.MinimumSize = new Size(142, 45);
		this.Apply_Button.Name = "Apply_Button";
		this.Apply_Button.Size = new Size(142, 45);
		this.Apply_Button.TabIndex = 1;
		this.Apply_Button.Text = "&Apply";
		this.Main_ToolTip.SetToolTip(this.Apply_Button, "Save changes to the current KFI type settings");
		this.Apply_Button.UseVisualStyleBackColor = true;
		this.Apply_Button.Click += (s, e) => this.Apply_Button_Click(s, e);
		// 
		// OK_Button
		// 
		this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.OK_Button.AutoSize = true;
		this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.OK_Button.Location = new Point(620, 4);
		this.OK_Button.Margin = new System.Windows.Forms.Padding(4);
		this.OK_Button.MinimumSize = new Size(142, 45);
		this.OK_Button.Name = "OK_Button";
		this.OK_Button.Size = new Size(142, 45);
		this.OK_Button.TabIndex = 0;
		this.OK_Button.Text = "&OK";
		this.Main_ToolTip.SetToolTip(this.OK_Button, "Save changes to the current KFI type settings, close this screen");
		this.OK_Button.UseVisualStyleBackColor = true;
		this.OK_Button.Click += (s, e) => this.OK_Button_Click(s, e);
		// 
		// LicenseStatus_Label
		// 
		this.LicenseStatus_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.LicenseStatus_Label.AutoSize = true;
		this.LicenseStatus_Label.ForeColor = Color.Red;
		this.LicenseStatus_Label.Location = new Point(245, 15);
		this.LicenseStatus_Label.Margin = new System.Windows.Forms.Padding(4, 0, 150, 0);
		this.LicenseStatus_Label.Name = "LicenseStatus_Label";
		this.LicenseStatus_Label.Size = new Size(221, 22);
		this.LicenseStatus_Label.TabIndex = 3;
		this.LicenseStatus_Label.Text = "* Enabled For Evaluation *";
		this.LicenseStatus_Label.Visible = false;
		// 
		// Main_TableLayoutPanel
		// 
		this.Main_TableLayoutPanel.AutoSize = true;
		this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.Main_TableLayoutPanel.ColumnCount = 1;
		this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
			this.Main_TableLayoutPanel.Controls.Add(this.SelectModifyKFIType_GroupBox, 0, 0);
		this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.Main_TableLayoutPanel.Location = new Point(0, 0);
		this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
		this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
		this.Main_TableLayoutPanel.RowCount = 2;
		this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.Main_TableLayoutPanel.Size = new Size(1074, 864);
		this.Main_TableLayoutPanel.TabIndex = 2;
		// 
		// dataGridViewTextBoxColumn1
		// 
		this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
		this.dataGridViewTextBoxColumn1.HeaderText = string.Empty;
		this.dataGridViewTextBoxColumn1.MinimumWidth = 8;
		this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
		this.dataGridViewTextBoxColumn1.ReadOnly = true;
		this.dataGridViewTextBoxColumn1.Visible = false;
		this.dataGridViewTextBoxColumn1.Width = 150;
		// 
		// dataGridViewTextBoxColumn2
		// 
		this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
		this.dataGridViewTextBoxColumn2.HeaderText = "Field Name";
		this.dataGridViewTextBoxColumn2.MinimumWidth = 8;
		this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
		this.dataGridViewTextBoxColumn2.Width = 150;
		// 
		// dataGridViewTextBoxColumn3
		// 
		this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.dataGridViewTextBoxColumn3.HeaderText = "Default Value (or list of values)";
		this.dataGridViewTextBoxColumn3.MinimumWidth = 200;
		this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
		// 
		// dataGridViewComboBoxColumn1
		// 
		this.dataGridViewComboBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
		this.dataGridViewComboBoxColumn1.HeaderText = "Mandatory";
		this.dataGridViewComboBoxColumn1.Items.AddRange("Yes", "No");
		this.dataGridViewComboBoxColumn1.MinimumWidth = 8;
		this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
		this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
		this.dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
		this.dataGridViewComboBoxColumn1.Width = 150;
		// 
		// Kfi_Form
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.ClientSize = new Size(1074, 864);
		this.Controls.Add(this.Main_TableLayoutPanel);
		this.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
		this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
		this.Margin = new System.Windows.Forms.Padding(4);
		this.MinimumSize = new Size(1087, 893);
		this.Name = "Kfi_Form";
		this.Text = "KFI_Form";
		this.FormClosing += (s, e) => this.KFI_Form_FormClosing(s, e);
		this.Shown += (s, e) => this.KFI_Form_Shown(s, e);
		this.SelectModifyKFIType_GroupBox.ResumeLayout(false);
		this.SelectModifyKFIType_GroupBox.PerformLayout();
		this.KFI_TableLayoutPanel.ResumeLayout(false);
		this.KFI_TableLayoutPanel.PerformLayout();
		this.Main_TabControl.ResumeLayout(false);
		this.Template_TabPage.ResumeLayout(false);
		this.Template_TabPage.PerformLayout();
		this.TemplateSettings_GroupBox.ResumeLayout(false);
		this.TemplateSettings_GroupBox.PerformLayout();
		this.TemplateSettings_TableLayoutPanel.ResumeLayout(false);
		this.TemplateSettings_TableLayoutPanel.PerformLayout();
		this.PageAlignmentOptions_GroupBox.ResumeLayout(false);
		this.PageAlignmentOptions_GroupBox.PerformLayout();
		this.PageAlignmentOptions_TableLayoutPanel.ResumeLayout(false);
		this.PageAlignmentOptions_TableLayoutPanel.PerformLayout();
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.FormRecognitionSettings_GroupBox.ResumeLayout(false);
		this.FormRecognitionSettings_GroupBox.PerformLayout();
		this.tableLayoutPanel3.ResumeLayout(false);
		this.tableLayoutPanel3.PerformLayout();
		this.AlignmentOptions_GroupBox.ResumeLayout(false);
		this.AlignmentOptions_GroupBox.PerformLayout();
		this.PageAlignmentSettings_TableLayoutPanel.ResumeLayout(false);
		this.PageAlignmentSettings_TableLayoutPanel.PerformLayout();
		this.RegoPoints_FlowLayoutPanel.ResumeLayout(false);
		this.RegoPoints_FlowLayoutPanel.PerformLayout();
		this.tableLayoutPanel5.ResumeLayout(false);
		this.tableLayoutPanel5.PerformLayout();
		this.EDRMS_TabPage.ResumeLayout(false);
		this.EDRMSSettings_GroupBox.ResumeLayout(false);
		this.EDRMS_TableLayoutPanel.ResumeLayout(false);
		this.EDRMS_TableLayoutPanel.PerformLayout();
		this.PluginsServerSettings_GroupBox.ResumeLayout(false);
		this.Fields_TapPage.ResumeLayout(false);
		this.Fields_TapPage.PerformLayout();
		this.Fields_GroupBox.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.Fields_DataGridView)).EndInit();
		this.Fields_ContextMenuStrip.ResumeLayout(false);
		this.Groups_TapPage.ResumeLayout(false);
		this.Groups_TapPage.PerformLayout();
		this.FieldGroupsSettings_GroupBox.ResumeLayout(false);
		this.FieldGroupsSettings_GroupBox.PerformLayout();
		this.Groups_TableLayoutPanel.ResumeLayout(false);
		this.Groups_TableLayoutPanel.PerformLayout();
		this.Output_TapPage.ResumeLayout(false);
		this.Output_TapPage.PerformLayout();
		this.OutputSettings_GroupBox.ResumeLayout(false);
		this.OutputSettings_GroupBox.PerformLayout();
		this.Output_TableLayoutPanel.ResumeLayout(false);
		this.Output_TableLayoutPanel.PerformLayout();
		this.IndexName_TableLayoutPanel.ResumeLayout(false);
		this.IndexName_TableLayoutPanel.PerformLayout();
		this.Output_HSplitContainer.Panel1.ResumeLayout(false);
		this.Output_HSplitContainer.Panel2.ResumeLayout(false);
		this.Output_HSplitContainer.Panel2.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.Output_HSplitContainer)).EndInit();
		this.Output_HSplitContainer.ResumeLayout(false);
		this.OutputFileFormat_GroupBox.ResumeLayout(false);
		this.Output_TablessTabs.ResumeLayout(false);
		this.Csv_TabPage.ResumeLayout(false);
		this.Xml_TabPage.ResumeLayout(false);
		this.Viewer_TapPage.ResumeLayout(false);
		this.Viewer_TapPage.PerformLayout();
		this.ViewerSettings_GroupBox.ResumeLayout(false);
		this.ViewerSettings_GroupBox.PerformLayout();
		this.Viewer_TableLayoutPanel.ResumeLayout(false);
		this.Viewer_TableLayoutPanel.PerformLayout();
		this.ViewerSettings1_FlowLayoutPanel.ResumeLayout(false);
		this.ViewerSettings1_FlowLayoutPanel.PerformLayout();
		this.LabelFontSize_FlowLayoutPanel.ResumeLayout(false);
		this.LabelFontSize_FlowLayoutPanel.PerformLayout();
		this.FontSize_FlowLayoutPanel.ResumeLayout(false);
		this.FontSize_FlowLayoutPanel.PerformLayout();
		this.flowLayoutPanel2.ResumeLayout(false);
		this.flowLayoutPanel2.PerformLayout();
		this.ViewerSettings2_FlowLayoutPanel.ResumeLayout(false);
		this.ViewerSettings2_FlowLayoutPanel.PerformLayout();
		this.ProcessingMode_TableLayoutPanel.ResumeLayout(false);
		this.ProcessingMode_TableLayoutPanel.PerformLayout();
		this.SummaryFrameLocation_TableLayoutPanel.ResumeLayout(false);
		this.SummaryFrameLocation_TableLayoutPanel.PerformLayout();
		this.Exceptions_TabPage.ResumeLayout(false);
		this.ExceptionSettings_GroupBox.ResumeLayout(false);
		this.tableLayoutPanel2.ResumeLayout(false);
		this.tableLayoutPanel2.PerformLayout();
		this.EmailExceptions_FlowLayoutPanel.ResumeLayout(false);
		this.EmailExceptions_FlowLayoutPanel.PerformLayout();
		this.Buttons_FlowLayoutPanel.ResumeLayout(false);
		this.Buttons_FlowLayoutPanel.PerformLayout();
		this.Main_TableLayoutPanel.ResumeLayout(false);
		this.Main_TableLayoutPanel.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
    }
}
