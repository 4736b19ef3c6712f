/*
 * Lays out, labels and wires the field form's input-cleanup rows and image enhancement option
 * panels.
 */
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;

// ReSharper disable StringLiteralTypo

#pragma warning disable CA1416 // Validate platform compatibility

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    /// <summary>
    /// Only sets properties and handlers, so every referenced control must already exist.
    /// </summary>
    private void InitializeComponentPart5()
    {
        RemoveTheseCharacters_FlowLayoutPanel.Controls.Add(InputRemoveCharacters_TextBox);
        RemoveTheseCharacters_FlowLayoutPanel.Dock = DockStyle.Fill;
        RemoveTheseCharacters_FlowLayoutPanel.Location = new System.Drawing.Point(3, 39);
        RemoveTheseCharacters_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
        RemoveTheseCharacters_FlowLayoutPanel.Name = "RemoveTheseCharacters_FlowLayoutPanel";
        RemoveTheseCharacters_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        RemoveTheseCharacters_FlowLayoutPanel.TabIndex = 1;
        RemoveTheseCharacters_FlowLayoutPanel.WrapContents = false;
        // 
        // InputRemoveCharacters_Label
        // 
        InputRemoveCharacters_Label.Anchor = AnchorStyles.Left;
        InputRemoveCharacters_Label.AutoSize = true;
        InputRemoveCharacters_Label.Location = new System.Drawing.Point(0, 6);
        InputRemoveCharacters_Label.Margin = new Padding(0, 6, 0, 6);
        InputRemoveCharacters_Label.Name = "InputRemoveCharacters_Label";
        InputRemoveCharacters_Label.Size = new System.Drawing.Size(155, 15);
        InputRemoveCharacters_Label.TabIndex = 0;
        InputRemoveCharacters_Label.Text = "Remove These Characters:";
        // 
        // InputRemoveCharacters_TextBox
        // 
        InputRemoveCharacters_TextBox.Anchor = AnchorStyles.Left;
        InputRemoveCharacters_TextBox.Location = new System.Drawing.Point(158, 3);
        InputRemoveCharacters_TextBox.Name = "InputRemoveCharacters_TextBox";
        InputRemoveCharacters_TextBox.Size = new System.Drawing.Size(428, 21);
        InputRemoveCharacters_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(InputRemoveCharacters_TextBox, "Enter the characters you want to remove from the field input text");
        // 
        // NumberOfRows_FlowLayoutPanel
        // 
        NumberOfRows_FlowLayoutPanel.AutoSize = true;
        NumberOfRows_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        NumberOfRows_FlowLayoutPanel.Controls.Add(InputNumberOfRows_Label);
        NumberOfRows_FlowLayoutPanel.Controls.Add(InputNumberOfRows_TextBox);
        NumberOfRows_FlowLayoutPanel.Controls.Add(InputRowTextDelimiter_Label);
        NumberOfRows_FlowLayoutPanel.Controls.Add(InputRowTextDelimiter_TextBox);
        NumberOfRows_FlowLayoutPanel.Dock = DockStyle.Fill;
        NumberOfRows_FlowLayoutPanel.Location = new System.Drawing.Point(3, 6);
        NumberOfRows_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
        NumberOfRows_FlowLayoutPanel.Name = "NumberOfRows_FlowLayoutPanel";
        NumberOfRows_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        NumberOfRows_FlowLayoutPanel.TabIndex = 0;
        NumberOfRows_FlowLayoutPanel.WrapContents = false;
        // 
        // InputNumberOfRows_Label
        // 
        InputNumberOfRows_Label.Anchor = AnchorStyles.Left;
        InputNumberOfRows_Label.AutoSize = true;
        InputNumberOfRows_Label.Location = new System.Drawing.Point(3, 6);
        InputNumberOfRows_Label.Name = "InputNumberOfRows_Label";
        InputNumberOfRows_Label.Size = new System.Drawing.Size(147, 15);
        InputNumberOfRows_Label.TabIndex = 0;
        InputNumberOfRows_Label.Text = "Number Of Rows In Field:";
        // 
        // InputNumberOfRows_TextBox
        // 
        InputNumberOfRows_TextBox.Anchor = AnchorStyles.Left;
        InputNumberOfRows_TextBox.Location = new System.Drawing.Point(156, 3);
        InputNumberOfRows_TextBox.Name = "InputNumberOfRows_TextBox";
        InputNumberOfRows_TextBox.Size = new System.Drawing.Size(43, 21);
        InputNumberOfRows_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(InputNumberOfRows_TextBox, "Enter the number of rows in the field (0 for all)");
        InputNumberOfRows_TextBox.KeyPress += InputNumberOfRows_TextBox_KeyPress;
        // 
        // InputRowTextDelimiter_Label
        // 
        InputRowTextDelimiter_Label.Anchor = AnchorStyles.Left;
        InputRowTextDelimiter_Label.AutoSize = true;
        InputRowTextDelimiter_Label.Location = new System.Drawing.Point(205, 6);
        InputRowTextDelimiter_Label.Name = "InputRowTextDelimiter_Label";
        InputRowTextDelimiter_Label.Size = new System.Drawing.Size(114, 15);
        InputRowTextDelimiter_Label.TabIndex = 2;
        InputRowTextDelimiter_Label.Text = "Row Text Delimiter:";
        // 
        // InputRowTextDelimiter_TextBox
        // 
        InputRowTextDelimiter_TextBox.Anchor = AnchorStyles.Left;
        InputRowTextDelimiter_TextBox.Location = new System.Drawing.Point(325, 3);
        InputRowTextDelimiter_TextBox.Name = "InputRowTextDelimiter_TextBox";
        InputRowTextDelimiter_TextBox.Size = new System.Drawing.Size(43, 21);
        InputRowTextDelimiter_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(InputRowTextDelimiter_TextBox, "Enter the row text delimiter used when joining multiple rows");
        // 
        // ExpectedAnswer_FlowLayoutPanel
        // 
        ExpectedAnswer_FlowLayoutPanel.AutoSize = true;
        ExpectedAnswer_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ExpectedAnswer_FlowLayoutPanel.Controls.Add(ExpectedAnswer_Label);
        ExpectedAnswer_FlowLayoutPanel.Controls.Add(ExpectedAnswer_TextBox);
        ExpectedAnswer_FlowLayoutPanel.Dock = DockStyle.Top;
        ExpectedAnswer_FlowLayoutPanel.Location = new System.Drawing.Point(3, 368);
        ExpectedAnswer_FlowLayoutPanel.Margin = new Padding(0, 3, 0, 3);
        ExpectedAnswer_FlowLayoutPanel.Name = "ExpectedAnswer_FlowLayoutPanel";
        ExpectedAnswer_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        ExpectedAnswer_FlowLayoutPanel.TabIndex = 9;
        ExpectedAnswer_FlowLayoutPanel.WrapContents = false;
        // 
        // ExpectedAnswer_Label
        // 
        ExpectedAnswer_Label.Anchor = AnchorStyles.Left;
        ExpectedAnswer_Label.AutoSize = true;
        ExpectedAnswer_Label.Location = new System.Drawing.Point(3, 6);
        ExpectedAnswer_Label.Name = "ExpectedAnswer_Label";
        ExpectedAnswer_Label.Size = new System.Drawing.Size(138, 15);
        ExpectedAnswer_Label.TabIndex = 0;
        ExpectedAnswer_Label.Text = "Expected Answer Value:";
        // 
        // ExpectedAnswer_TextBox
        // 
        ExpectedAnswer_TextBox.Anchor = AnchorStyles.Left;
        ExpectedAnswer_TextBox.Location = new System.Drawing.Point(147, 3);
        ExpectedAnswer_TextBox.Name = "ExpectedAnswer_TextBox";
        ExpectedAnswer_TextBox.Size = new System.Drawing.Size(146, 21);
        ExpectedAnswer_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(ExpectedAnswer_TextBox, "Enter the correct answer value from the exam marking sheet");
        // 
        // flowLayoutPanel2
        // 
        flowLayoutPanel2.AutoSize = true;
        flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        flowLayoutPanel2.Controls.Add(DefaultCursorLocation_Label);
        flowLayoutPanel2.Controls.Add(DefaultCursorLocation_ComboBox);
        flowLayoutPanel2.Dock = DockStyle.Top;
        flowLayoutPanel2.Location = new System.Drawing.Point(6, 401);
        flowLayoutPanel2.MinimumSize = new System.Drawing.Size(0, 27);
        flowLayoutPanel2.Name = "flowLayoutPanel2";
        flowLayoutPanel2.Size = new System.Drawing.Size(758, 29);
        flowLayoutPanel2.TabIndex = 10;
        flowLayoutPanel2.WrapContents = false;
        // 
        // DefaultCursorLocation_Label
        // 
        DefaultCursorLocation_Label.Anchor = AnchorStyles.Left;
        DefaultCursorLocation_Label.AutoSize = true;
        DefaultCursorLocation_Label.Location = new System.Drawing.Point(3, 7);
        DefaultCursorLocation_Label.Name = "DefaultCursorLocation_Label";
        DefaultCursorLocation_Label.Size = new System.Drawing.Size(138, 15);
        DefaultCursorLocation_Label.TabIndex = 1;
        DefaultCursorLocation_Label.Text = "Default Cursor Location:";
        // 
        // DefaultCursorLocation_ComboBox
        // 
        DefaultCursorLocation_ComboBox.Anchor = AnchorStyles.Left;
        DefaultCursorLocation_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        DefaultCursorLocation_ComboBox.FormattingEnabled = true;
        DefaultCursorLocation_ComboBox.Location = new System.Drawing.Point(147, 3);
        DefaultCursorLocation_ComboBox.Name = "DefaultCursorLocation_ComboBox";
        DefaultCursorLocation_ComboBox.Size = new System.Drawing.Size(150, 23);
        DefaultCursorLocation_ComboBox.TabIndex = 2;
        Main_ToolTip.SetToolTip(DefaultCursorLocation_ComboBox, "Specify the default cursor location to use when the field has focus");
        // 
        // ChecksumTooltip_Label
        // 
        ChecksumTooltip_Label.AutoSize = true;
        ChecksumTooltip_Label.Location = new System.Drawing.Point(6, 312);
        ChecksumTooltip_Label.Name = "ChecksumTooltip_Label";
        ChecksumTooltip_Label.Size = new System.Drawing.Size(337, 15);
        ChecksumTooltip_Label.TabIndex = 11;
        ChecksumTooltip_Label.Text = "(Note: Use the 'Luhn' option to validate Credit Card numbers)";
        // 
        // Enhancement_TabPage
        // 
        Enhancement_TabPage.Controls.Add(ZoneEnhancement_GroupBox);
        Enhancement_TabPage.Location = new System.Drawing.Point(4, 24);
        Enhancement_TabPage.Name = "Enhancement_TabPage";
        Enhancement_TabPage.Size = new System.Drawing.Size(782, 565);
        Enhancement_TabPage.TabIndex = 5;
        Enhancement_TabPage.Text = "Enhancement";
        Enhancement_TabPage.UseVisualStyleBackColor = true;
        // 
        // ZoneEnhancement_GroupBox
        // 
        ZoneEnhancement_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ZoneEnhancement_GroupBox.Controls.Add(tableLayoutPanel2);
        ZoneEnhancement_GroupBox.Dock = DockStyle.Fill;
        ZoneEnhancement_GroupBox.Location = new System.Drawing.Point(0, 0);
        ZoneEnhancement_GroupBox.Margin = new Padding(6);
        ZoneEnhancement_GroupBox.Name = "ZoneEnhancement_GroupBox";
        ZoneEnhancement_GroupBox.Padding = new Padding(6);
        ZoneEnhancement_GroupBox.Size = new System.Drawing.Size(782, 565);
        ZoneEnhancement_GroupBox.TabIndex = 3;
        ZoneEnhancement_GroupBox.TabStop = false;
        ZoneEnhancement_GroupBox.Text = "Zone Enhancement";
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.ColumnCount = 2;
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel2.Controls.Add(MoveEnhancementUp_Button, 1, 0);
        tableLayoutPanel2.Controls.Add(Enhancement_FlowLayoutPanel, 0, 0);
        tableLayoutPanel2.Controls.Add(ResetEnhancementOrder_Button, 1, 2);
        tableLayoutPanel2.Controls.Add(MoveEnhancementDown_Button, 1, 1);
        tableLayoutPanel2.Dock = DockStyle.Fill;
        tableLayoutPanel2.Location = new System.Drawing.Point(6, 20);
        tableLayoutPanel2.Margin = new Padding(2);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 3;
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel2.Size = new System.Drawing.Size(770, 539);
        tableLayoutPanel2.TabIndex = 6;
        // 
        // MoveEnhancementUp_Button
        // 
        MoveEnhancementUp_Button.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        MoveEnhancementUp_Button.AutoSize = true;
        MoveEnhancementUp_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        MoveEnhancementUp_Button.Image = Properties.Resources.ArrowUp16;
        MoveEnhancementUp_Button.Location = new System.Drawing.Point(684, 3);
        MoveEnhancementUp_Button.MaximumSize = new System.Drawing.Size(32, 32);
        MoveEnhancementUp_Button.MinimumSize = new System.Drawing.Size(32, 32);
        MoveEnhancementUp_Button.Name = "MoveEnhancementUp_Button";
        MoveEnhancementUp_Button.Size = new System.Drawing.Size(32, 32);
        MoveEnhancementUp_Button.TabIndex = 3;
        MoveEnhancementUp_Button.UseVisualStyleBackColor = true;
        MoveEnhancementUp_Button.Click += MoveEnhancementUp_Button_Click;
        // 
        // Enhancement_FlowLayoutPanel
        // 
        Enhancement_FlowLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        Enhancement_FlowLayoutPanel.AutoScroll = true;
        Enhancement_FlowLayoutPanel.Controls.Add(ConvertColourOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(RotateOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(CombRemovalOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(LineRemovalOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(ResizeOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(NegateOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(DotMatrixOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(SmoothOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(DynamicThickenThinOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(ThickenOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(ThinOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(DespeckleOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(DeskewOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(ShearOptions_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(AdjustBrightness_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.Controls.Add(AdjustColourLevels_FlowLayoutPanel);
        Enhancement_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
        Enhancement_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        Enhancement_FlowLayoutPanel.Name = "Enhancement_FlowLayoutPanel";
        tableLayoutPanel2.SetRowSpan(Enhancement_FlowLayoutPanel, 3);
        Enhancement_FlowLayoutPanel.Size = new System.Drawing.Size(675, 533);
        Enhancement_FlowLayoutPanel.TabIndex = 2;
        Enhancement_FlowLayoutPanel.WrapContents = false;
        Enhancement_FlowLayoutPanel.Resize += Enhancement_FlowLayoutPanel_Resize;
        // 
        // ConvertColourOptions_FlowLayoutPanel
        // 
        ConvertColourOptions_FlowLayoutPanel.AutoSize = true;
        ConvertColourOptions_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ConvertColourOptions_FlowLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(ColourReduction_Label);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(NoColourReduction_RadioButton);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(Grayscale_RadioButton);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(Bitonal_RadioButton);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(BitonalAdvanced_RadioButton);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(Start_Label);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(StartRed_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(StartGreen_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(StartBlue_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(StartReset_Button);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(End_Label);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(EndRed_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(EndGreen_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(EndBlue_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(EndReset_Button);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(To_Label);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(ToRed_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(ToGreen_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(ToBlue_TextBox);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(ToReset_Button);
        ConvertColourOptions_FlowLayoutPanel.Controls.Add(DropoutExclusiveColourRange_CheckBox);
        ConvertColourOptions_FlowLayoutPanel.Dock = DockStyle.Fill;
        ConvertColourOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        ConvertColourOptions_FlowLayoutPanel.Name = "ConvertColourOptions_FlowLayoutPanel";
        ConvertColourOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 170);
        ConvertColourOptions_FlowLayoutPanel.TabIndex = 3;
        ConvertColourOptions_FlowLayoutPanel.Click += EnhancementControl_OnClick;
        ConvertColourOptions_FlowLayoutPanel.Enter += EnhancementControl_OnEnter;
        // 
        // ColourReduction_Label
        // 
        ColourReduction_Label.AutoSize = true;
        ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(ColourReduction_Label, true);
        ColourReduction_Label.Location = new System.Drawing.Point(3, 0);
        ColourReduction_Label.Name = "ColourReduction_Label";
        ColourReduction_Label.Size = new System.Drawing.Size(105, 15);
        ColourReduction_Label.TabIndex = 36;
        ColourReduction_Label.Text = "Colour Reduction:";
        // 
        // NoColourReduction_RadioButton
        // 
        NoColourReduction_RadioButton.AutoSize = true;
        NoColourReduction_RadioButton.Location = new System.Drawing.Point(3, 28);
        NoColourReduction_RadioButton.Name = "NoColourReduction_RadioButton";
        NoColourReduction_RadioButton.Size = new System.Drawing.Size(55, 19);
        NoColourReduction_RadioButton.TabIndex = 37;
        NoColourReduction_RadioButton.TabStop = true;
        NoColourReduction_RadioButton.Text = NEGATE_NONE;
        NoColourReduction_RadioButton.UseVisualStyleBackColor = true;
        NoColourReduction_RadioButton.CheckedChanged += ColourRedeuction_RadioButton_CheckedChanged;
        // 
        // Grayscale_RadioButton
        // 
        Grayscale_RadioButton.AutoSize = true;
        Grayscale_RadioButton.Location = new System.Drawing.Point(64, 28);
        Grayscale_RadioButton.Name = "Grayscale_RadioButton";
        Grayscale_RadioButton.Size = new System.Drawing.Size(79, 19);
        Grayscale_RadioButton.TabIndex = 38;
        Grayscale_RadioButton.TabStop = true;
        Grayscale_RadioButton.Text = "Grayscale";
        Main_ToolTip.SetToolTip(Grayscale_RadioButton, "Reduce the colours to 256 shades of gray");
        Grayscale_RadioButton.UseVisualStyleBackColor = true;
        Grayscale_RadioButton.CheckedChanged += ColourRedeuction_RadioButton_CheckedChanged;
        // 
        // Bitonal_RadioButton
        // 
        Bitonal_RadioButton.AutoSize = true;
        Bitonal_RadioButton.Location = new System.Drawing.Point(149, 28);
        Bitonal_RadioButton.Name = "Bitonal_RadioButton";
        Bitonal_RadioButton.Size = new System.Drawing.Size(63, 19);
        Bitonal_RadioButton.TabIndex = 39;
        Bitonal_RadioButton.TabStop = true;
        Bitonal_RadioButton.Text = "Bitonal";
        Main_ToolTip.SetToolTip(Bitonal_RadioButton, "Reduce the colours to black and white");
        Bitonal_RadioButton.UseVisualStyleBackColor = true;
        Bitonal_RadioButton.CheckedChanged += ColourRedeuction_RadioButton_CheckedChanged;
        // 
        // BitonalAdvanced_RadioButton
        // 
        BitonalAdvanced_RadioButton.AutoSize = true;
        ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(BitonalAdvanced_RadioButton, true);
        BitonalAdvanced_RadioButton.Location = new System.Drawing.Point(218, 28);
        BitonalAdvanced_RadioButton.Name = "BitonalAdvanced_RadioButton";
        BitonalAdvanced_RadioButton.Size = new System.Drawing.Size(119, 19);
        BitonalAdvanced_RadioButton.TabIndex = 40;
        BitonalAdvanced_RadioButton.TabStop = true;
        BitonalAdvanced_RadioButton.Text = "Bitonal Advanced";
        Main_ToolTip.SetToolTip(BitonalAdvanced_RadioButton, "Reduce the colours to black and white with control over the colour ranges");
        BitonalAdvanced_RadioButton.UseVisualStyleBackColor = true;
        BitonalAdvanced_RadioButton.CheckedChanged += ColourRedeuction_RadioButton_CheckedChanged;
        // 
        // Start_Label
        // 
        Start_Label.Anchor = AnchorStyles.Left;
        Start_Label.AutoSize = true;
        Start_Label.Location = new System.Drawing.Point(15, 58);
        Start_Label.Margin = new Padding(15, 3, 3, 3);
        Start_Label.Name = "Start_Label";
        Start_Label.Size = new System.Drawing.Size(35, 15);
        Start_Label.TabIndex = 19;
        Start_Label.Text = "Start:";
        // 
        // StartRed_TextBox
        // 
        StartRed_TextBox.Anchor = AnchorStyles.Left;
        StartRed_TextBox.Location = new System.Drawing.Point(53, 55);
        StartRed_TextBox.Margin = new Padding(0, 3, 3, 3);
        StartRed_TextBox.Name = "StartRed_TextBox";
        StartRed_TextBox.Size = new System.Drawing.Size(40, 21);
        StartRed_TextBox.TabIndex = 20;
        Main_ToolTip.SetToolTip(StartRed_TextBox, "Start Red (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        StartRed_TextBox.KeyPress += StartRed_TextBox_KeyPress;
        // 
        // StartGreen_TextBox
        // 
        StartGreen_TextBox.Anchor = AnchorStyles.Left;
        StartGreen_TextBox.Location = new System.Drawing.Point(96, 55);
        StartGreen_TextBox.Margin = new Padding(0, 3, 3, 3);
        StartGreen_TextBox.Name = "StartGreen_TextBox";
        StartGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        StartGreen_TextBox.TabIndex = 21;
        Main_ToolTip.SetToolTip(StartGreen_TextBox, "Start Green (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        StartGreen_TextBox.KeyPress += StartGreen_TextBox_KeyPress;
        // 
        // StartBlue_TextBox
        // 
        StartBlue_TextBox.Anchor = AnchorStyles.Left;
        StartBlue_TextBox.Location = new System.Drawing.Point(139, 55);
        StartBlue_TextBox.Margin = new Padding(0, 3, 3, 3);
        StartBlue_TextBox.Name = "StartBlue_TextBox";
        StartBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        StartBlue_TextBox.TabIndex = 22;
        Main_ToolTip.SetToolTip(StartBlue_TextBox, "Start Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        StartBlue_TextBox.KeyPress += StartBlue_TextBox_KeyPress;
        // 
        // StartReset_Button
        // 
        StartReset_Button.Anchor = AnchorStyles.Left;
        StartReset_Button.AutoSize = true;
        StartReset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(StartReset_Button, true);
        StartReset_Button.Location = new System.Drawing.Point(182, 53);
        StartReset_Button.Margin = new Padding(0, 3, 3, 3);
        StartReset_Button.Name = "StartReset_Button";
        StartReset_Button.Size = new System.Drawing.Size(49, 25);
        StartReset_Button.TabIndex = 23;
        StartReset_Button.Text = "Reset";
        Main_ToolTip.SetToolTip(StartReset_Button, "Reset row values to 0");
        StartReset_Button.UseVisualStyleBackColor = true;
        StartReset_Button.Click += StartReset_Button_Click;
        // 
        // End_Label
        // 
        End_Label.Anchor = AnchorStyles.Left;
        End_Label.AutoSize = true;
        End_Label.Location = new System.Drawing.Point(15, 89);
        End_Label.Margin = new Padding(15, 3, 3, 3);
        End_Label.Name = "End_Label";
        End_Label.Size = new System.Drawing.Size(32, 15);
        End_Label.TabIndex = 24;
        End_Label.Text = "End:";
        // 
        // EndRed_TextBox
        // 
        EndRed_TextBox.Anchor = AnchorStyles.Left;
        EndRed_TextBox.Location = new System.Drawing.Point(50, 86);
        EndRed_TextBox.Margin = new Padding(0, 3, 3, 3);
        EndRed_TextBox.Name = "EndRed_TextBox";
        EndRed_TextBox.Size = new System.Drawing.Size(40, 21);
        EndRed_TextBox.TabIndex = 25;
        Main_ToolTip.SetToolTip(EndRed_TextBox, "End Red  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        EndRed_TextBox.KeyPress += EndRed_TextBox_KeyPress;
        // 
        // EndGreen_TextBox
        // 
        EndGreen_TextBox.Anchor = AnchorStyles.Left;
        EndGreen_TextBox.Location = new System.Drawing.Point(93, 86);
        EndGreen_TextBox.Margin = new Padding(0, 3, 3, 3);
        EndGreen_TextBox.Name = "EndGreen_TextBox";
        EndGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        EndGreen_TextBox.TabIndex = 26;
        Main_ToolTip.SetToolTip(EndGreen_TextBox, "End Green  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        EndGreen_TextBox.KeyPress += EndGreen_TextBox_KeyPress;
        // 
        // EndBlue_TextBox
        // 
        EndBlue_TextBox.Anchor = AnchorStyles.Left;
        EndBlue_TextBox.Location = new System.Drawing.Point(136, 86);
        EndBlue_TextBox.Margin = new Padding(0, 3, 3, 3);
        EndBlue_TextBox.Name = "EndBlue_TextBox";
        EndBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        EndBlue_TextBox.TabIndex = 27;
        Main_ToolTip.SetToolTip(EndBlue_TextBox, "End Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        EndBlue_TextBox.KeyPress += EndBlue_TextBox_KeyPress;
        // 
        // EndReset_Button
        // 
        EndReset_Button.Anchor = AnchorStyles.Left;
        EndReset_Button.AutoSize = true;
        EndReset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(EndReset_Button, true);
        EndReset_Button.Location = new System.Drawing.Point(179, 84);
        EndReset_Button.Margin = new Padding(0, 3, 3, 3);
        EndReset_Button.Name = "EndReset_Button";
        EndReset_Button.Size = new System.Drawing.Size(49, 25);
        EndReset_Button.TabIndex = 28;
        EndReset_Button.Text = "Reset";
        Main_ToolTip.SetToolTip(EndReset_Button, "Reset row values to 0");
        EndReset_Button.UseVisualStyleBackColor = true;
        EndReset_Button.Click += EndReset_Button_Click;
        // 
        // To_Label
        // 
        To_Label.Anchor = AnchorStyles.Left;
        To_Label.AutoSize = true;
        To_Label.Location = new System.Drawing.Point(15, 120);
        To_Label.Margin = new Padding(15, 3, 3, 3);
        To_Label.Name = "To_Label";
        To_Label.Size = new System.Drawing.Size(24, 15);
        To_Label.TabIndex = 29;
        To_Label.Text = "To:";
        // 
        // ToRed_TextBox
        // 
        ToRed_TextBox.Anchor = AnchorStyles.Left;
        ToRed_TextBox.Location = new System.Drawing.Point(42, 117);
        ToRed_TextBox.Margin = new Padding(0, 3, 3, 3);
        ToRed_TextBox.Name = "ToRed_TextBox";
        ToRed_TextBox.Size = new System.Drawing.Size(40, 21);
        ToRed_TextBox.TabIndex = 30;
        Main_ToolTip.SetToolTip(ToRed_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        ToRed_TextBox.KeyPress += ToRed_TextBox_KeyPress;
        // 
        // ToGreen_TextBox
        // 
        ToGreen_TextBox.Anchor = AnchorStyles.Left;
        ToGreen_TextBox.Location = new System.Drawing.Point(85, 117);
        ToGreen_TextBox.Margin = new Padding(0, 3, 3, 3);
        ToGreen_TextBox.Name = "ToGreen_TextBox";
        ToGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        ToGreen_TextBox.TabIndex = 31;
        Main_ToolTip.SetToolTip(ToGreen_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        ToGreen_TextBox.KeyPress += ToGreen_TextBox_KeyPress;
        // 
        // ToBlue_TextBox
        // 
        ToBlue_TextBox.Anchor = AnchorStyles.Left;
        ToBlue_TextBox.Location = new System.Drawing.Point(128, 117);
        ToBlue_TextBox.Margin = new Padding(0, 3, 3, 3);
        ToBlue_TextBox.Name = "ToBlue_TextBox";
        ToBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        ToBlue_TextBox.TabIndex = 32;
        Main_ToolTip.SetToolTip(ToBlue_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        ToBlue_TextBox.KeyPress += ToBlue_TextBox_KeyPress;
        // 
        // ToReset_Button
        // 
        ToReset_Button.Anchor = AnchorStyles.Left;
        ToReset_Button.AutoSize = true;
        ToReset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(ToReset_Button, true);
        ToReset_Button.Location = new System.Drawing.Point(171, 115);
        ToReset_Button.Margin = new Padding(0, 3, 3, 3);
        ToReset_Button.Name = "ToReset_Button";
        ToReset_Button.Size = new System.Drawing.Size(49, 25);
        ToReset_Button.TabIndex = 33;
        ToReset_Button.Text = "Reset";
        Main_ToolTip.SetToolTip(ToReset_Button, "Reset row values to 0");
        ToReset_Button.UseVisualStyleBackColor = true;
        ToReset_Button.Click += ToReset_Button_Click;
        // 
        // DropoutExclusiveColourRange_CheckBox
        // 
        DropoutExclusiveColourRange_CheckBox.AutoSize = true;
        DropoutExclusiveColourRange_CheckBox.Location = new System.Drawing.Point(15, 146);
        DropoutExclusiveColourRange_CheckBox.Margin = new Padding(15, 3, 3, 3);
        DropoutExclusiveColourRange_CheckBox.Name = "DropoutExclusiveColourRange_CheckBox";
        DropoutExclusiveColourRange_CheckBox.Size = new System.Drawing.Size(252, 19);
        DropoutExclusiveColourRange_CheckBox.TabIndex = 35;
        DropoutExclusiveColourRange_CheckBox.Text = "Drop-out colours not in this range to white";
        Main_ToolTip.SetToolTip(DropoutExclusiveColourRange_CheckBox, "Check this option to convert colours outside the Start to End ranges to white before binarising the image");
        DropoutExclusiveColourRange_CheckBox.UseVisualStyleBackColor = true;
        // 
        // RotateOptions_FlowLayoutPanel
        // 
        RotateOptions_FlowLayoutPanel.AutoSize = true;
        RotateOptions_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        RotateOptions_FlowLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
        RotateOptions_FlowLayoutPanel.Controls.Add(Rotate_Label);
        RotateOptions_FlowLayoutPanel.Controls.Add(RotateZero_RadioButton);
        RotateOptions_FlowLayoutPanel.Controls.Add(RotatePlus90_RadioButton);
        RotateOptions_FlowLayoutPanel.Controls.Add(Rotate180_RadioButton);
        RotateOptions_FlowLayoutPanel.Controls.Add(RotateMinus90_RadioButton);
        RotateOptions_FlowLayoutPanel.Dock = DockStyle.Fill;
        RotateOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 179);
        RotateOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
        RotateOptions_FlowLayoutPanel.Name = "RotateOptions_FlowLayoutPanel";
        RotateOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
        RotateOptions_FlowLayoutPanel.TabIndex = 17;
        RotateOptions_FlowLayoutPanel.WrapContents = false;
        RotateOptions_FlowLayoutPanel.Click += EnhancementControl_OnClick;
        RotateOptions_FlowLayoutPanel.Enter += EnhancementControl_OnEnter;
        // 
        // Rotate_Label
        // 
        Rotate_Label.Anchor = AnchorStyles.Left;
        Rotate_Label.AutoSize = true;
        Rotate_Label.Location = new System.Drawing.Point(3, 5);
        Rotate_Label.Name = "Rotate_Label";
        Rotate_Label.Size = new System.Drawing.Size(46, 15);
        Rotate_Label.TabIndex = 0;
        Rotate_Label.Text = "Rotate:";
        // 
        // RotateZero_RadioButton
        // 
        RotateZero_RadioButton.Anchor = AnchorStyles.Left;
        RotateZero_RadioButton.AutoSize = true;
        RotateZero_RadioButton.Location = new System.Drawing.Point(55, 3);
        RotateZero_RadioButton.Name = "RotateZero_RadioButton";
        RotateZero_RadioButton.Size = new System.Drawing.Size(32, 19);
        RotateZero_RadioButton.TabIndex = 1;
        RotateZero_RadioButton.TabStop = true;
        RotateZero_RadioButton.Text = "0";
        Main_ToolTip.SetToolTip(RotateZero_RadioButton, "Do not rotate zone");
        RotateZero_RadioButton.UseVisualStyleBackColor = true;
        // 
        // RotatePlus90_RadioButton
        // 
        RotatePlus90_RadioButton.Anchor = AnchorStyles.Left;
        RotatePlus90_RadioButton.AutoSize = true;
        RotatePlus90_RadioButton.Location = new System.Drawing.Point(93, 3);
        RotatePlus90_RadioButton.Name = "RotatePlus90_RadioButton";
        RotatePlus90_RadioButton.Size = new System.Drawing.Size(46, 19);
        RotatePlus90_RadioButton.TabIndex = 2;
        RotatePlus90_RadioButton.TabStop = true;
        RotatePlus90_RadioButton.Text = "+90";
        Main_ToolTip.SetToolTip(RotatePlus90_RadioButton, "Rotate zone right by 90 degrees");
        RotatePlus90_RadioButton.UseVisualStyleBackColor = true;
        // 
        // Rotate180_RadioButton
        // 
        Rotate180_RadioButton.Anchor = AnchorStyles.Left;
        Rotate180_RadioButton.AutoSize = true;
        Rotate180_RadioButton.Location = new System.Drawing.Point(145, 3);
        Rotate180_RadioButton.Name = "Rotate180_RadioButton";
        Rotate180_RadioButton.Size = new System.Drawing.Size(46, 19);
        Rotate180_RadioButton.TabIndex = 3;
        Rotate180_RadioButton.TabStop = true;
        Rotate180_RadioButton.Text = "180";
        Main_ToolTip.SetToolTip(Rotate180_RadioButton, "Rotate zone 180 degrees");
        Rotate180_RadioButton.UseVisualStyleBackColor = true;
        // 
        // RotateMinus90_RadioButton
        // 
        RotateMinus90_RadioButton.Anchor = AnchorStyles.Left;
        RotateMinus90_RadioButton.AutoSize = true;
        RotateMinus90_RadioButton.Location = new System.Drawing.Point(197, 3);
        RotateMinus90_RadioButton.Name = "RotateMinus90_RadioButton";
        RotateMinus90_RadioButton.Size = new System.Drawing.Size(43, 19);
        RotateMinus90_RadioButton.TabIndex = 4;
        RotateMinus90_RadioButton.TabStop = true;
        RotateMinus90_RadioButton.Text = "-90";
        Main_ToolTip.SetToolTip(RotateMinus90_RadioButton, "Rotate zone left by 90 degrees");
        RotateMinus90_RadioButton.UseVisualStyleBackColor = true;
        // 
        // CombRemovalOptions_FlowLayoutPanel
        // 
        CombRemovalOptions_FlowLayoutPanel.AutoSize = true;
        CombRemovalOptions_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        CombRemovalOptions_FlowLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(PerformCombRemoval_CheckBox);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Spacing_Label);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Spacing_TextBox);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Thickness_Label);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Thickness_TextBox);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Height_Label);
        CombRemovalOptions_FlowLayoutPanel.Controls.Add(Height_TextBox);
        CombRemovalOptions_FlowLayoutPanel.Dock = DockStyle.Fill;
        CombRemovalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 212);
        CombRemovalOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
        CombRemovalOptions_FlowLayoutPanel.Name = "CombRemovalOptions_FlowLayoutPanel";
        CombRemovalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 54);
        CombRemovalOptions_FlowLayoutPanel.TabIndex = 2;
        CombRemovalOptions_FlowLayoutPanel.Click += EnhancementControl_OnClick;
        CombRemovalOptions_FlowLayoutPanel.Enter += EnhancementControl_OnEnter;
        // 
        // PerformCombRemoval_CheckBox
        // 
        PerformCombRemoval_CheckBox.Anchor = AnchorStyles.Left;
        PerformCombRemoval_CheckBox.AutoSize = true;
        CombRemovalOptions_FlowLayoutPanel.SetFlowBreak(PerformCombRemoval_CheckBox, true);
        PerformCombRemoval_CheckBox.Location = new System.Drawing.Point(3, 3);
        PerformCombRemoval_CheckBox.Name = "PerformCombRemoval_CheckBox";
        PerformCombRemoval_CheckBox.Size = new System.Drawing.Size(158, 19);
        PerformCombRemoval_CheckBox.TabIndex = 13;
        PerformCombRemoval_CheckBox.Text = "Perform Comb Removal";
        Main_ToolTip.SetToolTip(PerformCombRemoval_CheckBox, "Remove combs from the ICR field area");
        PerformCombRemoval_CheckBox.UseVisualStyleBackColor = true;
        PerformCombRemoval_CheckBox.CheckedChanged += PerformCombRemoval_CheckBox_CheckedChanged;
        // 
        // Spacing_Label
        // 
        Spacing_Label.Anchor = AnchorStyles.Left;
        Spacing_Label.AutoSize = true;
        Spacing_Label.Enabled = false;
        Spacing_Label.Location = new System.Drawing.Point(15, 31);
        Spacing_Label.Margin = new Padding(15, 3, 0, 3);
        Spacing_Label.Name = "Spacing_Label";
        Spacing_Label.Size = new System.Drawing.Size(55, 15);
        Spacing_Label.TabIndex = 14;
        Spacing_Label.Text = "Spacing:";
        // 
        // Spacing_TextBox
        // 
        Spacing_TextBox.Anchor = AnchorStyles.Left;
        Spacing_TextBox.Enabled = false;
        Spacing_TextBox.Location = new System.Drawing.Point(70, 28);
        Spacing_TextBox.Margin = new Padding(0, 3, 3, 3);
        Spacing_TextBox.Name = "Spacing_TextBox";
        Spacing_TextBox.Size = new System.Drawing.Size(63, 21);
        Spacing_TextBox.TabIndex = 15;
        Main_ToolTip.SetToolTip(Spacing_TextBox, "The typical distance (in pixels) between comb marks");
        Spacing_TextBox.KeyPress += Spacing_TextBox_KeyPress;
        // 
        // Thickness_Label
        // 
        Thickness_Label.Anchor = AnchorStyles.Left;
        Thickness_Label.AutoSize = true;
        Thickness_Label.Enabled = false;
        Thickness_Label.Location = new System.Drawing.Point(139, 31);
        Thickness_Label.Margin = new Padding(3, 3, 0, 3);
        Thickness_Label.Name = "Thickness_Label";
        Thickness_Label.Size = new System.Drawing.Size(65, 15);
        Thickness_Label.TabIndex = 16;
        Thickness_Label.Text = "Thickness:";
        // 
        // Thickness_TextBox
        // 
        Thickness_TextBox.Anchor = AnchorStyles.Left;
        Thickness_TextBox.Enabled = false;
        Thickness_TextBox.Location = new System.Drawing.Point(204, 28);
        Thickness_TextBox.Margin = new Padding(0, 3, 3, 3);
        Thickness_TextBox.Name = "Thickness_TextBox";
        Thickness_TextBox.Size = new System.Drawing.Size(63, 21);
        Thickness_TextBox.TabIndex = 17;
        Main_ToolTip.SetToolTip(Thickness_TextBox, "The typical thickness (in pixels) of the comb lines");
        Thickness_TextBox.KeyPress += Thickness_TextBox_KeyPress;
        // 
        // Height_Label
        // 
        Height_Label.Anchor = AnchorStyles.Left;
        Height_Label.AutoSize = true;
        Height_Label.Enabled = false;
        Height_Label.Location = new System.Drawing.Point(273, 31);
        Height_Label.Margin = new Padding(3, 3, 0, 3);
    }

}
