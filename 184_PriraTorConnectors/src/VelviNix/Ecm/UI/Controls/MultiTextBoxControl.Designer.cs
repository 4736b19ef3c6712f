namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls
{
    partial class MultiTextBoxControl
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
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Input3_TextBox = new System.Windows.Forms.TextBox();
            Input2_TextBox = new System.Windows.Forms.TextBox();
            Input1_TextBox = new System.Windows.Forms.TextBox();
            AndSearch_CheckBox = new System.Windows.Forms.CheckBox();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 4;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(Input3_TextBox, 2, 0);
            Main_TableLayoutPanel.Controls.Add(Input2_TextBox, 1, 0);
            Main_TableLayoutPanel.Controls.Add(Input1_TextBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(AndSearch_CheckBox, 3, 0);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 1;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Size = new System.Drawing.Size(297, 26);
            Main_TableLayoutPanel.TabIndex = 17;
            // 
            // Input3_TextBox
            // 
            Input3_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            Input3_TextBox.Location = new System.Drawing.Point(172, 3);
            Input3_TextBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            Input3_TextBox.MinimumSize = new System.Drawing.Size(70, 4);
            Input3_TextBox.Name = "Input3_TextBox";
            Input3_TextBox.Size = new System.Drawing.Size(74, 20);
            Input3_TextBox.TabIndex = 15;
            Input3_TextBox.TextChanged += Input3_TextBox_TextChanged;
            Input3_TextBox.KeyDown += Input3_TextBox_KeyDown;
            // 
            // Input2_TextBox
            // 
            Input2_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            Input2_TextBox.Location = new System.Drawing.Point(89, 3);
            Input2_TextBox.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            Input2_TextBox.MinimumSize = new System.Drawing.Size(70, 4);
            Input2_TextBox.Name = "Input2_TextBox";
            Input2_TextBox.Size = new System.Drawing.Size(71, 20);
            Input2_TextBox.TabIndex = 14;
            Input2_TextBox.TextChanged += Input2_TextBox_TextChanged;
            Input2_TextBox.KeyDown += Input2_TextBox_KeyDown;
            // 
            // Input1_TextBox
            // 
            Input1_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            Input1_TextBox.Location = new System.Drawing.Point(0, 3);
            Input1_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 6, 3);
            Input1_TextBox.MinimumSize = new System.Drawing.Size(70, 4);
            Input1_TextBox.Name = "Input1_TextBox";
            Input1_TextBox.Size = new System.Drawing.Size(77, 20);
            Input1_TextBox.TabIndex = 13;
            Input1_TextBox.TextChanged += Input1_TextBox_TextChanged;
            Input1_TextBox.KeyDown += Input1_TextBox_KeyDown;
            // 
            // AndSearch_CheckBox
            // 
            AndSearch_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            AndSearch_CheckBox.AutoSize = true;
            AndSearch_CheckBox.Location = new System.Drawing.Point(252, 4);
            AndSearch_CheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            AndSearch_CheckBox.Name = "AndSearch_CheckBox";
            AndSearch_CheckBox.Size = new System.Drawing.Size(45, 17);
            AndSearch_CheckBox.TabIndex = 16;
            AndSearch_CheckBox.Text = "And";
            AndSearch_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MultiTextBoxControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(Main_TableLayoutPanel);
            Name = "MultiTextBoxControl";
            Size = new System.Drawing.Size(297, 26);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.TextBox Input3_TextBox;
        private System.Windows.Forms.TextBox Input2_TextBox;
        private System.Windows.Forms.TextBox Input1_TextBox;
        private System.Windows.Forms.CheckBox AndSearch_CheckBox;
    }
}
