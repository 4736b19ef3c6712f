namespace PriraTor.Scanning.Wia;

partial class WiaScan_Form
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
        Main_TableLayoutPanel = new TableLayoutPanel();
        ColourFormat_ComboBox = new ComboBox();
        Source_Label = new Label();
        PaperSize_Label = new Label();
        ColourFormat_Label = new Label();
        Resolution_Label = new Label();
        Brightness_Label = new Label();
        Contrast_Label = new Label();
        PaperSize_ComboBox = new ComboBox();
        Source_ComboBox = new ComboBox();
        Resolution_NumericUpDown = new NumericUpDown();
        tableLayoutPanel3 = new TableLayoutPanel();
        Contrast_TrackBar = new TrackBar();
        Contrast_TextBox = new TextBox();
        tableLayoutPanel4 = new TableLayoutPanel();
        Brightness_TextBox = new TextBox();
        Brightness_TrackBar = new TrackBar();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Cancel_Button = new Button();
        Scan_Button = new Button();
        Main_TableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)Resolution_NumericUpDown).BeginInit();
        tableLayoutPanel3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)Contrast_TrackBar).BeginInit();
        tableLayoutPanel4.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)Brightness_TrackBar).BeginInit();
        Buttons_FlowLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(ColourFormat_ComboBox, 1, 2);
        Main_TableLayoutPanel.Controls.Add(Source_Label, 0, 0);
        Main_TableLayoutPanel.Controls.Add(PaperSize_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(ColourFormat_Label, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Resolution_Label, 0, 3);
        Main_TableLayoutPanel.Controls.Add(Brightness_Label, 0, 4);
        Main_TableLayoutPanel.Controls.Add(Contrast_Label, 0, 5);
        Main_TableLayoutPanel.Controls.Add(PaperSize_ComboBox, 1, 1);
        Main_TableLayoutPanel.Controls.Add(Source_ComboBox, 1, 0);
        Main_TableLayoutPanel.Controls.Add(Resolution_NumericUpDown, 1, 3);
        Main_TableLayoutPanel.Controls.Add(tableLayoutPanel3, 1, 5);
        Main_TableLayoutPanel.Controls.Add(tableLayoutPanel4, 1, 4);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 6);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 7;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        Main_TableLayoutPanel.Size = new Size(399, 247);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // ColourFormat_ComboBox
        // 
        ColourFormat_ComboBox.Anchor = AnchorStyles.Left;
        ColourFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        ColourFormat_ComboBox.FormattingEnabled = true;
        ColourFormat_ComboBox.Location = new Point(140, 81);
        ColourFormat_ComboBox.Name = "ColourFormat_ComboBox";
        ColourFormat_ComboBox.Size = new Size(178, 33);
        ColourFormat_ComboBox.TabIndex = 5;
        // 
        // Source_Label
        // 
        Source_Label.Anchor = AnchorStyles.Left;
        Source_Label.AutoSize = true;
        Source_Label.Location = new Point(3, 7);
        Source_Label.Name = "Source_Label";
        Source_Label.Size = new Size(70, 25);
        Source_Label.TabIndex = 0;
        Source_Label.Text = "Source:";
        // 
        // PaperSize_Label
        // 
        PaperSize_Label.Anchor = AnchorStyles.Left;
        PaperSize_Label.AutoSize = true;
        PaperSize_Label.Location = new Point(3, 46);
        PaperSize_Label.Name = "PaperSize_Label";
        PaperSize_Label.Size = new Size(96, 25);
        PaperSize_Label.TabIndex = 2;
        PaperSize_Label.Text = "Paper Size:";
        // 
        // ColourFormat_Label
        // 
        ColourFormat_Label.Anchor = AnchorStyles.Left;
        ColourFormat_Label.AutoSize = true;
        ColourFormat_Label.Location = new Point(3, 85);
        ColourFormat_Label.Name = "ColourFormat_Label";
        ColourFormat_Label.Size = new Size(131, 25);
        ColourFormat_Label.TabIndex = 4;
        ColourFormat_Label.Text = "Colour Format:";
        // 
        // Resolution_Label
        // 
        Resolution_Label.Anchor = AnchorStyles.Left;
        Resolution_Label.AutoSize = true;
        Resolution_Label.Location = new Point(3, 123);
        Resolution_Label.Name = "Resolution_Label";
        Resolution_Label.Size = new Size(99, 25);
        Resolution_Label.TabIndex = 6;
        Resolution_Label.Text = "Resolution:";
        // 
        // Brightness_Label
        // 
        Brightness_Label.Anchor = AnchorStyles.Left;
        Brightness_Label.AutoSize = true;
        Brightness_Label.Location = new Point(3, 160);
        Brightness_Label.Name = "Brightness_Label";
        Brightness_Label.Size = new Size(98, 25);
        Brightness_Label.TabIndex = 8;
        Brightness_Label.Text = "Brightness:";
        // 
        // Contrast_Label
        // 
        Contrast_Label.Anchor = AnchorStyles.Left;
        Contrast_Label.AutoSize = true;
        Contrast_Label.Location = new Point(3, 198);
        Contrast_Label.Name = "Contrast_Label";
        Contrast_Label.Size = new Size(83, 25);
        Contrast_Label.TabIndex = 10;
        Contrast_Label.Text = "Contrast:";
        // 
        // PaperSize_ComboBox
        // 
        PaperSize_ComboBox.Anchor = AnchorStyles.Left;
        PaperSize_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        PaperSize_ComboBox.FormattingEnabled = true;
        PaperSize_ComboBox.Location = new Point(140, 42);
        PaperSize_ComboBox.Name = "PaperSize_ComboBox";
        PaperSize_ComboBox.Size = new Size(178, 33);
        PaperSize_ComboBox.TabIndex = 3;
        // 
        // Source_ComboBox
        // 
        Source_ComboBox.Anchor = AnchorStyles.Left;
        Source_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        Source_ComboBox.FormattingEnabled = true;
        Source_ComboBox.Location = new Point(140, 3);
        Source_ComboBox.Name = "Source_ComboBox";
        Source_ComboBox.Size = new Size(178, 33);
        Source_ComboBox.TabIndex = 1;
        // 
        // Resolution_NumericUpDown
        // 
        Resolution_NumericUpDown.Anchor = AnchorStyles.Left;
        Resolution_NumericUpDown.AutoSize = true;
        Resolution_NumericUpDown.Location = new Point(140, 120);
        Resolution_NumericUpDown.MinimumSize = new Size(60, 0);
        Resolution_NumericUpDown.Name = "Resolution_NumericUpDown";
        Resolution_NumericUpDown.Size = new Size(66, 31);
        Resolution_NumericUpDown.TabIndex = 7;
        // 
        // tableLayoutPanel3
        // 
        tableLayoutPanel3.ColumnCount = 2;
        tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel3.Controls.Add(Contrast_TrackBar, 0, 0);
        tableLayoutPanel3.Controls.Add(Contrast_TextBox, 1, 0);
        tableLayoutPanel3.Dock = DockStyle.Fill;
        tableLayoutPanel3.Location = new Point(140, 195);
        tableLayoutPanel3.Name = "tableLayoutPanel3";
        tableLayoutPanel3.RowCount = 1;
        tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel3.Size = new Size(256, 31);
        tableLayoutPanel3.TabIndex = 11;
        // 
        // Contrast_TrackBar
        // 
        Contrast_TrackBar.Dock = DockStyle.Top;
        Contrast_TrackBar.Location = new Point(3, 3);
        Contrast_TrackBar.Maximum = 100;
        Contrast_TrackBar.Minimum = -100;
        Contrast_TrackBar.Name = "Contrast_TrackBar";
        Contrast_TrackBar.Size = new Size(197, 25);
        Contrast_TrackBar.TabIndex = 0;
        Contrast_TrackBar.TickFrequency = 20;
        Contrast_TrackBar.ValueChanged += Contrast_TrackBar_ValueChanged;
        // 
        // Contrast_TextBox
        // 
        Contrast_TextBox.Anchor = AnchorStyles.Left;
        Contrast_TextBox.Location = new Point(206, 3);
        Contrast_TextBox.Name = "Contrast_TextBox";
        Contrast_TextBox.Size = new Size(47, 31);
        Contrast_TextBox.TabIndex = 1;
        Contrast_TextBox.TextChanged += Contrast_TextBox_TextChanged;
        // 
        // tableLayoutPanel4
        // 
        tableLayoutPanel4.ColumnCount = 2;
        tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel4.Controls.Add(Brightness_TextBox, 1, 0);
        tableLayoutPanel4.Controls.Add(Brightness_TrackBar, 0, 0);
        tableLayoutPanel4.Dock = DockStyle.Fill;
        tableLayoutPanel4.Location = new Point(140, 157);
        tableLayoutPanel4.Name = "tableLayoutPanel4";
        tableLayoutPanel4.RowCount = 1;
        tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel4.Size = new Size(256, 32);
        tableLayoutPanel4.TabIndex = 9;
        // 
        // Brightness_TextBox
        // 
        Brightness_TextBox.Anchor = AnchorStyles.Left;
        Brightness_TextBox.Location = new Point(206, 3);
        Brightness_TextBox.Name = "Brightness_TextBox";
        Brightness_TextBox.Size = new Size(47, 31);
        Brightness_TextBox.TabIndex = 1;
        Brightness_TextBox.TextChanged += Brightness_TextBox_TextChanged;
        // 
        // Brightness_TrackBar
        // 
        Brightness_TrackBar.Dock = DockStyle.Top;
        Brightness_TrackBar.Location = new Point(3, 3);
        Brightness_TrackBar.Maximum = 100;
        Brightness_TrackBar.Minimum = -100;
        Brightness_TrackBar.Name = "Brightness_TrackBar";
        Brightness_TrackBar.Size = new Size(197, 26);
        Brightness_TrackBar.TabIndex = 0;
        Brightness_TrackBar.TickFrequency = 20;
        Brightness_TrackBar.ValueChanged += Brightness_TrackBar_ValueChanged;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Scan_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(3, 232);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(393, 41);
        Buttons_FlowLayoutPanel.TabIndex = 13;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new Point(295, 3);
        Cancel_Button.MinimumSize = new Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(95, 35);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Scan_Button
        // 
        Scan_Button.AutoSize = true;
        Scan_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Scan_Button.Location = new Point(194, 3);
        Scan_Button.MinimumSize = new Size(95, 30);
        Scan_Button.Name = "Scan_Button";
        Scan_Button.Size = new Size(95, 35);
        Scan_Button.TabIndex = 0;
        Scan_Button.Text = "Scan";
        Scan_Button.UseVisualStyleBackColor = true;
        Scan_Button.Click += Scan_Button_Click;
        // 
        // WiaScan_Form
        // 
        AutoScaleDimensions = new SizeF(10F, 25F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ClientSize = new Size(399, 247);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "WiaScan_Form";
        Text = "WiaScan_Form";
        FormClosing += WiaScan_Form_FormClosing;
        Load += WiaScan_Form_Load;
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)Resolution_NumericUpDown).EndInit();
        tableLayoutPanel3.ResumeLayout(false);
        tableLayoutPanel3.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)Contrast_TrackBar).EndInit();
        tableLayoutPanel4.ResumeLayout(false);
        tableLayoutPanel4.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)Brightness_TrackBar).EndInit();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private TableLayoutPanel Main_TableLayoutPanel;
    private Label Source_Label;
    private Label PaperSize_Label;
    private Label ColourFormat_Label;
    private Label Resolution_Label;
    private Label Brightness_Label;
    private Label Contrast_Label;
    private Button Scan_Button;
    private Button Cancel_Button;
    private ComboBox ColourFormat_ComboBox;
    private ComboBox PaperSize_ComboBox;
    private ComboBox Source_ComboBox;
    private NumericUpDown Resolution_NumericUpDown;
    private TableLayoutPanel tableLayoutPanel3;
    private TrackBar Contrast_TrackBar;
    private TextBox Contrast_TextBox;
    private TableLayoutPanel tableLayoutPanel4;
    private TextBox Brightness_TextBox;
    private TrackBar Brightness_TrackBar;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
}
