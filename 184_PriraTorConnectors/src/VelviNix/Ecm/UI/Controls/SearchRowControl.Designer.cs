namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls
{
    partial class SearchRowControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchRowControl));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.FieldName_Label = new System.Windows.Forms.Label();
            this.DeleteRow_Button = new System.Windows.Forms.Button();
            this.AddRow_Button = new System.Windows.Forms.Button();
            this.EditRow_Button = new System.Windows.Forms.Button();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 5;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.Main_TableLayoutPanel.Controls.Add(this.FieldName_Label, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.DeleteRow_Button, 4, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.AddRow_Button, 2, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.EditRow_Button, 3, 0);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 1;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(403, 22);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // FieldName_Label
            // 
            this.FieldName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FieldName_Label.AutoSize = true;
            this.FieldName_Label.Location = new System.Drawing.Point(3, 4);
            this.FieldName_Label.Name = "FieldName_Label";
            this.FieldName_Label.Size = new System.Drawing.Size(60, 13);
            this.FieldName_Label.TabIndex = 0;
            this.FieldName_Label.Text = "Field Name";
            // 
            // DeleteRow_Button
            // 
            this.DeleteRow_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DeleteRow_Button.AutoSize = true;
            this.DeleteRow_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DeleteRow_Button.BackColor = System.Drawing.Color.Transparent;
            this.DeleteRow_Button.FlatAppearance.BorderSize = 0;
            this.DeleteRow_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.DeleteRow_Button.Image = ((System.Drawing.Image)(resources.GetObject("DeleteRow_Button.Image")));
            this.DeleteRow_Button.Location = new System.Drawing.Point(382, 3);
            this.DeleteRow_Button.MaximumSize = new System.Drawing.Size(16, 16);
            this.DeleteRow_Button.Name = "DeleteRow_Button";
            this.DeleteRow_Button.Size = new System.Drawing.Size(16, 16);
            this.DeleteRow_Button.TabIndex = 5;
            this.DeleteRow_Button.TabStop = false;
            this.DeleteRow_Button.UseVisualStyleBackColor = false;
            this.DeleteRow_Button.Visible = false;
            this.DeleteRow_Button.Click += new System.EventHandler(this.DeleteRow_Button_Click);
            // 
            // AddRow_Button
            // 
            this.AddRow_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AddRow_Button.AutoSize = true;
            this.AddRow_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddRow_Button.BackColor = System.Drawing.Color.Transparent;
            this.AddRow_Button.FlatAppearance.BorderSize = 0;
            this.AddRow_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AddRow_Button.Image = global::PriraTor.Connectors.VelviNix.Ecm.UI.Resources.Icons.Add;
            this.AddRow_Button.Location = new System.Drawing.Point(334, 3);
            this.AddRow_Button.MaximumSize = new System.Drawing.Size(16, 16);
            this.AddRow_Button.Name = "AddRow_Button";
            this.AddRow_Button.Size = new System.Drawing.Size(16, 16);
            this.AddRow_Button.TabIndex = 4;
            this.AddRow_Button.TabStop = false;
            this.AddRow_Button.UseVisualStyleBackColor = false;
            this.AddRow_Button.Visible = false;
            this.AddRow_Button.Click += new System.EventHandler(this.AddRow_Button_Click);
            // 
            // EditRow_Button
            // 
            this.EditRow_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EditRow_Button.AutoSize = true;
            this.EditRow_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditRow_Button.BackColor = System.Drawing.Color.Transparent;
            this.EditRow_Button.FlatAppearance.BorderSize = 0;
            this.EditRow_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.EditRow_Button.Image = global::PriraTor.Connectors.VelviNix.Ecm.UI.Resources.Icons.Edit;
            this.EditRow_Button.Location = new System.Drawing.Point(358, 3);
            this.EditRow_Button.MaximumSize = new System.Drawing.Size(16, 16);
            this.EditRow_Button.Name = "EditRow_Button";
            this.EditRow_Button.Size = new System.Drawing.Size(16, 16);
            this.EditRow_Button.TabIndex = 6;
            this.EditRow_Button.TabStop = false;
            this.EditRow_Button.UseVisualStyleBackColor = false;
            this.EditRow_Button.Visible = false;
            this.EditRow_Button.Click += new System.EventHandler(this.EditRow_Button_Click);
            // 
            // SearchRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Name = "SearchRowControl";
            this.Size = new System.Drawing.Size(403, 28);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Button DeleteRow_Button;
        private System.Windows.Forms.Button AddRow_Button;
        private System.Windows.Forms.Label FieldName_Label;
        private System.Windows.Forms.Button EditRow_Button;
    }
}
