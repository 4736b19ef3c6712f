namespace PriraTor.Connectors.Laserfiche.Controls
{
    partial class FieldValueRow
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.RemoveField_Button = new System.Windows.Forms.Button();
            this.Calendar_Button = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FieldValue_MaskedTextbox = new System.Windows.Forms.MaskedTextBox();
            this.FieldValue_TextBox = new System.Windows.Forms.TextBox();
            this.FieldValue_ComboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AccessibleName = "";
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.RemoveField_Button, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.Calendar_Button, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(88, 81);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // RemoveField_Button
            // 
            this.RemoveField_Button.BackColor = System.Drawing.Color.Transparent;
            this.RemoveField_Button.BackgroundImage = global::PriraTor.Connectors.Laserfiche.Properties.Resources.remove_field_icon;
            this.RemoveField_Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.RemoveField_Button.Dock = System.Windows.Forms.DockStyle.Top;
            this.RemoveField_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RemoveField_Button.ForeColor = System.Drawing.Color.Transparent;
            this.RemoveField_Button.Location = new System.Drawing.Point(64, 0);
            this.RemoveField_Button.Margin = new System.Windows.Forms.Padding(0);
            this.RemoveField_Button.MaximumSize = new System.Drawing.Size(24, 24);
            this.RemoveField_Button.Name = "RemoveField_Button";
            this.RemoveField_Button.Size = new System.Drawing.Size(24, 24);
            this.RemoveField_Button.TabIndex = 8;
            this.RemoveField_Button.UseVisualStyleBackColor = false;
            this.RemoveField_Button.Click += new System.EventHandler(this.RemoveField_Button_Click);
            // 
            // Calendar_Button
            // 
            this.Calendar_Button.BackColor = System.Drawing.Color.Transparent;
            this.Calendar_Button.BackgroundImage = global::PriraTor.Connectors.Laserfiche.Properties.Resources.calendar_icon;
            this.Calendar_Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Calendar_Button.Dock = System.Windows.Forms.DockStyle.Top;
            this.Calendar_Button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Calendar_Button.ForeColor = System.Drawing.Color.Transparent;
            this.Calendar_Button.Location = new System.Drawing.Point(40, 0);
            this.Calendar_Button.Margin = new System.Windows.Forms.Padding(0);
            this.Calendar_Button.MaximumSize = new System.Drawing.Size(24, 24);
            this.Calendar_Button.Name = "Calendar_Button";
            this.Calendar_Button.Size = new System.Drawing.Size(24, 24);
            this.Calendar_Button.TabIndex = 3;
            this.Calendar_Button.UseVisualStyleBackColor = false;
            this.Calendar_Button.Visible = false;
            this.Calendar_Button.Click += new System.EventHandler(this.Calendar_Button_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.FieldValue_MaskedTextbox);
            this.panel1.Controls.Add(this.FieldValue_TextBox);
            this.panel1.Controls.Add(this.FieldValue_ComboBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(34, 75);
            this.panel1.TabIndex = 9;
            // 
            // FieldValue_MaskedTextbox
            // 
            this.FieldValue_MaskedTextbox.Dock = System.Windows.Forms.DockStyle.Top;
            this.FieldValue_MaskedTextbox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldValue_MaskedTextbox.Location = new System.Drawing.Point(0, 50);
            this.FieldValue_MaskedTextbox.Margin = new System.Windows.Forms.Padding(0);
            this.FieldValue_MaskedTextbox.MinimumSize = new System.Drawing.Size(50, 25);
            this.FieldValue_MaskedTextbox.Name = "FieldValue_MaskedTextbox";
            this.FieldValue_MaskedTextbox.Size = new System.Drawing.Size(50, 25);
            this.FieldValue_MaskedTextbox.TabIndex = 14;
            this.FieldValue_MaskedTextbox.TextChanged += new System.EventHandler(this.FieldValue_TextChanged);
            // 
            // FieldValue_TextBox
            // 
            this.FieldValue_TextBox.AcceptsReturn = true;
            this.FieldValue_TextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.FieldValue_TextBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldValue_TextBox.Location = new System.Drawing.Point(0, 25);
            this.FieldValue_TextBox.Margin = new System.Windows.Forms.Padding(0);
            this.FieldValue_TextBox.Name = "FieldValue_TextBox";
            this.FieldValue_TextBox.Size = new System.Drawing.Size(34, 25);
            this.FieldValue_TextBox.TabIndex = 15;
            this.FieldValue_TextBox.TextChanged += new System.EventHandler(this.FieldValue_TextChanged);
            // 
            // FieldValue_ComboBox
            // 
            this.FieldValue_ComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.FieldValue_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FieldValue_ComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FieldValue_ComboBox.FormattingEnabled = true;
            this.FieldValue_ComboBox.Location = new System.Drawing.Point(0, 0);
            this.FieldValue_ComboBox.Margin = new System.Windows.Forms.Padding(0);
            this.FieldValue_ComboBox.MinimumSize = new System.Drawing.Size(50, 0);
            this.FieldValue_ComboBox.Name = "FieldValue_ComboBox";
            this.FieldValue_ComboBox.Size = new System.Drawing.Size(50, 25);
            this.FieldValue_ComboBox.TabIndex = 16;
            this.FieldValue_ComboBox.TextChanged += new System.EventHandler(this.FieldValue_TextChanged);
            // 
            // FieldValueRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(100, 25);
            this.Name = "FieldValueRow";
            this.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Size = new System.Drawing.Size(100, 81);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button Calendar_Button;
        private System.Windows.Forms.Button RemoveField_Button;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MaskedTextBox FieldValue_MaskedTextbox;
        private System.Windows.Forms.TextBox FieldValue_TextBox;
        private System.Windows.Forms.ComboBox FieldValue_ComboBox;
    }
}
