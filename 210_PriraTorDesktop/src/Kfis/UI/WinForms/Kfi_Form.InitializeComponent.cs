/*
 * Builds the KFI definition form's control tree: a selector row with action buttons above a
 * seven-tab settings control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Drarivan.ImagXpressSdk;

using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// Maintain (Add, Edit, Delete, etc) KFI Format Definitions
    /// </summary>
    internal partial class Kfi_Form : FenveTia
    {
        /// <summary>
        /// Creates every control and suspends container layout before configuring the Template tab,
        /// then hands the remaining setup to InitializeComponentPart2 through Part4 in order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            SelectModifyKFIType_GroupBox = new GroupBox();
            KFI_TableLayoutPanel = new TableLayoutPanel();
            New_Button = new IconButton();
            Copy_Button = new IconButton();
            Rename_Button = new IconButton();
            Delete_Button = new IconButton();
            KFI_ComboBox = new ComboBox();
            Main_TabControl = new TabControl();
            Template_TabPage = new TabPage();
            TemplateSettings_GroupBox = new GroupBox();
            TemplateSettings_TableLayoutPanel = new TableLayoutPanel();
            PageAlignmentOptions_GroupBox = new GroupBox();
            PageAlignmentOptions_TableLayoutPanel = new TableLayoutPanel();
            TemplateImage_Label = new Label();
            ImagePath_Label = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            SelectPage_Label = new Label();
            TemplatePageNumber_ComboBox = new ComboBox();
            DefineTemplate_Button = new Button();
            HR_Label = new Label();
            HR_TextBox = new TextBox();
            Resize_Button = new Button();
            VR_TextBox = new TextBox();
            VR_Label = new Label();
            FormRecognitionSettings_GroupBox = new GroupBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            MinimumFormRecognitionPoints_Label = new Label();
            MinimumFormRecognitionPoints_TextBox = new TextBox();
            AlignmentOptions_GroupBox = new GroupBox();
            PageAlignmentSettings_TableLayoutPanel = new TableLayoutPanel();
            RegoPoints_FlowLayoutPanel = new FlowLayoutPanel();
            MinimumPointsRequired_Label = new Label();
            MinimumPointsRequired_TextBox = new TextBox();
            SaveAlignment_Button = new Button();
            AlignmentNone_RadioButton = new RadioButton();
            AlignmentUseRegoPoints_RadioButton = new RadioButton();
            tableLayoutPanel5 = new TableLayoutPanel();
            Template_ImageXView = new ImageXView(components);
            LoadDebug_Button = new Button();
            ChooseTemplate_Label = new Label();
            TemplateName_TextBox = new TextBox();
            ChooseTemplateBrowse_Button = new Button();
            ResetTemplate_Button = new Button();
            EDRMS_TabPage = new TabPage();
            EDRMSSettings_GroupBox = new GroupBox();
            EDRMS_TableLayoutPanel = new TableLayoutPanel();
            PluginsServerSettings_GroupBox = new GroupBox();
            Plugins_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
            ChooseAnEDRMS_Label = new Label();
            EDRMS_ComboBox = new ComboBox();
            Fields_TapPage = new TabPage();
            Fields_GroupBox = new GroupBox();
            Fields_DataGridView = new DoubleBufferedDataGridView();
            Fields_ContextMenuStrip = new ContextMenuStrip(components);
            insertANewFieldToolStripMenuItem = new ToolStripMenuItem();
            duplicateFieldToolStripMenuItem = new ToolStripMenuItem();
            duplicateFieldsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            CopyFields_ToolStripMenuItem = new ToolStripMenuItem();
            PasteFields_ToolStripMenuItem = new ToolStripMenuItem();
            deleteFieldToolStripMenuItem = new ToolStripMenuItem();
            deleteAllFieldsToolStripMenuItem = new ToolStripMenuItem();
            resetFieldSettingsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            moveFieldUpToolStripMenuItem = new ToolStripMenuItem();
            moveFieldDownToolStripMenuItem = new ToolStripMenuItem();
            moveFieldToFieldNumberToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            arkAllFieldsMandatoryToolStripMenuItem = new ToolStripMenuItem();
            markAllFieldsNotMandatoryToolStripMenuItem = new ToolStripMenuItem();
            markSelectedFieldsMandatoryToolStripMenuItem = new ToolStripMenuItem();
            markSelectedFieldsNotMandatoryToolStripMenuItem = new ToolStripMenuItem();
            Groups_TapPage = new TabPage();
            FieldGroupsSettings_GroupBox = new GroupBox();
            Groups_TableLayoutPanel = new TableLayoutPanel();
            EditGroup_Button = new Button();
            NewGroup_Button = new Button();
            EditAllGroups_Button = new Button();
            DeleteGroup_Button = new Button();
            OMRGroups_ListView = new ListView();
            OMRGroups_Column = new ColumnHeader();
            EnableGroupZoneOmrNAValues_CheckBox = new CheckBox();
            Output_TapPage = new TabPage();
            OutputSettings_GroupBox = new GroupBox();
            Output_TableLayoutPanel = new TableLayoutPanel();
            IndexName_TableLayoutPanel = new TableLayoutPanel();
            EditIndexFileNotes_Button = new Button();
            IndexFile_DropDownButton = new DropDownButton();
            IndexName_Label = new Label();
            Name_TextBox = new TextBox();
            Output_HSplitContainer = new GrabHandleSplitContainer();
            Output_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
            OutputFileFormat_GroupBox = new GroupBox();
            Output_TablessTabs = new TablessTabControl();
            Csv_TabPage = new TabPage();
            CustomCsv_Editor = new CustomCsvEditor();
            Xml_TabPage = new TabPage();
            CustomXml_Editor = new CustomXmlEditor();
            Viewer_TapPage = new TabPage();
            ViewerSettings_GroupBox = new GroupBox();
            Viewer_TableLayoutPanel = new TableLayoutPanel();
            ViewerSettings1_FlowLayoutPanel = new FlowLayoutPanel();
            LabelFontSize_FlowLayoutPanel = new FlowLayoutPanel();
            LabelFontSize_Label = new Label();
            LabelFontSize_ComboBox = new ComboBox();
            FontSize_FlowLayoutPanel = new FlowLayoutPanel();
            EditLineFontSize_Label = new Label();
            FontSize_ComboBox = new ComboBox();
            DisplayGroupNames_CheckBox = new CheckBox();
            MaintainViewedPage_CheckBox = new CheckBox();
            HighlightQuestionableValues_CheckBox = new CheckBox();
            ShowHiddenFields_CheckBox = new CheckBox();
            flowLayoutPanel2 = new FlowLayoutPanel();
            ClearResueFields_Label = new Label();
            ClearReuseFields_ComboBox = new ComboBox();
            DefaultViewerImagePosition_Label = new Label();
            DefaultViewerImagePosition_ComboBox = new ComboBox();
            ViewerSettings2_FlowLayoutPanel = new FlowLayoutPanel();
            ProcessingMode_TableLayoutPanel = new TableLayoutPanel();
            ProcessingMode_ComboBox = new ComboBox();
            ProcessingMode_Label = new Label();
            SummaryFrameLocation_TableLayoutPanel = new TableLayoutPanel();
            SummaryFrameLocation_Label = new Label();
            SummaryFrameLocation_ComboBox = new ComboBox();
            DisablePrint_CheckBox = new CheckBox();
            DisableEmail_CheckBox = new CheckBox();
            DisableDelete_CheckBox = new CheckBox();
            DisableRoute_CheckBox = new CheckBox();
            DisableShowButton_CheckBox = new CheckBox();
            HideAddZonesButton_CheckBox = new CheckBox();
            HidePerformRecognitionButton_CheckBox = new CheckBox();
            SkipMarkupWhenRouting_CheckBox = new CheckBox();
            IgnoreSubmitUntilLastField_CheckBox = new CheckBox();
            ApplyFieldFlowAutomation_Button = new Button();
            RemoveFieldFlowAutomation_Button = new Button();
            Exceptions_TabPage = new TabPage();
            ExceptionSettings_GroupBox = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            JobTypesToRerouteData_Label = new Label();
            EditExceptionJobData_Button = new Button();
            AutoRerouteDataExceptionsOnFirstError_CheckBox = new CheckBox();
            AutoRerouteDataExceptionsOnSubmit_CheckBox = new CheckBox();
            JobTypesToRerouteRegoPoints_Label = new Label();
            EditJobExceptionRego_Button = new Button();
            AutoRerouteRegoExceptionsOnFirstError_CheckBox = new CheckBox();
            DataExceptions_ListView = new ListView();
            DataExceptions_Column = new ColumnHeader();
            RegoExceptions_ListView = new ListView();
            RegoExceptions_Column = new ColumnHeader();
            AudibleAlert_CheckBox = new CheckBox();
            HideZones_CheckBox = new CheckBox();
            EmailExceptions_FlowLayoutPanel = new FlowLayoutPanel();
            EmailExceptionMessages_CheckBox = new CheckBox();
            EmailExceptionAddresses_TextBox = new TextBox();
            ExceptionOutputFiles_Label = new Label();
            ExceptionOutputFiles_ComboBox = new ComboBox();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Cancel_Button = new Button();
            Apply_Button = new Button();
            OK_Button = new Button();
            LicenseStatus_Label = new Label();
            ImagXpress_Control = new ImagXpress(components);
            Main_ToolTip = new ToolTip(components);
            EditNotes_Button = new Button();
            Main_TableLayoutPanel = new TableLayoutPanel();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            dataGridViewComboBoxColumn1 = new DataGridViewComboBoxColumn();
            SelectModifyKFIType_GroupBox.SuspendLayout();
            KFI_TableLayoutPanel.SuspendLayout();
            Main_TabControl.SuspendLayout();
            Template_TabPage.SuspendLayout();
            TemplateSettings_GroupBox.SuspendLayout();
            TemplateSettings_TableLayoutPanel.SuspendLayout();
            PageAlignmentOptions_GroupBox.SuspendLayout();
            PageAlignmentOptions_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            FormRecognitionSettings_GroupBox.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            AlignmentOptions_GroupBox.SuspendLayout();
            PageAlignmentSettings_TableLayoutPanel.SuspendLayout();
            RegoPoints_FlowLayoutPanel.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            EDRMS_TabPage.SuspendLayout();
            EDRMSSettings_GroupBox.SuspendLayout();
            EDRMS_TableLayoutPanel.SuspendLayout();
            PluginsServerSettings_GroupBox.SuspendLayout();
            Fields_TapPage.SuspendLayout();
            Fields_GroupBox.SuspendLayout();
            ((ISupportInitialize)Fields_DataGridView).BeginInit();
            Fields_ContextMenuStrip.SuspendLayout();
            Groups_TapPage.SuspendLayout();
            FieldGroupsSettings_GroupBox.SuspendLayout();
            Groups_TableLayoutPanel.SuspendLayout();
            Output_TapPage.SuspendLayout();
            OutputSettings_GroupBox.SuspendLayout();
            Output_TableLayoutPanel.SuspendLayout();
            IndexName_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)Output_HSplitContainer).BeginInit();
            Output_HSplitContainer.Panel1.SuspendLayout();
            Output_HSplitContainer.Panel2.SuspendLayout();
            Output_HSplitContainer.SuspendLayout();
            OutputFileFormat_GroupBox.SuspendLayout();
            Output_TablessTabs.SuspendLayout();
            Csv_TabPage.SuspendLayout();
            Xml_TabPage.SuspendLayout();
            Viewer_TapPage.SuspendLayout();
            ViewerSettings_GroupBox.SuspendLayout();
            Viewer_TableLayoutPanel.SuspendLayout();
            ViewerSettings1_FlowLayoutPanel.SuspendLayout();
            LabelFontSize_FlowLayoutPanel.SuspendLayout();
            FontSize_FlowLayoutPanel.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            ViewerSettings2_FlowLayoutPanel.SuspendLayout();
            ProcessingMode_TableLayoutPanel.SuspendLayout();
            SummaryFrameLocation_TableLayoutPanel.SuspendLayout();
            Exceptions_TabPage.SuspendLayout();
            ExceptionSettings_GroupBox.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            EmailExceptions_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // SelectModifyKFIType_GroupBox
            // 
            SelectModifyKFIType_GroupBox.AutoSize = true;
            SelectModifyKFIType_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SelectModifyKFIType_GroupBox.Controls.Add(KFI_TableLayoutPanel);
            SelectModifyKFIType_GroupBox.Dock = DockStyle.Fill;
            SelectModifyKFIType_GroupBox.Location = new Point(4, 4);
            SelectModifyKFIType_GroupBox.Margin = new Padding(4, 4, 4, 4);
            SelectModifyKFIType_GroupBox.Name = "SelectModifyKFIType_GroupBox";
            SelectModifyKFIType_GroupBox.Padding = new Padding(4, 4, 4, 4);
            SelectModifyKFIType_GroupBox.Size = new Size(1066, 795);
            SelectModifyKFIType_GroupBox.TabIndex = 1;
            SelectModifyKFIType_GroupBox.TabStop = false;
            SelectModifyKFIType_GroupBox.Text = "Select/Modify KFI Type";
            // 
            // KFI_TableLayoutPanel
            // 
            KFI_TableLayoutPanel.AutoSize = true;
            KFI_TableLayoutPanel.ColumnCount = 6;
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            KFI_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            KFI_TableLayoutPanel.Controls.Add(Main_TabControl, 0, 1);
            KFI_TableLayoutPanel.Controls.Add(KFI_ComboBox, 0, 0);
            KFI_TableLayoutPanel.Controls.Add(New_Button, 1, 0);
            KFI_TableLayoutPanel.Controls.Add(Copy_Button, 2, 0);
            KFI_TableLayoutPanel.Controls.Add(Rename_Button, 3, 0);
            KFI_TableLayoutPanel.Controls.Add(EditNotes_Button, 5, 0);
            KFI_TableLayoutPanel.Controls.Add(Delete_Button, 4, 0);
            KFI_TableLayoutPanel.Dock = DockStyle.Fill;
            KFI_TableLayoutPanel.Location = new Point(4, 25);
            KFI_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            KFI_TableLayoutPanel.Name = "KFI_TableLayoutPanel";
            KFI_TableLayoutPanel.RowCount = 2;
            KFI_TableLayoutPanel.RowStyles.Add(new RowStyle());
            KFI_TableLayoutPanel.RowStyles.Add(new RowStyle());
            KFI_TableLayoutPanel.Size = new Size(1058, 766);
            KFI_TableLayoutPanel.TabIndex = 0;
            // 
            // Main_TabControl
            // 
            KFI_TableLayoutPanel.SetColumnSpan(Main_TabControl, 6);
            Main_TabControl.Controls.Add(Template_TabPage);
            Main_TabControl.Controls.Add(EDRMS_TabPage);
            Main_TabControl.Controls.Add(Fields_TapPage);
            Main_TabControl.Controls.Add(Groups_TapPage);
            Main_TabControl.Controls.Add(Output_TapPage);
            Main_TabControl.Controls.Add(Viewer_TapPage);
            Main_TabControl.Controls.Add(Exceptions_TabPage);
            Main_TabControl.Dock = DockStyle.Fill;
            Main_TabControl.Location = new Point(4, 54);
            Main_TabControl.Margin = new Padding(4, 4, 4, 4);
            Main_TabControl.Name = "Main_TabControl";
            Main_TabControl.SelectedIndex = 0;
            Main_TabControl.Size = new Size(1050, 710);
            Main_TabControl.TabIndex = 5;
            Main_TabControl.Selected += Main_TabControl_Selected;
            Main_TabControl.Deselected += Main_TabControl_Deselected;
            // 
            // Template_TabPage
            // 
            Template_TabPage.Controls.Add(TemplateSettings_GroupBox);
            Template_TabPage.Location = new Point(4, 31);
            Template_TabPage.Margin = new Padding(4, 4, 4, 4);
            Template_TabPage.Name = "Template_TabPage";
            Template_TabPage.Padding = new Padding(4, 4, 4, 4);
            Template_TabPage.Size = new Size(1042, 675);
            Template_TabPage.TabIndex = 0;
            Template_TabPage.Text = "Template";
            Template_TabPage.UseVisualStyleBackColor = true;
            // 
            // TemplateSettings_GroupBox
            // 
            TemplateSettings_GroupBox.AutoSize = true;
            TemplateSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TemplateSettings_GroupBox.Controls.Add(TemplateSettings_TableLayoutPanel);
            TemplateSettings_GroupBox.Dock = DockStyle.Fill;
            TemplateSettings_GroupBox.Location = new Point(4, 4);
            TemplateSettings_GroupBox.Margin = new Padding(4, 4, 4, 4);
            TemplateSettings_GroupBox.Name = "TemplateSettings_GroupBox";
            TemplateSettings_GroupBox.Padding = new Padding(4, 4, 4, 4);
            TemplateSettings_GroupBox.Size = new Size(1034, 667);
            TemplateSettings_GroupBox.TabIndex = 0;
            TemplateSettings_GroupBox.TabStop = false;
            TemplateSettings_GroupBox.Text = "Template Settings";
            // 
            // TemplateSettings_TableLayoutPanel
            // 
            TemplateSettings_TableLayoutPanel.AutoSize = true;
            TemplateSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TemplateSettings_TableLayoutPanel.ColumnCount = 4;
            TemplateSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TemplateSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TemplateSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TemplateSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TemplateSettings_TableLayoutPanel.Controls.Add(PageAlignmentOptions_GroupBox, 0, 1);
            TemplateSettings_TableLayoutPanel.Controls.Add(ChooseTemplate_Label, 0, 0);
            TemplateSettings_TableLayoutPanel.Controls.Add(TemplateName_TextBox, 1, 0);
            TemplateSettings_TableLayoutPanel.Controls.Add(ChooseTemplateBrowse_Button, 2, 0);
            TemplateSettings_TableLayoutPanel.Controls.Add(ResetTemplate_Button, 3, 0);
            TemplateSettings_TableLayoutPanel.Dock = DockStyle.Fill;
            TemplateSettings_TableLayoutPanel.Location = new Point(4, 25);
            TemplateSettings_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            TemplateSettings_TableLayoutPanel.Name = "TemplateSettings_TableLayoutPanel";
            TemplateSettings_TableLayoutPanel.RowCount = 2;
            TemplateSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            TemplateSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TemplateSettings_TableLayoutPanel.Size = new Size(1026, 638);
            TemplateSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // PageAlignmentOptions_GroupBox
            // 
            PageAlignmentOptions_GroupBox.AutoSize = true;
            PageAlignmentOptions_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TemplateSettings_TableLayoutPanel.SetColumnSpan(PageAlignmentOptions_GroupBox, 4);
            PageAlignmentOptions_GroupBox.Controls.Add(PageAlignmentOptions_TableLayoutPanel);
            PageAlignmentOptions_GroupBox.Dock = DockStyle.Fill;
            PageAlignmentOptions_GroupBox.Location = new Point(4, 57);
            PageAlignmentOptions_GroupBox.Margin = new Padding(4, 4, 4, 4);
            PageAlignmentOptions_GroupBox.Name = "PageAlignmentOptions_GroupBox";
            PageAlignmentOptions_GroupBox.Padding = new Padding(4, 4, 4, 4);
            PageAlignmentOptions_GroupBox.Size = new Size(1018, 577);
            PageAlignmentOptions_GroupBox.TabIndex = 4;
            PageAlignmentOptions_GroupBox.TabStop = false;
            PageAlignmentOptions_GroupBox.Text = "Page Alignment Options";
            // 
            // PageAlignmentOptions_TableLayoutPanel
            // 
            PageAlignmentOptions_TableLayoutPanel.AutoSize = true;
            PageAlignmentOptions_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            PageAlignmentOptions_TableLayoutPanel.ColumnCount = 2;
            PageAlignmentOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            PageAlignmentOptions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(TemplateImage_Label, 0, 0);
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(ImagePath_Label, 0, 4);
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(tableLayoutPanel1, 1, 1);
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(FormRecognitionSettings_GroupBox, 1, 3);
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(AlignmentOptions_GroupBox, 1, 2);
            PageAlignmentOptions_TableLayoutPanel.Controls.Add(tableLayoutPanel5, 0, 1);
            PageAlignmentOptions_TableLayoutPanel.Dock = DockStyle.Fill;
            PageAlignmentOptions_TableLayoutPanel.Location = new Point(4, 25);
            PageAlignmentOptions_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            PageAlignmentOptions_TableLayoutPanel.Name = "PageAlignmentOptions_TableLayoutPanel";
            PageAlignmentOptions_TableLayoutPanel.RowCount = 5;
            PageAlignmentOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentOptions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentOptions_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            PageAlignmentOptions_TableLayoutPanel.Size = new Size(1010, 548);
            PageAlignmentOptions_TableLayoutPanel.TabIndex = 0;
            // 
            // TemplateImage_Label
            // 
            TemplateImage_Label.AutoSize = true;
            TemplateImage_Label.Location = new Point(4, 0);
            TemplateImage_Label.Margin = new Padding(4, 0, 4, 0);
            TemplateImage_Label.Name = "TemplateImage_Label";
            TemplateImage_Label.Size = new Size(138, 22);
            TemplateImage_Label.TabIndex = 0;
            TemplateImage_Label.Text = "Template Image";
            // 
            // ImagePath_Label
            // 
            ImagePath_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ImagePath_Label.AutoSize = true;
            PageAlignmentOptions_TableLayoutPanel.SetColumnSpan(ImagePath_Label, 2);
            ImagePath_Label.Location = new Point(4, 353);
            ImagePath_Label.Margin = new Padding(4, 4, 4, 4);
            ImagePath_Label.Name = "ImagePath_Label";
            ImagePath_Label.Size = new Size(1002, 191);
            ImagePath_Label.TabIndex = 12;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 8;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(SelectPage_Label, 0, 0);
            tableLayoutPanel1.Controls.Add(TemplatePageNumber_ComboBox, 1, 0);
            tableLayoutPanel1.Controls.Add(DefineTemplate_Button, 2, 0);
            tableLayoutPanel1.Controls.Add(HR_Label, 3, 0);
            tableLayoutPanel1.Controls.Add(HR_TextBox, 4, 0);
            tableLayoutPanel1.Controls.Add(Resize_Button, 7, 0);
            tableLayoutPanel1.Controls.Add(VR_TextBox, 6, 0);
            tableLayoutPanel1.Controls.Add(VR_Label, 5, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(252, 26);
            tableLayoutPanel1.Margin = new Padding(4, 4, 4, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(754, 53);
            tableLayoutPanel1.TabIndex = 13;
            // 
            // SelectPage_Label
            // 
            SelectPage_Label.Anchor = AnchorStyles.Left;
            SelectPage_Label.AutoSize = true;
            SelectPage_Label.Location = new Point(4, 15);
            SelectPage_Label.Margin = new Padding(4, 0, 4, 0);
            SelectPage_Label.Name = "SelectPage_Label";
            SelectPage_Label.Size = new Size(107, 22);
            SelectPage_Label.TabIndex = 2;
            SelectPage_Label.Text = "Select Page";
            // 
            // TemplatePageNumber_ComboBox
            // 
            TemplatePageNumber_ComboBox.Anchor = AnchorStyles.Left;
            TemplatePageNumber_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            TemplatePageNumber_ComboBox.FormattingEnabled = true;
            TemplatePageNumber_ComboBox.Location = new Point(119, 12);
            TemplatePageNumber_ComboBox.Margin = new Padding(4, 4, 4, 4);
            TemplatePageNumber_ComboBox.Name = "TemplatePageNumber_ComboBox";
            TemplatePageNumber_ComboBox.Size = new Size(76, 30);
            TemplatePageNumber_ComboBox.TabIndex = 3;
            Main_ToolTip.SetToolTip(TemplatePageNumber_ComboBox, "Select the desired template page number");
            TemplatePageNumber_ComboBox.SelectedIndexChanged += TemplatePageNumber_ComboBox_SelectedIndexChanged;
            // 
            // DefineTemplate_Button
            // 
            DefineTemplate_Button.Anchor = AnchorStyles.Left;
            DefineTemplate_Button.AutoSize = true;
            DefineTemplate_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DefineTemplate_Button.Location = new Point(203, 4);
            DefineTemplate_Button.Margin = new Padding(4);
            DefineTemplate_Button.MinimumSize = new Size(142, 45);
            DefineTemplate_Button.Name = "DefineTemplate_Button";
            DefineTemplate_Button.Size = new Size(152, 45);
            DefineTemplate_Button.TabIndex = 4;
            DefineTemplate_Button.Text = "Define Template";
            Main_ToolTip.SetToolTip(DefineTemplate_Button, "Create new objects (rego, data or group) quickly on this template page");
            DefineTemplate_Button.UseVisualStyleBackColor = true;
            DefineTemplate_Button.Click += DefineTemplate_Button_Click;
            // 
            // HR_Label
            // 
            HR_Label.Anchor = AnchorStyles.Left;
            HR_Label.AutoSize = true;
            HR_Label.Location = new Point(363, 15);
            HR_Label.Margin = new Padding(4, 0, 4, 0);
            HR_Label.Name = "HR_Label";
            HR_Label.Size = new Size(36, 22);
            HR_Label.TabIndex = 5;
            HR_Label.Text = "HR";
            // 
            // HR_TextBox
            // 
            HR_TextBox.Anchor = AnchorStyles.Left;
            HR_TextBox.Location = new Point(407, 12);
            HR_TextBox.Margin = new Padding(4, 4, 4, 4);
            HR_TextBox.Name = "HR_TextBox";
            HR_TextBox.Size = new Size(52, 28);
            HR_TextBox.TabIndex = 6;
            Main_ToolTip.SetToolTip(HR_TextBox, "Horizontal Resolution");
            HR_TextBox.KeyPress += HR_TextBox_KeyPress;
            // 
            // Resize_Button
            // 
            Resize_Button.Anchor = AnchorStyles.Left;
            Resize_Button.AutoSize = true;
            Resize_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Resize_Button.Location = new Point(570, 4);
            Resize_Button.Margin = new Padding(4);
            Resize_Button.MinimumSize = new Size(142, 45);
            Resize_Button.Name = "Resize_Button";
            Resize_Button.Size = new Size(142, 45);
            Resize_Button.TabIndex = 9;
            Resize_Button.Text = "Resize";
            Main_ToolTip.SetToolTip(Resize_Button, "Resize the template X and Y resolution");
            Resize_Button.UseVisualStyleBackColor = true;
            Resize_Button.Click += Resize_Button_Click;
            // 
            // VR_TextBox
            // 
            VR_TextBox.Anchor = AnchorStyles.Left;
            VR_TextBox.Location = new Point(510, 12);
            VR_TextBox.Margin = new Padding(4, 4, 4, 4);
            VR_TextBox.Name = "VR_TextBox";
            VR_TextBox.Size = new Size(52, 28);
            VR_TextBox.TabIndex = 8;
            Main_ToolTip.SetToolTip(VR_TextBox, "Vertical Resolution");
            VR_TextBox.KeyPress += VR_TextBox_KeyPress;
            // 
            // VR_Label
            // 
            VR_Label.Anchor = AnchorStyles.Left;
            VR_Label.AutoSize = true;
            VR_Label.Location = new Point(467, 15);
            VR_Label.Margin = new Padding(4, 0, 4, 0);
            VR_Label.Name = "VR_Label";
            VR_Label.Size = new Size(35, 22);
            VR_Label.TabIndex = 7;
            VR_Label.Text = "VR";
            // 
            // FormRecognitionSettings_GroupBox
            // 
            FormRecognitionSettings_GroupBox.AutoSize = true;
            FormRecognitionSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormRecognitionSettings_GroupBox.Controls.Add(tableLayoutPanel3);
            FormRecognitionSettings_GroupBox.Dock = DockStyle.Fill;
            FormRecognitionSettings_GroupBox.Location = new Point(252, 250);
            FormRecognitionSettings_GroupBox.Margin = new Padding(4, 4, 4, 4);
            FormRecognitionSettings_GroupBox.Name = "FormRecognitionSettings_GroupBox";
            FormRecognitionSettings_GroupBox.Padding = new Padding(4, 4, 4, 4);
            FormRecognitionSettings_GroupBox.Size = new Size(754, 95);
            FormRecognitionSettings_GroupBox.TabIndex = 14;
            FormRecognitionSettings_GroupBox.TabStop = false;
            FormRecognitionSettings_GroupBox.Text = "Form Recognition Settings";
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(MinimumFormRecognitionPoints_Label, 0, 0);
            tableLayoutPanel3.Controls.Add(MinimumFormRecognitionPoints_TextBox, 1, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(4, 25);
            tableLayoutPanel3.Margin = new Padding(4, 4, 4, 4);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.Size = new Size(746, 66);
            tableLayoutPanel3.TabIndex = 0;
            // 
            // MinimumFormRecognitionPoints_Label
            // 
            MinimumFormRecognitionPoints_Label.Anchor = AnchorStyles.Left;
            MinimumFormRecognitionPoints_Label.AutoSize = true;
            MinimumFormRecognitionPoints_Label.Location = new Point(4, 22);
            MinimumFormRecognitionPoints_Label.Margin = new Padding(4, 4, 4, 4);
            MinimumFormRecognitionPoints_Label.Name = "MinimumFormRecognitionPoints_Label";
            MinimumFormRecognitionPoints_Label.Size = new Size(218, 22);
            MinimumFormRecognitionPoints_Label.TabIndex = 4;
            MinimumFormRecognitionPoints_Label.Text = "Minimum Points Required:";
            // 
            // MinimumFormRecognitionPoints_TextBox
            // 
            MinimumFormRecognitionPoints_TextBox.Anchor = AnchorStyles.Left;
            MinimumFormRecognitionPoints_TextBox.Location = new Point(230, 19);
            MinimumFormRecognitionPoints_TextBox.Margin = new Padding(4, 4, 4, 4);
            MinimumFormRecognitionPoints_TextBox.Name = "MinimumFormRecognitionPoints_TextBox";
            MinimumFormRecognitionPoints_TextBox.Size = new Size(56, 28);
            MinimumFormRecognitionPoints_TextBox.TabIndex = 5;
            Main_ToolTip.SetToolTip(MinimumFormRecognitionPoints_TextBox, "Specify the minimum number of Form ID points required to match source pages to the current template page, or set to 0 to use the alignment Minimum Points Required setting instead.");
            MinimumFormRecognitionPoints_TextBox.KeyPress += MinimumFormRecognitionPoints_TextBox_KeyPress;
            // 
            // AlignmentOptions_GroupBox
            // 
            AlignmentOptions_GroupBox.AutoSize = true;
            AlignmentOptions_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AlignmentOptions_GroupBox.Controls.Add(PageAlignmentSettings_TableLayoutPanel);
            AlignmentOptions_GroupBox.Dock = DockStyle.Fill;
            AlignmentOptions_GroupBox.Location = new Point(252, 87);
            AlignmentOptions_GroupBox.Margin = new Padding(4, 4, 4, 4);
            AlignmentOptions_GroupBox.Name = "AlignmentOptions_GroupBox";
            AlignmentOptions_GroupBox.Padding = new Padding(4, 4, 4, 4);
            AlignmentOptions_GroupBox.Size = new Size(754, 155);
            AlignmentOptions_GroupBox.TabIndex = 10;
            AlignmentOptions_GroupBox.TabStop = false;
            AlignmentOptions_GroupBox.Text = "Page Alignment Settings";
            // 
            // PageAlignmentSettings_TableLayoutPanel
            // 
            PageAlignmentSettings_TableLayoutPanel.AutoSize = true;
            PageAlignmentSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            PageAlignmentSettings_TableLayoutPanel.ColumnCount = 3;
            PageAlignmentSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            PageAlignmentSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            PageAlignmentSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            PageAlignmentSettings_TableLayoutPanel.Controls.Add(RegoPoints_FlowLayoutPanel, 1, 3);
            PageAlignmentSettings_TableLayoutPanel.Controls.Add(SaveAlignment_Button, 2, 3);
            PageAlignmentSettings_TableLayoutPanel.Controls.Add(AlignmentNone_RadioButton, 0, 0);
            PageAlignmentSettings_TableLayoutPanel.Controls.Add(AlignmentUseRegoPoints_RadioButton, 0, 2);
            PageAlignmentSettings_TableLayoutPanel.Dock = DockStyle.Fill;
            PageAlignmentSettings_TableLayoutPanel.Location = new Point(4, 25);
            PageAlignmentSettings_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            PageAlignmentSettings_TableLayoutPanel.Name = "PageAlignmentSettings_TableLayoutPanel";
            PageAlignmentSettings_TableLayoutPanel.RowCount = 4;
            PageAlignmentSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            PageAlignmentSettings_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            PageAlignmentSettings_TableLayoutPanel.Size = new Size(746, 126);
            PageAlignmentSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // RegoPoints_FlowLayoutPanel
            // 
            RegoPoints_FlowLayoutPanel.Anchor = AnchorStyles.Left;
            RegoPoints_FlowLayoutPanel.AutoSize = true;
            RegoPoints_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            RegoPoints_FlowLayoutPanel.Controls.Add(MinimumPointsRequired_Label);
            RegoPoints_FlowLayoutPanel.Controls.Add(MinimumPointsRequired_TextBox);
            RegoPoints_FlowLayoutPanel.Enabled = false;
            RegoPoints_FlowLayoutPanel.Location = new Point(34, 71);
            RegoPoints_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            RegoPoints_FlowLayoutPanel.Name = "RegoPoints_FlowLayoutPanel";
            RegoPoints_FlowLayoutPanel.Size = new Size(290, 36);
            RegoPoints_FlowLayoutPanel.TabIndex = 0;
            // 
            // MinimumPointsRequired_Label
            // 
            MinimumPointsRequired_Label.Anchor = AnchorStyles.Left;
            MinimumPointsRequired_Label.AutoSize = true;
            MinimumPointsRequired_Label.Location = new Point(4, 7);
            MinimumPointsRequired_Label.Margin = new Padding(4, 4, 4, 4);
            MinimumPointsRequired_Label.Name = "MinimumPointsRequired_Label";
            MinimumPointsRequired_Label.Size = new Size(218, 22);
            MinimumPointsRequired_Label.TabIndex = 0;
            MinimumPointsRequired_Label.Text = "Minimum Points Required:";
            // 
            // MinimumPointsRequired_TextBox
            // 
            MinimumPointsRequired_TextBox.Anchor = AnchorStyles.Left;
            RegoPoints_FlowLayoutPanel.SetFlowBreak(MinimumPointsRequired_TextBox, true);
            MinimumPointsRequired_TextBox.Location = new Point(230, 4);
            MinimumPointsRequired_TextBox.Margin = new Padding(4, 4, 4, 4);
            MinimumPointsRequired_TextBox.Name = "MinimumPointsRequired_TextBox";
            MinimumPointsRequired_TextBox.Size = new Size(56, 28);
            MinimumPointsRequired_TextBox.TabIndex = 1;
            Main_ToolTip.SetToolTip(MinimumPointsRequired_TextBox, "When less than this number of registration points are located, raise an error and don't register the page");
            MinimumPointsRequired_TextBox.KeyPress += MinimumPointsRequired_TextBox_KeyPress;
            // 
            // SaveAlignment_Button
            // 
            SaveAlignment_Button.Anchor = AnchorStyles.Left;
            SaveAlignment_Button.AutoSize = true;
            SaveAlignment_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SaveAlignment_Button.Location = new Point(597, 66);
            SaveAlignment_Button.Margin = new Padding(4, 4, 4, 4);
            SaveAlignment_Button.MinimumSize = new Size(142, 45);
            SaveAlignment_Button.Name = "SaveAlignment_Button";
            SaveAlignment_Button.Size = new Size(145, 45);
            SaveAlignment_Button.TabIndex = 5;
            SaveAlignment_Button.Text = "Save Alignment";
            Main_ToolTip.SetToolTip(SaveAlignment_Button, "Save Page Alignment Settings");
            SaveAlignment_Button.UseVisualStyleBackColor = true;
            SaveAlignment_Button.Click += SaveAlignment_Button_Click;
            // 
            // AlignmentNone_RadioButton
            // 
            AlignmentNone_RadioButton.AutoSize = true;
            AlignmentNone_RadioButton.Checked = true;
            PageAlignmentSettings_TableLayoutPanel.SetColumnSpan(AlignmentNone_RadioButton, 2);
            AlignmentNone_RadioButton.Location = new Point(0, 0);
            AlignmentNone_RadioButton.Margin = new Padding(0, 0, 0, 0);
            AlignmentNone_RadioButton.Name = "AlignmentNone_RadioButton";
            AlignmentNone_RadioButton.Size = new Size(78, 26);
            AlignmentNone_RadioButton.TabIndex = 0;
            AlignmentNone_RadioButton.TabStop = true;
            AlignmentNone_RadioButton.Text = "None";
            AlignmentNone_RadioButton.UseVisualStyleBackColor = true;
            AlignmentNone_RadioButton.CheckedChanged += AlignmentNone_RadioButton_CheckedChanged;
            // 
            // AlignmentUseRegoPoints_RadioButton
            // 
            AlignmentUseRegoPoints_RadioButton.AutoSize = true;
            PageAlignmentSettings_TableLayoutPanel.SetColumnSpan(AlignmentUseRegoPoints_RadioButton, 2);
            AlignmentUseRegoPoints_RadioButton.Location = new Point(0, 26);
            AlignmentUseRegoPoints_RadioButton.Margin = new Padding(0, 0, 0, 0);
            AlignmentUseRegoPoints_RadioButton.Name = "AlignmentUseRegoPoints_RadioButton";
            AlignmentUseRegoPoints_RadioButton.Size = new Size(223, 26);
            AlignmentUseRegoPoints_RadioButton.TabIndex = 3;
            AlignmentUseRegoPoints_RadioButton.Text = "Use Registration Points";
            AlignmentUseRegoPoints_RadioButton.UseVisualStyleBackColor = true;
            AlignmentUseRegoPoints_RadioButton.CheckedChanged += AlignmentUseRegoPoints_RadioButton_CheckedChanged;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.AutoSize = true;
            tableLayoutPanel5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel5.ColumnCount = 1;
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel5.Controls.Add(Template_ImageXView, 0, 0);
            tableLayoutPanel5.Controls.Add(LoadDebug_Button, 0, 1);
            tableLayoutPanel5.Dock = DockStyle.Fill;
            tableLayoutPanel5.Location = new Point(4, 26);
            tableLayoutPanel5.Margin = new Padding(4, 4, 4, 4);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 2;
            PageAlignmentOptions_TableLayoutPanel.SetRowSpan(tableLayoutPanel5, 3);
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.Size = new Size(240, 319);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
        }
    }
}
