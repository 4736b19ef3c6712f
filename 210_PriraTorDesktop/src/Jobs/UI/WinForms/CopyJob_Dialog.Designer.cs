namespace PriraTor.Desktop.Jobs.UI.WinForms
{
    partial class CopyJob_Dialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyJob_Dialog));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.CopyJob_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.NewJobName_Label = new System.Windows.Forms.Label();
            this.NewJobName_TextBox = new System.Windows.Forms.TextBox();
            this.CopyKFI_CheckBox = new System.Windows.Forms.CheckBox();
            this.CopyUpload_CheckBox = new System.Windows.Forms.CheckBox();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel.SuspendLayout();
            this.CopyJob_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.CopyJob_TableLayoutPanel, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(447, 123);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // CopyJob_TableLayoutPanel
            // 
            this.CopyJob_TableLayoutPanel.AutoSize = true;
            this.CopyJob_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CopyJob_TableLayoutPanel.ColumnCount = 2;
            this.CopyJob_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.CopyJob_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CopyJob_TableLayoutPanel.Controls.Add(this.NewJobName_Label, 0, 0);
            this.CopyJob_TableLayoutPanel.Controls.Add(this.NewJobName_TextBox, 1, 0);
            this.CopyJob_TableLayoutPanel.Controls.Add(this.CopyKFI_CheckBox, 0, 1);
            this.CopyJob_TableLayoutPanel.Controls.Add(this.CopyUpload_CheckBox, 0, 2);
            this.CopyJob_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CopyJob_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.CopyJob_TableLayoutPanel.Name = "CopyJob_TableLayoutPanel";
            this.CopyJob_TableLayoutPanel.RowCount = 3;
            this.CopyJob_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.CopyJob_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.CopyJob_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CopyJob_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.CopyJob_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.CopyJob_TableLayoutPanel.Size = new System.Drawing.Size(441, 75);
            this.CopyJob_TableLayoutPanel.TabIndex = 2;
            // 
            // NewJobName_Label
            // 
            this.NewJobName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NewJobName_Label.AutoSize = true;
            this.NewJobName_Label.Location = new System.Drawing.Point(3, 6);
            this.NewJobName_Label.Name = "NewJobName_Label";
            this.NewJobName_Label.Size = new System.Drawing.Size(58, 13);
            this.NewJobName_Label.TabIndex = 0;
            this.NewJobName_Label.Text = "New name";
            this.Main_ToolTip.SetToolTip(this.NewJobName_Label, "if (CopyReferencedKFI_RadioButton.Checked)");
            // 
            // NewJobName_TextBox
            // 
            this.NewJobName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.NewJobName_TextBox.Location = new System.Drawing.Point(67, 3);
            this.NewJobName_TextBox.Name = "NewJobName_TextBox";
            this.NewJobName_TextBox.Size = new System.Drawing.Size(371, 20);
            this.NewJobName_TextBox.TabIndex = 1;
            // 
            // CopyKFI_CheckBox
            // 
            this.CopyKFI_CheckBox.AutoSize = true;
            this.CopyJob_TableLayoutPanel.SetColumnSpan(this.CopyKFI_CheckBox, 2);
            this.CopyKFI_CheckBox.Location = new System.Drawing.Point(6, 29);
            this.CopyKFI_CheckBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.CopyKFI_CheckBox.Name = "CopyKFI_CheckBox";
            this.CopyKFI_CheckBox.Size = new System.Drawing.Size(69, 17);
            this.CopyKFI_CheckBox.TabIndex = 2;
            this.CopyKFI_CheckBox.Text = "Copy KFI";
            this.Main_ToolTip.SetToolTip(this.CopyKFI_CheckBox, "Copy the KFI referenced by the original Job as well");
            this.CopyKFI_CheckBox.UseVisualStyleBackColor = true;
            this.CopyKFI_CheckBox.CheckedChanged += new System.EventHandler(this.CopyKFI_CheckBox_CheckedChanged);
            // 
            // CopyUpload_CheckBox
            // 
            this.CopyUpload_CheckBox.AutoSize = true;
            this.CopyJob_TableLayoutPanel.SetColumnSpan(this.CopyUpload_CheckBox, 2);
            this.CopyUpload_CheckBox.Location = new System.Drawing.Point(6, 52);
            this.CopyUpload_CheckBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.CopyUpload_CheckBox.Name = "CopyUpload_CheckBox";
            this.CopyUpload_CheckBox.Size = new System.Drawing.Size(87, 17);
            this.CopyUpload_CheckBox.TabIndex = 3;
            this.CopyUpload_CheckBox.Text = "Copy Upload";
            this.Main_ToolTip.SetToolTip(this.CopyUpload_CheckBox, "Copy the Upload referenced by the original Job or KFI as well");
            this.CopyUpload_CheckBox.UseVisualStyleBackColor = true;
            this.CopyUpload_CheckBox.CheckedChanged += new System.EventHandler(this.CopyUpload_CheckBox_CheckedChanged);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 84);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(441, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(343, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Cancel job copy");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(242, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "&OK";
            this.Main_ToolTip.SetToolTip(this.OK_Button, "Create a copy of the current job");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Main_ToolTip
            // 
            // 
            // CopyJob_Dialog
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new System.Drawing.Size(447, 123);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(453, 151);
            this.Name = "CopyJob_Dialog";
            this.Text = "Copy Job";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.CopyJob_TableLayoutPanel.ResumeLayout(false);
            this.CopyJob_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.TableLayoutPanel CopyJob_TableLayoutPanel;
        private System.Windows.Forms.Label NewJobName_Label;
        private System.Windows.Forms.TextBox NewJobName_TextBox;
        private System.Windows.Forms.CheckBox CopyKFI_CheckBox;
        private System.Windows.Forms.CheckBox CopyUpload_CheckBox;
    }
}
