namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms
{
    partial class IndexProperties_Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexProperties_Form));
            Main_GroupBox = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Properties_DataGridView = new System.Windows.Forms.DataGridView();
            Main_GroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Properties_DataGridView).BeginInit();
            SuspendLayout();

            // 
            // Main_GroupBox
            // 
            Main_GroupBox.Controls.Add(tableLayoutPanel1);
            Main_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_GroupBox.Location = new System.Drawing.Point(3, 3);
            Main_GroupBox.Name = "Main_GroupBox";
            Main_GroupBox.Size = new System.Drawing.Size(427, 366);
            Main_GroupBox.TabIndex = 0;
            Main_GroupBox.TabStop = false;

            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(OK_Button, 1, 1);
            tableLayoutPanel1.Controls.Add(Properties_DataGridView, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 19);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(421, 344);
            tableLayoutPanel1.TabIndex = 1;

            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            OK_Button.Location = new System.Drawing.Point(326, 307);
            OK_Button.Margin = new System.Windows.Forms.Padding(2);
            OK_Button.MinimumSize = new System.Drawing.Size(93, 35);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(93, 35);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;

            // 
            // Properties_DataGridView
            // 
            Properties_DataGridView.AllowUserToAddRows = false;
            Properties_DataGridView.AllowUserToDeleteRows = false;
            Properties_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            tableLayoutPanel1.SetColumnSpan(Properties_DataGridView, 2);
            Properties_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            Properties_DataGridView.Location = new System.Drawing.Point(3, 3);
            Properties_DataGridView.Name = "Properties_DataGridView";
            Properties_DataGridView.ReadOnly = true;
            Properties_DataGridView.Size = new System.Drawing.Size(415, 299);
            Properties_DataGridView.TabIndex = 2;

            // 
            // IndexProperties_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(433, 372);
            Controls.Add(Main_GroupBox);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(308, 375);
            Name = "IndexProperties_Form";
            Padding = new System.Windows.Forms.Padding(3);
            Text = "Index Properties: ";
            Main_GroupBox.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)Properties_DataGridView).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox Main_GroupBox;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.DataGridView Properties_DataGridView;
    }
}
