using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiRegoPoint_Form : FenveTia
    {
        [DebuggerNonUserCode()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiRegoPoint_Form));
            this.RegistrationPoint_GroupBox = new System.Windows.Forms.GroupBox();
            this.RegistrationPoint_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Enable_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.PointEnabled_CheckBox = new System.Windows.Forms.CheckBox();
            this.FormID_CheckBox = new System.Windows.Forms.CheckBox();
            this.TestPointResults_GroupBox = new System.Windows.Forms.GroupBox();
            this.TestPointResults_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Warning_Label = new System.Windows.Forms.Label();
            this.After_ImageXView = new ImageXView(this.components);
            this.TableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.FoundText_Label = new System.Windows.Forms.Label();
            this.X_Label = new System.Windows.Forms.Label();
            this.Y_Label = new System.Windows.Forms.Label();
            this.W_Label = new System.Windows.Forms.Label();
            this.H_Label = new System.Windows.Forms.Label();
            this.X_TextBox = new System.Windows.Forms.TextBox();
            this.Y_TextBox = new System.Windows.Forms.TextBox();
            this.W_TextBox = new System.Windows.Forms.TextBox();
            this.H_TextBox = new System.Windows.Forms.TextBox();
            this.FoundText_TextBox = new System.Windows.Forms.TextBox();
            this.Confidence_TextBox = new System.Windows.Forms.TextBox();
            this.Confidence_Label = new System.Windows.Forms.Label();
            this.CharacterMatchPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.CharacterMatchPercentage_Label = new System.Windows.Forms.Label();
            this.Dimensions_Label = new System.Windows.Forms.Label();
            this.Before_ImageXView = new ImageXView(this.components);
            this.PointAfter_Label = new System.Windows.Forms.Label();
            this.RefreshButton_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Refresh_Button = new System.Windows.Forms.Button();
            this.Ruler_Button = new System.Windows.Forms.Button();
            this.PointBefore_Label = new System.Windows.Forms.Label();
            this.RegistrationPoint_TabControl = new System.Windows.Forms.TabControl();
            this.Recognition_TabPage = new System.Windows.Forms.TabPage();
            this.ZoneCriteria_GroupBox = new System.Windows.Forms.GroupBox();
            this.ZoneLocationCriteria_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.TableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.Left_Label = new System.Windows.Forms.Label();
            this.Left_TextBox = new System.Windows.Forms.TextBox();
            this.Top_Label = new System.Windows.Forms.Label();
            this.Top_TextBox = new System.Windows.Forms.TextBox();
            this.Right_Label = new System.Windows.Forms.Label();
            this.Bottom_Label = new System.Windows.Forms.Label();
            this.Bottom_TextBox = new System.Windows.Forms.TextBox();
            this.Right_TextBox = new System.Windows.Forms.TextBox();
            this.TableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.SearchAreaPercentage_Label = new System.Windows.Forms.Label();
            this.SearchAreaPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.SearchText_Label = new System.Windows.Forms.Label();
            this.SearchText_TextBox = new System.Windows.Forms.TextBox();
            this.EditRegex_Button = new System.Windows.Forms.Button();
            this.UseSearchTextAsRegex_CheckBox = new System.Windows.Forms.CheckBox();
            this.UseOdbcLookup_CheckBox = new System.Windows.Forms.CheckBox();
            this.OdbcSettings_Button = new System.Windows.Forms.Button();
            this.RecognitionSelection_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Language_Label = new System.Windows.Forms.Label();
            this.BCRSettings_Button = new System.Windows.Forms.Button();
            this.UseOCRRecognition_RadioButton = new System.Windows.Forms.RadioButton();
            this.UseBCRRecognition_RadioButton = new System.Windows.Forms.RadioButton();
            this.UseShapeRecognition_RadioButton = new System.Windows.Forms.RadioButton();
            this.OCRLanguages_ListView = new System.Windows.Forms.ListView();
            this.LanguageName_Column = new System.Windows.Forms.ColumnHeader();
            this.ConfidenceRequired_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.MinimumShapeConfidence_Label = new System.Windows.Forms.Label();
            this.MinimumShapeConfidence_TextBox = new System.Windows.Forms.TextBox();
            this.MatchPercentage_Label = new System.Windows.Forms.Label();
            this.EnhanceOcrLineDetection_CheckBox = new System.Windows.Forms.CheckBox();
            this.MatchPercentage_TextBox = new System.Windows.Forms.TextBox();
            this.Enhancement_TabPage = new System.Windows.Forms.TabPage();
            this.ZoneEnhancement_GroupBox = new System.Windows.Forms.GroupBox();
            this.Enhancement_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ZoneEnhancementSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Smooth_CheckBox = new System.Windows.Forms.CheckBox();
            this.ResizeHorizontally_TextBox = new System.Windows.Forms.TextBox();
            this.Despeckle_TextBox = new System.Windows.Forms.TextBox();
            this.ThickenLines_CheckBox = new System.Windows.Forms.CheckBox();
            this.ThinLines_CheckBox = new System.Windows.Forms.CheckBox();
            this.Despeckle_CheckBox = new System.Windows.Forms.CheckBox();
            this.Deskew_CheckBox = new System.Windows.Forms.CheckBox();
            this.NegateInvert_CheckBox = new System.Windows.Forms.CheckBox();
            this.ResizeHorizontally_Label = new System.Windows.Forms.Label();
            this.Rotate_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Rotate_Label = new System.Windows.Forms.Label();
            this.Rotate0_RadioButton = new System.Windows.Forms.RadioButton();
            this.Rotate90_RadioButton = new System.Windows.Forms.RadioButton();
            this.Rotate180_RadioButton = new System.Windows.Forms.RadioButton();
            this.Rotate270_RadioButton = new System.Windows.Forms.RadioButton();
            this.ResizeVertically_Label = new System.Windows.Forms.Label();
            this.ResizeVertically_TextBox = new System.Windows.Forms.TextBox();
            this.LineRemovalSettings_GroupBox = new System.Windows.Forms.GroupBox();
            this.LineRemovalSettings_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.RemoveLinesCharacterRepairSize_Label = new System.Windows.Forms.Label();
            this.RemoveLinesMinimumAspectRatio_Label = new System.Windows.Forms.Label();
            this.PerformBoxLineRemoval_CheckBox = new System.Windows.Forms.CheckBox();
            this.LineMaxGapWidth_Label = new System.Windows.Forms.Label();
            this.LineMaxGapWidth_TextBox = new System.Windows.Forms.TextBox();
            this.LineWidth_Label = new System.Windows.Forms.Label();
            this.LineLength_Label = new System.Windows.Forms.Label();
            this.LineWidth_TextBox = new System.Windows.Forms.TextBox();
            this.LineLength_TextBox = new System.Windows.Forms.TextBox();
            this.RemoveLinesCharacterRepairSize_TextBox = new System.Windows.Forms.TextBox();
            this.RemoveLinesMinimumAspectRatio_TextBox = new System.Windows.Forms.TextBox();
            this.ConvertColours_GroupBox = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.DropoutExclusiveColourRange_CheckBox = new System.Windows.Forms.CheckBox();
            this.ToBlue_TextBox = new System.Windows.Forms.TextBox();
            this.ToGreen_TextBox = new System.Windows.Forms.TextBox();
            this.ToRed_TextBox = new System.Windows.Forms.TextBox();
            this.EndBlue_TextBox = new System.Windows.Forms.TextBox();
            this.EndGreen_TextBox = new System.Windows.Forms.TextBox();
            this.EndRed_TextBox = new System.Windows.Forms.TextBox();
            this.StartBlue_TextBox = new System.Windows.Forms.TextBox();
            this.StartGreen_TextBox = new System.Windows.Forms.TextBox();
            this.Start_Label = new System.Windows.Forms.Label();
            this.End_Label = new System.Windows.Forms.Label();
            this.To_Label = new System.Windows.Forms.Label();
            this.StartReset_Button = new System.Windows.Forms.Button();
            this.EndReset_Button = new System.Windows.Forms.Button();
            this.ToReset_Button = new System.Windows.Forms.Button();
            this.StartRed_TextBox = new System.Windows.Forms.TextBox();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Test_Button = new System.Windows.Forms.Button();
            this.Form_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.RegistrationPoint_GroupBox.SuspendLayout();
            this.RegistrationPoint_TableLayoutPanel.SuspendLayout();
            this.Enable_FlowLayoutPanel.SuspendLayout();
            this.TestPointResults_GroupBox.SuspendLayout();
            this.TestPointResults_TableLayoutPanel.SuspendLayout();
            this.TableLayoutPanel7.SuspendLayout();
            this.RefreshButton_FlowLayoutPanel.SuspendLayout();
            this.RegistrationPoint_TabControl.SuspendLayout();
            this.Recognition_TabPage.SuspendLayout();
            this.ZoneCriteria_GroupBox.SuspendLayout();
            this.ZoneLocationCriteria_TableLayoutPanel.SuspendLayout();
            this.TableLayoutPanel4.SuspendLayout();
            this.TableLayoutPanel5.SuspendLayout();
            this.RecognitionSelection_TableLayoutPanel.SuspendLayout();
            this.ConfidenceRequired_FlowLayoutPanel.SuspendLayout();
            this.Enhancement_TabPage.SuspendLayout();
            this.ZoneEnhancement_GroupBox.SuspendLayout();
            this.Enhancement_TableLayoutPanel.SuspendLayout();
            this.ZoneEnhancementSettings_TableLayoutPanel.SuspendLayout();
            this.Rotate_FlowLayoutPanel.SuspendLayout();
            this.LineRemovalSettings_GroupBox.SuspendLayout();
            this.LineRemovalSettings_TableLayoutPanel.SuspendLayout();
            this.ConvertColours_GroupBox.SuspendLayout();
            this.TableLayoutPanel2.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // RegistrationPoint_GroupBox
            // 
            this.RegistrationPoint_GroupBox.AutoSize = true;
            this.RegistrationPoint_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RegistrationPoint_GroupBox.Controls.Add(this.RegistrationPoint_TableLayoutPanel);
            this.RegistrationPoint_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RegistrationPoint_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.RegistrationPoint_GroupBox.Name = "RegistrationPoint_GroupBox";
            this.RegistrationPoint_GroupBox.Size = new System.Drawing.Size(695, 600);
            this.RegistrationPoint_GroupBox.TabIndex = 0;
            this.RegistrationPoint_GroupBox.TabStop = false;
            this.RegistrationPoint_GroupBox.Text = "Registration Point";
            // 
            // RegistrationPoint_TableLayoutPanel
            // 
            this.RegistrationPoint_TableLayoutPanel.AutoSize = true;
            this.RegistrationPoint_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RegistrationPoint_TableLayoutPanel.ColumnCount = 2;
            this.RegistrationPoint_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.RegistrationPoint_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.RegistrationPoint_TableLayoutPanel.Controls.Add(this.Enable_FlowLayoutPanel, 0, 0);
            this.RegistrationPoint_TableLayoutPanel.Controls.Add(this.TestPointResults_GroupBox, 1, 0);
            this.RegistrationPoint_TableLayoutPanel.Controls.Add(this.RegistrationPoint_TabControl, 0, 1);
            this.RegistrationPoint_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RegistrationPoint_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.RegistrationPoint_TableLayoutPanel.Name = "RegistrationPoint_TableLayoutPanel";
            this.RegistrationPoint_TableLayoutPanel.RowCount = 2;
            this.RegistrationPoint_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RegistrationPoint_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RegistrationPoint_TableLayoutPanel.Size = new System.Drawing.Size(689, 580);
            this.RegistrationPoint_TableLayoutPanel.TabIndex = 3;
            // 
            // Enable_FlowLayoutPanel
            // 
            this.Enable_FlowLayoutPanel.AutoSize = true;
            this.Enable_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Enable_FlowLayoutPanel.Controls.Add(this.PointEnabled_CheckBox);
            this.Enable_FlowLayoutPanel.Controls.Add(this.FormID_CheckBox);
            this.Enable_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Enable_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.Enable_FlowLayoutPanel.Name = "Enable_FlowLayoutPanel";
            this.Enable_FlowLayoutPanel.Size = new System.Drawing.Size(338, 25);
            this.Enable_FlowLayoutPanel.TabIndex = 0;
            this.Enable_FlowLayoutPanel.WrapContents = false;
            // 
            // PointEnabled_CheckBox
            // 
            this.PointEnabled_CheckBox.AutoSize = true;
            this.PointEnabled_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.PointEnabled_CheckBox.Name = "PointEnabled_CheckBox";
            this.PointEnabled_CheckBox.Size = new System.Drawing.Size(72, 19);
            this.PointEnabled_CheckBox.TabIndex = 0;
            this.PointEnabled_CheckBox.Text = "Enabled";
            this.Form_ToolTip.SetToolTip(this.PointEnabled_CheckBox, "Tick this to enable the registration point");
            this.PointEnabled_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FormID_CheckBox
            // 
            this.FormID_CheckBox.AutoSize = true;
            this.FormID_CheckBox.Location = new System.Drawing.Point(81, 3);
            this.FormID_CheckBox.Name = "FormID_CheckBox";
            this.FormID_CheckBox.Size = new System.Drawing.Size(142, 19);
            this.FormID_CheckBox.TabIndex = 1;
            this.FormID_CheckBox.Text = "Use As Form ID Point";
            this.Form_ToolTip.SetToolTip(this.FormID_CheckBox, "Tick this to use the rego point as a form ID point (requires optional Forms Recogn" +
        "ition module)");
            this.FormID_CheckBox.UseVisualStyleBackColor = true;
            // 
            // TestPointResults_GroupBox
            // 
            this.TestPointResults_GroupBox.AutoSize = true;
            this.TestPointResults_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TestPointResults_GroupBox.Controls.Add(this.TestPointResults_TableLayoutPanel);
            this.TestPointResults_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TestPointResults_GroupBox.Location = new System.Drawing.Point(347, 3);
            this.TestPointResults_GroupBox.Name = "TestPointResults_GroupBox";
            this.RegistrationPoint_TableLayoutPanel.SetRowSpan(this.TestPointResults_GroupBox, 2);
            this.TestPointResults_GroupBox.Size = new System.Drawing.Size(339, 574);
            this.TestPointResults_GroupBox.TabIndex = 2;
            this.TestPointResults_GroupBox.TabStop = false;
            this.TestPointResults_GroupBox.Text = "Test Point Results";
            // 
            // TestPointResults_TableLayoutPanel
            // 
            this.TestPointResults_TableLayoutPanel.AutoSize = true;
            this.TestPointResults_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TestPointResults_TableLayoutPanel.ColumnCount = 1;
            this.TestPointResults_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.Warning_Label, 0, 7);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.After_ImageXView, 0, 4);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.TableLayoutPanel7, 0, 6);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.Dimensions_Label, 0, 5);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.Before_ImageXView, 0, 2);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.PointAfter_Label, 0, 3);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.RefreshButton_FlowLayoutPanel, 0, 0);
            this.TestPointResults_TableLayoutPanel.Controls.Add(this.PointBefore_Label, 0, 1);
            this.TestPointResults_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TestPointResults_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.TestPointResults_TableLayoutPanel.Name = "TestPointResults_TableLayoutPanel";
            this.TestPointResults_TableLayoutPanel.RowCount = 8;
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TestPointResults_TableLayoutPanel.Size = new System.Drawing.Size(333, 554);
            this.TestPointResults_TableLayoutPanel.TabIndex = 8;
            // 
            // Warning_Label
            // 
            this.Warning_Label.AutoSize = true;
            this.Warning_Label.ForeColor = System.Drawing.Color.Red;
            this.Warning_Label.Location = new System.Drawing.Point(3, 538);
            this.Warning_Label.MinimumSize = new System.Drawing.Size(0, 15);
            this.Warning_Label.Name = "Warning_Label";
            this.Warning_Label.Size = new System.Drawing.Size(87, 15);
            this.Warning_Label.TabIndex = 7;
            this.Warning_Label.Text = "Warning Label";
            this.Warning_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // After_ImageXView
            // 
            this.After_ImageXView.AutoResize = (Drarivan.ImagXpressSdk.AutoResizeType)4;
            this.After_ImageXView.AutoSize = true;
            this.After_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.After_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.After_ImageXView.Location = new System.Drawing.Point(3, 260);
            this.After_ImageXView.MinimumSize = new System.Drawing.Size(50, 100);
            this.After_ImageXView.Name = "After_ImageXView";
            this.After_ImageXView.Size = new System.Drawing.Size(327, 171);
            this.After_ImageXView.TabIndex = 4;
            // 
            // TableLayoutPanel7
            // 
            this.TableLayoutPanel7.AutoSize = true;
            this.TableLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanel7.ColumnCount = 8;
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel7.Controls.Add(this.FoundText_Label, 0, 0);
            this.TableLayoutPanel7.Controls.Add(this.X_Label, 0, 2);
            this.TableLayoutPanel7.Controls.Add(this.Y_Label, 2, 2);
            this.TableLayoutPanel7.Controls.Add(this.W_Label, 4, 2);
            this.TableLayoutPanel7.Controls.Add(this.H_Label, 6, 2);
            this.TableLayoutPanel7.Controls.Add(this.X_TextBox, 1, 2);
            this.TableLayoutPanel7.Controls.Add(this.Y_TextBox, 3, 2);
            this.TableLayoutPanel7.Controls.Add(this.W_TextBox, 5, 2);
            this.TableLayoutPanel7.Controls.Add(this.H_TextBox, 7, 2);
            this.TableLayoutPanel7.Controls.Add(this.FoundText_TextBox, 3, 0);
            this.TableLayoutPanel7.Controls.Add(this.Confidence_TextBox, 2, 1);
            this.TableLayoutPanel7.Controls.Add(this.Confidence_Label, 0, 1);
            this.TableLayoutPanel7.Controls.Add(this.CharacterMatchPercentage_TextBox, 7, 1);
            this.TableLayoutPanel7.Controls.Add(this.CharacterMatchPercentage_Label, 4, 1);
            this.TableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel7.Location = new System.Drawing.Point(3, 454);
            this.TableLayoutPanel7.Name = "TableLayoutPanel7";
            this.TableLayoutPanel7.RowCount = 3;
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel7.Size = new System.Drawing.Size(327, 81);
            this.TableLayoutPanel7.TabIndex = 6;
            // 
            // FoundText_Label
            // 
            this.FoundText_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FoundText_Label.AutoSize = true;
            this.TableLayoutPanel7.SetColumnSpan(this.FoundText_Label, 3);
            this.FoundText_Label.Location = new System.Drawing.Point(3, 6);
            this.FoundText_Label.Name = "FoundText_Label";
            this.FoundText_Label.Size = new System.Drawing.Size(71, 15);
            this.FoundText_Label.TabIndex = 0;
            this.FoundText_Label.Text = "Found Text:";
            // 
            // X_Label
            // 
            this.X_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.X_Label.AutoSize = true;
            this.X_Label.Location = new System.Drawing.Point(3, 60);
            this.X_Label.Name = "X_Label";
            this.X_Label.Size = new System.Drawing.Size(18, 15);
            this.X_Label.TabIndex = 6;
            this.X_Label.Text = "X:";
            // 
            // Y_Label
            // 
            this.Y_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Y_Label.AutoSize = true;
            this.Y_Label.Location = new System.Drawing.Point(73, 60);
            this.Y_Label.Name = "Y_Label";
            this.Y_Label.Size = new System.Drawing.Size(17, 15);
            this.Y_Label.TabIndex = 8;
            this.Y_Label.Text = "Y:";
            // 
            // W_Label
            // 
            this.W_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.W_Label.AutoSize = true;
            this.W_Label.Location = new System.Drawing.Point(142, 60);
            this.W_Label.Name = "W_Label";
            this.W_Label.Size = new System.Drawing.Size(21, 15);
            this.W_Label.TabIndex = 10;
            this.W_Label.Text = "W:";
            // 
            // H_Label
            // 
            this.H_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.H_Label.AutoSize = true;
            this.H_Label.Location = new System.Drawing.Point(215, 60);
            this.H_Label.Name = "H_Label";
            this.H_Label.Size = new System.Drawing.Size(19, 15);
            this.H_Label.TabIndex = 12;
            this.H_Label.Text = "H:";
            // 
            // X_TextBox
            // 
            this.X_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.X_TextBox.Location = new System.Drawing.Point(27, 57);
            this.X_TextBox.Name = "X_TextBox";
            this.X_TextBox.ReadOnly = true;
            this.X_TextBox.Size = new System.Drawing.Size(40, 21);
            this.X_TextBox.TabIndex = 7;
            this.Form_ToolTip.SetToolTip(this.X_TextBox, "X co-ordinate of rego point");
            // 
            // Y_TextBox
            // 
            this.Y_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Y_TextBox.Location = new System.Drawing.Point(96, 57);
            this.Y_TextBox.Name = "Y_TextBox";
            this.Y_TextBox.ReadOnly = true;
            this.Y_TextBox.Size = new System.Drawing.Size(40, 21);
            this.Y_TextBox.TabIndex = 9;
            this.Form_ToolTip.SetToolTip(this.Y_TextBox, "Y co-ordinate of rego point");
            // 
            // W_TextBox
            // 
            this.W_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.W_TextBox.Location = new System.Drawing.Point(169, 57);
            this.W_TextBox.Name = "W_TextBox";
            this.W_TextBox.ReadOnly = true;
            this.W_TextBox.Size = new System.Drawing.Size(40, 21);
            this.W_TextBox.TabIndex = 11;
            this.Form_ToolTip.SetToolTip(this.W_TextBox, "Width of shape rego point");
            // 
            // H_TextBox
            // 
            this.H_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.H_TextBox.Location = new System.Drawing.Point(240, 57);
            this.H_TextBox.Name = "H_TextBox";
            this.H_TextBox.ReadOnly = true;
            this.H_TextBox.Size = new System.Drawing.Size(40, 21);
            this.H_TextBox.TabIndex = 13;
            this.Form_ToolTip.SetToolTip(this.H_TextBox, "Height of shape rego point");
            // 
            // FoundText_TextBox
            // 
            this.FoundText_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TableLayoutPanel7.SetColumnSpan(this.FoundText_TextBox, 5);
            this.FoundText_TextBox.Location = new System.Drawing.Point(96, 3);
            this.FoundText_TextBox.Name = "FoundText_TextBox";
            this.FoundText_TextBox.ReadOnly = true;
            this.FoundText_TextBox.Size = new System.Drawing.Size(197, 21);
            this.FoundText_TextBox.TabIndex = 1;
            this.Form_ToolTip.SetToolTip(this.FoundText_TextBox, "Recognised Text");
            // 
            // Confidence_TextBox
            // 
            this.Confidence_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TableLayoutPanel7.SetColumnSpan(this.Confidence_TextBox, 2);
            this.Confidence_TextBox.Location = new System.Drawing.Point(73, 30);
            this.Confidence_TextBox.Name = "Confidence_TextBox";
            this.Confidence_TextBox.ReadOnly = true;
            this.Confidence_TextBox.Size = new System.Drawing.Size(36, 21);
            this.Confidence_TextBox.TabIndex = 3;
            this.Form_ToolTip.SetToolTip(this.Confidence_TextBox, "Confidence % reported by recognition engine");
            // 
            // Confidence_Label
            // 
            this.Confidence_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Confidence_Label.AutoSize = true;
            this.TableLayoutPanel7.SetColumnSpan(this.Confidence_Label, 2);
            this.Confidence_Label.Location = new System.Drawing.Point(3, 33);
            this.Confidence_Label.Name = "Confidence_Label";
            this.Confidence_Label.Size = new System.Drawing.Size(49, 15);
            this.Confidence_Label.TabIndex = 2;
            this.Confidence_Label.Text = "Conf %:";
            // 
            // CharacterMatchPercentage_TextBox
            // 
            this.CharacterMatchPercentage_TextBox.Location = new System.Drawing.Point(240, 30);
            this.CharacterMatchPercentage_TextBox.Name = "CharacterMatchPercentage_TextBox";
            this.CharacterMatchPercentage_TextBox.ReadOnly = true;
            this.CharacterMatchPercentage_TextBox.Size = new System.Drawing.Size(39, 21);
            this.CharacterMatchPercentage_TextBox.TabIndex = 5;
            // 
            // CharacterMatchPercentage_Label
            // 
            this.CharacterMatchPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.CharacterMatchPercentage_Label.AutoSize = true;
            this.TableLayoutPanel7.SetColumnSpan(this.CharacterMatchPercentage_Label, 3);
            this.CharacterMatchPercentage_Label.Location = new System.Drawing.Point(142, 33);
            this.CharacterMatchPercentage_Label.Name = "CharacterMatchPercentage_Label";
            this.CharacterMatchPercentage_Label.Size = new System.Drawing.Size(87, 15);
            this.CharacterMatchPercentage_Label.TabIndex = 4;
            this.CharacterMatchPercentage_Label.Text = "% Char Match:";
            // 
            // Dimensions_Label
            // 
            this.Dimensions_Label.AutoSize = true;
            this.Dimensions_Label.BackColor = System.Drawing.Color.Yellow;
            this.Dimensions_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Dimensions_Label.Location = new System.Drawing.Point(3, 434);
            this.Dimensions_Label.Name = "Dimensions_Label";
            this.Dimensions_Label.Size = new System.Drawing.Size(178, 17);
            this.Dimensions_Label.TabIndex = 5;
            this.Dimensions_Label.Text = "Ruler: W = 0 pixels H = 0 pixels";
            this.Dimensions_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Dimensions_Label.Visible = false;
            // 
            // Before_ImageXView
            // 
            this.Before_ImageXView.AutoResize = (Drarivan.ImagXpressSdk.AutoResizeType)4;
            this.Before_ImageXView.AutoSize = true;
            this.Before_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Before_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Before_ImageXView.Location = new System.Drawing.Point(3, 68);
            this.Before_ImageXView.MinimumSize = new System.Drawing.Size(50, 100);
            this.Before_ImageXView.Name = "Before_ImageXView";
            this.Before_ImageXView.Size = new System.Drawing.Size(327, 171);
            this.Before_ImageXView.TabIndex = 2;
            // 
            // PointAfter_Label
            // 
            this.PointAfter_Label.AutoSize = true;
            this.PointAfter_Label.Location = new System.Drawing.Point(3, 242);
            this.PointAfter_Label.Name = "PointAfter_Label";
            this.PointAfter_Label.Size = new System.Drawing.Size(180, 15);
            this.PointAfter_Label.TabIndex = 3;
            this.PointAfter_Label.Text = "Point After Image Enhancement";
            // 
            // RefreshButton_FlowLayoutPanel
            // 
            this.RefreshButton_FlowLayoutPanel.AutoSize = true;
            this.RefreshButton_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RefreshButton_FlowLayoutPanel.Controls.Add(this.Refresh_Button);
            this.RefreshButton_FlowLayoutPanel.Controls.Add(this.Ruler_Button);
            this.RefreshButton_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RefreshButton_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.RefreshButton_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.RefreshButton_FlowLayoutPanel.Name = "RefreshButton_FlowLayoutPanel";
            this.RefreshButton_FlowLayoutPanel.Size = new System.Drawing.Size(327, 44);
            this.RefreshButton_FlowLayoutPanel.TabIndex = 0;
            // 
            // Refresh_Button
            // 
            this.Refresh_Button.AutoSize = true;
            this.Refresh_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Refresh_Button.Location = new System.Drawing.Point(229, 3);
            this.Refresh_Button.MinimumSize = new System.Drawing.Size(95, 38);
            this.Refresh_Button.Name = "Refresh_Button";
            this.Refresh_Button.Size = new System.Drawing.Size(95, 38);
            this.Refresh_Button.TabIndex = 1;
            this.Refresh_Button.Text = "&Refresh";
            this.Form_ToolTip.SetToolTip(this.Refresh_Button, "Redisplay the registration point");
            this.Refresh_Button.UseVisualStyleBackColor = true;
            this.Refresh_Button.Click += new System.EventHandler(this.Refresh_Button_Click);
            // 
            // Ruler_Button
            // 
            this.Ruler_Button.AutoSize = true;
            this.Ruler_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Ruler_Button.Image = global::PriraTor.Desktop.Properties.Resources.Rulers;
            this.Ruler_Button.Location = new System.Drawing.Point(185, 3);
            this.Ruler_Button.MinimumSize = new System.Drawing.Size(38, 38);
            this.Ruler_Button.Name = "Ruler_Button";
            this.Ruler_Button.Size = new System.Drawing.Size(38, 38);
            this.Ruler_Button.TabIndex = 0;
            this.Form_ToolTip.SetToolTip(this.Ruler_Button, "Show Rulers");
            this.Ruler_Button.UseVisualStyleBackColor = true;
            this.Ruler_Button.Click += new System.EventHandler(this.Ruler_Button_Click);
            // 
            // PointBefore_Label
            // 
            this.PointBefore_Label.AutoSize = true;
            this.PointBefore_Label.Location = new System.Drawing.Point(3, 50);
            this.PointBefore_Label.Name = "PointBefore_Label";
            this.PointBefore_Label.Size = new System.Drawing.Size(192, 15);
            this.PointBefore_Label.TabIndex = 1;
            this.PointBefore_Label.Text = "Point Before Image Enhancement";
            // 
            // RegistrationPoint_TabControl
            // 
            this.RegistrationPoint_TabControl.Controls.Add(this.Recognition_TabPage);
            this.RegistrationPoint_TabControl.Controls.Add(this.Enhancement_TabPage);
            this.RegistrationPoint_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RegistrationPoint_TabControl.Location = new System.Drawing.Point(3, 34);
            this.RegistrationPoint_TabControl.Name = "RegistrationPoint_TabControl";
            this.RegistrationPoint_TabControl.SelectedIndex = 0;
            this.RegistrationPoint_TabControl.Size = new System.Drawing.Size(338, 543);
            this.RegistrationPoint_TabControl.TabIndex = 1;
            // 
            // Recognition_TabPage
            // 
            this.Recognition_TabPage.Controls.Add(this.ZoneCriteria_GroupBox);
            this.Recognition_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Recognition_TabPage.Name = "Recognition_TabPage";
            this.Recognition_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Recognition_TabPage.Size = new System.Drawing.Size(330, 515);
            this.Recognition_TabPage.TabIndex = 0;
            this.Recognition_TabPage.Text = "Recognition";
            this.Recognition_TabPage.UseVisualStyleBackColor = true;
            // 
            // ZoneCriteria_GroupBox
            // 
            this.ZoneCriteria_GroupBox.AutoSize = true;
            this.ZoneCriteria_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneCriteria_GroupBox.Controls.Add(this.ZoneLocationCriteria_TableLayoutPanel);
            this.ZoneCriteria_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneCriteria_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.ZoneCriteria_GroupBox.Name = "ZoneCriteria_GroupBox";
            this.ZoneCriteria_GroupBox.Size = new System.Drawing.Size(324, 509);
            this.ZoneCriteria_GroupBox.TabIndex = 0;
            this.ZoneCriteria_GroupBox.TabStop = false;
            this.ZoneCriteria_GroupBox.Text = "Zone Location Criteria";
            // 
            // ZoneLocationCriteria_TableLayoutPanel
            // 
            this.ZoneLocationCriteria_TableLayoutPanel.AutoSize = true;
            this.ZoneLocationCriteria_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneLocationCriteria_TableLayoutPanel.ColumnCount = 1;
            this.ZoneLocationCriteria_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ZoneLocationCriteria_TableLayoutPanel.Controls.Add(this.TableLayoutPanel4, 0, 0);
            this.ZoneLocationCriteria_TableLayoutPanel.Controls.Add(this.TableLayoutPanel5, 0, 1);
            this.ZoneLocationCriteria_TableLayoutPanel.Controls.Add(this.RecognitionSelection_TableLayoutPanel, 0, 2);
            this.ZoneLocationCriteria_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneLocationCriteria_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.ZoneLocationCriteria_TableLayoutPanel.Name = "ZoneLocationCriteria_TableLayoutPanel";
            this.ZoneLocationCriteria_TableLayoutPanel.RowCount = 3;
            this.ZoneLocationCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneLocationCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneLocationCriteria_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneLocationCriteria_TableLayoutPanel.Size = new System.Drawing.Size(318, 489);
            this.ZoneLocationCriteria_TableLayoutPanel.TabIndex = 1;
            // 
            // TableLayoutPanel4
            // 
            this.TableLayoutPanel4.AutoSize = true;
            this.TableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanel4.ColumnCount = 8;
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.TableLayoutPanel4.Controls.Add(this.Left_Label, 0, 0);
            this.TableLayoutPanel4.Controls.Add(this.Left_TextBox, 1, 0);
            this.TableLayoutPanel4.Controls.Add(this.Top_Label, 2, 0);
            this.TableLayoutPanel4.Controls.Add(this.Top_TextBox, 3, 0);
            this.TableLayoutPanel4.Controls.Add(this.Right_Label, 4, 0);
            this.TableLayoutPanel4.Controls.Add(this.Bottom_Label, 6, 0);
            this.TableLayoutPanel4.Controls.Add(this.Bottom_TextBox, 7, 0);
            this.TableLayoutPanel4.Controls.Add(this.Right_TextBox, 5, 0);
            this.TableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.TableLayoutPanel4.Name = "TableLayoutPanel4";
            this.TableLayoutPanel4.RowCount = 1;
            this.TableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel4.Size = new System.Drawing.Size(312, 27);
            this.TableLayoutPanel4.TabIndex = 0;
            // 
            // Left_Label
            // 
            this.Left_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Left_Label.AutoSize = true;
            this.Left_Label.Location = new System.Drawing.Point(3, 6);
            this.Left_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.Left_Label.Name = "Left_Label";
            this.Left_Label.Size = new System.Drawing.Size(14, 15);
            this.Left_Label.TabIndex = 0;
            this.Left_Label.Text = "L";
            // 
            // Left_TextBox
            // 
            this.Left_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Left_TextBox.Location = new System.Drawing.Point(20, 3);
            this.Left_TextBox.Name = "Left_TextBox";
            this.Left_TextBox.Size = new System.Drawing.Size(42, 21);
            this.Left_TextBox.TabIndex = 1;
            this.Form_ToolTip.SetToolTip(this.Left_TextBox, "Zone area left (pixels)");
            this.Left_TextBox.Enter += new System.EventHandler(this.Left_TextBox_Enter);
            this.Left_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Left_TextBox_KeyPress);
            this.Left_TextBox.Leave += new System.EventHandler(this.Left_TextBox_Leave);
            // 
            // Top_Label
            // 
            this.Top_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Top_Label.AutoSize = true;
            this.Top_Label.Location = new System.Drawing.Point(80, 6);
            this.Top_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.Top_Label.Name = "Top_Label";
            this.Top_Label.Size = new System.Drawing.Size(14, 15);
            this.Top_Label.TabIndex = 2;
            this.Top_Label.Text = "T";
            // 
            // Top_TextBox
            // 
            this.Top_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Top_TextBox.Location = new System.Drawing.Point(97, 3);
            this.Top_TextBox.Name = "Top_TextBox";
            this.Top_TextBox.Size = new System.Drawing.Size(42, 21);
            this.Top_TextBox.TabIndex = 3;
            this.Form_ToolTip.SetToolTip(this.Top_TextBox, "Zone area top (pixels)");
            this.Top_TextBox.Enter += new System.EventHandler(this.Top_TextBox_Enter);
            this.Top_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Top_TextBox_KeyPress);
            this.Top_TextBox.Leave += new System.EventHandler(this.Top_TextBox_Leave);
            // 
            // Right_Label
            // 
            this.Right_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Right_Label.AutoSize = true;
            this.Right_Label.Location = new System.Drawing.Point(157, 6);
            this.Right_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.Right_Label.Name = "Right_Label";
            this.Right_Label.Size = new System.Drawing.Size(16, 15);
            this.Right_Label.TabIndex = 4;
            this.Right_Label.Text = "R";
            // 
            // Bottom_Label
            // 
            this.Bottom_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Bottom_Label.AutoSize = true;
            this.Bottom_Label.Location = new System.Drawing.Point(236, 6);
            this.Bottom_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.Bottom_Label.Name = "Bottom_Label";
            this.Bottom_Label.Size = new System.Drawing.Size(15, 15);
            this.Bottom_Label.TabIndex = 6;
            this.Bottom_Label.Text = "B";
            // 
            // Bottom_TextBox
            // 
            this.Bottom_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Bottom_TextBox.Location = new System.Drawing.Point(254, 3);
            this.Bottom_TextBox.Name = "Bottom_TextBox";
            this.Bottom_TextBox.Size = new System.Drawing.Size(42, 21);
            this.Bottom_TextBox.TabIndex = 7;
            this.Form_ToolTip.SetToolTip(this.Bottom_TextBox, "Zone area bottom (pixels)");
            this.Bottom_TextBox.Enter += new System.EventHandler(this.Bottom_TextBox_Enter);
            this.Bottom_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Bottom_TextBox_KeyPress);
            this.Bottom_TextBox.Leave += new System.EventHandler(this.Bottom_TextBox_Leave);
            // 
            // Right_TextBox
            // 
            this.Right_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Right_TextBox.Location = new System.Drawing.Point(176, 3);
            this.Right_TextBox.Name = "Right_TextBox";
            this.Right_TextBox.Size = new System.Drawing.Size(42, 21);
            this.Right_TextBox.TabIndex = 5;
            this.Form_ToolTip.SetToolTip(this.Right_TextBox, "Zone area right (pixels)");
            this.Right_TextBox.Enter += new System.EventHandler(this.Right_TextBox_Enter);
            this.Right_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Right_TextBox_KeyPress);
            this.Right_TextBox.Leave += new System.EventHandler(this.Right_TextBox_Leave);
            // 
            // TableLayoutPanel5
            // 
            this.TableLayoutPanel5.AutoSize = true;
            this.TableLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanel5.ColumnCount = 4;
            this.TableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel5.Controls.Add(this.SearchAreaPercentage_Label, 0, 0);
            this.TableLayoutPanel5.Controls.Add(this.SearchAreaPercentage_TextBox, 2, 0);
            this.TableLayoutPanel5.Controls.Add(this.SearchText_Label, 0, 1);
            this.TableLayoutPanel5.Controls.Add(this.SearchText_TextBox, 1, 1);
            this.TableLayoutPanel5.Controls.Add(this.EditRegex_Button, 3, 2);
            this.TableLayoutPanel5.Controls.Add(this.UseSearchTextAsRegex_CheckBox, 0, 2);
            this.TableLayoutPanel5.Controls.Add(this.UseOdbcLookup_CheckBox, 0, 3);
            this.TableLayoutPanel5.Controls.Add(this.OdbcSettings_Button, 3, 3);
            this.TableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel5.Location = new System.Drawing.Point(3, 36);
            this.TableLayoutPanel5.Name = "TableLayoutPanel5";
            this.TableLayoutPanel5.RowCount = 4;
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.TableLayoutPanel5.Size = new System.Drawing.Size(312, 149);
            this.TableLayoutPanel5.TabIndex = 1;
            // 
            // SearchAreaPercentage_Label
            // 
            this.SearchAreaPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SearchAreaPercentage_Label.AutoSize = true;
            this.TableLayoutPanel5.SetColumnSpan(this.SearchAreaPercentage_Label, 2);
            this.SearchAreaPercentage_Label.Location = new System.Drawing.Point(3, 6);
            this.SearchAreaPercentage_Label.Name = "SearchAreaPercentage_Label";
            this.SearchAreaPercentage_Label.Size = new System.Drawing.Size(122, 15);
            this.SearchAreaPercentage_Label.TabIndex = 0;
            this.SearchAreaPercentage_Label.Text = "Zone Search Area %:";
            // 
            // SearchAreaPercentage_TextBox
            // 
            this.SearchAreaPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SearchAreaPercentage_TextBox.Location = new System.Drawing.Point(131, 3);
            this.SearchAreaPercentage_TextBox.Name = "SearchAreaPercentage_TextBox";
            this.SearchAreaPercentage_TextBox.Size = new System.Drawing.Size(36, 21);
            this.SearchAreaPercentage_TextBox.TabIndex = 1;
            this.SearchAreaPercentage_TextBox.Text = "150";
            this.Form_ToolTip.SetToolTip(this.SearchAreaPercentage_TextBox, "% size of the Search Area - Increase this value to allow for a change in position" +
        " of the registration point");
            this.SearchAreaPercentage_TextBox.Enter += new System.EventHandler(this.SearchAreaPercentage_TextBox_Enter);
            this.SearchAreaPercentage_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SearchAreaPercentage_TextBox_KeyPress);
            this.SearchAreaPercentage_TextBox.Leave += new System.EventHandler(this.SearchAreaPercentage_TextBox_Leave);
            // 
            // SearchText_Label
            // 
            this.SearchText_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SearchText_Label.AutoSize = true;
            this.SearchText_Label.Location = new System.Drawing.Point(3, 49);
            this.SearchText_Label.Name = "SearchText_Label";
            this.SearchText_Label.Size = new System.Drawing.Size(75, 15);
            this.SearchText_Label.TabIndex = 2;
            this.SearchText_Label.Text = "Search Text:";
            // 
            // SearchText_TextBox
            // 
            this.TableLayoutPanel5.SetColumnSpan(this.SearchText_TextBox, 3);
            this.SearchText_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchText_TextBox.Location = new System.Drawing.Point(84, 30);
            this.SearchText_TextBox.Multiline = true;
            this.SearchText_TextBox.Name = "SearchText_TextBox";
            this.SearchText_TextBox.Size = new System.Drawing.Size(225, 54);
            this.SearchText_TextBox.TabIndex = 3;
            this.Form_ToolTip.SetToolTip(this.SearchText_TextBox, "Enter the text to search for at this point");
            this.SearchText_TextBox.Enter += new System.EventHandler(this.SearchText_TextBox_Enter);
            this.SearchText_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SearchText_TextBox_KeyPress);
            this.SearchText_TextBox.Leave += new System.EventHandler(this.SearchText_TextBox_Leave);
            // 
            // EditRegex_Button
            // 
            this.EditRegex_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EditRegex_Button.AutoSize = true;
            this.EditRegex_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditRegex_Button.Location = new System.Drawing.Point(173, 90);
            this.EditRegex_Button.MinimumSize = new System.Drawing.Size(80, 25);
            this.EditRegex_Button.Name = "EditRegex_Button";
            this.EditRegex_Button.Size = new System.Drawing.Size(80, 25);
            this.EditRegex_Button.TabIndex = 5;
            this.EditRegex_Button.Text = "Edit Regex";
            this.EditRegex_Button.UseVisualStyleBackColor = true;
            this.EditRegex_Button.Click += new System.EventHandler(this.EditRegex_Button_Click);
            // 
            // UseSearchTextAsRegex_CheckBox
            // 
            this.UseSearchTextAsRegex_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UseSearchTextAsRegex_CheckBox.AutoSize = true;
            this.TableLayoutPanel5.SetColumnSpan(this.UseSearchTextAsRegex_CheckBox, 3);
            this.UseSearchTextAsRegex_CheckBox.Location = new System.Drawing.Point(30, 93);
            this.UseSearchTextAsRegex_CheckBox.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.UseSearchTextAsRegex_CheckBox.Name = "UseSearchTextAsRegex_CheckBox";
            this.UseSearchTextAsRegex_CheckBox.Size = new System.Drawing.Size(103, 19);
            this.UseSearchTextAsRegex_CheckBox.TabIndex = 4;
            this.UseSearchTextAsRegex_CheckBox.Text = "Use As Regex";
            this.Form_ToolTip.SetToolTip(this.UseSearchTextAsRegex_CheckBox, "Check this to use case-insensitive regular expression matching for the search te" +
        "xt.\r\n\r\nNote: this functionality is currently limited to OCR recognition, and matc" +
        "hing is limited to a single word.");
            this.UseSearchTextAsRegex_CheckBox.UseVisualStyleBackColor = true;
            this.UseSearchTextAsRegex_CheckBox.CheckedChanged += new System.EventHandler(this.UseSearchTextAsRegex_CheckBox_CheckedChanged);
            // 
            // UseOdbcLookup_CheckBox
            // 
            this.UseOdbcLookup_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UseOdbcLookup_CheckBox.AutoSize = true;
            this.TableLayoutPanel5.SetColumnSpan(this.UseOdbcLookup_CheckBox, 3);
            this.UseOdbcLookup_CheckBox.Location = new System.Drawing.Point(30, 124);
            this.UseOdbcLookup_CheckBox.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.UseOdbcLookup_CheckBox.Name = "UseOdbcLookup_CheckBox";
            this.UseOdbcLookup_CheckBox.Size = new System.Drawing.Size(129, 19);
            this.UseOdbcLookup_CheckBox.TabIndex = 8;
            this.UseOdbcLookup_CheckBox.Text = "Use ODBC Lookup";
            this.Form_ToolTip.SetToolTip(this.UseOdbcLookup_CheckBox, "Check this to use ODBC to lookup search text to match");
            this.UseOdbcLookup_CheckBox.UseVisualStyleBackColor = true;
            this.UseOdbcLookup_CheckBox.CheckedChanged += new System.EventHandler(this.UseOdbcLookup_CheckBox_CheckedChanged);
            // 
            // OdbcSettings_Button
            // 
            this.OdbcSettings_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OdbcSettings_Button.AutoSize = true;
            this.OdbcSettings_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OdbcSettings_Button.Location = new System.Drawing.Point(173, 121);
            this.OdbcSettings_Button.MinimumSize = new System.Drawing.Size(80, 25);
            this.OdbcSettings_Button.Name = "OdbcSettings_Button";
            this.OdbcSettings_Button.Size = new System.Drawing.Size(98, 25);
            this.OdbcSettings_Button.TabIndex = 9;
            this.OdbcSettings_Button.Text = "ODBC Settings";
            this.OdbcSettings_Button.UseVisualStyleBackColor = true;
            this.OdbcSettings_Button.Click += new System.EventHandler(this.OdbcSettings_Button_Click);
            // 
            // RecognitionSelection_TableLayoutPanel
            // 
            this.RecognitionSelection_TableLayoutPanel.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RecognitionSelection_TableLayoutPanel.ColumnCount = 4;
            this.RecognitionSelection_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.RecognitionSelection_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.RecognitionSelection_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.RecognitionSelection_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.Language_Label, 1, 1);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.BCRSettings_Button, 1, 5);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.UseOCRRecognition_RadioButton, 0, 0);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.UseBCRRecognition_RadioButton, 0, 4);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.UseShapeRecognition_RadioButton, 0, 6);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.OCRLanguages_ListView, 2, 1);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.ConfidenceRequired_FlowLayoutPanel, 1, 7);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.MatchPercentage_Label, 1, 2);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.EnhanceOcrLineDetection_CheckBox, 1, 3);
            this.RecognitionSelection_TableLayoutPanel.Controls.Add(this.MatchPercentage_TextBox, 3, 2);
            this.RecognitionSelection_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RecognitionSelection_TableLayoutPanel.Location = new System.Drawing.Point(3, 191);
            this.RecognitionSelection_TableLayoutPanel.Name = "RecognitionSelection_TableLayoutPanel";
            this.RecognitionSelection_TableLayoutPanel.RowCount = 9;
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RecognitionSelection_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.RecognitionSelection_TableLayoutPanel.Size = new System.Drawing.Size(312, 299);
            this.RecognitionSelection_TableLayoutPanel.TabIndex = 2;
            // 
            // Language_Label
            // 
            this.Language_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Language_Label.AutoSize = true;
            this.Language_Label.Location = new System.Drawing.Point(23, 57);
            this.Language_Label.Name = "Language_Label";
            this.Language_Label.Size = new System.Drawing.Size(66, 15);
            this.Language_Label.TabIndex = 1;
            this.Language_Label.Text = "Language:";
            // 
            // BCRSettings_Button
            // 
            this.BCRSettings_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BCRSettings_Button.AutoSize = true;
            this.BCRSettings_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.BCRSettings_Button, 2);
            this.BCRSettings_Button.Location = new System.Drawing.Point(23, 185);
            this.BCRSettings_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.BCRSettings_Button.Name = "BCRSettings_Button";
            this.BCRSettings_Button.Size = new System.Drawing.Size(95, 30);
            this.BCRSettings_Button.TabIndex = 6;
            this.BCRSettings_Button.Text = "BCR Settings";
            this.Form_ToolTip.SetToolTip(this.BCRSettings_Button, "Configure the barcode settings for this rego/ID point");
            this.BCRSettings_Button.UseVisualStyleBackColor = true;
            this.BCRSettings_Button.Click += new System.EventHandler(this.BCRSettings_Button_Click);
            // 
            // UseOCRRecognition_RadioButton
            // 
            this.UseOCRRecognition_RadioButton.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.UseOCRRecognition_RadioButton, 4);
            this.UseOCRRecognition_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.UseOCRRecognition_RadioButton.Name = "UseOCRRecognition_RadioButton";
            this.UseOCRRecognition_RadioButton.Size = new System.Drawing.Size(145, 19);
            this.UseOCRRecognition_RadioButton.TabIndex = 0;
            this.UseOCRRecognition_RadioButton.TabStop = true;
            this.UseOCRRecognition_RadioButton.Text = "Use OCR Recognition";
            this.Form_ToolTip.SetToolTip(this.UseOCRRecognition_RadioButton, "Use OCR Recognition for this rego/ID point");
            this.UseOCRRecognition_RadioButton.UseVisualStyleBackColor = true;
            this.UseOCRRecognition_RadioButton.CheckedChanged += new System.EventHandler(this.UseOCRRecognition_RadioButton_CheckedChanged);
            // 
            // UseBCRRecognition_RadioButton
            // 
            this.UseBCRRecognition_RadioButton.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.UseBCRRecognition_RadioButton, 4);
            this.UseBCRRecognition_RadioButton.Location = new System.Drawing.Point(3, 160);
            this.UseBCRRecognition_RadioButton.Name = "UseBCRRecognition_RadioButton";
            this.UseBCRRecognition_RadioButton.Size = new System.Drawing.Size(144, 19);
            this.UseBCRRecognition_RadioButton.TabIndex = 5;
            this.UseBCRRecognition_RadioButton.TabStop = true;
            this.UseBCRRecognition_RadioButton.Text = "Use BCR Recognition";
            this.Form_ToolTip.SetToolTip(this.UseBCRRecognition_RadioButton, "Use BCR Recognition for this rego/ID point");
            this.UseBCRRecognition_RadioButton.UseVisualStyleBackColor = true;
            this.UseBCRRecognition_RadioButton.CheckedChanged += new System.EventHandler(this.UseBCRRecognition_RadioButton_CheckedChanged);
            // 
            // UseShapeRecognition_RadioButton
            // 
            this.UseShapeRecognition_RadioButton.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.UseShapeRecognition_RadioButton, 4);
            this.UseShapeRecognition_RadioButton.Location = new System.Drawing.Point(3, 221);
            this.UseShapeRecognition_RadioButton.Name = "UseShapeRecognition_RadioButton";
            this.UseShapeRecognition_RadioButton.Size = new System.Drawing.Size(155, 19);
            this.UseShapeRecognition_RadioButton.TabIndex = 7;
            this.UseShapeRecognition_RadioButton.TabStop = true;
            this.UseShapeRecognition_RadioButton.Text = "Use Shape Recognition";
            this.Form_ToolTip.SetToolTip(this.UseShapeRecognition_RadioButton, "Use Shape Recognition for this rego/ID point");
            this.UseShapeRecognition_RadioButton.UseVisualStyleBackColor = true;
            this.UseShapeRecognition_RadioButton.CheckedChanged += new System.EventHandler(this.UseShapeRecognition_CheckedChanged);
            // 
            // OCRLanguages_ListView
            // 
            this.OCRLanguages_ListView.CheckBoxes = true;
            this.OCRLanguages_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.LanguageName_Column});
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.OCRLanguages_ListView, 2);
            this.OCRLanguages_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OCRLanguages_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.OCRLanguages_ListView.Location = new System.Drawing.Point(95, 28);
            this.OCRLanguages_ListView.Name = "OCRLanguages_ListView";
            this.OCRLanguages_ListView.Size = new System.Drawing.Size(214, 74);
            this.OCRLanguages_ListView.TabIndex = 2;
            this.OCRLanguages_ListView.UseCompatibleStateImageBehavior = false;
            this.OCRLanguages_ListView.View = System.Windows.Forms.View.Details;
            this.OCRLanguages_ListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OCRLanguages_ListView_ItemChecked);
            // 
            // LanguageName_Column
            // 
            this.LanguageName_Column.Width = 153;
            // 
            // ConfidenceRequired_FlowLayoutPanel
            // 
            this.ConfidenceRequired_FlowLayoutPanel.AutoSize = true;
            this.ConfidenceRequired_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.ConfidenceRequired_FlowLayoutPanel, 3);
            this.ConfidenceRequired_FlowLayoutPanel.Controls.Add(this.MinimumShapeConfidence_Label);
            this.ConfidenceRequired_FlowLayoutPanel.Controls.Add(this.MinimumShapeConfidence_TextBox);
            this.ConfidenceRequired_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfidenceRequired_FlowLayoutPanel.Location = new System.Drawing.Point(23, 246);
            this.ConfidenceRequired_FlowLayoutPanel.Name = "ConfidenceRequired_FlowLayoutPanel";
            this.ConfidenceRequired_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.ConfidenceRequired_FlowLayoutPanel.Size = new System.Drawing.Size(286, 30);
            this.ConfidenceRequired_FlowLayoutPanel.TabIndex = 10;
            this.ConfidenceRequired_FlowLayoutPanel.WrapContents = false;
            // 
            // MinimumShapeConfidence_Label
            // 
            this.MinimumShapeConfidence_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinimumShapeConfidence_Label.AutoSize = true;
            this.MinimumShapeConfidence_Label.Location = new System.Drawing.Point(3, 6);
            this.MinimumShapeConfidence_Label.Margin = new System.Windows.Forms.Padding(3);
            this.MinimumShapeConfidence_Label.Name = "MinimumShapeConfidence_Label";
            this.MinimumShapeConfidence_Label.Size = new System.Drawing.Size(140, 15);
            this.MinimumShapeConfidence_Label.TabIndex = 8;
            this.MinimumShapeConfidence_Label.Text = "Confidence Required %:";
            // 
            // MinimumShapeConfidence_TextBox
            // 
            this.MinimumShapeConfidence_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MinimumShapeConfidence_TextBox.Location = new System.Drawing.Point(149, 3);
            this.MinimumShapeConfidence_TextBox.Name = "MinimumShapeConfidence_TextBox";
            this.MinimumShapeConfidence_TextBox.Size = new System.Drawing.Size(42, 21);
            this.MinimumShapeConfidence_TextBox.TabIndex = 9;
            this.Form_ToolTip.SetToolTip(this.MinimumShapeConfidence_TextBox, "Confidence % required by shape recognition engine");
            this.MinimumShapeConfidence_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ShapeConfidenceRequired_TextBox_KeyPress);
            // 
            // MatchPercentage_Label
            // 
            this.MatchPercentage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MatchPercentage_Label.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.MatchPercentage_Label, 2);
            this.MatchPercentage_Label.Location = new System.Drawing.Point(23, 111);
            this.MatchPercentage_Label.Name = "MatchPercentage_Label";
            this.MatchPercentage_Label.Size = new System.Drawing.Size(168, 15);
            this.MatchPercentage_Label.TabIndex = 3;
            this.MatchPercentage_Label.Text = "% Character Match Required:";
            // 
            // EnhanceOcrLineDetection_CheckBox
            // 
            this.EnhanceOcrLineDetection_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EnhanceOcrLineDetection_CheckBox.AutoSize = true;
            this.RecognitionSelection_TableLayoutPanel.SetColumnSpan(this.EnhanceOcrLineDetection_CheckBox, 3);
            this.EnhanceOcrLineDetection_CheckBox.Location = new System.Drawing.Point(23, 135);
            this.EnhanceOcrLineDetection_CheckBox.Name = "EnhanceOcrLineDetection_CheckBox";
            this.EnhanceOcrLineDetection_CheckBox.Size = new System.Drawing.Size(186, 19);
            this.EnhanceOcrLineDetection_CheckBox.TabIndex = 10;
            this.EnhanceOcrLineDetection_CheckBox.Text = "Enhance OCR Line Detection";
            this.Form_ToolTip.SetToolTip(this.EnhanceOcrLineDetection_CheckBox, "Check this to enhance detection of OCR lines with large gaps between words, defa" +
        "ult is unchecked");
            this.EnhanceOcrLineDetection_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MatchPercentage_TextBox
            // 
            this.MatchPercentage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MatchPercentage_TextBox.Location = new System.Drawing.Point(197, 108);
            this.MatchPercentage_TextBox.Name = "MatchPercentage_TextBox";
            this.MatchPercentage_TextBox.Size = new System.Drawing.Size(42, 21);
            this.MatchPercentage_TextBox.TabIndex = 4;
            this.MatchPercentage_TextBox.Text = "100";
            this.Form_ToolTip.SetToolTip(this.MatchPercentage_TextBox, "% of characters in the search text required to be considered a  match (e.g. for 3" +
        " characters 67% would require 2 or more to be matched)");
            // 
            // Enhancement_TabPage
            // 
            this.Enhancement_TabPage.Controls.Add(this.ZoneEnhancement_GroupBox);
            this.Enhancement_TabPage.Location = new System.Drawing.Point(4, 24);
            this.Enhancement_TabPage.Name = "Enhancement_TabPage";
            this.Enhancement_TabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Enhancement_TabPage.Size = new System.Drawing.Size(330, 518);
            this.Enhancement_TabPage.TabIndex = 1;
            this.Enhancement_TabPage.Text = "Enhancement";
            this.Enhancement_TabPage.UseVisualStyleBackColor = true;
            // 
            // ZoneEnhancement_GroupBox
            // 
            this.ZoneEnhancement_GroupBox.AutoSize = true;
            this.ZoneEnhancement_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneEnhancement_GroupBox.Controls.Add(this.Enhancement_TableLayoutPanel);
            this.ZoneEnhancement_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneEnhancement_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.ZoneEnhancement_GroupBox.Name = "ZoneEnhancement_GroupBox";
            this.ZoneEnhancement_GroupBox.Size = new System.Drawing.Size(324, 512);
            this.ZoneEnhancement_GroupBox.TabIndex = 0;
            this.ZoneEnhancement_GroupBox.TabStop = false;
            this.ZoneEnhancement_GroupBox.Text = "Zone Enhancement Settings";
            // 
            // Enhancement_TableLayoutPanel
            // 
            this.Enhancement_TableLayoutPanel.AutoScroll = true;
            this.Enhancement_TableLayoutPanel.AutoSize = true;
            this.Enhancement_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Enhancement_TableLayoutPanel.ColumnCount = 1;
            this.Enhancement_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Enhancement_TableLayoutPanel.Controls.Add(this.ZoneEnhancementSettings_TableLayoutPanel, 0, 0);
            this.Enhancement_TableLayoutPanel.Controls.Add(this.LineRemovalSettings_GroupBox, 0, 2);
            this.Enhancement_TableLayoutPanel.Controls.Add(this.ConvertColours_GroupBox, 0, 1);
            this.Enhancement_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Enhancement_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Enhancement_TableLayoutPanel.Name = "Enhancement_TableLayoutPanel";
            this.Enhancement_TableLayoutPanel.RowCount = 3;
            this.Enhancement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Enhancement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Enhancement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Enhancement_TableLayoutPanel.Size = new System.Drawing.Size(318, 492);
            this.Enhancement_TableLayoutPanel.TabIndex = 3;
            // 
            // ZoneEnhancementSettings_TableLayoutPanel
            // 
            this.ZoneEnhancementSettings_TableLayoutPanel.AutoSize = true;
            this.ZoneEnhancementSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneEnhancementSettings_TableLayoutPanel.ColumnCount = 2;
            this.ZoneEnhancementSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.Smooth_CheckBox, 0, 6);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ResizeHorizontally_TextBox, 1, 3);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.Despeckle_TextBox, 1, 1);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ThickenLines_CheckBox, 0, 0);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ThinLines_CheckBox, 1, 0);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.Despeckle_CheckBox, 0, 1);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.Deskew_CheckBox, 0, 2);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.NegateInvert_CheckBox, 1, 2);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ResizeHorizontally_Label, 0, 3);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.Rotate_FlowLayoutPanel, 0, 6);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ResizeVertically_Label, 0, 4);
            this.ZoneEnhancementSettings_TableLayoutPanel.Controls.Add(this.ResizeVertically_TextBox, 1, 4);
            this.ZoneEnhancementSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoneEnhancementSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.ZoneEnhancementSettings_TableLayoutPanel.Name = "ZoneEnhancementSettings_TableLayoutPanel";
            this.ZoneEnhancementSettings_TableLayoutPanel.RowCount = 7;
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ZoneEnhancementSettings_TableLayoutPanel.Size = new System.Drawing.Size(312, 187);
            this.ZoneEnhancementSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // Smooth_CheckBox
            // 
            this.Smooth_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Smooth_CheckBox.AutoSize = true;
            this.Smooth_CheckBox.Location = new System.Drawing.Point(3, 134);
            this.Smooth_CheckBox.Name = "Smooth_CheckBox";
            this.Smooth_CheckBox.Size = new System.Drawing.Size(69, 19);
            this.Smooth_CheckBox.TabIndex = 9;
            this.Smooth_CheckBox.Text = "Smooth";
            this.Form_ToolTip.SetToolTip(this.Smooth_CheckBox, "Tick this option to smooth objects");
            this.Smooth_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ResizeHorizontally_TextBox
            // 
            this.ResizeHorizontally_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResizeHorizontally_TextBox.Location = new System.Drawing.Point(140, 80);
            this.ResizeHorizontally_TextBox.Name = "ResizeHorizontally_TextBox";
            this.ResizeHorizontally_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ResizeHorizontally_TextBox.TabIndex = 6;
            this.ResizeHorizontally_TextBox.Text = "100";
            this.Form_ToolTip.SetToolTip(this.ResizeHorizontally_TextBox, "Horizontally resize the zone by this percentage factor (0 = disabled)");
            this.ResizeHorizontally_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ResizeHorizontally_TextBox_KeyPress);
            // 
            // Despeckle_TextBox
            // 
            this.Despeckle_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Despeckle_TextBox.Enabled = false;
            this.Despeckle_TextBox.Location = new System.Drawing.Point(140, 28);
            this.Despeckle_TextBox.Name = "Despeckle_TextBox";
            this.Despeckle_TextBox.Size = new System.Drawing.Size(63, 21);
            this.Despeckle_TextBox.TabIndex = 3;
            this.Form_ToolTip.SetToolTip(this.Despeckle_TextBox, "Despeckle size in Pixels");
            this.Despeckle_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Despeckle_TextBox_KeyPress);
            // 
            // ThickenLines_CheckBox
            // 
            this.ThickenLines_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ThickenLines_CheckBox.AutoSize = true;
            this.ThickenLines_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.ThickenLines_CheckBox.Name = "ThickenLines_CheckBox";
            this.ThickenLines_CheckBox.Size = new System.Drawing.Size(102, 19);
            this.ThickenLines_CheckBox.TabIndex = 0;
            this.ThickenLines_CheckBox.Text = "Thicken Lines";
            this.Form_ToolTip.SetToolTip(this.ThickenLines_CheckBox, "Tick this option to enhance (darken) the selected area");
            this.ThickenLines_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ThinLines_CheckBox
            // 
            this.ThinLines_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ThinLines_CheckBox.AutoSize = true;
            this.ThinLines_CheckBox.Location = new System.Drawing.Point(140, 3);
            this.ThinLines_CheckBox.Name = "ThinLines_CheckBox";
            this.ThinLines_CheckBox.Size = new System.Drawing.Size(83, 19);
            this.ThinLines_CheckBox.TabIndex = 1;
            this.ThinLines_CheckBox.Text = "Thin Lines";
            this.Form_ToolTip.SetToolTip(this.ThinLines_CheckBox, "Tick this option to enhance (lighten) the selected area");
            this.ThinLines_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Despeckle_CheckBox
            // 
            this.Despeckle_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Despeckle_CheckBox.AutoSize = true;
            this.Despeckle_CheckBox.Location = new System.Drawing.Point(3, 29);
            this.Despeckle_CheckBox.Name = "Despeckle_CheckBox";
            this.Despeckle_CheckBox.Size = new System.Drawing.Size(131, 19);
            this.Despeckle_CheckBox.TabIndex = 2;
            this.Despeckle_CheckBox.Text = "Despeckle (Pixels):";
            this.Form_ToolTip.SetToolTip(this.Despeckle_CheckBox, "Despeckle registration points during recognition");
            this.Despeckle_CheckBox.UseVisualStyleBackColor = true;
            this.Despeckle_CheckBox.CheckedChanged += new System.EventHandler(this.Despeckle_CheckBox_CheckedChanged);
            // 
            // Deskew_CheckBox
            // 
            this.Deskew_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Deskew_CheckBox.AutoSize = true;
            this.Deskew_CheckBox.Location = new System.Drawing.Point(3, 55);
            this.Deskew_CheckBox.Name = "Deskew_CheckBox";
            this.Deskew_CheckBox.Size = new System.Drawing.Size(70, 19);
            this.Deskew_CheckBox.TabIndex = 4;
            this.Deskew_CheckBox.Text = "Deskew";
            this.Form_ToolTip.SetToolTip(this.Deskew_CheckBox, "Tick this option to deskew the selected area");
            this.Deskew_CheckBox.UseVisualStyleBackColor = true;
            // 
            // NegateInvert_CheckBox
            // 
            this.NegateInvert_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.NegateInvert_CheckBox.AutoSize = true;
            this.NegateInvert_CheckBox.Location = new System.Drawing.Point(140, 55);
            this.NegateInvert_CheckBox.Name = "NegateInvert_CheckBox";
            this.NegateInvert_CheckBox.Size = new System.Drawing.Size(98, 19);
            this.NegateInvert_CheckBox.TabIndex = 5;
            this.NegateInvert_CheckBox.Text = "Negate/Invert";
            this.Form_ToolTip.SetToolTip(this.NegateInvert_CheckBox, "Negate (Invert) selected area before recognition");
            this.NegateInvert_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ResizeHorizontally_Label
            // 
            this.ResizeHorizontally_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResizeHorizontally_Label.AutoSize = true;
            this.ResizeHorizontally_Label.Location = new System.Drawing.Point(3, 83);
            this.ResizeHorizontally_Label.Name = "ResizeHorizontally_Label";
            this.ResizeHorizontally_Label.Size = new System.Drawing.Size(129, 15);
            this.ResizeHorizontally_Label.TabIndex = 5;
            this.ResizeHorizontally_Label.Text = "Resize Horizontally %:";
            // 
            // Rotate_FlowLayoutPanel
            // 
            this.Rotate_FlowLayoutPanel.AutoSize = true;
            this.Rotate_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ZoneEnhancementSettings_TableLayoutPanel.SetColumnSpan(this.Rotate_FlowLayoutPanel, 2);
            this.Rotate_FlowLayoutPanel.Controls.Add(this.Rotate_Label);
            this.Rotate_FlowLayoutPanel.Controls.Add(this.Rotate0_RadioButton);
            this.Rotate_FlowLayoutPanel.Controls.Add(this.Rotate90_RadioButton);
            this.Rotate_FlowLayoutPanel.Controls.Add(this.Rotate180_RadioButton);
            this.Rotate_FlowLayoutPanel.Controls.Add(this.Rotate270_RadioButton);
            this.Rotate_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Rotate_FlowLayoutPanel.Location = new System.Drawing.Point(3, 159);
            this.Rotate_FlowLayoutPanel.Name = "Rotate_FlowLayoutPanel";
            this.Rotate_FlowLayoutPanel.Size = new System.Drawing.Size(306, 25);
            this.Rotate_FlowLayoutPanel.TabIndex = 8;
            // 
            // Rotate_Label
            // 
            this.Rotate_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rotate_Label.AutoSize = true;
            this.Rotate_Label.Location = new System.Drawing.Point(3, 5);
            this.Rotate_Label.Name = "Rotate_Label";
            this.Rotate_Label.Size = new System.Drawing.Size(46, 15);
            this.Rotate_Label.TabIndex = 0;
            this.Rotate_Label.Text = "Rotate:";
            // 
            // Rotate0_RadioButton
            // 
            this.Rotate0_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rotate0_RadioButton.AutoSize = true;
            this.Rotate0_RadioButton.Location = new System.Drawing.Point(55, 3);
            this.Rotate0_RadioButton.Name = "Rotate0_RadioButton";
            this.Rotate0_RadioButton.Size = new System.Drawing.Size(32, 19);
            this.Rotate0_RadioButton.TabIndex = 1;
            this.Rotate0_RadioButton.TabStop = true;
            this.Rotate0_RadioButton.Text = "0";
            this.Rotate0_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Rotate90_RadioButton
            // 
            this.Rotate90_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rotate90_RadioButton.AutoSize = true;
            this.Rotate90_RadioButton.Location = new System.Drawing.Point(93, 3);
            this.Rotate90_RadioButton.Name = "Rotate90_RadioButton";
            this.Rotate90_RadioButton.Size = new System.Drawing.Size(39, 19);
            this.Rotate90_RadioButton.TabIndex = 2;
            this.Rotate90_RadioButton.TabStop = true;
            this.Rotate90_RadioButton.Text = "90";
            this.Rotate90_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Rotate180_RadioButton
            // 
            this.Rotate180_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rotate180_RadioButton.AutoSize = true;
            this.Rotate180_RadioButton.Location = new System.Drawing.Point(138, 3);
            this.Rotate180_RadioButton.Name = "Rotate180_RadioButton";
            this.Rotate180_RadioButton.Size = new System.Drawing.Size(46, 19);
            this.Rotate180_RadioButton.TabIndex = 3;
            this.Rotate180_RadioButton.TabStop = true;
            this.Rotate180_RadioButton.Text = "180";
            this.Rotate180_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Rotate270_RadioButton
            // 
            this.Rotate270_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Rotate270_RadioButton.AutoSize = true;
            this.Rotate270_RadioButton.Location = new System.Drawing.Point(190, 3);
            this.Rotate270_RadioButton.Name = "Rotate270_RadioButton";
            this.Rotate270_RadioButton.Size = new System.Drawing.Size(46, 19);
            this.Rotate270_RadioButton.TabIndex = 4;
            this.Rotate270_RadioButton.TabStop = true;
            this.Rotate270_RadioButton.Text = "270";
            this.Rotate270_RadioButton.UseVisualStyleBackColor = true;
            // 
            // ResizeVertically_Label
            // 
            this.ResizeVertically_Label.AutoSize = true;
            this.ResizeVertically_Label.Location = new System.Drawing.Point(3, 107);
            this.ResizeVertically_Label.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.ResizeVertically_Label.Name = "ResizeVertically_Label";
            this.ResizeVertically_Label.Size = new System.Drawing.Size(113, 15);
            this.ResizeVertically_Label.TabIndex = 6;
            this.ResizeVertically_Label.Text = "Resize Vertically %:";
            // 
            // ResizeVertically_TextBox
            // 
            this.ResizeVertically_TextBox.Location = new System.Drawing.Point(140, 107);
            this.ResizeVertically_TextBox.Name = "ResizeVertically_TextBox";
            this.ResizeVertically_TextBox.Size = new System.Drawing.Size(63, 21);
            this.ResizeVertically_TextBox.TabIndex = 7;
            this.ResizeVertically_TextBox.Text = "100";
            this.Form_ToolTip.SetToolTip(this.ResizeVertically_TextBox, "Horizontally resize the zone by this percentage factor (0 = disabled)");
            this.ResizeVertically_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ResizeVertically_TextBox_KeyPress);
            // 
            // LineRemovalSettings_GroupBox
            // 
            this.LineRemovalSettings_GroupBox.AutoSize = true;
            this.LineRemovalSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LineRemovalSettings_GroupBox.Controls.Add(this.LineRemovalSettings_TableLayoutPanel);
            this.LineRemovalSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LineRemovalSettings_GroupBox.Location = new System.Drawing.Point(3, 340);
            this.LineRemovalSettings_GroupBox.Name = "LineRemovalSettings_GroupBox";
            this.LineRemovalSettings_GroupBox.Size = new System.Drawing.Size(312, 180);
            this.LineRemovalSettings_GroupBox.TabIndex = 2;
            this.LineRemovalSettings_GroupBox.TabStop = false;
            this.LineRemovalSettings_GroupBox.Text = "Line Removal Settings";
            // 
            // LineRemovalSettings_TableLayoutPanel
            // 
            this.LineRemovalSettings_TableLayoutPanel.AutoSize = true;
            this.LineRemovalSettings_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LineRemovalSettings_TableLayoutPanel.ColumnCount = 2;
            this.LineRemovalSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LineRemovalSettings_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_Label, 0, 4);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_Label, 0, 5);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.PerformBoxLineRemoval_CheckBox, 0, 0);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineMaxGapWidth_Label, 0, 3);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineMaxGapWidth_TextBox, 1, 3);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineWidth_Label, 0, 2);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineLength_Label, 0, 1);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineWidth_TextBox, 1, 2);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.LineLength_TextBox, 1, 1);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_TextBox, 1, 4);
            this.LineRemovalSettings_TableLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_TextBox, 1, 5);
            this.LineRemovalSettings_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LineRemovalSettings_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.LineRemovalSettings_TableLayoutPanel.Name = "LineRemovalSettings_TableLayoutPanel";
            this.LineRemovalSettings_TableLayoutPanel.RowCount = 6;
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LineRemovalSettings_TableLayoutPanel.Size = new System.Drawing.Size(306, 160);
            this.LineRemovalSettings_TableLayoutPanel.TabIndex = 1;
            // 
            // RemoveLinesCharacterRepairSize_Label
            // 
            this.RemoveLinesCharacterRepairSize_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveLinesCharacterRepairSize_Label.AutoSize = true;
            this.RemoveLinesCharacterRepairSize_Label.Enabled = false;
            this.RemoveLinesCharacterRepairSize_Label.Location = new System.Drawing.Point(20, 112);
            this.RemoveLinesCharacterRepairSize_Label.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.RemoveLinesCharacterRepairSize_Label.Name = "RemoveLinesCharacterRepairSize_Label";
            this.RemoveLinesCharacterRepairSize_Label.Size = new System.Drawing.Size(131, 15);
            this.RemoveLinesCharacterRepairSize_Label.TabIndex = 17;
            this.RemoveLinesCharacterRepairSize_Label.Text = "Character Repair Size:";
            // 
            // RemoveLinesMinimumAspectRatio_Label
            // 
            this.RemoveLinesMinimumAspectRatio_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveLinesMinimumAspectRatio_Label.AutoSize = true;
            this.RemoveLinesMinimumAspectRatio_Label.Enabled = false;
            this.RemoveLinesMinimumAspectRatio_Label.Location = new System.Drawing.Point(20, 139);
            this.RemoveLinesMinimumAspectRatio_Label.Margin = new System.Windows.Forms.Padding(20, 3, 0, 3);
            this.RemoveLinesMinimumAspectRatio_Label.Name = "RemoveLinesMinimumAspectRatio_Label";
            this.RemoveLinesMinimumAspectRatio_Label.Size = new System.Drawing.Size(134, 15);
            this.RemoveLinesMinimumAspectRatio_Label.TabIndex = 19;
            this.RemoveLinesMinimumAspectRatio_Label.Text = "Minimum Aspect Ratio:";
            // 
            // PerformBoxLineRemoval_CheckBox
            // 
            this.PerformBoxLineRemoval_CheckBox.AutoSize = true;
            this.LineRemovalSettings_TableLayoutPanel.SetColumnSpan(this.PerformBoxLineRemoval_CheckBox, 2);
            this.PerformBoxLineRemoval_CheckBox.Location = new System.Drawing.Point(3, 3);
            this.PerformBoxLineRemoval_CheckBox.Name = "PerformBoxLineRemoval_CheckBox";
            this.PerformBoxLineRemoval_CheckBox.Size = new System.Drawing.Size(173, 19);
            this.PerformBoxLineRemoval_CheckBox.TabIndex = 0;
            this.PerformBoxLineRemoval_CheckBox.Text = "Perform Box Line Removal";
            this.PerformBoxLineRemoval_CheckBox.UseVisualStyleBackColor = true;
            this.PerformBoxLineRemoval_CheckBox.CheckedChanged += new System.EventHandler(this.PerformBoxLineRemoval_CheckBox_CheckedChanged);
            // 
            // LineMaxGapWidth_Label
            // 
            this.LineMaxGapWidth_Label.AutoSize = true;
            this.LineMaxGapWidth_Label.Enabled = false;
            this.LineMaxGapWidth_Label.Location = new System.Drawing.Point(20, 82);
            this.LineMaxGapWidth_Label.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.LineMaxGapWidth_Label.Name = "LineMaxGapWidth_Label";
            this.LineMaxGapWidth_Label.Size = new System.Drawing.Size(121, 15);
            this.LineMaxGapWidth_Label.TabIndex = 2;
            this.LineMaxGapWidth_Label.Text = "Line Max Gap Width:";
            // 
            // LineMaxGapWidth_TextBox
            // 
            this.LineMaxGapWidth_TextBox.Enabled = false;
            this.LineMaxGapWidth_TextBox.Location = new System.Drawing.Point(157, 82);
            this.LineMaxGapWidth_TextBox.Name = "LineMaxGapWidth_TextBox";
            this.LineMaxGapWidth_TextBox.Size = new System.Drawing.Size(55, 21);
            this.LineMaxGapWidth_TextBox.TabIndex = 2;
            this.Form_ToolTip.SetToolTip(this.LineMaxGapWidth_TextBox, resources.GetString("LineMaxGapWidth_TextBox.ToolTip"));
            this.LineMaxGapWidth_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LineMaxGapWidth_TextBox_KeyPress);
            // 
            // LineWidth_Label
            // 
            this.LineWidth_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LineWidth_Label.AutoSize = true;
            this.LineWidth_Label.Enabled = false;
            this.LineWidth_Label.Location = new System.Drawing.Point(20, 58);
            this.LineWidth_Label.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.LineWidth_Label.Name = "LineWidth_Label";
            this.LineWidth_Label.Size = new System.Drawing.Size(85, 15);
            this.LineWidth_Label.TabIndex = 1;
            this.LineWidth_Label.Text = "<= Line Width:";
            // 
            // LineLength_Label
            // 
            this.LineLength_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LineLength_Label.AutoSize = true;
            this.LineLength_Label.Enabled = false;
            this.LineLength_Label.Location = new System.Drawing.Point(20, 31);
            this.LineLength_Label.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            this.LineLength_Label.Name = "LineLength_Label";
            this.LineLength_Label.Size = new System.Drawing.Size(92, 15);
            this.LineLength_Label.TabIndex = 0;
            this.LineLength_Label.Text = ">= Line Length:";
            // 
            // LineWidth_TextBox
            // 
            this.LineWidth_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LineWidth_TextBox.Enabled = false;
            this.LineWidth_TextBox.Location = new System.Drawing.Point(157, 55);
            this.LineWidth_TextBox.Name = "LineWidth_TextBox";
            this.LineWidth_TextBox.Size = new System.Drawing.Size(55, 21);
            this.LineWidth_TextBox.TabIndex = 1;
            this.Form_ToolTip.SetToolTip(this.LineWidth_TextBox, "Enter the thickness (in pixels) of the box lines you want to remove. Only lines t" +
        "hinner than this thickness will be removed.");
            this.LineWidth_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LineWidth_TextBox_KeyPress);
            // 
            // LineLength_TextBox
            // 
            this.LineLength_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LineLength_TextBox.Enabled = false;
            this.LineLength_TextBox.Location = new System.Drawing.Point(157, 28);
            this.LineLength_TextBox.Name = "LineLength_TextBox";
            this.LineLength_TextBox.Size = new System.Drawing.Size(55, 21);
            this.LineLength_TextBox.TabIndex = 0;
            this.Form_ToolTip.SetToolTip(this.LineLength_TextBox, "Enter the length (in pixels) of the box lines you want to remove. Only lines long" +
        "er than this length will be removed.");
            this.LineLength_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LineLength_TextBox_KeyPress);
            // 
            // RemoveLinesCharacterRepairSize_TextBox
            // 
            this.RemoveLinesCharacterRepairSize_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RemoveLinesCharacterRepairSize_TextBox.Enabled = false;
            this.RemoveLinesCharacterRepairSize_TextBox.Location = new System.Drawing.Point(157, 109);
            this.RemoveLinesCharacterRepairSize_TextBox.Name = "RemoveLinesCharacterRepairSize_TextBox";
            this.RemoveLinesCharacterRepairSize_TextBox.Size = new System.Drawing.Size(55, 21);
            this.RemoveLinesCharacterRepairSize_TextBox.TabIndex = 18;
            this.RemoveLinesCharacterRepairSize_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesCharacterRepairSize_TextBox_KeyPress);
            // 
            // RemoveLinesMinimumAspectRatio_TextBox
            // 
            this.RemoveLinesMinimumAspectRatio_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RemoveLinesMinimumAspectRatio_TextBox.Enabled = false;
            this.RemoveLinesMinimumAspectRatio_TextBox.Location = new System.Drawing.Point(157, 136);
            this.RemoveLinesMinimumAspectRatio_TextBox.Name = "RemoveLinesMinimumAspectRatio_TextBox";
            this.RemoveLinesMinimumAspectRatio_TextBox.Size = new System.Drawing.Size(55, 21);
            this.RemoveLinesMinimumAspectRatio_TextBox.TabIndex = 20;
            this.RemoveLinesMinimumAspectRatio_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoveLinesMinimumAspectRatio_TextBox_KeyPress);
            // 
            // ConvertColours_GroupBox
            // 
            this.ConvertColours_GroupBox.AutoSize = true;
            this.ConvertColours_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConvertColours_GroupBox.Controls.Add(this.TableLayoutPanel2);
            this.ConvertColours_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConvertColours_GroupBox.Location = new System.Drawing.Point(3, 196);
            this.ConvertColours_GroupBox.Name = "ConvertColours_GroupBox";
            this.ConvertColours_GroupBox.Size = new System.Drawing.Size(312, 138);
            this.ConvertColours_GroupBox.TabIndex = 1;
            this.ConvertColours_GroupBox.TabStop = false;
            this.ConvertColours_GroupBox.Text = "Convert Colours (R,G,B)";
            // 
            // TableLayoutPanel2
            // 
            this.TableLayoutPanel2.AutoSize = true;
            this.TableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanel2.ColumnCount = 5;
            this.TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel2.Controls.Add(this.DropoutExclusiveColourRange_CheckBox, 0, 3);
            this.TableLayoutPanel2.Controls.Add(this.ToBlue_TextBox, 3, 2);
            this.TableLayoutPanel2.Controls.Add(this.ToGreen_TextBox, 2, 2);
            this.TableLayoutPanel2.Controls.Add(this.ToRed_TextBox, 1, 2);
            this.TableLayoutPanel2.Controls.Add(this.EndBlue_TextBox, 3, 1);
            this.TableLayoutPanel2.Controls.Add(this.EndGreen_TextBox, 2, 1);
            this.TableLayoutPanel2.Controls.Add(this.EndRed_TextBox, 1, 1);
            this.TableLayoutPanel2.Controls.Add(this.StartBlue_TextBox, 3, 0);
            this.TableLayoutPanel2.Controls.Add(this.StartGreen_TextBox, 2, 0);
            this.TableLayoutPanel2.Controls.Add(this.Start_Label, 0, 0);
            this.TableLayoutPanel2.Controls.Add(this.End_Label, 0, 1);
            this.TableLayoutPanel2.Controls.Add(this.To_Label, 0, 2);
            this.TableLayoutPanel2.Controls.Add(this.StartReset_Button, 4, 0);
            this.TableLayoutPanel2.Controls.Add(this.EndReset_Button, 4, 1);
            this.TableLayoutPanel2.Controls.Add(this.ToReset_Button, 4, 2);
            this.TableLayoutPanel2.Controls.Add(this.StartRed_TextBox, 1, 0);
            this.TableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel2.Location = new System.Drawing.Point(3, 17);
            this.TableLayoutPanel2.Name = "TableLayoutPanel2";
            this.TableLayoutPanel2.RowCount = 4;
            this.TableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel2.Size = new System.Drawing.Size(306, 118);
            this.TableLayoutPanel2.TabIndex = 0;
            // 
            // DropoutExclusiveColourRange_CheckBox
            // 
            this.DropoutExclusiveColourRange_CheckBox.AutoSize = true;
            this.TableLayoutPanel2.SetColumnSpan(this.DropoutExclusiveColourRange_CheckBox, 5);
            this.DropoutExclusiveColourRange_CheckBox.Location = new System.Drawing.Point(15, 96);
            this.DropoutExclusiveColourRange_CheckBox.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
            this.DropoutExclusiveColourRange_CheckBox.Name = "DropoutExclusiveColourRange_CheckBox";
            this.DropoutExclusiveColourRange_CheckBox.Size = new System.Drawing.Size(252, 19);
            this.DropoutExclusiveColourRange_CheckBox.TabIndex = 36;
            this.DropoutExclusiveColourRange_CheckBox.Text = "Drop-out colours not in this range to white";
            this.DropoutExclusiveColourRange_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ToBlue_TextBox
            // 
            this.ToBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ToBlue_TextBox.Location = new System.Drawing.Point(126, 67);
            this.ToBlue_TextBox.Name = "ToBlue_TextBox";
            this.ToBlue_TextBox.Size = new System.Drawing.Size(35, 21);
            this.ToBlue_TextBox.TabIndex = 10;
            this.Form_ToolTip.SetToolTip(this.ToBlue_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
            this.ToBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToBlue_TextBox_KeyPress);
            // 
            // ToGreen_TextBox
            // 
            this.ToGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ToGreen_TextBox.Location = new System.Drawing.Point(85, 67);
            this.ToGreen_TextBox.Name = "ToGreen_TextBox";
            this.ToGreen_TextBox.Size = new System.Drawing.Size(35, 21);
            this.ToGreen_TextBox.TabIndex = 9;
            this.Form_ToolTip.SetToolTip(this.ToGreen_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
            this.ToGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToGreen_TextBox_KeyPress);
            // 
            // ToRed_TextBox
            // 
            this.ToRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ToRed_TextBox.Location = new System.Drawing.Point(44, 67);
            this.ToRed_TextBox.Name = "ToRed_TextBox";
            this.ToRed_TextBox.Size = new System.Drawing.Size(35, 21);
            this.ToRed_TextBox.TabIndex = 8;
            this.Form_ToolTip.SetToolTip(this.ToRed_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
            this.ToRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToRed_TextBox_KeyPress);
            // 
            // EndBlue_TextBox
            // 
            this.EndBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EndBlue_TextBox.Location = new System.Drawing.Point(126, 36);
            this.EndBlue_TextBox.Name = "EndBlue_TextBox";
            this.EndBlue_TextBox.Size = new System.Drawing.Size(35, 21);
            this.EndBlue_TextBox.TabIndex = 6;
            this.Form_ToolTip.SetToolTip(this.EndBlue_TextBox, "End Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it the " +
        "same as Start Colour");
            this.EndBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndBlue_TextBox_KeyPress);
            // 
            // EndGreen_TextBox
            // 
            this.EndGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EndGreen_TextBox.Location = new System.Drawing.Point(85, 36);
            this.EndGreen_TextBox.Name = "EndGreen_TextBox";
            this.EndGreen_TextBox.Size = new System.Drawing.Size(35, 21);
            this.EndGreen_TextBox.TabIndex = 5;
            this.Form_ToolTip.SetToolTip(this.EndGreen_TextBox, "End Green  (0-255, where 0 = no colour, 255 = full colour). To disable make it th" +
        "e same as Start Colour");
            this.EndGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndGreen_TextBox_KeyPress);
            // 
            // EndRed_TextBox
            // 
            this.EndRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EndRed_TextBox.Location = new System.Drawing.Point(44, 36);
            this.EndRed_TextBox.Name = "EndRed_TextBox";
            this.EndRed_TextBox.Size = new System.Drawing.Size(35, 21);
            this.EndRed_TextBox.TabIndex = 4;
            this.Form_ToolTip.SetToolTip(this.EndRed_TextBox, "End Red  (0-255, where 0 = no colour, 255 = full colour). To disable make it the s" +
        "ame as Start Colour");
            this.EndRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndRed_TextBox_KeyPress);
            // 
            // StartBlue_TextBox
            // 
            this.StartBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartBlue_TextBox.Location = new System.Drawing.Point(126, 5);
            this.StartBlue_TextBox.Name = "StartBlue_TextBox";
            this.StartBlue_TextBox.Size = new System.Drawing.Size(35, 21);
            this.StartBlue_TextBox.TabIndex = 2;
            this.Form_ToolTip.SetToolTip(this.StartBlue_TextBox, "Start Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it t" +
        "he same as End Colour");
            this.StartBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartBlue_TextBox_KeyPress);
            // 
            // StartGreen_TextBox
            // 
            this.StartGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartGreen_TextBox.Location = new System.Drawing.Point(85, 5);
            this.StartGreen_TextBox.Name = "StartGreen_TextBox";
            this.StartGreen_TextBox.Size = new System.Drawing.Size(35, 21);
            this.StartGreen_TextBox.TabIndex = 1;
            this.Form_ToolTip.SetToolTip(this.StartGreen_TextBox, "Start Green (0-255, where 0 = no colour, 255 = full colour). To disable make it t" +
        "he same as End Colour");
            this.StartGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartGreen_TextBox_KeyPress);
            // 
            // Start_Label
            // 
            this.Start_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.Start_Label.AutoSize = true;
            this.Start_Label.Location = new System.Drawing.Point(3, 8);
            this.Start_Label.Name = "Start_Label";
            this.Start_Label.Size = new System.Drawing.Size(35, 15);
            this.Start_Label.TabIndex = 0;
            this.Start_Label.Text = "Start:";
            // 
            // End_Label
            // 
            this.End_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.End_Label.AutoSize = true;
            this.End_Label.Location = new System.Drawing.Point(3, 39);
            this.End_Label.Name = "End_Label";
            this.End_Label.Size = new System.Drawing.Size(32, 15);
            this.End_Label.TabIndex = 1;
            this.End_Label.Text = "End:";
            // 
            // To_Label
            // 
            this.To_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.To_Label.AutoSize = true;
            this.To_Label.Location = new System.Drawing.Point(3, 70);
            this.To_Label.Name = "To_Label";
            this.To_Label.Size = new System.Drawing.Size(24, 15);
            this.To_Label.TabIndex = 2;
            this.To_Label.Text = "To:";
            // 
            // StartReset_Button
            // 
            this.StartReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartReset_Button.AutoSize = true;
            this.StartReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.StartReset_Button.Location = new System.Drawing.Point(167, 3);
            this.StartReset_Button.MinimumSize = new System.Drawing.Size(70, 25);
            this.StartReset_Button.Name = "StartReset_Button";
            this.StartReset_Button.Size = new System.Drawing.Size(70, 25);
            this.StartReset_Button.TabIndex = 3;
            this.StartReset_Button.Text = "Reset";
            this.Form_ToolTip.SetToolTip(this.StartReset_Button, "Reset row values to 0");
            this.StartReset_Button.UseVisualStyleBackColor = true;
            this.StartReset_Button.Click += new System.EventHandler(this.StartReset_Button_Click);
            // 
            // EndReset_Button
            // 
            this.EndReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EndReset_Button.AutoSize = true;
            this.EndReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EndReset_Button.Location = new System.Drawing.Point(167, 34);
            this.EndReset_Button.MinimumSize = new System.Drawing.Size(70, 25);
            this.EndReset_Button.Name = "EndReset_Button";
            this.EndReset_Button.Size = new System.Drawing.Size(70, 25);
            this.EndReset_Button.TabIndex = 7;
            this.EndReset_Button.Text = "Reset";
            this.Form_ToolTip.SetToolTip(this.EndReset_Button, "Reset row values to 0");
            this.EndReset_Button.UseVisualStyleBackColor = true;
            this.EndReset_Button.Click += new System.EventHandler(this.EndReset_Button_Click);
            // 
            // ToReset_Button
            // 
            this.ToReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ToReset_Button.AutoSize = true;
            this.ToReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ToReset_Button.Location = new System.Drawing.Point(167, 65);
            this.ToReset_Button.MinimumSize = new System.Drawing.Size(70, 25);
            this.ToReset_Button.Name = "ToReset_Button";
            this.ToReset_Button.Size = new System.Drawing.Size(70, 25);
            this.ToReset_Button.TabIndex = 11;
            this.ToReset_Button.Text = "Reset";
            this.Form_ToolTip.SetToolTip(this.ToReset_Button, "Reset row values to 0");
            this.ToReset_Button.UseVisualStyleBackColor = true;
            this.ToReset_Button.Click += new System.EventHandler(this.ToReset_Button_Click);
            // 
            // StartRed_TextBox
            // 
            this.StartRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.StartRed_TextBox.Location = new System.Drawing.Point(44, 5);
            this.StartRed_TextBox.Name = "StartRed_TextBox";
            this.StartRed_TextBox.Size = new System.Drawing.Size(35, 21);
            this.StartRed_TextBox.TabIndex = 0;
            this.Form_ToolTip.SetToolTip(this.StartRed_TextBox, "Start Red (0-255, where 0 = no colour, 255 = full colour). To disable make it the" +
        " same as End Colour");
            this.StartRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartRed_TextBox_KeyPress);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Test_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 609);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(695, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(597, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this.Form_ToolTip.SetToolTip(this.Cancel_Button, "Close this form");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(496, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 2;
            this.OK_Button.Text = "&OK";
            this.Form_ToolTip.SetToolTip(this.OK_Button, "Save the registration point settings");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Test_Button
            // 
            this.Test_Button.AutoSize = true;
            this.Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Test_Button.Location = new System.Drawing.Point(395, 3);
            this.Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Test_Button.Name = "Test_Button";
            this.Test_Button.Size = new System.Drawing.Size(95, 30);
            this.Test_Button.TabIndex = 0;
            this.Test_Button.Text = "&Test";
            this.Form_ToolTip.SetToolTip(this.Test_Button, "Test the registration point");
            this.Test_Button.UseVisualStyleBackColor = true;
            this.Test_Button.Click += new System.EventHandler(this.Test_Button_Click);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.RegistrationPoint_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(701, 648);
            this.Main_TableLayoutPanel.TabIndex = 2;
            // 
            // KfiRegoPoint_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(701, 648);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(633, 659);
            this.Name = "KfiRegoPoint_Form";
            this.Text = "Registration Point Settings";
            this.RegistrationPoint_GroupBox.ResumeLayout(false);
            this.RegistrationPoint_GroupBox.PerformLayout();
            this.RegistrationPoint_TableLayoutPanel.ResumeLayout(false);
            this.RegistrationPoint_TableLayoutPanel.PerformLayout();
            this.Enable_FlowLayoutPanel.ResumeLayout(false);
            this.Enable_FlowLayoutPanel.PerformLayout();
            this.TestPointResults_GroupBox.ResumeLayout(false);
            this.TestPointResults_GroupBox.PerformLayout();
            this.TestPointResults_TableLayoutPanel.ResumeLayout(false);
            this.TestPointResults_TableLayoutPanel.PerformLayout();
            this.TableLayoutPanel7.ResumeLayout(false);
            this.TableLayoutPanel7.PerformLayout();
            this.RefreshButton_FlowLayoutPanel.ResumeLayout(false);
            this.RefreshButton_FlowLayoutPanel.PerformLayout();
            this.RegistrationPoint_TabControl.ResumeLayout(false);
            this.Recognition_TabPage.ResumeLayout(false);
            this.Recognition_TabPage.PerformLayout();
            this.ZoneCriteria_GroupBox.ResumeLayout(false);
            this.ZoneCriteria_GroupBox.PerformLayout();
            this.ZoneLocationCriteria_TableLayoutPanel.ResumeLayout(false);
            this.ZoneLocationCriteria_TableLayoutPanel.PerformLayout();
            this.TableLayoutPanel4.ResumeLayout(false);
            this.TableLayoutPanel4.PerformLayout();
            this.TableLayoutPanel5.ResumeLayout(false);
            this.TableLayoutPanel5.PerformLayout();
            this.RecognitionSelection_TableLayoutPanel.ResumeLayout(false);
            this.RecognitionSelection_TableLayoutPanel.PerformLayout();
            this.ConfidenceRequired_FlowLayoutPanel.ResumeLayout(false);
            this.ConfidenceRequired_FlowLayoutPanel.PerformLayout();
            this.Enhancement_TabPage.ResumeLayout(false);
            this.Enhancement_TabPage.PerformLayout();
            this.ZoneEnhancement_GroupBox.ResumeLayout(false);
            this.ZoneEnhancement_GroupBox.PerformLayout();
            this.Enhancement_TableLayoutPanel.ResumeLayout(false);
            this.Enhancement_TableLayoutPanel.PerformLayout();
            this.ZoneEnhancementSettings_TableLayoutPanel.ResumeLayout(false);
            this.ZoneEnhancementSettings_TableLayoutPanel.PerformLayout();
            this.Rotate_FlowLayoutPanel.ResumeLayout(false);
            this.Rotate_FlowLayoutPanel.PerformLayout();
            this.LineRemovalSettings_GroupBox.ResumeLayout(false);
            this.LineRemovalSettings_GroupBox.PerformLayout();
            this.LineRemovalSettings_TableLayoutPanel.ResumeLayout(false);
            this.LineRemovalSettings_TableLayoutPanel.PerformLayout();
            this.ConvertColours_GroupBox.ResumeLayout(false);
            this.ConvertColours_GroupBox.PerformLayout();
            this.TableLayoutPanel2.ResumeLayout(false);
            this.TableLayoutPanel2.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
