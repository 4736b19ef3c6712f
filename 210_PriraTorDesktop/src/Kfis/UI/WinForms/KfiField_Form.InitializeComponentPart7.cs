namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form
    {
    void InitializeComponentPart7()
        {
            Green_Label.Size = new System.Drawing.Size(41, 15);
            Green_Label.TabIndex = 13;
            Green_Label.Text = "Green";
            Green_NumericUpDown.Location = new System.Drawing.Point(224, 3);
            Green_NumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Green_NumericUpDown.Minimum = new decimal(new int[] {
            255,
            0,
            0,
            -2147483648});
            Green_NumericUpDown.Name = "Green_NumericUpDown";
            Green_NumericUpDown.Size = new System.Drawing.Size(102, 21);
            Green_NumericUpDown.TabIndex = 14;
            Main_ToolTip.SetToolTip(Green_NumericUpDown, "Adjust the level of Green between -255 and 255 (positive deepens the colour and " +
                    "negative numbers remove the colour)");
            Blue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Blue_Label.AutoSize = true;
            Blue_Label.Location = new System.Drawing.Point(332, 6);
            Blue_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            Blue_Label.Name = "Blue_Label";
            Blue_Label.Size = new System.Drawing.Size(32, 15);
            Blue_Label.TabIndex = 15;
            Blue_Label.Text = "Blue";
            Blue_NumericUpDown.Location = new System.Drawing.Point(367, 3);
            Blue_NumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Blue_NumericUpDown.Minimum = new decimal(new int[] {
            255,
            0,
            0,
            -2147483648});
            Blue_NumericUpDown.Name = "Blue_NumericUpDown";
            Blue_NumericUpDown.Size = new System.Drawing.Size(102, 21);
            Blue_NumericUpDown.TabIndex = 16;
            Main_ToolTip.SetToolTip(Blue_NumericUpDown, "Adjust the level of Blue between -255 and 255 (positive deepens the colour and " +
                    "negative numbers remove the colour)");
            // 
            // ResetEnhancementOrder_Button
            // 
            ResetEnhancementOrder_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
            | System.Windows.Forms.AnchorStyles.Left)));
            ResetEnhancementOrder_Button.AutoSize = true;
            ResetEnhancementOrder_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ResetEnhancementOrder_Button.Location = new System.Drawing.Point(684, 79);
            ResetEnhancementOrder_Button.MinimumSize = new System.Drawing.Size(32, 32);
            ResetEnhancementOrder_Button.Name = "ResetEnhancementOrder_Button";
            ResetEnhancementOrder_Button.Size = new System.Drawing.Size(83, 32);
            ResetEnhancementOrder_Button.TabIndex = 5;
            ResetEnhancementOrder_Button.Text = "Reset Order";
            Main_ToolTip.SetToolTip(ResetEnhancementOrder_Button, "Resets the enhancement order to defaults");
            ResetEnhancementOrder_Button.UseVisualStyleBackColor = true;
            ResetEnhancementOrder_Button.Click += new System.EventHandler(ResetEnhancementOrder_Button_Click);
            // 
            // MoveEnhancementDown_Button
            // 
            MoveEnhancementDown_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
            | System.Windows.Forms.AnchorStyles.Left)));
            MoveEnhancementDown_Button.AutoSize = true;
            MoveEnhancementDown_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            MoveEnhancementDown_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown16;
            MoveEnhancementDown_Button.Location = new System.Drawing.Point(684, 41);
            MoveEnhancementDown_Button.MaximumSize = new System.Drawing.Size(32, 32);
            MoveEnhancementDown_Button.MinimumSize = new System.Drawing.Size(32, 32);
            MoveEnhancementDown_Button.Name = "MoveEnhancementDown_Button";
            MoveEnhancementDown_Button.Size = new System.Drawing.Size(32, 32);
            MoveEnhancementDown_Button.TabIndex = 4;
            MoveEnhancementDown_Button.UseVisualStyleBackColor = true;
            MoveEnhancementDown_Button.Click += new System.EventHandler(MoveEnhancementDown_Button_Click);
            // 
            // Zone_TabPage
            // 
            Zone_TabPage.AutoScroll = true;
            Zone_TabPage.Controls.Add(Zone_TableLayoutPanel);
            Zone_TabPage.Location = new System.Drawing.Point(4, 24);
            Zone_TabPage.Name = "Zone_TabPage";
            Zone_TabPage.Size = new System.Drawing.Size(782, 565);
            Zone_TabPage.TabIndex = 2;
            Zone_TabPage.Text = "Zone";
            Zone_TabPage.UseVisualStyleBackColor = true;
            // 
            // Zone_TableLayoutPanel
            // 
            Zone_TableLayoutPanel.AutoSize = true;
            Zone_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Zone_TableLayoutPanel.ColumnCount = 1;
            Zone_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Zone_TableLayoutPanel.Controls.Add(ZoneOutput_GroupBox, 0, 1);
            Zone_TableLayoutPanel.Controls.Add(ZoneLocation_GroupBox, 0, 0);
            Zone_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Zone_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Zone_TableLayoutPanel.Name = "Zone_TableLayoutPanel";
            Zone_TableLayoutPanel.RowCount = 1;
            Zone_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Zone_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Zone_TableLayoutPanel.Size = new System.Drawing.Size(782, 565);
            Zone_TableLayoutPanel.TabIndex = 0;
            // 
            // ZoneOutput_GroupBox
            // 
            ZoneOutput_GroupBox.AutoSize = true;
            ZoneOutput_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_GroupBox.Controls.Add(ZoneOutput_TableLayoutPanel);
            ZoneOutput_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneOutput_GroupBox.Location = new System.Drawing.Point(3, 269);
            ZoneOutput_GroupBox.Name = "ZoneOutput_GroupBox";
            ZoneOutput_GroupBox.Size = new System.Drawing.Size(776, 293);
            ZoneOutput_GroupBox.TabIndex = 5;
            ZoneOutput_GroupBox.TabStop = false;
            ZoneOutput_GroupBox.Text = "Zone Output";
            // 
            // ZoneOutput_TableLayoutPanel
            // 
            ZoneOutput_TableLayoutPanel.AutoScroll = true;
            ZoneOutput_TableLayoutPanel.AutoSize = true;
            ZoneOutput_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.ColumnCount = 2;
            ZoneOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ZoneOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ZoneOutput_TableLayoutPanel.Controls.Add(BlackoutOn1stOutputFile_CheckBox, 0, 0);
            ZoneOutput_TableLayoutPanel.Controls.Add(BlackoutOn2ndOutputFile_CheckBox, 1, 0);
            ZoneOutput_TableLayoutPanel.Controls.Add(OutputAsSeparateImage_CheckBox, 0, 1);
            ZoneOutput_TableLayoutPanel.Controls.Add(FieldImageOutputSettings_TableLayoutPanel, 0, 2);
            ZoneOutput_TableLayoutPanel.Controls.Add(OutputImage1_FlowLayoutPanel, 0, 3);
            ZoneOutput_TableLayoutPanel.Controls.Add(OutputImage2_FlowLayoutPanel, 0, 5);
            ZoneOutput_TableLayoutPanel.Controls.Add(OutputImage3_FlowLayoutPanel, 0, 6);
            ZoneOutput_TableLayoutPanel.Controls.Add(OutputImage4_FlowLayoutPanel, 0, 7);
            ZoneOutput_TableLayoutPanel.Controls.Add(ZoneImageOutputPath_FlowLayoutPanel, 0, 4);
            ZoneOutput_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneOutput_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ZoneOutput_TableLayoutPanel.Name = "ZoneOutput_TableLayoutPanel";
            ZoneOutput_TableLayoutPanel.RowCount = 8;
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            ZoneOutput_TableLayoutPanel.Size = new System.Drawing.Size(770, 273);
            ZoneOutput_TableLayoutPanel.TabIndex = 3;
            // 
            // BlackoutOn1stOutputFile_CheckBox
            // 
            BlackoutOn1stOutputFile_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BlackoutOn1stOutputFile_CheckBox.AutoSize = true;
            BlackoutOn1stOutputFile_CheckBox.Location = new System.Drawing.Point(3, 3);
            BlackoutOn1stOutputFile_CheckBox.Name = "BlackoutOn1stOutputFile_CheckBox";
            BlackoutOn1stOutputFile_CheckBox.Size = new System.Drawing.Size(204, 19);
            BlackoutOn1stOutputFile_CheckBox.TabIndex = 0;
            BlackoutOn1stOutputFile_CheckBox.Text = "Blackout Zone On 1st Output File";
            Main_ToolTip.SetToolTip(BlackoutOn1stOutputFile_CheckBox, "Blackout this zone on 1st output file");
            BlackoutOn1stOutputFile_CheckBox.UseVisualStyleBackColor = true;
            // 
            // BlackoutOn2ndOutputFile_CheckBox
            // 
            BlackoutOn2ndOutputFile_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            BlackoutOn2ndOutputFile_CheckBox.AutoSize = true;
            BlackoutOn2ndOutputFile_CheckBox.Location = new System.Drawing.Point(213, 3);
            BlackoutOn2ndOutputFile_CheckBox.Name = "BlackoutOn2ndOutputFile_CheckBox";
            BlackoutOn2ndOutputFile_CheckBox.Size = new System.Drawing.Size(209, 19);
            BlackoutOn2ndOutputFile_CheckBox.TabIndex = 1;
            BlackoutOn2ndOutputFile_CheckBox.Text = "Blackout Zone On 2nd Output File";
            Main_ToolTip.SetToolTip(BlackoutOn2ndOutputFile_CheckBox, "Blackout this zone on 2nd output file");
            BlackoutOn2ndOutputFile_CheckBox.UseVisualStyleBackColor = true;
            // 
            // OutputAsSeparateImage_CheckBox
            // 
            OutputAsSeparateImage_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OutputAsSeparateImage_CheckBox.AutoSize = true;
            OutputAsSeparateImage_CheckBox.Location = new System.Drawing.Point(3, 28);
            OutputAsSeparateImage_CheckBox.Name = "OutputAsSeparateImage_CheckBox";
            OutputAsSeparateImage_CheckBox.Size = new System.Drawing.Size(169, 19);
            OutputAsSeparateImage_CheckBox.TabIndex = 2;
            OutputAsSeparateImage_CheckBox.Text = "Output As Separate Image";
            Main_ToolTip.SetToolTip(OutputAsSeparateImage_CheckBox, "Output this zone area as a separate image file");
            OutputAsSeparateImage_CheckBox.UseVisualStyleBackColor = true;
            OutputAsSeparateImage_CheckBox.CheckedChanged += new System.EventHandler(OutputAsSeparateImage_CheckBox_CheckedChanged);
            // 
            // FieldImageOutputSettings_TableLayoutPanel
            // 
            FieldImageOutputSettings_TableLayoutPanel.AutoSize = true;
            FieldImageOutputSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FieldImageOutputSettings_TableLayoutPanel.ColumnCount = 2;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(FieldImageOutputSettings_TableLayoutPanel, 2);
            FieldImageOutputSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FieldImageOutputSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldImageOutputSettings_TableLayoutPanel.Controls.Add(FileName_TableLayoutPanel, 0, 0);
            FieldImageOutputSettings_TableLayoutPanel.Controls.Add(OutputFileName_TableLayoutPanel, 0, 1);
            FieldImageOutputSettings_TableLayoutPanel.Controls.Add(SecondaryViewerSettings_TableLayoutPanel, 0, 3);
            FieldImageOutputSettings_TableLayoutPanel.Location = new System.Drawing.Point(10, 50);
            FieldImageOutputSettings_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            FieldImageOutputSettings_TableLayoutPanel.Name = "FieldImageOutputSettings_TableLayoutPanel";
            FieldImageOutputSettings_TableLayoutPanel.RowCount = 4;
            FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldImageOutputSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldImageOutputSettings_TableLayoutPanel.Size = new System.Drawing.Size(10, 0);
            FieldImageOutputSettings_TableLayoutPanel.TabIndex = 16;
            // 
            // FileName_TableLayoutPanel
            // 
            FileName_TableLayoutPanel.AutoSize = true;
            FileName_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FileName_TableLayoutPanel.ColumnCount = 4;
            FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(FileName_TableLayoutPanel, 2);
            FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            FileName_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FileName_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            FileName_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            FileName_TableLayoutPanel.Name = "FileName_TableLayoutPanel";
            FileName_TableLayoutPanel.RowCount = 1;
            FileName_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FileName_TableLayoutPanel.Size = new System.Drawing.Size(10, 1);
            FileName_TableLayoutPanel.TabIndex = 19;
            // 
            // OutputFileName_TableLayoutPanel
            // 
            OutputFileName_TableLayoutPanel.AutoSize = true;
            OutputFileName_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OutputFileName_TableLayoutPanel.ColumnCount = 4;
            FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(OutputFileName_TableLayoutPanel, 2);
            OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            OutputFileName_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            OutputFileName_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            OutputFileName_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            OutputFileName_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            OutputFileName_TableLayoutPanel.Name = "OutputFileName_TableLayoutPanel";
            OutputFileName_TableLayoutPanel.RowCount = 1;
            OutputFileName_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            OutputFileName_TableLayoutPanel.Size = new System.Drawing.Size(10, 0);
            OutputFileName_TableLayoutPanel.TabIndex = 20;
            // 
            // SecondaryViewerSettings_TableLayoutPanel
            // 
            SecondaryViewerSettings_TableLayoutPanel.AutoSize = true;
            SecondaryViewerSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            SecondaryViewerSettings_TableLayoutPanel.ColumnCount = 2;
            FieldImageOutputSettings_TableLayoutPanel.SetColumnSpan(SecondaryViewerSettings_TableLayoutPanel, 2);
            SecondaryViewerSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            SecondaryViewerSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            SecondaryViewerSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            SecondaryViewerSettings_TableLayoutPanel.Location = new System.Drawing.Point(10, 0);
            SecondaryViewerSettings_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            SecondaryViewerSettings_TableLayoutPanel.Name = "SecondaryViewerSettings_TableLayoutPanel";
            SecondaryViewerSettings_TableLayoutPanel.RowCount = 2;
            SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SecondaryViewerSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            SecondaryViewerSettings_TableLayoutPanel.Size = new System.Drawing.Size(1, 1);
            SecondaryViewerSettings_TableLayoutPanel.TabIndex = 18;
            // 
            // OutputImage1_FlowLayoutPanel
            // 
            OutputImage1_FlowLayoutPanel.AutoSize = true;
            OutputImage1_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(OutputImage1_FlowLayoutPanel, 2);
            OutputImage1_FlowLayoutPanel.Controls.Add(FieldImageMinSizeInBytes_Label);
            OutputImage1_FlowLayoutPanel.Controls.Add(FieldImageMinSizeInBytes_TextBox);
            OutputImage1_FlowLayoutPanel.Controls.Add(FieldImageOutputType_Label);
            OutputImage1_FlowLayoutPanel.Controls.Add(FieldImageOutputType_ComboBox);
            OutputImage1_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            OutputImage1_FlowLayoutPanel.Location = new System.Drawing.Point(27, 53);
            OutputImage1_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            OutputImage1_FlowLayoutPanel.Name = "OutputImage1_FlowLayoutPanel";
            OutputImage1_FlowLayoutPanel.Size = new System.Drawing.Size(740, 29);
            OutputImage1_FlowLayoutPanel.TabIndex = 17;
            OutputImage1_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldImageMinSizeInBytes_Label
            // 
            FieldImageMinSizeInBytes_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageMinSizeInBytes_Label.AutoSize = true;
            FieldImageMinSizeInBytes_Label.Enabled = false;
            FieldImageMinSizeInBytes_Label.Location = new System.Drawing.Point(3, 7);
            FieldImageMinSizeInBytes_Label.Margin = new System.Windows.Forms.Padding(3);
            FieldImageMinSizeInBytes_Label.Name = "FieldImageMinSizeInBytes_Label";
            FieldImageMinSizeInBytes_Label.Size = new System.Drawing.Size(225, 15);
            FieldImageMinSizeInBytes_Label.TabIndex = 15;
            FieldImageMinSizeInBytes_Label.Text = "Skip If Image Size In Bytes Is Less Than:";
            // 
            // FieldImageMinSizeInBytes_TextBox
            // 
            FieldImageMinSizeInBytes_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageMinSizeInBytes_TextBox.Enabled = false;
            FieldImageMinSizeInBytes_TextBox.Location = new System.Drawing.Point(234, 4);
            FieldImageMinSizeInBytes_TextBox.Name = "FieldImageMinSizeInBytes_TextBox";
            FieldImageMinSizeInBytes_TextBox.Size = new System.Drawing.Size(90, 21);
            FieldImageMinSizeInBytes_TextBox.TabIndex = 16;
            Main_ToolTip.SetToolTip(FieldImageMinSizeInBytes_TextBox, "Specify the minimum file size in bytes for the zone image, or leave as 0 to ignor" +
                    "e. If the image is smaller the specified size it will not be saved.");
            FieldImageMinSizeInBytes_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(FieldImageMinSizeInBytes_TextBox_KeyPress);
            FieldImageMinSizeInBytes_TextBox.Leave += new System.EventHandler(FieldImageMinSizeInBytes_TextBox_Leave);
            // 
            // FieldImageOutputType_Label
            // 
            FieldImageOutputType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageOutputType_Label.AutoSize = true;
            FieldImageOutputType_Label.Enabled = false;
            FieldImageOutputType_Label.Location = new System.Drawing.Point(330, 7);
            FieldImageOutputType_Label.Margin = new System.Windows.Forms.Padding(3);
            FieldImageOutputType_Label.Name = "FieldImageOutputType_Label";
            FieldImageOutputType_Label.Size = new System.Drawing.Size(75, 15);
            FieldImageOutputType_Label.TabIndex = 13;
            FieldImageOutputType_Label.Text = "Output Type:";
            // 
            // FieldImageOutputType_ComboBox
            // 
            FieldImageOutputType_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageOutputType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            FieldImageOutputType_ComboBox.Enabled = false;
            FieldImageOutputType_ComboBox.FormattingEnabled = true;
            FieldImageOutputType_ComboBox.Location = new System.Drawing.Point(411, 3);
            FieldImageOutputType_ComboBox.MinimumSize = new System.Drawing.Size(90, 0);
            FieldImageOutputType_ComboBox.Name = "FieldImageOutputType_ComboBox";
            FieldImageOutputType_ComboBox.Size = new System.Drawing.Size(90, 23);
            FieldImageOutputType_ComboBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(FieldImageOutputType_ComboBox, "Select the field image filetype format (bmp, gif,jpg, tif or pdf)");
            // 
            // OutputImage2_FlowLayoutPanel
            // 
            OutputImage2_FlowLayoutPanel.AutoSize = true;
            OutputImage2_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(OutputImage2_FlowLayoutPanel, 2);
            OutputImage2_FlowLayoutPanel.Controls.Add(FieldImageFileName_Label);
            OutputImage2_FlowLayoutPanel.Controls.Add(FieldImageFileName_ComboBox);
            OutputImage2_FlowLayoutPanel.Controls.Add(FieldImageCustomFileName_TextBox);
            OutputImage2_FlowLayoutPanel.Controls.Add(FieldImageCustomFileName_ComboBox);
            OutputImage2_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            OutputImage2_FlowLayoutPanel.Location = new System.Drawing.Point(27, 124);
            OutputImage2_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            OutputImage2_FlowLayoutPanel.Name = "OutputImage2_FlowLayoutPanel";
            OutputImage2_FlowLayoutPanel.Size = new System.Drawing.Size(740, 29);
            OutputImage2_FlowLayoutPanel.TabIndex = 18;
            OutputImage2_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldImageFileName_Label
            // 
            FieldImageFileName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageFileName_Label.AutoSize = true;
            FieldImageFileName_Label.Enabled = false;
            FieldImageFileName_Label.Location = new System.Drawing.Point(3, 7);
            FieldImageFileName_Label.Name = "FieldImageFileName_Label";
            FieldImageFileName_Label.Size = new System.Drawing.Size(67, 15);
            FieldImageFileName_Label.TabIndex = 4;
            FieldImageFileName_Label.Text = "File Name:";
            // 
            // FieldImageFileName_ComboBox
            // 
            FieldImageFileName_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            FieldImageFileName_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            FieldImageFileName_ComboBox.Enabled = false;
            FieldImageFileName_ComboBox.FormattingEnabled = true;
            FieldImageFileName_ComboBox.Location = new System.Drawing.Point(76, 3);
            FieldImageFileName_ComboBox.MinimumSize = new System.Drawing.Size(180, 0);
            FieldImageFileName_ComboBox.Name = "FieldImageFileName_ComboBox";
            FieldImageFileName_ComboBox.Size = new System.Drawing.Size(180, 23);
            FieldImageFileName_ComboBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(FieldImageFileName_ComboBox, "Select a field value to be used to name this field image (none = use document na" +
                    "me + field number e.g. 123456_z1.bmp)");
            FieldImageFileName_ComboBox.SelectedIndexChanged += new System.EventHandler(FieldImageFileName_ComboBox_SelectedIndexChanged);
            // 
            // FieldImageCustomFileName_TextBox
            // 
            FieldImageCustomFileName_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageCustomFileName_TextBox.Enabled = false;
            FieldImageCustomFileName_TextBox.Location = new System.Drawing.Point(262, 4);
            FieldImageCustomFileName_TextBox.Name = "FieldImageCustomFileName_TextBox";
            FieldImageCustomFileName_TextBox.Size = new System.Drawing.Size(257, 21);
            FieldImageCustomFileName_TextBox.TabIndex = 12;
            Main_ToolTip.SetToolTip(FieldImageCustomFileName_TextBox, "Enter the custom file name to be used for this zone image, or leave blank to use" +
                    " the default naming.");
            // 
            // FieldImageCustomFileName_ComboBox
            // 
            FieldImageCustomFileName_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldImageCustomFileName_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            FieldImageCustomFileName_ComboBox.Enabled = false;
            FieldImageCustomFileName_ComboBox.FormattingEnabled = true;
            FieldImageCustomFileName_ComboBox.Location = new System.Drawing.Point(525, 3);
            FieldImageCustomFileName_ComboBox.MinimumSize = new System.Drawing.Size(180, 0);
            FieldImageCustomFileName_ComboBox.Name = "FieldImageCustomFileName_ComboBox";
            FieldImageCustomFileName_ComboBox.Size = new System.Drawing.Size(180, 23);
            FieldImageCustomFileName_ComboBox.TabIndex = 14;
            FieldImageCustomFileName_ComboBox.SelectedIndexChanged += new System.EventHandler(FieldImageCustomFileName_ComboBox_SelectedIndexChanged);
            // 
            // OutputImage3_FlowLayoutPanel
            // 
            OutputImage3_FlowLayoutPanel.AutoSize = true;
            OutputImage3_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(OutputImage3_FlowLayoutPanel, 2);
            OutputImage3_FlowLayoutPanel.Controls.Add(EditInSecondaryViewer_CheckBox);
            OutputImage3_FlowLayoutPanel.Controls.Add(ExpandToWholePage_CheckBox);
            OutputImage3_FlowLayoutPanel.Controls.Add(ZoneBorderOffset_Label);
            OutputImage3_FlowLayoutPanel.Controls.Add(ZoneBorderOffset_TextBox);
            OutputImage3_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            OutputImage3_FlowLayoutPanel.Location = new System.Drawing.Point(27, 159);
            OutputImage3_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            OutputImage3_FlowLayoutPanel.Name = "OutputImage3_FlowLayoutPanel";
            OutputImage3_FlowLayoutPanel.Size = new System.Drawing.Size(740, 27);
            OutputImage3_FlowLayoutPanel.TabIndex = 19;
            // 
            // EditInSecondaryViewer_CheckBox
            // 
            EditInSecondaryViewer_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            EditInSecondaryViewer_CheckBox.AutoSize = true;
            EditInSecondaryViewer_CheckBox.Enabled = false;
            EditInSecondaryViewer_CheckBox.Location = new System.Drawing.Point(3, 4);
            EditInSecondaryViewer_CheckBox.Name = "EditInSecondaryViewer_CheckBox";
            EditInSecondaryViewer_CheckBox.Size = new System.Drawing.Size(199, 19);
            EditInSecondaryViewer_CheckBox.TabIndex = 17;
            EditInSecondaryViewer_CheckBox.Text = "Edit Image In Secondary Viewer";
            Main_ToolTip.SetToolTip(EditInSecondaryViewer_CheckBox, "Select this to edit the separate image in a second viewer when the Browse button" +
                    " (F3) is pressed");
            EditInSecondaryViewer_CheckBox.UseVisualStyleBackColor = true;
            EditInSecondaryViewer_CheckBox.CheckedChanged += new System.EventHandler(EditInSecondaryViewer_CheckBox_CheckedChanged);
            // 
            // ExpandToWholePage_CheckBox
            // 
            ExpandToWholePage_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExpandToWholePage_CheckBox.AutoSize = true;
            ExpandToWholePage_CheckBox.Enabled = false;
            ExpandToWholePage_CheckBox.Location = new System.Drawing.Point(208, 4);
            ExpandToWholePage_CheckBox.Name = "ExpandToWholePage_CheckBox";
            ExpandToWholePage_CheckBox.Size = new System.Drawing.Size(252, 19);
            ExpandToWholePage_CheckBox.TabIndex = 7;
            ExpandToWholePage_CheckBox.Text = "Expand Zone Image Area To Whole Page";
            Main_ToolTip.SetToolTip(ExpandToWholePage_CheckBox, "Expands zone image area to whole page");
            ExpandToWholePage_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ZoneBorderOffset_Label
            // 
            ZoneBorderOffset_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ZoneBorderOffset_Label.AutoSize = true;
            ZoneBorderOffset_Label.Enabled = false;
            ZoneBorderOffset_Label.Location = new System.Drawing.Point(466, 6);
            ZoneBorderOffset_Label.Name = "ZoneBorderOffset_Label";
            ZoneBorderOffset_Label.Size = new System.Drawing.Size(112, 15);
            ZoneBorderOffset_Label.TabIndex = 10;
            ZoneBorderOffset_Label.Text = "Zone Border Offset:";
            // 
            // ZoneBorderOffset_TextBox
            // 
            ZoneBorderOffset_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ZoneBorderOffset_TextBox.Enabled = false;
            ZoneBorderOffset_TextBox.Location = new System.Drawing.Point(584, 3);
            ZoneBorderOffset_TextBox.Name = "ZoneBorderOffset_TextBox";
            ZoneBorderOffset_TextBox.Size = new System.Drawing.Size(50, 21);
            ZoneBorderOffset_TextBox.TabIndex = 13;
            Main_ToolTip.SetToolTip(ZoneBorderOffset_TextBox, "Enter the number of pixels to offset the zone border by when displaying it in the" +
                    " second viewer. Value < 0 makes zone larger; 0 = Disabled = 0; Value > 0 makes " +
                    "zone smaller.");
            ZoneBorderOffset_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ZoneBorderOffset_TextBox_KeyPress);
            ZoneBorderOffset_TextBox.Leave += new System.EventHandler(ZoneBorderOffset_TextBox_Leave);
            // 
            // OutputImage4_FlowLayoutPanel
            // 
            OutputImage4_FlowLayoutPanel.AutoSize = true;
            OutputImage4_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(OutputImage4_FlowLayoutPanel, 2);
            OutputImage4_FlowLayoutPanel.Controls.Add(ViewerCaption_Label);
            OutputImage4_FlowLayoutPanel.Controls.Add(ViewerCaption_TextBox);
            OutputImage4_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            OutputImage4_FlowLayoutPanel.Location = new System.Drawing.Point(27, 192);
            OutputImage4_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            OutputImage4_FlowLayoutPanel.Name = "OutputImage4_FlowLayoutPanel";
            OutputImage4_FlowLayoutPanel.Size = new System.Drawing.Size(740, 78);
            OutputImage4_FlowLayoutPanel.TabIndex = 20;
            OutputImage4_FlowLayoutPanel.WrapContents = false;
            // 
            // ViewerCaption_Label
            // 
            ViewerCaption_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ViewerCaption_Label.AutoSize = true;
            ViewerCaption_Label.Enabled = false;
            ViewerCaption_Label.Location = new System.Drawing.Point(0, 6);
            ViewerCaption_Label.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            ViewerCaption_Label.Name = "ViewerCaption_Label";
            ViewerCaption_Label.Size = new System.Drawing.Size(153, 15);
            ViewerCaption_Label.TabIndex = 8;
            ViewerCaption_Label.Text = "Secondary Viewer Caption:";
            // 
            // ViewerCaption_TextBox
            // 
            ViewerCaption_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ViewerCaption_TextBox.Enabled = false;
            ViewerCaption_TextBox.Location = new System.Drawing.Point(159, 3);
            ViewerCaption_TextBox.Name = "ViewerCaption_TextBox";
            ViewerCaption_TextBox.Size = new System.Drawing.Size(292, 21);
            ViewerCaption_TextBox.TabIndex = 9;
            // 
            // ZoneImageOutputPath_FlowLayoutPanel
            // 
            ZoneImageOutputPath_FlowLayoutPanel.AutoSize = true;
            ZoneImageOutputPath_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneOutput_TableLayoutPanel.SetColumnSpan(ZoneImageOutputPath_FlowLayoutPanel, 2);
            ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(FieldImageOutputPath_Label);
            ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(FieldImageOutputPath_TextBox);
            ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(FieldImageOutputPath_Button);
            ZoneImageOutputPath_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneImageOutputPath_FlowLayoutPanel.Location = new System.Drawing.Point(27, 88);
            ZoneImageOutputPath_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
            ZoneImageOutputPath_FlowLayoutPanel.Name = "ZoneImageOutputPath_FlowLayoutPanel";
            ZoneImageOutputPath_FlowLayoutPanel.Size = new System.Drawing.Size(740, 30);
            ZoneImageOutputPath_FlowLayoutPanel.TabIndex = 21;
            // 
            // FieldImageOutputPath_Label
            // 
            FieldImageOutputPath_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
            FieldImageOutputPath_Label.AutoSize = true;
            FieldImageOutputPath_Label.Location = new System.Drawing.Point(3, 7);
            FieldImageOutputPath_Label.Name = "FieldImageOutputPath_Label";
            FieldImageOutputPath_Label.Size = new System.Drawing.Size(74, 15);
            FieldImageOutputPath_Label.TabIndex = 0;
            FieldImageOutputPath_Label.Text = "Output Path:";
            // 
            // FieldImageOutputPath_TextBox
            // 
            FieldImageOutputPath_TextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            FieldImageOutputPath_TextBox.Location = new System.Drawing.Point(83, 4);
            FieldImageOutputPath_TextBox.Name = "FieldImageOutputPath_TextBox";
            FieldImageOutputPath_TextBox.Size = new System.Drawing.Size(315, 21);
            FieldImageOutputPath_TextBox.TabIndex = 22;
            Main_ToolTip.SetToolTip(FieldImageOutputPath_TextBox, "Enter the output path for this zone image, or leave blank to use the same output " +
                    "path as the document.");
            // 
            // FieldImageOutputPath_Button
            // 
            FieldImageOutputPath_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            FieldImageOutputPath_Button.Location = new System.Drawing.Point(404, 3);
            FieldImageOutputPath_Button.MinimumSize = new System.Drawing.Size(24, 24);
            FieldImageOutputPath_Button.Name = "FieldImageOutputPath_Button";
            FieldImageOutputPath_Button.Size = new System.Drawing.Size(24, 24);
            FieldImageOutputPath_Button.TabIndex = 1;
            FieldImageOutputPath_Button.Text = "...";
            FieldImageOutputPath_Button.UseVisualStyleBackColor = true;
            FieldImageOutputPath_Button.Click += new System.EventHandler(ZoneImageOutputPath_Button_Click);
            // 
            // ZoneLocation_GroupBox
            // 
            ZoneLocation_GroupBox.AutoSize = true;
            ZoneLocation_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneLocation_GroupBox.Controls.Add(ZoneLocation_TableLayoutPanel);
            ZoneLocation_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneLocation_GroupBox.Location = new System.Drawing.Point(3, 3);
            ZoneLocation_GroupBox.Name = "ZoneLocation_GroupBox";
            ZoneLocation_GroupBox.Size = new System.Drawing.Size(776, 260);
            ZoneLocation_GroupBox.TabIndex = 4;
            ZoneLocation_GroupBox.TabStop = false;
            ZoneLocation_GroupBox.Text = "Zone Location";
            // 
            // ZoneLocation_TableLayoutPanel
            // 
            ZoneLocation_TableLayoutPanel.AutoSize = true;
            ZoneLocation_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneLocation_TableLayoutPanel.ColumnCount = 1;
            ZoneLocation_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            ZoneLocation_TableLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 2);
            ZoneLocation_TableLayoutPanel.Controls.Add(ZoneLocation_FlowLayoutPanel, 0, 0);
            ZoneLocation_TableLayoutPanel.Controls.Add(FixedLocation_GroupBox, 0, 1);
            ZoneLocation_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneLocation_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ZoneLocation_TableLayoutPanel.Name = "ZoneLocation_TableLayoutPanel";
            ZoneLocation_TableLayoutPanel.RowCount = 3;
            ZoneLocation_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneLocation_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            ZoneLocation_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            ZoneLocation_TableLayoutPanel.Size = new System.Drawing.Size(770, 240);
            ZoneLocation_TableLayoutPanel.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneLocation_TableLayoutPanel.SetColumnSpan(flowLayoutPanel1, 5);
            flowLayoutPanel1.Controls.Add(OverrideZonePage_Label);
            flowLayoutPanel1.Controls.Add(OverrideZonePage_TextBox);
            flowLayoutPanel1.Controls.Add(SearchToPageNumber_Label);
            flowLayoutPanel1.Controls.Add(SearchToPageNumber_TextBox);
            flowLayoutPanel1.Location = new System.Drawing.Point(3, 210);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(385, 27);
            flowLayoutPanel1.TabIndex = 27;
            flowLayoutPanel1.WrapContents = false;
            // 
            // OverrideZonePage_Label
            // 
            OverrideZonePage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OverrideZonePage_Label.AutoSize = true;
            OverrideZonePage_Label.Location = new System.Drawing.Point(3, 6);
            OverrideZonePage_Label.Name = "OverrideZonePage_Label";
            OverrideZonePage_Label.Size = new System.Drawing.Size(119, 15);
            OverrideZonePage_Label.TabIndex = 17;
            OverrideZonePage_Label.Text = "Override Zone Page:";
            // 
            // OverrideZonePage_TextBox
            // 
            OverrideZonePage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            OverrideZonePage_TextBox.Location = new System.Drawing.Point(128, 3);
            OverrideZonePage_TextBox.Name = "OverrideZonePage_TextBox";
            OverrideZonePage_TextBox.Size = new System.Drawing.Size(48, 21);
            OverrideZonePage_TextBox.TabIndex = 18;
            Main_ToolTip.SetToolTip(OverrideZonePage_TextBox, "Set the page to override the zone e.g -1 for last page, -2 for 2nd last page, 2 f" +
                    "or page 2, 0 to use the default template page");
            // 
            // SearchToPageNumber_Label
            // 
            SearchToPageNumber_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchToPageNumber_Label.AutoSize = true;
            SearchToPageNumber_Label.Location = new System.Drawing.Point(182, 6);
            SearchToPageNumber_Label.Name = "SearchToPageNumber_Label";
            SearchToPageNumber_Label.Size = new System.Drawing.Size(146, 15);
            SearchToPageNumber_Label.TabIndex = 27;
            SearchToPageNumber_Label.Text = "Search To Page Number:";
            // 
            // SearchToPageNumber_TextBox
            // 
            SearchToPageNumber_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchToPageNumber_TextBox.Location = new System.Drawing.Point(334, 3);
            SearchToPageNumber_TextBox.Name = "SearchToPageNumber_TextBox";
            SearchToPageNumber_TextBox.Size = new System.Drawing.Size(48, 21);
            SearchToPageNumber_TextBox.TabIndex = 28;
            Main_ToolTip.SetToolTip(SearchToPageNumber_TextBox, "Specify the page number to search to from the zone page or override page number " +
                    "when using Discovery, or leave as 0 to disable this functionality.");
            SearchToPageNumber_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(SearchToPageNumber_TextBox_KeyPress);
            // 
            // ZoneLocation_FlowLayoutPanel
            // 
            ZoneLocation_FlowLayoutPanel.AutoSize = true;
            ZoneLocation_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ZoneLocation_FlowLayoutPanel.Controls.Add(FixedCoordinates_RadioButton);
            ZoneLocation_FlowLayoutPanel.Controls.Add(DynamicLocation_RadioButton);
            ZoneLocation_FlowLayoutPanel.Controls.Add(ZoomInOnZone_CheckBox);
            ZoneLocation_FlowLayoutPanel.Controls.Add(DontDisplayBlueRectangle_CheckBox);
            ZoneLocation_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ZoneLocation_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            ZoneLocation_FlowLayoutPanel.Name = "ZoneLocation_FlowLayoutPanel";
            ZoneLocation_FlowLayoutPanel.Size = new System.Drawing.Size(764, 25);
            ZoneLocation_FlowLayoutPanel.TabIndex = 0;
            // 
            // FixedCoordinates_RadioButton
            // 
            FixedCoordinates_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FixedCoordinates_RadioButton.AutoSize = true;
            FixedCoordinates_RadioButton.Location = new System.Drawing.Point(3, 3);
            FixedCoordinates_RadioButton.Name = "FixedCoordinates_RadioButton";
            FixedCoordinates_RadioButton.Size = new System.Drawing.Size(128, 19);
            FixedCoordinates_RadioButton.TabIndex = 0;
            FixedCoordinates_RadioButton.TabStop = true;
            FixedCoordinates_RadioButton.Text = "Fixed Co-ordinates";
            Main_ToolTip.SetToolTip(FixedCoordinates_RadioButton, "Use pre defined field co-ordinates");
            FixedCoordinates_RadioButton.UseVisualStyleBackColor = true;
            FixedCoordinates_RadioButton.CheckedChanged += new System.EventHandler(FixedCoordinates_RadioButton_CheckedChanged);
            // 
            // DynamicLocation_RadioButton
            // 
            DynamicLocation_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DynamicLocation_RadioButton.AutoSize = true;
            DynamicLocation_RadioButton.Location = new System.Drawing.Point(137, 3);
            DynamicLocation_RadioButton.Name = "DynamicLocation_RadioButton";
            DynamicLocation_RadioButton.Size = new System.Drawing.Size(123, 19);
            DynamicLocation_RadioButton.TabIndex = 1;
            DynamicLocation_RadioButton.TabStop = true;
            DynamicLocation_RadioButton.Text = "Dynamic Location";
            Main_ToolTip.SetToolTip(DynamicLocation_RadioButton, "Draw the field during processing");
            DynamicLocation_RadioButton.UseVisualStyleBackColor = true;
            DynamicLocation_RadioButton.CheckedChanged += new System.EventHandler(DynamicLocation_RadioButton_CheckedChanged);
            // 
            // ZoomInOnZone_CheckBox
            // 
            ZoomInOnZone_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ZoomInOnZone_CheckBox.AutoSize = true;
            ZoomInOnZone_CheckBox.Location = new System.Drawing.Point(266, 3);
            ZoomInOnZone_CheckBox.Name = "ZoomInOnZone_CheckBox";
            ZoomInOnZone_CheckBox.Size = new System.Drawing.Size(118, 19);
            ZoomInOnZone_CheckBox.TabIndex = 2;
            ZoomInOnZone_CheckBox.Text = "Zoom in on zone";
            Main_ToolTip.SetToolTip(ZoomInOnZone_CheckBox, "Zoom in on Zone Area");
            ZoomInOnZone_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DontDisplayBlueRectangle_CheckBox
            // 
            DontDisplayBlueRectangle_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DontDisplayBlueRectangle_CheckBox.AutoSize = true;
            DontDisplayBlueRectangle_CheckBox.Location = new System.Drawing.Point(390, 3);
            DontDisplayBlueRectangle_CheckBox.Name = "DontDisplayBlueRectangle_CheckBox";
            DontDisplayBlueRectangle_CheckBox.Size = new System.Drawing.Size(234, 19);
            DontDisplayBlueRectangle_CheckBox.TabIndex = 3;
            DontDisplayBlueRectangle_CheckBox.Text = "Do not display the blue zone rectangle";
            Main_ToolTip.SetToolTip(DontDisplayBlueRectangle_CheckBox, "Do not display the blue zone rectangle to the operator");
            DontDisplayBlueRectangle_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FixedLocation_GroupBox
            // 
            FixedLocation_GroupBox.AutoSize = true;
            FixedLocation_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FixedLocation_GroupBox.Controls.Add(FixedLocation_TableLayoutPanel);
            FixedLocation_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            FixedLocation_GroupBox.Location = new System.Drawing.Point(3, 34);
            FixedLocation_GroupBox.Name = "FixedLocation_GroupBox";
    }
    }
}
