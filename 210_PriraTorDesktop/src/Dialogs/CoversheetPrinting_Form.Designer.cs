namespace PriraTor.Desktop.Dialogs
{
    partial class CoversheetPrinting_Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriraTor.Desktop.Dialogs.CoversheetPrinting_Form));
            this.Print_Button = new System.Windows.Forms.Button();
            this.Preview_GroupBox = new System.Windows.Forms.GroupBox();
            this.Main_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ZoomIn_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ZoomOut_ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AddBarcode_Button = new System.Windows.Forms.Button();
            this.Barcodes_ComboBox = new System.Windows.Forms.ComboBox();
            this.Reset_Button = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Close_Button = new System.Windows.Forms.Button();
            this.TopMargin_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.LeftMargin_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(this.components);
            this.PrintPro_Control = new Drarivan.PrintProSdk.PrintPro(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.AddBarcode_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.TopMargin_Label = new System.Windows.Forms.Label();
            this.LeftMargin_Label = new System.Windows.Forms.Label();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Preview_GroupBox.SuspendLayout();
            this.Main_ImageXView.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TopMargin_NumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftMargin_NumericUpDown)).BeginInit();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.AddBarcode_FlowLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Print_Button
            // 
            this.Print_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Print_Button.AutoSize = true;
            this.Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Print_Button.Location = new System.Drawing.Point(254, 2);
            this.Print_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Print_Button.Name = "Print_Button";
            this.Print_Button.Size = new System.Drawing.Size(95, 30);
            this.Print_Button.TabIndex = 0;
            this.Print_Button.Text = "&Print";
            this.toolTip1.SetToolTip(this.Print_Button, "Print the Coversheet");
            this.Print_Button.UseVisualStyleBackColor = true;
            this.Print_Button.Click += new System.EventHandler(this.Print_Button_Click);
            // 
            // Preview_GroupBox
            // 
            this.Preview_GroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Preview_GroupBox.Controls.Add(this.Main_ImageXView);
            this.Preview_GroupBox.Location = new System.Drawing.Point(2, 42);
            this.Preview_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.Preview_GroupBox.Name = "Preview_GroupBox";
            this.Preview_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            this.Preview_GroupBox.Size = new System.Drawing.Size(551, 468);
            this.Preview_GroupBox.TabIndex = 2;
            this.Preview_GroupBox.TabStop = false;
            this.Preview_GroupBox.Text = "Preview";
            // 
            // Main_ImageXView
            // 
            this.Main_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.BestFit;
            this.Main_ImageXView.AutoSize = true;
            this.Main_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_ImageXView.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.Main_ImageXView.Controls.Add(this.toolStrip1);
            this.Main_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_ImageXView.Location = new System.Drawing.Point(2, 16);
            this.Main_ImageXView.Name = "Main_ImageXView";
            this.Main_ImageXView.Size = new System.Drawing.Size(547, 450);
            this.Main_ImageXView.TabIndex = 2;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ZoomIn_ToolStripButton,
            this.ZoomOut_ToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 421);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(543, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // ZoomIn_ToolStripButton
            // 
            this.ZoomIn_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomIn_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.ZoomIn;
            this.ZoomIn_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ZoomIn_ToolStripButton.Name = "ZoomIn_ToolStripButton";
            this.ZoomIn_ToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.ZoomIn_ToolStripButton.Text = "Zoom In";
            this.ZoomIn_ToolStripButton.Click += new System.EventHandler(this.ZoomIn_ToolStripButton_Click);
            // 
            // ZoomOut_ToolStripButton
            // 
            this.ZoomOut_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ZoomOut_ToolStripButton.Image = global::PriraTor.Desktop.Properties.Resources.ZoomOut;
            this.ZoomOut_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ZoomOut_ToolStripButton.Name = "ZoomOut_ToolStripButton";
            this.ZoomOut_ToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.ZoomOut_ToolStripButton.Text = "Zoom Out";
            this.ZoomOut_ToolStripButton.Click += new System.EventHandler(this.ZoomOut_ToolStripButton_Click);
            // 
            // AddBarcode_Button
            // 
            this.AddBarcode_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AddBarcode_Button.AutoSize = true;
            this.AddBarcode_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddBarcode_Button.Location = new System.Drawing.Point(173, 2);
            this.AddBarcode_Button.Margin = new System.Windows.Forms.Padding(2);
            this.AddBarcode_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.AddBarcode_Button.Name = "AddBarcode_Button";
            this.AddBarcode_Button.Size = new System.Drawing.Size(95, 30);
            this.AddBarcode_Button.TabIndex = 1;
            this.AddBarcode_Button.Text = "&Add Barcode";
            this.toolTip1.SetToolTip(this.AddBarcode_Button, "Add the selected barcode to the coversheet");
            this.AddBarcode_Button.UseVisualStyleBackColor = true;
            this.AddBarcode_Button.Click += new System.EventHandler(this.AddBarcode_Button_Click);
            // 
            // Barcodes_ComboBox
            // 
            this.Barcodes_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Barcodes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Barcodes_ComboBox.FormattingEnabled = true;
            this.Barcodes_ComboBox.Location = new System.Drawing.Point(2, 5);
            this.Barcodes_ComboBox.Margin = new System.Windows.Forms.Padding(2);
            this.Barcodes_ComboBox.Name = "Barcodes_ComboBox";
            this.Barcodes_ComboBox.Size = new System.Drawing.Size(167, 23);
            this.Barcodes_ComboBox.Sorted = true;
            this.Barcodes_ComboBox.TabIndex = 0;
            // 
            // Reset_Button
            // 
            this.Reset_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Reset_Button.AutoSize = true;
            this.Reset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Reset_Button.Location = new System.Drawing.Point(353, 2);
            this.Reset_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Reset_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Reset_Button.Name = "Reset_Button";
            this.Reset_Button.Size = new System.Drawing.Size(95, 30);
            this.Reset_Button.TabIndex = 1;
            this.Reset_Button.Text = "&Reset";
            this.toolTip1.SetToolTip(this.Reset_Button, "Remove any barcodes added to the Covershet");
            this.Reset_Button.UseVisualStyleBackColor = true;
            this.Reset_Button.Click += new System.EventHandler(this.Reset_Button_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Close_Button.AutoSize = true;
            this.Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Close_Button.Location = new System.Drawing.Point(452, 2);
            this.Close_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new System.Drawing.Size(95, 30);
            this.Close_Button.TabIndex = 2;
            this.Close_Button.Text = "&Close";
            this.toolTip1.SetToolTip(this.Close_Button, "Print the Coversheet");
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // TopMargin_NumericUpDown
            // 
            this.TopMargin_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TopMargin_NumericUpDown.DecimalPlaces = 2;
            this.TopMargin_NumericUpDown.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.TopMargin_NumericUpDown.Location = new System.Drawing.Point(349, 6);
            this.TopMargin_NumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.TopMargin_NumericUpDown.Name = "TopMargin_NumericUpDown";
            this.TopMargin_NumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.TopMargin_NumericUpDown.TabIndex = 3;
            this.toolTip1.SetToolTip(this.TopMargin_NumericUpDown, "from the top of the page in inches");
            this.TopMargin_NumericUpDown.ValueChanged += new System.EventHandler(this.TopMargin_NumericUpDown_ValueChanged);
            // 
            // LeftMargin_NumericUpDown
            // 
            this.LeftMargin_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LeftMargin_NumericUpDown.DecimalPlaces = 2;
            this.LeftMargin_NumericUpDown.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.LeftMargin_NumericUpDown.Location = new System.Drawing.Point(480, 6);
            this.LeftMargin_NumericUpDown.Maximum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.LeftMargin_NumericUpDown.Name = "LeftMargin_NumericUpDown";
            this.LeftMargin_NumericUpDown.Size = new System.Drawing.Size(50, 21);
            this.LeftMargin_NumericUpDown.TabIndex = 5;
            this.toolTip1.SetToolTip(this.LeftMargin_NumericUpDown, "from the left side of the page in inches");
            this.LeftMargin_NumericUpDown.ValueChanged += new System.EventHandler(this.LeftMargin_NumericUpDown_ValueChanged);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Preview_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.AddBarcode_FlowLayoutPanel, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(555, 553);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // AddBarcode_FlowLayoutPanel
            // 
            this.AddBarcode_FlowLayoutPanel.AutoSize = true;
            this.AddBarcode_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.Barcodes_ComboBox);
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.AddBarcode_Button);
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.TopMargin_Label);
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.TopMargin_NumericUpDown);
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.LeftMargin_Label);
            this.AddBarcode_FlowLayoutPanel.Controls.Add(this.LeftMargin_NumericUpDown);
            this.AddBarcode_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AddBarcode_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.AddBarcode_FlowLayoutPanel.Name = "AddBarcode_FlowLayoutPanel";
            this.AddBarcode_FlowLayoutPanel.Size = new System.Drawing.Size(549, 34);
            this.AddBarcode_FlowLayoutPanel.TabIndex = 0;
            // 
            // TopMargin_Label
            // 
            this.TopMargin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TopMargin_Label.AutoSize = true;
            this.TopMargin_Label.Location = new System.Drawing.Point(273, 9);
            this.TopMargin_Label.Name = "TopMargin_Label";
            this.TopMargin_Label.Size = new System.Drawing.Size(70, 15);
            this.TopMargin_Label.TabIndex = 2;
            this.TopMargin_Label.Text = "Top Margin";
            this.TopMargin_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LeftMargin_Label
            // 
            this.LeftMargin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LeftMargin_Label.AutoSize = true;
            this.LeftMargin_Label.Location = new System.Drawing.Point(405, 9);
            this.LeftMargin_Label.Name = "LeftMargin_Label";
            this.LeftMargin_Label.Size = new System.Drawing.Size(69, 15);
            this.LeftMargin_Label.TabIndex = 4;
            this.LeftMargin_Label.Text = "Left Margin";
            this.LeftMargin_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Close_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Reset_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Print_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 515);
            this.Buttons_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(111, 35);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(549, 35);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // CoversheetPrinting_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(555, 553);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(571, 591);
            this.Name = "CoversheetPrinting_Form";
            this.Text = "Coversheet Printing";
            this.Preview_GroupBox.ResumeLayout(false);
            this.Preview_GroupBox.PerformLayout();
            this.Main_ImageXView.ResumeLayout(false);
            this.Main_ImageXView.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TopMargin_NumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftMargin_NumericUpDown)).EndInit();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.AddBarcode_FlowLayoutPanel.ResumeLayout(false);
            this.AddBarcode_FlowLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox Preview_GroupBox;
        private System.Windows.Forms.Button AddBarcode_Button;
        private System.Windows.Forms.ComboBox Barcodes_ComboBox;
        private System.Windows.Forms.Button Print_Button;
        private System.Windows.Forms.Button Reset_Button;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button Close_Button;
        private Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
        private Drarivan.ImagXpressSdk.ImageXView Main_ImageXView;
        private Drarivan.PrintProSdk.PrintPro PrintPro_Control;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel AddBarcode_FlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton ZoomIn_ToolStripButton;
        private System.Windows.Forms.ToolStripButton ZoomOut_ToolStripButton;
        private System.Windows.Forms.Label TopMargin_Label;
        private System.Windows.Forms.NumericUpDown TopMargin_NumericUpDown;
        private System.Windows.Forms.Label LeftMargin_Label;
        private System.Windows.Forms.NumericUpDown LeftMargin_NumericUpDown;
    }
}
