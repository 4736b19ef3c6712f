/*
 * Sets layout, captions, tooltips and event handlers for the form's template, integration, fields,
 * groups, output and viewer controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class Kfi_Form
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kfi_Form));

            this.tableLayoutPanel5.TabIndex = 15;

            this.Template_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.BestFit;
            this.Template_ImageXView.BackColor = System.Drawing.Color.LightGray;
            this.Template_ImageXView.Location = new System.Drawing.Point(4, 4);
            this.Template_ImageXView.Margin = new System.Windows.Forms.Padding(4);
            this.Template_ImageXView.Name = "Template_ImageXView";
            this.Template_ImageXView.Size = new System.Drawing.Size(232, 258);
            this.Template_ImageXView.TabIndex = 1;
            // 
            // LoadDebug_Button
            // 
            this.LoadDebug_Button.AutoSize = true;
            this.LoadDebug_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.LoadDebug_Button.Location = new System.Drawing.Point(4, 270);
            this.LoadDebug_Button.Margin = new System.Windows.Forms.Padding(4);
            this.LoadDebug_Button.MinimumSize = new Size(142, 45);
            this.LoadDebug_Button.Name = "LoadDebug_Button";
            this.LoadDebug_Button.Size = new System.Drawing.Size(142, 45);
            this.LoadDebug_Button.TabIndex = 11;
            this.LoadDebug_Button.Text = "&Load Debug";
            this.LoadDebug_Button.UseVisualStyleBackColor = true;
            this.LoadDebug_Button.Click += new System.EventHandler(this.LoadDebug_Button_Click);
            // 
            // ChooseTemplate_Label
            // 
            this.ChooseTemplate_Label.Anchor = AnchorStyles.Left;
            this.ChooseTemplate_Label.AutoSize = true;
            this.ChooseTemplate_Label.Location = new System.Drawing.Point(4, 15);
            this.ChooseTemplate_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ChooseTemplate_Label.Name = "ChooseTemplate_Label";
            this.ChooseTemplate_Label.Size = new System.Drawing.Size(152, 22);
            this.ChooseTemplate_Label.TabIndex = 0;
            this.ChooseTemplate_Label.Text = "Choose Template";
            // 
            // TemplateName_TextBox
            // 
            this.TemplateName_TextBox.Anchor = AnchorStyles.Left;
            this.TemplateName_TextBox.Location = new System.Drawing.Point(164, 12);
            this.TemplateName_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.TemplateName_TextBox.Name = "TemplateName_TextBox";
            this.TemplateName_TextBox.Size = new System.Drawing.Size(637, 28);
            this.TemplateName_TextBox.TabIndex = 1;
            // 
            // ChooseTemplateBrowse_Button
            // 
            this.ChooseTemplateBrowse_Button.Anchor = AnchorStyles.Left;
            this.ChooseTemplateBrowse_Button.Location = new System.Drawing.Point(809, 10);
            this.ChooseTemplateBrowse_Button.Margin = new System.Windows.Forms.Padding(4);
            this.ChooseTemplateBrowse_Button.Name = "ChooseTemplateBrowse_Button";
            this.ChooseTemplateBrowse_Button.Size = new System.Drawing.Size(45, 32);
            this.ChooseTemplateBrowse_Button.TabIndex = 2;
            this.ChooseTemplateBrowse_Button.Text = "...";
            this.Main_ToolTip.SetToolTip(this.ChooseTemplateBrowse_Button, "Browse to select an image to use as a template image for this KFI type");
            this.ChooseTemplateBrowse_Button.UseVisualStyleBackColor = true;
            this.ChooseTemplateBrowse_Button.Click += new System.EventHandler(this.ChooseTemplateBrowse_Button_Click);
            // 
            // ResetTemplate_Button
            // 
            this.ResetTemplate_Button.Anchor = AnchorStyles.Left;
            this.ResetTemplate_Button.AutoSize = true;
            this.ResetTemplate_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ResetTemplate_Button.Location = new System.Drawing.Point(862, 4);
            this.ResetTemplate_Button.Margin = new System.Windows.Forms.Padding(4);
            this.ResetTemplate_Button.MinimumSize = new Size(142, 45);
            this.ResetTemplate_Button.Name = "ResetTemplate_Button";
            this.ResetTemplate_Button.Size = new System.Drawing.Size(142, 45);
            this.ResetTemplate_Button.TabIndex = 3;
            this.ResetTemplate_Button.Text = "Reset";
            this.Main_ToolTip.SetToolTip(this.ResetTemplate_Button, "Reset the KFI template filename and clears all zone co-ordinates");
            this.ResetTemplate_Button.UseVisualStyleBackColor = true;
            this.ResetTemplate_Button.Click += new System.EventHandler(this.ResetTemplate_Button_Click);

            // 
            // EDRMS_TabPage
            // 
            this.EDRMS_TabPage.Controls.Add(this.EDRMSSettings_GroupBox);
            this.EDRMS_TabPage.Location = new System.Drawing.Point(4, 31);
            this.EDRMS_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.EDRMS_TabPage.Name = "EDRMS_TabPage";
            this.EDRMS_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.EDRMS_TabPage.Size = new System.Drawing.Size(1042, 675);
            this.EDRMS_TabPage.TabIndex = 1;
            this.EDRMS_TabPage.Text = "Integration";
            this.EDRMS_TabPage.UseVisualStyleBackColor = true;
            // 
            // EDRMSSettings_GroupBox
            // 
            this.EDRMSSettings_GroupBox.Controls.Add(this.EDRMS_TableLayoutPanel);
            this.EDRMSSettings_GroupBox.Dock = DockStyle.Fill;
            this.EDRMSSettings_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.EDRMSSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.EDRMSSettings_GroupBox.Name = "EDRMSSettings_GroupBox";
            this.EDRMSSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.EDRMSSettings_GroupBox.Size = new System.Drawing.Size(1034, 667);
            this.EDRMSSettings_GroupBox.TabIndex = 0;
            this.EDRMSSettings_GroupBox.TabStop = false;
            this.EDRMSSettings_GroupBox.Text = "Integration Settings";
            // 
            // EDRMS_TableLayoutPanel
            // 
            this.EDRMS_TableLayoutPanel.ColumnCount = 2;
            this.EDRMS_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.EDRMS_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.EDRMS_TableLayoutPanel.Controls.Add(this.PluginsServerSettings_GroupBox, 0, 1);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.ChooseAnEDRMS_Label, 0, 0);
            this.EDRMS_TableLayoutPanel.Controls.Add(this.EDRMS_ComboBox, 1, 0);
            this.EDRMS_TableLayoutPanel.Dock = DockStyle.Fill;
            this.EDRMS_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.EDRMS_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.EDRMS_TableLayoutPanel.Name = "EDRMS_TableLayoutPanel";
            this.EDRMS_TableLayoutPanel.RowCount = 2;
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.EDRMS_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.EDRMS_TableLayoutPanel.Size = new System.Drawing.Size(1026, 638);
            this.EDRMS_TableLayoutPanel.TabIndex = 0;
            // 
            // PluginsServerSettings_GroupBox
            // 
            this.EDRMS_TableLayoutPanel.SetColumnSpan(this.PluginsServerSettings_GroupBox, 2);
            this.PluginsServerSettings_GroupBox.Controls.Add(Plugins_PropertyGrid);
            this.PluginsServerSettings_GroupBox.Dock = DockStyle.Fill;
            this.PluginsServerSettings_GroupBox.Location = new System.Drawing.Point(4, 42);
            this.PluginsServerSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.PluginsServerSettings_GroupBox.Name = "PluginsServerSettings_GroupBox";
            this.PluginsServerSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.PluginsServerSettings_GroupBox.Size = new System.Drawing.Size(1018, 592);
            this.PluginsServerSettings_GroupBox.TabIndex = 0;
            this.PluginsServerSettings_GroupBox.TabStop = false;
            this.PluginsServerSettings_GroupBox.Text = "Server Settings";
            // 
            // Plugins_PropertyGrid
            // 
            this.Plugins_PropertyGrid.AutoAddMissingCategories = false;
            this.Plugins_PropertyGrid.Dock = DockStyle.Fill;
            this.Plugins_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(241, 239, 226);
            this.Plugins_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
            this.Plugins_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(241, 239, 226);
            this.Plugins_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(113, 111, 100);
            this.Plugins_PropertyGrid.Location = new System.Drawing.Point(4, 25);
            this.Plugins_PropertyGrid.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Plugins_PropertyGrid.Name = "Plugins_PropertyGrid";
            this.Plugins_PropertyGrid.ShowTooltipPopup = false;
            this.Plugins_PropertyGrid.Size = new System.Drawing.Size(1010, 563);
            this.Plugins_PropertyGrid.TabIndex = 0;
            this.Plugins_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(this.Plugins_PropertyGrid_PropertyBrowsing);
            this.Plugins_PropertyGrid.PropertyChanging += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangingHandler(this.Plugins_PropertyGrid_PropertyChanging);
            this.Plugins_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(this.Plugins_PropertyGrid_PropertyChanged);

            // 
            // ChooseAnEDRMS_Label
            // 
            this.ChooseAnEDRMS_Label.Anchor = AnchorStyles.Left;
            this.ChooseAnEDRMS_Label.AutoSize = true;
            this.ChooseAnEDRMS_Label.Location = new System.Drawing.Point(4, 8);
            this.ChooseAnEDRMS_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ChooseAnEDRMS_Label.Name = "ChooseAnEDRMS_Label";
            this.ChooseAnEDRMS_Label.Size = new System.Drawing.Size(191, 22);
            this.ChooseAnEDRMS_Label.TabIndex = 0;
            this.ChooseAnEDRMS_Label.Text = "Choose an Integration:";
            // 
            // EDRMS_ComboBox
            // 
            this.EDRMS_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.EDRMS_ComboBox.FormattingEnabled = true;
            this.EDRMS_ComboBox.Location = new System.Drawing.Point(203, 4);
            this.EDRMS_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.EDRMS_ComboBox.Name = "EDRMS_ComboBox";
            this.EDRMS_ComboBox.Size = new System.Drawing.Size(310, 30);
            this.EDRMS_ComboBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.EDRMS_ComboBox, "Select the Integration type from this list");
            this.EDRMS_ComboBox.SelectedIndexChanged += new System.EventHandler(this.EDRMS_ComboBox_SelectedIndexChanged);
            // 
            // Fields_TapPage
            // 
            this.Fields_TapPage.Controls.Add(this.Fields_GroupBox);
            this.Fields_TapPage.Location = new System.Drawing.Point(4, 31);
            this.Fields_TapPage.Margin = new System.Windows.Forms.Padding(4);
            this.Fields_TapPage.Name = "Fields_TapPage";
            this.Fields_TapPage.Size = new System.Drawing.Size(1042, 675);
            this.Fields_TapPage.TabIndex = 2;
            this.Fields_TapPage.Text = "Fields";
            // 
            // Fields_GroupBox
            // 
            this.Fields_GroupBox.AutoSize = true;
            this.Fields_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Fields_GroupBox.Controls.Add(this.Fields_DataGridView);
            this.Fields_GroupBox.Dock = DockStyle.Fill;
            this.Fields_GroupBox.Location = new System.Drawing.Point(0, 0);
            this.Fields_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.Fields_GroupBox.Name = "Fields_GroupBox";
            this.Fields_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.Fields_GroupBox.Size = new System.Drawing.Size(1042, 675);
            this.Fields_GroupBox.TabIndex = 0;
            this.Fields_GroupBox.TabStop = false;
            this.Fields_GroupBox.Text = "Fields";
            // 
            // Fields_DataGridView
            // 
            this.Fields_DataGridView.AllowUserToDeleteRows = false;
            this.Fields_DataGridView.AllowUserToResizeRows = false;
            this.Fields_DataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.Fields_DataGridView.ClearCurrentCellOnDisable = true;
            this.Fields_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Fields_DataGridView.ContextMenuStrip = this.Fields_ContextMenuStrip;
            this.Fields_DataGridView.DisabledStyle = null;
            this.Fields_DataGridView.Dock = DockStyle.Fill;
            this.Fields_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            this.Fields_DataGridView.EnabledStyle = null;
            this.Fields_DataGridView.Location = new System.Drawing.Point(4, 25);
            this.Fields_DataGridView.Margin = new System.Windows.Forms.Padding(4);
            this.Fields_DataGridView.Name = "Fields_DataGridView";
            this.Fields_DataGridView.RowHeaderStyle = PriraTor.Windows.WinForms.Controls.DataGridViews.DataGridRowHeaderStyles.NumberOfRow;
            this.Fields_DataGridView.RowHeadersWidth = 62;
            this.Fields_DataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.Fields_DataGridView.Size = new System.Drawing.Size(1034, 646);
            this.Fields_DataGridView.TabIndex = 0;
            this.Fields_DataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Fields_DataGridView_CellClick);
            this.Fields_DataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Fields_DataGridView_CellContentClick);
            this.Fields_DataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Fields_DataGridView_CellDoubleClick);
            this.Fields_DataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.Fields_DataGridView_CellEndEdit);
            this.Fields_DataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Fields_DataGridView_CellMouseDown);
            this.Fields_DataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.Fields_DataGridView_DefaultValuesNeeded);
            this.Fields_DataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.Fields_DataGridView_RowsAdded);
            this.Fields_DataGridView.Resize += new System.EventHandler(this.Fields_DataGridView_Resize);
            // 
            // Fields_ContextMenuStrip
            // 
            this.Fields_ContextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.Fields_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.insertANewFieldToolStripMenuItem,
                this.duplicateFieldToolStripMenuItem,
                this.duplicateFieldsToolStripMenuItem,
                this.toolStripSeparator1,
                this.CopyFields_ToolStripMenuItem,
                this.PasteFields_ToolStripMenuItem,
                this.deleteFieldToolStripMenuItem,
                this.deleteAllFieldsToolStripMenuItem,
                this.resetFieldSettingsToolStripMenuItem,
                this.toolStripSeparator2,
                this.moveFieldUpToolStripMenuItem,
                this.moveFieldDownToolStripMenuItem,
                this.moveFieldToFieldNumberToolStripMenuItem,
                this.toolStripSeparator3,
                this.arkAllFieldsMandatoryToolStripMenuItem,
                this.markAllFieldsNotMandatoryToolStripMenuItem,
                this.markSelectedFieldsMandatoryToolStripMenuItem,
                this.markSelectedFieldsNotMandatoryToolStripMenuItem
            });
            this.Fields_ContextMenuStrip.Name = "Fields_ContextMenuStrip";
            this.Fields_ContextMenuStrip.Size = new System.Drawing.Size(373, 502);
            this.Fields_ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.Fields_ContextMenuStrip_Opening);
            // 
            // insertANewFieldToolStripMenuItem
            // 
            this.insertANewFieldToolStripMenuItem.Name = "insertANewFieldToolStripMenuItem";
            this.insertANewFieldToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.insertANewFieldToolStripMenuItem.Text = "&Insert a new field";
            this.insertANewFieldToolStripMenuItem.Click += new System.EventHandler(this.insertANewFieldToolStripMenuItem_Click);
            // 
            // duplicateFieldToolStripMenuItem
            // 
            this.duplicateFieldToolStripMenuItem.Name = "duplicateFieldToolStripMenuItem";
            this.duplicateFieldToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.duplicateFieldToolStripMenuItem.Text = "D&uplicate Field";
            this.duplicateFieldToolStripMenuItem.Click += new System.EventHandler(this.duplicateFieldToolStripMenuItem_Click);
            // 
            // duplicateFieldsToolStripMenuItem
            // 
            this.duplicateFieldsToolStripMenuItem.Name = "duplicateFieldsToolStripMenuItem";
            this.duplicateFieldsToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.duplicateFieldsToolStripMenuItem.Text = "Duplicate Field&s";
            this.duplicateFieldsToolStripMenuItem.Click += new System.EventHandler(this.duplicateFieldsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(369, 6);
            // 
            // CopyFields_ToolStripMenuItem
            // 
            this.CopyFields_ToolStripMenuItem.Name = "CopyFields_ToolStripMenuItem";
            this.CopyFields_ToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.CopyFields_ToolStripMenuItem.Text = "&Copy Field(s)";
            this.CopyFields_ToolStripMenuItem.Click += new System.EventHandler(this.CopyFields_ToolStripMenuItem_Click);
            // 
            // PasteFields_ToolStripMenuItem
            // 
            this.PasteFields_ToolStripMenuItem.Name = "PasteFields_ToolStripMenuItem";
            this.PasteFields_ToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.PasteFields_ToolStripMenuItem.Text = "&Paste Field(s)";
            this.PasteFields_ToolStripMenuItem.Click += new System.EventHandler(this.PasteFields_ToolStripMenuItem_Click);
            // 
            // deleteFieldToolStripMenuItem
            // 
            this.deleteFieldToolStripMenuItem.Name = "deleteFieldToolStripMenuItem";
            this.deleteFieldToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.deleteFieldToolStripMenuItem.Text = "&Delete Field(s)";
            this.deleteFieldToolStripMenuItem.Click += new System.EventHandler(this.deleteFieldToolStripMenuItem_Click);
            // 
            // deleteAllFieldsToolStripMenuItem
            // 
            this.deleteAllFieldsToolStripMenuItem.Name = "deleteAllFieldsToolStripMenuItem";
            this.deleteAllFieldsToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.deleteAllFieldsToolStripMenuItem.Text = "Delete &All Fields";
            this.deleteAllFieldsToolStripMenuItem.Click += new System.EventHandler(this.deleteAllFieldsToolStripMenuItem_Click);
            // 
            // resetFieldSettingsToolStripMenuItem
            // 
            this.resetFieldSettingsToolStripMenuItem.Name = "resetFieldSettingsToolStripMenuItem";
            this.resetFieldSettingsToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.resetFieldSettingsToolStripMenuItem.Text = "&Reset Field Settings";
            this.resetFieldSettingsToolStripMenuItem.Click += new System.EventHandler(this.resetFieldSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(369, 6);
            // 
            // moveFieldUpToolStripMenuItem
            // 
            this.moveFieldUpToolStripMenuItem.Name = "moveFieldUpToolStripMenuItem";
            this.moveFieldUpToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.moveFieldUpToolStripMenuItem.Text = "&Move Field Up";
            this.moveFieldUpToolStripMenuItem.Click += new System.EventHandler(this.moveFieldUpToolStripMenuItem_Click);
            // 
            // moveFieldDownToolStripMenuItem
            // 
            this.moveFieldDownToolStripMenuItem.Name = "moveFieldDownToolStripMenuItem";
            this.moveFieldDownToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.moveFieldDownToolStripMenuItem.Text = "Move &Field Down";
            this.moveFieldDownToolStripMenuItem.Click += new System.EventHandler(this.moveFieldDownToolStripMenuItem_Click);
            // 
            // moveFieldToFieldNumberToolStripMenuItem
            // 
            this.moveFieldToFieldNumberToolStripMenuItem.Name = "moveFieldToFieldNumberToolStripMenuItem";
            this.moveFieldToFieldNumberToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.moveFieldToFieldNumberToolStripMenuItem.Text = "Move Field To Field &Number";
            this.moveFieldToFieldNumberToolStripMenuItem.Click += new System.EventHandler(this.moveFieldToFieldNumberToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(369, 6);
            // 
            // arkAllFieldsMandatoryToolStripMenuItem
            // 
            this.arkAllFieldsMandatoryToolStripMenuItem.Name = "arkAllFieldsMandatoryToolStripMenuItem";
            this.arkAllFieldsMandatoryToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.arkAllFieldsMandatoryToolStripMenuItem.Text = "Mar&k All Fields Mandatory";
            this.arkAllFieldsMandatoryToolStripMenuItem.Click += new System.EventHandler(this.markAllFieldsMandatoryToolStripMenuItem_Click);
            // 
            // markAllFieldsNotMandatoryToolStripMenuItem
            // 
            this.markAllFieldsNotMandatoryToolStripMenuItem.Name = "markAllFieldsNotMandatoryToolStripMenuItem";
            this.markAllFieldsNotMandatoryToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.markAllFieldsNotMandatoryToolStripMenuItem.Text = "Mark All Fields Not Mandat&ory";
            this.markAllFieldsNotMandatoryToolStripMenuItem.Click += new System.EventHandler(this.markAllFieldsNotMandatoryToolStripMenuItem_Click);
            // 
            // markSelectedFieldsMandatoryToolStripMenuItem
            // 
            this.markSelectedFieldsMandatoryToolStripMenuItem.Name = "markSelectedFieldsMandatoryToolStripMenuItem";
            this.markSelectedFieldsMandatoryToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.markSelectedFieldsMandatoryToolStripMenuItem.Text = "Mark S&elected Fields Mandatory";
            this.markSelectedFieldsMandatoryToolStripMenuItem.Click += new System.EventHandler(this.markSelectedFieldsMandatoryToolStripMenuItem_Click);
            // 
            // markSelectedFieldsNotMandatoryToolStripMenuItem
            // 
            this.markSelectedFieldsNotMandatoryToolStripMenuItem.Name = "markSelectedFieldsNotMandatoryToolStripMenuItem";
            this.markSelectedFieldsNotMandatoryToolStripMenuItem.Size = new System.Drawing.Size(372, 32);
            this.markSelectedFieldsNotMandatoryToolStripMenuItem.Text = "Mark Se&lected Fields Not Mandatory";
            this.markSelectedFieldsNotMandatoryToolStripMenuItem.Click += new System.EventHandler(this.markSelectedFieldsNotMandatoryToolStripMenuItem_Click);

            // 
            // Groups_TapPage
            // 
            this.Groups_TapPage.Controls.Add(this.FieldGroupsSettings_GroupBox);
            this.Groups_TapPage.Location = new System.Drawing.Point(4, 31);
            this.Groups_TapPage.Margin = new System.Windows.Forms.Padding(4);
            this.Groups_TapPage.Name = "Groups_TapPage";
            this.Groups_TapPage.Size = new System.Drawing.Size(1042, 675);
            this.Groups_TapPage.TabIndex = 3;
            this.Groups_TapPage.Text = "Groups";
            this.Groups_TapPage.UseVisualStyleBackColor = true;
            // 
            // FieldGroupsSettings_GroupBox
            // 
            this.FieldGroupsSettings_GroupBox.AutoSize = true;
            this.FieldGroupsSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FieldGroupsSettings_GroupBox.Controls.Add(this.Groups_TableLayoutPanel);
            this.FieldGroupsSettings_GroupBox.Dock = DockStyle.Fill;
            this.FieldGroupsSettings_GroupBox.Location = new System.Drawing.Point(0, 0);
            this.FieldGroupsSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.FieldGroupsSettings_GroupBox.Name = "FieldGroupsSettings_GroupBox";
            this.FieldGroupsSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.FieldGroupsSettings_GroupBox.Size = new System.Drawing.Size(1042, 675);
            this.FieldGroupsSettings_GroupBox.TabIndex = 0;
            this.FieldGroupsSettings_GroupBox.TabStop = false;
            this.FieldGroupsSettings_GroupBox.Text = "Field Groups Settings";
            // 
            // Groups_TableLayoutPanel
            // 
            this.Groups_TableLayoutPanel.AutoSize = true;
            this.Groups_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Groups_TableLayoutPanel.ColumnCount = 2;
            this.Groups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Groups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.Groups_TableLayoutPanel.Controls.Add(this.EditGroup_Button, 1, 1);
            this.Groups_TableLayoutPanel.Controls.Add(this.NewGroup_Button, 1, 0);
            this.Groups_TableLayoutPanel.Controls.Add(this.EditAllGroups_Button, 1, 2);
            this.Groups_TableLayoutPanel.Controls.Add(this.DeleteGroup_Button, 1, 3);
            this.Groups_TableLayoutPanel.Controls.Add(this.OMRGroups_ListView, 0, 0);
            this.Groups_TableLayoutPanel.Controls.Add(this.EnableGroupZoneOmrNAValues_CheckBox, 0, 4);
            this.Groups_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Groups_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.Groups_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Groups_TableLayoutPanel.Name = "Groups_TableLayoutPanel";
            this.Groups_TableLayoutPanel.RowCount = 5;
            this.Groups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Groups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Groups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Groups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Groups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Groups_TableLayoutPanel.Size = new System.Drawing.Size(1034, 646);
            this.Groups_TableLayoutPanel.TabIndex = 0;
            // 
            // EditGroup_Button
            // 
            this.EditGroup_Button.AutoSize = true;
            this.EditGroup_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.EditGroup_Button.Location = new System.Drawing.Point(888, 57);
            this.EditGroup_Button.Margin = new System.Windows.Forms.Padding(4);
            this.EditGroup_Button.MinimumSize = new Size(142, 45);
            this.EditGroup_Button.Name = "EditGroup_Button";
            this.EditGroup_Button.Size = new System.Drawing.Size(142, 45);
            this.EditGroup_Button.TabIndex = 2;
            this.EditGroup_Button.Text = "&Edit";
            this.Main_ToolTip.SetToolTip(this.EditGroup_Button, "Edit the selected field group");
            this.EditGroup_Button.UseVisualStyleBackColor = true;
            this.EditGroup_Button.Click += new System.EventHandler(this.EditGroup_Button_Click);
            // 
            // NewGroup_Button
            // 
            this.NewGroup_Button.AutoSize = true;
            this.NewGroup_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.NewGroup_Button.Location = new System.Drawing.Point(888, 4);
            this.NewGroup_Button.Margin = new System.Windows.Forms.Padding(4);
            this.NewGroup_Button.MinimumSize = new Size(142, 45);
            this.NewGroup_Button.Name = "NewGroup_Button";
            this.NewGroup_Button.Size = new System.Drawing.Size(142, 45);
            this.NewGroup_Button.TabIndex = 1;
            this.NewGroup_Button.Text = "&New";
            this.Main_ToolTip.SetToolTip(this.NewGroup_Button, "Create a new field group");
            this.NewGroup_Button.UseVisualStyleBackColor = true;
            this.NewGroup_Button.Click += new System.EventHandler(this.NewGroup_Button_Click);
            // 
            // EditAllGroups_Button
            // 
            this.EditAllGroups_Button.AutoSize = true;
            this.EditAllGroups_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.EditAllGroups_Button.Location = new System.Drawing.Point(888, 110);
            this.EditAllGroups_Button.Margin = new System.Windows.Forms.Padding(4);
            this.EditAllGroups_Button.MinimumSize = new Size(142, 45);
            this.EditAllGroups_Button.Name = "EditAllGroups_Button";
            this.EditAllGroups_Button.Size = new System.Drawing.Size(142, 45);
            this.EditAllGroups_Button.TabIndex = 3;
            this.EditAllGroups_Button.Text = "Edit &All";
            this.Main_ToolTip.SetToolTip(this.EditAllGroups_Button, "Edit all groups");
            this.EditAllGroups_Button.UseVisualStyleBackColor = true;
            this.EditAllGroups_Button.Click += new System.EventHandler(this.EditAllGroups_Button_Click);
            // 
            // DeleteGroup_Button
            // 
            this.DeleteGroup_Button.AutoSize = true;
            this.DeleteGroup_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.DeleteGroup_Button.Location = new System.Drawing.Point(888, 163);
            this.DeleteGroup_Button.Margin = new System.Windows.Forms.Padding(4);
            this.DeleteGroup_Button.MinimumSize = new Size(142, 45);
            this.DeleteGroup_Button.Name = "DeleteGroup_Button";
            this.DeleteGroup_Button.Size = new System.Drawing.Size(142, 45);
            this.DeleteGroup_Button.TabIndex = 4;
            this.DeleteGroup_Button.Text = "&Delete";
            this.Main_ToolTip.SetToolTip(this.DeleteGroup_Button, "Delete the selected field group");
            this.DeleteGroup_Button.UseVisualStyleBackColor = true;
            this.DeleteGroup_Button.Click += new System.EventHandler(this.DeleteGroup_Button_Click);
            // 
            // OMRGroups_ListView
            // 
            this.OMRGroups_ListView.Columns.AddRange(new ColumnHeader[] { this.OMRGroups_Column });
            this.OMRGroups_ListView.Dock = DockStyle.Fill;
            this.OMRGroups_ListView.HeaderStyle = ColumnHeaderStyle.None;
            this.OMRGroups_ListView.HideSelection = false;
            this.OMRGroups_ListView.Location = new System.Drawing.Point(4, 4);
            this.OMRGroups_ListView.Margin = new System.Windows.Forms.Padding(4);
            this.OMRGroups_ListView.Name = "OMRGroups_ListView";
            this.Groups_TableLayoutPanel.SetRowSpan(this.OMRGroups_ListView, 4);
            this.OMRGroups_ListView.Size = new System.Drawing.Size(876, 452);
            this.OMRGroups_ListView.TabIndex = 0;
            this.OMRGroups_ListView.UseCompatibleStateImageBehavior = false;
            this.OMRGroups_ListView.View = View.Details;
            this.OMRGroups_ListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OMRGroups_ListView_ItemSelectionChanged);
            this.OMRGroups_ListView.SelectedIndexChanged += new System.EventHandler(this.OMRGroups_ListView_SelectedIndexChanged);
            this.OMRGroups_ListView.SizeChanged += new System.EventHandler(this.OMRGroups_ListView_SizeChanged);
            this.OMRGroups_ListView.DoubleClick += new System.EventHandler(this.OMRGroups_ListView_DoubleClick);
            // 
            // OMRGroups_Column
            // 
            this.OMRGroups_Column.Text = string.Empty;
            this.OMRGroups_Column.Width = 516;
            // 
            // EnableGroupZoneOmrNAValues_CheckBox
            // 
            this.EnableGroupZoneOmrNAValues_CheckBox.AutoSize = true;
            this.EnableGroupZoneOmrNAValues_CheckBox.Location = new System.Drawing.Point(4, 464);
            this.EnableGroupZoneOmrNAValues_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.EnableGroupZoneOmrNAValues_CheckBox.Name = "EnableGroupZoneOmrNAValues_CheckBox";
            this.EnableGroupZoneOmrNAValues_CheckBox.Size = new System.Drawing.Size(416, 26);
            this.EnableGroupZoneOmrNAValues_CheckBox.TabIndex = 5;
            this.EnableGroupZoneOmrNAValues_CheckBox.Text = "Enable Group OMR NA (Not Applicable) Values";
            this.Main_ToolTip.SetToolTip(this.EnableGroupZoneOmrNAValues_CheckBox, resources.GetString("EnableGroupZoneOmrNAValues_CheckBox.ToolTip"));
            this.EnableGroupZoneOmrNAValues_CheckBox.UseVisualStyleBackColor = true;

            // 
            // Output_TapPage
            // 
            this.Output_TapPage.Controls.Add(this.OutputSettings_GroupBox);
            this.Output_TapPage.Location = new System.Drawing.Point(4, 31);
            this.Output_TapPage.Margin = new System.Windows.Forms.Padding(4);
            this.Output_TapPage.Name = "Output_TapPage";
            this.Output_TapPage.Size = new System.Drawing.Size(1042, 675);
            this.Output_TapPage.TabIndex = 4;
            this.Output_TapPage.Text = "Output";
            this.Output_TapPage.UseVisualStyleBackColor = true;
            // 
            // OutputSettings_GroupBox
            // 
            this.OutputSettings_GroupBox.AutoSize = true;
            this.OutputSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputSettings_GroupBox.Controls.Add(this.Output_TableLayoutPanel);
            this.OutputSettings_GroupBox.Dock = DockStyle.Fill;
            this.OutputSettings_GroupBox.Location = new System.Drawing.Point(0, 0);
            this.OutputSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.OutputSettings_GroupBox.Name = "OutputSettings_GroupBox";
            this.OutputSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.OutputSettings_GroupBox.Size = new System.Drawing.Size(1042, 675);
            this.OutputSettings_GroupBox.TabIndex = 0;
            this.OutputSettings_GroupBox.TabStop = false;
            this.OutputSettings_GroupBox.Text = "Output Settings";
            // 
            // Output_TableLayoutPanel
            // 
            this.Output_TableLayoutPanel.AutoSize = true;
            this.Output_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Output_TableLayoutPanel.ColumnCount = 1;
            this.Output_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 44.26471F));
            this.Output_TableLayoutPanel.Controls.Add(this.IndexName_TableLayoutPanel, 0, 0);
            this.Output_TableLayoutPanel.Controls.Add(this.Output_HSplitContainer, 0, 1);
            this.Output_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Output_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.Output_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Output_TableLayoutPanel.Name = "Output_TableLayoutPanel";
            this.Output_TableLayoutPanel.RowCount = 2;
            this.Output_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            this.Output_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.Output_TableLayoutPanel.Size = new System.Drawing.Size(1034, 646);
            this.Output_TableLayoutPanel.TabIndex = 0;
            // 
            // IndexName_TableLayoutPanel
            // 
            this.IndexName_TableLayoutPanel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.IndexName_TableLayoutPanel.AutoSize = true;
            this.IndexName_TableLayoutPanel.ColumnCount = 4;
            this.IndexName_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.IndexName_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.IndexName_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.IndexName_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.IndexName_TableLayoutPanel.Controls.Add(this.EditIndexFileNotes_Button, 3, 0);
            this.IndexName_TableLayoutPanel.Controls.Add(this.IndexFile_DropDownButton, 0, 0);
            this.IndexName_TableLayoutPanel.Controls.Add(this.IndexName_Label, 1, 0);
            this.IndexName_TableLayoutPanel.Controls.Add(this.Name_TextBox, 2, 0);
            this.IndexName_TableLayoutPanel.Location = new System.Drawing.Point(4, 4);
            this.IndexName_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.IndexName_TableLayoutPanel.Name = "IndexName_TableLayoutPanel";
            this.IndexName_TableLayoutPanel.RowCount = 1;
            this.IndexName_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.IndexName_TableLayoutPanel.Size = new System.Drawing.Size(1026, 50);
            this.IndexName_TableLayoutPanel.TabIndex = 3;
            // 
            // EditIndexFileNotes_Button
            // 
            this.EditIndexFileNotes_Button.Anchor = AnchorStyles.Left;
            this.EditIndexFileNotes_Button.AutoSize = true;
            this.EditIndexFileNotes_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.EditIndexFileNotes_Button.Image = PriraTor.Desktop.Properties.Resources.EditNotes;
            this.EditIndexFileNotes_Button.ImageAlign = ContentAlignment.MiddleLeft;
            this.EditIndexFileNotes_Button.Location = new System.Drawing.Point(980, 4);
            this.EditIndexFileNotes_Button.Margin = new System.Windows.Forms.Padding(4);
            this.EditIndexFileNotes_Button.MinimumSize = new System.Drawing.Size(42, 42);
            this.EditIndexFileNotes_Button.Name = "EditIndexFileNotes_Button";
            this.EditIndexFileNotes_Button.Size = new System.Drawing.Size(42, 42);
            this.EditIndexFileNotes_Button.TabIndex = 8;
            this.Main_ToolTip.SetToolTip(this.EditIndexFileNotes_Button, "Edit Notes");
            this.EditIndexFileNotes_Button.UseVisualStyleBackColor = true;
            this.EditIndexFileNotes_Button.Click += new System.EventHandler(this.EditIndexFileNotes_Button_Click);
            // 
            // IndexFile_DropDownButton
            // 
            this.IndexFile_DropDownButton.Anchor = AnchorStyles.Left;
            this.IndexFile_DropDownButton.AutoSize = true;
            this.IndexFile_DropDownButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.IndexFile_DropDownButton.Location = new System.Drawing.Point(4, 6);
            this.IndexFile_DropDownButton.Margin = new System.Windows.Forms.Padding(4);
            this.IndexFile_DropDownButton.MinimumSize = new Size(75, 38);
            this.IndexFile_DropDownButton.Name = "IndexFile_DropDownButton";
            this.IndexFile_DropDownButton.Size = new System.Drawing.Size(75, 38);
            this.IndexFile_DropDownButton.TabIndex = 0;
            this.IndexFile_DropDownButton.Text = "1";
            this.Main_ToolTip.SetToolTip(this.IndexFile_DropDownButton, "The currently selected index file");
            this.IndexFile_DropDownButton.UseVisualStyleBackColor = true;
            this.IndexFile_DropDownButton.DropDownOpening += new System.EventHandler(this.IndexFile_DropDownButton_DropDownOpening);
            // 
            // IndexName_Label
            // 
            this.IndexName_Label.Anchor = AnchorStyles.Left;
            this.IndexName_Label.AutoSize = true;
            this.IndexName_Label.Location = new System.Drawing.Point(87, 14);
            this.IndexName_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.IndexName_Label.Name = "IndexName_Label";
            this.IndexName_Label.Size = new System.Drawing.Size(57, 22);
            this.IndexName_Label.TabIndex = 1;
            this.IndexName_Label.Text = "Name";
            // 
            // Name_TextBox
            // 
            this.Name_TextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.Name_TextBox.Location = new System.Drawing.Point(152, 11);
            this.Name_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.Name_TextBox.Name = "Name_TextBox";
            this.Name_TextBox.Size = new System.Drawing.Size(820, 28);
            this.Name_TextBox.TabIndex = 2;
            this.Name_TextBox.TextChanged += new System.EventHandler(this.Name_TextBox_TextChanged);
            // 
            // Output_HSplitContainer
            // 
            this.Output_HSplitContainer.Dock = DockStyle.Fill;
            this.Output_HSplitContainer.Location = new System.Drawing.Point(4, 64);
            this.Output_HSplitContainer.Margin = new System.Windows.Forms.Padding(4);
            this.Output_HSplitContainer.Name = "Output_HSplitContainer";
            // 
            // Output_HSplitContainer.Panel1
            // 
            this.Output_HSplitContainer.Panel1.Controls.Add(this.Output_PropertyGrid);
            // 
            // Output_HSplitContainer.Panel2
            // 
            this.Output_HSplitContainer.Panel2.Controls.Add(this.OutputFileFormat_GroupBox);
            this.Output_HSplitContainer.Size = new System.Drawing.Size(1026, 578);
            this.Output_HSplitContainer.SplitterDistance = 342;
            this.Output_HSplitContainer.SplitterStyle = PriraTor.Desktop.UI.WinForms.Controls.GrabHandleSplitContainer.SplitterStyles.Thumb;
            this.Output_HSplitContainer.SplitterWidth = 12;
            this.Output_HSplitContainer.TabIndex = 4;
            this.Output_HSplitContainer.ThumbColour = System.Drawing.SystemColors.ControlDark;
            this.Output_HSplitContainer.ThumbHatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            this.Output_HSplitContainer.ThumbSize = 24;
            // 
            // Output_PropertyGrid
            // 
            this.Output_PropertyGrid.AutoAddMissingCategories = false;
            this.Output_PropertyGrid.Dock = DockStyle.Fill;
            this.Output_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(241, 239, 226);
            this.Output_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
            this.Output_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(241, 239, 226);
            this.Output_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(113, 111, 100);
            this.Output_PropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.Output_PropertyGrid.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.Output_PropertyGrid.Name = "Output_PropertyGrid";
            this.Output_PropertyGrid.ShowTooltipPopup = false;
            this.Output_PropertyGrid.Size = new System.Drawing.Size(342, 578);
            this.Output_PropertyGrid.TabIndex = 0;
            this.Output_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(this.Output_PropertyGrid_PropertyBrowsing);
            this.Output_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(this.Output_PropertyGrid_PropertyChanged);
            // 
            // OutputFileFormat_GroupBox
            // 
            this.OutputFileFormat_GroupBox.AutoSize = true;
            this.OutputFileFormat_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OutputFileFormat_GroupBox.Controls.Add(this.Output_TablessTabs);
            this.OutputFileFormat_GroupBox.Dock = DockStyle.Fill;
            this.OutputFileFormat_GroupBox.Location = new System.Drawing.Point(0, 0);
            this.OutputFileFormat_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.OutputFileFormat_GroupBox.Name = "OutputFileFormat_GroupBox";
            this.OutputFileFormat_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.OutputFileFormat_GroupBox.Size = new System.Drawing.Size(672, 578);
            this.OutputFileFormat_GroupBox.TabIndex = 2;
            this.OutputFileFormat_GroupBox.TabStop = false;
            this.OutputFileFormat_GroupBox.Text = "File Format";
            // 
            // Output_TablessTabs
            // 
            this.Output_TablessTabs.Controls.Add(this.Csv_TabPage);
            this.Output_TablessTabs.Controls.Add(this.Xml_TabPage);
            this.Output_TablessTabs.Dock = DockStyle.Fill;
            this.Output_TablessTabs.Location = new System.Drawing.Point(4, 25);
            this.Output_TablessTabs.Margin = new System.Windows.Forms.Padding(4);
            this.Output_TablessTabs.Name = "Output_TablessTabs";
            this.Output_TablessTabs.SelectedIndex = 0;
            this.Output_TablessTabs.Size = new System.Drawing.Size(664, 549);
            this.Output_TablessTabs.TabIndex = 0;
            // 
            // Csv_TabPage
            // 
            this.Csv_TabPage.Controls.Add(this.CustomCsv_Editor);
            this.Csv_TabPage.Location = new System.Drawing.Point(4, 31);
            this.Csv_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.Csv_TabPage.Name = "Csv_TabPage";
            this.Csv_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.Csv_TabPage.Size = new System.Drawing.Size(656, 514);
            this.Csv_TabPage.TabIndex = 0;
            this.Csv_TabPage.Text = "csv";
            this.Csv_TabPage.UseVisualStyleBackColor = true;
            // 
            // CustomCsv_Editor
            // 
            this.CustomCsv_Editor.Dock = DockStyle.Fill;
            this.CustomCsv_Editor.Location = new System.Drawing.Point(4, 4);
            this.CustomCsv_Editor.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.CustomCsv_Editor.Name = "CustomCsv_Editor";
            this.CustomCsv_Editor.Size = new System.Drawing.Size(648, 506);
            this.CustomCsv_Editor.TabIndex = 0;
            // 
            // Xml_TabPage
            // 
            this.Xml_TabPage.Controls.Add(this.CustomXml_Editor);
            this.Xml_TabPage.Location = new System.Drawing.Point(4, 31);
            this.Xml_TabPage.Margin = new System.Windows.Forms.Padding(4);
            this.Xml_TabPage.Name = "Xml_TabPage";
            this.Xml_TabPage.Padding = new System.Windows.Forms.Padding(4);
            this.Xml_TabPage.Size = new System.Drawing.Size(656, 518);
            this.Xml_TabPage.TabIndex = 1;
            this.Xml_TabPage.Text = "xml";
            this.Xml_TabPage.UseVisualStyleBackColor = true;
            // 
            // CustomXml_Editor
            // 
            this.CustomXml_Editor.Dock = DockStyle.Fill;
            this.CustomXml_Editor.Location = new System.Drawing.Point(4, 4);
            this.CustomXml_Editor.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.CustomXml_Editor.Name = "CustomXml_Editor";
            this.CustomXml_Editor.Size = new System.Drawing.Size(648, 510);
            this.CustomXml_Editor.TabIndex = 0;

            // 
            // Viewer_TapPage
            // 
            this.Viewer_TapPage.Controls.Add(this.ViewerSettings_GroupBox);
            this.Viewer_TapPage.Location = new System.Drawing.Point(4, 31);
            this.Viewer_TapPage.Margin = new System.Windows.Forms.Padding(4);
            this.Viewer_TapPage.Name = "Viewer_TapPage";
            this.Viewer_TapPage.Size = new System.Drawing.Size(1042, 675);
            this.Viewer_TapPage.TabIndex = 5;
            this.Viewer_TapPage.Text = "Viewer";
            this.Viewer_TapPage.UseVisualStyleBackColor = true;
            // 
            // ViewerSettings_GroupBox
            // 
            this.ViewerSettings_GroupBox.AutoSize = true;
            this.ViewerSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ViewerSettings_GroupBox.Controls.Add(this.Viewer_TableLayoutPanel);
            this.ViewerSettings_GroupBox.Dock = DockStyle.Fill;
            this.ViewerSettings_GroupBox.Location = new System.Drawing.Point(0, 0);
            this.ViewerSettings_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.ViewerSettings_GroupBox.Name = "ViewerSettings_GroupBox";
            this.ViewerSettings_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.ViewerSettings_GroupBox.Size = new System.Drawing.Size(1042, 675);
            this.ViewerSettings_GroupBox.TabIndex = 0;
            this.ViewerSettings_GroupBox.TabStop = false;
            this.ViewerSettings_GroupBox.Text = "Viewer Settings";
            // 
            // Viewer_TableLayoutPanel
            // 
            this.Viewer_TableLayoutPanel.AutoSize = true;
            this.Viewer_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Viewer_TableLayoutPanel.ColumnCount = 2;
            this.Viewer_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        }
    }
}
