namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    partial class ClassificationPanel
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
            this.Browse_Button = new System.Windows.Forms.Button();
            this.Classification_Combo = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Browse_Button
            // 
            this.Browse_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Browse_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Browse_Button.ForeColor = System.Drawing.Color.Black;
            this.Browse_Button.Location = new System.Drawing.Point(249, 3);
            this.Browse_Button.Name = "Browse_Button";
            this.Browse_Button.Size = new System.Drawing.Size(80, 23);
            this.Browse_Button.TabIndex = 40;
            this.Browse_Button.Text = "Browse...";
            this.Browse_Button.UseVisualStyleBackColor = true;
            this.Browse_Button.Click += new System.EventHandler(this.Browse_Button_Click);
            // 
            // Classification_Combo
            // 
            this.Classification_Combo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Classification_Combo.DisplayMember = "Name";
            this.Classification_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Classification_Combo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Classification_Combo.ForeColor = System.Drawing.Color.Black;
            this.Classification_Combo.FormattingEnabled = true;
            this.Classification_Combo.Location = new System.Drawing.Point(3, 3);
            this.Classification_Combo.Name = "Classification_Combo";
            this.Classification_Combo.Size = new System.Drawing.Size(240, 23);
            this.Classification_Combo.TabIndex = 39;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.Browse_Button, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.Classification_Combo, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(332, 29);
            this.tableLayoutPanel1.TabIndex = 41;
            // 
            // ClassificationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ClassificationPanel";
            this.Size = new System.Drawing.Size(332, 29);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button Browse_Button;
        private System.Windows.Forms.ComboBox Classification_Combo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    }
}
