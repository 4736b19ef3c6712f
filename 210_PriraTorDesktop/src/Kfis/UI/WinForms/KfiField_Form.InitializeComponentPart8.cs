using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

partial class KfiField_Form
{
    private void InitializeComponentPart8()
    {
        FixedLocation_GroupBox.Size = new Size(764, 170);
        FixedLocation_GroupBox.TabIndex = 1;
        FixedLocation_GroupBox.TabStop = false;
        FixedLocation_GroupBox.Text = "Fixed Location";
        //
        // FixedLocation_TableLayoutPanel
        //
        FixedLocation_TableLayoutPanel.AutoSize = true;
        FixedLocation_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        FixedLocation_TableLayoutPanel.ColumnCount = 5;
        FixedLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        FixedLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        FixedLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        FixedLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        FixedLocation_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        FixedLocation_TableLayoutPanel.Controls.Add(ZoneReset_Button, 1, 0);
        FixedLocation_TableLayoutPanel.Controls.Add(ZoneDefineZone_Button, 0, 0);
        FixedLocation_TableLayoutPanel.Controls.Add(Page_Label, 2, 0);
        FixedLocation_TableLayoutPanel.Controls.Add(TemplateName_Label, 0, 2);
        FixedLocation_TableLayoutPanel.Controls.Add(OverrideZonePosition_Label, 0, 3);
        FixedLocation_TableLayoutPanel.Controls.Add(OverrideZOnePositioning_FlowLayoutPanel, 0, 4);
        FixedLocation_TableLayoutPanel.Controls.Add(Page_TextBox, 3, 0);
        FixedLocation_TableLayoutPanel.Controls.Add(ZoneLTRB_FlowLayoutPanel, 4, 0);
        FixedLocation_TableLayoutPanel.Controls.Add(Resolution_FlowLayoutPanel, 4, 1);
        FixedLocation_TableLayoutPanel.Dock = DockStyle.Fill;
        FixedLocation_TableLayoutPanel.Location = new Point(3, 17);
        FixedLocation_TableLayoutPanel.Name = "FixedLocation_TableLayoutPanel";
        FixedLocation_TableLayoutPanel.RowCount = 5;
        FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        FixedLocation_TableLayoutPanel.Size = new Size(758, 150);
        FixedLocation_TableLayoutPanel.TabIndex = 0;
        //
        // ZoneReset_Button
        //
        ZoneReset_Button.AutoSize = true;
        ZoneReset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ZoneReset_Button.Location = new Point(104, 3);
        ZoneReset_Button.MinimumSize = new Size(95, 30);
        ZoneReset_Button.Name = "ZoneReset_Button";
        ZoneReset_Button.Size = new Size(95, 30);
        ZoneReset_Button.TabIndex = 1;
        ZoneReset_Button.Text = "Reset";
        Main_ToolTip.SetToolTip(ZoneReset_Button, "Reset zone area pixel co-ordinates to 0");
        ZoneReset_Button.UseVisualStyleBackColor = true;
        ZoneReset_Button.Click += ZoneReset_Button_Click;
        //
        // ZoneDefineZone_Button
        //
        ZoneDefineZone_Button.AutoSize = true;
        ZoneDefineZone_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ZoneDefineZone_Button.Location = new Point(3, 3);
        ZoneDefineZone_Button.MinimumSize = new Size(95, 30);
        ZoneDefineZone_Button.Name = "ZoneDefineZone_Button";
        ZoneDefineZone_Button.Size = new Size(95, 30);
        ZoneDefineZone_Button.TabIndex = 0;
        ZoneDefineZone_Button.Text = "Define Zone";
        Main_ToolTip.SetToolTip(ZoneDefineZone_Button,"Define field zone co-ordinates on the template image (left, top, right, bottom)");
        ZoneDefineZone_Button.UseVisualStyleBackColor = true;
        ZoneDefineZone_Button.Click += ZoneDefineZone_Button_Click;
        //
        // Page_Label
        //
        Page_Label.Anchor = AnchorStyles.Left;
        Page_Label.AutoSize = true;
        Page_Label.Location = new Point(205, 10);
        Page_Label.Name = "Page_Label";
        Page_Label.Size = new Size(39, 15);
        Page_Label.TabIndex = 2;
        Page_Label.Text = "Page:";
        //
        // TemplateName_Label
        //
        TemplateName_Label.Anchor = AnchorStyles.Left;
        TemplateName_Label.BorderStyle = BorderStyle.FixedSingle;
        FixedLocation_TableLayoutPanel.SetColumnSpan(TemplateName_Label, 5);
        TemplateName_Label.Location = new Point(3, 69);
        TemplateName_Label.Name = "TemplateName_Label";
        TemplateName_Label.Size = new Size(719, 31);
        TemplateName_Label.TabIndex = 16;
        TemplateName_Label.Text = "TemplateName_Label";
        Main_ToolTip.SetToolTip(TemplateName_Label, "The current template (if one has been selected)");
        //
        // OverrideZonePosition_Label
        //
        OverrideZonePosition_Label.Anchor = AnchorStyles.Left;
        OverrideZonePosition_Label.AutoSize = true;
        FixedLocation_TableLayoutPanel.SetColumnSpan(OverrideZonePosition_Label, 3);
        OverrideZonePosition_Label.Location = new Point(3, 100);
        OverrideZonePosition_Label.Name = "OverrideZonePosition_Label";
        OverrideZonePosition_Label.Size = new Size(235, 15);
        OverrideZonePosition_Label.TabIndex = 19;
        OverrideZonePosition_Label.Text = "Override the zone position by maintaining:";
        //
        // OverrideZOnePositioning_FlowLayoutPanel
        //
        OverrideZOnePositioning_FlowLayoutPanel.AutoSize = true;
        OverrideZOnePositioning_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        FixedLocation_TableLayoutPanel.SetColumnSpan(OverrideZOnePositioning_FlowLayoutPanel, 5);
        OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(PositionRelativeToCorner_CheckBox);
        OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(PositionRelativeToZone_CheckBox);
        OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(PositionRelativeToZone_ComboBox);
        OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(MoveZoneHorizontally_CheckBox);
        OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(MoveZoneVertically_CheckBox);
        OverrideZOnePositioning_FlowLayoutPanel.Dock = DockStyle.Fill;
        OverrideZOnePositioning_FlowLayoutPanel.Location = new Point(3, 118);
        OverrideZOnePositioning_FlowLayoutPanel.Name = "OverrideZOnePositioning_FlowLayoutPanel";
        OverrideZOnePositioning_FlowLayoutPanel.Size = new Size(752, 29);
        OverrideZOnePositioning_FlowLayoutPanel.TabIndex = 25;
        //
        // PositionRelativeToCorner_CheckBox
        //
        PositionRelativeToCorner_CheckBox.Anchor = AnchorStyles.Left;
        PositionRelativeToCorner_CheckBox.AutoSize = true;
        PositionRelativeToCorner_CheckBox.Location = new Point(20, 5);
        PositionRelativeToCorner_CheckBox.Margin = new Padding(20, 3, 3, 3);
        PositionRelativeToCorner_CheckBox.Name = "PositionRelativeToCorner_CheckBox";
        PositionRelativeToCorner_CheckBox.Size = new Size(197, 19);
        PositionRelativeToCorner_CheckBox.TabIndex = 20;
        PositionRelativeToCorner_CheckBox.Text = "Its position relative to the corner";
        Main_ToolTip.SetToolTip(PositionRelativeToCorner_CheckBox, "Allows for zone position movement due to images being in either portrait or landscape layout");
        PositionRelativeToCorner_CheckBox.UseVisualStyleBackColor = true;
        PositionRelativeToCorner_CheckBox.CheckedChanged += PositionRelativeToCorner_CheckBox_CheckedChanged;
        //
        // PositionRelativeToZone_CheckBox
        //
        PositionRelativeToZone_CheckBox.Anchor = AnchorStyles.Left;
        PositionRelativeToZone_CheckBox.AutoSize = true;
        PositionRelativeToZone_CheckBox.Location = new Point(223, 5);
        PositionRelativeToZone_CheckBox.Name = "PositionRelativeToZone_CheckBox";
        PositionRelativeToZone_CheckBox.Size = new Size(189, 19);
        PositionRelativeToZone_CheckBox.TabIndex = 21;
        PositionRelativeToZone_CheckBox.Text = "Its position relative to the zone";
        Main_ToolTip.SetToolTip(PositionRelativeToZone_CheckBox, "Positions this zone relative to another zone. If that other zone moves this zone follows its movement");
        PositionRelativeToZone_CheckBox.UseVisualStyleBackColor = true;
        PositionRelativeToZone_CheckBox.CheckedChanged += PositionRelativeToZone_CheckBox_CheckedChanged;
        //
        // PositionRelativeToZone_ComboBox
        //
        PositionRelativeToZone_ComboBox.Anchor = AnchorStyles.Left;
        PositionRelativeToZone_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        PositionRelativeToZone_ComboBox.FormattingEnabled = true;
        PositionRelativeToZone_ComboBox.Location = new Point(418, 3);
        PositionRelativeToZone_ComboBox.Name = "PositionRelativeToZone_ComboBox";
        PositionRelativeToZone_ComboBox.Size = new Size(225, 23);
        PositionRelativeToZone_ComboBox.TabIndex = 22;
        Main_ToolTip.SetToolTip(PositionRelativeToZone_ComboBox, "Select a field with zone to move this zone position relative to");
        //
        // MoveZoneHorizontally_CheckBox
        //
        MoveZoneHorizontally_CheckBox.Anchor = AnchorStyles.Right;
        MoveZoneHorizontally_CheckBox.AutoSize = true;
        MoveZoneHorizontally_CheckBox.Enabled = false;
        MoveZoneHorizontally_CheckBox.Location = new Point(649, 7);
        MoveZoneHorizontally_CheckBox.Name = "MoveZoneHorizontally_CheckBox";
        MoveZoneHorizontally_CheckBox.Size = new Size(15, 14);
        MoveZoneHorizontally_CheckBox.TabIndex = 23;
        Main_ToolTip.SetToolTip(MoveZoneHorizontally_CheckBox, "Move zone position direction horizontally");
        MoveZoneHorizontally_CheckBox.UseVisualStyleBackColor = true;
        //
        // MoveZoneVertically_CheckBox
        //
        MoveZoneVertically_CheckBox.Anchor = AnchorStyles.Left;
        MoveZoneVertically_CheckBox.AutoSize = true;
        MoveZoneVertically_CheckBox.Enabled = false;
        MoveZoneVertically_CheckBox.Location = new Point(670, 7);
        MoveZoneVertically_CheckBox.Name = "MoveZoneVertically_CheckBox";
        MoveZoneVertically_CheckBox.Size = new Size(15, 14);
        MoveZoneVertically_CheckBox.TabIndex = 24;
        Main_ToolTip.SetToolTip(MoveZoneVertically_CheckBox, "Move zone position direction vertically");
        MoveZoneVertically_CheckBox.UseVisualStyleBackColor = true;
        //
        // Page_TextBox
        //
        Page_TextBox.Anchor = AnchorStyles.Left;
        Page_TextBox.Location = new Point(250, 7);
        Page_TextBox.Name = "Page_TextBox";
        Page_TextBox.ReadOnly = true;
        Page_TextBox.Size = new Size(48, 21);
        Page_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(Page_TextBox,"Page Number In Image");
        //
        // ZoneLTRB_FlowLayoutPanel
        //
        ZoneLTRB_FlowLayoutPanel.Anchor = AnchorStyles.Left;
        ZoneLTRB_FlowLayoutPanel.AutoSize = true;
        ZoneLTRB_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Left_Label);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Left_TextBox);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Top_Label);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Top_TextBox);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Right_Label);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Right_TextBox);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Bottom_Label);
        ZoneLTRB_FlowLayoutPanel.Controls.Add(Bottom_TextBox);
        ZoneLTRB_FlowLayoutPanel.Location = new Point(304, 4);
        ZoneLTRB_FlowLayoutPanel.Name = "ZoneLTRB_FlowLayoutPanel";
        ZoneLTRB_FlowLayoutPanel.Size = new Size(366, 27);
        ZoneLTRB_FlowLayoutPanel.TabIndex = 27;
        ZoneLTRB_FlowLayoutPanel.WrapContents = false;
        //
        // Left_Label
        //
        Left_Label.Anchor = AnchorStyles.Left;
        Left_Label.AutoSize = true;
        Left_Label.Location = new Point(3, 6);
        Left_Label.Margin = new Padding(3, 0, 0, 0);
        Left_Label.Name = "Left_Label";
        Left_Label.Size = new Size(30, 15);
        Left_Label.TabIndex = 6;
        Left_Label.Text = "Left:";
        //
        // Left_TextBox
        //
        Left_TextBox.Anchor = AnchorStyles.Left;
        Left_TextBox.Location = new Point(33, 3);
        Left_TextBox.Margin = new Padding(0, 3, 3, 3);
        Left_TextBox.Name = "Left_TextBox";
        Left_TextBox.ReadOnly = true;
        Left_TextBox.Size = new Size(50, 21);
        Left_TextBox.TabIndex = 7;
        Main_ToolTip.SetToolTip(Left_TextBox, "Zone left (pixels)");
        //
        // Top_Label
        //
        Top_Label.Anchor = AnchorStyles.Left;
        Top_Label.AutoSize = true;
        Top_Label.Location = new Point(89, 6);
        Top_Label.Margin = new Padding(3, 0, 0, 0);
        Top_Label.Name = "Top_Label";
        Top_Label.Size = new Size(31, 15);
        Top_Label.TabIndex = 4;
        Top_Label.Text = "Top:";
        //
        // Top_TextBox
        //
        Top_TextBox.Location = new Point(120, 3);
        Top_TextBox.Margin = new Padding(0, 3, 3, 3);
        Top_TextBox.Name = "Top_TextBox";
        Top_TextBox.ReadOnly = true;
        Top_TextBox.Size = new Size(50, 21);
        Top_TextBox.TabIndex = 5;
        Main_ToolTip.SetToolTip(Top_TextBox, "Zone top (pixels)");
        //
        // Right_Label
        //
        Right_Label.Anchor = AnchorStyles.Left;
        Right_Label.AutoSize = true;
        Right_Label.Location = new Point(176, 6);
        Right_Label.Margin = new Padding(3, 0, 0, 0);
        Right_Label.Name = "Right_Label";
        Right_Label.Size = new Size(39, 15);
        Right_Label.TabIndex = 10;
        Right_Label.Text = "Right:";
        //
        // Right_TextBox
        //
        Right_TextBox.Anchor = AnchorStyles.Left;
        Right_TextBox.Location = new Point(215, 3);
        Right_TextBox.Margin = new Padding(0, 3, 3, 3);
        Right_TextBox.Name = "Right_TextBox";
        Right_TextBox.ReadOnly = true;
        Right_TextBox.Size = new Size(43, 21);
        Right_TextBox.TabIndex = 11;
        Main_ToolTip.SetToolTip(Right_TextBox, "Zone right (pixels)");
        //
        // Bottom_Label
        //
        Bottom_Label.Anchor = AnchorStyles.Left;
        Bottom_Label.AutoSize = true;
        Bottom_Label.Location = new Point(264, 6);
        Bottom_Label.Margin = new Padding(3, 0, 0, 0);
        Bottom_Label.Name = "Bottom_Label";
        Bottom_Label.Size = new Size(49, 15);
        Bottom_Label.TabIndex = 8;
        Bottom_Label.Text = "Bottom:";
        //
        // Bottom_TextBox
        //
        Bottom_TextBox.Anchor = AnchorStyles.Left;
        Bottom_TextBox.Location = new Point(313, 3);
        Bottom_TextBox.Margin = new Padding(0, 3, 3, 3);
        Bottom_TextBox.Name = "Bottom_TextBox";
        Bottom_TextBox.ReadOnly = true;
        Bottom_TextBox.Size = new Size(50, 21);
        Bottom_TextBox.TabIndex = 9;
        Main_ToolTip.SetToolTip(Bottom_TextBox,"Zone bottom (pixels)");
        //
        // Resolution_FlowLayoutPanel
        //
        Resolution_FlowLayoutPanel.Anchor = AnchorStyles.Left;
        Resolution_FlowLayoutPanel.AutoSize = true;
        Resolution_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Resolution_FlowLayoutPanel.Controls.Add(HR_Label);
        Resolution_FlowLayoutPanel.Controls.Add(HR_TextBox);
        Resolution_FlowLayoutPanel.Controls.Add(VR_Label);
        Resolution_FlowLayoutPanel.Controls.Add(VR_TextBox);
        Resolution_FlowLayoutPanel.Location = new Point(304, 39);
        Resolution_FlowLayoutPanel.Name = "Resolution_FlowLayoutPanel";
        Resolution_FlowLayoutPanel.Size = new Size(164, 27);
        Resolution_FlowLayoutPanel.TabIndex = 28;
        //
        // HR_Label
        //
        HR_Label.Anchor = AnchorStyles.Right;
        HR_Label.AutoSize = true;
        HR_Label.Location = new Point(3, 6);
        HR_Label.Name = "HR_Label";
        HR_Label.Size = new Size(28, 15);
        HR_Label.TabIndex = 12;
        HR_Label.Text = "HR:";
        HR_Label.Visible = false;
        //
        // HR_TextBox
        //
        HR_TextBox.Anchor = AnchorStyles.Left;
        HR_TextBox.Location = new Point(37, 3);
        HR_TextBox.Name = "HR_TextBox";
        HR_TextBox.ReadOnly = true;
        HR_TextBox.Size = new Size(43, 21);
        HR_TextBox.TabIndex = 13;
        Main_ToolTip.SetToolTip(HR_TextBox,"Horizontal Resolution");
        HR_TextBox.Visible = false;
        //
        // VR_Label
        //
        VR_Label.Anchor = AnchorStyles.Right;
        VR_Label.AutoSize = true;
        VR_Label.Location = new Point(86, 6);
        VR_Label.Name = "VR_Label";
        VR_Label.Size = new Size(26, 15);
        VR_Label.TabIndex = 14;
        VR_Label.Text = "VR:";
        VR_Label.Visible = false;
        //
        // VR_TextBox
        //
        VR_TextBox.Anchor = AnchorStyles.Left;
        VR_TextBox.Location = new Point(118, 3);
        VR_TextBox.Name = "VR_TextBox";
        VR_TextBox.ReadOnly = true;
        VR_TextBox.Size = new Size(43, 21);
        VR_TextBox.TabIndex = 15;
        Main_ToolTip.SetToolTip(VR_TextBox,"Vertival Resolution");
        VR_TextBox.Visible = false;
        //
        // Value_TabPage
        //
        Value_TabPage.Controls.Add(ExtractValueFrom_GroupBox);
        Value_TabPage.Location = new Point(4, 24);
        Value_TabPage.Name = "Value_TabPage";
        Value_TabPage.Padding = new Padding(3);
        Value_TabPage.Size = new Size(782, 565);
        Value_TabPage.TabIndex = 1;
        Value_TabPage.Text = "Value";
        Value_TabPage.UseVisualStyleBackColor = true;
        //
        // ExtractValueFrom_GroupBox
        //
        ExtractValueFrom_GroupBox.AutoSize = true;
        ExtractValueFrom_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ExtractValueFrom_GroupBox.Controls.Add(ExtractValue_TableLayoutPanel);
        ExtractValueFrom_GroupBox.Dock = DockStyle.Fill;
        ExtractValueFrom_GroupBox.Location = new Point(3, 3);
        ExtractValueFrom_GroupBox.Name = "ExtractValueFrom_GroupBox";
        ExtractValueFrom_GroupBox.Size = new Size(776, 559);
        ExtractValueFrom_GroupBox.TabIndex = 0;
        ExtractValueFrom_GroupBox.TabStop = false;
        ExtractValueFrom_GroupBox.Text = "Extract Value From";
        //
        // ExtractValue_TableLayoutPanel
        //
        ExtractValue_TableLayoutPanel.AutoSize = true;
        ExtractValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ExtractValue_TableLayoutPanel.ColumnCount = 3;
        ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        
        ExtractValue_TableLayoutPanel.Controls.Add(ProfilingBarcodeValue_GroupBox, 0, 2);
        ExtractValue_TableLayoutPanel.Controls.Add(PreviousFieldValue_GroupBox, 0, 1);
        ExtractValue_TableLayoutPanel.Controls.Add(BrowseForFolder_GroupBox, 2, 1);
        ExtractValue_TableLayoutPanel.Controls.Add(DateTime_GroupBox, 1, 1);
        ExtractValue_TableLayoutPanel.Controls.Add(OtherSource_GroupBox, 0, 0);
        ExtractValue_TableLayoutPanel.Dock = DockStyle.Fill;
        ExtractValue_TableLayoutPanel.Location = new Point(3, 17);
        ExtractValue_TableLayoutPanel.Name = "ExtractValue_TableLayoutPanel";
        ExtractValue_TableLayoutPanel.RowCount = 3;
        ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ExtractValue_TableLayoutPanel.Size = new Size(770, 539);
        ExtractValue_TableLayoutPanel.TabIndex = 5;
        //
        // ProfilingBarcodeValue_GroupBox
        //
        ProfilingBarcodeValue_GroupBox.AutoSize = true;
        ProfilingBarcodeValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ExtractValue_TableLayoutPanel.SetColumnSpan(ProfilingBarcodeValue_GroupBox, 3);
        ProfilingBarcodeValue_GroupBox.Controls.Add(ProfilingBarcodeValue_TableLayoutPanel);
        ProfilingBarcodeValue_GroupBox.Dock = DockStyle.Fill;
        ProfilingBarcodeValue_GroupBox.Location = new Point(3, 345);
        ProfilingBarcodeValue_GroupBox.Name = "ProfilingBarcodeValue_GroupBox";
        ProfilingBarcodeValue_GroupBox.Size = new Size(764, 191);
        ProfilingBarcodeValue_GroupBox.TabIndex = 4;
        ProfilingBarcodeValue_GroupBox.TabStop = false;
        ProfilingBarcodeValue_GroupBox.Text = "Profiling Barcode Value";
        //
        // ProfilingBarcodeValue_TableLayoutPanel
        //
        ProfilingBarcodeValue_TableLayoutPanel.AutoSize = true;
        ProfilingBarcodeValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ProfilingBarcodeValue_TableLayoutPanel.ColumnCount = 2;
        ProfilingBarcodeValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ProfilingBarcodeValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ProfilingBarcodeValue_TableLayoutPanel.Controls.Add(ProfilingBatches_FlowLayoutPanel, 1, 0);
        ProfilingBarcodeValue_TableLayoutPanel.Controls.Add(ProfilingBarcodes_FlowLayoutPanel, 0, 0);
        ProfilingBarcodeValue_TableLayoutPanel.Dock = DockStyle.Fill;
        ProfilingBarcodeValue_TableLayoutPanel.Location = new Point(3, 17);
        ProfilingBarcodeValue_TableLayoutPanel.Name = "ProfilingBarcodeValue_TableLayoutPanel";
        ProfilingBarcodeValue_TableLayoutPanel.RowCount = 1;
        ProfilingBarcodeValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        ProfilingBarcodeValue_TableLayoutPanel.Size = new Size(758, 171);
        ProfilingBarcodeValue_TableLayoutPanel.TabIndex = 2;
        //
        // ProfilingBatches_FlowLayoutPanel
        //
        ProfilingBatches_FlowLayoutPanel.AutoSize = true;
        ProfilingBatches_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ProfilingBatches_FlowLayoutPanel.Controls.Add(Batch1Barcode2_CheckBox);
        ProfilingBatches_FlowLayoutPanel.Controls.Add(Batch1Barcode1_CheckBox);
        ProfilingBatches_FlowLayoutPanel.Dock = DockStyle.Fill;
        ProfilingBatches_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        ProfilingBatches_FlowLayoutPanel.Location = new Point(421, 3);
        ProfilingBatches_FlowLayoutPanel.Name = "ProfilingBatches_FlowLayoutPanel";
        ProfilingBatches_FlowLayoutPanel.Size = new Size(334, 165);
        ProfilingBatches_FlowLayoutPanel.TabIndex = 1;
        ProfilingBatches_FlowLayoutPanel.WrapContents = false;
        //
        // Batch1Barcode2_CheckBox
        //
        Batch1Barcode2_CheckBox.AutoSize = true;
        Batch1Barcode2_CheckBox.Location = new Point(256, 3);
        Batch1Barcode2_CheckBox.Name = "Batch1Barcode2_CheckBox";
        Batch1Barcode2_CheckBox.Size = new Size(75, 19);
        Batch1Barcode2_CheckBox.TabIndex = 1;
        Batch1Barcode2_CheckBox.Text = "Batch (2)";
        Main_ToolTip.SetToolTip(Batch1Barcode2_CheckBox,"Use the batch (1) barcode value #2 as the field value");
        Batch1Barcode2_CheckBox.UseVisualStyleBackColor = true;
        Batch1Barcode2_CheckBox.CheckedChanged += Batch1Barcode2_CheckBox_CheckedChanged;
        //
        // Batch1Barcode1_CheckBox
        //
        Batch1Barcode1_CheckBox.AutoSize = true;
        Batch1Barcode1_CheckBox.Location = new Point(175, 3);
        Batch1Barcode1_CheckBox.Name = "Batch1Barcode1_CheckBox";
        Batch1Barcode1_CheckBox.Size = new Size(75, 19);
        Batch1Barcode1_CheckBox.TabIndex = 0;
        Batch1Barcode1_CheckBox.Text = "Batch (1)";
        Main_ToolTip.SetToolTip(Batch1Barcode1_CheckBox,"Use the batch (1) barcode value #1 as the field value");
        Batch1Barcode1_CheckBox.UseVisualStyleBackColor = true;
        Batch1Barcode1_CheckBox.CheckedChanged += Batch1Barcode1_CheckBox_CheckedChanged;
        //
        // ProfilingBarcodes_FlowLayoutPanel
        //
        ProfilingBarcodes_FlowLayoutPanel.AutoSize = true;
        ProfilingBarcodes_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ProfilingBarcodes_FlowLayoutPanel.Controls.Add(Barcode1Value1_CheckBox);
        ProfilingBarcodes_FlowLayoutPanel.Controls.Add(Barcode1Value2_CheckBox);
        ProfilingBarcodes_FlowLayoutPanel.Controls.Add(Barcode2Value1_CheckBox);
        ProfilingBarcodes_FlowLayoutPanel.Controls.Add(Barcode2Value2_CheckBox);
        ProfilingBarcodes_FlowLayoutPanel.Dock = DockStyle.Fill;
        ProfilingBarcodes_FlowLayoutPanel.Location = new Point(3, 3);
        ProfilingBarcodes_FlowLayoutPanel.Name = "ProfilingBarcodes_FlowLayoutPanel";
        ProfilingBarcodes_FlowLayoutPanel.Size = new Size(412, 165);
        ProfilingBarcodes_FlowLayoutPanel.TabIndex = 0;
        ProfilingBarcodes_FlowLayoutPanel.WrapContents = false;
        //
        // Barcode1Value1_CheckBox
        //
        Barcode1Value1_CheckBox.AutoSize = true;
        Barcode1Value1_CheckBox.Location = new Point(3, 3);
        Barcode1Value1_CheckBox.Name = "Barcode1Value1_CheckBox";
        Barcode1Value1_CheckBox.Size = new Size(97, 19);
        Barcode1Value1_CheckBox.TabIndex = 0;
        Barcode1Value1_CheckBox.Text = "Barcode1 (1)";
        Main_ToolTip.SetToolTip(Barcode1Value1_CheckBox,"Use the document (1) barcode value #1 as the field value");
        Barcode1Value1_CheckBox.UseVisualStyleBackColor = true;
        Barcode1Value1_CheckBox.CheckedChanged += Doc1Barcode1_CheckBox_CheckedChanged;
        //
        // Barcode1Value2_CheckBox
        //
        Barcode1Value2_CheckBox.AutoSize = true;
        Barcode1Value2_CheckBox.Location = new Point(106, 3);
        Barcode1Value2_CheckBox.Name = "Barcode1Value2_CheckBox";
        Barcode1Value2_CheckBox.Size = new Size(97, 19);
        Barcode1Value2_CheckBox.TabIndex = 1;
        Barcode1Value2_CheckBox.Text = "Barcode1 (2)";
        Main_ToolTip.SetToolTip(Barcode1Value2_CheckBox,"Use the document (1) barcode value #2 as the field value");
        Barcode1Value2_CheckBox.UseVisualStyleBackColor = true;
        Barcode1Value2_CheckBox.CheckedChanged += Doc1Barcode2_CheckBox_CheckedChanged;
        //
        // Barcode2Value1_CheckBox
        //
        Barcode2Value1_CheckBox.AutoSize = true;
        Barcode2Value1_CheckBox.Location = new Point(209, 3);
        Barcode2Value1_CheckBox.Name = "Barcode2Value1_CheckBox";
        Barcode2Value1_CheckBox.Size = new Size(97, 19);
        Barcode2Value1_CheckBox.TabIndex = 2;
        Barcode2Value1_CheckBox.Text = "Barcode2 (1)";
        Main_ToolTip.SetToolTip(Barcode2Value1_CheckBox,"Use the document (2) barcode value #1 as the field value");
        Barcode2Value1_CheckBox.UseVisualStyleBackColor = true;
        Barcode2Value1_CheckBox.CheckedChanged += Doc2Barcode1_CheckBox_CheckedChanged;
        //
        // Barcode2Value2_CheckBox
        //
        Barcode2Value2_CheckBox.AutoSize = true;
        Barcode2Value2_CheckBox.Location = new Point(312, 3);
        Barcode2Value2_CheckBox.Name = "Barcode2Value2_CheckBox";
        Barcode2Value2_CheckBox.Size = new Size(97, 19);
        Barcode2Value2_CheckBox.TabIndex = 3;
        Barcode2Value2_CheckBox.Text = "Barcode2 (2)";
        Main_ToolTip.SetToolTip(Barcode2Value2_CheckBox,"Use the document (2)  barcode value #2 as the field value");
        Barcode2Value2_CheckBox.UseVisualStyleBackColor = true;
        Barcode2Value2_CheckBox.CheckedChanged += Doc2Barcode2_CheckBox_CheckedChanged;
        //
        // PreviousFieldValue_GroupBox
        //
        PreviousFieldValue_GroupBox.AutoSize = true;
        PreviousFieldValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        PreviousFieldValue_GroupBox.Controls.Add(PreviousFieldValue_TableLayoutPanel);
        PreviousFieldValue_GroupBox.Dock = DockStyle.Fill;
        PreviousFieldValue_GroupBox.Location = new Point(3, 261);
        PreviousFieldValue_GroupBox.Name = "PreviousFieldValue_GroupBox";
        PreviousFieldValue_GroupBox.Size = new Size(490, 78);
        PreviousFieldValue_GroupBox.TabIndex = 1;
        PreviousFieldValue_GroupBox.TabStop = false;
        PreviousFieldValue_GroupBox.Text = "Previous Field Value";
        //
        // PreviousFieldValue_TableLayoutPanel
        //
        PreviousFieldValue_TableLayoutPanel.AutoSize = true;
        PreviousFieldValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        PreviousFieldValue_TableLayoutPanel.ColumnCount = 3;
        PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 474F));
        PreviousFieldValue_TableLayoutPanel.Controls.Add(IncrementFromField_ComboBox, 2, 1);
        PreviousFieldValue_TableLayoutPanel.Controls.Add(ReusePreviousValue_CheckBox, 0, 0);
        PreviousFieldValue_TableLayoutPanel.Controls.Add(IncrementItBy_Label, 0, 1);
        PreviousFieldValue_TableLayoutPanel.Controls.Add(IncrementItBy_TextBox, 1, 1);
        PreviousFieldValue_TableLayoutPanel.Dock = DockStyle.Fill;
        PreviousFieldValue_TableLayoutPanel.Location = new Point(3, 17);
        PreviousFieldValue_TableLayoutPanel.Name = "PreviousFieldValue_TableLayoutPanel";
        PreviousFieldValue_TableLayoutPanel.RowCount = 2;
        PreviousFieldValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        PreviousFieldValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        PreviousFieldValue_TableLayoutPanel.Size = new Size(484, 58);
        PreviousFieldValue_TableLayoutPanel.TabIndex = 0;
        //
        // IncrementFromField_ComboBox
        //
        IncrementFromField_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        IncrementFromField_ComboBox.Enabled = false;
        IncrementFromField_ComboBox.FormattingEnabled = true;
        IncrementFromField_ComboBox.Location = new Point(156, 32);
        IncrementFromField_ComboBox.Name = "IncrementFromField_ComboBox";
        IncrementFromField_ComboBox.Size = new Size(254, 23);
        IncrementFromField_ComboBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(IncrementFromField_ComboBox,"Select an item to add to the previous value");
        //
        // ReusePreviousValue_CheckBox
        //
        ReusePreviousValue_CheckBox.Anchor = AnchorStyles.Left;
        ReusePreviousValue_CheckBox.AutoSize = true;
        PreviousFieldValue_TableLayoutPanel.SetColumnSpan(ReusePreviousValue_CheckBox, 3);
        ReusePreviousValue_CheckBox.Location = new Point(3, 5);
        ReusePreviousValue_CheckBox.Name = "ReusePreviousValue_CheckBox";
        ReusePreviousValue_CheckBox.Size = new Size(146, 19);
        ReusePreviousValue_CheckBox.TabIndex = 0;
        ReusePreviousValue_CheckBox.Text = "Reuse Previous Value";
        Main_ToolTip.SetToolTip(ReusePreviousValue_CheckBox,"Reuse the field value entered on the previous image");
        ReusePreviousValue_CheckBox.UseVisualStyleBackColor = true;
        ReusePreviousValue_CheckBox.CheckedChanged += ReusePreviousValue_CheckBox_CheckedChanged;
        //
        // IncrementItBy_Label
        //
        IncrementItBy_Label.Anchor = AnchorStyles.Left;
        IncrementItBy_Label.AutoSize = true;
        IncrementItBy_Label.Enabled = false;
        IncrementItBy_Label.Location = new Point(3, 36);
        IncrementItBy_Label.Name = "IncrementItBy_Label";
        IncrementItBy_Label.Size = new Size(90, 15);
        IncrementItBy_Label.TabIndex = 1;
        IncrementItBy_Label.Text = "Increment It By:";
        //
        // IncrementItBy_TextBox
        //
        IncrementItBy_TextBox.Anchor = AnchorStyles.Left;
        IncrementItBy_TextBox.Enabled = false;
        IncrementItBy_TextBox.Location = new Point(99, 33);
        IncrementItBy_TextBox.Name = "IncrementItBy_TextBox";
        IncrementItBy_TextBox.Size = new Size(51, 21);
        IncrementItBy_TextBox.TabIndex = 2;
        Main_ToolTip.SetToolTip(IncrementItBy_TextBox,"Enter a numeric value to increment by e.g. -1, 1,2 (0 = disabled)");
        IncrementItBy_TextBox.KeyPress += IncrementItBy_TextBox_KeyPress;
        //
        // BrowseForFolder_GroupBox
        //
        BrowseForFolder_GroupBox.AutoSize = true;
        BrowseForFolder_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BrowseForFolder_GroupBox.Controls.Add(BrowseForFolder_FlowLayoutPanel);
        BrowseForFolder_GroupBox.Dock = DockStyle.Fill;
        BrowseForFolder_GroupBox.Location = new Point(614, 261);
        BrowseForFolder_GroupBox.Name = "BrowseForFolder_GroupBox";
        BrowseForFolder_GroupBox.Size = new Size(153, 78);
        BrowseForFolder_GroupBox.TabIndex = 3;
        BrowseForFolder_GroupBox.TabStop = false;
        BrowseForFolder_GroupBox.Text = "Browse For Folder";
        //
        // BrowseForFolder_FlowLayoutPanel
        //
        BrowseForFolder_FlowLayoutPanel.AutoSize = true;
        BrowseForFolder_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BrowseForFolder_FlowLayoutPanel.Controls.Add(UseSubfolderName_CheckBox);
        BrowseForFolder_FlowLayoutPanel.Dock = DockStyle.Fill;
        BrowseForFolder_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
        BrowseForFolder_FlowLayoutPanel.Location = new Point(3, 17);
        BrowseForFolder_FlowLayoutPanel.Name = "BrowseForFolder_FlowLayoutPanel";
        BrowseForFolder_FlowLayoutPanel.Size = new Size(147, 58);
        BrowseForFolder_FlowLayoutPanel.TabIndex = 0;
        BrowseForFolder_FlowLayoutPanel.WrapContents = false;
        //
        // UseSubfolderName_CheckBox
        //
        UseSubfolderName_CheckBox.AutoSize = true;
        UseSubfolderName_CheckBox.Location = new Point(3, 3);
        UseSubfolderName_CheckBox.Name = "UseSubfolderName_CheckBox";
        UseSubfolderName_CheckBox.Size = new Size(141, 19);
        UseSubfolderName_CheckBox.TabIndex = 0;
        UseSubfolderName_CheckBox.Text = "Use Subfolder Name";
        Main_ToolTip.SetToolTip(UseSubfolderName_CheckBox,"Select/Create a subdirectory name within the default output directory");
        UseSubfolderName_CheckBox.UseVisualStyleBackColor = true;
        UseSubfolderName_CheckBox.CheckedChanged += UseSubfolderName_CheckBox_CheckedChanged;
        //
        // DateTime_GroupBox
        //
        DateTime_GroupBox.AutoSize = true;
        DateTime_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        DateTime_GroupBox.Controls.Add(DateAnTime_FlowLayoutPanel);
        DateTime_GroupBox.Dock = DockStyle.Fill;
        DateTime_GroupBox.Location = new Point(499, 261);
        DateTime_GroupBox.Name = "DateTime_GroupBox";
        DateTime_GroupBox.Size = new Size(109, 78);
        DateTime_GroupBox.TabIndex = 2;
        DateTime_GroupBox.TabStop = false;
        DateTime_GroupBox.Text = "Date && Time";
        //
        // DateAnTime_FlowLayoutPanel
        //
        DateAnTime_FlowLayoutPanel.AutoSize = true;
        DateAnTime_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        DateAnTime_FlowLayoutPanel.Controls.Add(CurrentDate_CheckBox);
        DateAnTime_FlowLayoutPanel.Controls.Add(CurrentTime_CheckBox);
        DateAnTime_FlowLayoutPanel.Dock = DockStyle.Fill;
        DateAnTime_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
        DateAnTime_FlowLayoutPanel.Location = new Point(3, 17);
        DateAnTime_FlowLayoutPanel.Name = "DateAnTime_FlowLayoutPanel";
        DateAnTime_FlowLayoutPanel.Size = new Size(103, 58);
        DateAnTime_FlowLayoutPanel.TabIndex = 0;
        DateAnTime_FlowLayoutPanel.WrapContents = false;
        //
        // CurrentDate_CheckBox
        //
        CurrentDate_CheckBox.Anchor = AnchorStyles.Left;
        CurrentDate_CheckBox.AutoSize = true;
        CurrentDate_CheckBox.Location = new Point(3, 3);
        CurrentDate_CheckBox.Name = "CurrentDate_CheckBox";
        CurrentDate_CheckBox.Size = new Size(95, 19);
        CurrentDate_CheckBox.TabIndex = 0;
        CurrentDate_CheckBox.Text = "Current Date";
        Main_ToolTip.SetToolTip(CurrentDate_CheckBox,"Use todays date as the field value");
        CurrentDate_CheckBox.UseVisualStyleBackColor = true;
        //
        // CurrentTime_CheckBox
        //
        CurrentTime_CheckBox.Anchor = AnchorStyles.Left;
        CurrentTime_CheckBox.AutoSize = true;
        CurrentTime_CheckBox.Location = new Point(3, 28);
        CurrentTime_CheckBox.Name = "CurrentTime_CheckBox";
        CurrentTime_CheckBox.Size = new Size(97, 19);
        CurrentTime_CheckBox.TabIndex = 1;
        CurrentTime_CheckBox.Text = "Current Time";
        Main_ToolTip.SetToolTip(CurrentTime_CheckBox,"Use the current time (in 24:mm format) as the field value");
        CurrentTime_CheckBox.UseVisualStyleBackColor = true;
        //
        // OtherSource_GroupBox
        //
        OtherSource_GroupBox.AutoSize = true;
        OtherSource_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ExtractValue_TableLayoutPanel.SetColumnSpan(OtherSource_GroupBox, 3);
        OtherSource_GroupBox.Controls.Add(OtherSource_TableLayoutPanel);
        OtherSource_GroupBox.Dock = DockStyle.Fill;
        OtherSource_GroupBox.Location = new Point(3, 3);
        OtherSource_GroupBox.Name = "OtherSource_GroupBox";
        OtherSource_GroupBox.Size = new Size(764, 252);
        OtherSource_GroupBox.TabIndex = 0;
        OtherSource_GroupBox.TabStop = false;
        OtherSource_GroupBox.Text = "Other Source";
        //
        // OtherSource_TableLayoutPanel
        //
        OtherSource_TableLayoutPanel.AutoSize = true;
        OtherSource_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OtherSource_TableLayoutPanel.ColumnCount = 6;
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        OtherSource_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        OtherSource_TableLayoutPanel.Controls.Add(ReadVariableType_ComboBox, 1, 4);
        OtherSource_TableLayoutPanel.Controls.Add(ExtractFrom_Label, 0, 0);
        OtherSource_TableLayoutPanel.Controls.Add(WindowTitle_Label, 0, 1);
        OtherSource_TableLayoutPanel.Controls.Add(EntryInDataFile_Label, 0, 2);
        OtherSource_TableLayoutPanel.Controls.Add(SequenceNo_Label, 0, 3);
        OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_Label, 0, 6);
        OtherSource_TableLayoutPanel.Controls.Add(PreviousFieldToCopy_ComboBox, 1, 0);
        OtherSource_TableLayoutPanel.Controls.Add(WindowTitle_TextBox, 1, 1);
        OtherSource_TableLayoutPanel.Controls.Add(EntryInDataFile_TextBox, 1, 2);
        OtherSource_TableLayoutPanel.Controls.Add(SequenceNo_TextBox, 1, 3);
        OtherSource_TableLayoutPanel.Controls.Add(IncrementAfterDoc_CheckBox, 2, 3);
        OtherSource_TableLayoutPanel.Controls.Add(IncrementAfterBatch_CheckBox, 3, 3);
        OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_TextBox, 1, 6);
        OtherSource_TableLayoutPanel.Controls.Add(CustomExtract_ComboBox, 4, 6);
    }
}
