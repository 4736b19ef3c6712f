namespace PriraTor.Connectors.Laserfiche.Controls
{
    partial class FieldPanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.FieldName_Label = new System.Windows.Forms.Label();
            this.FieldValue_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.FieldValue_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // FieldName_Label
            // 
            this.FieldName_Label.AutoSize = true;
            this.FieldName_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FieldName_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldName_Label.Location = new System.Drawing.Point(0, 0);
            this.FieldName_Label.Margin = new System.Windows.Forms.Padding(0);
            this.FieldName_Label.Name = "FieldName_Label";
            this.FieldName_Label.Size = new System.Drawing.Size(100, 30);
            this.FieldName_Label.TabIndex = 0;
            this.FieldName_Label.Text = "Field Name:";
            this.FieldName_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.FieldName_Label.UseMnemonic = false;
            // 
            // FieldValue_TableLayout
            // 
            this.FieldValue_TableLayout.AutoSize = true;
            this.FieldValue_TableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FieldValue_TableLayout.ColumnCount = 1;
            this.FieldValue_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FieldValue_TableLayout.Controls.Add(this.FieldName_Label, 0, 0);
            this.FieldValue_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FieldValue_TableLayout.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldValue_TableLayout.Location = new System.Drawing.Point(0, 0);
            this.FieldValue_TableLayout.Margin = new System.Windows.Forms.Padding(0);
            this.FieldValue_TableLayout.Name = "FieldValue_TableLayout";
            this.FieldValue_TableLayout.RowCount = 1;
            this.FieldValue_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FieldValue_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.FieldValue_TableLayout.Size = new System.Drawing.Size(100, 30);
            this.FieldValue_TableLayout.TabIndex = 6;
            // 
            // FieldPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.FieldValue_TableLayout);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(100, 30);
            this.Name = "FieldPanel";
            this.Size = new System.Drawing.Size(100, 30);
            this.FieldValue_TableLayout.ResumeLayout(false);
            this.FieldValue_TableLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label FieldName_Label;
        private System.Windows.Forms.TableLayoutPanel FieldValue_TableLayout;
    }
}
