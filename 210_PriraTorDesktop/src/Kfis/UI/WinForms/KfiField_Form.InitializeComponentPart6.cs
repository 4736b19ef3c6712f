using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiField_Form
    {
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.

        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiField_Form));
            this.Height_Label.Name = "Height_Label";
            this.Height_Label.Size = new System.Drawing.Size(46, 15);
            this.Height_Label.TabIndex = 18;
            this.Height_Label.Text = "Height:";
            // 
            // Height_TextBox
            // 
            this.Height_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Height_TextBox.Enabled = false;
            this.Height_TextBox.Location = new System.Drawing.Point(319, 28);
            this.Height_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.Height_TextBox.Name = "Height_TextBox";
            this.Height_TextBox.Size = new System.Drawing.Size(63, 21);
            this.Height_TextBox.TabIndex = 19;
            this.Main_ToolTip.SetToolTip(this.Height_TextBox, "The typical height (in pixels) of a comb mark");
            this.Height_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Height_TextBox_KeyPress);
            // 
            // LineRemovalOptions_FlowLayoutPanel
            // 
            this.LineRemovalOptions_FlowLayoutPanel.AutoSize = true;
            this.LineRemovalOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LineRemovalOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.PerformBoxLineRemoval_CheckBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveHLinesMinLength_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveHLinesMinLength_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveVLinesMinLength_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveVLinesMinLength_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxThickness_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxThickness_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.LineMaxGap_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxGap_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_Label);
            this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_TextBox);
            this.LineRemovalOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LineRemovalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 272);
            this.LineRemovalOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.LineRemovalOptions_FlowLayoutPanel.Name = "LineRemovalOptions_FlowLayoutPanel";
            this.LineRemovalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 108);
            this.LineRemovalOptions_FlowLayoutPanel.TabIndex = 3;
            this.LineRemovalOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.LineRemovalOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            // 
            // PerformBoxLineRemoval_CheckBox
            // 
            this.PerformBoxLineRemoval_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.RemoveHLinesMinLength_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.RemoveVLinesMinLength_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.RemoveLinesMaxThickness_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.RemoveLinesMaxGap_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.RemoveLinesCharacterRepairSize_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RemoveLinesCharacterRepairSize_TextBox.Enabled = false;
            this.RemoveLinesCharacterRepairSize_TextBox.Location = new System.Drawing.Point(145, 82);
            this.RemoveLinesCharacterRepairSize_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.RemoveLinesCharacterRepairSize_TextBox.Name = "RemoveLinesCharacterRepairSize_TextBox";
            this.RemoveLinesCharacterRepairSize_TextBox.Size = new System.Drawing.Size(63, 21);
            this.RemoveLinesCharacterRepairSize_TextBox.TabIndex = 14;
            this.Main_ToolTip.SetToolTip(this.RemoveLinesCharacterRepairSize_TextBox, "Enter the character repair size in pixels (between 1 to 100) to apply after line" +
        " removal, or leave as -1 to calculate the value based on the minimum horizontal " +
        "line length");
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
            this.RemoveLinesMinimumAspectRatio_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ResizeOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 386);
            this.ResizeOptions_FlowLayoutPanel.Name = "ResizeOptions_FlowLayoutPanel";
            this.ResizeOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.ResizeOptions_FlowLayoutPanel.TabIndex = 4;
            this.ResizeOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.ResizeOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            // 
            // ResizeHorizontally_Label
            // 
            this.ResizeHorizontally_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ResizeHorizontally_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ResizeVertically_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ResizeVertically_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResizeVertically_TextBox.Location = new System.Drawing.Point(291, 3);
            this.ResizeVertically_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.ResizeVertically_TextBox.Name = "ResizeVertically_TextBox";
            this.ResizeVertically_TextBox.Size = new System.Drawing.Size(40, 21);
            this.ResizeVertically_TextBox.TabIndex = 16;
            this.Main_ToolTip.SetToolTip(this.ResizeVertically_TextBox, "Vertically resize the zone by this percentage factor (0 = disabled)");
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
            this.NegateOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 421);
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
            this.NegateZoneImage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NegateZoneImage_Label.AutoSize = true;
            this.NegateZoneImage_Label.Location = new System.Drawing.Point(3, 7);
            this.NegateZoneImage_Label.Name = "NegateZoneImage_Label";
            this.NegateZoneImage_Label.Size = new System.Drawing.Size(50, 15);
            this.NegateZoneImage_Label.TabIndex = 0;
            this.NegateZoneImage_Label.Text = "Negate:";
            // 
            // NegateZoneImage_ComboBox
            // 
            this.NegateZoneImage_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.DotMatrixOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 458);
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
            this.DotMatrix_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.SmoothOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 491);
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
            this.Smooth_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.DynamicThickenThinOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 524);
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
            this.ThickenOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 557);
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
            this.Thicken_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ThickenValues_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ThinOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 592);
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
            this.Thin_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ThinValues_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ThinValues_TextBox.Enabled = false;
            this.ThinValues_TextBox.Location = new System.Drawing.Point(57, 3);
            this.ThinValues_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.ThinValues_TextBox.Name = "ThinValues_TextBox";
            this.ThinValues_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ThinValues_TextBox.TabIndex = 3;
            this.Main_ToolTip.SetToolTip(this.ThinValues_TextBox, "Enter optional separate pixel values for Horizontal and Vertical thinning (e.g.1,1" +
        "). Should not exceed 10,10");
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
            this.DespeckleOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 627);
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
            this.Despeckle_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.Despeckle_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.Pixels_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.DeskewOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 662);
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
            this.Deskew_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ShearOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 695);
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
            this.ShearAngle_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.ShearAngle_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ShearAngle_TextBox.Location = new System.Drawing.Point(134, 3);
            this.ShearAngle_TextBox.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.ShearAngle_TextBox.Name = "ShearAngle_TextBox";
            this.ShearAngle_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ShearAngle_TextBox.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.ShearAngle_TextBox, "Shear angle in degrees (e.g 5, -5 or 0 = disabled). Special case use only.");
            this.ShearAngle_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ShearAngle_TextBox_KeyPress);
            // 
            // AdjustBrightness_FlowLayoutPanel
            // 
            this.AdjustBrightness_FlowLayoutPanel.AutoSize = true;
            this.AdjustBrightness_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AdjustBrightness_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AdjustBrightness_FlowLayoutPanel.Controls.Add(this.AdjustBrightness_Label);
            this.AdjustBrightness_FlowLayoutPanel.Controls.Add(this.AdjustBrightness_NumericUpDown);
            this.AdjustBrightness_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdjustBrightness_FlowLayoutPanel.Location = new System.Drawing.Point(3, 730);
            this.AdjustBrightness_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.AdjustBrightness_FlowLayoutPanel.Name = "AdjustBrightness_FlowLayoutPanel";
            this.AdjustBrightness_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.AdjustBrightness_FlowLayoutPanel.TabIndex = 18;
            this.AdjustBrightness_FlowLayoutPanel.WrapContents = false;
            this.AdjustBrightness_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.AdjustBrightness_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            // 
            // AdjustBrightness_Label
            // 
            this.AdjustBrightness_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AdjustBrightness_Label.AutoSize = true;
            this.AdjustBrightness_Label.Location = new System.Drawing.Point(3, 6);
            this.AdjustBrightness_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.AdjustBrightness_Label.Name = "AdjustBrightness_Label";
            this.AdjustBrightness_Label.Size = new System.Drawing.Size(101, 15);
            this.AdjustBrightness_Label.TabIndex = 11;
            this.AdjustBrightness_Label.Text = "Adjust Brightness";
            // 
            // AdjustBrightness_NumericUpDown
            // 
            this.AdjustBrightness_NumericUpDown.Location = new System.Drawing.Point(107, 3);
            this.AdjustBrightness_NumericUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.AdjustBrightness_NumericUpDown.Name = "AdjustBrightness_NumericUpDown";
            this.AdjustBrightness_NumericUpDown.Size = new System.Drawing.Size(102, 21);
            this.AdjustBrightness_NumericUpDown.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.AdjustBrightness_NumericUpDown, "Adjust the brightness levels between -100 and 100 (positive values lighten the i" +
        "mage and negative value darken the image)");
            // 
            // AdjustColourLevels_FlowLayoutPanel
            // 
            this.AdjustColourLevels_FlowLayoutPanel.AutoSize = true;
            this.AdjustColourLevels_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AdjustColourLevels_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.AdjustRed_Label);
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.Red_NumericUpDown);
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.Green_Label);
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.Green_NumericUpDown);
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.Blue_Label);
            this.AdjustColourLevels_FlowLayoutPanel.Controls.Add(this.Blue_NumericUpDown);
            this.AdjustColourLevels_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdjustColourLevels_FlowLayoutPanel.Location = new System.Drawing.Point(3, 765);
            this.AdjustColourLevels_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
            this.AdjustColourLevels_FlowLayoutPanel.Name = "AdjustColourLevels_FlowLayoutPanel";
            this.AdjustColourLevels_FlowLayoutPanel.Size = new System.Drawing.Size(500, 29);
            this.AdjustColourLevels_FlowLayoutPanel.TabIndex = 19;
            this.AdjustColourLevels_FlowLayoutPanel.WrapContents = false;
            this.AdjustColourLevels_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
            this.AdjustColourLevels_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);
            // 
            // AdjustRed_Label
            // 
            this.AdjustRed_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.AdjustRed_Label.AutoSize = true;
            this.AdjustRed_Label.Location = new System.Drawing.Point(3, 6);
            this.AdjustRed_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.AdjustRed_Label.Name = "AdjustRed_Label";
            this.AdjustRed_Label.Size = new System.Drawing.Size(66, 15);
            this.AdjustRed_Label.TabIndex = 11;
            this.AdjustRed_Label.Text = "Adjust Red";
            // 
            // Red_NumericUpDown
            // 
            this.Red_NumericUpDown.Location = new System.Drawing.Point(72, 3);
            this.Red_NumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.Red_NumericUpDown.Minimum = new decimal(new int[] {
            255,
            0,
            0,
            -2147483648});
            this.Red_NumericUpDown.Name = "Red_NumericUpDown";
            this.Red_NumericUpDown.Size = new System.Drawing.Size(102, 21);
            this.Red_NumericUpDown.TabIndex = 12;
            this.Main_ToolTip.SetToolTip(this.Red_NumericUpDown, "Adjust the level of Red between -255 and 255 (positive deepens the colour and neg" +
        "ative numbers remove the colour)");
            // 
            // Green_Label
            // 
            this.Green_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Green_Label.AutoSize = true;
            this.Green_Label.Location = new System.Drawing.Point(180, 6);
            this.Green_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.Green_Label.Name = "Green_Label";
        }
    }
}
