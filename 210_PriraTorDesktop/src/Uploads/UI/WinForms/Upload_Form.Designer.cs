using PriraTor.Desktop.UI.WinForms.Controls;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    partial class Upload_Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Upload_Form));
            Vertical_SplitContainer = new GrabHandleSplitContainer();
            Upload_PropertyGrid_GroupBox = new System.Windows.Forms.GroupBox();
            Upload_PropertyGrid = new PropertyGrid();
            FieldPanel_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            DocumentPath_GroupBox = new System.Windows.Forms.GroupBox();
            DocumentPath_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ValueFrom_Label = new System.Windows.Forms.Label();
            DocumentBrowse_Button = new System.Windows.Forms.Button();
            DocumentPathSource_ComboBox = new System.Windows.Forms.ComboBox();
            DocumentPathStaticValue_TextBox = new System.Windows.Forms.TextBox();
            DocumentPathStaticValue_Label = new System.Windows.Forms.Label();
            DocumentPathInputValue_TextBox = new System.Windows.Forms.TextBox();
            DocumentPathInputValue_Label = new System.Windows.Forms.Label();
            FieldMapping_GroupBox = new System.Windows.Forms.GroupBox();
            FieldMapping_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            FieldNavigation_BreadcrumbsControl = new BreadcrumbsControl();
            Field_GridView = new PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
            FieldColumn_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            SortByDefault_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            SortByTargetField_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            CustomFields_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            FieldTemplates_Label = new System.Windows.Forms.Label();
            RemoveCustomFields_Button = new System.Windows.Forms.Button();
            FieldTemplates_ComboBox = new System.Windows.Forms.ComboBox();
            AutoPopulate_Button = new System.Windows.Forms.Button();
            AddField_Button = new IconButton();
            RemoveField_Button = new IconButton();
            OK_Button = new System.Windows.Forms.Button();
            Apply_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Upload_ToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            Upload_ComboBox = new System.Windows.Forms.ComboBox();
            UploadType_Label = new System.Windows.Forms.Label();
            Upload_StatusStrip = new System.Windows.Forms.StatusStrip();
            Label_ToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            Status_ToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            Evaluation_ToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            Upload_Form_Tooltip = new System.Windows.Forms.ToolTip(components);
            Rename_Button = new IconButton();
            New_Button = new IconButton();
            Copy_Button = new IconButton();
            Delete_Button = new IconButton();
            Run_Button = new IconButton();
            Stop_Button = new IconButton();
            ViewLog_Button = new IconButton();
            Explorer_Button = new IconButton();
            FilePath_TextBox = new System.Windows.Forms.TextBox();
            ReverseFile_Button = new IconButton();
            FileContents_TextBox = new System.Windows.Forms.TextBox();
            Browse_Button = new System.Windows.Forms.Button();
            EditNotes_Button = new System.Windows.Forms.Button();
            Header_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Footer_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Horizontal_SplitContainer = new GrabHandleSplitContainer();
            File_GroupBox = new System.Windows.Forms.GroupBox();
            File_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)Vertical_SplitContainer).BeginInit();
            Vertical_SplitContainer.Panel1.SuspendLayout();
            Vertical_SplitContainer.Panel2.SuspendLayout();
            Vertical_SplitContainer.SuspendLayout();
            Upload_PropertyGrid_GroupBox.SuspendLayout();
            FieldPanel_TableLayoutPanel.SuspendLayout();
            DocumentPath_GroupBox.SuspendLayout();
            DocumentPath_TableLayoutPanel.SuspendLayout();
            FieldMapping_GroupBox.SuspendLayout();
            FieldMapping_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Field_GridView).BeginInit();
            FieldColumn_ContextMenuStrip.SuspendLayout();
            CustomFields_TableLayoutPanel.SuspendLayout();
            Upload_StatusStrip.SuspendLayout();
            Header_TableLayoutPanel.SuspendLayout();
            Footer_TableLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Horizontal_SplitContainer).BeginInit();
            Horizontal_SplitContainer.Panel1.SuspendLayout();
            Horizontal_SplitContainer.Panel2.SuspendLayout();
            Horizontal_SplitContainer.SuspendLayout();
            File_GroupBox.SuspendLayout();
            File_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Vertical_SplitContainer
            // 
            Vertical_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            Vertical_SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            Vertical_SplitContainer.Location = new System.Drawing.Point(0, 0);
            Vertical_SplitContainer.Margin = new System.Windows.Forms.Padding(2);
            Vertical_SplitContainer.Name = "Vertical_SplitContainer";
            // 
            // Vertical_SplitContainer.Panel1
            // 
            Vertical_SplitContainer.Panel1.Controls.Add(Upload_PropertyGrid_GroupBox);
            Vertical_SplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            Vertical_SplitContainer.Panel1MinSize = 200;
            // 
            // Vertical_SplitContainer.Panel2
            // 
            Vertical_SplitContainer.Panel2.Controls.Add(FieldPanel_TableLayoutPanel);
            Vertical_SplitContainer.Size = new System.Drawing.Size(788, 266);
            Vertical_SplitContainer.SplitterDistance = 264;
            Vertical_SplitContainer.SplitterStyle = GrabHandleSplitContainer.SplitterStyles.Thumb;
            Vertical_SplitContainer.SplitterWidth = 10;
            Vertical_SplitContainer.TabIndex = 0;
            Vertical_SplitContainer.ThumbColour = System.Drawing.SystemColors.ControlDark;
            Vertical_SplitContainer.ThumbHatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            Vertical_SplitContainer.ThumbSize = 36;
            Vertical_SplitContainer.SplitterMoved += Vertical_SplitContainer_SplitterMoved;
            // 
            // Upload_PropertyGrid_GroupBox
            // 
            Upload_PropertyGrid_GroupBox.AutoSize = true;
            Upload_PropertyGrid_GroupBox.Controls.Add(Upload_PropertyGrid);
            Upload_PropertyGrid_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Upload_PropertyGrid_GroupBox.Location = new System.Drawing.Point(0, 2);
            Upload_PropertyGrid_GroupBox.Margin = new System.Windows.Forms.Padding(2, 6, 2, 6);
            Upload_PropertyGrid_GroupBox.Name = "Upload_PropertyGrid_GroupBox";
            Upload_PropertyGrid_GroupBox.Padding = new System.Windows.Forms.Padding(5, 6, 5, 6);
            Upload_PropertyGrid_GroupBox.Size = new System.Drawing.Size(264, 262);
            Upload_PropertyGrid_GroupBox.TabIndex = 0;
            Upload_PropertyGrid_GroupBox.TabStop = false;
            Upload_PropertyGrid_GroupBox.Text = "Upload Properties";
            // 
            // Upload_PropertyGrid
            // 
            Upload_PropertyGrid.AutoAddMissingCategories = false;
            Upload_PropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            Upload_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(241, 239, 226);
            Upload_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
            Upload_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(241, 239, 226);
            Upload_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(113, 111, 100);
            Upload_PropertyGrid.Location = new System.Drawing.Point(5, 20);
            Upload_PropertyGrid.Name = "Upload_PropertyGrid";
            Upload_PropertyGrid.ShowTooltipPopup = false;
            Upload_PropertyGrid.Size = new System.Drawing.Size(254, 236);
            Upload_PropertyGrid.TabIndex = 0;
            Upload_PropertyGrid.PropertyBrowsing += Upload_PropertyGrid_PropertyBrowsing;
            Upload_PropertyGrid.PropertyChanging += Upload_PropertyGrid_PropertyChanging;
            Upload_PropertyGrid.PropertyChanged += Upload_PropertyGrid_PropertyChanged;
            // 
            // FieldPanel_TableLayoutPanel
            // 
            FieldPanel_TableLayoutPanel.ColumnCount = 1;
            FieldPanel_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldPanel_TableLayoutPanel.Controls.Add(DocumentPath_GroupBox, 0, 0);
            FieldPanel_TableLayoutPanel.Controls.Add(FieldMapping_GroupBox, 0, 1);
            FieldPanel_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FieldPanel_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            FieldPanel_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            FieldPanel_TableLayoutPanel.Name = "FieldPanel_TableLayoutPanel";
            FieldPanel_TableLayoutPanel.RowCount = 2;
            FieldPanel_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldPanel_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldPanel_TableLayoutPanel.Size = new System.Drawing.Size(514, 266);
            FieldPanel_TableLayoutPanel.TabIndex = 0;
            // 
            // DocumentPath_GroupBox
            // 
            DocumentPath_GroupBox.AutoSize = true;
            DocumentPath_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DocumentPath_GroupBox.Controls.Add(DocumentPath_TableLayoutPanel);
            DocumentPath_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            DocumentPath_GroupBox.Location = new System.Drawing.Point(2, 2);
            DocumentPath_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            DocumentPath_GroupBox.Name = "DocumentPath_GroupBox";
            DocumentPath_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            DocumentPath_GroupBox.Size = new System.Drawing.Size(510, 76);
            DocumentPath_GroupBox.TabIndex = 0;
            DocumentPath_GroupBox.TabStop = false;
            DocumentPath_GroupBox.Text = "Document Path";
            // 
            // DocumentPath_TableLayoutPanel
            // 
            DocumentPath_TableLayoutPanel.AutoSize = true;
            DocumentPath_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DocumentPath_TableLayoutPanel.ColumnCount = 6;
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            DocumentPath_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            DocumentPath_TableLayoutPanel.Controls.Add(ValueFrom_Label, 0, 0);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentBrowse_Button, 5, 0);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentPathSource_ComboBox, 1, 0);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentPathStaticValue_TextBox, 4, 0);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentPathStaticValue_Label, 3, 0);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentPathInputValue_TextBox, 4, 1);
            DocumentPath_TableLayoutPanel.Controls.Add(DocumentPathInputValue_Label, 3, 1);
            DocumentPath_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            DocumentPath_TableLayoutPanel.Location = new System.Drawing.Point(2, 16);
            DocumentPath_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            DocumentPath_TableLayoutPanel.Name = "DocumentPath_TableLayoutPanel";
            DocumentPath_TableLayoutPanel.RowCount = 2;
            DocumentPath_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            DocumentPath_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            DocumentPath_TableLayoutPanel.Size = new System.Drawing.Size(506, 58);
            DocumentPath_TableLayoutPanel.TabIndex = 0;
            // 
            // ValueFrom_Label
            // 
            ValueFrom_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ValueFrom_Label.AutoSize = true;
            ValueFrom_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ValueFrom_Label.Location = new System.Drawing.Point(3, 8);
            ValueFrom_Label.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            ValueFrom_Label.Name = "ValueFrom_Label";
            ValueFrom_Label.Size = new System.Drawing.Size(66, 15);
            ValueFrom_Label.TabIndex = 0;
            ValueFrom_Label.Text = "Value from";
            // 
            // DocumentBrowse_Button
            // 
            DocumentBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DocumentBrowse_Button.AutoSize = true;
            DocumentBrowse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            DocumentBrowse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            DocumentBrowse_Button.Location = new System.Drawing.Point(479, 3);
            DocumentBrowse_Button.MinimumSize = new System.Drawing.Size(23, 23);
            DocumentBrowse_Button.Name = "DocumentBrowse_Button";
            DocumentBrowse_Button.Size = new System.Drawing.Size(24, 25);
            DocumentBrowse_Button.TabIndex = 4;
            DocumentBrowse_Button.Text = "…";
            Upload_Form_Tooltip.SetToolTip(DocumentBrowse_Button, "Select the document to be uploaded");
            DocumentBrowse_Button.UseVisualStyleBackColor = true;
            DocumentBrowse_Button.Click += DocumentBrowse_Button_Click;
            // 
            // DocumentPathSource_ComboBox
            // 
            DocumentPathSource_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DocumentPathSource_ComboBox.FormattingEnabled = true;
            DocumentPathSource_ComboBox.Location = new System.Drawing.Point(72, 5);
            DocumentPathSource_ComboBox.Name = "DocumentPathSource_ComboBox";
            DocumentPathSource_ComboBox.Size = new System.Drawing.Size(231, 23);
            DocumentPathSource_ComboBox.TabIndex = 1;
            DocumentPathSource_ComboBox.SelectedIndexChanged += DocumentPathSource_ComboBox_SelectedIndexChanged;
            // 
            // DocumentPathStaticValue_TextBox
            // 
            DocumentPathStaticValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DocumentPathStaticValue_TextBox.Location = new System.Drawing.Point(408, 5);
            DocumentPathStaticValue_TextBox.Name = "DocumentPathStaticValue_TextBox";
            DocumentPathStaticValue_TextBox.Size = new System.Drawing.Size(65, 21);
            DocumentPathStaticValue_TextBox.TabIndex = 3;
            DocumentPathStaticValue_TextBox.Validated += DocumentPathStaticValue_TextBox_Validated;
            // 
            // DocumentPathStaticValue_Label
            // 
            DocumentPathStaticValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DocumentPathStaticValue_Label.AutoSize = true;
            DocumentPathStaticValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            DocumentPathStaticValue_Label.Location = new System.Drawing.Point(319, 8);
            DocumentPathStaticValue_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            DocumentPathStaticValue_Label.Name = "DocumentPathStaticValue_Label";
            DocumentPathStaticValue_Label.Size = new System.Drawing.Size(69, 15);
            DocumentPathStaticValue_Label.TabIndex = 2;
            DocumentPathStaticValue_Label.Text = "Static value";
            // 
            // DocumentPathInputValue_TextBox
            // 
            DocumentPathInputValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DocumentPathInputValue_TextBox.BackColor = System.Drawing.SystemColors.Info;
            DocumentPathInputValue_TextBox.Location = new System.Drawing.Point(408, 34);
            DocumentPathInputValue_TextBox.Name = "DocumentPathInputValue_TextBox";
            DocumentPathInputValue_TextBox.ReadOnly = true;
            DocumentPathInputValue_TextBox.Size = new System.Drawing.Size(65, 21);
            DocumentPathInputValue_TextBox.TabIndex = 5;
            DocumentPathInputValue_TextBox.Visible = false;
            // 
            // DocumentPathInputValue_Label
            // 
            DocumentPathInputValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            DocumentPathInputValue_Label.AutoSize = true;
            DocumentPathInputValue_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            DocumentPathInputValue_Label.Location = new System.Drawing.Point(319, 37);
            DocumentPathInputValue_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            DocumentPathInputValue_Label.Name = "DocumentPathInputValue_Label";
            DocumentPathInputValue_Label.Size = new System.Drawing.Size(86, 15);
            DocumentPathInputValue_Label.TabIndex = 2;
            DocumentPathInputValue_Label.Text = "Input mapping";
            // 
            // FieldMapping_GroupBox
            // 
            FieldMapping_GroupBox.Controls.Add(FieldMapping_TableLayoutPanel);
            FieldMapping_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            FieldMapping_GroupBox.Location = new System.Drawing.Point(2, 82);
            FieldMapping_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            FieldMapping_GroupBox.Name = "FieldMapping_GroupBox";
            FieldMapping_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            FieldMapping_GroupBox.Size = new System.Drawing.Size(510, 182);
            FieldMapping_GroupBox.TabIndex = 1;
            FieldMapping_GroupBox.TabStop = false;
            FieldMapping_GroupBox.Text = "Field Mappings";
            // 
            // FieldMapping_TableLayoutPanel
            // 
            FieldMapping_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FieldMapping_TableLayoutPanel.ColumnCount = 1;
            FieldMapping_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldMapping_TableLayoutPanel.Controls.Add(FieldNavigation_BreadcrumbsControl, 0, 0);
            FieldMapping_TableLayoutPanel.Controls.Add(Field_GridView, 0, 1);
            FieldMapping_TableLayoutPanel.Controls.Add(CustomFields_TableLayoutPanel, 0, 2);
            FieldMapping_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            FieldMapping_TableLayoutPanel.Location = new System.Drawing.Point(2, 16);
            FieldMapping_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            FieldMapping_TableLayoutPanel.Name = "FieldMapping_TableLayoutPanel";
            FieldMapping_TableLayoutPanel.RowCount = 3;
            FieldMapping_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldMapping_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            FieldMapping_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            FieldMapping_TableLayoutPanel.Size = new System.Drawing.Size(506, 164);
            FieldMapping_TableLayoutPanel.TabIndex = 0;
            // 
            // FieldNavigation_BreadcrumbsControl
            // 
            FieldNavigation_BreadcrumbsControl.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            FieldNavigation_BreadcrumbsControl.AutoSize = true;
            FieldNavigation_BreadcrumbsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            FieldNavigation_BreadcrumbsControl.BackColor = System.Drawing.SystemColors.Control;
            FieldNavigation_BreadcrumbsControl.DisplayMember = null;
            FieldNavigation_BreadcrumbsControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            FieldNavigation_BreadcrumbsControl.Location = new System.Drawing.Point(3, 3);
            FieldNavigation_BreadcrumbsControl.Name = "FieldNavigation_BreadcrumbsControl";
            FieldNavigation_BreadcrumbsControl.Size = new System.Drawing.Size(500, 26);
            FieldNavigation_BreadcrumbsControl.TabIndex = 5;
            FieldNavigation_BreadcrumbsControl.BeforeNavigate += FieldNavigation_BreadcrumbsControl_BeforeNavigate;
            FieldNavigation_BreadcrumbsControl.AfterNavigate += FieldNavigation_BreadcrumbsControl_AfterNavigate;
            // 
            // Field_GridView
            // 
            Field_GridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Field_GridView.ContextMenuStrip = FieldColumn_ContextMenuStrip;
            Field_GridView.Dock = System.Windows.Forms.DockStyle.Fill;
            Field_GridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            Field_GridView.Location = new System.Drawing.Point(3, 35);
            Field_GridView.MultiSelect = false;
            Field_GridView.Name = "Field_GridView";
            Field_GridView.RowHeadersVisible = false;
            Field_GridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            Field_GridView.Size = new System.Drawing.Size(500, 84);
            Field_GridView.TabIndex = 0;
            Field_GridView.FontChanged += Field_GridView_FontChanged;
            Field_GridView.CellBeginEdit += Field_GridView_CellBeginEdit;
            Field_GridView.CellContentClick += Field_GridView_CellContentClick;
            Field_GridView.CellEndEdit += Field_GridView_CellEndEdit;
            Field_GridView.CellFormatting += Field_GridView_CellFormatting;
            Field_GridView.CellValidating += Field_GridView_CellValidating;
            Field_GridView.CellValueChanged += Field_GridView_CellValueChanged;
            Field_GridView.ColumnWidthChanged += Field_GridView_ColumnWidthChanged;
            Field_GridView.DataError += Field_GridView_DataError;
            Field_GridView.RowEnter += Field_GridView_RowEnter;
            Field_GridView.RowsAdded += Field_GridView_RowsAdded;
            Field_GridView.Resize += Field_GridView_Resize;
            // 
            // FieldColumn_ContextMenuStrip
            // 
            FieldColumn_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { SortByDefault_ToolStripMenuItem, SortByTargetField_ToolStripMenuItem });
            FieldColumn_ContextMenuStrip.Name = "FieldColumn_ContextMenuStrip";
            FieldColumn_ContextMenuStrip.Size = new System.Drawing.Size(176, 48);
            // 
            // SortByDefault_ToolStripMenuItem
            // 
            SortByDefault_ToolStripMenuItem.Checked = true;
            SortByDefault_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            SortByDefault_ToolStripMenuItem.Name = "SortByDefault_ToolStripMenuItem";
            SortByDefault_ToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            SortByDefault_ToolStripMenuItem.Text = "Sort By Default";
            SortByDefault_ToolStripMenuItem.Click += SortByDefault_ToolStripMenuItem_Click;
            // 
            // SortByTargetField_ToolStripMenuItem
            // 
            SortByTargetField_ToolStripMenuItem.Name = "SortByTargetField_ToolStripMenuItem";
            SortByTargetField_ToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            SortByTargetField_ToolStripMenuItem.Text = "Sort By Target Field";
            SortByTargetField_ToolStripMenuItem.Click += SortByTargetField_ToolStripMenuItem_Click;
            // 
            // CustomFields_TableLayoutPanel
            // 
            CustomFields_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            CustomFields_TableLayoutPanel.AutoSize = true;
            CustomFields_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CustomFields_TableLayoutPanel.ColumnCount = 6;
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            CustomFields_TableLayoutPanel.Controls.Add(FieldTemplates_Label, 0, 0);
            CustomFields_TableLayoutPanel.Controls.Add(RemoveCustomFields_Button, 5, 0);
            CustomFields_TableLayoutPanel.Controls.Add(FieldTemplates_ComboBox, 1, 0);
            CustomFields_TableLayoutPanel.Controls.Add(AutoPopulate_Button, 4, 0);
            CustomFields_TableLayoutPanel.Controls.Add(AddField_Button, 2, 0);
            CustomFields_TableLayoutPanel.Controls.Add(RemoveField_Button, 3, 0);
            CustomFields_TableLayoutPanel.Location = new System.Drawing.Point(3, 125);
            CustomFields_TableLayoutPanel.Name = "CustomFields_TableLayoutPanel";
            CustomFields_TableLayoutPanel.RowCount = 1;
            CustomFields_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            CustomFields_TableLayoutPanel.Size = new System.Drawing.Size(500, 36);
            CustomFields_TableLayoutPanel.TabIndex = 8;
            // 
            // FieldTemplates_Label
            // 
            FieldTemplates_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldTemplates_Label.AutoSize = true;
            FieldTemplates_Label.Location = new System.Drawing.Point(3, 10);
            FieldTemplates_Label.Name = "FieldTemplates_Label";
            FieldTemplates_Label.Size = new System.Drawing.Size(65, 15);
            FieldTemplates_Label.TabIndex = 6;
            FieldTemplates_Label.Text = "Templates";
            // 
            // RemoveCustomFields_Button
            // 
            RemoveCustomFields_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            RemoveCustomFields_Button.AutoSize = true;
            RemoveCustomFields_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveCustomFields_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            RemoveCustomFields_Button.Location = new System.Drawing.Point(403, 3);
            RemoveCustomFields_Button.MinimumSize = new System.Drawing.Size(95, 30);
            RemoveCustomFields_Button.Name = "RemoveCustomFields_Button";
            RemoveCustomFields_Button.Size = new System.Drawing.Size(95, 30);
            RemoveCustomFields_Button.TabIndex = 4;
            RemoveCustomFields_Button.Text = "Remove All";
            Upload_Form_Tooltip.SetToolTip(RemoveCustomFields_Button, "Remove all custom fields from this Upload");
            RemoveCustomFields_Button.UseVisualStyleBackColor = true;
            RemoveCustomFields_Button.Click += RemoveCustomFields_Button_Click;
            // 
            // FieldTemplates_ComboBox
            // 
            FieldTemplates_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            FieldTemplates_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            FieldTemplates_ComboBox.FormattingEnabled = true;
            FieldTemplates_ComboBox.Location = new System.Drawing.Point(74, 7);
            FieldTemplates_ComboBox.MinimumSize = new System.Drawing.Size(150, 0);
            FieldTemplates_ComboBox.Name = "FieldTemplates_ComboBox";
            FieldTemplates_ComboBox.Size = new System.Drawing.Size(150, 23);
            FieldTemplates_ComboBox.TabIndex = 7;
            // 
            // AutoPopulate_Button
            // 
            AutoPopulate_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            AutoPopulate_Button.AutoSize = true;
            AutoPopulate_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AutoPopulate_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AutoPopulate_Button.Location = new System.Drawing.Point(302, 3);
            AutoPopulate_Button.MinimumSize = new System.Drawing.Size(95, 30);
            AutoPopulate_Button.Name = "AutoPopulate_Button";
            AutoPopulate_Button.Size = new System.Drawing.Size(95, 30);
            AutoPopulate_Button.TabIndex = 3;
            AutoPopulate_Button.Text = "Auto Populate";
            Upload_Form_Tooltip.SetToolTip(AutoPopulate_Button, "Automatically retrieve the Custom Fields for this Upload type");
            AutoPopulate_Button.UseVisualStyleBackColor = true;
            AutoPopulate_Button.Click += AutoPopulate_Button_Click;
            // 
            // AddField_Button
            // 
            AddField_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            AddField_Button.AutoSize = true;
            AddField_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AddField_Button.Icon = (System.Drawing.Icon)resources.GetObject("AddField_Button.Icon");
            AddField_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            AddField_Button.IconMargin = 5;
            AddField_Button.IconSize = 16;
            AddField_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AddField_Button.Location = new System.Drawing.Point(230, 3);
            AddField_Button.MinimumSize = new System.Drawing.Size(30, 30);
            AddField_Button.Name = "AddField_Button";
            AddField_Button.Size = new System.Drawing.Size(30, 30);
            AddField_Button.TabIndex = 1;
            Upload_Form_Tooltip.SetToolTip(AddField_Button, "Add Custom Field");
            AddField_Button.UseVisualStyleBackColor = true;
            AddField_Button.Click += AddField_Button_Click;
            // 
            // RemoveField_Button
            // 
            RemoveField_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            RemoveField_Button.AutoSize = true;
            RemoveField_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveField_Button.Icon = (System.Drawing.Icon)resources.GetObject("RemoveField_Button.Icon");
            RemoveField_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            RemoveField_Button.IconMargin = 5;
            RemoveField_Button.IconSize = 16;
            RemoveField_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            RemoveField_Button.Location = new System.Drawing.Point(266, 3);
            RemoveField_Button.MinimumSize = new System.Drawing.Size(30, 30);
            RemoveField_Button.Name = "RemoveField_Button";
            RemoveField_Button.Size = new System.Drawing.Size(30, 30);
            RemoveField_Button.TabIndex = 2;
            Upload_Form_Tooltip.SetToolTip(RemoveField_Button, "Remove Custom Field");
            RemoveField_Button.UseVisualStyleBackColor = true;
            RemoveField_Button.Click += RemoveField_Button_Click;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            OK_Button.Location = new System.Drawing.Point(488, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 4;
            OK_Button.Text = "&OK";
            Upload_Form_Tooltip.SetToolTip(OK_Button, "Save changes made to Upload Types and close this window");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Apply_Button
            // 
            Apply_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Apply_Button.AutoSize = true;
            Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Apply_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Apply_Button.Location = new System.Drawing.Point(589, 3);
            Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Apply_Button.Name = "Apply_Button";
            Apply_Button.Size = new System.Drawing.Size(95, 30);
            Apply_Button.TabIndex = 5;
            Apply_Button.Text = "&Apply";
            Upload_Form_Tooltip.SetToolTip(Apply_Button, "Save changes made to Upload Types");
            Apply_Button.UseVisualStyleBackColor = true;
            Apply_Button.Click += Apply_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Cancel_Button.Location = new System.Drawing.Point(690, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 6;
            Cancel_Button.Text = "&Cancel";
            Upload_Form_Tooltip.SetToolTip(Cancel_Button, "Close this window, discarding changes made to Upload Types");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Upload_ToolStripProgressBar
            // 
            Upload_ToolStripProgressBar.Name = "Upload_ToolStripProgressBar";
            Upload_ToolStripProgressBar.Size = new System.Drawing.Size(117, 18);
            Upload_ToolStripProgressBar.ToolTipText = "Upload Progress";
            Upload_ToolStripProgressBar.Visible = false;
            // 
            // Upload_ComboBox
            // 
            Upload_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Upload_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            Upload_ComboBox.FormattingEnabled = true;
            Upload_ComboBox.Location = new System.Drawing.Point(85, 5);
            Upload_ComboBox.Name = "Upload_ComboBox";
            Upload_ComboBox.Size = new System.Drawing.Size(317, 23);
            Upload_ComboBox.Sorted = true;
            Upload_ComboBox.TabIndex = 1;
            Upload_Form_Tooltip.SetToolTip(Upload_ComboBox, "Choose an existing upload from this list");
            Upload_ComboBox.SelectedValueChanged += Upload_ComboBox_SelectedValueChanged;
            Upload_ComboBox.TextChanged += Upload_ComboBox_TextChanged;
            // 
            // UploadType_Label
            // 
            UploadType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            UploadType_Label.AutoSize = true;
            UploadType_Label.BackColor = System.Drawing.Color.Transparent;
            UploadType_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            UploadType_Label.Location = new System.Drawing.Point(3, 9);
            UploadType_Label.Name = "UploadType_Label";
            UploadType_Label.Size = new System.Drawing.Size(76, 15);
            UploadType_Label.TabIndex = 0;
            UploadType_Label.Text = "Upload Type";
            // 
            // Upload_StatusStrip
            // 
            Upload_StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { Upload_ToolStripProgressBar, Label_ToolStripStatusLabel, Status_ToolStripStatusLabel, Evaluation_ToolStripStatusLabel });
            Upload_StatusStrip.Location = new System.Drawing.Point(0, 486);
            Upload_StatusStrip.Name = "Upload_StatusStrip";
            Upload_StatusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            Upload_StatusStrip.Size = new System.Drawing.Size(796, 22);
            Upload_StatusStrip.TabIndex = 1;
            Upload_StatusStrip.Text = "statusStrip1";
            // 
            // Label_ToolStripStatusLabel
            // 
            Label_ToolStripStatusLabel.Name = "Label_ToolStripStatusLabel";
            Label_ToolStripStatusLabel.Size = new System.Drawing.Size(42, 17);
            Label_ToolStripStatusLabel.Text = "Status:";
            // 
            // Status_ToolStripStatusLabel
            // 
            Status_ToolStripStatusLabel.Name = "Status_ToolStripStatusLabel";
            Status_ToolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // Evaluation_ToolStripStatusLabel
            // 
            Evaluation_ToolStripStatusLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            Evaluation_ToolStripStatusLabel.ForeColor = System.Drawing.Color.Red;
            Evaluation_ToolStripStatusLabel.Name = "Evaluation_ToolStripStatusLabel";
            Evaluation_ToolStripStatusLabel.Size = new System.Drawing.Size(182, 17);
            Evaluation_ToolStripStatusLabel.Text = "*** Enabled For Evaluation ***";
            Evaluation_ToolStripStatusLabel.Visible = false;
            // 
            // Rename_Button
            // 
            Rename_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Rename_Button.AutoSize = true;
            Rename_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Rename_Button.Icon = (System.Drawing.Icon)resources.GetObject("Rename_Button.Icon");
            Rename_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Rename_Button.IconMargin = 6;
            Rename_Button.IconSize = 16;
            Rename_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Rename_Button.Location = new System.Drawing.Point(576, 3);
            Rename_Button.MinimumSize = new System.Drawing.Size(78, 28);
            Rename_Button.Name = "Rename_Button";
            Rename_Button.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            Rename_Button.Size = new System.Drawing.Size(88, 28);
            Rename_Button.TabIndex = 4;
            Rename_Button.Text = "&Rename";
            Rename_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Upload_Form_Tooltip.SetToolTip(Rename_Button, "Create a new Upload Type");
            Rename_Button.UseVisualStyleBackColor = true;
            Rename_Button.Click += Rename_Button_Click;
            // 
            // New_Button
            // 
            New_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            New_Button.AutoSize = true;
            New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            New_Button.Icon = (System.Drawing.Icon)resources.GetObject("New_Button.Icon");
            New_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            New_Button.IconMargin = 6;
            New_Button.IconSize = 16;
            New_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            New_Button.Location = new System.Drawing.Point(408, 3);
            New_Button.MinimumSize = new System.Drawing.Size(78, 28);
            New_Button.Name = "New_Button";
            New_Button.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            New_Button.Size = new System.Drawing.Size(78, 28);
            New_Button.TabIndex = 2;
            New_Button.Text = "&New";
            New_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Upload_Form_Tooltip.SetToolTip(New_Button, "Create a new Upload Type");
            New_Button.UseVisualStyleBackColor = true;
            New_Button.Click += New_Button_Click;
            // 
            // Copy_Button
            // 
            Copy_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Copy_Button.AutoSize = true;
            Copy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Copy_Button.Icon = (System.Drawing.Icon)resources.GetObject("Copy_Button.Icon");
            Copy_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Copy_Button.IconMargin = 6;
            Copy_Button.IconSize = 16;
            Copy_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Copy_Button.Location = new System.Drawing.Point(492, 3);
            Copy_Button.MinimumSize = new System.Drawing.Size(78, 28);
            Copy_Button.Name = "Copy_Button";
            Copy_Button.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            Copy_Button.Size = new System.Drawing.Size(78, 28);
            Copy_Button.TabIndex = 3;
            Copy_Button.Text = "&Copy";
            Copy_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Upload_Form_Tooltip.SetToolTip(Copy_Button, "Create a new Upload Type based on the current settings");
            Copy_Button.UseVisualStyleBackColor = true;
            Copy_Button.Click += Copy_Button_Click;
            // 
            // Delete_Button
            // 
            Delete_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Delete_Button.AutoSize = true;
            Delete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Delete_Button.Icon = (System.Drawing.Icon)resources.GetObject("Delete_Button.Icon");
            Delete_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Delete_Button.IconMargin = 6;
            Delete_Button.IconSize = 16;
            Delete_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Delete_Button.Location = new System.Drawing.Point(670, 3);
            Delete_Button.MinimumSize = new System.Drawing.Size(78, 28);
            Delete_Button.Name = "Delete_Button";
            Delete_Button.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            Delete_Button.Size = new System.Drawing.Size(78, 28);
            Delete_Button.TabIndex = 5;
            Delete_Button.Text = "&Delete";
            Delete_Button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Upload_Form_Tooltip.SetToolTip(Delete_Button, "Delete the selected Upload Type");
            Delete_Button.UseVisualStyleBackColor = true;
            Delete_Button.Click += Delete_Button_Click;
            // 
            // Run_Button
            // 
            Run_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Run_Button.AutoSize = true;
            Run_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Run_Button.Icon = (System.Drawing.Icon)resources.GetObject("Run_Button.Icon");
            Run_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Run_Button.IconMargin = 5;
            Run_Button.IconSize = 16;
            Run_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Run_Button.Location = new System.Drawing.Point(3, 3);
            Run_Button.MinimumSize = new System.Drawing.Size(30, 30);
            Run_Button.Name = "Run_Button";
            Run_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Run_Button.Size = new System.Drawing.Size(60, 30);
            Run_Button.TabIndex = 0;
            Run_Button.Text = "Run";
            Run_Button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Upload_Form_Tooltip.SetToolTip(Run_Button, "Run the current Upload");
            Run_Button.UseVisualStyleBackColor = true;
            Run_Button.Click += Run_Button_Click;
            // 
            // Stop_Button
            // 
            Stop_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Stop_Button.AutoSize = true;
            Stop_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Stop_Button.Enabled = false;
            Stop_Button.Icon = (System.Drawing.Icon)resources.GetObject("Stop_Button.Icon");
            Stop_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Stop_Button.IconMargin = 5;
            Stop_Button.IconSize = 16;
            Stop_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Stop_Button.Location = new System.Drawing.Point(69, 3);
            Stop_Button.MinimumSize = new System.Drawing.Size(30, 30);
            Stop_Button.Name = "Stop_Button";
            Stop_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Stop_Button.Size = new System.Drawing.Size(62, 30);
            Stop_Button.TabIndex = 1;
            Stop_Button.Text = "Stop";
            Stop_Button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Upload_Form_Tooltip.SetToolTip(Stop_Button, "Stop the currently-running Upload");
            Stop_Button.UseVisualStyleBackColor = true;
            Stop_Button.Click += Stop_Button_Click;
            // 
            // ViewLog_Button
            // 
            ViewLog_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            ViewLog_Button.AutoSize = true;
            ViewLog_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ViewLog_Button.Icon = (System.Drawing.Icon)resources.GetObject("ViewLog_Button.Icon");
            ViewLog_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            ViewLog_Button.IconMargin = 5;
            ViewLog_Button.IconSize = 16;
            ViewLog_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ViewLog_Button.Location = new System.Drawing.Point(137, 3);
            ViewLog_Button.MinimumSize = new System.Drawing.Size(30, 30);
            ViewLog_Button.Name = "ViewLog_Button";
            ViewLog_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            ViewLog_Button.Size = new System.Drawing.Size(87, 30);
            ViewLog_Button.TabIndex = 2;
            ViewLog_Button.Text = "View Log";
            ViewLog_Button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Upload_Form_Tooltip.SetToolTip(ViewLog_Button, "View the Upload log file");
            ViewLog_Button.UseVisualStyleBackColor = true;
            ViewLog_Button.Click += ViewLog_Button_Click;
            // 
            // Explorer_Button
            // 
            Explorer_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Explorer_Button.AutoSize = true;
            Explorer_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Explorer_Button.Icon = (System.Drawing.Icon)resources.GetObject("Explorer_Button.Icon");
            Explorer_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            Explorer_Button.IconMargin = 5;
            Explorer_Button.IconSize = 16;
            Explorer_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Explorer_Button.Location = new System.Drawing.Point(230, 3);
            Explorer_Button.MinimumSize = new System.Drawing.Size(30, 30);
            Explorer_Button.Name = "Explorer_Button";
            Explorer_Button.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            Explorer_Button.Size = new System.Drawing.Size(127, 30);
            Explorer_Button.TabIndex = 3;
            Explorer_Button.Text = "Launch Explorer";
            Explorer_Button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Explorer_Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            Upload_Form_Tooltip.SetToolTip(Explorer_Button, "Launch Windows Explorer");
            Explorer_Button.UseVisualStyleBackColor = true;
            Explorer_Button.Click += Explorer_Button_Click;
            // 
            // FilePath_TextBox
            // 
            FilePath_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            FilePath_TextBox.Location = new System.Drawing.Point(3, 5);
            FilePath_TextBox.Name = "FilePath_TextBox";
            FilePath_TextBox.Size = new System.Drawing.Size(716, 21);
            FilePath_TextBox.TabIndex = 0;
            Upload_Form_Tooltip.SetToolTip(FilePath_TextBox, "Use the Browse button to select a KFI CSV-formatted text file for processing");
            FilePath_TextBox.Validated += FilePath_TextBox_Validated;
            // 
            // ReverseFile_Button
            // 
            ReverseFile_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ReverseFile_Button.AutoSize = true;
            ReverseFile_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ReverseFile_Button.Icon = (System.Drawing.Icon)resources.GetObject("ReverseFile_Button.Icon");
            ReverseFile_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            ReverseFile_Button.IconMargin = 5;
            ReverseFile_Button.IconSize = 16;
            ReverseFile_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ReverseFile_Button.Location = new System.Drawing.Point(756, 3);
            ReverseFile_Button.MinimumSize = new System.Drawing.Size(25, 25);
            ReverseFile_Button.Name = "ReverseFile_Button";
            ReverseFile_Button.Size = new System.Drawing.Size(25, 25);
            ReverseFile_Button.TabIndex = 2;
            Upload_Form_Tooltip.SetToolTip(ReverseFile_Button, "Reverse the order of the rows in the file");
            ReverseFile_Button.UseVisualStyleBackColor = true;
            ReverseFile_Button.Click += ReverseFile_Button_Click;
            // 
            // FileContents_TextBox
            // 
            FileContents_TextBox.BackColor = System.Drawing.SystemColors.Info;
            File_TableLayoutPanel.SetColumnSpan(FileContents_TextBox, 3);
            FileContents_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            FileContents_TextBox.Location = new System.Drawing.Point(3, 34);
            FileContents_TextBox.Multiline = true;
            FileContents_TextBox.Name = "FileContents_TextBox";
            FileContents_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            FileContents_TextBox.Size = new System.Drawing.Size(778, 67);
            FileContents_TextBox.TabIndex = 3;
            Upload_Form_Tooltip.SetToolTip(FileContents_TextBox, "This area shows the contents of the chosen input file");
            FileContents_TextBox.WordWrap = false;
            // 
            // Browse_Button
            // 
            Browse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Browse_Button.AutoSize = true;
            Browse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Browse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            Browse_Button.Location = new System.Drawing.Point(725, 3);
            Browse_Button.MinimumSize = new System.Drawing.Size(25, 25);
            Browse_Button.Name = "Browse_Button";
            Browse_Button.Size = new System.Drawing.Size(25, 25);
            Browse_Button.TabIndex = 1;
            Browse_Button.Text = "…";
            Upload_Form_Tooltip.SetToolTip(Browse_Button, "Select a KFI CSV-formatted text file for processing");
            Browse_Button.UseVisualStyleBackColor = true;
            Browse_Button.Click += Browse_Button_Click;
            // 
            // EditNotes_Button
            // 
            EditNotes_Button.AutoSize = true;
            EditNotes_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            EditNotes_Button.Image = Properties.Resources.EditNotes;
            EditNotes_Button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            EditNotes_Button.Location = new System.Drawing.Point(757, 3);
            EditNotes_Button.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            EditNotes_Button.MinimumSize = new System.Drawing.Size(28, 28);
            EditNotes_Button.Name = "EditNotes_Button";
            EditNotes_Button.Size = new System.Drawing.Size(28, 28);
            EditNotes_Button.TabIndex = 7;
            Upload_Form_Tooltip.SetToolTip(EditNotes_Button, "Edit Notes");
            EditNotes_Button.UseVisualStyleBackColor = true;
            EditNotes_Button.Click += EditNotes_Button_Click;
            // 
            // Header_TableLayoutPanel
            // 
            Header_TableLayoutPanel.AutoSize = true;
            Header_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Header_TableLayoutPanel.ColumnCount = 7;
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Header_TableLayoutPanel.Controls.Add(UploadType_Label, 0, 0);
            Header_TableLayoutPanel.Controls.Add(Upload_ComboBox, 1, 0);
            Header_TableLayoutPanel.Controls.Add(New_Button, 2, 0);
            Header_TableLayoutPanel.Controls.Add(Copy_Button, 3, 0);
            Header_TableLayoutPanel.Controls.Add(Rename_Button, 4, 0);
            Header_TableLayoutPanel.Controls.Add(EditNotes_Button, 6, 0);
            Header_TableLayoutPanel.Controls.Add(Delete_Button, 5, 0);
            Header_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Header_TableLayoutPanel.Location = new System.Drawing.Point(4, 4);
            Header_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            Header_TableLayoutPanel.Name = "Header_TableLayoutPanel";
            Header_TableLayoutPanel.RowCount = 1;
            Header_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Header_TableLayoutPanel.Size = new System.Drawing.Size(788, 34);
            Header_TableLayoutPanel.TabIndex = 0;
            // 
            // Footer_TableLayoutPanel
            // 
            Footer_TableLayoutPanel.AutoSize = true;
            Footer_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Footer_TableLayoutPanel.ColumnCount = 8;
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Footer_TableLayoutPanel.Controls.Add(OK_Button, 5, 0);
            Footer_TableLayoutPanel.Controls.Add(Apply_Button, 6, 0);
            Footer_TableLayoutPanel.Controls.Add(Run_Button, 0, 0);
            Footer_TableLayoutPanel.Controls.Add(Stop_Button, 1, 0);
            Footer_TableLayoutPanel.Controls.Add(ViewLog_Button, 2, 0);
            Footer_TableLayoutPanel.Controls.Add(Explorer_Button, 3, 0);
            Footer_TableLayoutPanel.Controls.Add(Cancel_Button, 7, 0);
            Footer_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Footer_TableLayoutPanel.Location = new System.Drawing.Point(4, 446);
            Footer_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            Footer_TableLayoutPanel.Name = "Footer_TableLayoutPanel";
            Footer_TableLayoutPanel.RowCount = 1;
            Footer_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Footer_TableLayoutPanel.Size = new System.Drawing.Size(788, 36);
            Footer_TableLayoutPanel.TabIndex = 2;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Header_TableLayoutPanel, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Footer_TableLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Horizontal_SplitContainer, 0, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(2);
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(796, 486);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Horizontal_SplitContainer
            // 
            Horizontal_SplitContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Horizontal_SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            Horizontal_SplitContainer.Location = new System.Drawing.Point(4, 42);
            Horizontal_SplitContainer.Margin = new System.Windows.Forms.Padding(2);
            Horizontal_SplitContainer.Name = "Horizontal_SplitContainer";
            Horizontal_SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // Horizontal_SplitContainer.Panel1
            // 
            Horizontal_SplitContainer.Panel1.Controls.Add(File_GroupBox);
            Horizontal_SplitContainer.Panel1MinSize = 80;
            // 
            // Horizontal_SplitContainer.Panel2
            // 
            Horizontal_SplitContainer.Panel2.Controls.Add(Vertical_SplitContainer);
            Horizontal_SplitContainer.Size = new System.Drawing.Size(788, 400);
            Horizontal_SplitContainer.SplitterDistance = 122;
            Horizontal_SplitContainer.SplitterStyle = GrabHandleSplitContainer.SplitterStyles.Thumb;
            Horizontal_SplitContainer.SplitterWidth = 12;
            Horizontal_SplitContainer.TabIndex = 1;
            Horizontal_SplitContainer.ThumbColour = System.Drawing.SystemColors.ControlDark;
            Horizontal_SplitContainer.ThumbHatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            Horizontal_SplitContainer.ThumbSize = 40;
            Horizontal_SplitContainer.SplitterMoved += Horizontal_SplitContainer_SplitterMoved;
            // 
            // File_GroupBox
            // 
            File_GroupBox.Controls.Add(File_TableLayoutPanel);
            File_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            File_GroupBox.Location = new System.Drawing.Point(0, 0);
            File_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            File_GroupBox.Name = "File_GroupBox";
            File_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            File_GroupBox.Size = new System.Drawing.Size(788, 122);
            File_GroupBox.TabIndex = 0;
            File_GroupBox.TabStop = false;
            File_GroupBox.Text = "Input File";
            // 
            // File_TableLayoutPanel
            // 
            File_TableLayoutPanel.ColumnCount = 3;
            File_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            File_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            File_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            File_TableLayoutPanel.Controls.Add(FilePath_TextBox, 0, 0);
            File_TableLayoutPanel.Controls.Add(ReverseFile_Button, 2, 0);
            File_TableLayoutPanel.Controls.Add(FileContents_TextBox, 0, 1);
            File_TableLayoutPanel.Controls.Add(Browse_Button, 1, 0);
            File_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            File_TableLayoutPanel.Location = new System.Drawing.Point(2, 16);
            File_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            File_TableLayoutPanel.Name = "File_TableLayoutPanel";
            File_TableLayoutPanel.RowCount = 2;
            File_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            File_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            File_TableLayoutPanel.Size = new System.Drawing.Size(784, 104);
            File_TableLayoutPanel.TabIndex = 0;
            // 
            // Upload_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(796, 508);
            Controls.Add(Main_TableLayoutPanel);
            Controls.Add(Upload_StatusStrip);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(798, 546);
            Name = "Upload_Form";
            Text = "Upload";
            Load += Upload_Form_Load;
            Shown += Upload_Form_Shown;
            Vertical_SplitContainer.Panel1.ResumeLayout(false);
            Vertical_SplitContainer.Panel1.PerformLayout();
            Vertical_SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)Vertical_SplitContainer).EndInit();
            Vertical_SplitContainer.ResumeLayout(false);
            Upload_PropertyGrid_GroupBox.ResumeLayout(false);
            FieldPanel_TableLayoutPanel.ResumeLayout(false);
            FieldPanel_TableLayoutPanel.PerformLayout();
            DocumentPath_GroupBox.ResumeLayout(false);
            DocumentPath_GroupBox.PerformLayout();
            DocumentPath_TableLayoutPanel.ResumeLayout(false);
            DocumentPath_TableLayoutPanel.PerformLayout();
            FieldMapping_GroupBox.ResumeLayout(false);
            FieldMapping_TableLayoutPanel.ResumeLayout(false);
            FieldMapping_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)Field_GridView).EndInit();
            FieldColumn_ContextMenuStrip.ResumeLayout(false);
            CustomFields_TableLayoutPanel.ResumeLayout(false);
            CustomFields_TableLayoutPanel.PerformLayout();
            Upload_StatusStrip.ResumeLayout(false);
            Upload_StatusStrip.PerformLayout();
            Header_TableLayoutPanel.ResumeLayout(false);
            Header_TableLayoutPanel.PerformLayout();
            Footer_TableLayoutPanel.ResumeLayout(false);
            Footer_TableLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Horizontal_SplitContainer.Panel1.ResumeLayout(false);
            Horizontal_SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)Horizontal_SplitContainer).EndInit();
            Horizontal_SplitContainer.ResumeLayout(false);
            File_GroupBox.ResumeLayout(false);
            File_TableLayoutPanel.ResumeLayout(false);
            File_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.StatusStrip Upload_StatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel Label_ToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel Status_ToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel Evaluation_ToolStripStatusLabel;
        private System.Windows.Forms.Label UploadType_Label;
        private IconButton ReverseFile_Button;
        private IconButton Explorer_Button;
        private System.Windows.Forms.Button EditNotes_Button;
        private System.Windows.Forms.Button Browse_Button;
        private GrabHandleSplitContainer Vertical_SplitContainer;
        private System.Windows.Forms.GroupBox Upload_PropertyGrid_GroupBox;
        private System.Windows.Forms.TableLayoutPanel FieldPanel_TableLayoutPanel;
        private System.Windows.Forms.GroupBox DocumentPath_GroupBox;
        private System.Windows.Forms.TableLayoutPanel DocumentPath_TableLayoutPanel;
        private System.Windows.Forms.Label ValueFrom_Label;
        private System.Windows.Forms.Button DocumentBrowse_Button;
        private System.Windows.Forms.ComboBox DocumentPathSource_ComboBox;
        private System.Windows.Forms.TextBox DocumentPathStaticValue_TextBox;
        private System.Windows.Forms.Label DocumentPathStaticValue_Label;
        private System.Windows.Forms.TextBox DocumentPathInputValue_TextBox;
        private System.Windows.Forms.Label DocumentPathInputValue_Label;
        private System.Windows.Forms.GroupBox FieldMapping_GroupBox;
        private System.Windows.Forms.TableLayoutPanel FieldMapping_TableLayoutPanel;
        private BreadcrumbsControl FieldNavigation_BreadcrumbsControl;
        private Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView Field_GridView;
        private System.Windows.Forms.ContextMenuStrip FieldColumn_ContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem SortByDefault_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SortByTargetField_ToolStripMenuItem;
        private System.Windows.Forms.TableLayoutPanel CustomFields_TableLayoutPanel;
        private System.Windows.Forms.Label FieldTemplates_Label;
        private System.Windows.Forms.ComboBox FieldTemplates_ComboBox;
        private System.Windows.Forms.ToolTip Upload_Form_Tooltip;
        private System.Windows.Forms.TableLayoutPanel Header_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Footer_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private GrabHandleSplitContainer Horizontal_SplitContainer;
        private System.Windows.Forms.GroupBox File_GroupBox;
        private System.Windows.Forms.TableLayoutPanel File_TableLayoutPanel;
        private System.Windows.Forms.TextBox FilePath_TextBox;
        private System.Windows.Forms.TextBox FileContents_TextBox;
    }
}
