namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class GroupSettings_Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AdjustSettings_GroupBox = new System.Windows.Forms.GroupBox();
            this.Group_DataGridView = new System.Windows.Forms.DataGridView();
            this.AdjustAll_GroupBox = new System.Windows.Forms.GroupBox();
            this.AdjustGroups_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.QuestionableFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.MaxFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.BoxHeight_TextBox = new System.Windows.Forms.TextBox();
            this.BoxWidth_TextBox = new System.Windows.Forms.TextBox();
            this.ExpectedValue_TextBox = new System.Windows.Forms.TextBox();
            this.HitValue_Label = new System.Windows.Forms.Label();
            this.ConfirmHits_TextBox = new System.Windows.Forms.TextBox();
            this.ResetGroupName_CheckBox = new System.Windows.Forms.CheckBox();
            this.NAValue_TextBox = new System.Windows.Forms.TextBox();
            this.ConfirmHits_Label = new System.Windows.Forms.Label();
            this.HitValue_TextBox = new System.Windows.Forms.TextBox();
            this.ValidHits_TextBox = new System.Windows.Forms.TextBox();
            this.NAValue_Label = new System.Windows.Forms.Label();
            this.ValidHits_Label = new System.Windows.Forms.Label();
            this.MissValue_Label = new System.Windows.Forms.Label();
            this.MissValue_TextBox = new System.Windows.Forms.TextBox();
            this.ExpectedValue_Label = new System.Windows.Forms.Label();
            this.Tips_Label = new System.Windows.Forms.Label();
            this.ShowZoneRectangles_CheckBox = new System.Windows.Forms.CheckBox();
            this.HideZoneRectangles_CheckBox = new System.Windows.Forms.CheckBox();
            this.Apply_Button = new System.Windows.Forms.Button();
            this.BoxWidth_Label = new System.Windows.Forms.Label();
            this.BoxHeight_Label = new System.Windows.Forms.Label();
            this.MaxFillPercentage_Label = new System.Windows.Forms.Label();
            this.QuestionableFillPercentage_Label = new System.Windows.Forms.Label();
            this.BorderPercentage_Label = new System.Windows.Forms.Label();
            this.MinFillPercentage_Label = new System.Windows.Forms.Label();
            this.BorderPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.MinFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.GroupZoneSettings_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.AdjustSettings_GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Group_DataGridView)).BeginInit();
            this.AdjustAll_GroupBox.SuspendLayout();
            this.AdjustGroups_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdjustSettings_GroupBox
            // 
            this.AdjustSettings_GroupBox.AutoSize = true;
            this.AdjustSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AdjustSettings_GroupBox.Controls.Add(this.Group_DataGridView);
            this.AdjustSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdjustSettings_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.AdjustSettings_GroupBox.Name = "AdjustSettings_GroupBox";
            this.AdjustSettings_GroupBox.Size = new System.Drawing.Size(693, 298);
            this.AdjustSettings_GroupBox.TabIndex = 0;
            this.AdjustSettings_GroupBox.TabStop = false;
            this.AdjustSettings_GroupBox.Text = "Adjust individual groups in the grid by editing individual cells";
            // 
            // Group_DataGridView
            // 
            this.Group_DataGridView.AllowUserToAddRows = false;
            this.Group_DataGridView.AllowUserToDeleteRows = false;
            this.Group_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Group_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Group_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.Group_DataGridView.Location = new System.Drawing.Point(3, 17);
            this.Group_DataGridView.Name = "Group_DataGridView";
            this.Group_DataGridView.RowTemplate.Height = 24;
            this.Group_DataGridView.Size = new System.Drawing.Size(687, 278);
            this.Group_DataGridView.TabIndex = 0;
            this.Group_DataGridView.SelectionChanged += new System.EventHandler(this.Group_DataGridView_SelectionChanged);
            // 
            // AdjustAll_GroupBox
            // 
            this.AdjustAll_GroupBox.AutoSize = true;
            this.AdjustAll_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AdjustAll_GroupBox.Controls.Add(this.AdjustGroups_TableLayoutPanel);
            this.AdjustAll_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdjustAll_GroupBox.Location = new System.Drawing.Point(3, 307);
            this.AdjustAll_GroupBox.MinimumSize = new System.Drawing.Size(693, 150);
            this.AdjustAll_GroupBox.Name = "AdjustAll_GroupBox";
            this.AdjustAll_GroupBox.Size = new System.Drawing.Size(693, 198);
            this.AdjustAll_GroupBox.TabIndex = 1;
            this.AdjustAll_GroupBox.TabStop = false;
            this.AdjustAll_GroupBox.Text = "Adjust all groups in the grid using options below";
            // 
            // AdjustGroups_TableLayoutPanel
            // 
            this.AdjustGroups_TableLayoutPanel.AutoSize = true;
            this.AdjustGroups_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AdjustGroups_TableLayoutPanel.ColumnCount = 6;
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.QuestionableFillPercentage_TextBox, 5, 3);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MaxFillPercentage_TextBox, 3, 3);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BoxHeight_TextBox, 5, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BoxWidth_TextBox, 3, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ExpectedValue_TextBox, 5, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.HitValue_Label, 0, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ConfirmHits_TextBox, 3, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ResetGroupName_CheckBox, 0, 5);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.NAValue_TextBox, 5, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ConfirmHits_Label, 2, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.HitValue_TextBox, 1, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ValidHits_TextBox, 1, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.NAValue_Label, 4, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ValidHits_Label, 0, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MissValue_Label, 2, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MissValue_TextBox, 3, 0);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ExpectedValue_Label, 4, 1);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.Tips_Label, 1, 6);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.ShowZoneRectangles_CheckBox, 2, 4);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.HideZoneRectangles_CheckBox, 0, 4);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.Apply_Button, 5, 4);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BoxWidth_Label, 2, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BoxHeight_Label, 4, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MaxFillPercentage_Label, 2, 3);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.QuestionableFillPercentage_Label, 4, 3);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BorderPercentage_Label, 0, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MinFillPercentage_Label, 0, 3);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.BorderPercentage_TextBox, 1, 2);
            this.AdjustGroups_TableLayoutPanel.Controls.Add(this.MinFillPercentage_TextBox, 1, 3);
            this.AdjustGroups_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdjustGroups_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.AdjustGroups_TableLayoutPanel.Name = "AdjustGroups_TableLayoutPanel";
            this.AdjustGroups_TableLayoutPanel.RowCount = 7;
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.AdjustGroups_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.AdjustGroups_TableLayoutPanel.Size = new System.Drawing.Size(687, 178);
            this.AdjustGroups_TableLayoutPanel.TabIndex = 0;
            // 
            // QuestionableFillPercentage_TextBox
            // 
            this.QuestionableFillPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.QuestionableFillPercentage_TextBox.Location = new System.Drawing.Point(545, 84);
            this.QuestionableFillPercentage_TextBox.Name = "QuestionableFillPercentage_TextBox";
            this.QuestionableFillPercentage_TextBox.Size = new System.Drawing.Size(139, 21);
            this.QuestionableFillPercentage_TextBox.TabIndex = 23;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.QuestionableFillPercentage_TextBox, "Override the group members' Hit Fill Questionable value ");
            // 
            // MaxFillPercentage_TextBox
            // 
            this.MaxFillPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MaxFillPercentage_TextBox.Location = new System.Drawing.Point(299, 84);
            this.MaxFillPercentage_TextBox.Name = "MaxFillPercentage_TextBox";
            this.MaxFillPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            this.MaxFillPercentage_TextBox.TabIndex = 21;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.MaxFillPercentage_TextBox, "Override the group members' Hit Fill Maximum value ");
            // 
            // BoxHeight_TextBox
            // 
            this.BoxHeight_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BoxHeight_TextBox.Location = new System.Drawing.Point(545, 57);
            this.BoxHeight_TextBox.Name = "BoxHeight_TextBox";
            this.BoxHeight_TextBox.Size = new System.Drawing.Size(139, 21);
            this.BoxHeight_TextBox.TabIndex = 17;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.BoxHeight_TextBox, "Override the group members' box height value (in pixels)");
            // 
            // BoxWidth_TextBox
            // 
            this.BoxWidth_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BoxWidth_TextBox.Location = new System.Drawing.Point(299, 57);
            this.BoxWidth_TextBox.Name = "BoxWidth_TextBox";
            this.BoxWidth_TextBox.Size = new System.Drawing.Size(137, 21);
            this.BoxWidth_TextBox.TabIndex = 15;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.BoxWidth_TextBox, "Override the group members' box width value (in pixels)");
            // 
            // ExpectedValue_TextBox
            // 
            this.ExpectedValue_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ExpectedValue_TextBox.Location = new System.Drawing.Point(545, 30);
            this.ExpectedValue_TextBox.Name = "ExpectedValue_TextBox";
            this.ExpectedValue_TextBox.Size = new System.Drawing.Size(139, 21);
            this.ExpectedValue_TextBox.TabIndex = 11;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.ExpectedValue_TextBox, "Enter the new zone Expected Answer value values, or use ERASE to clear the fields. Special Case only. Leave blank to skip this setting.");
            this.ExpectedValue_TextBox.Enter += new System.EventHandler(this.ExpectedValue_TextBox_Enter);
            this.ExpectedValue_TextBox.Leave += new System.EventHandler(this.ExpectedValue_TextBox_Leave);
            // 
            // HitValue_Label
            // 
            this.HitValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.HitValue_Label.AutoSize = true;
            this.HitValue_Label.Location = new System.Drawing.Point(3, 6);
            this.HitValue_Label.Name = "HitValue_Label";
            this.HitValue_Label.Size = new System.Drawing.Size(59, 15);
            this.HitValue_Label.TabIndex = 0;
            this.HitValue_Label.Text = "Hit Value:";
            // 
            // ConfirmHits_TextBox
            // 
            this.ConfirmHits_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfirmHits_TextBox.Location = new System.Drawing.Point(299, 30);
            this.ConfirmHits_TextBox.Name = "ConfirmHits_TextBox";
            this.ConfirmHits_TextBox.Size = new System.Drawing.Size(137, 21);
            this.ConfirmHits_TextBox.TabIndex = 9;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.ConfirmHits_TextBox, "The number of hits which need confirmation before they are marked valid.");
            this.ConfirmHits_TextBox.Enter += new System.EventHandler(this.ConfirmHits_TextBox_Enter);
            this.ConfirmHits_TextBox.Leave += new System.EventHandler(this.ConfirmHits_TextBox_Leave);
            // 
            // ResetGroupName_CheckBox
            // 
            this.ResetGroupName_CheckBox.AutoSize = true;
            this.AdjustGroups_TableLayoutPanel.SetColumnSpan(this.ResetGroupName_CheckBox, 4);
            this.ResetGroupName_CheckBox.Location = new System.Drawing.Point(3, 136);
            this.ResetGroupName_CheckBox.Name = "ResetGroupName_CheckBox";
            this.ResetGroupName_CheckBox.Size = new System.Drawing.Size(246, 19);
            this.ResetGroupName_CheckBox.TabIndex = 26;
            this.ResetGroupName_CheckBox.Text = "Reset Group Names To Group Numbers";
            this.ResetGroupName_CheckBox.UseVisualStyleBackColor = true;
            // 
            // NAValue_TextBox
            // 
            this.NAValue_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.NAValue_TextBox.Location = new System.Drawing.Point(545, 3);
            this.NAValue_TextBox.Name = "NAValue_TextBox";
            this.NAValue_TextBox.Size = new System.Drawing.Size(139, 21);
            this.NAValue_TextBox.TabIndex = 5;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.NAValue_TextBox, "Enter the new zone NA values, or use ERASE to clear the fields. Special Case only. Leave blank to skip this setting.");
            this.NAValue_TextBox.Enter += new System.EventHandler(this.NAValue_TextBox_Enter);
            this.NAValue_TextBox.Leave += new System.EventHandler(this.NAValue_TextBox_Leave);
            // 
            // ConfirmHits_Label
            // 
            this.ConfirmHits_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ConfirmHits_Label.AutoSize = true;
            this.ConfirmHits_Label.Location = new System.Drawing.Point(216, 33);
            this.ConfirmHits_Label.Name = "ConfirmHits_Label";
            this.ConfirmHits_Label.Size = new System.Drawing.Size(77, 15);
            this.ConfirmHits_Label.TabIndex = 8;
            this.ConfirmHits_Label.Text = "Confirm Hits:";
            // 
            // HitValue_TextBox
            // 
            this.HitValue_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HitValue_TextBox.Location = new System.Drawing.Point(73, 3);
            this.HitValue_TextBox.Name = "HitValue_TextBox";
            this.HitValue_TextBox.Size = new System.Drawing.Size(137, 21);
            this.HitValue_TextBox.TabIndex = 1;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.HitValue_TextBox, "Enter the new zone hit values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting.");
            this.HitValue_TextBox.Enter += new System.EventHandler(this.HitValue_TextBox_Enter);
            this.HitValue_TextBox.Leave += new System.EventHandler(this.HitValue_TextBox_Leave);
            // 
            // ValidHits_TextBox
            // 
            this.ValidHits_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ValidHits_TextBox.Location = new System.Drawing.Point(73, 30);
            this.ValidHits_TextBox.Name = "ValidHits_TextBox";
            this.ValidHits_TextBox.Size = new System.Drawing.Size(137, 21);
            this.ValidHits_TextBox.TabIndex = 7;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.ValidHits_TextBox, "The number of hits which are valid (e.g. \"0-2\" for 0,1 or 2 hits - \"0,2-4\" for 0 or 2,3 or 4 hits but not 1 hit).");
            this.ValidHits_TextBox.Enter += new System.EventHandler(this.ValidHits_TextBox_Enter);
            this.ValidHits_TextBox.Leave += new System.EventHandler(this.ValidHits_TextBox_Leave);
            // 
            // NAValue_Label
            // 
            this.NAValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NAValue_Label.AutoSize = true;
            this.NAValue_Label.Location = new System.Drawing.Point(442, 6);
            this.NAValue_Label.Name = "NAValue_Label";
            this.NAValue_Label.Size = new System.Drawing.Size(63, 15);
            this.NAValue_Label.TabIndex = 4;
            this.NAValue_Label.Text = "N/A Value:";
            // 
            // ValidHits_Label
            // 
            this.ValidHits_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ValidHits_Label.AutoSize = true;
            this.ValidHits_Label.Location = new System.Drawing.Point(3, 33);
            this.ValidHits_Label.Name = "ValidHits_Label";
            this.ValidHits_Label.Size = new System.Drawing.Size(61, 15);
            this.ValidHits_Label.TabIndex = 6;
            this.ValidHits_Label.Text = "Valid Hits:";
            // 
            // MissValue_Label
            // 
            this.MissValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MissValue_Label.AutoSize = true;
            this.MissValue_Label.Location = new System.Drawing.Point(216, 6);
            this.MissValue_Label.Name = "MissValue_Label";
            this.MissValue_Label.Size = new System.Drawing.Size(70, 15);
            this.MissValue_Label.TabIndex = 2;
            this.MissValue_Label.Text = "Miss Value:";
            // 
            // MissValue_TextBox
            // 
            this.MissValue_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.MissValue_TextBox.Location = new System.Drawing.Point(299, 3);
            this.MissValue_TextBox.Name = "MissValue_TextBox";
            this.MissValue_TextBox.Size = new System.Drawing.Size(137, 21);
            this.MissValue_TextBox.TabIndex = 3;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.MissValue_TextBox, "Enter  the new zone miss values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting.");
            this.MissValue_TextBox.Enter += new System.EventHandler(this.MissValue_TextBox_Enter);
            this.MissValue_TextBox.Leave += new System.EventHandler(this.MissValue_TextBox_Leave);
            // 
            // ExpectedValue_Label
            // 
            this.ExpectedValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ExpectedValue_Label.AutoSize = true;
            this.ExpectedValue_Label.Location = new System.Drawing.Point(442, 33);
            this.ExpectedValue_Label.Name = "ExpectedValue_Label";
            this.ExpectedValue_Label.Size = new System.Drawing.Size(95, 15);
            this.ExpectedValue_Label.TabIndex = 10;
            this.ExpectedValue_Label.Text = "Expected Value:";
            // 
            // Tips_Label
            // 
            this.Tips_Label.AutoSize = true;
            this.Tips_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AdjustGroups_TableLayoutPanel.SetColumnSpan(this.Tips_Label, 6);
            this.Tips_Label.ForeColor = System.Drawing.Color.Blue;
            this.Tips_Label.Location = new System.Drawing.Point(3, 158);
            this.Tips_Label.MinimumSize = new System.Drawing.Size(665, 20);
            this.Tips_Label.Name = "Tips_Label";
            this.Tips_Label.Size = new System.Drawing.Size(665, 20);
            this.Tips_Label.TabIndex = 27;
            // 
            // ShowZoneRectangles_CheckBox
            // 
            this.ShowZoneRectangles_CheckBox.AutoSize = true;
            this.AdjustGroups_TableLayoutPanel.SetColumnSpan(this.ShowZoneRectangles_CheckBox, 2);
            this.ShowZoneRectangles_CheckBox.Location = new System.Drawing.Point(216, 111);
            this.ShowZoneRectangles_CheckBox.Name = "ShowZoneRectangles_CheckBox";
            this.ShowZoneRectangles_CheckBox.Size = new System.Drawing.Size(153, 19);
            this.ShowZoneRectangles_CheckBox.TabIndex = 25;
            this.ShowZoneRectangles_CheckBox.Text = "Show Zone Rectangles";
            this.GroupZoneSettings_ToolTip.SetToolTip(this.ShowZoneRectangles_CheckBox, "Force all Group members to display blue rectangles during processing");
            this.ShowZoneRectangles_CheckBox.UseVisualStyleBackColor = true;
            this.ShowZoneRectangles_CheckBox.CheckedChanged += new System.EventHandler(this.DoNotDisplayZoneRectangles_CheckBox_CheckedChanged);
            // 
            // HideZoneRectangles_CheckBox
            // 
            this.HideZoneRectangles_CheckBox.AutoSize = true;
            this.AdjustGroups_TableLayoutPanel.SetColumnSpan(this.HideZoneRectangles_CheckBox, 2);
            this.HideZoneRectangles_CheckBox.Location = new System.Drawing.Point(3, 111);
            this.HideZoneRectangles_CheckBox.Name = "HideZoneRectangles_CheckBox";
            this.HideZoneRectangles_CheckBox.Size = new System.Drawing.Size(148, 19);
            this.HideZoneRectangles_CheckBox.TabIndex = 24;
            this.HideZoneRectangles_CheckBox.Text = "Hide Zone Rectangles";
            this.GroupZoneSettings_ToolTip.SetToolTip(this.HideZoneRectangles_CheckBox, "Force all Group members to stop displaying blue rectangles during processing");
            this.HideZoneRectangles_CheckBox.UseVisualStyleBackColor = true;
            this.HideZoneRectangles_CheckBox.CheckedChanged += new System.EventHandler(this.DisplayZoneRectangles_CheckBox_CheckedChanged);
            // 
            // Apply_Button
            // 
            this.Apply_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Apply_Button.AutoSize = true;
            this.Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Apply_Button.Location = new System.Drawing.Point(589, 125);
            this.Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Apply_Button.Name = "Apply_Button";
            this.AdjustGroups_TableLayoutPanel.SetRowSpan(this.Apply_Button, 2);
            this.Apply_Button.Size = new System.Drawing.Size(95, 30);
            this.Apply_Button.TabIndex = 28;
            this.Apply_Button.Text = "&Apply";
            this.GroupZoneSettings_ToolTip.SetToolTip(this.Apply_Button, "Apply changes to the grid");
            this.Apply_Button.UseVisualStyleBackColor = true;
            this.Apply_Button.Click += new System.EventHandler(this.Apply_Button_Click);
            // 
            // BoxWidth_Label
            // 
            this.BoxWidth_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BoxWidth_Label.AutoSize = true;
            this.BoxWidth_Label.Location = new System.Drawing.Point(216, 60);
            this.BoxWidth_Label.Name = "BoxWidth_Label";
            this.BoxWidth_Label.Size = new System.Drawing.Size(65, 15);
            this.BoxWidth_Label.TabIndex = 14;
            this.BoxWidth_Label.Text = "Box Width:";
            // 
            // BoxHeight_Label
            // 
            this.BoxHeight_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BoxHeight_Label.AutoSize = true;
            this.BoxHeight_Label.Location = new System.Drawing.Point(442, 60);
            this.BoxHeight_Label.Name = "BoxHeight_Label";
            this.BoxHeight_Label.Size = new System.Drawing.Size(70, 15);
            this.BoxHeight_Label.TabIndex = 16;
            this.BoxHeight_Label.Text = "Box Height:";
            // 
            // MaxFillPercentage_Label
            // 
            this.MaxFillPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MaxFillPercentage_Label.AutoSize = true;
            this.MaxFillPercentage_Label.Location = new System.Drawing.Point(216, 87);
            this.MaxFillPercentage_Label.Name = "MaxFillPercentage_Label";
            this.MaxFillPercentage_Label.Size = new System.Drawing.Size(67, 15);
            this.MaxFillPercentage_Label.TabIndex = 20;
            this.MaxFillPercentage_Label.Text = "Max Fill %:";
            // 
            // QuestionableFillPercentage_Label
            // 
            this.QuestionableFillPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.QuestionableFillPercentage_Label.AutoSize = true;
            this.QuestionableFillPercentage_Label.Location = new System.Drawing.Point(442, 87);
            this.QuestionableFillPercentage_Label.Name = "QuestionableFillPercentage_Label";
            this.QuestionableFillPercentage_Label.Size = new System.Drawing.Size(97, 15);
            this.QuestionableFillPercentage_Label.TabIndex = 22;
            this.QuestionableFillPercentage_Label.Text = "Questionable %:";
            // 
            // BorderPercentage_Label
            // 
            this.BorderPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BorderPercentage_Label.AutoSize = true;
            this.BorderPercentage_Label.Location = new System.Drawing.Point(3, 60);
            this.BorderPercentage_Label.Name = "BorderPercentage_Label";
            this.BorderPercentage_Label.Size = new System.Drawing.Size(61, 15);
            this.BorderPercentage_Label.TabIndex = 12;
            this.BorderPercentage_Label.Text = "Border %:";
            // 
            // MinFillPercentage_Label
            // 
            this.MinFillPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinFillPercentage_Label.AutoSize = true;
            this.MinFillPercentage_Label.Location = new System.Drawing.Point(3, 87);
            this.MinFillPercentage_Label.Name = "MinFillPercentage_Label";
            this.MinFillPercentage_Label.Size = new System.Drawing.Size(64, 15);
            this.MinFillPercentage_Label.TabIndex = 18;
            this.MinFillPercentage_Label.Text = "Min Fill %:";
            // 
            // BorderPercentage_TextBox
            // 
            this.BorderPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BorderPercentage_TextBox.Location = new System.Drawing.Point(73, 57);
            this.BorderPercentage_TextBox.Name = "BorderPercentage_TextBox";
            this.BorderPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            this.BorderPercentage_TextBox.TabIndex = 13;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.BorderPercentage_TextBox, "Override the group members' Border Percentage value");
            // 
            // MinFillPercentage_TextBox
            // 
            this.MinFillPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinFillPercentage_TextBox.Location = new System.Drawing.Point(73, 84);
            this.MinFillPercentage_TextBox.Name = "MinFillPercentage_TextBox";
            this.MinFillPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            this.MinFillPercentage_TextBox.TabIndex = 19;
            this.GroupZoneSettings_ToolTip.SetToolTip(this.MinFillPercentage_TextBox, "Override the group members' Hit Fill Minimum value ");
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(595, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this.GroupZoneSettings_ToolTip.SetToolTip(this.Cancel_Button, "Ignore changes, close this screen");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(494, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "&OK";
            this.GroupZoneSettings_ToolTip.SetToolTip(this.OK_Button, "Accept and save the changes, close this screen");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 511);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(693, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 2;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.AdjustSettings_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.AdjustAll_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(699, 550);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // GroupSettings_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(699, 550);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(715, 505);
            this.Name = "GroupSettings_Form";
            this.Text = "Adjust Group Zone Settings";
            this.AdjustSettings_GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Group_DataGridView)).EndInit();
            this.AdjustAll_GroupBox.ResumeLayout(false);
            this.AdjustAll_GroupBox.PerformLayout();
            this.AdjustGroups_TableLayoutPanel.ResumeLayout(false);
            this.AdjustGroups_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox AdjustSettings_GroupBox;
        private System.Windows.Forms.GroupBox AdjustAll_GroupBox;
        private System.Windows.Forms.CheckBox ResetGroupName_CheckBox;
        private System.Windows.Forms.Button Apply_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.TextBox NAValue_TextBox;
        private System.Windows.Forms.Label NAValue_Label;
        private System.Windows.Forms.TextBox ConfirmHits_TextBox;
        private System.Windows.Forms.Label ConfirmHits_Label;
        private System.Windows.Forms.TextBox MissValue_TextBox;
        private System.Windows.Forms.Label MissValue_Label;
        private System.Windows.Forms.TextBox ValidHits_TextBox;
        private System.Windows.Forms.Label ValidHits_Label;
        private System.Windows.Forms.TextBox HitValue_TextBox;
        private System.Windows.Forms.Label HitValue_Label;
        private System.Windows.Forms.DataGridView Group_DataGridView;
        private System.Windows.Forms.ToolTip GroupZoneSettings_ToolTip;
        private System.Windows.Forms.TableLayoutPanel AdjustGroups_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.TextBox ExpectedValue_TextBox;
        private System.Windows.Forms.Label ExpectedValue_Label;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Label Tips_Label;
        private System.Windows.Forms.TextBox MinFillPercentage_TextBox;
        private System.Windows.Forms.Label MinFillPercentage_Label;
        private System.Windows.Forms.CheckBox ShowZoneRectangles_CheckBox;
        private System.Windows.Forms.CheckBox HideZoneRectangles_CheckBox;
        private System.Windows.Forms.TextBox QuestionableFillPercentage_TextBox;
        private System.Windows.Forms.TextBox MaxFillPercentage_TextBox;
        private System.Windows.Forms.TextBox BorderPercentage_TextBox;
        private System.Windows.Forms.TextBox BoxHeight_TextBox;
        private System.Windows.Forms.TextBox BoxWidth_TextBox;
        private System.Windows.Forms.Label BoxWidth_Label;
        private System.Windows.Forms.Label BoxHeight_Label;
        private System.Windows.Forms.Label BorderPercentage_Label;
        private System.Windows.Forms.Label MaxFillPercentage_Label;
        private System.Windows.Forms.Label QuestionableFillPercentage_Label;
    }
}
