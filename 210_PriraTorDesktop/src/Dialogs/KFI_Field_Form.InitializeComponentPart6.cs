/*
 * Lays out and wires up the zone image output, zone location and value extraction controls,
 * setting positions, tooltips and event handlers; many output controls start disabled.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using PriraTor.Collections;
using PriraTor.Connectors.Manifest;
using PriraTor.Desktop.Events;
using PriraTor.Desktop.Type_Converters;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing;
using PriraTor.Server.Web;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.JSON;
using PriraTor.UI.Wpf;
using PriraTor.Uploads;
using MediatR;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

namespace PriraTor.Desktop.Dialogs;

internal partial class KFI_Field_Form : FenveTia
{
    /// <summary>
    /// Table cells come from Controls.Add(control, column, row) plus SetColumnSpan, while
    /// FlowLayoutPanel children follow their add order.
    /// </summary>
    private void InitializeComponentPart6()
    {
        FieldImageFileName_ComboBox.SelectedIndexChanged +=
            FieldImageFileName_ComboBox_SelectedIndexChanged;
        // 
        // FieldImageCustomFileName_TextBox
        // 
        this.FieldImageCustomFileName_TextBox.Anchor =
            AnchorStyles.Left;
        this.FieldImageCustomFileName_TextBox.Enabled = false;
        this.FieldImageCustomFileName_TextBox.Location =
            new System.Drawing.Point(262, 4);
        this.FieldImageCustomFileName_TextBox.Name =
            "FieldImageCustomFileName_TextBox";
        this.FieldImageCustomFileName_TextBox.Size =
            new System.Drawing.Size(257, 21);
        this.FieldImageCustomFileName_TextBox.TabIndex = 12;
        this.Main_ToolTip.SetToolTip(this.FieldImageCustomFileName_TextBox,
            "Enter the custom file name to be used for this zone image, or leave blank to use the default naming.");
        // 
        // FieldImageCustomFileName_ComboBox
        // 
        this.FieldImageCustomFileName_ComboBox.Anchor =
            AnchorStyles.Left;
        this.FieldImageCustomFileName_ComboBox.DropDownStyle =
            ComboBoxStyle.DropDownList;
        this.FieldImageCustomFileName_ComboBox.Enabled = false;
        this.FieldImageCustomFileName_ComboBox.FormattingEnabled = true;
        this.FieldImageCustomFileName_ComboBox.Location =
            new System.Drawing.Point(525, 3);
        this.FieldImageCustomFileName_ComboBox.MinimumSize =
            new System.Drawing.Size(180, 0);
        this.FieldImageCustomFileName_ComboBox.Name =
            "FieldImageCustomFileName_ComboBox";
        this.FieldImageCustomFileName_ComboBox.Size =
            new System.Drawing.Size(180, 23);
        this.FieldImageCustomFileName_ComboBox.TabIndex = 14;
        this.FieldImageCustomFileName_ComboBox.SelectedIndexChanged +=
            this.FieldImageCustomFileName_ComboBox_SelectedIndexChanged;

        // 
        // OutputImage3_FlowLayoutPanel
        // 
        this.OutputImage3_FlowLayoutPanel.AutoSize = true;
        this.OutputImage3_FlowLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.ZoneOutput_TableLayoutPanel.SetColumnSpan(
            this.OutputImage3_FlowLayoutPanel, 2);
        this.OutputImage3_FlowLayoutPanel.Controls.Add(
            this.EditInSecondaryViewer_CheckBox);
        this.OutputImage3_FlowLayoutPanel.Controls.Add(
            this.ExpandToWholePage_CheckBox);
        this.OutputImage3_FlowLayoutPanel.Controls.Add(
            this.ZoneBorderOffset_Label);
        this.OutputImage3_FlowLayoutPanel.Controls.Add(
            this.ZoneBorderOffset_TextBox);
        this.OutputImage3_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.OutputImage3_FlowLayoutPanel.Location =
            new System.Drawing.Point(27, 159);
        this.OutputImage3_FlowLayoutPanel.Margin =
            new Padding(27, 3, 3, 3);
        this.OutputImage3_FlowLayoutPanel.Name =
            "OutputImage3_FlowLayoutPanel";
        this.OutputImage3_FlowLayoutPanel.Size =
            new System.Drawing.Size(740, 27);
        this.OutputImage3_FlowLayoutPanel.TabIndex = 19;
        // 
        // EditInSecondaryViewer_CheckBox
        // 
        this.EditInSecondaryViewer_CheckBox.Anchor = AnchorStyles.Left;
        this.EditInSecondaryViewer_CheckBox.AutoSize = true;
        this.EditInSecondaryViewer_CheckBox.Enabled = false;
        this.EditInSecondaryViewer_CheckBox.Location =
            new System.Drawing.Point(3, 4);
        this.EditInSecondaryViewer_CheckBox.Name =
            "EditInSecondaryViewer_CheckBox";
        this.EditInSecondaryViewer_CheckBox.Size =
            new System.Drawing.Size(199, 19);
        this.EditInSecondaryViewer_CheckBox.TabIndex = 17;
        this.EditInSecondaryViewer_CheckBox.Text =
            "Edit Image In Secondary Viewer";
        this.Main_ToolTip.SetToolTip(
            this.EditInSecondaryViewer_CheckBox,
            "Select this to edit the separate image in a second viewer when the Browse button (F3) is pressed");
        this.EditInSecondaryViewer_CheckBox.UseVisualStyleBackColor = true;
        this.EditInSecondaryViewer_CheckBox.CheckedChanged +=
            this.EditInSecondaryViewer_CheckBox_CheckedChanged;
        // 
        // ExpandToWholePage_CheckBox
        // 
        this.ExpandToWholePage_CheckBox.Anchor = AnchorStyles.Left;
        this.ExpandToWholePage_CheckBox.AutoSize = true;
        this.ExpandToWholePage_CheckBox.Enabled = false;
        this.ExpandToWholePage_CheckBox.Location =
            new System.Drawing.Point(208, 4);
        this.ExpandToWholePage_CheckBox.Name =
            "ExpandToWholePage_CheckBox";
        this.ExpandToWholePage_CheckBox.Size =
            new System.Drawing.Size(252, 19);
        this.ExpandToWholePage_CheckBox.TabIndex = 7;
        this.ExpandToWholePage_CheckBox.Text =
            "Expand Zone Image Area To Whole Page";
        this.Main_ToolTip.SetToolTip(this.ExpandToWholePage_CheckBox,
            "Expands zone image area to whole page");
        this.ExpandToWholePage_CheckBox.UseVisualStyleBackColor = true;
        // 
        // ZoneBorderOffset_Label
        // 
        this.ZoneBorderOffset_Label.Anchor = AnchorStyles.Left;
        this.ZoneBorderOffset_Label.AutoSize = true;
        this.ZoneBorderOffset_Label.Enabled = false;
        this.ZoneBorderOffset_Label.Location =
            new System.Drawing.Point(466, 6);
        this.ZoneBorderOffset_Label.Name = "ZoneBorderOffset_Label";
        this.ZoneBorderOffset_Label.Size = new System.Drawing.Size(112, 15);
        this.ZoneBorderOffset_Label.TabIndex = 10;
        this.ZoneBorderOffset_Label.Text = "Zone Border Offset:";
        // 
        // ZoneBorderOffset_TextBox
        // 
        this.ZoneBorderOffset_TextBox.Anchor = AnchorStyles.Left;
        this.ZoneBorderOffset_TextBox.Enabled = false;
        this.ZoneBorderOffset_TextBox.Location =
            new System.Drawing.Point(584, 3);
        this.ZoneBorderOffset_TextBox.Name = "ZoneBorderOffset_TextBox";
        this.ZoneBorderOffset_TextBox.Size = new System.Drawing.Size(50, 21);
        this.ZoneBorderOffset_TextBox.TabIndex = 13;
        this.Main_ToolTip.SetToolTip(this.ZoneBorderOffset_TextBox,
            "Enter the number of pixels to offset the zone border by when displaying it in the second viewer. Value < 0 makes zone larger; 0 = Disabled = 0; Value > 0 makes zone smaller.");
        this.ZoneBorderOffset_TextBox.KeyPress +=
            this.ZoneBorderOffset_TextBox_KeyPress;
        this.ZoneBorderOffset_TextBox.Leave +=
            this.ZoneBorderOffset_TextBox_Leave;
        // 
        // OutputImage4_FlowLayoutPanel
        // 
        this.OutputImage4_FlowLayoutPanel.AutoSize = true;
        this.OutputImage4_FlowLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.ZoneOutput_TableLayoutPanel.SetColumnSpan(
            this.OutputImage4_FlowLayoutPanel, 2);
        this.OutputImage4_FlowLayoutPanel.Controls.Add(
            this.ViewerCaption_Label);
        this.OutputImage4_FlowLayoutPanel.Controls.Add(
            this.ViewerCaption_TextBox);
        this.OutputImage4_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.OutputImage4_FlowLayoutPanel.Location =
            new System.Drawing.Point(27, 192);
        this.OutputImage4_FlowLayoutPanel.Margin =
            new Padding(27, 3, 3, 3);
        this.OutputImage4_FlowLayoutPanel.Name =
            "OutputImage4_FlowLayoutPanel";
        this.OutputImage4_FlowLayoutPanel.Size =
            new System.Drawing.Size(740, 78);
        this.OutputImage4_FlowLayoutPanel.TabIndex = 20;
        this.OutputImage4_FlowLayoutPanel.WrapContents = false;
        // 
        // ViewerCaption_Label
        // 
        this.ViewerCaption_Label.Anchor = AnchorStyles.Left;
        this.ViewerCaption_Label.AutoSize = true;
        this.ViewerCaption_Label.Enabled = false;
        this.ViewerCaption_Label.Location = new System.Drawing.Point(0, 6);
        this.ViewerCaption_Label.Margin = new Padding(0, 0, 3, 0);
        this.ViewerCaption_Label.Name = "ViewerCaption_Label";
        this.ViewerCaption_Label.Size = new System.Drawing.Size(153, 15);
        this.ViewerCaption_Label.TabIndex = 8;
        this.ViewerCaption_Label.Text = "Secondary Viewer Caption:";
        // 
        // ViewerCaption_TextBox
        // 
        this.ViewerCaption_TextBox.Anchor = AnchorStyles.Left;
        this.ViewerCaption_TextBox.Enabled = false;
        this.ViewerCaption_TextBox.Location =
            new System.Drawing.Point(159, 3);
        this.ViewerCaption_TextBox.Name = "ViewerCaption_TextBox";
        this.ViewerCaption_TextBox.Size = new System.Drawing.Size(292, 21);
        this.ViewerCaption_TextBox.TabIndex = 9;
        // 
        // ZoneImageOutputPath_FlowLayoutPanel
        // 
        this.ZoneImageOutputPath_FlowLayoutPanel.AutoSize = true;
        this.ZoneImageOutputPath_FlowLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.ZoneOutput_TableLayoutPanel.SetColumnSpan(
            this.ZoneImageOutputPath_FlowLayoutPanel, 2);
        this.ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(
            this.FieldImageOutputPath_Label);
        this.ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(
            this.FieldImageOutputPath_TextBox);
        this.ZoneImageOutputPath_FlowLayoutPanel.Controls.Add(
            this.FieldImageOutputPath_Button);
        this.ZoneImageOutputPath_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ZoneImageOutputPath_FlowLayoutPanel.Location =
            new System.Drawing.Point(27, 88);
        this.ZoneImageOutputPath_FlowLayoutPanel.Margin =
            new Padding(27, 3, 3, 3);
        this.ZoneImageOutputPath_FlowLayoutPanel.Name =
            "ZoneImageOutputPath_FlowLayoutPanel";
        this.ZoneImageOutputPath_FlowLayoutPanel.Size =
            new System.Drawing.Size(740, 30);
        this.ZoneImageOutputPath_FlowLayoutPanel.TabIndex = 21;
        // 
        // FieldImageOutputPath_Label
        // 
        this.FieldImageOutputPath_Label.Anchor = AnchorStyles.None;
        this.FieldImageOutputPath_Label.AutoSize = true;
        this.FieldImageOutputPath_Label.Location =
            new System.Drawing.Point(3, 7);
        this.FieldImageOutputPath_Label.Name = "FieldImageOutputPath_Label";
        this.FieldImageOutputPath_Label.Size = new System.Drawing.Size(74, 15);
        this.FieldImageOutputPath_Label.TabIndex = 0;
        this.FieldImageOutputPath_Label.Text = "Output Path:";
        // 
        // FieldImageOutputPath_TextBox
        // 
        this.FieldImageOutputPath_TextBox.Anchor = AnchorStyles.None;
        this.FieldImageOutputPath_TextBox.Location =
            new System.Drawing.Point(83, 4);
        this.FieldImageOutputPath_TextBox.Name =
            "FieldImageOutputPath_TextBox";
        this.FieldImageOutputPath_TextBox.Size =
            new System.Drawing.Size(315, 21);
        this.FieldImageOutputPath_TextBox.TabIndex = 22;
        this.Main_ToolTip.SetToolTip(this.FieldImageOutputPath_TextBox,
            "Enter the output path for this zone image, or leave blank to use the same output path as the document.");
        // 
        // FieldImageOutputPath_Button
        // 
        this.FieldImageOutputPath_Button.Anchor = AnchorStyles.None;
        this.FieldImageOutputPath_Button.Location =
            new System.Drawing.Point(404, 3);
        this.FieldImageOutputPath_Button.MinimumSize =
            new System.Drawing.Size(24, 24);
        this.FieldImageOutputPath_Button.Name =
            "FieldImageOutputPath_Button";
        this.FieldImageOutputPath_Button.Size =
            new System.Drawing.Size(24, 24);
        this.FieldImageOutputPath_Button.TabIndex = 1;
        this.FieldImageOutputPath_Button.Text = "...";
        this.FieldImageOutputPath_Button.UseVisualStyleBackColor = true;
        this.FieldImageOutputPath_Button.Click +=
            this.ZoneImageOutputPath_Button_Click;
        // 
        // ZoneLocation_GroupBox
        // 
        this.ZoneLocation_GroupBox.AutoSize = true;
        this.ZoneLocation_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ZoneLocation_GroupBox.Controls.Add(
            this.ZoneLocation_TableLayoutPanel);
        this.ZoneLocation_GroupBox.Dock = DockStyle.Fill;
        this.ZoneLocation_GroupBox.Location = new System.Drawing.Point(3, 3);
        this.ZoneLocation_GroupBox.Name = "ZoneLocation_GroupBox";
        this.ZoneLocation_GroupBox.Size = new System.Drawing.Size(776, 260);
        this.ZoneLocation_GroupBox.TabIndex = 4;
        this.ZoneLocation_GroupBox.TabStop = false;
        this.ZoneLocation_GroupBox.Text = "Zone Location";
        // 
        // ZoneLocation_TableLayoutPanel
        // 
        this.ZoneLocation_TableLayoutPanel.AutoSize = true;
        this.ZoneLocation_TableLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.ZoneLocation_TableLayoutPanel.ColumnCount = 1;
        this.ZoneLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.ZoneLocation_TableLayoutPanel.Controls.Add(
            this.flowLayoutPanel1, 0, 2);
        this.ZoneLocation_TableLayoutPanel.Controls.Add(
            this.ZoneLocation_FlowLayoutPanel, 0, 0);
        this.ZoneLocation_TableLayoutPanel.Controls.Add(
            this.FixedLocation_GroupBox, 0, 1);
        this.ZoneLocation_TableLayoutPanel.Dock = DockStyle.Fill;
        this.ZoneLocation_TableLayoutPanel.Location =
            new System.Drawing.Point(3, 17);
        this.ZoneLocation_TableLayoutPanel.Name =
            "ZoneLocation_TableLayoutPanel";
        this.ZoneLocation_TableLayoutPanel.RowCount = 3;
        this.ZoneLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.ZoneLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.ZoneLocation_TableLayoutPanel.RowStyles.Add(
            new RowStyle(SizeType.Percent, 100F));
        this.ZoneLocation_TableLayoutPanel.Size = new System.Drawing.Size(770, 240);
        this.ZoneLocation_TableLayoutPanel.TabIndex = 2;
        
        // 
        // flowLayoutPanel1
        // 
        this.flowLayoutPanel1.AutoSize = true;
        this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ZoneLocation_TableLayoutPanel.SetColumnSpan(
            this.flowLayoutPanel1, 5);
        this.flowLayoutPanel1.Controls.Add(this.OverrideZonePage_Label);
        this.flowLayoutPanel1.Controls.Add(this.OverrideZonePage_TextBox);
        this.flowLayoutPanel1.Controls.Add(this.SearchToPageNumber_Label);
        this.flowLayoutPanel1.Controls.Add(this.SearchToPageNumber_TextBox);
        this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 210);
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        this.flowLayoutPanel1.Size = new System.Drawing.Size(385, 27);
        this.flowLayoutPanel1.TabIndex = 27;
        this.flowLayoutPanel1.WrapContents = false;
        // 
        // OverrideZonePage_Label
        // 
        this.OverrideZonePage_Label.Anchor = AnchorStyles.Left;
        this.OverrideZonePage_Label.AutoSize = true;
        this.OverrideZonePage_Label.Location = new System.Drawing.Point(3, 6);
        this.OverrideZonePage_Label.Name = "OverrideZonePage_Label";
        this.OverrideZonePage_Label.Size = new System.Drawing.Size(119, 15);
        this.OverrideZonePage_Label.TabIndex = 17;
        this.OverrideZonePage_Label.Text = "Override Zone Page:";
        // 
        // OverrideZonePage_TextBox
        // 
        this.OverrideZonePage_TextBox.Anchor = AnchorStyles.Left;
        this.OverrideZonePage_TextBox.Location =
            new System.Drawing.Point(128, 3);
        this.OverrideZonePage_TextBox.Name = "OverrideZonePage_TextBox";
        this.OverrideZonePage_TextBox.Size = new System.Drawing.Size(48, 21);
        this.OverrideZonePage_TextBox.TabIndex = 18;
        this.Main_ToolTip.SetToolTip(this.OverrideZonePage_TextBox,
            "Set the page to override the zone e.g -1 for last page, -2 for 2nd last page, 2 for page 2, 0 to use the default template page");
        // 
        // SearchToPageNumber_Label
        // 
        this.SearchToPageNumber_Label.Anchor = AnchorStyles.Left;
        this.SearchToPageNumber_Label.AutoSize = true;
        this.SearchToPageNumber_Label.Location =
            new System.Drawing.Point(182, 6);
        this.SearchToPageNumber_Label.Name = "SearchToPageNumber_Label";
        this.SearchToPageNumber_Label.Size = new System.Drawing.Size(146, 15);
        this.SearchToPageNumber_Label.TabIndex = 27;
        this.SearchToPageNumber_Label.Text = "Search To Page Number:";
        // 
        // SearchToPageNumber_TextBox
        // 
        this.SearchToPageNumber_TextBox.Anchor = AnchorStyles.Left;
        this.SearchToPageNumber_TextBox.Location =
            new System.Drawing.Point(334, 3);
        this.SearchToPageNumber_TextBox.Name = "SearchToPageNumber_TextBox";
        this.SearchToPageNumber_TextBox.Size = new System.Drawing.Size(48, 21);
        this.SearchToPageNumber_TextBox.TabIndex = 28;
        this.Main_ToolTip.SetToolTip(
            this.SearchToPageNumber_TextBox,
            "Specify the page number to search to from the zone page or override page number when using Discovery, or leave as 0 to disable this functionality.");
        this.SearchToPageNumber_TextBox.KeyPress +=
            this.SearchToPageNumber_TextBox_KeyPress;
        // 
        // ZoneLocation_FlowLayoutPanel
        // 
        this.ZoneLocation_FlowLayoutPanel.AutoSize = true;
        this.ZoneLocation_FlowLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.ZoneLocation_FlowLayoutPanel.Controls.Add(
            this.FixedCoordinates_RadioButton);
        this.ZoneLocation_FlowLayoutPanel.Controls.Add(
            this.DynamicLocation_RadioButton);
        this.ZoneLocation_FlowLayoutPanel.Controls.Add(
            this.ZoomInOnZone_CheckBox);
        this.ZoneLocation_FlowLayoutPanel.Controls.Add(
            this.DontDisplayBlueRectangle_CheckBox);
        this.ZoneLocation_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ZoneLocation_FlowLayoutPanel.Location =
            new System.Drawing.Point(3, 3);
        this.ZoneLocation_FlowLayoutPanel.Name =
            "ZoneLocation_FlowLayoutPanel";
        this.ZoneLocation_FlowLayoutPanel.Size = new System.Drawing.Size(764, 25);
        this.ZoneLocation_FlowLayoutPanel.TabIndex = 0;
        // 
        // FixedCoordinates_RadioButton
        // 
        this.FixedCoordinates_RadioButton.Anchor = AnchorStyles.Left;
        this.FixedCoordinates_RadioButton.AutoSize = true;
        this.FixedCoordinates_RadioButton.Location = new System.Drawing.Point(3, 3);
        this.FixedCoordinates_RadioButton.Name =
            "FixedCoordinates_RadioButton";
        this.FixedCoordinates_RadioButton.Size =
            new System.Drawing.Size(128, 19);
        this.FixedCoordinates_RadioButton.TabIndex = 0;
        this.FixedCoordinates_RadioButton.TabStop = true;
        this.FixedCoordinates_RadioButton.Text = "Fixed Co-ordinates";
        this.Main_ToolTip.SetToolTip(
            this.FixedCoordinates_RadioButton,
            "Use pre defined field co-ordinates");
        this.FixedCoordinates_RadioButton.UseVisualStyleBackColor = true;
        this.FixedCoordinates_RadioButton.CheckedChanged +=
            this.FixedCoordinates_RadioButton_CheckedChanged;
        // 
        // DynamicLocation_RadioButton
        // 
        this.DynamicLocation_RadioButton.Anchor = AnchorStyles.Left;
        this.DynamicLocation_RadioButton.AutoSize = true;
        this.DynamicLocation_RadioButton.Location = new System.Drawing.Point(137, 3);
        this.DynamicLocation_RadioButton.Name = "DynamicLocation_RadioButton";
        this.DynamicLocation_RadioButton.Size = new System.Drawing.Size(123, 19);
        this.DynamicLocation_RadioButton.TabIndex = 1;
        this.DynamicLocation_RadioButton.TabStop = true;
        this.DynamicLocation_RadioButton.Text = "Dynamic Location";
        this.Main_ToolTip.SetToolTip(
            this.DynamicLocation_RadioButton,
            "Draw the field during processing");
        this.DynamicLocation_RadioButton.UseVisualStyleBackColor = true;
        this.DynamicLocation_RadioButton.CheckedChanged +=
            this.DynamicLocation_RadioButton_CheckedChanged;
        // 
        // ZoomInOnZone_CheckBox
        // 
        this.ZoomInOnZone_CheckBox.Anchor = AnchorStyles.Left;
        this.ZoomInOnZone_CheckBox.AutoSize = true;
        this.ZoomInOnZone_CheckBox.Location = new System.Drawing.Point(266, 3);
        this.ZoomInOnZone_CheckBox.Name = "ZoomInOnZone_CheckBox";
        this.ZoomInOnZone_CheckBox.Size = new System.Drawing.Size(118, 19);
        this.ZoomInOnZone_CheckBox.TabIndex = 2;
        this.ZoomInOnZone_CheckBox.Text = "Zoom in on zone";
        this.Main_ToolTip.SetToolTip(
            this.ZoomInOnZone_CheckBox,
            "Zoom in on Zone Area");
        this.ZoomInOnZone_CheckBox.UseVisualStyleBackColor = true;
        // 
        // DontDisplayBlueRectangle_CheckBox
        // 
        this.DontDisplayBlueRectangle_CheckBox.Anchor = AnchorStyles.Left;
        this.DontDisplayBlueRectangle_CheckBox.AutoSize = true;
        this.DontDisplayBlueRectangle_CheckBox.Location = new System.Drawing.Point(390, 3);
        this.DontDisplayBlueRectangle_CheckBox.Name =
            "DontDisplayBlueRectangle_CheckBox";
        this.DontDisplayBlueRectangle_CheckBox.Size =
            new System.Drawing.Size(234, 19);
        this.DontDisplayBlueRectangle_CheckBox.TabIndex = 3;
        this.DontDisplayBlueRectangle_CheckBox.Text =
            "Do not display the blue zone rectangle";
        this.Main_ToolTip.SetToolTip(
            this.DontDisplayBlueRectangle_CheckBox,
            "Do not display the blue zone rectangle to the operator");
        this.DontDisplayBlueRectangle_CheckBox.UseVisualStyleBackColor = true;
        // 
        // FixedLocation_GroupBox
        // 
        this.FixedLocation_GroupBox.AutoSize = true;
        this.FixedLocation_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.FixedLocation_GroupBox.Controls.Add(
            this.FixedLocation_TableLayoutPanel);
        this.FixedLocation_GroupBox.Dock = DockStyle.Fill;
        this.FixedLocation_GroupBox.Location = new System.Drawing.Point(3, 34);
        this.FixedLocation_GroupBox.Name = "FixedLocation_GroupBox";
        this.FixedLocation_GroupBox.Size = new System.Drawing.Size(764, 170);
        this.FixedLocation_GroupBox.TabIndex = 1;
        this.FixedLocation_GroupBox.TabStop = false;
        this.FixedLocation_GroupBox.Text = "Fixed Location";
        // 
        // FixedLocation_TableLayoutPanel
        // 
        this.FixedLocation_TableLayoutPanel.AutoSize = true;
        this.FixedLocation_TableLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.FixedLocation_TableLayoutPanel.ColumnCount = 5;
        this.FixedLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.FixedLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.FixedLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.FixedLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.FixedLocation_TableLayoutPanel.ColumnStyles.Add(
            new ColumnStyle());
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.ZoneReset_Button, 1, 0);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.ZoneDefineZone_Button, 0, 0);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.Page_Label, 2, 0);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.TemplateName_Label, 0, 2);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.OverrideZonePosition_Label, 0, 3);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.OverrideZOnePositioning_FlowLayoutPanel, 0, 4);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.Page_TextBox, 3, 0);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.ZoneLTRB_FlowLayoutPanel, 4, 0);
        this.FixedLocation_TableLayoutPanel.Controls.Add(
            this.Resolution_FlowLayoutPanel, 4, 1);
        this.FixedLocation_TableLayoutPanel.Dock = DockStyle.Fill;
        this.FixedLocation_TableLayoutPanel.Location =
            new System.Drawing.Point(3, 17);
        this.FixedLocation_TableLayoutPanel.Name =
            "FixedLocation_TableLayoutPanel";
        this.FixedLocation_TableLayoutPanel.RowCount = 5;
        this.FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.FixedLocation_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.FixedLocation_TableLayoutPanel.RowStyles.Add(
            new RowStyle(SizeType.Percent, 100F));
        this.FixedLocation_TableLayoutPanel.Size = new System.Drawing.Size(758, 150);
        this.FixedLocation_TableLayoutPanel.TabIndex = 0;
        // 
        // ZoneReset_Button
        // 
        this.ZoneReset_Button.AutoSize = true;
        this.ZoneReset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ZoneReset_Button.Location = new System.Drawing.Point(104, 3);
        this.ZoneReset_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.ZoneReset_Button.Name = "ZoneReset_Button";
        this.ZoneReset_Button.Size = new System.Drawing.Size(95, 30);
        this.ZoneReset_Button.TabIndex = 1;
        this.ZoneReset_Button.Text = "Reset";
        this.Main_ToolTip.SetToolTip(
            this.ZoneReset_Button,
            "Reset zone area pixel co-ordinates to 0");
        this.ZoneReset_Button.UseVisualStyleBackColor = true;
        this.ZoneReset_Button.Click += new System.EventHandler(this.ZoneReset_Button_Click);
        // 
        // ZoneDefineZone_Button
        // 
        this.ZoneDefineZone_Button.AutoSize = true;
        this.ZoneDefineZone_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ZoneDefineZone_Button.Location = new System.Drawing.Point(3, 3);
        this.ZoneDefineZone_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.ZoneDefineZone_Button.Name = "ZoneDefineZone_Button";
        this.ZoneDefineZone_Button.Size = new System.Drawing.Size(95, 30);
        this.ZoneDefineZone_Button.TabIndex = 0;
        this.ZoneDefineZone_Button.Text = "Define Zone";
        this.Main_ToolTip.SetToolTip(
            this.ZoneDefineZone_Button,
            "Define field zone co-ordinates on the template image (left, top, right, bottom)");
        this.ZoneDefineZone_Button.UseVisualStyleBackColor = true;
        this.ZoneDefineZone_Button.Click += new System.EventHandler(this.ZoneDefineZone_Button_Click);
        // 
        // Page_Label
        // 
        this.Page_Label.Anchor = AnchorStyles.Left;
        this.Page_Label.AutoSize = true;
        this.Page_Label.Location = new System.Drawing.Point(205, 10);
        this.Page_Label.Name = "Page_Label";
        this.Page_Label.Size = new System.Drawing.Size(39, 15);
        this.Page_Label.TabIndex = 2;
        this.Page_Label.Text = "Page:";
        // 
        // TemplateName_Label
        // 
        this.TemplateName_Label.Anchor = AnchorStyles.Left;
        this.TemplateName_Label.BorderStyle = BorderStyle.FixedSingle;
        this.FixedLocation_TableLayoutPanel.SetColumnSpan(
            this.TemplateName_Label, 5);
        this.TemplateName_Label.Location = new System.Drawing.Point(3, 69);
        this.TemplateName_Label.Name = "TemplateName_Label";
        this.TemplateName_Label.Size = new System.Drawing.Size(719, 31);
        this.TemplateName_Label.TabIndex = 16;
        this.TemplateName_Label.Text = "TemplateName_Label";
        this.Main_ToolTip.SetToolTip(
            this.TemplateName_Label,
            "The current template (if one has been selected)");
        // 
        // OverrideZonePosition_Label
        // 
        this.OverrideZonePosition_Label.Anchor = AnchorStyles.Left;
        this.OverrideZonePosition_Label.AutoSize = true;
        this.FixedLocation_TableLayoutPanel.SetColumnSpan(
            this.OverrideZonePosition_Label, 3);
        this.OverrideZonePosition_Label.Location =
            new System.Drawing.Point(3, 100);
        this.OverrideZonePosition_Label.Name = "OverrideZonePosition_Label";
        this.OverrideZonePosition_Label.Size = new System.Drawing.Size(235, 15);
        this.OverrideZonePosition_Label.TabIndex = 19;
        this.OverrideZonePosition_Label.Text = "Override the zone position by maintaining:";
        // 
        // OverrideZOnePositioning_FlowLayoutPanel
        // 
        this.OverrideZOnePositioning_FlowLayoutPanel.AutoSize = true;
        this.OverrideZOnePositioning_FlowLayoutPanel.AutoSizeMode =
            AutoSizeMode.GrowAndShrink;
        this.FixedLocation_TableLayoutPanel.SetColumnSpan(
            this.OverrideZOnePositioning_FlowLayoutPanel, 5);
        this.OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(
            this.PositionRelativeToCorner_CheckBox);
        this.OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(
            this.PositionRelativeToZone_CheckBox);
        this.OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(
            this.PositionRelativeToZone_ComboBox);
        this.OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(
            this.MoveZoneHorizontally_CheckBox);
        this.OverrideZOnePositioning_FlowLayoutPanel.Controls.Add(
            this.MoveZoneVertically_CheckBox);
        this.OverrideZOnePositioning_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.OverrideZOnePositioning_FlowLayoutPanel.Location =
            new System.Drawing.Point(3, 118);
        this.OverrideZOnePositioning_FlowLayoutPanel.Name =
            "OverrideZOnePositioning_FlowLayoutPanel";
        this.OverrideZOnePositioning_FlowLayoutPanel.Size =
            new System.Drawing.Size(752, 29);
        this.OverrideZOnePositioning_FlowLayoutPanel.TabIndex = 25;
        // 
        // PositionRelativeToCorner_CheckBox
        // 
        this.PositionRelativeToCorner_CheckBox.Anchor = AnchorStyles.Left;
        this.PositionRelativeToCorner_CheckBox.AutoSize = true;
        this.PositionRelativeToCorner_CheckBox.Location =
            new System.Drawing.Point(20, 5);
        this.PositionRelativeToCorner_CheckBox.Margin = new Padding(20, 3, 3, 3);
        this.PositionRelativeToCorner_CheckBox.Name =
            "PositionRelativeToCorner_CheckBox";
        this.PositionRelativeToCorner_CheckBox.Size =
            new System.Drawing.Size(197, 19);
        this.PositionRelativeToCorner_CheckBox.TabIndex = 20;
        this.PositionRelativeToCorner_CheckBox.Text =
            "Its position relative to the corner";
        this.Main_ToolTip.SetToolTip(
            this.PositionRelativeToCorner_CheckBox,
            "Allows for zone position movement due to images being in either portrait or landscape layout");
        this.PositionRelativeToCorner_CheckBox.UseVisualStyleBackColor = true;
        this.PositionRelativeToCorner_CheckBox.CheckedChanged +=
            this.PositionRelativeToCorner_CheckBox_CheckedChanged;
        // 
        // PositionRelativeToZone_CheckBox
        // 
        this.PositionRelativeToZone_CheckBox.Anchor = AnchorStyles.Left;
        this.PositionRelativeToZone_CheckBox.AutoSize = true;
        this.PositionRelativeToZone_CheckBox.Location =
            new System.Drawing.Point(223, 5);
        this.PositionRelativeToZone_CheckBox.Name =
            "PositionRelativeToZone_CheckBox";
        this.PositionRelativeToZone_CheckBox.Size =
            new System.Drawing.Size(189, 19);
        this.PositionRelativeToZone_CheckBox.TabIndex = 21;
        this.PositionRelativeToZone_CheckBox.Text =
            "Its position relative to the zone";
        this.Main_ToolTip.SetToolTip(
            this.PositionRelativeToZone_CheckBox,
            "Positions this zone relative to another zone. If that other zone moves this zone follows its movement");
        this.PositionRelativeToZone_CheckBox.UseVisualStyleBackColor = true;
        this.PositionRelativeToZone_CheckBox.CheckedChanged +=
            this.PositionRelativeToZone_CheckBox_CheckedChanged;
        // 
        // PositionRelativeToZone_ComboBox
        // 
        this.PositionRelativeToZone_ComboBox.Anchor = AnchorStyles.Left;
        this.PositionRelativeToZone_ComboBox.DropDownStyle =
            ComboBoxStyle.DropDownList;
        this.PositionRelativeToZone_ComboBox.FormattingEnabled = true;
        this.PositionRelativeToZone_ComboBox.Location =
            new System.Drawing.Point(418, 3);
        this.PositionRelativeToZone_ComboBox.Name =
            "PositionRelativeToZone_ComboBox";
        this.PositionRelativeToZone_ComboBox.Size =
            new System.Drawing.Size(225, 23);
        this.PositionRelativeToZone_ComboBox.TabIndex = 22;
        this.Main_ToolTip.SetToolTip(
            this.PositionRelativeToZone_ComboBox,
            "Select a field with zone to move this zone position relative to");
        // 
        // MoveZoneHorizontally_CheckBox
        // 
        this.MoveZoneHorizontally_CheckBox.Anchor = AnchorStyles.Right;
        this.MoveZoneHorizontally_CheckBox.AutoSize = true;
        this.MoveZoneHorizontally_CheckBox.Enabled = false;
        this.MoveZoneHorizontally_CheckBox.Location =
            new System.Drawing.Point(649, 7);
        this.MoveZoneHorizontally_CheckBox.Name =
            "MoveZoneHorizontally_CheckBox";
        this.MoveZoneHorizontally_CheckBox.Size =
            new System.Drawing.Size(15, 14);
        this.MoveZoneHorizontally_CheckBox.TabIndex = 23;
        this.Main_ToolTip.SetToolTip(
            this.MoveZoneHorizontally_CheckBox,
            "Move zone position direction horizontally");
        this.MoveZoneHorizontally_CheckBox.UseVisualStyleBackColor = true;
        // 
        // MoveZoneVertically_CheckBox
        // 
        this.MoveZoneVertically_CheckBox.Anchor = AnchorStyles.Left;
        this.MoveZoneVertically_CheckBox.AutoSize = true;
        this.MoveZoneVertically_CheckBox.Enabled = false;
        this.MoveZoneVertically_CheckBox.Location =
            new System.Drawing.Point(670, 7);
        this.MoveZoneVertically_CheckBox.Name = "MoveZoneVertically_CheckBox";
        this.MoveZoneVertically_CheckBox.Size =
            new System.Drawing.Size(15, 14);
        this.MoveZoneVertically_CheckBox.TabIndex = 24;
        this.Main_ToolTip.SetToolTip(
            this.MoveZoneVertically_CheckBox,
            "Move zone position direction vertically");
        this.MoveZoneVertically_CheckBox.UseVisualStyleBackColor = true;
        // 
        // Page_TextBox
        // 
        this.Page_TextBox.Anchor = AnchorStyles.Left;
        this.Page_TextBox.Location = new System.Drawing.Point(250, 7);
        this.Page_TextBox.Name = "Page_TextBox";
        this.Page_TextBox.ReadOnly = true;
        this.Page_TextBox.Size = new System.Drawing.Size(48, 21);
        this.Page_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.Page_TextBox, "Page Number In Image");
        // 
        // ZoneLTRB_FlowLayoutPanel
        // 
        this.ZoneLTRB_FlowLayoutPanel.Anchor = AnchorStyles.Left;
        this.ZoneLTRB_FlowLayoutPanel.AutoSize = true;
        this.ZoneLTRB_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Left_Label);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Left_TextBox);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Top_Label);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Top_TextBox);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Right_Label);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Right_TextBox);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Bottom_Label);
        this.ZoneLTRB_FlowLayoutPanel.Controls.Add(this.Bottom_TextBox);
        this.ZoneLTRB_FlowLayoutPanel.Location = new System.Drawing.Point(304, 4);
        this.ZoneLTRB_FlowLayoutPanel.Name = "ZoneLTRB_FlowLayoutPanel";
        this.ZoneLTRB_FlowLayoutPanel.Size = new System.Drawing.Size(366, 27);
        this.ZoneLTRB_FlowLayoutPanel.TabIndex = 27;
        this.ZoneLTRB_FlowLayoutPanel.WrapContents = false;
        // 
        // Left_Label
        // 
        this.Left_Label.Anchor = AnchorStyles.Left;
        this.Left_Label.AutoSize = true;
        this.Left_Label.Location = new System.Drawing.Point(3, 6);
        this.Left_Label.Margin = new Padding(3, 0, 0, 0);
        this.Left_Label.Name = "Left_Label";
        this.Left_Label.Size = new System.Drawing.Size(30, 15);
        this.Left_Label.TabIndex = 6;
        this.Left_Label.Text = "Left:";
        // 
        // Left_TextBox
        // 
        this.Left_TextBox.Anchor = AnchorStyles.Left;
        this.Left_TextBox.Location = new System.Drawing.Point(33, 3);
        this.Left_TextBox.Margin = new Padding(0, 3, 3, 3);
        this.Left_TextBox.Name = "Left_TextBox";
        this.Left_TextBox.ReadOnly = true;
        this.Left_TextBox.Size = new System.Drawing.Size(50, 21);
        this.Left_TextBox.TabIndex = 7;
        this.Main_ToolTip.SetToolTip(this.Left_TextBox, "Zone left (pixels)");
        // 
        // Top_Label
        // 
        this.Top_Label.Anchor = AnchorStyles.Left;
        this.Top_Label.AutoSize = true;
        this.Top_Label.Location = new System.Drawing.Point(89, 6);
        this.Top_Label.Margin = new Padding(3, 0, 0, 0);
        this.Top_Label.Name = "Top_Label";
        this.Top_Label.Size = new System.Drawing.Size(31, 15);
        this.Top_Label.TabIndex = 4;
        this.Top_Label.Text = "Top:";
        // 
        // Top_TextBox
        // 
        this.Top_TextBox.Location = new System.Drawing.Point(120, 3);
        this.Top_TextBox.Margin = new Padding(0, 3, 3, 3);
        this.Top_TextBox.Name = "Top_TextBox";
        this.Top_TextBox.ReadOnly = true;
        this.Top_TextBox.Size = new System.Drawing.Size(50, 21);
        this.Top_TextBox.TabIndex = 5;
        this.Main_ToolTip.SetToolTip(this.Top_TextBox, "Zone top (pixels)");
        // 
        // Right_Label
        // 
        this.Right_Label.Anchor = AnchorStyles.Left;
        this.Right_Label.AutoSize = true;
        this.Right_Label.Location = new System.Drawing.Point(176, 6);
        this.Right_Label.Margin = new Padding(3, 0, 0, 0);
        this.Right_Label.Name = "Right_Label";
        this.Right_Label.Size = new System.Drawing.Size(39, 15);
        this.Right_Label.TabIndex = 10;
        this.Right_Label.Text = "Right:";
        // 
        // Right_TextBox
        // 
        this.Right_TextBox.Anchor = AnchorStyles.Left;
        this.Right_TextBox.Location = new System.Drawing.Point(215, 3);
        this.Right_TextBox.Margin = new Padding(0, 3, 3, 3);
        this.Right_TextBox.Name = "Right_TextBox";
        this.Right_TextBox.ReadOnly = true;
        this.Right_TextBox.Size = new System.Drawing.Size(43, 21);
        this.Right_TextBox.TabIndex = 11;
        this.Main_ToolTip.SetToolTip(this.Right_TextBox, "Zone right (pixels)");
        // 
        // Bottom_Label
        // 
        this.Bottom_Label.Anchor = AnchorStyles.Left;
        this.Bottom_Label.AutoSize = true;
        this.Bottom_Label.Location = new System.Drawing.Point(264, 6);
        this.Bottom_Label.Margin = new Padding(3, 0, 0, 0);
        this.Bottom_Label.Name = "Bottom_Label";
        this.Bottom_Label.Size = new System.Drawing.Size(49, 15);
        this.Bottom_Label.TabIndex = 8;
        this.Bottom_Label.Text = "Bottom:";
        // 
        // Bottom_TextBox
        // 
        this.Bottom_TextBox.Anchor = AnchorStyles.Left;
        this.Bottom_TextBox.Location = new System.Drawing.Point(313, 3);
        this.Bottom_TextBox.Margin = new Padding(0, 3, 3, 3);
        this.Bottom_TextBox.Name = "Bottom_TextBox";
        this.Bottom_TextBox.ReadOnly = true;
        this.Bottom_TextBox.Size = new System.Drawing.Size(50, 21);
        this.Bottom_TextBox.TabIndex = 9;
        this.Main_ToolTip.SetToolTip(this.Bottom_TextBox, "Zone bottom (pixels)");
        // 
        // Resolution_FlowLayoutPanel
        // 
        this.Resolution_FlowLayoutPanel.Anchor = AnchorStyles.Left;
        this.Resolution_FlowLayoutPanel.AutoSize = true;
        this.Resolution_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Resolution_FlowLayoutPanel.Controls.Add(this.HR_Label);
        this.Resolution_FlowLayoutPanel.Controls.Add(this.HR_TextBox);
        this.Resolution_FlowLayoutPanel.Controls.Add(this.VR_Label);
        this.Resolution_FlowLayoutPanel.Controls.Add(this.VR_TextBox);
        this.Resolution_FlowLayoutPanel.Location = new System.Drawing.Point(304, 39);
        this.Resolution_FlowLayoutPanel.Name = "Resolution_FlowLayoutPanel";
        this.Resolution_FlowLayoutPanel.Size = new System.Drawing.Size(164, 27);
        this.Resolution_FlowLayoutPanel.TabIndex = 28;
        // 
        // HR_Label
        // 
        this.HR_Label.Anchor = AnchorStyles.Right;
        this.HR_Label.AutoSize = true;
        this.HR_Label.Location = new System.Drawing.Point(3, 6);
        this.HR_Label.Name = "HR_Label";
        this.HR_Label.Size = new System.Drawing.Size(28, 15);
        this.HR_Label.TabIndex = 12;
        this.HR_Label.Text = "HR:";
        this.HR_Label.Visible = false;
        // 
        // HR_TextBox
        // 
        this.HR_TextBox.Anchor = AnchorStyles.Left;
        this.HR_TextBox.Location = new System.Drawing.Point(37, 3);
        this.HR_TextBox.Name = "HR_TextBox";
        this.HR_TextBox.ReadOnly = true;
        this.HR_TextBox.Size = new System.Drawing.Size(43, 21);
        this.HR_TextBox.TabIndex = 13;
        this.Main_ToolTip.SetToolTip(this.HR_TextBox, "Horizontal Resolution");
        this.HR_TextBox.Visible = false;
        // 
        // VR_Label
        // 
        this.VR_Label.Anchor = AnchorStyles.Right;
        this.VR_Label.AutoSize = true;
        this.VR_Label.Location = new System.Drawing.Point(86, 6);
        this.VR_Label.Name = "VR_Label";
        this.VR_Label.Size = new System.Drawing.Size(26, 15);
        this.VR_Label.TabIndex = 14;
        this.VR_Label.Text = "VR:";
        this.VR_Label.Visible = false;
        // 
        // VR_TextBox
        // 
        this.VR_TextBox.Anchor = AnchorStyles.Left;
        this.VR_TextBox.Location = new System.Drawing.Point(118, 3);
        this.VR_TextBox.Name = "VR_TextBox";
        this.VR_TextBox.ReadOnly = true;
        this.VR_TextBox.Size = new System.Drawing.Size(43, 21);
        this.VR_TextBox.TabIndex = 15;
        this.Main_ToolTip.SetToolTip(this.VR_TextBox, "Vertival Resolution");
        this.VR_TextBox.Visible = false;
        // 
        // Value_TabPage
        // 
        this.Value_TabPage.Controls.Add(this.ExtractValueFrom_GroupBox);
        this.Value_TabPage.Location = new System.Drawing.Point(4, 24);
        this.Value_TabPage.Name = "Value_TabPage";
        this.Value_TabPage.Padding = new Padding(3);
        this.Value_TabPage.Size = new System.Drawing.Size(782, 565);
        this.Value_TabPage.TabIndex = 1;
        this.Value_TabPage.Text = "Value";
        this.Value_TabPage.UseVisualStyleBackColor = true;
        // 
        // ExtractValueFrom_GroupBox
        // 
        this.ExtractValueFrom_GroupBox.AutoSize = true;
        this.ExtractValueFrom_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ExtractValueFrom_GroupBox.Controls.Add(this.ExtractValue_TableLayoutPanel);
        this.ExtractValueFrom_GroupBox.Dock = DockStyle.Fill;
        this.ExtractValueFrom_GroupBox.Location = new System.Drawing.Point(3, 3);
        this.ExtractValueFrom_GroupBox.Name = "ExtractValueFrom_GroupBox";
        this.ExtractValueFrom_GroupBox.Size = new System.Drawing.Size(776, 559);
        this.ExtractValueFrom_GroupBox.TabIndex = 0;
        this.ExtractValueFrom_GroupBox.TabStop = false;
        this.ExtractValueFrom_GroupBox.Text = "Extract Value From";
        // 
        // ExtractValue_TableLayoutPanel
        // 
        this.ExtractValue_TableLayoutPanel.AutoSize = true;
        this.ExtractValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ExtractValue_TableLayoutPanel.ColumnCount = 3;
        this.ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.ExtractValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.ExtractValue_TableLayoutPanel.Controls.Add(this.ProfilingBarcodeValue_GroupBox, 0, 2);
        this.ExtractValue_TableLayoutPanel.Controls.Add(this.PreviousFieldValue_GroupBox, 0, 1);
        this.ExtractValue_TableLayoutPanel.Controls.Add(this.BrowseForFolder_GroupBox, 2, 1);
        this.ExtractValue_TableLayoutPanel.Controls.Add(this.DateTime_GroupBox, 1, 1);
        this.ExtractValue_TableLayoutPanel.Controls.Add(this.OtherSource_GroupBox, 0, 0);
        this.ExtractValue_TableLayoutPanel.Dock = DockStyle.Fill;
        this.ExtractValue_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.ExtractValue_TableLayoutPanel.Name = "ExtractValue_TableLayoutPanel";
        this.ExtractValue_TableLayoutPanel.RowCount = 3;
        this.ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.ExtractValue_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.ExtractValue_TableLayoutPanel.Size = new System.Drawing.Size(770, 539);
        this.ExtractValue_TableLayoutPanel.TabIndex = 5;
        // 
        // ProfilingBarcodeValue_GroupBox
        // 
        this.ProfilingBarcodeValue_GroupBox.AutoSize = true;
        this.ProfilingBarcodeValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ExtractValue_TableLayoutPanel.SetColumnSpan(this.ProfilingBarcodeValue_GroupBox, 3);
        this.ProfilingBarcodeValue_GroupBox.Controls.Add(this.ProfilingBarcodeValue_TableLayoutPanel);
        this.ProfilingBarcodeValue_GroupBox.Dock = DockStyle.Fill;
        this.ProfilingBarcodeValue_GroupBox.Location = new System.Drawing.Point(3, 336);
        this.ProfilingBarcodeValue_GroupBox.Name = "ProfilingBarcodeValue_GroupBox";
        this.ProfilingBarcodeValue_GroupBox.Size = new System.Drawing.Size(764, 200);
        this.ProfilingBarcodeValue_GroupBox.TabIndex = 4;
        this.ProfilingBarcodeValue_GroupBox.TabStop = false;
        this.ProfilingBarcodeValue_GroupBox.Text = "Profiling Barcode Value";
        // 
        // ProfilingBarcodeValue_TableLayoutPanel
        // 
        this.ProfilingBarcodeValue_TableLayoutPanel.AutoSize = true;
        this.ProfilingBarcodeValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ProfilingBarcodeValue_TableLayoutPanel.ColumnCount = 2;
        this.ProfilingBarcodeValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.ProfilingBarcodeValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.ProfilingBarcodeValue_TableLayoutPanel.Controls.Add(this.ProfilingBatches_FlowLayoutPanel, 1, 0);
        this.ProfilingBarcodeValue_TableLayoutPanel.Controls.Add(this.ProfilingBarcodes_FlowLayoutPanel, 0, 0);
        this.ProfilingBarcodeValue_TableLayoutPanel.Dock = DockStyle.Fill;
        this.ProfilingBarcodeValue_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.ProfilingBarcodeValue_TableLayoutPanel.Name = "ProfilingBarcodeValue_TableLayoutPanel";
        this.ProfilingBarcodeValue_TableLayoutPanel.RowCount = 1;
        this.ProfilingBarcodeValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.ProfilingBarcodeValue_TableLayoutPanel.Size = new System.Drawing.Size(758, 180);
        this.ProfilingBarcodeValue_TableLayoutPanel.TabIndex = 2;
        // 
        // ProfilingBatches_FlowLayoutPanel
        // 
        this.ProfilingBatches_FlowLayoutPanel.AutoSize = true;
        this.ProfilingBatches_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ProfilingBatches_FlowLayoutPanel.Controls.Add(this.Batch1Barcode2_CheckBox);
        this.ProfilingBatches_FlowLayoutPanel.Controls.Add(this.Batch1Barcode1_CheckBox);
        this.ProfilingBatches_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ProfilingBatches_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        this.ProfilingBatches_FlowLayoutPanel.Location = new System.Drawing.Point(421, 3);
        this.ProfilingBatches_FlowLayoutPanel.Name = "ProfilingBatches_FlowLayoutPanel";
        this.ProfilingBatches_FlowLayoutPanel.Size = new System.Drawing.Size(334, 174);
        this.ProfilingBatches_FlowLayoutPanel.TabIndex = 1;
        this.ProfilingBatches_FlowLayoutPanel.WrapContents = false;
        // 
        // Batch1Barcode2_CheckBox
        // 
        this.Batch1Barcode2_CheckBox.AutoSize = true;
        this.Batch1Barcode2_CheckBox.Location = new System.Drawing.Point(256, 3);
        this.Batch1Barcode2_CheckBox.Name = "Batch1Barcode2_CheckBox";
        this.Batch1Barcode2_CheckBox.Size = new System.Drawing.Size(75, 19);
        this.Batch1Barcode2_CheckBox.TabIndex = 1;
        this.Batch1Barcode2_CheckBox.Text = "Batch (2)";
        this.Main_ToolTip.SetToolTip(this.Batch1Barcode2_CheckBox,
            "Use the batch (1) barcode value #2 as the field value");
        this.Batch1Barcode2_CheckBox.UseVisualStyleBackColor = true;
        this.Batch1Barcode2_CheckBox.CheckedChanged += this.Batch1Barcode2_CheckBox_CheckedChanged;
        // 
        // Batch1Barcode1_CheckBox
        // 
        this.Batch1Barcode1_CheckBox.AutoSize = true;
        this.Batch1Barcode1_CheckBox.Location = new System.Drawing.Point(175, 3);
        this.Batch1Barcode1_CheckBox.Name = "Batch1Barcode1_CheckBox";
        this.Batch1Barcode1_CheckBox.Size = new System.Drawing.Size(75, 19);
        this.Batch1Barcode1_CheckBox.TabIndex = 0;
        this.Batch1Barcode1_CheckBox.Text = "Batch (1)";
        this.Main_ToolTip.SetToolTip(this.Batch1Barcode1_CheckBox,
            "Use the batch (1) barcode value #1 as the field value");
        this.Batch1Barcode1_CheckBox.UseVisualStyleBackColor = true;
        this.Batch1Barcode1_CheckBox.CheckedChanged += this.Batch1Barcode1_CheckBox_CheckedChanged;
        // 
        // ProfilingBarcodes_FlowLayoutPanel
        // 
        this.ProfilingBarcodes_FlowLayoutPanel.AutoSize = true;
        this.ProfilingBarcodes_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.ProfilingBarcodes_FlowLayoutPanel.Controls.Add(this.Barcode1Value1_CheckBox);
        this.ProfilingBarcodes_FlowLayoutPanel.Controls.Add(this.Barcode1Value2_CheckBox);
        this.ProfilingBarcodes_FlowLayoutPanel.Controls.Add(this.Barcode2Value1_CheckBox);
        this.ProfilingBarcodes_FlowLayoutPanel.Controls.Add(this.Barcode2Value2_CheckBox);
        this.ProfilingBarcodes_FlowLayoutPanel.Dock = DockStyle.Fill;
        this.ProfilingBarcodes_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        this.ProfilingBarcodes_FlowLayoutPanel.Name = "ProfilingBarcodes_FlowLayoutPanel";
        this.ProfilingBarcodes_FlowLayoutPanel.Size = new System.Drawing.Size(412, 174);
        this.ProfilingBarcodes_FlowLayoutPanel.TabIndex = 0;
        this.ProfilingBarcodes_FlowLayoutPanel.WrapContents = false;
        // 
        // Barcode1Value1_CheckBox
        // 
        this.Barcode1Value1_CheckBox.AutoSize = true;
        this.Barcode1Value1_CheckBox.Location = new System.Drawing.Point(3, 3);
        this.Barcode1Value1_CheckBox.Name = "Barcode1Value1_CheckBox";
        this.Barcode1Value1_CheckBox.Size = new System.Drawing.Size(97, 19);
        this.Barcode1Value1_CheckBox.TabIndex = 0;
        this.Barcode1Value1_CheckBox.Text = "Barcode1 (1)";
        this.Main_ToolTip.SetToolTip(this.Barcode1Value1_CheckBox,
            "Use the document (1) barcode value #1 as the field value");
        this.Barcode1Value1_CheckBox.UseVisualStyleBackColor = true;
        this.Barcode1Value1_CheckBox.CheckedChanged += this.Doc1Barcode1_CheckBox_CheckedChanged;
        // 
        // Barcode1Value2_CheckBox
        // 
        this.Barcode1Value2_CheckBox.AutoSize = true;
        this.Barcode1Value2_CheckBox.Location = new System.Drawing.Point(106, 3);
        this.Barcode1Value2_CheckBox.Name = "Barcode1Value2_CheckBox";
        this.Barcode1Value2_CheckBox.Size = new System.Drawing.Size(97, 19);
        this.Barcode1Value2_CheckBox.TabIndex = 1;
        this.Barcode1Value2_CheckBox.Text = "Barcode1 (2)";
        this.Main_ToolTip.SetToolTip(this.Barcode1Value2_CheckBox,
            "Use the document (1) barcode value #2 as the field value");
        this.Barcode1Value2_CheckBox.UseVisualStyleBackColor = true;
        this.Barcode1Value2_CheckBox.CheckedChanged += this.Doc1Barcode2_CheckBox_CheckedChanged;
        // 
        // Barcode2Value1_CheckBox
        // 
        this.Barcode2Value1_CheckBox.AutoSize = true;
        this.Barcode2Value1_CheckBox.Location = new System.Drawing.Point(209, 3);
        this.Barcode2Value1_CheckBox.Name = "Barcode2Value1_CheckBox";
        this.Barcode2Value1_CheckBox.Size = new System.Drawing.Size(97, 19);
        this.Barcode2Value1_CheckBox.TabIndex = 2;
        this.Barcode2Value1_CheckBox.Text = "Barcode2 (1)";
        this.Main_ToolTip.SetToolTip(this.Barcode2Value1_CheckBox,
            "Use the document (2) barcode value #1 as the field value");
        this.Barcode2Value1_CheckBox.UseVisualStyleBackColor = true;
        this.Barcode2Value1_CheckBox.CheckedChanged += this.Doc2Barcode1_CheckBox_CheckedChanged;
        // 
        // Barcode2Value2_CheckBox
        // 
        this.Barcode2Value2_CheckBox.AutoSize = true;
        this.Barcode2Value2_CheckBox.Location = new System.Drawing.Point(312, 3);
        this.Barcode2Value2_CheckBox.Name = "Barcode2Value2_CheckBox";
        this.Barcode2Value2_CheckBox.Size = new System.Drawing.Size(97, 19);
        this.Barcode2Value2_CheckBox.TabIndex = 3;
        this.Barcode2Value2_CheckBox.Text = "Barcode2 (2)";
        this.Main_ToolTip.SetToolTip(this.Barcode2Value2_CheckBox,
            "Use the document (2)  barcode value #2 as the field value");
        this.Barcode2Value2_CheckBox.UseVisualStyleBackColor = true;
        this.Barcode2Value2_CheckBox.CheckedChanged += this.Doc2Barcode2_CheckBox_CheckedChanged;
        // 
        // PreviousFieldValue_GroupBox
        // 
        this.PreviousFieldValue_GroupBox.AutoSize = true;
        this.PreviousFieldValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.PreviousFieldValue_GroupBox.Controls.Add(this.PreviousFieldValue_TableLayoutPanel);
        this.PreviousFieldValue_GroupBox.Dock = DockStyle.Fill;
        this.PreviousFieldValue_GroupBox.Location = new System.Drawing.Point(3, 256);
        this.PreviousFieldValue_GroupBox.Name = "PreviousFieldValue_GroupBox";
        this.PreviousFieldValue_GroupBox.Size = new System.Drawing.Size(490, 74);
        this.PreviousFieldValue_GroupBox.TabIndex = 1;
        this.PreviousFieldValue_GroupBox.TabStop = false;
        this.PreviousFieldValue_GroupBox.Text = "Previous Field Value";
        // 
        // PreviousFieldValue_TableLayoutPanel
        // 
        this.PreviousFieldValue_TableLayoutPanel.AutoSize = true;
        this.PreviousFieldValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.PreviousFieldValue_TableLayoutPanel.ColumnCount = 3;
        this.PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.PreviousFieldValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 474F));
        this.PreviousFieldValue_TableLayoutPanel.Controls.Add(this.IncrementFromField_ComboBox, 2, 1);
        this.PreviousFieldValue_TableLayoutPanel.Controls.Add(this.ReusePreviousValue_CheckBox, 0, 0);
        this.PreviousFieldValue_TableLayoutPanel.Controls.Add(this.IncrementItBy_Label, 0, 1);
        this.PreviousFieldValue_TableLayoutPanel.Controls.Add(this.IncrementItBy_TextBox, 1, 1);
        this.PreviousFieldValue_TableLayoutPanel.Dock = DockStyle.Fill;
        this.PreviousFieldValue_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        this.PreviousFieldValue_TableLayoutPanel.Name = "PreviousFieldValue_TableLayoutPanel";
        this.PreviousFieldValue_TableLayoutPanel.RowCount = 2;
        this.PreviousFieldValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this.PreviousFieldValue_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this.PreviousFieldValue_TableLayoutPanel.Size = new System.Drawing.Size(484, 54);
        this.PreviousFieldValue_TableLayoutPanel.TabIndex = 0;
        // 
        // IncrementFromField_ComboBox
        // 
        this.IncrementFromField_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.IncrementFromField_ComboBox.Enabled = false;
        this.IncrementFromField_ComboBox.FormattingEnabled = true;
        this.IncrementFromField_ComboBox.Location = new System.Drawing.Point(156, 30);
        this.IncrementFromField_ComboBox.Name = "IncrementFromField_ComboBox";
        this.IncrementFromField_ComboBox.Size = new System.Drawing.Size(254, 23);
        this.IncrementFromField_ComboBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.IncrementFromField_ComboBox,
            "Select an item to add to the previous value");
        // 
        // ReusePreviousValue_CheckBox
        // 
        this.ReusePreviousValue_CheckBox.Anchor = AnchorStyles.Left;
        this.ReusePreviousValue_CheckBox.AutoSize = true;
        this.PreviousFieldValue_TableLayoutPanel.SetColumnSpan(this.ReusePreviousValue_CheckBox, 3);
        this.ReusePreviousValue_CheckBox.Location = new System.Drawing.Point(3, 4);
        this.ReusePreviousValue_CheckBox.Name = "ReusePreviousValue_CheckBox";
        this.ReusePreviousValue_CheckBox.Size = new System.Drawing.Size(146, 19);
        this.ReusePreviousValue_CheckBox.TabIndex = 0;
        this.ReusePreviousValue_CheckBox.Text = "Reuse Previous Value";
        this.Main_ToolTip.SetToolTip(this.ReusePreviousValue_CheckBox,
            "Reuse the field value entered on the previous image");
        this.ReusePreviousValue_CheckBox.UseVisualStyleBackColor = true;
        this.ReusePreviousValue_CheckBox.CheckedChanged += this.ReusePreviousValue_CheckBox_CheckedChanged;
        // 
        // IncrementItBy_Label
        // 
        this.IncrementItBy_Label.Anchor = AnchorStyles.Left;
        this.IncrementItBy_Label.AutoSize = true;
        this.IncrementItBy_Label.Enabled = false;
        this.IncrementItBy_Label.Location = new System.Drawing.Point(3, 33);
        this.IncrementItBy_Label.Name = "IncrementItBy_Label";
        this.IncrementItBy_Label.Size = new System.Drawing.Size(90, 15);
        this.IncrementItBy_Label.TabIndex = 1;
        this.IncrementItBy_Label.Text = "Increment It By:";
        // 
        // IncrementItBy_TextBox
        // 
        this.IncrementItBy_TextBox.Anchor = AnchorStyles.Left;
        this.IncrementItBy_TextBox.Enabled = false;
        this.IncrementItBy_TextBox.Location = new System.Drawing.Point(99, 30);
        this.IncrementItBy_TextBox.Name = "IncrementItBy_TextBox";
        this.IncrementItBy_TextBox.Size = new System.Drawing.Size(51, 21);
        this.IncrementItBy_TextBox.TabIndex = 2;
        this.Main_ToolTip.SetToolTip(this.IncrementItBy_TextBox,
            "Enter a numeric value to increment by e.g. -1, 1,2 (0 = disabled)");
        this.IncrementItBy_TextBox.KeyPress += this.IncrementItBy_TextBox_KeyPress;
        // 
        // BrowseForFolder_GroupBox
        // 
        this.BrowseForFolder_GroupBox.AutoSize = true;
        this.BrowseForFolder_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BrowseForFolder_GroupBox.Controls.Add(this.BrowseForFolder_FlowLayoutPanel);
        this.BrowseForFolder_GroupBox.Dock = DockStyle.Fill;
        this.BrowseForFolder_GroupBox.Location = new System.Drawing.Point(614, 256);
        this.BrowseForFolder_GroupBox.Name = "BrowseForFolder_GroupBox";
        this.BrowseForFolder_GroupBox.Size = new System.Drawing.Size(153, 74);
    }
}
