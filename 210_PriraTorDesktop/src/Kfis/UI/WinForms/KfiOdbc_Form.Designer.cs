using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiOdbc_Form
    {
        private System.ComponentModel.IContainer components = null;
        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiOdbc_Form));
            this.ConnectionDetails_GroupBox = new System.Windows.Forms.GroupBox();
            this.ConnectionDetails_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Explorer_Button = new System.Windows.Forms.Button();
            this.EditLookups_Button = new System.Windows.Forms.Button();
            this.ConnectorOptions_GroupBox = new System.Windows.Forms.GroupBox();
            this.ConnectorOptions_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Disabled_RadioButton = new System.Windows.Forms.RadioButton();
            this.Fallback_TextBox = new System.Windows.Forms.TextBox();
            this.ImageRetrievalOptions_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Blob_RadioButton = new System.Windows.Forms.RadioButton();
            this.UrlUncPath_RadioButton = new System.Windows.Forms.RadioButton();
            this.ConfigureSearch_Button = new System.Windows.Forms.Button();
            this.UserSearch_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListOnce_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListKFIStartup_RadioButton = new System.Windows.Forms.RadioButton();
            this.ReturnImageByPlaceHolder_RadioButton = new System.Windows.Forms.RadioButton();
            this.BuildListDocument_RadioButton = new System.Windows.Forms.RadioButton();
            this.ReturnValueByPlaceHolder_RadioButton = new System.Windows.Forms.RadioButton();
            this.SQLStatement_GroupBox = new System.Windows.Forms.GroupBox();
            this.SQLStatement_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SQLStatement_TextBox = new System.Windows.Forms.TextBox();
            this.SQLResults_TextBox = new System.Windows.Forms.TextBox();
            this.Results_DataGridView = new System.Windows.Forms.DataGridView();
            this.OdbcParameter_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.UseOutputParameter_CheckBox = new System.Windows.Forms.CheckBox();
            this.OutputParameterName_Label = new System.Windows.Forms.Label();
            this.OutputParameterName_TextBox = new System.Windows.Forms.TextBox();
            this.OutputParameterType_ComboBox = new System.Windows.Forms.ComboBox();
            this.OutputParameterSize_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.FieldValue_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.FieldValue_Label = new System.Windows.Forms.Label();
            this.FieldValue_TextBox = new System.Windows.Forms.TextBox();
            this.Test_Button = new System.Windows.Forms.Button();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Print_Button = new System.Windows.Forms.Button();
            this.Hints_Button = new System.Windows.Forms.Button();
            this.Form_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.dataSourceConnectionEditorView1 = new DataSourceConnectionEditorView();
            this.ConnectionDetails_GroupBox.SuspendLayout();
            this.ConnectionDetails_TableLayoutPanel.SuspendLayout();
            this.ConnectorOptions_GroupBox.SuspendLayout();
            this.ConnectorOptions_TableLayoutPanel.SuspendLayout();
            this.ImageRetrievalOptions_FlowLayoutPanel.SuspendLayout();
            this.SQLStatement_GroupBox.SuspendLayout();
            this.SQLStatement_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Results_DataGridView)).BeginInit();
            this.OdbcParameter_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OutputParameterSize_NumericUpDown)).BeginInit();
            this.FieldValue_FlowLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConnectionDetails_GroupBox
            // 
            this.ConnectionDetails_GroupBox.AutoSize = true;
            this.ConnectionDetails_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectionDetails_GroupBox.Controls.Add(this.ConnectionDetails_TableLayoutPanel);
            this.ConnectionDetails_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionDetails_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.ConnectionDetails_GroupBox.Name = "ConnectionDetails_GroupBox";
            this.ConnectionDetails_GroupBox.Size = new System.Drawing.Size(325, 261);
            this.ConnectionDetails_GroupBox.TabIndex = 0;
            this.ConnectionDetails_GroupBox.TabStop = false;
            this.ConnectionDetails_GroupBox.Text = "Connection Details";
            // 
            // ConnectionDetails_TableLayoutPanel
            // 
            this.ConnectionDetails_TableLayoutPanel.AutoScroll = true;
            this.ConnectionDetails_TableLayoutPanel.AutoSize = true;
            this.ConnectionDetails_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectionDetails_TableLayoutPanel.ColumnCount = 3;
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.elementHost1, 0, 0);
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.Explorer_Button, 1, 1);
            this.ConnectionDetails_TableLayoutPanel.Controls.Add(this.EditLookups_Button, 0, 1);
            this.ConnectionDetails_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectionDetails_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ConnectionDetails_TableLayoutPanel.Name = "ConnectionDetails_TableLayoutPanel";
            this.ConnectionDetails_TableLayoutPanel.RowCount = 3;
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectionDetails_TableLayoutPanel.Size = new System.Drawing.Size(319, 241);
            this.ConnectionDetails_TableLayoutPanel.TabIndex = 10;
            // 
            // Explorer_Button
            // 
            this.Explorer_Button.AutoSize = true;
            this.Explorer_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Explorer_Button.Location = new System.Drawing.Point(104, 208);
            this.Explorer_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Explorer_Button.Name = "Explorer_Button";
            this.Explorer_Button.Size = new System.Drawing.Size(95, 30);
            this.Explorer_Button.TabIndex = 2;
            this.Explorer_Button.Text = "Explorer";
            this.Form_ToolTips.SetToolTip(this.Explorer_Button, "Open Windows Explorer");
            this.Explorer_Button.UseVisualStyleBackColor = true;
            this.Explorer_Button.Click += new System.EventHandler(this.Explorer_Button_Click);
            // 
            // EditLookups_Button
            // 
            this.EditLookups_Button.AutoSize = true;
            this.EditLookups_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditLookups_Button.Enabled = false;
            this.EditLookups_Button.Location = new System.Drawing.Point(3, 208);
            this.EditLookups_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.EditLookups_Button.Name = "EditLookups_Button";
            this.EditLookups_Button.Size = new System.Drawing.Size(95, 30);
            this.EditLookups_Button.TabIndex = 7;
            this.EditLookups_Button.Text = "Edit Lookups";
            this.Form_ToolTips.SetToolTip(this.EditLookups_Button, "Setup and edit lookups");
            this.EditLookups_Button.UseVisualStyleBackColor = true;
            this.EditLookups_Button.Click += new System.EventHandler(this.EditLookups_Button_Click);
            // 
            // ConnectorOptions_GroupBox
            // 
            this.ConnectorOptions_GroupBox.AutoSize = true;
            this.ConnectorOptions_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectorOptions_GroupBox.Controls.Add(this.ConnectorOptions_TableLayoutPanel);
            this.ConnectorOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.ConnectorOptions_GroupBox.Location = new System.Drawing.Point(334, 3);
            this.ConnectorOptions_GroupBox.Name = "ConnectorOptions_GroupBox";
            this.ConnectorOptions_GroupBox.Size = new System.Drawing.Size(326, 261);
            this.ConnectorOptions_GroupBox.TabIndex = 1;
            this.ConnectorOptions_GroupBox.TabStop = false;
            this.ConnectorOptions_GroupBox.Text = "Connector Options";
            // 
            // ConnectorOptions_TableLayoutPanel
            // 
            this.ConnectorOptions_TableLayoutPanel.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectorOptions_TableLayoutPanel.ColumnCount = 2;
            this.ConnectorOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectorOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.Disabled_RadioButton, 0, 0);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.Fallback_TextBox, 1, 8);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ImageRetrievalOptions_FlowLayoutPanel, 0, 6);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ConfigureSearch_Button, 0, 8);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.UserSearch_RadioButton, 0, 7);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListOnce_RadioButton, 0, 1);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListKFIStartup_RadioButton, 0, 2);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ReturnImageByPlaceHolder_RadioButton, 0, 5);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.BuildListDocument_RadioButton, 0, 3);
            this.ConnectorOptions_TableLayoutPanel.Controls.Add(this.ReturnValueByPlaceHolder_RadioButton, 0, 4);
            this.ConnectorOptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectorOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ConnectorOptions_TableLayoutPanel.Name = "ConnectorOptions_TableLayoutPanel";
            this.ConnectorOptions_TableLayoutPanel.RowCount = 9;
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ConnectorOptions_TableLayoutPanel.Size = new System.Drawing.Size(320, 241);
            this.ConnectorOptions_TableLayoutPanel.TabIndex = 20;
            // 
            // Disabled_RadioButton
            // 
            this.Disabled_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.Disabled_RadioButton, 2);
            this.Disabled_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.Disabled_RadioButton.Name = "Disabled_RadioButton";
            this.Disabled_RadioButton.Size = new System.Drawing.Size(74, 19);
            this.Disabled_RadioButton.TabIndex = 8;
            this.Disabled_RadioButton.TabStop = true;
            this.Disabled_RadioButton.Text = "Disabled";
            this.Form_ToolTips.SetToolTip(this.Disabled_RadioButton, "Select this option to build the list now, and never refresh it");
            this.Disabled_RadioButton.UseVisualStyleBackColor = true;
            this.Disabled_RadioButton.CheckedChanged += new System.EventHandler(this.Disabled_RadioButton_CheckedChanged);
            // 
            // Fallback_TextBox
            // 
            this.Fallback_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Fallback_TextBox.Location = new System.Drawing.Point(121, 212);
            this.Fallback_TextBox.Name = "Fallback_TextBox";
            this.Fallback_TextBox.Size = new System.Drawing.Size(203, 21);
            this.Fallback_TextBox.TabIndex = 18;
            this.Form_ToolTips.SetToolTip(this.Fallback_TextBox, "Enter the table or view name to search when no rows are returned by a placeholder query");
            this.Fallback_TextBox.TextChanged += new System.EventHandler(this.Fallback_TextBox_TextChanged);
            // 
            // ImageRetrievalOptions_FlowLayoutPanel
            // 
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ImageRetrievalOptions_FlowLayoutPanel, 2);
            this.ImageRetrievalOptions_FlowLayoutPanel.Controls.Add(this.Blob_RadioButton);
            this.ImageRetrievalOptions_FlowLayoutPanel.Controls.Add(this.UrlUncPath_RadioButton);
            this.ImageRetrievalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(30, 153);
            this.ImageRetrievalOptions_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.ImageRetrievalOptions_FlowLayoutPanel.Name = "ImageRetrievalOptions_FlowLayoutPanel";
            this.ImageRetrievalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(289, 24);
            this.ImageRetrievalOptions_FlowLayoutPanel.TabIndex = 19;
            // 
            // Blob_RadioButton
            // 
            this.Blob_RadioButton.AutoSize = true;
            this.Blob_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.Blob_RadioButton.Name = "Blob_RadioButton";
            this.Blob_RadioButton.Size = new System.Drawing.Size(57, 19);
            this.Blob_RadioButton.TabIndex = 14;
            this.Blob_RadioButton.TabStop = true;
            this.Blob_RadioButton.Text = "BLOB";
            this.Form_ToolTips.SetToolTip(this.Blob_RadioButton, "Returned value is a BLOB containing the image");
            this.Blob_RadioButton.UseVisualStyleBackColor = true;
            // 
            // UrlUncPath_RadioButton
            // 
            this.UrlUncPath_RadioButton.AutoSize = true;
            this.UrlUncPath_RadioButton.Location = new System.Drawing.Point(66, 3);
            this.UrlUncPath_RadioButton.Name = "UrlUncPath_RadioButton";
            this.UrlUncPath_RadioButton.Size = new System.Drawing.Size(107, 19);
            this.UrlUncPath_RadioButton.TabIndex = 15;
            this.UrlUncPath_RadioButton.TabStop = true;
            this.UrlUncPath_RadioButton.Text = "URL/UNC Path";
            this.Form_ToolTips.SetToolTip(this.UrlUncPath_RadioButton, "Returned value contains an image path URL");
            this.UrlUncPath_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ConfigureSearch_Button
            // 
            this.ConfigureSearch_Button.AutoSize = true;
            this.ConfigureSearch_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConfigureSearch_Button.Enabled = false;
            this.ConfigureSearch_Button.Location = new System.Drawing.Point(3, 208);
            this.ConfigureSearch_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.ConfigureSearch_Button.Name = "ConfigureSearch_Button";
            this.ConfigureSearch_Button.Size = new System.Drawing.Size(112, 30);
            this.ConfigureSearch_Button.TabIndex = 17;
            this.ConfigureSearch_Button.Text = "Configure Search";
            this.Form_ToolTips.SetToolTip(this.ConfigureSearch_Button, "Configure the database search form");
            this.ConfigureSearch_Button.UseVisualStyleBackColor = true;
            this.ConfigureSearch_Button.Click += new System.EventHandler(this.ConfigureSearch_Button_Click);
            // 
            // UserSearch_RadioButton
            // 
            this.UserSearch_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.UserSearch_RadioButton, 2);
            this.UserSearch_RadioButton.Location = new System.Drawing.Point(3, 183);
            this.UserSearch_RadioButton.Name = "UserSearch_RadioButton";
            this.UserSearch_RadioButton.Size = new System.Drawing.Size(295, 19);
            this.UserSearch_RadioButton.TabIndex = 16;
            this.UserSearch_RadioButton.TabStop = true;
            this.UserSearch_RadioButton.Text = "User Search of a table/view during KFI processing";
            this.Form_ToolTips.SetToolTip(this.UserSearch_RadioButton, "Select this option to show a search form during KFI processing");
            this.UserSearch_RadioButton.UseVisualStyleBackColor = true;
            this.UserSearch_RadioButton.CheckedChanged += new System.EventHandler(this.UserSearch_RadioButton_CheckedChanged);
            // 
            // BuildListOnce_RadioButton
            // 
            this.BuildListOnce_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListOnce_RadioButton, 2);
            this.BuildListOnce_RadioButton.Location = new System.Drawing.Point(3, 28);
            this.BuildListOnce_RadioButton.Name = "BuildListOnce_RadioButton";
            this.BuildListOnce_RadioButton.Size = new System.Drawing.Size(162, 19);
            this.BuildListOnce_RadioButton.TabIndex = 9;
            this.BuildListOnce_RadioButton.TabStop = true;
            this.BuildListOnce_RadioButton.Text = "Build List Now Once Only";
            this.Form_ToolTips.SetToolTip(this.BuildListOnce_RadioButton, "Select this option to build the list now, and never refresh it");
            this.BuildListOnce_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListOnce_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListOnce_RadioButton_CheckedChanged);
            // 
            // BuildListKFIStartup_RadioButton
            // 
            this.BuildListKFIStartup_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListKFIStartup_RadioButton, 2);
            this.BuildListKFIStartup_RadioButton.Location = new System.Drawing.Point(3, 53);
            this.BuildListKFIStartup_RadioButton.Name = "BuildListKFIStartup_RadioButton";
            this.BuildListKFIStartup_RadioButton.Size = new System.Drawing.Size(182, 19);
            this.BuildListKFIStartup_RadioButton.TabIndex = 10;
            this.BuildListKFIStartup_RadioButton.TabStop = true;
            this.BuildListKFIStartup_RadioButton.Text = "Build List At Each KFI Startup";
            this.Form_ToolTips.SetToolTip(this.BuildListKFIStartup_RadioButton, "Select this option to rebuild the list once when the KFI job loads");
            this.BuildListKFIStartup_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListKFIStartup_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListKFIStartup_RadioButton_CheckedChanged);
            // 
            // ReturnImageByPlaceHolder_RadioButton
            // 
            this.ReturnImageByPlaceHolder_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ReturnImageByPlaceHolder_RadioButton, 2);
            this.ReturnImageByPlaceHolder_RadioButton.Location = new System.Drawing.Point(3, 128);
            this.ReturnImageByPlaceHolder_RadioButton.Name = "ReturnImageByPlaceHolder_RadioButton";
            this.ReturnImageByPlaceHolder_RadioButton.Size = new System.Drawing.Size(309, 19);
            this.ReturnImageByPlaceHolder_RadioButton.TabIndex = 13;
            this.ReturnImageByPlaceHolder_RadioButton.TabStop = true;
            this.ReturnImageByPlaceHolder_RadioButton.Text = "Return image based on a placeholder value <<F?>>";
            this.Form_ToolTips.SetToolTip(this.ReturnImageByPlaceHolder_RadioButton, "Return image in 2nd viewer based on placeholder value <<F?>>");
            this.ReturnImageByPlaceHolder_RadioButton.UseVisualStyleBackColor = true;
            this.ReturnImageByPlaceHolder_RadioButton.CheckedChanged += new System.EventHandler(this.ReturnImageByPlaceHolder_RadioButton_CheckedChanged);
            // 
            // BuildListDocument_RadioButton
            // 
            this.BuildListDocument_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.BuildListDocument_RadioButton, 2);
            this.BuildListDocument_RadioButton.Location = new System.Drawing.Point(3, 78);
            this.BuildListDocument_RadioButton.Name = "BuildListDocument_RadioButton";
            this.BuildListDocument_RadioButton.Size = new System.Drawing.Size(298, 19);
            this.BuildListDocument_RadioButton.TabIndex = 11;
            this.BuildListDocument_RadioButton.TabStop = true;
            this.BuildListDocument_RadioButton.Text = "Build List Each Time New Document Is Processed";
            this.Form_ToolTips.SetToolTip(this.BuildListDocument_RadioButton, "Select this option to rebuild the list every time this index field is accessed");
            this.BuildListDocument_RadioButton.UseVisualStyleBackColor = true;
            this.BuildListDocument_RadioButton.CheckedChanged += new System.EventHandler(this.BuildListDocument_RadioButton_CheckedChanged);
            // 
            // ReturnValueByPlaceHolder_RadioButton
            // 
            this.ReturnValueByPlaceHolder_RadioButton.AutoSize = true;
            this.ConnectorOptions_TableLayoutPanel.SetColumnSpan(this.ReturnValueByPlaceHolder_RadioButton, 2);
            this.ReturnValueByPlaceHolder_RadioButton.Location = new System.Drawing.Point(3, 103);
            this.ReturnValueByPlaceHolder_RadioButton.Name = "ReturnValueByPlaceHolder_RadioButton";
            this.ReturnValueByPlaceHolder_RadioButton.Size = new System.Drawing.Size(303, 19);
            this.ReturnValueByPlaceHolder_RadioButton.TabIndex = 12;
            this.ReturnValueByPlaceHolder_RadioButton.TabStop = true;
            this.ReturnValueByPlaceHolder_RadioButton.Text = "Return value based on a placeholder value <<F?>>";
            this.Form_ToolTips.SetToolTip(this.ReturnValueByPlaceHolder_RadioButton, "Return value based on placeholder value <<F?>>");
            this.ReturnValueByPlaceHolder_RadioButton.UseVisualStyleBackColor = true;
            this.ReturnValueByPlaceHolder_RadioButton.CheckedChanged += new System.EventHandler(this.ReturnValueByPlaceHolder_RadioButton_CheckedChanged);
            // 
            // SQLStatement_GroupBox
            // 
            this.SQLStatement_GroupBox.AutoSize = true;
            this.SQLStatement_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.SQLStatement_GroupBox, 2);
            this.SQLStatement_GroupBox.Controls.Add(this.SQLStatement_TableLayoutPanel);
            this.SQLStatement_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_GroupBox.Location = new System.Drawing.Point(3, 270);
            this.SQLStatement_GroupBox.Name = "SQLStatement_GroupBox";
            this.SQLStatement_GroupBox.Size = new System.Drawing.Size(657, 251);
            this.SQLStatement_GroupBox.TabIndex = 2;
            this.SQLStatement_GroupBox.TabStop = false;
            this.SQLStatement_GroupBox.Text = "SQL Statement";
            // 
            // SQLStatement_TableLayoutPanel
            // 
            this.SQLStatement_TableLayoutPanel.AutoSize = true;
            this.SQLStatement_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SQLStatement_TableLayoutPanel.ColumnCount = 1;
            this.SQLStatement_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.SQLStatement_TextBox, 0, 0);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.SQLResults_TextBox, 0, 3);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.Results_DataGridView, 0, 2);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.OdbcParameter_FlowLayoutPanel, 0, 1);
            this.SQLStatement_TableLayoutPanel.Controls.Add(this.FieldValue_FlowLayoutPanel, 0, 4);
            this.SQLStatement_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.SQLStatement_TableLayoutPanel.Name = "SQLStatement_TableLayoutPanel";
            this.SQLStatement_TableLayoutPanel.RowCount = 5;
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SQLStatement_TableLayoutPanel.Size = new System.Drawing.Size(651, 231);
            this.SQLStatement_TableLayoutPanel.TabIndex = 2;
            // 
            // SQLStatement_TextBox
            // 
            this.SQLStatement_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SQLStatement_TextBox.Location = new System.Drawing.Point(3, 3);
            this.SQLStatement_TextBox.Multiline = true;
            this.SQLStatement_TextBox.Name = "SQLStatement_TextBox";
            this.SQLStatement_TextBox.Size = new System.Drawing.Size(645, 51);
            this.SQLStatement_TextBox.TabIndex = 18;
            this.Form_ToolTips.SetToolTip(this.SQLStatement_TextBox, "Enter your properly contructed SQL statement here (e.g. select tablename.columnna" +
        "me from tablename)");
            this.SQLStatement_TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SQLStatement_TextBox_KeyDown);
            // 
            // SQLResults_TextBox
            // 
            this.SQLResults_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.SQLResults_TextBox.ForeColor = System.Drawing.Color.Blue;
            this.SQLResults_TextBox.Location = new System.Drawing.Point(3, 174);
            this.SQLResults_TextBox.Name = "SQLResults_TextBox";
            this.SQLResults_TextBox.ReadOnly = true;
            this.SQLResults_TextBox.Size = new System.Drawing.Size(645, 21);
            this.SQLResults_TextBox.TabIndex = 1;
            // 
            // Results_DataGridView
            // 
            this.Results_DataGridView.AllowUserToAddRows = false;
            this.Results_DataGridView.AllowUserToDeleteRows = false;
            this.Results_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Results_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Results_DataGridView.Location = new System.Drawing.Point(3, 117);
            this.Results_DataGridView.Name = "Results_DataGridView";
            this.Results_DataGridView.ReadOnly = true;
            this.Results_DataGridView.RowHeadersVisible = false;
            this.Results_DataGridView.RowTemplate.Height = 24;
            this.Results_DataGridView.Size = new System.Drawing.Size(645, 51);
            this.Results_DataGridView.TabIndex = 19;
            this.Results_DataGridView.DataError += Results_DataGridView_DataError;
            // 
            // OdbcParameter_FlowLayoutPanel
            // 
            this.OdbcParameter_FlowLayoutPanel.AutoSize = true;
            this.OdbcParameter_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.UseOutputParameter_CheckBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterName_Label);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterName_TextBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterType_ComboBox);
            this.OdbcParameter_FlowLayoutPanel.Controls.Add(this.OutputParameterSize_NumericUpDown);
            this.OdbcParameter_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OdbcParameter_FlowLayoutPanel.Location = new System.Drawing.Point(3, 60);
            this.OdbcParameter_FlowLayoutPanel.Name = "OdbcParameter_FlowLayoutPanel";
            this.OdbcParameter_FlowLayoutPanel.Size = new System.Drawing.Size(645, 51);
            this.OdbcParameter_FlowLayoutPanel.TabIndex = 21;
            // 
            // UseOutputParameter_CheckBox
            // 
            this.UseOutputParameter_CheckBox.AutoSize = true;
            this.OdbcParameter_FlowLayoutPanel.SetFlowBreak(this.UseOutputParameter_CheckBox, true);
            this.UseOutputParameter_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.UseOutputParameter_CheckBox.Name = "UseOutputParameter_CheckBox";
            this.UseOutputParameter_CheckBox.Size = new System.Drawing.Size(225, 19);
            this.UseOutputParameter_CheckBox.TabIndex = 20;
            this.UseOutputParameter_CheckBox.Text = "Use output parameter to return value";
            this.UseOutputParameter_CheckBox.UseVisualStyleBackColor = true;
            this.UseOutputParameter_CheckBox.CheckedChanged += new System.EventHandler(this.UseOutputParameter_CheckBox_CheckedChanged);
            // 
            // OutputParameterName_Label
            // 
            this.OutputParameterName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterName_Label.AutoSize = true;
            this.OutputParameterName_Label.Location = new System.Drawing.Point(6, 29);
            this.OutputParameterName_Label.Margin = new System.Windows.Forms.Padding(6, 0, 3, 3);
            this.OutputParameterName_Label.Name = "OutputParameterName_Label";
            this.OutputParameterName_Label.Size = new System.Drawing.Size(105, 15);
            this.OutputParameterName_Label.TabIndex = 21;
            this.OutputParameterName_Label.Text = "Parameter Name:";
            // 
            // OutputParameterName_TextBox
            // 
            this.OutputParameterName_TextBox.Location = new System.Drawing.Point(117, 25);
            this.OutputParameterName_TextBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterName_TextBox.MinimumSize = new System.Drawing.Size(150, 4);
            this.OutputParameterName_TextBox.Name = "OutputParameterName_TextBox";
            this.OutputParameterName_TextBox.Size = new System.Drawing.Size(150, 21);
            this.OutputParameterName_TextBox.TabIndex = 22;
            // 
            // OutputParameterType_ComboBox
            // 
            this.OutputParameterType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OutputParameterType_ComboBox.FormattingEnabled = true;
            this.OutputParameterType_ComboBox.Location = new System.Drawing.Point(273, 25);
            this.OutputParameterType_ComboBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterType_ComboBox.MinimumSize = new System.Drawing.Size(100, 00);
            this.OutputParameterType_ComboBox.Name = "OutputParameterType_ComboBox";
            this.OutputParameterType_ComboBox.Size = new System.Drawing.Size(100, 23);
            this.OutputParameterType_ComboBox.TabIndex = 23;
            this.Form_ToolTips.SetToolTip(this.OutputParameterType_ComboBox, "Select the type of parameter value (ie. VARCHAR)");
            // 
            // OutputParameterSize_NumericUpDown
            // 
            this.OutputParameterSize_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputParameterSize_NumericUpDown.Location = new System.Drawing.Point(379, 26);
            this.OutputParameterSize_NumericUpDown.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.OutputParameterSize_NumericUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.OutputParameterSize_NumericUpDown.MinimumSize = new System.Drawing.Size(50, 0);
            this.OutputParameterSize_NumericUpDown.Name = "OutputParameterSize_NumericUpDown";
            this.OutputParameterSize_NumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.OutputParameterSize_NumericUpDown.TabIndex = 24;
            this.Form_ToolTips.SetToolTip(this.OutputParameterSize_NumericUpDown, "Enter the size of the parameter value (ie. 255)");
            // 
            // FieldValue_FlowLayoutPanel
            // 
            this.FieldValue_FlowLayoutPanel.AutoSize = true;
            this.FieldValue_FlowLayoutPanel.Controls.Add(this.FieldValue_Label);
            this.FieldValue_FlowLayoutPanel.Controls.Add(this.FieldValue_TextBox);
            this.FieldValue_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FieldValue_FlowLayoutPanel.Location = new System.Drawing.Point(3, 201);
            this.FieldValue_FlowLayoutPanel.Name = "FieldValue_FlowLayoutPanel";
            this.FieldValue_FlowLayoutPanel.Size = new System.Drawing.Size(645, 27);
            this.FieldValue_FlowLayoutPanel.TabIndex = 22;
            this.FieldValue_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldValue_Label
            // 
            this.FieldValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FieldValue_Label.AutoSize = true;
            this.FieldValue_Label.Location = new System.Drawing.Point(3, 6);
            this.FieldValue_Label.Name = "FieldValue_Label";
            this.FieldValue_Label.Size = new System.Drawing.Size(120, 15);
            this.FieldValue_Label.TabIndex = 0;
            this.FieldValue_Label.Text = "Field Value Override:";
            // 
            // FieldValue_TextBox
            // 
            this.FieldValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.FieldValue_TextBox.Location = new System.Drawing.Point(129, 3);
            this.FieldValue_TextBox.Name = "FieldValue_TextBox";
            this.FieldValue_TextBox.Size = new System.Drawing.Size(513, 21);
            this.FieldValue_TextBox.TabIndex = 1;
            this.Form_ToolTips.SetToolTip(this.FieldValue_TextBox, "Enter database placeholders here to extract only part of the query results (the r" +
        "emaining results can be extracted using database placeholders from other fields)" +
        "");
            // 
            // Test_Button
            // 
            this.Test_Button.AutoSize = true;
            this.Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Test_Button.Location = new System.Drawing.Point(3, 3);
            this.Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Test_Button.Name = "Test_Button";
            this.Test_Button.Size = new System.Drawing.Size(95, 30);
            this.Test_Button.TabIndex = 20;
            this.Test_Button.Text = "Test";
            this.Form_ToolTips.SetToolTip(this.Test_Button, "Test the SQL statement and display the results");
            this.Test_Button.UseVisualStyleBackColor = true;
            this.Test_Button.Click += new System.EventHandler(this.Test_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(228, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 0;
            this.Cancel_Button.Text = "&Cancel";
            this.Form_ToolTips.SetToolTip(this.Cancel_Button, "Ignore any settings changes");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(127, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 23;
            this.OK_Button.Text = "&OK";
            this.Form_ToolTips.SetToolTip(this.OK_Button, "Accept any settings changes");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Print_Button
            // 
            this.Print_Button.AutoSize = true;
            this.Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Print_Button.Location = new System.Drawing.Point(26, 3);
            this.Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Print_Button.Name = "Print_Button";
            this.Print_Button.Size = new System.Drawing.Size(95, 30);
            this.Print_Button.TabIndex = 22;
            this.Print_Button.Text = "&Print";
            this.Form_ToolTips.SetToolTip(this.Print_Button, "Print this form");
            this.Print_Button.UseVisualStyleBackColor = true;
            this.Print_Button.Click += new System.EventHandler(this.Print_Button_Click);
            // 
            // Hints_Button
            // 
            this.Hints_Button.AutoSize = true;
            this.Hints_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Hints_Button.Location = new System.Drawing.Point(104, 3);
            this.Hints_Button.MinimumSize = new System.Drawing.Size(30, 30);
            this.Hints_Button.Name = "Hints_Button";
            this.Hints_Button.Size = new System.Drawing.Size(30, 30);
            this.Hints_Button.TabIndex = 21;
            this.Hints_Button.Text = "?";
            this.Form_ToolTips.SetToolTip(this.Hints_Button, "Show Hints");
            this.Hints_Button.UseVisualStyleBackColor = true;
            this.Hints_Button.Click += new System.EventHandler(this.Hints_Button_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.Test_Button);
            this.flowLayoutPanel1.Controls.Add(this.Hints_Button);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 527);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(325, 36);
            this.flowLayoutPanel1.TabIndex = 24;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.Cancel_Button);
            this.flowLayoutPanel2.Controls.Add(this.OK_Button);
            this.flowLayoutPanel2.Controls.Add(this.Print_Button);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(334, 527);
            this.flowLayoutPanel2.MinimumSize = new System.Drawing.Size(95, 30);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(326, 36);
            this.flowLayoutPanel2.TabIndex = 25;
            this.flowLayoutPanel2.WrapContents = false;
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 2;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.Main_TableLayoutPanel.Controls.Add(this.ConnectionDetails_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 1, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.ConnectorOptions_GroupBox, 1, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.SQLStatement_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(663, 566);
            this.Main_TableLayoutPanel.TabIndex = 26;
            // 
            // elementHost1
            // 
            this.ConnectionDetails_TableLayoutPanel.SetColumnSpan(this.elementHost1, 3);
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(3, 3);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(313, 199);
            this.elementHost1.TabIndex = 11;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.dataSourceConnectionEditorView1;
            // 
            // KfiOdbc_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(663, 566);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(679, 604);
            this.Name = "KfiOdbc_Form";
            this.Text = "KFI ODBC Settings";
            this.ConnectionDetails_GroupBox.ResumeLayout(false);
            this.ConnectionDetails_GroupBox.PerformLayout();
            this.ConnectionDetails_TableLayoutPanel.ResumeLayout(false);
            this.ConnectionDetails_TableLayoutPanel.PerformLayout();
            this.ConnectorOptions_GroupBox.ResumeLayout(false);
            this.ConnectorOptions_GroupBox.PerformLayout();
            this.ConnectorOptions_TableLayoutPanel.ResumeLayout(false);
            this.ConnectorOptions_TableLayoutPanel.PerformLayout();
            this.ImageRetrievalOptions_FlowLayoutPanel.ResumeLayout(false);
            this.ImageRetrievalOptions_FlowLayoutPanel.PerformLayout();
            this.SQLStatement_GroupBox.ResumeLayout(false);
            this.SQLStatement_GroupBox.PerformLayout();
            this.SQLStatement_TableLayoutPanel.ResumeLayout(false);
            this.SQLStatement_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Results_DataGridView)).EndInit();
            this.OdbcParameter_FlowLayoutPanel.ResumeLayout(false);
            this.OdbcParameter_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OutputParameterSize_NumericUpDown)).EndInit();
            this.FieldValue_FlowLayoutPanel.ResumeLayout(false);
            this.FieldValue_FlowLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private GroupBox ConnectionDetails_GroupBox;
        private Button EditLookups_Button;
        private Button Explorer_Button;
        private GroupBox ConnectorOptions_GroupBox;
        private RadioButton ReturnImageByPlaceHolder_RadioButton;
        private RadioButton UrlUncPath_RadioButton;
        private RadioButton Blob_RadioButton;
        private RadioButton UserSearch_RadioButton;
        private RadioButton ReturnValueByPlaceHolder_RadioButton;
        private RadioButton BuildListDocument_RadioButton;
        private RadioButton BuildListKFIStartup_RadioButton;
        private RadioButton BuildListOnce_RadioButton;
        private RadioButton Disabled_RadioButton;
        private Button ConfigureSearch_Button;
        private GroupBox SQLStatement_GroupBox;
        private Button Test_Button;
        private Button Cancel_Button;
        private Button OK_Button;
        private Button Print_Button;
        private Button Hints_Button;
        private TextBox SQLStatement_TextBox;
        private DataGridView Results_DataGridView;
        private ToolTip Form_ToolTips;
        private TextBox SQLResults_TextBox;
        private TextBox Fallback_TextBox;
        private TableLayoutPanel ConnectionDetails_TableLayoutPanel;
        private FlowLayoutPanel ImageRetrievalOptions_FlowLayoutPanel;
        private TableLayoutPanel Main_TableLayoutPanel;
        private FlowLayoutPanel flowLayoutPanel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private TableLayoutPanel ConnectorOptions_TableLayoutPanel;
        private TableLayoutPanel SQLStatement_TableLayoutPanel;
        private FlowLayoutPanel OdbcParameter_FlowLayoutPanel;
        private CheckBox UseOutputParameter_CheckBox;
        private Label OutputParameterName_Label;
        private TextBox OutputParameterName_TextBox;
        private ComboBox OutputParameterType_ComboBox;
        private NumericUpDown OutputParameterSize_NumericUpDown;
        private FlowLayoutPanel FieldValue_FlowLayoutPanel;
        private Label FieldValue_Label;
        private TextBox FieldValue_TextBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private DataSourceConnectionEditorView dataSourceConnectionEditorView1;
    }
}
