namespace CalneTix.Forms
{
    partial class ContactManagement_Form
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
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Toolbar_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AddName_Button = new System.Windows.Forms.Button();
            this.RemoveName_Button = new System.Windows.Forms.Button();
            this.Links_DataGridView = new System.Windows.Forms.DataGridView();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Toolbar_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Links_DataGridView)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Toolbar_FlowLayoutPanel, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Links_DataGridView, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(672, 293);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Toolbar_FlowLayoutPanel
            // 
            this.Toolbar_FlowLayoutPanel.AutoSize = true;
            this.Toolbar_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Toolbar_FlowLayoutPanel.Controls.Add(this.AddName_Button);
            this.Toolbar_FlowLayoutPanel.Controls.Add(this.RemoveName_Button);
            this.Toolbar_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Toolbar_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.Toolbar_FlowLayoutPanel.Name = "Toolbar_FlowLayoutPanel";
            this.Toolbar_FlowLayoutPanel.Size = new System.Drawing.Size(666, 41);
            this.Toolbar_FlowLayoutPanel.TabIndex = 0;
            this.Toolbar_FlowLayoutPanel.WrapContents = false;
            // 
            // AddName_Button
            // 
            this.AddName_Button.AutoSize = true;
            this.AddName_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddName_Button.Location = new System.Drawing.Point(3, 3);
            this.AddName_Button.MinimumSize = new System.Drawing.Size(111, 35);
            this.AddName_Button.Name = "AddName_Button";
            this.AddName_Button.Size = new System.Drawing.Size(111, 35);
            this.AddName_Button.TabIndex = 0;
            this.AddName_Button.Text = "&Add Name";
            this.AddName_Button.UseVisualStyleBackColor = true;
            this.AddName_Button.Click += new System.EventHandler(this.AddName_Button_Click);
            // 
            // RemoveName_Button
            // 
            this.RemoveName_Button.AutoSize = true;
            this.RemoveName_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RemoveName_Button.Location = new System.Drawing.Point(120, 3);
            this.RemoveName_Button.MinimumSize = new System.Drawing.Size(111, 35);
            this.RemoveName_Button.Name = "RemoveName_Button";
            this.RemoveName_Button.Size = new System.Drawing.Size(111, 35);
            this.RemoveName_Button.TabIndex = 1;
            this.RemoveName_Button.Text = "&Remove Name";
            this.RemoveName_Button.UseVisualStyleBackColor = true;
            this.RemoveName_Button.Click += new System.EventHandler(this.RemoveName_Button_Click);
            // 
            // Links_DataGridView
            // 
            this.Links_DataGridView.AllowUserToAddRows = false;
            this.Links_DataGridView.AllowUserToDeleteRows = false;
            this.Links_DataGridView.AllowUserToResizeRows = false;
            this.Links_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Links_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Links_DataGridView.Location = new System.Drawing.Point(3, 50);
            this.Links_DataGridView.MultiSelect = false;
            this.Links_DataGridView.Name = "Links_DataGridView";
            this.Links_DataGridView.ReadOnly = true;
            this.Links_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.Links_DataGridView.Size = new System.Drawing.Size(666, 193);
            this.Links_DataGridView.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.Cancel_Button);
            this.flowLayoutPanel1.Controls.Add(this.OK_Button);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 249);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(666, 41);
            this.flowLayoutPanel1.TabIndex = 2;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(552, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(111, 35);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(111, 35);
            this.Cancel_Button.TabIndex = 4;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_Button.Location = new System.Drawing.Point(435, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(111, 35);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(111, 35);
            this.OK_Button.TabIndex = 5;
            this.OK_Button.Text = "&OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            // 
            // ContactManagement_Form
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new System.Drawing.Size(672, 293);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Name = "ContactManagement_Form";
            this.Text = "Contact Management";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Toolbar_FlowLayoutPanel.ResumeLayout(false);
            this.Toolbar_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Links_DataGridView)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Toolbar_FlowLayoutPanel;
        private System.Windows.Forms.Button AddName_Button;
        private System.Windows.Forms.Button RemoveName_Button;
        private System.Windows.Forms.DataGridView Links_DataGridView;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
    }
}
