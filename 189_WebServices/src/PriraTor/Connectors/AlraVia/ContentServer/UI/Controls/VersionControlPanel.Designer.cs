namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    partial class VersionControlPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.Standard_Radio = new System.Windows.Forms.RadioButton();
            this.Advanced_Radio = new System.Windows.Forms.RadioButton();
            this.Major_Radio = new System.Windows.Forms.RadioButton();
            this.Minor_Radio = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.Standard_Radio, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Advanced_Radio, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.Major_Radio, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.Minor_Radio, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(174, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // Standard_Radio
            // 
            this.Standard_Radio.AutoSize = true;
            this.Standard_Radio.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Standard_Radio.ForeColor = System.Drawing.Color.Black;
            this.Standard_Radio.Location = new System.Drawing.Point(3, 3);
            this.Standard_Radio.Name = "Standard_Radio";
            this.Standard_Radio.Size = new System.Drawing.Size(131, 19);
            this.Standard_Radio.TabIndex = 0;
            this.Standard_Radio.TabStop = true;
            this.Standard_Radio.Text = "Standard Versioning";
            this.Standard_Radio.UseVisualStyleBackColor = true;
            // 
            // Advanced_Radio
            // 
            this.Advanced_Radio.AutoSize = true;
            this.Advanced_Radio.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Advanced_Radio.ForeColor = System.Drawing.Color.Black;
            this.Advanced_Radio.Location = new System.Drawing.Point(3, 28);
            this.Advanced_Radio.Name = "Advanced_Radio";
            this.Advanced_Radio.Size = new System.Drawing.Size(137, 19);
            this.Advanced_Radio.TabIndex = 1;
            this.Advanced_Radio.TabStop = true;
            this.Advanced_Radio.Text = "Advanced Versioning";
            this.Advanced_Radio.UseVisualStyleBackColor = true;
            // 
            // Major_Radio
            // 
            this.Major_Radio.AutoSize = true;
            this.Major_Radio.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Major_Radio.ForeColor = System.Drawing.Color.Black;
            this.Major_Radio.Location = new System.Drawing.Point(3, 53);
            this.Major_Radio.Name = "Major_Radio";
            this.Major_Radio.Size = new System.Drawing.Size(167, 19);
            this.Major_Radio.TabIndex = 2;
            this.Major_Radio.TabStop = true;
            this.Major_Radio.Text = "Add this as a major version";
            this.Major_Radio.UseVisualStyleBackColor = true;
            // 
            // Minor_Radio
            // 
            this.Minor_Radio.AutoSize = true;
            this.Minor_Radio.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Minor_Radio.ForeColor = System.Drawing.Color.Black;
            this.Minor_Radio.Location = new System.Drawing.Point(3, 78);
            this.Minor_Radio.Name = "Minor_Radio";
            this.Minor_Radio.Size = new System.Drawing.Size(168, 19);
            this.Minor_Radio.TabIndex = 3;
            this.Minor_Radio.TabStop = true;
            this.Minor_Radio.Text = "Add this as a minor version";
            this.Minor_Radio.UseVisualStyleBackColor = true;
            // 
            // VersionControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "VersionControlPanel";
            this.Size = new System.Drawing.Size(180, 106);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RadioButton Standard_Radio;
        private System.Windows.Forms.RadioButton Advanced_Radio;
        private System.Windows.Forms.RadioButton Major_Radio;
        private System.Windows.Forms.RadioButton Minor_Radio;
    }
}
