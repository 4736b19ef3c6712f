namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class MoveZones_Form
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveZones_Form));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.PixelShift_Label = new System.Windows.Forms.Label();
            this.Up_Button = new System.Windows.Forms.Button();
            this.Left_Button = new System.Windows.Forms.Button();
            this.Down_Button = new System.Windows.Forms.Button();
            this.Right_Button = new System.Windows.Forms.Button();
            this.PixelShift_UpDown = new System.Windows.Forms.NumericUpDown();
            this.Close_Button = new System.Windows.Forms.Button();
            this.Main_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PixelShift_UpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 3;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.PixelShift_Label, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Up_Button, 1, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Left_Button, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Down_Button, 1, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.Right_Button, 2, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Close_Button, 0, 4);
            this.Main_TableLayoutPanel.Controls.Add(this.PixelShift_UpDown, 2, 0);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 5;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(152, 228);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // PixelShift_Label
            // 
            this.PixelShift_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PixelShift_Label.AutoSize = true;
            this.Main_TableLayoutPanel.SetColumnSpan(this.PixelShift_Label, 2);
            this.PixelShift_Label.Location = new System.Drawing.Point(36, 6);
            this.PixelShift_Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.PixelShift_Label.Name = "PixelShift_Label";
            this.PixelShift_Label.Size = new System.Drawing.Size(64, 15);
            this.PixelShift_Label.TabIndex = 0;
            this.PixelShift_Label.Text = "Pixel Shift:";
            // 
            // Up_Button
            // 
            this.Up_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowUp;
            this.Up_Button.Location = new System.Drawing.Point(53, 29);
            this.Up_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Up_Button.Name = "Up_Button";
            this.Up_Button.Size = new System.Drawing.Size(47, 46);
            this.Up_Button.TabIndex = 2;
            this.Up_Button.UseVisualStyleBackColor = true;
            this.Up_Button.Click += new System.EventHandler(this.Up_Button_Click);
            // 
            // Left_Button
            // 
            this.Left_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowLeft;
            this.Left_Button.Location = new System.Drawing.Point(2, 79);
            this.Left_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Left_Button.Name = "Left_Button";
            this.Left_Button.Size = new System.Drawing.Size(47, 46);
            this.Left_Button.TabIndex = 3;
            this.Left_Button.UseVisualStyleBackColor = true;
            this.Left_Button.Click += new System.EventHandler(this.Left_Button_Click);
            // 
            // Down_Button
            // 
            this.Down_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown;
            this.Down_Button.Location = new System.Drawing.Point(53, 129);
            this.Down_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Down_Button.Name = "Down_Button";
            this.Down_Button.Size = new System.Drawing.Size(47, 46);
            this.Down_Button.TabIndex = 4;
            this.Down_Button.UseVisualStyleBackColor = true;
            this.Down_Button.Click += new System.EventHandler(this.Down_Button_Click);
            // 
            // Right_Button
            // 
            this.Right_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowRight;
            this.Right_Button.Location = new System.Drawing.Point(104, 79);
            this.Right_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Right_Button.Name = "Right_Button";
            this.Right_Button.Size = new System.Drawing.Size(46, 46);
            this.Right_Button.TabIndex = 5;
            this.Right_Button.UseVisualStyleBackColor = true;
            this.Right_Button.Click += new System.EventHandler(this.Right_Button_Click);
            // 
            // PixelShift_UpDown
            // 
            this.PixelShift_UpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PixelShift_UpDown.Location = new System.Drawing.Point(105, 3);
            this.PixelShift_UpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PixelShift_UpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.PixelShift_UpDown.Name = "PixelShift_UpDown";
            this.PixelShift_UpDown.Size = new System.Drawing.Size(44, 21);
            this.PixelShift_UpDown.TabIndex = 7;
            this.PixelShift_UpDown.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // Close_Button
            // 
            this.Close_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Close_Button.AutoSize = true;
            this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Close_Button, 3);
            this.Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close_Button.Location = new System.Drawing.Point(55, 197);
            this.Close_Button.Margin = new System.Windows.Forms.Padding(2, 20, 2, 2);
            this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(95, 30);
            this.Close_Button.TabIndex = 6;
            this.Close_Button.Text = "&Close";
            this.Close_Button.UseVisualStyleBackColor = true;
            // 
            // MoveZones_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(152, 228);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(158, 256);
            this.Name = "MoveZones_Form";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PixelShift_UpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Label PixelShift_Label;
        private System.Windows.Forms.Button Up_Button;
        private System.Windows.Forms.Button Left_Button;
        private System.Windows.Forms.Button Down_Button;
        private System.Windows.Forms.Button Right_Button;
        private System.Windows.Forms.NumericUpDown PixelShift_UpDown;
        private System.Windows.Forms.Button Close_Button;
    }
}
