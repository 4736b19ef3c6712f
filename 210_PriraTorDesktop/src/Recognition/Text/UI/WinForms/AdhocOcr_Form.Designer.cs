namespace PriraTor.Desktop.Recognition.Text.UI.WinForms;

partial class AdhocOcr_Form
{
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components;

  #region Windows Form Designer generated code

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdhocOcr_Form));
    Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
    Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
    Close_Button = new System.Windows.Forms.Button();
    Clipboard_Button = new System.Windows.Forms.Button();
    EraseText_Button = new System.Windows.Forms.Button();
    OCR_Button = new System.Windows.Forms.Button();
    CheckBoxes_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
    AutoZone_CheckBox = new System.Windows.Forms.CheckBox();
    Negate_CheckBox = new System.Windows.Forms.CheckBox();
    Median_CheckBox = new System.Windows.Forms.CheckBox();
    Despeckle_CheckBox = new System.Windows.Forms.CheckBox();
    Deskew_CheckBox = new System.Windows.Forms.CheckBox();
    Controls_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
    Pages_Label = new System.Windows.Forms.Label();
    StartPage_NumericUpDown = new System.Windows.Forms.NumericUpDown();
    To_Label = new System.Windows.Forms.Label();
    EndPage_NumericUpDown = new System.Windows.Forms.NumericUpDown();
    Verify_CheckBox = new System.Windows.Forms.CheckBox();
    OcrConfidence_Label = new System.Windows.Forms.Label();
    OcrConfidence_TrackBar = new System.Windows.Forms.TrackBar();
    OcrConfidence_NumericUpDown = new System.Windows.Forms.NumericUpDown();
    OCRResults_TextBox = new System.Windows.Forms.TextBox();
    Status_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
    Status_Label = new System.Windows.Forms.Label();
    StatusProgress_label = new System.Windows.Forms.Label();
    Main_ToolTip = new System.Windows.Forms.ToolTip(components);
    Main_TableLayoutPanel.SuspendLayout();
    Buttons_FlowLayoutPanel.SuspendLayout();
    CheckBoxes_FlowLayoutPanel.SuspendLayout();
    Controls_FlowLayoutPanel.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)StartPage_NumericUpDown).BeginInit();
    ((System.ComponentModel.ISupportInitialize)EndPage_NumericUpDown).BeginInit();
    ((System.ComponentModel.ISupportInitialize)OcrConfidence_TrackBar).BeginInit();
    ((System.ComponentModel.ISupportInitialize)OcrConfidence_NumericUpDown).BeginInit();
    Status_TableLayoutPanel.SuspendLayout();
    SuspendLayout();
    // 
    // Main_TableLayoutPanel
    // 
    Main_TableLayoutPanel.AutoSize = true;
    Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    Main_TableLayoutPanel.ColumnCount = 1;
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 3);
    Main_TableLayoutPanel.Controls.Add(CheckBoxes_FlowLayoutPanel, 0, 0);
    Main_TableLayoutPanel.Controls.Add(Controls_FlowLayoutPanel, 0, 1);
    Main_TableLayoutPanel.Controls.Add(OCRResults_TextBox, 0, 2);
    Main_TableLayoutPanel.Controls.Add(Status_TableLayoutPanel, 0, 3);
    Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
    Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
    Main_TableLayoutPanel.RowCount = 5;
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.Size = new System.Drawing.Size(703, 399);
    Main_TableLayoutPanel.TabIndex = 0;
    // 
    // Buttons_FlowLayoutPanel
    // 
    Buttons_FlowLayoutPanel.AutoSize = true;
    Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
    Buttons_FlowLayoutPanel.Controls.Add(Clipboard_Button);
    Buttons_FlowLayoutPanel.Controls.Add(EraseText_Button);
    Buttons_FlowLayoutPanel.Controls.Add(OCR_Button);
    Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
    Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 355);
    Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
    Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(697, 41);
    Buttons_FlowLayoutPanel.TabIndex = 4;
    Buttons_FlowLayoutPanel.WrapContents = false;
    // 
    // Close_Button
    // 
    Close_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
    Close_Button.AutoSize = true;
    Close_Button.Location = new System.Drawing.Point(594, 3);
    Close_Button.MinimumSize = new System.Drawing.Size(100, 35);
    Close_Button.Name = "Close_Button";
    Close_Button.Size = new System.Drawing.Size(100, 35);
    Close_Button.TabIndex = 3;
    Close_Button.Text = "Close";
    Close_Button.UseVisualStyleBackColor = true;
    Close_Button.Click += Close_Button_Click;
    // 
    // Clipboard_Button
    // 
    Clipboard_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
    Clipboard_Button.AutoSize = true;
    Clipboard_Button.Location = new System.Drawing.Point(488, 3);
    Clipboard_Button.MinimumSize = new System.Drawing.Size(100, 35);
    Clipboard_Button.Name = "Clipboard_Button";
    Clipboard_Button.Size = new System.Drawing.Size(100, 35);
    Clipboard_Button.TabIndex = 2;
    Clipboard_Button.Text = "Clipboard";
    Main_ToolTip.SetToolTip(Clipboard_Button, "Copy this OCR results to the clipboard");
    Clipboard_Button.UseVisualStyleBackColor = true;
    Clipboard_Button.Click += Clipboard_Button_Click;
    // 
    // EraseText_Button
    // 
    EraseText_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
    EraseText_Button.AutoSize = true;
    EraseText_Button.Location = new System.Drawing.Point(382, 3);
    EraseText_Button.MinimumSize = new System.Drawing.Size(100, 35);
    EraseText_Button.Name = "EraseText_Button";
    EraseText_Button.Size = new System.Drawing.Size(100, 35);
    EraseText_Button.TabIndex = 1;
    EraseText_Button.Text = "Erase Text";
    Main_ToolTip.SetToolTip(EraseText_Button, "Clears the OCR text window");
    EraseText_Button.UseVisualStyleBackColor = true;
    EraseText_Button.Click += EraseText_Button_Click;
    // 
    // OCR_Button
    // 
    OCR_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
    OCR_Button.AutoSize = true;
    OCR_Button.Location = new System.Drawing.Point(276, 3);
    OCR_Button.MinimumSize = new System.Drawing.Size(100, 35);
    OCR_Button.Name = "OCR_Button";
    OCR_Button.Size = new System.Drawing.Size(100, 35);
    OCR_Button.TabIndex = 0;
    OCR_Button.Text = "OCR";
    Main_ToolTip.SetToolTip(OCR_Button, "Start the OCR process");
    OCR_Button.UseVisualStyleBackColor = true;
    OCR_Button.Click += OCR_Button_Click;
    // 
    // CheckBoxes_FlowLayoutPanel
    // 
    CheckBoxes_FlowLayoutPanel.AutoSize = true;
    CheckBoxes_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    CheckBoxes_FlowLayoutPanel.Controls.Add(AutoZone_CheckBox);
    CheckBoxes_FlowLayoutPanel.Controls.Add(Negate_CheckBox);
    CheckBoxes_FlowLayoutPanel.Controls.Add(Median_CheckBox);
    CheckBoxes_FlowLayoutPanel.Controls.Add(Despeckle_CheckBox);
    CheckBoxes_FlowLayoutPanel.Controls.Add(Deskew_CheckBox);
    CheckBoxes_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    CheckBoxes_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
    CheckBoxes_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
    CheckBoxes_FlowLayoutPanel.Name = "CheckBoxes_FlowLayoutPanel";
    CheckBoxes_FlowLayoutPanel.Size = new System.Drawing.Size(697, 25);
    CheckBoxes_FlowLayoutPanel.TabIndex = 0;
    CheckBoxes_FlowLayoutPanel.WrapContents = false;
    // 
    // AutoZone_CheckBox
    // 
    AutoZone_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
    AutoZone_CheckBox.AutoSize = true;
    AutoZone_CheckBox.Location = new System.Drawing.Point(613, 3);
    AutoZone_CheckBox.Name = "AutoZone_CheckBox";
    AutoZone_CheckBox.Size = new System.Drawing.Size(81, 19);
    AutoZone_CheckBox.TabIndex = 5;
    AutoZone_CheckBox.Text = "Auto Zone";
    Main_ToolTip.SetToolTip(AutoZone_CheckBox, "Tick this to use your predefined OCR zones, rather than full page OCR");
    AutoZone_CheckBox.UseVisualStyleBackColor = true;
    // 
    // Negate_CheckBox
    // 
    Negate_CheckBox.AutoSize = true;
    Negate_CheckBox.Location = new System.Drawing.Point(390, 3);
    Negate_CheckBox.Name = "Negate_CheckBox";
    Negate_CheckBox.Size = new System.Drawing.Size(66, 19);
    Negate_CheckBox.TabIndex = 3;
    Negate_CheckBox.Text = "Negate";
    Main_ToolTip.SetToolTip(Negate_CheckBox, "Tick this to automatically negate before OCR");
    Negate_CheckBox.UseVisualStyleBackColor = true;
    // 
    // Median_CheckBox
    // 
    Median_CheckBox.AutoSize = true;
    Median_CheckBox.Location = new System.Drawing.Point(269, 3);
    Median_CheckBox.Name = "Median_CheckBox";
    Median_CheckBox.Size = new System.Drawing.Size(115, 19);
    Median_CheckBox.TabIndex = 2;
    Median_CheckBox.Text = "Despeckle (3x3)";
    Main_ToolTip.SetToolTip(Median_CheckBox, "Tick this to automatically despeckle using a 3x3 filter before OCR");
    Median_CheckBox.UseVisualStyleBackColor = true;
    // 
    // Despeckle_CheckBox
    // 
    Despeckle_CheckBox.AutoSize = true;
    Despeckle_CheckBox.Location = new System.Drawing.Point(148, 3);
    Despeckle_CheckBox.Name = "Despeckle_CheckBox";
    Despeckle_CheckBox.Size = new System.Drawing.Size(115, 19);
    Despeckle_CheckBox.TabIndex = 1;
    Despeckle_CheckBox.Text = "Despeckle (1x1)";
    Main_ToolTip.SetToolTip(Despeckle_CheckBox, "Tick this to automatically despeckle with a 1x1 filter before OCR");
    Despeckle_CheckBox.UseVisualStyleBackColor = true;
    // 
    // Deskew_CheckBox
    // 
    Deskew_CheckBox.AutoSize = true;
    Deskew_CheckBox.Location = new System.Drawing.Point(72, 3);
    Deskew_CheckBox.Name = "Deskew_CheckBox";
    Deskew_CheckBox.Size = new System.Drawing.Size(70, 19);
    Deskew_CheckBox.TabIndex = 0;
    Deskew_CheckBox.Text = "Deskew";
    Main_ToolTip.SetToolTip(Deskew_CheckBox, "Tick this to automatically deskew before OCR");
    Deskew_CheckBox.UseVisualStyleBackColor = true;
    // 
    // Controls_FlowLayoutPanel
    // 
    Controls_FlowLayoutPanel.AutoSize = true;
    Controls_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    Controls_FlowLayoutPanel.Controls.Add(Pages_Label);
    Controls_FlowLayoutPanel.Controls.Add(StartPage_NumericUpDown);
    Controls_FlowLayoutPanel.Controls.Add(To_Label);
    Controls_FlowLayoutPanel.Controls.Add(EndPage_NumericUpDown);
    Controls_FlowLayoutPanel.Controls.Add(Verify_CheckBox);
    Controls_FlowLayoutPanel.Controls.Add(OcrConfidence_Label);
    Controls_FlowLayoutPanel.Controls.Add(OcrConfidence_TrackBar);
    Controls_FlowLayoutPanel.Controls.Add(OcrConfidence_NumericUpDown);
    Controls_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    Controls_FlowLayoutPanel.Location = new System.Drawing.Point(3, 34);
    Controls_FlowLayoutPanel.Name = "Controls_FlowLayoutPanel";
    Controls_FlowLayoutPanel.Size = new System.Drawing.Size(697, 27);
    Controls_FlowLayoutPanel.TabIndex = 1;
    Controls_FlowLayoutPanel.WrapContents = false;
    // 
    // Pages_Label
    // 
    Pages_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
    Pages_Label.AutoSize = true;
    Pages_Label.Location = new System.Drawing.Point(3, 6);
    Pages_Label.Name = "Pages_Label";
    Pages_Label.Size = new System.Drawing.Size(42, 15);
    Pages_Label.TabIndex = 0;
    Pages_Label.Text = "Pages";
    // 
    // StartPage_NumericUpDown
    // 
    StartPage_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.None;
    StartPage_NumericUpDown.Location = new System.Drawing.Point(51, 3);
    StartPage_NumericUpDown.Name = "StartPage_NumericUpDown";
    StartPage_NumericUpDown.Size = new System.Drawing.Size(55, 21);
    StartPage_NumericUpDown.TabIndex = 1;
    StartPage_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
    Main_ToolTip.SetToolTip(StartPage_NumericUpDown, "Modify the start page");
    // 
    // To_Label
    // 
    To_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
    To_Label.AutoSize = true;
    To_Label.Location = new System.Drawing.Point(112, 6);
    To_Label.Name = "To_Label";
    To_Label.Size = new System.Drawing.Size(17, 15);
    To_Label.TabIndex = 2;
    To_Label.Text = "to";
    // 
    // EndPage_NumericUpDown
    // 
    EndPage_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.None;
    EndPage_NumericUpDown.Location = new System.Drawing.Point(135, 3);
    EndPage_NumericUpDown.Name = "EndPage_NumericUpDown";
    EndPage_NumericUpDown.Size = new System.Drawing.Size(55, 21);
    EndPage_NumericUpDown.TabIndex = 3;
    EndPage_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
    Main_ToolTip.SetToolTip(EndPage_NumericUpDown, "Modify the end page");
    // 
    // Verify_CheckBox
    // 
    Verify_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
    Verify_CheckBox.AutoSize = true;
    Verify_CheckBox.Location = new System.Drawing.Point(196, 4);
    Verify_CheckBox.Name = "Verify_CheckBox";
    Verify_CheckBox.Size = new System.Drawing.Size(55, 19);
    Verify_CheckBox.TabIndex = 4;
    Verify_CheckBox.Text = "Verify";
    Main_ToolTip.SetToolTip(Verify_CheckBox, "Tick this if you want to interactively correct the OCR output data");
    Verify_CheckBox.UseVisualStyleBackColor = true;
    // 
    // OcrConfidence_Label
    // 
    OcrConfidence_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
    OcrConfidence_Label.AutoSize = true;
    OcrConfidence_Label.Location = new System.Drawing.Point(257, 6);
    OcrConfidence_Label.Name = "OcrConfidence_Label";
    OcrConfidence_Label.Size = new System.Drawing.Size(98, 15);
    OcrConfidence_Label.TabIndex = 5;
    OcrConfidence_Label.Text = "OCR Confidence";
    // 
    // OcrConfidence_TrackBar
    // 
    OcrConfidence_TrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
    OcrConfidence_TrackBar.Location = new System.Drawing.Point(361, 3);
    OcrConfidence_TrackBar.Maximum = 100;
    OcrConfidence_TrackBar.MaximumSize = new System.Drawing.Size(117, 35);
    OcrConfidence_TrackBar.Name = "OcrConfidence_TrackBar";
    OcrConfidence_TrackBar.Size = new System.Drawing.Size(117, 21);
    OcrConfidence_TrackBar.TabIndex = 6;
    OcrConfidence_TrackBar.TickFrequency = 10;
    Main_ToolTip.SetToolTip(OcrConfidence_TrackBar, "Alter the OCR Engine Confidence Threshold Setting");
    OcrConfidence_TrackBar.ValueChanged += OcrConfidence_TrackBar_ValueChanged;
    // 
    // OcrConfidence_NumericUpDown
    // 
    OcrConfidence_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.None;
    OcrConfidence_NumericUpDown.Location = new System.Drawing.Point(484, 3);
    OcrConfidence_NumericUpDown.Name = "OcrConfidence_NumericUpDown";
    OcrConfidence_NumericUpDown.Size = new System.Drawing.Size(55, 21);
    OcrConfidence_NumericUpDown.TabIndex = 7;
    OcrConfidence_NumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
    Main_ToolTip.SetToolTip(OcrConfidence_NumericUpDown, "Alter the OCR Engine Confidence Threshold Setting");
    OcrConfidence_NumericUpDown.ValueChanged += OcrConfidence_NumericUpDown_ValueChanged;
    // 
    // OCRResults_TextBox
    // 
    OCRResults_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
    OCRResults_TextBox.Location = new System.Drawing.Point(3, 67);
    OCRResults_TextBox.Multiline = true;
    OCRResults_TextBox.Name = "OCRResults_TextBox";
    OCRResults_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
    OCRResults_TextBox.Size = new System.Drawing.Size(697, 261);
    OCRResults_TextBox.TabIndex = 2;
    // 
    // Status_TableLayoutPanel
    // 
    Status_TableLayoutPanel.AutoSize = true;
    Status_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    Status_TableLayoutPanel.ColumnCount = 2;
    Status_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Status_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    Status_TableLayoutPanel.Controls.Add(Status_Label, 0, 0);
    Status_TableLayoutPanel.Controls.Add(StatusProgress_label, 1, 0);
    Status_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    Status_TableLayoutPanel.Location = new System.Drawing.Point(3, 334);
    Status_TableLayoutPanel.Name = "Status_TableLayoutPanel";
    Status_TableLayoutPanel.RowCount = 1;
    Status_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    Status_TableLayoutPanel.Size = new System.Drawing.Size(697, 15);
    Status_TableLayoutPanel.TabIndex = 3;
    // 
    // Status_Label
    // 
    Status_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
    Status_Label.AutoSize = true;
    Status_Label.Location = new System.Drawing.Point(3, 0);
    Status_Label.Name = "Status_Label";
    Status_Label.Size = new System.Drawing.Size(44, 15);
    Status_Label.TabIndex = 0;
    Status_Label.Text = "Status:";
    Status_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // StatusProgress_label
    // 
    StatusProgress_label.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    StatusProgress_label.Location = new System.Drawing.Point(53, 0);
    StatusProgress_label.Name = "StatusProgress_label";
    StatusProgress_label.Size = new System.Drawing.Size(641, 15);
    StatusProgress_label.TabIndex = 1;
    StatusProgress_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // AdhocOcr_Form
    // 
    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    AutoSize = true;
    AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    ClientSize = new System.Drawing.Size(709, 405);
    Controls.Add(Main_TableLayoutPanel);
    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "AdhocOcr_Form";
    Padding = new System.Windows.Forms.Padding(3);
    Text = "AdhocOCR_Form";
    Main_TableLayoutPanel.ResumeLayout(false);
    Main_TableLayoutPanel.PerformLayout();
    Buttons_FlowLayoutPanel.ResumeLayout(false);
    Buttons_FlowLayoutPanel.PerformLayout();
    CheckBoxes_FlowLayoutPanel.ResumeLayout(false);
    CheckBoxes_FlowLayoutPanel.PerformLayout();
    Controls_FlowLayoutPanel.ResumeLayout(false);
    Controls_FlowLayoutPanel.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)StartPage_NumericUpDown).EndInit();
    ((System.ComponentModel.ISupportInitialize)EndPage_NumericUpDown).EndInit();
    ((System.ComponentModel.ISupportInitialize)OcrConfidence_TrackBar).EndInit();
    ((System.ComponentModel.ISupportInitialize)OcrConfidence_NumericUpDown).EndInit();
    Status_TableLayoutPanel.ResumeLayout(false);
    Status_TableLayoutPanel.PerformLayout();
    ResumeLayout(false);
    PerformLayout();
  }

  #endregion

  private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
  private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
  private System.Windows.Forms.Button Close_Button;
  private System.Windows.Forms.Button Clipboard_Button;
  private System.Windows.Forms.Button EraseText_Button;
  private System.Windows.Forms.Button OCR_Button;
  private System.Windows.Forms.FlowLayoutPanel CheckBoxes_FlowLayoutPanel;
  private System.Windows.Forms.CheckBox Deskew_CheckBox;
  private System.Windows.Forms.CheckBox Despeckle_CheckBox;
  private System.Windows.Forms.CheckBox Median_CheckBox;
  private System.Windows.Forms.CheckBox Negate_CheckBox;
  private System.Windows.Forms.CheckBox AutoZone_CheckBox;
  private System.Windows.Forms.FlowLayoutPanel Controls_FlowLayoutPanel;
  private System.Windows.Forms.CheckBox Verify_CheckBox;
  private System.Windows.Forms.NumericUpDown EndPage_NumericUpDown;
  private System.Windows.Forms.NumericUpDown StartPage_NumericUpDown;
  private System.Windows.Forms.Label Pages_Label;
  private System.Windows.Forms.Label To_Label;
  private System.Windows.Forms.Label OcrConfidence_Label;
  private System.Windows.Forms.TrackBar OcrConfidence_TrackBar;
  private System.Windows.Forms.NumericUpDown OcrConfidence_NumericUpDown;
  private System.Windows.Forms.TextBox OCRResults_TextBox;
  private System.Windows.Forms.TableLayoutPanel Status_TableLayoutPanel;
  private System.Windows.Forms.Label StatusProgress_label;
  private System.Windows.Forms.Label Status_Label;
  private System.Windows.Forms.ToolTip Main_ToolTip;
}
