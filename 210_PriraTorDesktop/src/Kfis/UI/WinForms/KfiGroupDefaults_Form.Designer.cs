namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiGroupDefaults_Form : PriraTor.Desktop.UI.WinForms.FenveTia
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button Save_Button;
        private System.Windows.Forms.TextBox Name_Textbox;
        private System.Windows.Forms.TextBox ValidHits_Textbox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox GroupCreation_GroupBox;
        private System.Windows.Forms.RadioButton Silent_RadioButton;
        private System.Windows.Forms.RadioButton Advanced_RadioButton;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.GroupBox Input_GroupBox;
        private System.Windows.Forms.ToolTip Form_ToolTip;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel Input_TableLayoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Cancel_Button = new System.Windows.Forms.Button();
            Save_Button = new System.Windows.Forms.Button();
            Name_Textbox = new System.Windows.Forms.TextBox();
            ValidHits_Textbox = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            GroupCreation_GroupBox = new System.Windows.Forms.GroupBox();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            Advanced_RadioButton = new System.Windows.Forms.RadioButton();
            Silent_RadioButton = new System.Windows.Forms.RadioButton();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Input_GroupBox = new System.Windows.Forms.GroupBox();
            Input_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Form_ToolTip = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            GroupCreation_GroupBox.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Input_GroupBox.SuspendLayout();
            Input_TableLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(217, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 0;
            Cancel_Button.Text = "&Cancel";
            Form_ToolTip.SetToolTip(Cancel_Button, "Close this dialog without saving changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // Save_Button
            // 
            Save_Button.AutoSize = true;
            Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Save_Button.Location = new System.Drawing.Point(116, 3);
            Save_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Save_Button.Name = "Save_Button";
            Save_Button.Size = new System.Drawing.Size(95, 30);
            Save_Button.TabIndex = 1;
            Save_Button.Text = "&Save";
            Form_ToolTip.SetToolTip(Save_Button, "Save changes and close this dialog");
            Save_Button.UseVisualStyleBackColor = true;
            Save_Button.Click += new System.EventHandler(Save_Button_Click);
            // 
            // Name_Textbox
            // 
            Name_Textbox.Location = new System.Drawing.Point(70, 3);
            Name_Textbox.Name = "Name_Textbox";
            Name_Textbox.Size = new System.Drawing.Size(228, 21);
            Name_Textbox.TabIndex = 2;
            Form_ToolTip.SetToolTip(Name_Textbox, "Enter the default group name prefix");
            // 
            // ValidHits_Textbox
            // 
            ValidHits_Textbox.Location = new System.Drawing.Point(70, 30);
            ValidHits_Textbox.Name = "ValidHits_Textbox";
            ValidHits_Textbox.Size = new System.Drawing.Size(228, 21);
            ValidHits_Textbox.TabIndex = 3;
            Form_ToolTip.SetToolTip(ValidHits_Textbox, "The number of zone hits which are valid (e.g. \"0-2\" for 0,1 or 2 hits - \"0,2-4\" for 0 or 2,3 or 4 hits but not 1 hit)");
            ValidHits_Textbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ValidHits_Textbox_KeyPress);
            ValidHits_Textbox.Leave += new System.EventHandler(ValidHits_Textbox_Leave);
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 6);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(44, 15);
            label1.TabIndex = 4;
            label1.Text = "Name:";
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 33);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(61, 15);
            label2.TabIndex = 5;
            label2.Text = "Valid Hits:";
            // 
            // GroupCreation_GroupBox
            // 
            GroupCreation_GroupBox.AutoSize = true;
            GroupCreation_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            GroupCreation_GroupBox.Controls.Add(flowLayoutPanel1);
            GroupCreation_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            GroupCreation_GroupBox.Location = new System.Drawing.Point(3, 83);
            GroupCreation_GroupBox.Name = "GroupCreation_GroupBox";
            GroupCreation_GroupBox.Size = new System.Drawing.Size(315, 45);
            GroupCreation_GroupBox.TabIndex = 6;
            GroupCreation_GroupBox.TabStop = false;
            GroupCreation_GroupBox.Text = "Group Creation Prompt Mode";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(Advanced_RadioButton);
            flowLayoutPanel1.Controls.Add(Silent_RadioButton);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel1.Location = new System.Drawing.Point(3, 17);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(309, 25);
            flowLayoutPanel1.TabIndex = 2;
            flowLayoutPanel1.WrapContents = false;
            // 
            // Advanced_RadioButton
            // 
            Advanced_RadioButton.AutoSize = true;
            Advanced_RadioButton.Location = new System.Drawing.Point(30, 3);
            Advanced_RadioButton.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            Advanced_RadioButton.Name = "Advanced_RadioButton";
            Advanced_RadioButton.Size = new System.Drawing.Size(78, 19);
            Advanced_RadioButton.TabIndex = 0;
            Advanced_RadioButton.TabStop = true;
            Advanced_RadioButton.Text = "Advanced";
            Form_ToolTip.SetToolTip(Advanced_RadioButton, "Displays the KFI Rules form for each zone created");
            Advanced_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Silent_RadioButton
            // 
            Silent_RadioButton.AutoSize = true;
            Silent_RadioButton.Location = new System.Drawing.Point(114, 3);
            Silent_RadioButton.Name = "Silent_RadioButton";
            Silent_RadioButton.Size = new System.Drawing.Size(56, 19);
            Silent_RadioButton.TabIndex = 1;
            Silent_RadioButton.TabStop = true;
            Silent_RadioButton.Text = "Silent";
            Form_ToolTip.SetToolTip(Silent_RadioButton, "Does not prompt for zone options when zone is created");
            Silent_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Save_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 134);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(315, 36);
            Buttons_FlowLayoutPanel.TabIndex = 7;
            // 
            // Input_GroupBox
            // 
            Input_GroupBox.AutoSize = true;
            Input_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Input_GroupBox.Controls.Add(Input_TableLayoutPanel);
            Input_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Input_GroupBox.Location = new System.Drawing.Point(3, 3);
            Input_GroupBox.Name = "Input_GroupBox";
            Input_GroupBox.Size = new System.Drawing.Size(315, 74);
            Input_GroupBox.TabIndex = 8;
            Input_GroupBox.TabStop = false;
            // 
            // Input_TableLayoutPanel
            // 
            Input_TableLayoutPanel.AutoSize = true;
            Input_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Input_TableLayoutPanel.ColumnCount = 2;
            Input_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Input_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Input_TableLayoutPanel.Controls.Add(label1, 0, 0);
            Input_TableLayoutPanel.Controls.Add(ValidHits_Textbox, 1, 1);
            Input_TableLayoutPanel.Controls.Add(Name_Textbox, 1, 0);
            Input_TableLayoutPanel.Controls.Add(label2, 0, 1);
            Input_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Input_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Input_TableLayoutPanel.Name = "Input_TableLayoutPanel";
            Input_TableLayoutPanel.RowCount = 2;
            Input_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Input_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Input_TableLayoutPanel.Size = new System.Drawing.Size(309, 54);
            Input_TableLayoutPanel.TabIndex = 6;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Input_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(GroupCreation_GroupBox, 0, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(321, 173);
            Main_TableLayoutPanel.TabIndex = 9;
            // 
            // KfiGroupDefaults_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(321, 173);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(327, 201);
            Name = "KfiGroupDefaults_Form";
            Text = "Group Default Settings";
            GroupCreation_GroupBox.ResumeLayout(false);
            GroupCreation_GroupBox.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Input_GroupBox.ResumeLayout(false);
            Input_GroupBox.PerformLayout();
            Input_TableLayoutPanel.ResumeLayout(false);
            Input_TableLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
