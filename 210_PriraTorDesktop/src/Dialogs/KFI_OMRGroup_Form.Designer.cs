namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_OMRGroup_Form
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KFI_OMRGroup_Form));
            this.Members_GroupBox = new System.Windows.Forms.GroupBox();
            this.Members_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ValueValidation_Label = new System.Windows.Forms.Label();
            this.ExpectedAnswer_TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceGroupOutputWithNAValues_Checkbox = new System.Windows.Forms.CheckBox();
            this.Members_ListView = new System.Windows.Forms.ListView();
            this.Members_ColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ExpectedAnswer_Label = new System.Windows.Forms.Label();
            this.Rename_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.StartAt_Label = new System.Windows.Forms.Label();
            this.StartAt_Textbox = new System.Windows.Forms.TextBox();
            this.Rename_Fields_Button = new System.Windows.Forms.Button();
            this.OMRBoxNAValues_TextBox = new System.Windows.Forms.TextBox();
            this.Name_Label = new System.Windows.Forms.Label();
            this.OMRBoxNAValues_Label = new System.Windows.Forms.Label();
            this.OMRBoxMissValues_TextBox = new System.Windows.Forms.TextBox();
            this.Name_TextBox = new System.Windows.Forms.TextBox();
            this.OMRBoxMissValues_Label = new System.Windows.Forms.Label();
            this.OMRBoxHitValues_TextBox = new System.Windows.Forms.TextBox();
            this.ValidHits_Label = new System.Windows.Forms.Label();
            this.OMRBoxHitValues_Label = new System.Windows.Forms.Label();
            this.ConfirmHits_TextBox = new System.Windows.Forms.TextBox();
            this.ValidHits_TextBox = new System.Windows.Forms.TextBox();
            this.ConfirmHits_Label = new System.Windows.Forms.Label();
            this.ValueValidation_ComboBox = new System.Windows.Forms.ComboBox();
            this.ProcessActions_GridView = new global::PriraTor.Desktop.Controls.ProcessActionsGridView();
            this.IgnoreGroupValidationIf_CheckBox = new System.Windows.Forms.CheckBox();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Members_GroupBox.SuspendLayout();
            this.Members_TableLayoutPanel.SuspendLayout();
            this.Rename_FlowLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Members_GroupBox
            // 
            this.Members_GroupBox.AutoSize = true;
            this.Members_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Members_GroupBox.Controls.Add(this.Members_TableLayoutPanel);
            this.Members_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Members_GroupBox.Location = new System.Drawing.Point(4, 4);
            this.Members_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.Members_GroupBox.Name = "Members_GroupBox";
            this.Members_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.Members_GroupBox.Size = new System.Drawing.Size(868, 923);
            this.Members_GroupBox.TabIndex = 0;
            this.Members_GroupBox.TabStop = false;
            this.Members_GroupBox.Text = "Members";
            // 
            // Members_TableLayoutPanel
            // 
            this.Members_TableLayoutPanel.AutoSize = true;
            this.Members_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Members_TableLayoutPanel.ColumnCount = 3;
            this.Members_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Members_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Members_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Members_TableLayoutPanel.Controls.Add(this.ValueValidation_Label, 0, 8);
            this.Members_TableLayoutPanel.Controls.Add(this.ExpectedAnswer_TextBox, 1, 7);
            this.Members_TableLayoutPanel.Controls.Add(this.ReplaceGroupOutputWithNAValues_Checkbox, 0, 12);
            this.Members_TableLayoutPanel.Controls.Add(this.Members_ListView, 0, 0);
            this.Members_TableLayoutPanel.Controls.Add(this.ExpectedAnswer_Label, 0, 7);
            this.Members_TableLayoutPanel.Controls.Add(this.Rename_FlowLayoutPanel, 0, 9);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxNAValues_TextBox, 1, 6);
            this.Members_TableLayoutPanel.Controls.Add(this.Name_Label, 0, 1);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxNAValues_Label, 0, 6);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxMissValues_TextBox, 1, 5);
            this.Members_TableLayoutPanel.Controls.Add(this.Name_TextBox, 1, 1);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxMissValues_Label, 0, 5);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxHitValues_TextBox, 1, 4);
            this.Members_TableLayoutPanel.Controls.Add(this.ValidHits_Label, 0, 2);
            this.Members_TableLayoutPanel.Controls.Add(this.OMRBoxHitValues_Label, 0, 4);
            this.Members_TableLayoutPanel.Controls.Add(this.ConfirmHits_TextBox, 1, 3);
            this.Members_TableLayoutPanel.Controls.Add(this.ValidHits_TextBox, 1, 2);
            this.Members_TableLayoutPanel.Controls.Add(this.ConfirmHits_Label, 0, 3);
            this.Members_TableLayoutPanel.Controls.Add(this.ValueValidation_ComboBox, 1, 8);
            this.Members_TableLayoutPanel.Controls.Add(this.ProcessActions_GridView, 0, 11);
            this.Members_TableLayoutPanel.Controls.Add(this.IgnoreGroupValidationIf_CheckBox, 0, 10);
            this.Members_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Members_TableLayoutPanel.Location = new System.Drawing.Point(4, 25);
            this.Members_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Members_TableLayoutPanel.Name = "Members_TableLayoutPanel";
            this.Members_TableLayoutPanel.RowCount = 13;
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Members_TableLayoutPanel.Size = new System.Drawing.Size(860, 894);
            this.Members_TableLayoutPanel.TabIndex = 5;
            // 
            // ValueValidation_Label
            // 
            this.ValueValidation_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValueValidation_Label.AutoSize = true;
            this.ValueValidation_Label.Location = new System.Drawing.Point(4, 608);
            this.ValueValidation_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ValueValidation_Label.Name = "ValueValidation_Label";
            this.ValueValidation_Label.Size = new System.Drawing.Size(145, 22);
            this.ValueValidation_Label.TabIndex = 7;
            this.ValueValidation_Label.Text = "Value Validation:";
            // 
            // ExpectedAnswer_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.ExpectedAnswer_TextBox, 2);
            this.ExpectedAnswer_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExpectedAnswer_TextBox.Location = new System.Drawing.Point(205, 569);
            this.ExpectedAnswer_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.ExpectedAnswer_TextBox.Name = "ExpectedAnswer_TextBox";
            this.ExpectedAnswer_TextBox.Size = new System.Drawing.Size(651, 28);
            this.ExpectedAnswer_TextBox.TabIndex = 6;
            // 
            // ReplaceGroupOutputWithNAValues_Checkbox
            // 
            this.ReplaceGroupOutputWithNAValues_Checkbox.AutoSize = true;
            this.Members_TableLayoutPanel.SetColumnSpan(this.ReplaceGroupOutputWithNAValues_Checkbox, 3);
            this.ReplaceGroupOutputWithNAValues_Checkbox.Location = new System.Drawing.Point(4, 864);
            this.ReplaceGroupOutputWithNAValues_Checkbox.Margin = new System.Windows.Forms.Padding(4);
            this.ReplaceGroupOutputWithNAValues_Checkbox.Name = "ReplaceGroupOutputWithNAValues_Checkbox";
            this.ReplaceGroupOutputWithNAValues_Checkbox.Size = new System.Drawing.Size(335, 26);
            this.ReplaceGroupOutputWithNAValues_Checkbox.TabIndex = 4;
            this.ReplaceGroupOutputWithNAValues_Checkbox.Text = "Replace group output with NA Values";
            this.ReplaceGroupOutputWithNAValues_Checkbox.UseVisualStyleBackColor = true;
            // 
            // Members_ListView
            // 
            this.Members_ListView.CheckBoxes = true;
            this.Members_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Members_ColumnHeader});
            this.Members_TableLayoutPanel.SetColumnSpan(this.Members_ListView, 3);
            this.Members_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Members_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.Members_ListView.HideSelection = false;
            this.Members_ListView.Location = new System.Drawing.Point(4, 4);
            this.Members_ListView.Margin = new System.Windows.Forms.Padding(4);
            this.Members_ListView.Name = "Members_ListView";
            this.Members_ListView.Size = new System.Drawing.Size(852, 341);
            this.Members_ListView.TabIndex = 0;
            this.Members_ListView.UseCompatibleStateImageBehavior = false;
            this.Members_ListView.View = System.Windows.Forms.View.Details;
            // 
            // Members_ColumnHeader
            // 
            this.Members_ColumnHeader.Text = "";
            this.Members_ColumnHeader.Width = 364;
            // 
            // ExpectedAnswer_Label
            // 
            this.ExpectedAnswer_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExpectedAnswer_Label.AutoSize = true;
            this.ExpectedAnswer_Label.Location = new System.Drawing.Point(4, 572);
            this.ExpectedAnswer_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ExpectedAnswer_Label.Name = "ExpectedAnswer_Label";
            this.ExpectedAnswer_Label.Size = new System.Drawing.Size(155, 22);
            this.ExpectedAnswer_Label.TabIndex = 6;
            this.ExpectedAnswer_Label.Text = "Expected Answer:";
            // 
            // Rename_FlowLayoutPanel
            // 
            this.Rename_FlowLayoutPanel.AutoSize = true;
            this.Rename_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Members_TableLayoutPanel.SetColumnSpan(this.Rename_FlowLayoutPanel, 3);
            this.Rename_FlowLayoutPanel.Controls.Add(this.StartAt_Label);
            this.Rename_FlowLayoutPanel.Controls.Add(this.StartAt_Textbox);
            this.Rename_FlowLayoutPanel.Controls.Add(this.Rename_Fields_Button);
            this.Rename_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Rename_FlowLayoutPanel.Location = new System.Drawing.Point(4, 641);
            this.Rename_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Rename_FlowLayoutPanel.Name = "Rename_FlowLayoutPanel";
            this.Rename_FlowLayoutPanel.Size = new System.Drawing.Size(852, 53);
            this.Rename_FlowLayoutPanel.TabIndex = 2;
            this.Rename_FlowLayoutPanel.WrapContents = false;
            // 
            // StartAt_Label
            // 
            this.StartAt_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartAt_Label.AutoSize = true;
            this.StartAt_Label.Location = new System.Drawing.Point(4, 15);
            this.StartAt_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StartAt_Label.Name = "StartAt_Label";
            this.StartAt_Label.Size = new System.Drawing.Size(75, 22);
            this.StartAt_Label.TabIndex = 0;
            this.StartAt_Label.Text = "Start At:";
            // 
            // StartAt_Textbox
            // 
            this.StartAt_Textbox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartAt_Textbox.Location = new System.Drawing.Point(87, 12);
            this.StartAt_Textbox.Margin = new System.Windows.Forms.Padding(4);
            this.StartAt_Textbox.Name = "StartAt_Textbox";
            this.StartAt_Textbox.Size = new System.Drawing.Size(148, 28);
            this.StartAt_Textbox.TabIndex = 0;
            this.StartAt_Textbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartAt_Textbox_KeyPress);
            // 
            // Rename_Fields_Button
            // 
            this.Rename_Fields_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rename_Fields_Button.AutoSize = true;
            this.Rename_Fields_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Rename_Fields_Button.Location = new System.Drawing.Point(243, 4);
            this.Rename_Fields_Button.Margin = new System.Windows.Forms.Padding(4);
            this.Rename_Fields_Button.MinimumSize = new System.Drawing.Size(142, 45);
            this.Rename_Fields_Button.Name = "Rename_Fields_Button";
            this.Rename_Fields_Button.Size = new System.Drawing.Size(142, 45);
            this.Rename_Fields_Button.TabIndex = 1;
            this.Rename_Fields_Button.Text = "Rename Fields";
            this.Rename_Fields_Button.UseVisualStyleBackColor = true;
            this.Rename_Fields_Button.Click += new System.EventHandler(this.Rename_Fields_Button_Click);
            // 
            // OMRBoxNAValues_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.OMRBoxNAValues_TextBox, 2);
            this.OMRBoxNAValues_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OMRBoxNAValues_TextBox.Location = new System.Drawing.Point(205, 533);
            this.OMRBoxNAValues_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.OMRBoxNAValues_TextBox.Name = "OMRBoxNAValues_TextBox";
            this.OMRBoxNAValues_TextBox.Size = new System.Drawing.Size(651, 28);
            this.OMRBoxNAValues_TextBox.TabIndex = 5;
            // 
            // Name_Label
            // 
            this.Name_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Name_Label.AutoSize = true;
            this.Name_Label.Location = new System.Drawing.Point(4, 356);
            this.Name_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Name_Label.Name = "Name_Label";
            this.Name_Label.Size = new System.Drawing.Size(62, 22);
            this.Name_Label.TabIndex = 0;
            this.Name_Label.Text = "Name:";
            // 
            // OMRBoxNAValues_Label
            // 
            this.OMRBoxNAValues_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OMRBoxNAValues_Label.AutoSize = true;
            this.OMRBoxNAValues_Label.Location = new System.Drawing.Point(4, 536);
            this.OMRBoxNAValues_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OMRBoxNAValues_Label.Name = "OMRBoxNAValues_Label";
            this.OMRBoxNAValues_Label.Size = new System.Drawing.Size(182, 22);
            this.OMRBoxNAValues_Label.TabIndex = 5;
            this.OMRBoxNAValues_Label.Text = "OMR Box NA Values:";
            // 
            // OMRBoxMissValues_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.OMRBoxMissValues_TextBox, 2);
            this.OMRBoxMissValues_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OMRBoxMissValues_TextBox.Location = new System.Drawing.Point(205, 497);
            this.OMRBoxMissValues_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.OMRBoxMissValues_TextBox.Name = "OMRBoxMissValues_TextBox";
            this.OMRBoxMissValues_TextBox.Size = new System.Drawing.Size(651, 28);
            this.OMRBoxMissValues_TextBox.TabIndex = 4;
            // 
            // Name_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.Name_TextBox, 2);
            this.Name_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name_TextBox.Location = new System.Drawing.Point(205, 353);
            this.Name_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.Name_TextBox.Name = "Name_TextBox";
            this.Name_TextBox.Size = new System.Drawing.Size(651, 28);
            this.Name_TextBox.TabIndex = 0;
            // 
            // OMRBoxMissValues_Label
            // 
            this.OMRBoxMissValues_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OMRBoxMissValues_Label.AutoSize = true;
            this.OMRBoxMissValues_Label.Location = new System.Drawing.Point(4, 500);
            this.OMRBoxMissValues_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OMRBoxMissValues_Label.Name = "OMRBoxMissValues_Label";
            this.OMRBoxMissValues_Label.Size = new System.Drawing.Size(193, 22);
            this.OMRBoxMissValues_Label.TabIndex = 4;
            this.OMRBoxMissValues_Label.Text = "OMR Box Miss Values:";
            // 
            // OMRBoxHitValues_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.OMRBoxHitValues_TextBox, 2);
            this.OMRBoxHitValues_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OMRBoxHitValues_TextBox.Location = new System.Drawing.Point(205, 461);
            this.OMRBoxHitValues_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.OMRBoxHitValues_TextBox.Name = "OMRBoxHitValues_TextBox";
            this.OMRBoxHitValues_TextBox.Size = new System.Drawing.Size(651, 28);
            this.OMRBoxHitValues_TextBox.TabIndex = 3;
            // 
            // ValidHits_Label
            // 
            this.ValidHits_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValidHits_Label.AutoSize = true;
            this.ValidHits_Label.Location = new System.Drawing.Point(4, 392);
            this.ValidHits_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ValidHits_Label.Name = "ValidHits_Label";
            this.ValidHits_Label.Size = new System.Drawing.Size(91, 22);
            this.ValidHits_Label.TabIndex = 1;
            this.ValidHits_Label.Text = "Valid Hits:";
            // 
            // OMRBoxHitValues_Label
            // 
            this.OMRBoxHitValues_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OMRBoxHitValues_Label.AutoSize = true;
            this.OMRBoxHitValues_Label.Location = new System.Drawing.Point(4, 464);
            this.OMRBoxHitValues_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OMRBoxHitValues_Label.Name = "OMRBoxHitValues_Label";
            this.OMRBoxHitValues_Label.Size = new System.Drawing.Size(179, 22);
            this.OMRBoxHitValues_Label.TabIndex = 3;
            this.OMRBoxHitValues_Label.Text = "OMR Box Hit Values:";
            // 
            // ConfirmHits_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.ConfirmHits_TextBox, 2);
            this.ConfirmHits_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfirmHits_TextBox.Location = new System.Drawing.Point(205, 425);
            this.ConfirmHits_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.ConfirmHits_TextBox.Name = "ConfirmHits_TextBox";
            this.ConfirmHits_TextBox.Size = new System.Drawing.Size(651, 28);
            this.ConfirmHits_TextBox.TabIndex = 2;
            // 
            // ValidHits_TextBox
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.ValidHits_TextBox, 2);
            this.ValidHits_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValidHits_TextBox.Location = new System.Drawing.Point(205, 389);
            this.ValidHits_TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.ValidHits_TextBox.Name = "ValidHits_TextBox";
            this.ValidHits_TextBox.Size = new System.Drawing.Size(651, 28);
            this.ValidHits_TextBox.TabIndex = 1;
            // 
            // ConfirmHits_Label
            // 
            this.ConfirmHits_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ConfirmHits_Label.AutoSize = true;
            this.ConfirmHits_Label.Location = new System.Drawing.Point(4, 428);
            this.ConfirmHits_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ConfirmHits_Label.Name = "ConfirmHits_Label";
            this.ConfirmHits_Label.Size = new System.Drawing.Size(113, 22);
            this.ConfirmHits_Label.TabIndex = 2;
            this.ConfirmHits_Label.Text = "Confirm Hits:";
            // 
            // ValueValidation_ComboBox
            // 
            this.ValueValidation_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValueValidation_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ValueValidation_ComboBox.FormattingEnabled = true;
            this.ValueValidation_ComboBox.Location = new System.Drawing.Point(205, 605);
            this.ValueValidation_ComboBox.Margin = new System.Windows.Forms.Padding(4);
            this.ValueValidation_ComboBox.Name = "ValueValidation_ComboBox";
            this.ValueValidation_ComboBox.Size = new System.Drawing.Size(246, 30);
            this.ValueValidation_ComboBox.TabIndex = 8;
            this.Main_ToolTip.SetToolTip(this.ValueValidation_ComboBox, "Apply validation across the group values (e.g the must contain the unique values " +
        "starting at 1 and finishing at a valid hit count)");
            // 
            // ProcessActions_GridView
            // 
            this.Members_TableLayoutPanel.SetColumnSpan(this.ProcessActions_GridView, 3);
            this.ProcessActions_GridView.Dock = System.Windows.Forms.DockStyle.Top;
            this.ProcessActions_GridView.Location = new System.Drawing.Point(6, 740);
            this.ProcessActions_GridView.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ProcessActions_GridView.MinimumSize = new System.Drawing.Size(300, 112);
            this.ProcessActions_GridView.Name = "ProcessActions_GridView";
            this.ProcessActions_GridView.Size = new System.Drawing.Size(848, 112);
            this.ProcessActions_GridView.TabIndex = 9;
            // 
            // IgnoreGroupValidationIf_CheckBox
            // 
            this.IgnoreGroupValidationIf_CheckBox.AutoSize = true;
            this.Members_TableLayoutPanel.SetColumnSpan(this.IgnoreGroupValidationIf_CheckBox, 2);
            this.IgnoreGroupValidationIf_CheckBox.Location = new System.Drawing.Point(4, 702);
            this.IgnoreGroupValidationIf_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.IgnoreGroupValidationIf_CheckBox.Name = "IgnoreGroupValidationIf_CheckBox";
            this.IgnoreGroupValidationIf_CheckBox.Size = new System.Drawing.Size(217, 26);
            this.IgnoreGroupValidationIf_CheckBox.TabIndex = 10;
            this.IgnoreGroupValidationIf_CheckBox.Text = "Skip group validation if";
            this.IgnoreGroupValidationIf_CheckBox.UseVisualStyleBackColor = true;
            this.IgnoreGroupValidationIf_CheckBox.CheckedChanged += new System.EventHandler(this.IgnoreIf_CheckBox_CheckedChanged);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(4, 935);
            this.Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(868, 53);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(722, 4);
            this.Cancel_Button.Margin = new System.Windows.Forms.Padding(4);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(142, 45);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(142, 45);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(572, 4);
            this.OK_Button.Margin = new System.Windows.Forms.Padding(4);
            this.OK_Button.MinimumSize = new System.Drawing.Size(142, 45);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(142, 45);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "&OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Members_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(876, 992);
            this.Main_TableLayoutPanel.TabIndex = 2;
            // 
            // KFI_OMRGroup_Form
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(876, 992);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(889, 872);
            this.Name = "KFI_OMRGroup_Form";
            this.Text = "Group Setttings";
            this.Members_GroupBox.ResumeLayout(false);
            this.Members_GroupBox.PerformLayout();
            this.Members_TableLayoutPanel.ResumeLayout(false);
            this.Members_TableLayoutPanel.PerformLayout();
            this.Rename_FlowLayoutPanel.ResumeLayout(false);
            this.Rename_FlowLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox Members_GroupBox;
        private System.Windows.Forms.Label Name_Label;
        private System.Windows.Forms.Label ValidHits_Label;
        private System.Windows.Forms.Label ConfirmHits_Label;
        private System.Windows.Forms.Label OMRBoxHitValues_Label;
        private System.Windows.Forms.Label OMRBoxMissValues_Label;
        private System.Windows.Forms.Label OMRBoxNAValues_Label;
        private System.Windows.Forms.Label ExpectedAnswer_Label;
        private System.Windows.Forms.ListView Members_ListView;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.TextBox ExpectedAnswer_TextBox;
        private System.Windows.Forms.TextBox OMRBoxNAValues_TextBox;
        private System.Windows.Forms.TextBox OMRBoxMissValues_TextBox;
        private System.Windows.Forms.TextBox OMRBoxHitValues_TextBox;
        private System.Windows.Forms.TextBox ConfirmHits_TextBox;
        private System.Windows.Forms.TextBox ValidHits_TextBox;
        private System.Windows.Forms.TextBox Name_TextBox;
        private System.Windows.Forms.CheckBox ReplaceGroupOutputWithNAValues_Checkbox;
        private System.Windows.Forms.FlowLayoutPanel Rename_FlowLayoutPanel;
        private System.Windows.Forms.Label StartAt_Label;
        private System.Windows.Forms.TextBox StartAt_Textbox;
        private System.Windows.Forms.Button Rename_Fields_Button;
        private System.Windows.Forms.ColumnHeader Members_ColumnHeader;
        private System.Windows.Forms.TableLayoutPanel Members_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Label ValueValidation_Label;
        private System.Windows.Forms.ComboBox ValueValidation_ComboBox;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private Controls.ProcessActionsGridView ProcessActions_GridView;
        private System.Windows.Forms.CheckBox IgnoreGroupValidationIf_CheckBox;
    }
}
