namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form
    {
        private void InitializeComponentPart5() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriraTor.Desktop.Dialogs.KFI_Field_Form));
            this.LineRemovalOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.LineRemovalOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // PerformBoxLineRemoval_CheckBox
            //
            this.PerformBoxLineRemoval_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.PerformBoxLineRemoval_CheckBox.AutoSize = true;
            this.LineRemovalOptions_FlowLayoutPanel.SetFlowBreak(this.PerformBoxLineRemoval_CheckBox, true);
            this.PerformBoxLineRemoval_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.PerformBoxLineRemoval_CheckBox.Name = "PerformBoxLineRemoval_CheckBox";
            this.PerformBoxLineRemoval_CheckBox.Size = new System.Drawing.Size(173, 19);
            this.PerformBoxLineRemoval_CheckBox.TabIndex = 4;
            this.PerformBoxLineRemoval_CheckBox.Text = "Perform Box Line Removal";
            this.Main_ToolTip.SetToolTip(this.PerformBoxLineRemoval_CheckBox, "Remove lines and boxes from the field area");
            this.PerformBoxLineRemoval_CheckBox.UseVisualStyleBackColor = true;
            this.PerformBoxLineRemoval_CheckBox.CheckedChanged += new System.EventHandler(this.PerformBoxLineRemoval_CheckBox_CheckedChanged);
            //
            // RemoveHLinesMinLength_Label
            //
            this.RemoveHLinesMinLength_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveHLinesMinLength_Label.AutoSize = true;
            this.RemoveHLinesMinLength_Label.Enabled = false;
            this.RemoveHLinesMinLength_Label.Location = new System.Drawing.Point(15, 31);
            this.RemoveHLinesMinLength_Label.Margin = new System.Windows.Forms.Padding(15, 3, 0, 3);
            this.RemoveHLinesMinLength_Label.Name = "RemoveHLinesMinLength_Label";
            this.RemoveHLinesMinLength_Label.Size = new System.Drawing.Size(158, 15);
            this.RemoveHLinesMinLength_Label.TabIndex = 5;
            this.RemoveHLinesMinLength_Label.Text = "Min Horizontal Line Length:";
            //
            // RemoveHLinesMinLength_TextBox
            //
            this.RemoveHLinesMinLength_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveHLinesMinLength_TextBox.Enabled = false;
            this.RemoveHLinesMinLength_TextBox.Location = new System.Drawing.Point(174, 28);
            this.RemoveHLinesMinLength_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.RemoveHLinesMinLength_TextBox.Name = "RemoveHLinesMinLength_TextBox";
            this.RemoveHLinesMinLength_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveHLinesMinLength_TextBox.TabIndex = 6;
            this.Main_ToolTip.SetToolTip(this.RemoveHLinesMinLength_TextBox, "Enter the minimum length in pixels of the horizontal lines you want to remove.");
            this.RemoveHLinesMinLength_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveHLinesMinLength_TextBox_KeyPress);
            //
            // RemoveVLinesMinLength_Label
            //
            this.RemoveVLinesMinLength_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveVLinesMinLength_Label.AutoSize = true;
            this.RemoveVLinesMinLength_Label.Enabled = false;
            this.RemoveVLinesMinLength_Label.Location = new System.Drawing.Point(243, 31);
            this.RemoveVLinesMinLength_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.RemoveVLinesMinLength_Label.Name = "RemoveVLinesMinLength_Label";
            this.RemoveVLinesMinLength_Label.Size = new System.Drawing.Size(142, 15);
            this.RemoveVLinesMinLength_Label.TabIndex = 7;
            this.RemoveVLinesMinLength_Label.Text = "Min Vertical Line Length:";
            //
            // RemoveVLinesMinLength_TextBox
            //
            this.RemoveVLinesMinLength_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveVLinesMinLength_TextBox.Enabled = false;
            this.LineRemovalOptions_FlowLayoutPanel.SetFlowBreak(this.RemoveVLinesMinLength_TextBox, true);
            this.RemoveVLinesMinLength_TextBox.Location = new System.Drawing.Point(385, 28);
            this.RemoveVLinesMinLength_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveVLinesMinLength_TextBox.Name = "RemoveVLinesMinLength_TextBox";
            this.RemoveVLinesMinLength_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveVLinesMinLength_TextBox.TabIndex = 8;
            this.Main_ToolTip.SetToolTip(this.RemoveVLinesMinLength_TextBox, "Enter the minimum length in pixels of the vertical lines you want to remove.");
            this.RemoveVLinesMinLength_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveVLinesMinLength_TextBox_KeyPress);
            //
            // RemoveLinesMaxThickness_Label
            //
            this.RemoveLinesMaxThickness_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveLinesMaxThickness_Label.AutoSize = true;
            this.RemoveLinesMaxThickness_Label.Enabled = false;
            this.RemoveLinesMaxThickness_Label.Location = new System.Drawing.Point(15, 58);
            this.RemoveLinesMaxThickness_Label.Margin = new System.Windows.Forms.Padding(15, 3, 0, 3);
            this.RemoveLinesMaxThickness_Label.Name = "RemoveLinesMaxThickness_Label";
            this.RemoveLinesMaxThickness_Label.Size = new System.Drawing.Size(119, 15);
            this.RemoveLinesMaxThickness_Label.TabIndex = 9;
            this.RemoveLinesMaxThickness_Label.Text = "Max Line Thickness:";
            //
            // RemoveLinesMaxThickness_TextBox
            //
            this.RemoveLinesMaxThickness_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveLinesMaxThickness_TextBox.Enabled = false;
            this.RemoveLinesMaxThickness_TextBox.Location = new System.Drawing.Point(134, 55);
            this.RemoveLinesMaxThickness_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveLinesMaxThickness_TextBox.Name = "RemoveLinesMaxThickness_TextBox";
            this.RemoveLinesMaxThickness_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveLinesMaxThickness_TextBox.TabIndex = 10;
            this.Main_ToolTip.SetToolTip(this.RemoveLinesMaxThickness_TextBox, "Enter the maximum thickness in pixels of the box lines you want to remove.");
            this.RemoveLinesMaxThickness_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesMaxThickness_TextBox_KeyPress);
            //
            // LineMaxGap_Label
            //
            this.LineMaxGap_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.LineMaxGap_Label.AutoSize = true;
            this.LineMaxGap_Label.Enabled = false;
            this.LineMaxGap_Label.Location = new System.Drawing.Point(203, 58);
            this.LineMaxGap_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.LineMaxGap_Label.Name = "LineMaxGap_Label";
            this.LineMaxGap_Label.Size = new System.Drawing.Size(121, 15);
            this.LineMaxGap_Label.TabIndex = 11;
            this.LineMaxGap_Label.Text = "Max Line Gap Width:";
            //
            // RemoveLinesMaxGap_TextBox
            //
            this.RemoveLinesMaxGap_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveLinesMaxGap_TextBox.Enabled = false;
            this.LineRemovalOptions_FlowLayoutPanel.SetFlowBreak(this.RemoveLinesMaxGap_TextBox, true);
            this.RemoveLinesMaxGap_TextBox.Location = new System.Drawing.Point(324, 55);
            this.RemoveLinesMaxGap_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveLinesMaxGap_TextBox.Name = "RemoveLinesMaxGap_TextBox";
            this.RemoveLinesMaxGap_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveLinesMaxGap_TextBox.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.RemoveLinesMaxGap_TextBox, resources.GetString("RemoveLinesMaxGap_TextBox.ToolTip"));
            this.RemoveLinesMaxGap_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesMaxGap_TextBox_KeyPress);
            //
            // RemoveLinesCharacterRepairSize_Label
            //
            this.RemoveLinesCharacterRepairSize_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveLinesCharacterRepairSize_Label.AutoSize = true;
            this.RemoveLinesCharacterRepairSize_Label.Enabled = false;
            this.RemoveLinesCharacterRepairSize_Label.Location = new System.Drawing.Point(15, 85);
            this.RemoveLinesCharacterRepairSize_Label.Margin = new System.Windows.Forms.Padding(15, 3, 0, 3);
            this.RemoveLinesCharacterRepairSize_Label.Name = "RemoveLinesCharacterRepairSize_Label";
            this.RemoveLinesCharacterRepairSize_Label.Size = new System.Drawing.Size(130, 15);
            this.RemoveLinesCharacterRepairSize_Label.TabIndex = 13;
            this.RemoveLinesCharacterRepairSize_Label.Text = "Character Repair Size:";
            //
            // RemoveLinesCharacterRepairSize_TextBox
            //
            this.RemoveLinesCharacterRepairSize_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveLinesCharacterRepairSize_TextBox.Enabled = false;
            this.RemoveLinesCharacterRepairSize_TextBox.Location = new System.Drawing.Point(145, 82);
            this.RemoveLinesCharacterRepairSize_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveLinesCharacterRepairSize_TextBox.Name = "RemoveLinesCharacterRepairSize_TextBox";
            this.RemoveLinesCharacterRepairSize_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveLinesCharacterRepairSize_TextBox.TabIndex = 14;
            this.Main_ToolTip.SetToolTip(this.RemoveLinesCharacterRepairSize_TextBox, "Enter the character repair size in pixels (between 1 to 100) to apply after line removal, or leave as -1 to calculate the value based on the minimum horizontal line length");
            this.RemoveLinesCharacterRepairSize_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesCharacterRepairSize_TextBox_KeyPress);
            //
            // RemoveLinesMinimumAspectRatio_Label
            //
            this.RemoveLinesMinimumAspectRatio_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveLinesMinimumAspectRatio_Label.AutoSize = true;
            this.RemoveLinesMinimumAspectRatio_Label.Enabled = false;
            this.RemoveLinesMinimumAspectRatio_Label.Location = new System.Drawing.Point(214, 85);
            this.RemoveLinesMinimumAspectRatio_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.RemoveLinesMinimumAspectRatio_Label.Name = "RemoveLinesMinimumAspectRatio_Label";
            this.RemoveLinesMinimumAspectRatio_Label.Size = new System.Drawing.Size(134, 15);
            this.RemoveLinesMinimumAspectRatio_Label.TabIndex = 15;
            this.RemoveLinesMinimumAspectRatio_Label.Text = "Minimum Aspect Ratio:";
            //
            // RemoveLinesMinimumAspectRatio_TextBox
            //
            this.RemoveLinesMinimumAspectRatio_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.RemoveLinesMinimumAspectRatio_TextBox.Enabled = false;
            this.RemoveLinesMinimumAspectRatio_TextBox.Location = new System.Drawing.Point(348, 82);
            this.RemoveLinesMinimumAspectRatio_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveLinesMinimumAspectRatio_TextBox.Name = "RemoveLinesMinimumAspectRatio_TextBox";
            this.RemoveLinesMinimumAspectRatio_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveLinesMinimumAspectRatio_TextBox.TabIndex = 16;
            this.Main_ToolTip.SetToolTip(this.RemoveLinesMinimumAspectRatio_TextBox, "Enter the minimum aspect ratio of lines to remove. The aspect ratio can be calcul" +
            "ated by Horizontal Length / Vertical Length. Default is 10.");
            this.RemoveLinesMinimumAspectRatio_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesMinimumAspectRatio_TextBox_KeyPress);
            //
            // ResizeOptions_FlowLayoutPanel
            //
            this.ResizeOptions_FlowLayoutPanel.AutoSize = true;
            this.ResizeOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ResizeOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ResizeOptions_FlowLayoutPanel.Controls.Add(this.ResizeHorizontally_Label);
            this.ResizeOptions_FlowLayoutPanel.Controls.Add(this.ResizeHorizontally_TextBox);
            this.ResizeOptions_FlowLayoutPanel.Controls.Add(this.ResizeVertically_Label);
            this.ResizeOptions_FlowLayoutPanel.Controls.Add(this.ResizeVertically_TextBox);
            this.ResizeOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResizeOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 361);
            this.ResizeOptions_FlowLayoutPanel.Name = "ResizeOptions_FlowLayoutPanel";
            this.ResizeOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.ResizeOptions_FlowLayoutPanel.TabIndex = 4;
            this.ResizeOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.ResizeOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // ResizeHorizontally_Label
            //
            this.ResizeHorizontally_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ResizeHorizontally_Label.AutoSize = true;
            this.ResizeHorizontally_Label.Location = new System.Drawing.Point(3, 6);
            this.ResizeHorizontally_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.ResizeHorizontally_Label.Name = "ResizeHorizontally_Label";
            this.ResizeHorizontally_Label.Size = new System.Drawing.Size(129, 15);
            this.ResizeHorizontally_Label.TabIndex = 13;
            this.ResizeHorizontally_Label.Text = "Resize Horizontally %:";
            //
            // ResizeHorizontally_TextBox
            //
            this.ResizeHorizontally_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ResizeHorizontally_TextBox.Location = new System.Drawing.Point(132, 3);
            this.ResizeHorizontally_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.ResizeHorizontally_TextBox.Name = "ResizeHorizontally_TextBox";
            this.ResizeHorizontally_TextBox.Size = new System.Drawing.Size(40, 21);
            this.ResizeHorizontally_TextBox.TabIndex = 14;
            this.Main_ToolTip.SetToolTip(this.ResizeHorizontally_TextBox, "Horizontally resize the zone by this percentage factor (0 = disabled)");
            this.ResizeHorizontally_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ResizeHorizontally_TextBox_KeyPress);
            //
            // ResizeVertically_Label
            //
            this.ResizeVertically_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ResizeVertically_Label.AutoSize = true;
            this.ResizeVertically_Label.Location = new System.Drawing.Point(178, 6);
            this.ResizeVertically_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.ResizeVertically_Label.Name = "ResizeVertically_Label";
            this.ResizeVertically_Label.Size = new System.Drawing.Size(113, 15);
            this.ResizeVertically_Label.TabIndex = 15;
            this.ResizeVertically_Label.Text = "Resize Vertically %:";
            //
            // ResizeVertically_TextBox
            //
            this.ResizeVertically_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ResizeVertically_TextBox.Location = new System.Drawing.Point(291, 3);
            this.ResizeVertically_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.ResizeVertically_TextBox.Name = "ResizeVertically_TextBox";
            this.ResizeVertically_TextBox.Size = new System.Drawing.Size(40, 21);
            this.ResizeVertically_TextBox.TabIndex = 16;
            this.Main_ToolTip.SetToolTip(this.ResizeVertically_TextBox, "Horizontally resize the zone by this percentage factor (0 = disabled)");
            this.ResizeVertically_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ResizeVertically_TextBox_KeyPress);
            //
            // NegateOptions_FlowLayoutPanel
            //
            this.NegateOptions_FlowLayoutPanel.AutoSize = true;
            this.NegateOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.NegateOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.NegateOptions_FlowLayoutPanel.Controls.Add(this.NegateZoneImage_Label);
            this.NegateOptions_FlowLayoutPanel.Controls.Add(this.NegateZoneImage_ComboBox);
            this.NegateOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NegateOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 396);
            this.NegateOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.NegateOptions_FlowLayoutPanel.Name = "NegateOptions_FlowLayoutPanel";
            this.NegateOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 31);
            this.NegateOptions_FlowLayoutPanel.TabIndex = 7;
            this.NegateOptions_FlowLayoutPanel.WrapContents = false;
            this.NegateOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.NegateOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // NegateZoneImage_Label
            //
            this.NegateZoneImage_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.NegateZoneImage_Label.AutoSize = true;
            this.NegateZoneImage_Label.Location = new System.Drawing.Point(3, 7);
            this.NegateZoneImage_Label.Name = "NegateZoneImage_Label";
            this.NegateZoneImage_Label.Size = new System.Drawing.Size(50, 15);
            this.NegateZoneImage_Label.TabIndex = 0;
            this.NegateZoneImage_Label.Text = "Negate:";
            //
            // NegateZoneImage_ComboBox
            //
            this.NegateZoneImage_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.NegateZoneImage_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NegateZoneImage_ComboBox.FormattingEnabled = true;
            this.NegateZoneImage_ComboBox.Location = new System.Drawing.Point(59, 3);
            this.NegateZoneImage_ComboBox.Name = "NegateZoneImage_ComboBox";
            this.NegateZoneImage_ComboBox.Size = new System.Drawing.Size(121, 23);
            this.NegateZoneImage_ComboBox.TabIndex = 11;
            //
            // DotMatrixOptions_FlowLayoutPanel
            //
            this.DotMatrixOptions_FlowLayoutPanel.AutoSize = true;
            this.DotMatrixOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DotMatrixOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DotMatrixOptions_FlowLayoutPanel.Controls.Add(this.DotMatrix_CheckBox);
            this.DotMatrixOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DotMatrixOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 433);
            this.DotMatrixOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.DotMatrixOptions_FlowLayoutPanel.Name = "DotMatrixOptions_FlowLayoutPanel";
            this.DotMatrixOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
            this.DotMatrixOptions_FlowLayoutPanel.TabIndex = 6;
            this.DotMatrixOptions_FlowLayoutPanel.WrapContents = false;
            this.DotMatrixOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.DotMatrixOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // DotMatrix_CheckBox
            //
            this.DotMatrix_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.DotMatrix_CheckBox.AutoSize = true;
            this.DotMatrix_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.DotMatrix_CheckBox.Name = "DotMatrix_CheckBox";
            this.DotMatrix_CheckBox.Size = new System.Drawing.Size(82, 19);
            this.DotMatrix_CheckBox.TabIndex = 8;
            this.DotMatrix_CheckBox.Text = "Dot Matrix";
            this.Main_ToolTip.SetToolTip(this.DotMatrix_CheckBox, "Enhance dot matrix characters");
            this.DotMatrix_CheckBox.UseVisualStyleBackColor = true;
            //
            // SmoothOptions_FlowLayoutPanel
            //
            this.SmoothOptions_FlowLayoutPanel.AutoSize = true;
            this.SmoothOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SmoothOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SmoothOptions_FlowLayoutPanel.Controls.Add(this.Smooth_CheckBox);
            this.SmoothOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmoothOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 466);
            this.SmoothOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.SmoothOptions_FlowLayoutPanel.Name = "SmoothOptions_FlowLayoutPanel";
            this.SmoothOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
            this.SmoothOptions_FlowLayoutPanel.TabIndex = 5;
            this.SmoothOptions_FlowLayoutPanel.WrapContents = false;
            this.SmoothOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.SmoothOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // Smooth_CheckBox
            //
            this.Smooth_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Smooth_CheckBox.AutoSize = true;
            this.Smooth_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.Smooth_CheckBox.Name = "Smooth_CheckBox";
            this.Smooth_CheckBox.Size = new System.Drawing.Size(69, 19);
            this.Smooth_CheckBox.TabIndex = 9;
            this.Smooth_CheckBox.Text = "Smooth";
            this.Main_ToolTip.SetToolTip(this.Smooth_CheckBox, "Smooth the text in the zone");
            this.Smooth_CheckBox.UseVisualStyleBackColor = true;
            //
            // DynamicThickenThinOptions_FlowLayoutPanel
            //
            this.DynamicThickenThinOptions_FlowLayoutPanel.AutoSize = true;
            this.DynamicThickenThinOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DynamicThickenThinOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DynamicThickenThinOptions_FlowLayoutPanel.Controls.Add(this.DynamicallyThickenThin_CheckBox);
            this.DynamicThickenThinOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DynamicThickenThinOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 499);
            this.DynamicThickenThinOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.DynamicThickenThinOptions_FlowLayoutPanel.Name = "DynamicThickenThinOptions_FlowLayoutPanel";
            this.DynamicThickenThinOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
            this.DynamicThickenThinOptions_FlowLayoutPanel.TabIndex = 5;
            this.DynamicThickenThinOptions_FlowLayoutPanel.WrapContents = false;
            this.DynamicThickenThinOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.DynamicThickenThinOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // DynamicallyThickenThin_CheckBox
            //
            this.DynamicallyThickenThin_CheckBox.AutoSize = true;
            this.DynamicallyThickenThin_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.DynamicallyThickenThin_CheckBox.Name = "DynamicallyThickenThin_CheckBox";
            this.DynamicallyThickenThin_CheckBox.Size = new System.Drawing.Size(165, 19);
            this.DynamicallyThickenThin_CheckBox.TabIndex = 34;
            this.DynamicallyThickenThin_CheckBox.Text = "Thicken/Thin Dynamically";
            this.Main_ToolTip.SetToolTip(this.DynamicallyThickenThin_CheckBox, "Tick this to enable using dynamic character enhancement (Thin, None and Thicken)." +
            " Highest confidence result from the 3 passes  is used. Set the thick/thin param" +
            "eters in the fields above.");
            this.DynamicallyThickenThin_CheckBox.UseVisualStyleBackColor = true;
            this.DynamicallyThickenThin_CheckBox.CheckedChanged += new System.EventHandler(this.DynamicallyThickenThin_CheckBox_CheckedChanged);
            //
            // ThickenOptions_FlowLayoutPanel
            //
            this.ThickenOptions_FlowLayoutPanel.AutoSize = true;
            this.ThickenOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ThickenOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ThickenOptions_FlowLayoutPanel.Controls.Add(this.Thicken_CheckBox);
            this.ThickenOptions_FlowLayoutPanel.Controls.Add(this.ThickenValues_TextBox);
            this.ThickenOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ThickenOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 532);
            this.ThickenOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.ThickenOptions_FlowLayoutPanel.Name = "ThickenOptions_FlowLayoutPanel";
            this.ThickenOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.ThickenOptions_FlowLayoutPanel.TabIndex = 4;
            this.ThickenOptions_FlowLayoutPanel.WrapContents = false;
            this.ThickenOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.ThickenOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // Thicken_CheckBox
            //
            this.Thicken_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Thicken_CheckBox.AutoSize = true;
            this.Thicken_CheckBox.Location = new System.Drawing.Point(3, 4);
            this.Thicken_CheckBox.Name = "Thicken_CheckBox";
            this.Thicken_CheckBox.Size = new System.Drawing.Size(69, 19);
            this.Thicken_CheckBox.TabIndex = 0;
            this.Thicken_CheckBox.Text = "Thicken";
            this.Main_ToolTip.SetToolTip(this.Thicken_CheckBox, "Enhance (darken) the zone");
            this.Thicken_CheckBox.UseVisualStyleBackColor = true;
            this.Thicken_CheckBox.CheckedChanged += new System.EventHandler(this.Thicken_CheckBox_CheckedChanged);
            //
            // ThickenValues_TextBox
            //
            this.ThickenValues_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ThickenValues_TextBox.Enabled = false;
            this.ThickenValues_TextBox.Location = new System.Drawing.Point(76, 3);
            this.ThickenValues_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.ThickenValues_TextBox.Name = "ThickenValues_TextBox";
            this.ThickenValues_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ThickenValues_TextBox.TabIndex = 1;
            this.Main_ToolTip.SetToolTip(this.ThickenValues_TextBox, "Enter optional separate pixel values for Horizontal and Vertical thickening (e.g" +
            ".1,1). Should not exceed 10,10");
            this.ThickenValues_TextBox.Leave += new System.EventHandler(this.ThickenValues_TextBox_Leave);
            //
            // ThinOptions_FlowLayoutPanel
            //
            this.ThinOptions_FlowLayoutPanel.AutoSize = true;
            this.ThinOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ThinOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ThinOptions_FlowLayoutPanel.Controls.Add(this.Thin_CheckBox);
            this.ThinOptions_FlowLayoutPanel.Controls.Add(this.ThinValues_TextBox);
            this.ThinOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ThinOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 567);
            this.ThinOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.ThinOptions_FlowLayoutPanel.Name = "ThinOptions_FlowLayoutPanel";
            this.ThinOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.ThinOptions_FlowLayoutPanel.TabIndex = 4;
            this.ThinOptions_FlowLayoutPanel.WrapContents = false;
            this.ThinOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.ThinOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // Thin_CheckBox
            //
            this.Thin_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Thin_CheckBox.AutoSize = true;
            this.Thin_CheckBox.Location = new System.Drawing.Point(3, 4);
            this.Thin_CheckBox.Name = "Thin_CheckBox";
            this.Thin_CheckBox.Size = new System.Drawing.Size(50, 19);
            this.Thin_CheckBox.TabIndex = 2;
            this.Thin_CheckBox.Text = "Thin";
            this.Main_ToolTip.SetToolTip(this.Thin_CheckBox, "Enhance (darken) the zone");
            this.Thin_CheckBox.UseVisualStyleBackColor = true;
            this.Thin_CheckBox.CheckedChanged += new System.EventHandler(this.Thin_CheckBox_CheckedChanged);
            //
            // ThinValues_TextBox
            //
            this.ThinValues_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ThinValues_TextBox.Enabled = false;
            this.ThinValues_TextBox.Location = new System.Drawing.Point(57, 3);
            this.ThinValues_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.ThinValues_TextBox.Name = "ThinValues_TextBox";
            this.ThinValues_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ThinValues_TextBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.ThinValues_TextBox, "Enter optional separate pixel values for Horizontal and Vertical thinning (e.g.1" +
            ",1). Should not exceed 10,10");
            this.ThinValues_TextBox.Leave += new System.EventHandler(this.ThinValues_TextBox_Leave);
            //
            // DespeckleOptions_FlowLayoutPanel
            //
            this.DespeckleOptions_FlowLayoutPanel.AutoSize = true;
            this.DespeckleOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DespeckleOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DespeckleOptions_FlowLayoutPanel.Controls.Add(this.Despeckle_CheckBox);
            this.DespeckleOptions_FlowLayoutPanel.Controls.Add(this.Despeckle_TextBox);
            this.DespeckleOptions_FlowLayoutPanel.Controls.Add(this.Pixels_Label);
            this.DespeckleOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DespeckleOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 602);
            this.DespeckleOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.DespeckleOptions_FlowLayoutPanel.Name = "DespeckleOptions_FlowLayoutPanel";
            this.DespeckleOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.DespeckleOptions_FlowLayoutPanel.TabIndex = 6;
            this.DespeckleOptions_FlowLayoutPanel.WrapContents = false;
            this.DespeckleOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.DespeckleOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // Despeckle_CheckBox
            //
            this.Despeckle_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Despeckle_CheckBox.AutoSize = true;
            this.Despeckle_CheckBox.Location = new System.Drawing.Point(3, 4);
            this.Despeckle_CheckBox.Name = "Despeckle_CheckBox";
            this.Despeckle_CheckBox.Size = new System.Drawing.Size(84, 19);
            this.Despeckle_CheckBox.TabIndex = 4;
            this.Despeckle_CheckBox.Text = "Despeckle";
            this.Main_ToolTip.SetToolTip(this.Despeckle_CheckBox, "Remove speckles from the zone");
            this.Despeckle_CheckBox.UseVisualStyleBackColor = true;
            this.Despeckle_CheckBox.CheckedChanged += new System.EventHandler(this.Despeckle_CheckBox_CheckedChanged);
            //
            // Despeckle_TextBox
            //
            this.Despeckle_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Despeckle_TextBox.Enabled = false;
            this.Despeckle_TextBox.Location = new System.Drawing.Point(91, 3);
            this.Despeckle_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.Despeckle_TextBox.Name = "Despeckle_TextBox";
            this.Despeckle_TextBox.Size = new System.Drawing.Size(63, 21);
            this.Despeckle_TextBox.TabIndex = 5;
            this.Despeckle_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Despeckle_TextBox_KeyPress);
            //
            // Pixels_Label
            //
            this.Pixels_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Pixels_Label.AutoSize = true;
            this.Pixels_Label.Enabled = false;
            this.Pixels_Label.Location = new System.Drawing.Point(155, 6);
            this.Pixels_Label.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.Pixels_Label.Name = "Pixels_Label";
            this.Pixels_Label.Size = new System.Drawing.Size(20, 15);
            this.Pixels_Label.TabIndex = 6;
            this.Pixels_Label.Text = "px";
            //
            // DeskewOptions_FlowLayoutPanel
            //
            this.DeskewOptions_FlowLayoutPanel.AutoSize = true;
            this.DeskewOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DeskewOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DeskewOptions_FlowLayoutPanel.Controls.Add(this.Deskew_CheckBox);
            this.DeskewOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeskewOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 637);
            this.DeskewOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.DeskewOptions_FlowLayoutPanel.Name = "DeskewOptions_FlowLayoutPanel";
            this.DeskewOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
            this.DeskewOptions_FlowLayoutPanel.TabIndex = 4;
            this.DeskewOptions_FlowLayoutPanel.WrapContents = false;
            this.DeskewOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.DeskewOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // Deskew_CheckBox
            //
            this.Deskew_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.Deskew_CheckBox.AutoSize = true;
            this.Deskew_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.Deskew_CheckBox.Name = "Deskew_CheckBox";
            this.Deskew_CheckBox.Size = new System.Drawing.Size(70, 19);
            this.Deskew_CheckBox.TabIndex = 7;
            this.Deskew_CheckBox.Text = "Deskew";
            this.Main_ToolTip.SetToolTip(this.Deskew_CheckBox, "Deskew the zone");
            this.Deskew_CheckBox.UseVisualStyleBackColor = true;
            //
            // ShearOptions_FlowLayoutPanel
            //
            this.ShearOptions_FlowLayoutPanel.AutoSize = true;
            this.ShearOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ShearOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ShearOptions_FlowLayoutPanel.Controls.Add(this.ShearAngle_Label);
            this.ShearOptions_FlowLayoutPanel.Controls.Add(this.ShearAngle_TextBox);
            this.ShearOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ShearOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 670);
            this.ShearOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.ShearOptions_FlowLayoutPanel.Name = "ShearOptions_FlowLayoutPanel";
            this.ShearOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.ShearOptions_FlowLayoutPanel.TabIndex = 5;
            this.ShearOptions_FlowLayoutPanel.WrapContents = false;
            this.ShearOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.ShearOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            //
            // ShearAngle_Label
            //
            this.ShearAngle_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ShearAngle_Label.AutoSize = true;
            this.ShearAngle_Label.Location = new System.Drawing.Point(3, 6);
            this.ShearAngle_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.ShearAngle_Label.Name = "ShearAngle_Label";
            this.ShearAngle_Label.Size = new System.Drawing.Size(130, 15);
            this.ShearAngle_Label.TabIndex = 11;
            this.ShearAngle_Label.Text = "Shear Angle (degrees)";
            //
            // ShearAngle_TextBox
            //
            this.ShearAngle_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.ShearAngle_TextBox.Location = new System.Drawing.Point(134, 3);
            this.ShearAngle_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.ShearAngle_TextBox.Name = "ShearAngle_TextBox";
            this.ShearAngle_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ShearAngle_TextBox.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.ShearAngle_TextBox, "Shear angle in degrees (e.g 5, -5 or 0 = disabled). Special case use only.");
            this.ShearAngle_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ShearAngle_TextBox_KeyPress);
            //
            // ResetEnhancementOrder_Button
            //
            this.ResetEnhancementOrder_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ResetEnhancementOrder_Button.AutoSize = true;
            this.ResetEnhancementOrder_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ResetEnhancementOrder_Button.Location = new System.Drawing.Point(684, 79);
            this.ResetEnhancementOrder_Button.MinimumSize = new System.Drawing.Size(32, 32);
            this.ResetEnhancementOrder_Button.Name = "ResetEnhancementOrder_Button";
            this.ResetEnhancementOrder_Button.Size = new System.Drawing.Size(83, 32);
            this.ResetEnhancementOrder_Button.TabIndex = 5;
            this.ResetEnhancementOrder_Button.Text = "Reset Order";
            this.Main_ToolTip.SetToolTip(this.ResetEnhancementOrder_Button, "Resets the enhancement order to defaults");
            this.ResetEnhancementOrder_Button.UseVisualStyleBackColor = true;
            this.ResetEnhancementOrder_Button.Click += new System.EventHandler(this.ResetEnhancementOrder_Button_Click);
            //
            // MoveEnhancementDown_Button
            //
            this.MoveEnhancementDown_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.MoveEnhancementDown_Button.AutoSize = true;
            this.MoveEnhancementDown_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MoveEnhancementDown_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown16;
            this.MoveEnhancementDown_Button.Location = new System.Drawing.Point(684, 41);
            this.MoveEnhancementDown_Button.MaximumSize = new System.Drawing.Size(32, 32);
            this.MoveEnhancementDown_Button.MinimumSize = new System.Drawing.Size(32, 32);
            this.MoveEnhancementDown_Button.Name = "MoveEnhancementDown_Button";
            this.MoveEnhancementDown_Button.Size = new System.Drawing.Size(32, 32);
            this.MoveEnhancementDown_Button.TabIndex = 4;
            this.MoveEnhancementDown_Button.UseVisualStyleBackColor = true;
            this.MoveEnhancementDown_Button.Click += new System.EventHandler(this.MoveEnhancementDown_Button_Click);
            //
            // Zone_TabPage
            //
            this.Zone_TabPage.AutoScroll = true;
            this.Zone_TabPage.Controls.Add(this.Zone_TableLayoutPanel);
            this.Zone_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Zone_TabPage.Name = "Zone_TabPage";
            this.Zone_TabPage.Size = new System.Drawing.Size(782, 565);
            this.Zone_TabPage.TabIndex = 2;
            this.Zone_TabPage.Text = "Zone";
            this.Zone_TabPage.UseVisualStyleBackColor = true;
            //
            // Zone_TableLayoutPanel
            //
            this.Zone_TableLayoutPanel.AutoSize = true;
            this.Zone_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Zone_TableLayoutPanel.ColumnCount = 1;
            this.Zone_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Zone_TableLayoutPanel.Controls.Add(this.ZoneOutput_GroupBox, 0, 1);
            this.Zone_TableLayoutPanel.Controls.Add(this.ZoneLocation_GroupBox, 0, 0);
            this.Zone_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Zone_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Zone_TableLayoutPanel.Name = "Zone_TableLayoutPanel";
            this.Zone_TableLayoutPanel.RowCount = 1;
            this.Zone_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Zone_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Zone_TableLayoutPanel.Size = new System.Drawing.Size(782, 565);
            this.Zone_TableLayoutPanel.TabIndex = 0;
            //
            // ZoneOutput_GroupBox
            //
            this.ZoneOutput_GroupBox.AutoSize = true;
            this.ZoneOutput_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneOutput_GroupBox.Controls.Add(this.ZoneOutput_TableLayoutPanel);
            this.ZoneOutput_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneOutput_GroupBox.Location = new System.Drawing.Point(3, 269);
            this.ZoneOutput_GroupBox.Name = "ZoneOutput_GroupBox";
            this.ZoneOutput_GroupBox.Size = new System.Drawing.Size(776, 293);
            this.ZoneOutput_GroupBox.TabIndex = 5;
            this.ZoneOutput_GroupBox.TabStop = false;
            this.ZoneOutput_GroupBox.Text = "Zone Output";
            //
            // ZoneOutput_TableLayoutPanel
            //
            this.ZoneOutput_TableLayoutPanel.AutoScroll = true;
            this.ZoneOutput_TableLayoutPanel.AutoSize = true;
            this.ZoneOutput_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneOutput_TableLayoutPanel.ColumnCount = 2;
            this.ZoneOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ZoneOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.BlackoutOn1stOutputFile_CheckBox, 0, 0);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.BlackoutOn2ndOutputFile_CheckBox, 1, 0);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.OutputAsSeparateImage_CheckBox, 0, 1);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.FieldImageOutputSettings_TableLayoutPanel, 0, 2);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.OutputImage1_FlowLayoutPanel, 0, 3);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.OutputImage2_FlowLayoutPanel, 0, 5);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.OutputImage3_FlowLayoutPanel, 0, 6);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.OutputImage4_FlowLayoutPanel, 0, 7);
            this.ZoneOutput_TableLayoutPanel.Controls.Add(this.ZoneImageOutputPath_FlowLayoutPanel, 0, 4);
            this.ZoneOutput_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneOutput_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ZoneOutput_TableLayoutPanel.Name = "ZoneOutput_TableLayoutPanel";
            this.ZoneOutput_TableLayoutPanel.RowCount = 8;
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ZoneOutput_TableLayoutPanel.Size = new System.Drawing.Size(770, 273);
            this.ZoneOutput_TableLayoutPanel.TabIndex = 3;
            //
            // BlackoutOn1stOutputFile_CheckBox
            //
            this.BlackoutOn1stOutputFile_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.BlackoutOn1stOutputFile_CheckBox.AutoSize = true;
            this.BlackoutOn1stOutputFile_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.BlackoutOn1stOutputFile_CheckBox.Name = "BlackoutOn1stOutputFile_CheckBox";
            this.BlackoutOn1stOutputFile_CheckBox.Size = new System.Drawing.Size(204, 19);
            this.BlackoutOn1stOutputFile_CheckBox.TabIndex = 0;
            this.BlackoutOn1stOutputFile_CheckBox.Text = "Blackout Zone On 1st Output File";
            this.Main_ToolTip.SetToolTip(this.BlackoutOn1stOutputFile_CheckBox, "Blackout this zone on 1st output file");
            this.BlackoutOn1stOutputFile_CheckBox.UseVisualStyleBackColor = true;
            //
            // BlackoutOn2ndOutputFile_CheckBox
            //
            this.BlackoutOn2ndOutputFile_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.BlackoutOn2ndOutputFile_CheckBox.AutoSize = true;
            this.BlackoutOn2ndOutputFile_CheckBox.Location = new System.Drawing.Point(213, 3);
            this.BlackoutOn2ndOutputFile_CheckBox.Name = "BlackoutOn2ndOutputFile_CheckBox";
            this.BlackoutOn2ndOutputFile_CheckBox.Size = new System.Drawing.Size(209, 19);
            this.BlackoutOn2ndOutputFile_CheckBox.TabIndex = 1;
            this.BlackoutOn2ndOutputFile_CheckBox.Text = "Blackout Zone On 2nd Output File";
            this.Main_ToolTip.SetToolTip(this.BlackoutOn2ndOutputFile_CheckBox, "Blackout this zone on 2nd output file");
            this.BlackoutOn2ndOutputFile_CheckBox.UseVisualStyleBackColor = true;
            //
            // OutputAsSeparateImage_CheckBox
            //
            this.OutputAsSeparateImage_CheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.OutputAsSeparateImage_CheckBox.AutoSize = true;
            this.OutputAsSeparateImage_CheckBox.Location = new System.Drawing.Point(3, 28);
            this.OutputAsSeparateImage_CheckBox.Name = "OutputAsSeparateImage_CheckBox";
            this.OutputAsSeparateImage_CheckBox.Size = new System.Drawing.Size(169, 19);
            this.OutputAsSeparateImage_CheckBox.TabIndex = 2;
            this.OutputAsSeparateImage_CheckBox.Text = "Output As Separate Image";
            this.Main_ToolTip.SetToolTip(this.OutputAsSeparateImage_CheckBox, "Output this zone area as a separate image file");
            this.OutputAsSeparateImage_CheckBox.UseVisualStyleBackColor = true;
            this.OutputAsSeparateImage_CheckBox.CheckedChanged += new System.EventHandler(this.OutputAsSeparateImage_CheckBox_CheckedChanged);
            //
            // FieldImageOutputSettings_TableLayoutPanel
            //
            this.FieldImageOutputSettings_TableLayoutPanel.AutoSize = true;
            this.FieldImageOutputSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FieldImageOutputSettings_TableLayoutPanel.ColumnCount = 2;
            this.ZoneOutput_TableLayoutPanel.SetColumnSpan(this.FieldImageOutputSettings_TableLayoutPanel, 2);
            this.FieldImageOutputSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FieldImageOutputSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FieldImageOutputSettings_TableLayoutPanel.Controls.Add(this.FileName_TableLayoutPanel, 0, 0);
            this.FieldImageOutputSettings_TableLayoutPanel.Controls.Add(this.OutputFileName_TableLayoutPanel, 0, 1);
            this.FieldImageOutputSettings_TableLayoutPanel.Controls.Add(this.SecondaryViewerSettings_TableLayoutPanel, 0, 3);
            this.FieldImageOutputSettings_TableLayoutPanel.Location = new System.Drawing.Point(10, 50);
            this.FieldImageOutputSettings_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.FieldImageOutputSettings_TableLayoutPanel.Name = "FieldImageOutputSettings_TableLayoutPanel";
            this.FieldImageOutputSettings_TableLayoutPanel.RowCount = 4;
            this.FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FieldImageOutputSettings_TableLayoutPanel.Size = new System.Drawing.Size(10, 0);
            this.FieldImageOutputSettings_TableLayoutPanel.TabIndex = 16;
            //
            // FileName_TableLayoutPanel
            //
            this.FileName_TableLayoutPanel.AutoSize = true;
            this.FileName_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FileName_TableLayoutPanel.ColumnCount = 4;
            this.FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(this.FileName_TableLayoutPanel, 2);
            this.FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FileName_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FileName_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.FileName_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.FileName_TableLayoutPanel.Name = "FileName_TableLayoutPanel";
            this.FileName_TableLayoutPanel.RowCount = 1;
            this.FileName_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FileName_TableLayoutPanel.Size = new System.Drawing.Size(10, 1);
            this.FileName_TableLayoutPanel.TabIndex = 19;
            //
            // OutputFileName_TableLayoutPanel
            //
            this.OutputFileName_TableLayoutPanel.AutoSize = true;
            this.OutputFileName_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OutputFileName_TableLayoutPanel.ColumnCount = 4;
            this.FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(this.OutputFileName_TableLayoutPanel, 2);
            this.OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.OutputFileName_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.OutputFileName_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.OutputFileName_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.OutputFileName_TableLayoutPanel.Name = "OutputFileName_TableLayoutPanel";
            this.OutputFileName_TableLayoutPanel.RowCount = 1;
            this.OutputFileName_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.OutputFileName_TableLayoutPanel.Size = new System.Drawing.Size(10, 0);
            this.OutputFileName_TableLayoutPanel.TabIndex = 20;
            //
            // SecondaryViewerSettings_TableLayoutPanel
            //
            this.SecondaryViewerSettings_TableLayoutPanel.AutoSize = true;
            this.SecondaryViewerSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SecondaryViewerSettings_TableLayoutPanel.ColumnCount = 2;
            this.FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(this.SecondaryViewerSettings_TableLayoutPanel, 2);
            this.SecondaryViewerSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SecondaryViewerSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SecondaryViewerSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SecondaryViewerSettings_TableLayoutPanel.Location = new System.Drawing.Point(10, 0);
            this.SecondaryViewerSettings_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.SecondaryViewerSettings_TableLayoutPanel.Name = "SecondaryViewerSettings_TableLayoutPanel";
            this.SecondaryViewerSettings_TableLayoutPanel.RowCount = 2;
            this.SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.SecondaryViewerSettings_TableLayoutPanel.Size = new System.Drawing.Size(1, 1);
            this.SecondaryViewerSettings_TableLayoutPanel.TabIndex = 18;
            //
            // OutputImage1_FlowLayoutPanel
            //
            this.OutputImage1_FlowLayoutPanel.AutoSize = true;
            this.OutputImage1_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneOutput_TableLayoutPanel.SetColumnSpan(this.OutputImage1_FlowLayoutPanel, 2);
            this.OutputImage1_FlowLayoutPanel.Controls.Add(this.FieldImageMinSizeInBytes_Label);
            this.OutputImage1_FlowLayoutPanel.Controls.Add(this.FieldImageMinSizeInBytes_TextBox);
            this.OutputImage1_FlowLayoutPanel.Controls.Add(this.FieldImageOutputType_Label);
            this.OutputImage1_FlowLayoutPanel.Controls.Add(this.FieldImageOutputType_ComboBox);
            this.OutputImage1_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OutputImage1_FlowLayoutPanel.Location = new System.Drawing.Point(27, 53);
            this.OutputImage1_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            this.OutputImage1_FlowLayoutPanel.Name = "OutputImage1_FlowLayoutPanel";
            this.OutputImage1_FlowLayoutPanel.Size = new System.Drawing.Size(740, 29);
            this.OutputImage1_FlowLayoutPanel.TabIndex = 17;
            this.OutputImage1_FlowLayoutPanel.WrapContents = false;
            //
            // FieldImageMinSizeInBytes_Label
            //
            this.FieldImageMinSizeInBytes_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.FieldImageMinSizeInBytes_Label.AutoSize = true;
            this.FieldImageMinSizeInBytes_Label.Enabled = false;
            this.FieldImageMinSizeInBytes_Label.Location = new System.Drawing.Point(3, 7);
            this.FieldImageMinSizeInBytes_Label.Margin = new System.Windows.Forms.Padding(3);
            this.FieldImageMinSizeInBytes_Label.Name = "FieldImageMinSizeInBytes_Label";
            this.FieldImageMinSizeInBytes_Label.Size = new System.Drawing.Size(225, 15);
            this.FieldImageMinSizeInBytes_Label.TabIndex = 15;
            this.FieldImageMinSizeInBytes_Label.Text = "Skip If Image Size In Bytes Is Less Than:";
            //
            // FieldImageMinSizeInBytes_TextBox
            //
            this.FieldImageMinSizeInBytes_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.FieldImageMinSizeInBytes_TextBox.Enabled = false;
            this.FieldImageMinSizeInBytes_TextBox.Location = new System.Drawing.Point(234, 4);
            this.FieldImageMinSizeInBytes_TextBox.Name = "FieldImageMinSizeInBytes_TextBox";
            this.FieldImageMinSizeInBytes_TextBox.Size = new System.Drawing.Size(90, 21);
            this.FieldImageMinSizeInBytes_TextBox.TabIndex = 16;
            this.Main_ToolTip.SetToolTip(this.FieldImageMinSizeInBytes_TextBox, "Specify the minimum file size in bytes for the zone image, or leave as 0 to ignor" +
            "e. If the image is smaller the specified size it will not be saved.");
            this.FieldImageMinSizeInBytes_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FieldImageMinSizeInBytes_TextBox_KeyPress);
            this.FieldImageMinSizeInBytes_TextBox.Leave += new System.EventHandler(this.FieldImageMinSizeInBytes_TextBox_Leave);
            //
            // FieldImageOutputType_Label
            //
            this.FieldImageOutputType_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.FieldImageOutputType_Label.AutoSize = true;
            this.FieldImageOutputType_Label.Enabled = false;
            this.FieldImageOutputType_Label.Location = new System.Drawing.Point(330, 7);
            this.FieldImageOutputType_Label.Margin = new System.Windows.Forms.Padding(3);
            this.FieldImageOutputType_Label.Name = "FieldImageOutputType_Label";
            this.FieldImageOutputType_Label.Size = new System.Drawing.Size(75, 15);
            this.FieldImageOutputType_Label.TabIndex = 13;
            this.FieldImageOutputType_Label.Text = "Output Type:";
            //
            // FieldImageOutputType_ComboBox
            //
            this.FieldImageOutputType_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.FieldImageOutputType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FieldImageOutputType_ComboBox.Enabled = false;
            this.FieldImageOutputType_ComboBox.FormattingEnabled = true;
            this.FieldImageOutputType_ComboBox.Location = new System.Drawing.Point(411, 3);
            this.FieldImageOutputType_ComboBox.MinimumSize = new System.Drawing.Size(90, 0);
            this.FieldImageOutputType_ComboBox.Name = "FieldImageOutputType_ComboBox";
            this.FieldImageOutputType_ComboBox.Size = new System.Drawing.Size(90, 23);
            this.FieldImageOutputType_ComboBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.FieldImageOutputType_ComboBox, "Select the field image filetype format (bmp, gif,jpg, tif or pdf)");
            //
            // OutputImage2_FlowLayoutPanel
            //
            this.OutputImage2_FlowLayoutPanel.AutoSize = true;
            this.OutputImage2_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneOutput_TableLayoutPanel.SetColumnSpan(this.OutputImage2_FlowLayoutPanel, 2);
            this.OutputImage2_FlowLayoutPanel.Controls.Add(this.FieldImageFileName_Label);
            this.OutputImage2_FlowLayoutPanel.Controls.Add(this.FieldImageFileName_ComboBox);
            this.OutputImage2_FlowLayoutPanel.Controls.Add(this.FieldImageCustomFileName_TextBox);
            this.OutputImage2_FlowLayoutPanel.Controls.Add(this.FieldImageCustomFileName_ComboBox);
            this.OutputImage2_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OutputImage2_FlowLayoutPanel.Location = new System.Drawing.Point(27, 124);
            this.OutputImage2_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            this.OutputImage2_FlowLayoutPanel.Name = "OutputImage2_FlowLayoutPanel";
            this.OutputImage2_FlowLayoutPanel.Size = new System.Drawing.Size(740, 29);
            this.OutputImage2_FlowLayoutPanel.TabIndex = 18;
            this.OutputImage2_FlowLayoutPanel.WrapContents = false;
            //
            // FieldImageFileName_Label
            //
            this.FieldImageFileName_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.FieldImageFileName_Label.AutoSize = true;
            this.FieldImageFileName_Label.Enabled = false;
            this.FieldImageFileName_Label.Location = new System.Drawing.Point(3, 7);
            this.FieldImageFileName_Label.Name = "FieldImageFileName_Label";
            this.FieldImageFileName_Label.Size = new System.Drawing.Size(67, 15);
            this.FieldImageFileName_Label.TabIndex = 4;
            this.FieldImageFileName_Label.Text = "File Name:";
            //
            // FieldImageFileName_ComboBox
            //
            this.FieldImageFileName_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.FieldImageFileName_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FieldImageFileName_ComboBox.Enabled = false;
            this.FieldImageFileName_ComboBox.FormattingEnabled = true;
            this.FieldImageFileName_ComboBox.Location = new System.Drawing.Point(76, 3);
            this.FieldImageFileName_ComboBox.MinimumSize = new System.Drawing.Size(180, 0);
            this.FieldImageFileName_ComboBox.Name = "FieldImageFileName_ComboBox";
            this.FieldImageFileName_ComboBox.Size = new System.Drawing.Size(180, 23);
            this.FieldImageFileName_ComboBox.TabIndex = 5;
            this.Main_ToolTip.SetToolTip(this.FieldImageFileName_ComboBox, "Select a field value to be used to name this field image (none = use document nam" +
            "e + field number e.g. 123456_z1.bmp)");
        }
    }
}
