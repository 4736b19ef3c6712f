namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    partial class FindAndReplace_Dialog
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
            Main_TabControl = new System.Windows.Forms.TabControl();
            Find_TabPage = new System.Windows.Forms.TabPage();
            Find_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            FindValue_Label = new System.Windows.Forms.Label();
            FindValue_TextBox = new System.Windows.Forms.TextBox();
            Replace_TabPage = new System.Windows.Forms.TabPage();
            Replace_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ReplaceFindValue_Label = new System.Windows.Forms.Label();
            ReplaceWithValue_Label = new System.Windows.Forms.Label();
            ReplaceFindValue_TextBox = new System.Windows.Forms.TextBox();
            ReplaceWithValue_TextBox = new System.Windows.Forms.TextBox();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            FindOptions_GroupBox = new System.Windows.Forms.GroupBox();
            FindOptions_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            MatchCase_CheckBox = new System.Windows.Forms.CheckBox();
            MatchWholeWord_CheckBox = new System.Windows.Forms.CheckBox();
            SearchUp_CheckBox = new System.Windows.Forms.CheckBox();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Replace_Button = new System.Windows.Forms.Button();
            FindNext_Button = new System.Windows.Forms.Button();
            ReplaceAll_Button = new System.Windows.Forms.Button();
            FindAll_Button = new System.Windows.Forms.Button();
            Main_TabControl.SuspendLayout();
            Find_TabPage.SuspendLayout();
            Find_TableLayoutPanel.SuspendLayout();
            Replace_TabPage.SuspendLayout();
            Replace_TableLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            FindOptions_GroupBox.SuspendLayout();
            FindOptions_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TabControl
            // 
            Main_TabControl.Controls.Add(Find_TabPage);
            Main_TabControl.Controls.Add(Replace_TabPage);
            Main_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TabControl.Location = new System.Drawing.Point(3, 3);
            Main_TabControl.Name = "Main_TabControl";
            Main_TabControl.SelectedIndex = 0;
            Main_TabControl.Size = new System.Drawing.Size(249, 168);
            Main_TabControl.TabIndex = 0;
            Main_TabControl.SelectedIndexChanged += Main_TabControl_SelectedIndexChanged;
            // 
            // Find_TabPage
            // 
            Find_TabPage.Controls.Add(Find_TableLayoutPanel);
            Find_TabPage.Location = new System.Drawing.Point(4, 24);
            Find_TabPage.Name = "Find_TabPage";
            Find_TabPage.Padding = new System.Windows.Forms.Padding(3);
            Find_TabPage.Size = new System.Drawing.Size(241, 140);
            Find_TabPage.TabIndex = 0;
            Find_TabPage.Text = "Find";
            Find_TabPage.UseVisualStyleBackColor = true;
            // 
            // Find_TableLayoutPanel
            // 
            Find_TableLayoutPanel.AutoSize = true;
            Find_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Find_TableLayoutPanel.ColumnCount = 1;
            Find_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Find_TableLayoutPanel.Controls.Add(FindValue_Label, 0, 0);
            Find_TableLayoutPanel.Controls.Add(FindValue_TextBox, 0, 1);
            Find_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Find_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Find_TableLayoutPanel.Name = "Find_TableLayoutPanel";
            Find_TableLayoutPanel.RowCount = 3;
            Find_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            Find_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            Find_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            Find_TableLayoutPanel.Size = new System.Drawing.Size(235, 134);
            Find_TableLayoutPanel.TabIndex = 0;
            // 
            // FindValue_Label
            // 
            FindValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            FindValue_Label.AutoSize = true;
            FindValue_Label.Location = new System.Drawing.Point(3, 20);
            FindValue_Label.Name = "FindValue_Label";
            FindValue_Label.Size = new System.Drawing.Size(68, 15);
            FindValue_Label.TabIndex = 0;
            FindValue_Label.Text = "Find Value:";
            // 
            // FindValue_TextBox
            // 
            FindValue_TextBox.Location = new System.Drawing.Point(3, 38);
            FindValue_TextBox.Name = "FindValue_TextBox";
            FindValue_TextBox.Size = new System.Drawing.Size(220, 21);
            FindValue_TextBox.TabIndex = 1;
            FindValue_TextBox.KeyPress += FindValue_TextBox_KeyPress;
            // 
            // Replace_TabPage
            // 
            Replace_TabPage.Controls.Add(Replace_TableLayoutPanel);
            Replace_TabPage.Location = new System.Drawing.Point(4, 24);
            Replace_TabPage.Name = "Replace_TabPage";
            Replace_TabPage.Padding = new System.Windows.Forms.Padding(3);
            Replace_TabPage.Size = new System.Drawing.Size(241, 140);
            Replace_TabPage.TabIndex = 1;
            Replace_TabPage.Text = "Replace";
            Replace_TabPage.UseVisualStyleBackColor = true;
            // 
            // Replace_TableLayoutPanel
            // 
            Replace_TableLayoutPanel.AutoSize = true;
            Replace_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Replace_TableLayoutPanel.ColumnCount = 1;
            Replace_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Replace_TableLayoutPanel.Controls.Add(ReplaceFindValue_Label, 0, 0);
            Replace_TableLayoutPanel.Controls.Add(ReplaceWithValue_Label, 0, 2);
            Replace_TableLayoutPanel.Controls.Add(ReplaceFindValue_TextBox, 0, 1);
            Replace_TableLayoutPanel.Controls.Add(ReplaceWithValue_TextBox, 0, 3);
            Replace_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Replace_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Replace_TableLayoutPanel.Name = "Replace_TableLayoutPanel";
            Replace_TableLayoutPanel.RowCount = 4;
            Replace_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            Replace_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Replace_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            Replace_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            Replace_TableLayoutPanel.Size = new System.Drawing.Size(235, 134);
            Replace_TableLayoutPanel.TabIndex = 0;
            // 
            // ReplaceFindValue_Label
            // 
            ReplaceFindValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            ReplaceFindValue_Label.AutoSize = true;
            ReplaceFindValue_Label.Location = new System.Drawing.Point(3, 20);
            ReplaceFindValue_Label.Name = "ReplaceFindValue_Label";
            ReplaceFindValue_Label.Size = new System.Drawing.Size(68, 15);
            ReplaceFindValue_Label.TabIndex = 0;
            ReplaceFindValue_Label.Text = "Find Value:";
            // 
            // ReplaceWithValue_Label
            // 
            ReplaceWithValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            ReplaceWithValue_Label.AutoSize = true;
            ReplaceWithValue_Label.Location = new System.Drawing.Point(3, 71);
            ReplaceWithValue_Label.Name = "ReplaceWithValue_Label";
            ReplaceWithValue_Label.Size = new System.Drawing.Size(117, 15);
            ReplaceWithValue_Label.TabIndex = 1;
            ReplaceWithValue_Label.Text = "Replace With Value:";
            // 
            // ReplaceFindValue_TextBox
            // 
            ReplaceFindValue_TextBox.Location = new System.Drawing.Point(3, 38);
            ReplaceFindValue_TextBox.Name = "ReplaceFindValue_TextBox";
            ReplaceFindValue_TextBox.Size = new System.Drawing.Size(220, 21);
            ReplaceFindValue_TextBox.TabIndex = 2;
            // 
            // ReplaceWithValue_TextBox
            // 
            ReplaceWithValue_TextBox.Location = new System.Drawing.Point(3, 89);
            ReplaceWithValue_TextBox.Name = "ReplaceWithValue_TextBox";
            ReplaceWithValue_TextBox.Size = new System.Drawing.Size(220, 21);
            ReplaceWithValue_TextBox.TabIndex = 3;
            ReplaceWithValue_TextBox.KeyPress += ReplaceWithValue_TextBox_KeyPress;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(FindOptions_GroupBox, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Main_TabControl, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60.2459F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 39.7541F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(255, 367);
            Main_TableLayoutPanel.TabIndex = 1;
            // 
            // FindOptions_GroupBox
            // 
            FindOptions_GroupBox.Controls.Add(FindOptions_TableLayoutPanel);
            FindOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            FindOptions_GroupBox.Location = new System.Drawing.Point(3, 177);
            FindOptions_GroupBox.Name = "FindOptions_GroupBox";
            FindOptions_GroupBox.Size = new System.Drawing.Size(249, 108);
            FindOptions_GroupBox.TabIndex = 3;
            FindOptions_GroupBox.TabStop = false;
            FindOptions_GroupBox.Text = "Find Options";
            // 
            // FindOptions_TableLayoutPanel
            // 
            FindOptions_TableLayoutPanel.AutoSize = true;
            FindOptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FindOptions_TableLayoutPanel.ColumnCount = 1;
            FindOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FindOptions_TableLayoutPanel.Controls.Add(MatchCase_CheckBox, 0, 0);
            FindOptions_TableLayoutPanel.Controls.Add(MatchWholeWord_CheckBox, 0, 1);
            FindOptions_TableLayoutPanel.Controls.Add(SearchUp_CheckBox, 0, 2);
            FindOptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FindOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            FindOptions_TableLayoutPanel.Name = "FindOptions_TableLayoutPanel";
            FindOptions_TableLayoutPanel.RowCount = 3;
            FindOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FindOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FindOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FindOptions_TableLayoutPanel.Size = new System.Drawing.Size(243, 88);
            FindOptions_TableLayoutPanel.TabIndex = 0;
            // 
            // MatchCase_CheckBox
            // 
            MatchCase_CheckBox.AutoSize = true;
            MatchCase_CheckBox.Location = new System.Drawing.Point(3, 3);
            MatchCase_CheckBox.Name = "MatchCase_CheckBox";
            MatchCase_CheckBox.Size = new System.Drawing.Size(91, 19);
            MatchCase_CheckBox.TabIndex = 0;
            MatchCase_CheckBox.Text = "Match Case";
            MatchCase_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MatchWholeWord_CheckBox
            // 
            MatchWholeWord_CheckBox.AutoSize = true;
            MatchWholeWord_CheckBox.Location = new System.Drawing.Point(3, 28);
            MatchWholeWord_CheckBox.Name = "MatchWholeWord_CheckBox";
            MatchWholeWord_CheckBox.Size = new System.Drawing.Size(130, 19);
            MatchWholeWord_CheckBox.TabIndex = 1;
            MatchWholeWord_CheckBox.Text = "Match Whole Word";
            MatchWholeWord_CheckBox.UseVisualStyleBackColor = true;
            // 
            // SearchUp_CheckBox
            // 
            SearchUp_CheckBox.AutoSize = true;
            SearchUp_CheckBox.Location = new System.Drawing.Point(3, 53);
            SearchUp_CheckBox.Name = "SearchUp_CheckBox";
            SearchUp_CheckBox.Size = new System.Drawing.Size(84, 19);
            SearchUp_CheckBox.TabIndex = 2;
            SearchUp_CheckBox.Text = "Search Up";
            SearchUp_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Replace_Button);
            Buttons_FlowLayoutPanel.Controls.Add(FindNext_Button);
            Buttons_FlowLayoutPanel.Controls.Add(ReplaceAll_Button);
            Buttons_FlowLayoutPanel.Controls.Add(FindAll_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 291);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(249, 73);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            // 
            // Replace_Button
            // 
            Replace_Button.AutoSize = true;
            Replace_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Replace_Button.Location = new System.Drawing.Point(151, 3);
            Replace_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Replace_Button.Name = "Replace_Button";
            Replace_Button.Size = new System.Drawing.Size(95, 30);
            Replace_Button.TabIndex = 1;
            Replace_Button.Text = "Replace Next";
            Replace_Button.UseVisualStyleBackColor = true;
            Replace_Button.Click += Replace_Button_Click;
            // 
            // FindNext_Button
            // 
            FindNext_Button.AutoSize = true;
            FindNext_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FindNext_Button.Location = new System.Drawing.Point(50, 3);
            FindNext_Button.MinimumSize = new System.Drawing.Size(95, 30);
            FindNext_Button.Name = "FindNext_Button";
            FindNext_Button.Size = new System.Drawing.Size(95, 30);
            FindNext_Button.TabIndex = 0;
            FindNext_Button.Text = "Find Next";
            FindNext_Button.UseVisualStyleBackColor = true;
            FindNext_Button.Click += FindNext_Button_Click;
            // 
            // ReplaceAll_Button
            // 
            ReplaceAll_Button.AutoSize = true;
            ReplaceAll_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReplaceAll_Button.Location = new System.Drawing.Point(151, 39);
            ReplaceAll_Button.MinimumSize = new System.Drawing.Size(95, 30);
            ReplaceAll_Button.Name = "ReplaceAll_Button";
            ReplaceAll_Button.Size = new System.Drawing.Size(95, 30);
            ReplaceAll_Button.TabIndex = 3;
            ReplaceAll_Button.Text = "Replace All";
            ReplaceAll_Button.UseVisualStyleBackColor = true;
            ReplaceAll_Button.Click += ReplaceAll_Button_Click;
            // 
            // FindAll_Button
            // 
            FindAll_Button.AutoSize = true;
            FindAll_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FindAll_Button.Location = new System.Drawing.Point(50, 39);
            FindAll_Button.MinimumSize = new System.Drawing.Size(95, 30);
            FindAll_Button.Name = "FindAll_Button";
            FindAll_Button.Size = new System.Drawing.Size(95, 30);
            FindAll_Button.TabIndex = 2;
            FindAll_Button.Text = "Find All";
            FindAll_Button.UseVisualStyleBackColor = true;
            FindAll_Button.Click += FindAll_Button_Click;
            // 
            // FindAndReplace_Dialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(255, 367);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(261, 395);
            Name = "FindAndReplace_Dialog";
            Text = "Find/Replace";
            Shown += FindAndReplace_Dialog_Shown;
            KeyDown += FindAndReplace_Dialog_KeyDown;
            Main_TabControl.ResumeLayout(false);
            Find_TabPage.ResumeLayout(false);
            Find_TabPage.PerformLayout();
            Find_TableLayoutPanel.ResumeLayout(false);
            Find_TableLayoutPanel.PerformLayout();
            Replace_TabPage.ResumeLayout(false);
            Replace_TabPage.PerformLayout();
            Replace_TableLayoutPanel.ResumeLayout(false);
            Replace_TableLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            FindOptions_GroupBox.ResumeLayout(false);
            FindOptions_GroupBox.PerformLayout();
            FindOptions_TableLayoutPanel.ResumeLayout(false);
            FindOptions_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.TabControl Main_TabControl;
        private System.Windows.Forms.TabPage Find_TabPage;
        private System.Windows.Forms.TableLayoutPanel Find_TableLayoutPanel;
        private System.Windows.Forms.Label FindValue_Label;
        private System.Windows.Forms.TextBox FindValue_TextBox;
        private System.Windows.Forms.TabPage Replace_TabPage;
        private System.Windows.Forms.TableLayoutPanel Replace_TableLayoutPanel;
        private System.Windows.Forms.Label ReplaceFindValue_Label;
        private System.Windows.Forms.Label ReplaceWithValue_Label;
        private System.Windows.Forms.TextBox ReplaceFindValue_TextBox;
        private System.Windows.Forms.TextBox ReplaceWithValue_TextBox;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.GroupBox FindOptions_GroupBox;
        private System.Windows.Forms.TableLayoutPanel FindOptions_TableLayoutPanel;
        private System.Windows.Forms.CheckBox MatchCase_CheckBox;
        private System.Windows.Forms.CheckBox MatchWholeWord_CheckBox;
        private System.Windows.Forms.CheckBox SearchUp_CheckBox;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button FindNext_Button;
        private System.Windows.Forms.Button Replace_Button;
        private System.Windows.Forms.Button FindAll_Button;
        private System.Windows.Forms.Button ReplaceAll_Button;
    }
}
