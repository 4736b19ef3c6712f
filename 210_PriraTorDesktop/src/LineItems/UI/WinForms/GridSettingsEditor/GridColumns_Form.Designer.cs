namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor
{
    internal partial class GridColumns_Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridColumns_Form));
			this.Input_TableLayout = new System.Windows.Forms.TableLayoutPanel();
			this.InputDocumentWhitespace_UpDown = new System.Windows.Forms.NumericUpDown();
			this.InputDocumentWhitespace_Label = new System.Windows.Forms.Label();
			this.AutoMergeRowTemplateMode_Label = new System.Windows.Forms.Label();
			this.SkipStartPages_Label = new System.Windows.Forms.Label();
			this.LastPagePattern_TextBox = new System.Windows.Forms.TextBox();
			this.LastPagePattern_Label = new System.Windows.Forms.Label();
			this.Source_Label = new System.Windows.Forms.Label();
			this.FilterTag_TextBox = new System.Windows.Forms.TextBox();
			this.FilterTag_Label = new System.Windows.Forms.Label();
			this.GridBottomPattern_TextBox = new System.Windows.Forms.TextBox();
			this.GridBottomPattern_Label = new System.Windows.Forms.Label();
			this.InputDescription_TextBox = new System.Windows.Forms.TextBox();
			this.InputName_Label = new System.Windows.Forms.Label();
			this.InputDescription_Label = new System.Windows.Forms.Label();
			this.InputName_TextBox = new System.Windows.Forms.TextBox();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.InputPrevious_Button = new System.Windows.Forms.Button();
			this.InputDocument_ComboBox = new System.Windows.Forms.ComboBox();
			this.InputNext_Button = new System.Windows.Forms.Button();
			this.InputAdd_Button = new System.Windows.Forms.Button();
			this.InputDelete_Button = new System.Windows.Forms.Button();
			this.InputColumns_DataGridView = new PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
			this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
			this.AddInputColumn_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
			this.RemoveInputColumn_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
			this.OutputDocument_Label = new System.Windows.Forms.Label();
			this.flowLayoutPanel8 = new System.Windows.Forms.FlowLayoutPanel();
			this.OutputDocumentReference_ComboBox = new System.Windows.Forms.ComboBox();
			this.GenerateOutputDocument_Button = new System.Windows.Forms.Button();
			this.InputColumn_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
			this.MoveUpInputColumn_Button = new System.Windows.Forms.Button();
			this.MoveDownInputColumn_Button = new System.Windows.Forms.Button();
			this.RememberColumns_CheckBox = new System.Windows.Forms.CheckBox();
			this.IgnoreRowPattern_Label = new System.Windows.Forms.Label();
			this.IgnoreRowPattern_TextBox = new System.Windows.Forms.TextBox();
			this.Spacer_Label = new System.Windows.Forms.Label();
			this.RememberRows_CheckBox = new System.Windows.Forms.CheckBox();
			this.MaxRows_UpDown = new System.Windows.Forms.NumericUpDown();
			this.Max_Label = new System.Windows.Forms.Label();
			this.SkipPages_LayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.SkipStartPages_UpDown = new System.Windows.Forms.NumericUpDown();
			this.SkipEndPages_Label = new System.Windows.Forms.Label();
			this.SkipEndPages_UpDown = new System.Windows.Forms.NumericUpDown();
			this.GridSource_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.InputSource_ComboBox = new System.Windows.Forms.ComboBox();
			this.InputSourceConfig_Button = new System.Windows.Forms.Button();
			this.AutoMergeRowTemplateMode_ComboBox = new System.Windows.Forms.ComboBox();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.OK_Button = new System.Windows.Forms.Button();
			this.Apply_Button = new System.Windows.Forms.Button();
			this.Grid_TabControl = new PriraTor.Desktop.UI.WinForms.Controls.EvdaNix();
			this.InputDocuments_TabPage = new System.Windows.Forms.TabPage();
			this.OutputDocuments_TabPage = new System.Windows.Forms.TabPage();
			this.Output_TableLayout = new System.Windows.Forms.TableLayoutPanel();
			this.OutputDescription_TextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.OutputName_TextBox = new System.Windows.Forms.TextBox();
			this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
			this.OutputPrevious_Button = new System.Windows.Forms.Button();
			this.OutputDocument_ComboBox = new System.Windows.Forms.ComboBox();
			this.OutputNext_Button = new System.Windows.Forms.Button();
			this.OutputAdd_Button = new System.Windows.Forms.Button();
			this.OutputCopy_Button = new System.Windows.Forms.Button();
			this.OutputDelete_Button = new System.Windows.Forms.Button();
			this.OutputColumns_DataGridView = new PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
			this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
			this.AddOutputColumn_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
			this.RemoveOutputColumn_Button = new PriraTor.Desktop.UI.WinForms.Controls.IconButton();
			this.OutputColumn_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
			this.XmlFormat_Button = new System.Windows.Forms.Button();
			this.MoveUpOutputColumn_Button = new System.Windows.Forms.Button();
			this.MoveDownOutputColumn_Button = new System.Windows.Forms.Button();
			this.AggregateRows_CheckBox = new System.Windows.Forms.CheckBox();
			this.Location_TabPage = new System.Windows.Forms.TabPage();
			this.Location_LayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Whitespace_Label = new System.Windows.Forms.Label();
			this.Whitespace_UpDown = new System.Windows.Forms.NumericUpDown();
			this.SearchPage_Label = new System.Windows.Forms.Label();
			this.SearchPage_CheckBox = new System.Windows.Forms.CheckBox();
			this.AutoMerge_Label = new System.Windows.Forms.Label();
			this.AutoMerge_CheckBox = new System.Windows.Forms.CheckBox();
			this.Processing_TabPage = new System.Windows.Forms.TabPage();
			this.Processing_LayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.DataRowInclusion_ComboBox = new System.Windows.Forms.ComboBox();
			this.GridHeaderKeywords_TextBox = new System.Windows.Forms.TextBox();
			this.GridHeaderKeywords_Label = new System.Windows.Forms.Label();
			this.PerformAutoEnhancement_CheckBox = new System.Windows.Forms.CheckBox();
			this.SecondaryOcr_CheckBox = new System.Windows.Forms.CheckBox();
			this.SecondaryOcr_Label = new System.Windows.Forms.Label();
			this.DataRowInclusion_Label = new System.Windows.Forms.Label();
			this.TemplateFilter_ComboBox = new System.Windows.Forms.ComboBox();
			this.TemplateFilter_Label = new System.Windows.Forms.Label();
			this.DefaultFilterTag_TextBox = new System.Windows.Forms.TextBox();
			this.DefaultFilterTag_Label = new System.Windows.Forms.Label();
			this.AllowIgnore_Label = new System.Windows.Forms.Label();
			this.AllowIgnore_CheckBox = new System.Windows.Forms.CheckBox();
			this.DefaultInputName_TextBox = new System.Windows.Forms.TextBox();
			this.DefaultInputName_Label = new System.Windows.Forms.Label();
			this.UseDecimalRegex_CheckBox = new System.Windows.Forms.CheckBox();
			this.UseIntegerRegex_CheckBox = new System.Windows.Forms.CheckBox();
			this.CleanupDecimalColumns_Label = new System.Windows.Forms.Label();
			this.CleanupIntegerColumns_Label = new System.Windows.Forms.Label();
			this.DefaultOutputMap_Label = new System.Windows.Forms.Label();
			this.ShowNewMapPrompt_Label = new System.Windows.Forms.Label();
			this.ShowNewMapPrompt_CheckBox = new System.Windows.Forms.CheckBox();
			this.DefaultOutputMap_ComboBox = new System.Windows.Forms.ComboBox();
			this.AutoProcessing_Label = new System.Windows.Forms.Label();
			this.AutoProcessing_CheckBox = new System.Windows.Forms.CheckBox();
			this.MaxPageCount_Label = new System.Windows.Forms.Label();
			this.MaxPageCount_UpDown = new System.Windows.Forms.NumericUpDown();
			this.MinPageCount_UpDown = new System.Windows.Forms.NumericUpDown();
			this.MinPageCount_Label = new System.Windows.Forms.Label();
			this.CleanupCurrencyColumns_Label = new System.Windows.Forms.Label();
			this.UseCurrencyRegex_CheckBox = new System.Windows.Forms.CheckBox();
			this.CurrencyRegex_Label = new System.Windows.Forms.Label();
			this.CurrencyReplaceRegexes_TextBox = new System.Windows.Forms.TextBox();
			this.CurrencyRegexBrowse_Button = new System.Windows.Forms.Button();
			this.IntegerRegex_Label = new System.Windows.Forms.Label();
			this.DecimalRegex_Label = new System.Windows.Forms.Label();
			this.CleanupDateColumns_Label = new System.Windows.Forms.Label();
			this.DateRegex_Label = new System.Windows.Forms.Label();
			this.UseDateRegex_CheckBox = new System.Windows.Forms.CheckBox();
			this.IntegerReplaceRegexes_TextBox = new System.Windows.Forms.TextBox();
			this.DecimalReplaceRegexes_TextBox = new System.Windows.Forms.TextBox();
			this.DateReplaceRegexes_TextBox = new System.Windows.Forms.TextBox();
			this.IntegerRegexBrowse_Button = new System.Windows.Forms.Button();
			this.DecimalRegexBrowse_Button = new System.Windows.Forms.Button();
			this.DateRegexBrowse_Button = new System.Windows.Forms.Button();
			this.PerformAutoEnhancement_Label = new System.Windows.Forms.Label();
			this.View_TabPage = new System.Windows.Forms.TabPage();
			this.View_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.HighlightHighConfOcr_CheckBox = new System.Windows.Forms.CheckBox();
			this.HighlightHighConfOcr_Label = new System.Windows.Forms.Label();
			this.WrapLongColumnText_Label = new System.Windows.Forms.Label();
			this.WrapLongColumnText_CheckBox = new System.Windows.Forms.CheckBox();
			this.MaxColumnChars_UpDown = new System.Windows.Forms.NumericUpDown();
			this.MaxColumnChars_Label = new System.Windows.Forms.Label();
			this.DataFontScale_Label = new System.Windows.Forms.Label();
			this.DataFont_ScaleUpDown = new System.Windows.Forms.NumericUpDown();
			this.ShowTotals_Label = new System.Windows.Forms.Label();
			this.ShowChecks_Label = new System.Windows.Forms.Label();
			this.ShowDifferences_Label = new System.Windows.Forms.Label();
			this.ShowOutputTo_Label = new System.Windows.Forms.Label();
			this.ShowTotals_CheckBox = new System.Windows.Forms.CheckBox();
			this.ShowChecks_CheckBox = new System.Windows.Forms.CheckBox();
			this.ShowDifferences_CheckBox = new System.Windows.Forms.CheckBox();
			this.ShowOutputTo_CheckBox = new System.Windows.Forms.CheckBox();
			this.Output_TabPage = new System.Windows.Forms.TabPage();
			this.GridOutput_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.GridFileName_TextBox = new System.Windows.Forms.TextBox();
			this.GridFileName_Label = new System.Windows.Forms.Label();
			this.GridRowDelimiter_TextBox = new System.Windows.Forms.TextBox();
			this.GridColumnDelimiter_Label = new System.Windows.Forms.Label();
			this.GridRowDelimiter_Label = new System.Windows.Forms.Label();
			this.GridColumnDelimiter_TextBox = new System.Windows.Forms.TextBox();
			this.GridOutputHeaders_CheckBox = new System.Windows.Forms.CheckBox();
			this.GridToSeparateOutputFile_CheckBox = new System.Windows.Forms.CheckBox();
			this.GridSeparateOutputPath_Label = new System.Windows.Forms.Label();
			this.GridSeparateOutputPath_TextBox = new System.Windows.Forms.TextBox();
			this.GridSeparateOutputPathBrowse_Button = new System.Windows.Forms.Button();
			this.GridRowsOnNewLine_CheckBox = new System.Windows.Forms.CheckBox();
			this.GridRemoveOutputRowDelimiters_CheckBox = new System.Windows.Forms.CheckBox();
			this.GridOutputFormat_ComboBox = new System.Windows.Forms.ComboBox();
			this.QuoteOutput_CheckBox = new System.Windows.Forms.CheckBox();
			this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Arrow_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.Input_TableLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InputDocumentWhitespace_UpDown)).BeginInit();
			this.flowLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InputColumns_DataGridView)).BeginInit();
			this.flowLayoutPanel6.SuspendLayout();
			this.flowLayoutPanel8.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxRows_UpDown)).BeginInit();
			this.SkipPages_LayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SkipStartPages_UpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SkipEndPages_UpDown)).BeginInit();
			this.GridSource_FlowLayoutPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.Grid_TabControl.SuspendLayout();
			this.InputDocuments_TabPage.SuspendLayout();
			this.OutputDocuments_TabPage.SuspendLayout();
			this.Output_TableLayout.SuspendLayout();
			this.flowLayoutPanel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.OutputColumns_DataGridView)).BeginInit();
			this.flowLayoutPanel7.SuspendLayout();
			this.Location_TabPage.SuspendLayout();
			this.Location_LayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Whitespace_UpDown)).BeginInit();
			this.Processing_TabPage.SuspendLayout();
			this.Processing_LayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxPageCount_UpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.MinPageCount_UpDown)).BeginInit();
			this.View_TabPage.SuspendLayout();
			this.View_TableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxColumnChars_UpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DataFont_ScaleUpDown)).BeginInit();
			this.Output_TabPage.SuspendLayout();
			this.GridOutput_TableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Input_TableLayout
			// 
			this.Input_TableLayout.AutoSize = true;
			this.Input_TableLayout.ColumnCount = 3;
			this.Input_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Input_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Input_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Input_TableLayout.Controls.Add(this.InputDocumentWhitespace_UpDown, 1, 12);
			this.Input_TableLayout.Controls.Add(this.InputDocumentWhitespace_Label, 0, 12);
			this.Input_TableLayout.Controls.Add(this.AutoMergeRowTemplateMode_Label, 0, 11);
			this.Input_TableLayout.Controls.Add(this.SkipStartPages_Label, 0, 9);
			this.Input_TableLayout.Controls.Add(this.LastPagePattern_TextBox, 1, 7);
			this.Input_TableLayout.Controls.Add(this.LastPagePattern_Label, 0, 7);
			this.Input_TableLayout.Controls.Add(this.Source_Label, 0, 8);
			this.Input_TableLayout.Controls.Add(this.FilterTag_TextBox, 1, 3);
			this.Input_TableLayout.Controls.Add(this.FilterTag_Label, 0, 3);
			this.Input_TableLayout.Controls.Add(this.GridBottomPattern_TextBox, 1, 5);
			this.Input_TableLayout.Controls.Add(this.GridBottomPattern_Label, 0, 5);
			this.Input_TableLayout.Controls.Add(this.InputDescription_TextBox, 1, 2);
			this.Input_TableLayout.Controls.Add(this.InputName_Label, 0, 1);
			this.Input_TableLayout.Controls.Add(this.InputDescription_Label, 0, 2);
			this.Input_TableLayout.Controls.Add(this.InputName_TextBox, 1, 1);
			this.Input_TableLayout.Controls.Add(this.flowLayoutPanel2, 0, 0);
			this.Input_TableLayout.Controls.Add(this.InputColumns_DataGridView, 1, 13);
			this.Input_TableLayout.Controls.Add(this.flowLayoutPanel6, 1, 15);
			this.Input_TableLayout.Controls.Add(this.OutputDocument_Label, 0, 4);
			this.Input_TableLayout.Controls.Add(this.flowLayoutPanel8, 1, 4);
			this.Input_TableLayout.Controls.Add(this.InputColumn_PropertyGrid, 2, 13);
			this.Input_TableLayout.Controls.Add(this.MoveUpInputColumn_Button, 0, 13);
			this.Input_TableLayout.Controls.Add(this.MoveDownInputColumn_Button, 0, 14);
			this.Input_TableLayout.Controls.Add(this.RememberColumns_CheckBox, 2, 1);
			this.Input_TableLayout.Controls.Add(this.IgnoreRowPattern_Label, 0, 6);
			this.Input_TableLayout.Controls.Add(this.IgnoreRowPattern_TextBox, 1, 6);
			this.Input_TableLayout.Controls.Add(this.Spacer_Label, 0, 15);
			this.Input_TableLayout.Controls.Add(this.RememberRows_CheckBox, 2, 10);
			this.Input_TableLayout.Controls.Add(this.MaxRows_UpDown, 1, 10);
			this.Input_TableLayout.Controls.Add(this.Max_Label, 0, 10);
			this.Input_TableLayout.Controls.Add(this.SkipPages_LayoutPanel, 1, 9);
			this.Input_TableLayout.Controls.Add(this.GridSource_FlowLayoutPanel, 1, 8);
			this.Input_TableLayout.Controls.Add(this.AutoMergeRowTemplateMode_ComboBox, 1, 11);
			this.Input_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Input_TableLayout.Location = new System.Drawing.Point(3, 3);
			this.Input_TableLayout.Name = "Input_TableLayout";
			this.Input_TableLayout.RowCount = 16;
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Input_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.Input_TableLayout.Size = new System.Drawing.Size(777, 659);
			this.Input_TableLayout.TabIndex = 0;
			// 
			// InputDocumentWhitespace_UpDown
			// 
			this.InputDocumentWhitespace_UpDown.DecimalPlaces = 1;
			this.InputDocumentWhitespace_UpDown.Location = new System.Drawing.Point(277, 423);
			this.InputDocumentWhitespace_UpDown.Name = "InputDocumentWhitespace_UpDown";
			this.InputDocumentWhitespace_UpDown.Size = new System.Drawing.Size(126, 26);
			this.InputDocumentWhitespace_UpDown.TabIndex = 48;
			this.Main_ToolTip.SetToolTip(this.InputDocumentWhitespace_UpDown, "Specify the amount of blank line space to be used to determine the last line of t" +
        "he grid (use 0.0 to inherit the default value from the Grid Location tab)");
			// 
			// InputDocumentWhitespace_Label
			// 
			this.InputDocumentWhitespace_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InputDocumentWhitespace_Label.AutoSize = true;
			this.InputDocumentWhitespace_Label.Location = new System.Drawing.Point(88, 423);
			this.InputDocumentWhitespace_Label.Margin = new System.Windows.Forms.Padding(3);
			this.InputDocumentWhitespace_Label.Name = "InputDocumentWhitespace_Label";
			this.InputDocumentWhitespace_Label.Size = new System.Drawing.Size(183, 20);
			this.InputDocumentWhitespace_Label.TabIndex = 47;
			this.InputDocumentWhitespace_Label.Text = "Grid Bottom Whitespace";
			// 
			// AutoMergeRowTemplateMode_Label
			// 
			this.AutoMergeRowTemplateMode_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AutoMergeRowTemplateMode_Label.AutoSize = true;
			this.AutoMergeRowTemplateMode_Label.Location = new System.Drawing.Point(60, 389);
			this.AutoMergeRowTemplateMode_Label.Margin = new System.Windows.Forms.Padding(3);
			this.AutoMergeRowTemplateMode_Label.Name = "AutoMergeRowTemplateMode_Label";
			this.AutoMergeRowTemplateMode_Label.Size = new System.Drawing.Size(211, 20);
			this.AutoMergeRowTemplateMode_Label.TabIndex = 45;
			this.AutoMergeRowTemplateMode_Label.Text = "Auto Merge Orphaned Rows";
			// 
			// SkipStartPages_Label
			// 
			this.SkipStartPages_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SkipStartPages_Label.AutoSize = true;
			this.SkipStartPages_Label.Location = new System.Drawing.Point(125, 319);
			this.SkipStartPages_Label.Margin = new System.Windows.Forms.Padding(3);
			this.SkipStartPages_Label.Name = "SkipStartPages_Label";
			this.SkipStartPages_Label.Size = new System.Drawing.Size(146, 20);
			this.SkipStartPages_Label.TabIndex = 42;
			this.SkipStartPages_Label.Text = "Skip Pages at Start";
			// 
			// LastPagePattern_TextBox
			// 
			this.Input_TableLayout.SetColumnSpan(this.LastPagePattern_TextBox, 2);
			this.LastPagePattern_TextBox.Location = new System.Drawing.Point(277, 245);
			this.LastPagePattern_TextBox.Name = "LastPagePattern_TextBox";
			this.LastPagePattern_TextBox.Size = new System.Drawing.Size(419, 26);
			this.LastPagePattern_TextBox.TabIndex = 41;
			this.Main_ToolTip.SetToolTip(this.LastPagePattern_TextBox, "Stop processing pages after the page that matches this regular expression");
			// 
			// LastPagePattern_Label
			// 
			this.LastPagePattern_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.LastPagePattern_Label.AutoSize = true;
			this.LastPagePattern_Label.Location = new System.Drawing.Point(134, 245);
			this.LastPagePattern_Label.Margin = new System.Windows.Forms.Padding(3);
			this.LastPagePattern_Label.Name = "LastPagePattern_Label";
			this.LastPagePattern_Label.Size = new System.Drawing.Size(137, 20);
			this.LastPagePattern_Label.TabIndex = 40;
			this.LastPagePattern_Label.Text = "Last Page Pattern";
			// 
			// Source_Label
			// 
			this.Source_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Source_Label.AutoSize = true;
			this.Source_Label.Location = new System.Drawing.Point(211, 277);
			this.Source_Label.Margin = new System.Windows.Forms.Padding(3);
			this.Source_Label.Name = "Source_Label";
			this.Source_Label.Size = new System.Drawing.Size(60, 20);
			this.Source_Label.TabIndex = 37;
			this.Source_Label.Text = "Source";
			// 
			// FilterTag_TextBox
			// 
			this.Input_TableLayout.SetColumnSpan(this.FilterTag_TextBox, 2);
			this.FilterTag_TextBox.Location = new System.Drawing.Point(277, 107);
			this.FilterTag_TextBox.Name = "FilterTag_TextBox";
			this.FilterTag_TextBox.Size = new System.Drawing.Size(419, 26);
			this.FilterTag_TextBox.TabIndex = 36;
			this.Main_ToolTip.SetToolTip(this.FilterTag_TextBox, "Used to filter the selection of input documents");
			// 
			// FilterTag_Label
			// 
			this.FilterTag_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.FilterTag_Label.AutoSize = true;
			this.FilterTag_Label.Location = new System.Drawing.Point(196, 107);
			this.FilterTag_Label.Margin = new System.Windows.Forms.Padding(3);
			this.FilterTag_Label.Name = "FilterTag_Label";
			this.FilterTag_Label.Size = new System.Drawing.Size(75, 20);
			this.FilterTag_Label.TabIndex = 35;
			this.FilterTag_Label.Text = "Filter Tag";
			// 
			// GridBottomPattern_TextBox
			// 
			this.Input_TableLayout.SetColumnSpan(this.GridBottomPattern_TextBox, 2);
			this.GridBottomPattern_TextBox.Location = new System.Drawing.Point(277, 181);
			this.GridBottomPattern_TextBox.Name = "GridBottomPattern_TextBox";
			this.GridBottomPattern_TextBox.Size = new System.Drawing.Size(419, 26);
			this.GridBottomPattern_TextBox.TabIndex = 29;
			this.Main_ToolTip.SetToolTip(this.GridBottomPattern_TextBox, "Include only rows above the row that matches this regular expression");
			// 
			// GridBottomPattern_Label
			// 
			this.GridBottomPattern_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.GridBottomPattern_Label.AutoSize = true;
			this.GridBottomPattern_Label.Location = new System.Drawing.Point(120, 181);
			this.GridBottomPattern_Label.Margin = new System.Windows.Forms.Padding(3);
			this.GridBottomPattern_Label.Name = "GridBottomPattern_Label";
			this.GridBottomPattern_Label.Size = new System.Drawing.Size(151, 20);
			this.GridBottomPattern_Label.TabIndex = 28;
			this.GridBottomPattern_Label.Text = GRID_BOTTOM_PATTERN;
			// 
			// InputDescription_TextBox
			// 
			this.Input_TableLayout.SetColumnSpan(this.InputDescription_TextBox, 2);
			this.InputDescription_TextBox.Location = new System.Drawing.Point(277, 75);
			this.InputDescription_TextBox.Name = "InputDescription_TextBox";
			this.InputDescription_TextBox.Size = new System.Drawing.Size(419, 26);
			this.InputDescription_TextBox.TabIndex = 9;
			// 
			// InputName_Label
			// 
			this.InputName_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InputName_Label.AutoSize = true;
			this.InputName_Label.Location = new System.Drawing.Point(220, 43);
			this.InputName_Label.Margin = new System.Windows.Forms.Padding(3);
			this.InputName_Label.Name = "InputName_Label";
			this.InputName_Label.Size = new System.Drawing.Size(51, 20);
			this.InputName_Label.TabIndex = 1;
			this.InputName_Label.Text = "Name";
			// 
			// InputDescription_Label
			// 
			this.InputDescription_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InputDescription_Label.AutoSize = true;
			this.InputDescription_Label.Location = new System.Drawing.Point(182, 75);
			this.InputDescription_Label.Margin = new System.Windows.Forms.Padding(3);
			this.InputDescription_Label.Name = "InputDescription_Label";
			this.InputDescription_Label.Size = new System.Drawing.Size(89, 20);
			this.InputDescription_Label.TabIndex = 2;
			this.InputDescription_Label.Text = DESCRIPTION_ID;
			// 
			// InputName_TextBox
			// 
			this.InputName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.InputName_TextBox.Location = new System.Drawing.Point(277, 43);
			this.InputName_TextBox.Name = "InputName_TextBox";
			this.InputName_TextBox.Size = new System.Drawing.Size(245, 26);
			this.InputName_TextBox.TabIndex = 8;
			this.InputName_TextBox.TextChanged += new System.EventHandler(this.InputName_TextBox_TextChanged);
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Input_TableLayout.SetColumnSpan(this.flowLayoutPanel2, 3);
			this.flowLayoutPanel2.Controls.Add(this.InputPrevious_Button);
			this.flowLayoutPanel2.Controls.Add(this.InputDocument_ComboBox);
			this.flowLayoutPanel2.Controls.Add(this.InputNext_Button);
			this.flowLayoutPanel2.Controls.Add(this.InputAdd_Button);
			this.flowLayoutPanel2.Controls.Add(this.InputDelete_Button);
			this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 3);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(771, 34);
			this.flowLayoutPanel2.TabIndex = 0;
			this.flowLayoutPanel2.WrapContents = false;
			// 
			// InputPrevious_Button
			// 
			this.InputPrevious_Button.AutoSize = true;
			this.InputPrevious_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.InputPrevious_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowLeft16;
			this.InputPrevious_Button.Location = new System.Drawing.Point(2, 2);
			this.InputPrevious_Button.Margin = new System.Windows.Forms.Padding(2);
			this.InputPrevious_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.InputPrevious_Button.Name = "InputPrevious_Button";
			this.InputPrevious_Button.Size = new System.Drawing.Size(30, 30);
			this.InputPrevious_Button.TabIndex = 12;
			this.InputPrevious_Button.UseVisualStyleBackColor = true;
			this.InputPrevious_Button.Click += new System.EventHandler(this.InputPrevious_Button_Click);
			// 
			// InputDocument_ComboBox
			// 
			this.InputDocument_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.InputDocument_ComboBox.FormattingEnabled = true;
			this.InputDocument_ComboBox.Location = new System.Drawing.Point(37, 3);
			this.InputDocument_ComboBox.Name = "InputDocument_ComboBox";
			this.InputDocument_ComboBox.Size = new System.Drawing.Size(400, 28);
			this.InputDocument_ComboBox.TabIndex = 13;
			this.InputDocument_ComboBox.SelectedIndexChanged += new System.EventHandler(this.InputDocument_ComboBox_SelectedIndexChanged);
			// 
			// InputNext_Button
			// 
			this.InputNext_Button.AutoSize = true;
			this.InputNext_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.InputNext_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowRight16;
			this.InputNext_Button.Location = new System.Drawing.Point(442, 2);
			this.InputNext_Button.Margin = new System.Windows.Forms.Padding(2);
			this.InputNext_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.InputNext_Button.Name = "InputNext_Button";
			this.InputNext_Button.Size = new System.Drawing.Size(30, 30);
			this.InputNext_Button.TabIndex = 14;
			this.InputNext_Button.UseVisualStyleBackColor = true;
			this.InputNext_Button.Click += new System.EventHandler(this.InputNext_Button_Click);
			// 
			// InputAdd_Button
			// 
			this.InputAdd_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InputAdd_Button.AutoSize = true;
			this.InputAdd_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.InputAdd_Button.Location = new System.Drawing.Point(494, 2);
			this.InputAdd_Button.Margin = new System.Windows.Forms.Padding(20, 2, 2, 2);
			this.InputAdd_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.InputAdd_Button.Name = "InputAdd_Button";
			this.InputAdd_Button.Size = new System.Drawing.Size(95, 30);
			this.InputAdd_Button.TabIndex = 18;
			this.InputAdd_Button.Text = "&Add";
			this.InputAdd_Button.UseVisualStyleBackColor = true;
			this.InputAdd_Button.Click += new System.EventHandler(this.InputAdd_Button_Click);
			// 
			// InputDelete_Button
			// 
			this.InputDelete_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InputDelete_Button.AutoSize = true;
			this.InputDelete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.InputDelete_Button.Location = new System.Drawing.Point(593, 2);
			this.InputDelete_Button.Margin = new System.Windows.Forms.Padding(2);
			this.InputDelete_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.InputDelete_Button.Name = "InputDelete_Button";
			this.InputDelete_Button.Size = new System.Drawing.Size(95, 30);
			this.InputDelete_Button.TabIndex = 17;
			this.InputDelete_Button.Text = "&Delete";
			this.InputDelete_Button.UseVisualStyleBackColor = true;
			this.InputDelete_Button.Click += new System.EventHandler(this.InputDelete_Button_Click);
			// 
			// InputColumns_DataGridView
			// 
			this.InputColumns_DataGridView.AllowUserToAddRows = false;
			this.InputColumns_DataGridView.AllowUserToDeleteRows = false;
			this.InputColumns_DataGridView.AllowUserToResizeRows = false;
			this.InputColumns_DataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.InputColumns_DataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.InputColumns_DataGridView.ClearCurrentCellOnDisable = true;
			this.InputColumns_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.InputColumns_DataGridView.DisabledStyle = null;
			this.InputColumns_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.InputColumns_DataGridView.EnabledStyle = null;
			this.InputColumns_DataGridView.Location = new System.Drawing.Point(277, 455);
			this.InputColumns_DataGridView.MultiSelect = false;
			this.InputColumns_DataGridView.Name = "InputColumns_DataGridView";
			this.InputColumns_DataGridView.RowHeaderStyle = PriraTor.Windows.WinForms.Controls.DataGridViews.DataGridRowHeaderStyles.Number;
			this.InputColumns_DataGridView.RowHeadersWidth = 62;
			this.Input_TableLayout.SetRowSpan(this.InputColumns_DataGridView, 2);
			this.InputColumns_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.InputColumns_DataGridView.Size = new System.Drawing.Size(245, 159);
			this.InputColumns_DataGridView.TabIndex = 16;
			this.InputColumns_DataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.InputColumns_DataGridView_DataError);
			this.InputColumns_DataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.InputColumns_DataGridView_EditingControlShowing);
			this.InputColumns_DataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.InputColumns_DataGridView_RowEnter);
			this.InputColumns_DataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.InputColumns_DataGridView_RowsRemoved);
			// 
			// flowLayoutPanel6
			// 
			this.flowLayoutPanel6.AutoSize = true;
			this.flowLayoutPanel6.Controls.Add(this.AddInputColumn_Button);
			this.flowLayoutPanel6.Controls.Add(this.RemoveInputColumn_Button);
			this.flowLayoutPanel6.Location = new System.Drawing.Point(277, 620);
			this.flowLayoutPanel6.Name = "flowLayoutPanel6";
			this.flowLayoutPanel6.Size = new System.Drawing.Size(72, 36);
			this.flowLayoutPanel6.TabIndex = 17;
			// 
			// AddInputColumn_Button
			// 
			this.AddInputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.AddInputColumn_Button.AutoSize = true;
			this.AddInputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.AddInputColumn_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("AddInputColumn_Button.Icon")));
			this.AddInputColumn_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.AddInputColumn_Button.IconMargin = 5;
			this.AddInputColumn_Button.IconSize = 16;
			this.AddInputColumn_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AddInputColumn_Button.Location = new System.Drawing.Point(3, 3);
			this.AddInputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.AddInputColumn_Button.Name = "AddInputColumn_Button";
			this.AddInputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.AddInputColumn_Button.TabIndex = 2;
			this.AddInputColumn_Button.UseVisualStyleBackColor = true;
			this.AddInputColumn_Button.Click += new System.EventHandler(this.AddInputColumn_Button_Click);
			// 
			// RemoveInputColumn_Button
			// 
			this.RemoveInputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.RemoveInputColumn_Button.AutoSize = true;
			this.RemoveInputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.RemoveInputColumn_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("RemoveInputColumn_Button.Icon")));
			this.RemoveInputColumn_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.RemoveInputColumn_Button.IconMargin = 5;
			this.RemoveInputColumn_Button.IconSize = 16;
			this.RemoveInputColumn_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RemoveInputColumn_Button.Location = new System.Drawing.Point(39, 3);
			this.RemoveInputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.RemoveInputColumn_Button.Name = "RemoveInputColumn_Button";
			this.RemoveInputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.RemoveInputColumn_Button.TabIndex = 3;
			this.RemoveInputColumn_Button.UseVisualStyleBackColor = true;
			this.RemoveInputColumn_Button.Click += new System.EventHandler(this.RemoveInputColumn_Button_Click);
			// 
			// OutputDocument_Label
			// 
			this.OutputDocument_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputDocument_Label.AutoSize = true;
			this.OutputDocument_Label.Location = new System.Drawing.Point(135, 139);
			this.OutputDocument_Label.Margin = new System.Windows.Forms.Padding(3);
			this.OutputDocument_Label.Name = "OutputDocument_Label";
			this.OutputDocument_Label.Size = new System.Drawing.Size(136, 20);
			this.OutputDocument_Label.TabIndex = 18;
			this.OutputDocument_Label.Text = "Output Document";
			// 
			// flowLayoutPanel8
			// 
			this.flowLayoutPanel8.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel8.AutoSize = true;
			this.Input_TableLayout.SetColumnSpan(this.flowLayoutPanel8, 2);
			this.flowLayoutPanel8.Controls.Add(this.OutputDocumentReference_ComboBox);
			this.flowLayoutPanel8.Controls.Add(this.GenerateOutputDocument_Button);
			this.flowLayoutPanel8.Location = new System.Drawing.Point(277, 139);
			this.flowLayoutPanel8.Name = "flowLayoutPanel8";
			this.flowLayoutPanel8.Size = new System.Drawing.Size(497, 36);
			this.flowLayoutPanel8.TabIndex = 21;
			this.flowLayoutPanel8.WrapContents = false;
			// 
			// OutputDocumentReference_ComboBox
			// 
			this.OutputDocumentReference_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.OutputDocumentReference_ComboBox.FormattingEnabled = true;
			this.OutputDocumentReference_ComboBox.Location = new System.Drawing.Point(3, 3);
			this.OutputDocumentReference_ComboBox.Name = "OutputDocumentReference_ComboBox";
			this.OutputDocumentReference_ComboBox.Size = new System.Drawing.Size(343, 28);
			this.OutputDocumentReference_ComboBox.TabIndex = 19;
			this.OutputDocumentReference_ComboBox.SelectedIndexChanged += new System.EventHandler(this.OutputDocumentReference_ComboBox_SelectedIndexChanged);
			// 
			// GenerateOutputDocument_Button
			// 
			this.GenerateOutputDocument_Button.AutoSize = true;
			this.GenerateOutputDocument_Button.Location = new System.Drawing.Point(352, 3);
			this.GenerateOutputDocument_Button.Name = "GenerateOutputDocument_Button";
			this.GenerateOutputDocument_Button.Size = new System.Drawing.Size(87, 30);
			this.GenerateOutputDocument_Button.TabIndex = 20;
			this.GenerateOutputDocument_Button.Text = "&Generate";
			this.Main_ToolTip.SetToolTip(this.GenerateOutputDocument_Button, "Create an output document with matching columns");
			this.GenerateOutputDocument_Button.UseVisualStyleBackColor = true;
			this.GenerateOutputDocument_Button.Click += new System.EventHandler(this.GenerateOutputDocument_Button_Click);
			// 
			// InputColumn_PropertyGrid
			// 
			this.InputColumn_PropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.InputColumn_PropertyGrid.AutoAddMissingCategories = false;
			this.InputColumn_PropertyGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.InputColumn_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
			this.InputColumn_PropertyGrid.GridToTooltipRatio = new decimal(new int[] {
            8,
            0,
            0,
            65536});
			this.InputColumn_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
			this.InputColumn_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(111)))), ((int)(((byte)(100)))));
			this.InputColumn_PropertyGrid.Location = new System.Drawing.Point(529, 457);
			this.InputColumn_PropertyGrid.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.InputColumn_PropertyGrid.Name = "InputColumn_PropertyGrid";
			this.Input_TableLayout.SetRowSpan(this.InputColumn_PropertyGrid, 3);
			this.InputColumn_PropertyGrid.ShowTooltipPopup = false;
			this.InputColumn_PropertyGrid.Size = new System.Drawing.Size(244, 197);
			this.InputColumn_PropertyGrid.TabIndex = 22;
			this.InputColumn_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(this.InputColumn_PropertyGrid_PropertyBrowsing);
			this.InputColumn_PropertyGrid.PropertyChanging += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangingHandler(this.InputColumn_PropertyGrid_PropertyChanging);
			this.InputColumn_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(this.InputColumn_PropertyGrid_PropertyChanged);
			// 
			// MoveUpInputColumn_Button
			// 
			this.MoveUpInputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MoveUpInputColumn_Button.AutoSize = true;
			this.MoveUpInputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveUpInputColumn_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowUp16;
			this.MoveUpInputColumn_Button.Location = new System.Drawing.Point(242, 454);
			this.MoveUpInputColumn_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveUpInputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.MoveUpInputColumn_Button.Name = "MoveUpInputColumn_Button";
			this.MoveUpInputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.MoveUpInputColumn_Button.TabIndex = 23;
			this.MoveUpInputColumn_Button.UseVisualStyleBackColor = true;
			this.MoveUpInputColumn_Button.Click += new System.EventHandler(this.MoveUpInputColumn_Button_Click);
			// 
			// MoveDownInputColumn_Button
			// 
			this.MoveDownInputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MoveDownInputColumn_Button.AutoSize = true;
			this.MoveDownInputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveDownInputColumn_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown16;
			this.MoveDownInputColumn_Button.Location = new System.Drawing.Point(242, 488);
			this.MoveDownInputColumn_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveDownInputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.MoveDownInputColumn_Button.Name = "MoveDownInputColumn_Button";
			this.MoveDownInputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.MoveDownInputColumn_Button.TabIndex = 24;
			this.MoveDownInputColumn_Button.UseVisualStyleBackColor = true;
			this.MoveDownInputColumn_Button.Click += new System.EventHandler(this.MoveDownInputColumn_Button_Click);
			// 
			// RememberColumns_CheckBox
			// 
			this.RememberColumns_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.RememberColumns_CheckBox.AutoSize = true;
			this.RememberColumns_CheckBox.Location = new System.Drawing.Point(528, 44);
			this.RememberColumns_CheckBox.Name = "RememberColumns_CheckBox";
			this.RememberColumns_CheckBox.Size = new System.Drawing.Size(245, 24);
			this.RememberColumns_CheckBox.TabIndex = 27;
			this.RememberColumns_CheckBox.Text = "Remember Column Locations";
			this.Main_ToolTip.SetToolTip(this.RememberColumns_CheckBox, "Remember the user specified locations of the column lines (not recommended for do" +
        "cuments with variable column sizes)");
			this.RememberColumns_CheckBox.UseVisualStyleBackColor = true;
			// 
			// IgnoreRowPattern_Label
			// 
			this.IgnoreRowPattern_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.IgnoreRowPattern_Label.AutoSize = true;
			this.IgnoreRowPattern_Label.Location = new System.Drawing.Point(124, 213);
			this.IgnoreRowPattern_Label.Margin = new System.Windows.Forms.Padding(3);
			this.IgnoreRowPattern_Label.Name = "IgnoreRowPattern_Label";
			this.IgnoreRowPattern_Label.Size = new System.Drawing.Size(147, 20);
			this.IgnoreRowPattern_Label.TabIndex = 25;
			this.IgnoreRowPattern_Label.Text = IGNORE_ROW_PATTERN;
			// 
			// IgnoreRowPattern_TextBox
			// 
			this.Input_TableLayout.SetColumnSpan(this.IgnoreRowPattern_TextBox, 2);
			this.IgnoreRowPattern_TextBox.Location = new System.Drawing.Point(277, 213);
			this.IgnoreRowPattern_TextBox.Name = "IgnoreRowPattern_TextBox";
			this.IgnoreRowPattern_TextBox.Size = new System.Drawing.Size(419, 26);
			this.IgnoreRowPattern_TextBox.TabIndex = 26;
			this.Main_ToolTip.SetToolTip(this.IgnoreRowPattern_TextBox, "Exclude the entire row from being output if the row text matches this regular exp" +
        "ression");
			// 
			// Spacer_Label
			// 
			this.Spacer_Label.AutoSize = true;
			this.Spacer_Label.BackColor = System.Drawing.Color.MistyRose;
			this.Spacer_Label.Location = new System.Drawing.Point(3, 617);
			this.Spacer_Label.Name = "Spacer_Label";
			this.Spacer_Label.Size = new System.Drawing.Size(268, 20);
			this.Spacer_Label.TabIndex = 30;
			this.Spacer_Label.Text = "Design Spacer ------------------------------";
			// 
			// RememberRows_CheckBox
			// 
			this.RememberRows_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.RememberRows_CheckBox.AutoSize = true;
			this.RememberRows_CheckBox.Location = new System.Drawing.Point(528, 358);
			this.RememberRows_CheckBox.Name = "RememberRows_CheckBox";
			this.RememberRows_CheckBox.Size = new System.Drawing.Size(223, 24);
			this.RememberRows_CheckBox.TabIndex = 31;
			this.RememberRows_CheckBox.Text = "Remember Row Locations";
			this.Main_ToolTip.SetToolTip(this.RememberRows_CheckBox, "Remember the user specified locations of the row lines (not recommended for docum" +
        "ents with variable row sizes)");
			this.RememberRows_CheckBox.UseVisualStyleBackColor = true;
			// 
			// MaxRows_UpDown
			// 
			this.MaxRows_UpDown.Location = new System.Drawing.Point(277, 357);
			this.MaxRows_UpDown.Name = "MaxRows_UpDown";
			this.MaxRows_UpDown.Size = new System.Drawing.Size(61, 26);
			this.MaxRows_UpDown.TabIndex = 33;
			// 
			// Max_Label
			// 
			this.Max_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Max_Label.AutoSize = true;
			this.Max_Label.Location = new System.Drawing.Point(189, 357);
			this.Max_Label.Margin = new System.Windows.Forms.Padding(3);
			this.Max_Label.Name = "Max_Label";
			this.Max_Label.Size = new System.Drawing.Size(82, 20);
			this.Max_Label.TabIndex = 32;
			this.Max_Label.Text = "Max Rows";
			// 
			// SkipPages_LayoutPanel
			// 
			this.SkipPages_LayoutPanel.AutoSize = true;
			this.Input_TableLayout.SetColumnSpan(this.SkipPages_LayoutPanel, 2);
			this.SkipPages_LayoutPanel.Controls.Add(this.SkipStartPages_UpDown);
			this.SkipPages_LayoutPanel.Controls.Add(this.SkipEndPages_Label);
			this.SkipPages_LayoutPanel.Controls.Add(this.SkipEndPages_UpDown);
			this.SkipPages_LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SkipPages_LayoutPanel.Location = new System.Drawing.Point(277, 319);
			this.SkipPages_LayoutPanel.Name = "SkipPages_LayoutPanel";
			this.SkipPages_LayoutPanel.Size = new System.Drawing.Size(497, 32);
			this.SkipPages_LayoutPanel.TabIndex = 43;
			// 
			// SkipStartPages_UpDown
			// 
			this.SkipStartPages_UpDown.Location = new System.Drawing.Point(3, 3);
			this.SkipStartPages_UpDown.Name = "SkipStartPages_UpDown";
			this.SkipStartPages_UpDown.Size = new System.Drawing.Size(61, 26);
			this.SkipStartPages_UpDown.TabIndex = 34;
			this.Main_ToolTip.SetToolTip(this.SkipStartPages_UpDown, "Skips the first n pages (Only enabled when filtering on Name or Tag)");
			// 
			// SkipEndPages_Label
			// 
			this.SkipEndPages_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SkipEndPages_Label.AutoSize = true;
			this.SkipEndPages_Label.Location = new System.Drawing.Point(82, 3);
			this.SkipEndPages_Label.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
			this.SkipEndPages_Label.Name = "SkipEndPages_Label";
			this.SkipEndPages_Label.Size = new System.Drawing.Size(124, 20);
			this.SkipEndPages_Label.TabIndex = 43;
			this.SkipEndPages_Label.Text = "Skip Last Pages";
			// 
			// SkipEndPages_UpDown
			// 
			this.SkipEndPages_UpDown.Location = new System.Drawing.Point(212, 3);
			this.SkipEndPages_UpDown.Name = "SkipEndPages_UpDown";
			this.SkipEndPages_UpDown.Size = new System.Drawing.Size(61, 26);
			this.SkipEndPages_UpDown.TabIndex = 44;
			this.Main_ToolTip.SetToolTip(this.SkipEndPages_UpDown, "Skips the last n pages (Only enabled when filtering on Name or Tag)");
			// 
			// GridSource_FlowLayoutPanel
			// 
			this.GridSource_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GridSource_FlowLayoutPanel.AutoSize = true;
			this.Input_TableLayout.SetColumnSpan(this.GridSource_FlowLayoutPanel, 2);
			this.GridSource_FlowLayoutPanel.Controls.Add(this.InputSource_ComboBox);
			this.GridSource_FlowLayoutPanel.Controls.Add(this.InputSourceConfig_Button);
			this.GridSource_FlowLayoutPanel.Location = new System.Drawing.Point(277, 277);
			this.GridSource_FlowLayoutPanel.Name = "GridSource_FlowLayoutPanel";
			this.GridSource_FlowLayoutPanel.Size = new System.Drawing.Size(497, 36);
			this.GridSource_FlowLayoutPanel.TabIndex = 44;
			// 
			// InputSource_ComboBox
			// 
			this.InputSource_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.InputSource_ComboBox.FormattingEnabled = true;
			this.InputSource_ComboBox.Location = new System.Drawing.Point(3, 3);
			this.InputSource_ComboBox.Name = "InputSource_ComboBox";
			this.InputSource_ComboBox.Size = new System.Drawing.Size(200, 28);
			this.InputSource_ComboBox.TabIndex = 38;
			this.InputSource_ComboBox.SelectedIndexChanged += new System.EventHandler(this.InputSource_ComboBox_SelectedIndexChanged);
			// 
			// InputSourceConfig_Button
			// 
			this.InputSourceConfig_Button.AutoSize = true;
			this.InputSourceConfig_Button.Location = new System.Drawing.Point(209, 3);
			this.InputSourceConfig_Button.Name = "InputSourceConfig_Button";
			this.InputSourceConfig_Button.Size = new System.Drawing.Size(88, 30);
			this.InputSourceConfig_Button.TabIndex = 39;
			this.InputSourceConfig_Button.Text = "Configure";
			this.Main_ToolTip.SetToolTip(this.InputSourceConfig_Button, "Create an output document with matching columns");
			this.InputSourceConfig_Button.UseVisualStyleBackColor = true;
			this.InputSourceConfig_Button.Click += new System.EventHandler(this.InputSourceConfig_Button_Click);
			// 
			// AutoMergeRowTemplateMode_ComboBox
			// 
			this.AutoMergeRowTemplateMode_ComboBox.FormattingEnabled = true;
			this.AutoMergeRowTemplateMode_ComboBox.Location = new System.Drawing.Point(277, 389);
			this.AutoMergeRowTemplateMode_ComboBox.Name = "AutoMergeRowTemplateMode_ComboBox";
			this.AutoMergeRowTemplateMode_ComboBox.Size = new System.Drawing.Size(200, 28);
			this.AutoMergeRowTemplateMode_ComboBox.TabIndex = 46;
			this.Main_ToolTip.SetToolTip(this.AutoMergeRowTemplateMode_ComboBox, "Select the behaviour for this Input Document to use regarding merging orphaned ro" +
        "ws with the previous row");
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.Location = new System.Drawing.Point(294, 2);
			this.Cancel_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(142, 45);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(142, 45);
			this.Cancel_Button.TabIndex = 10;
			this.Cancel_Button.Text = "&Cancel";
			this.Cancel_Button.UseVisualStyleBackColor = true;
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this.OK_Button);
			this.flowLayoutPanel1.Controls.Add(this.Apply_Button);
			this.flowLayoutPanel1.Controls.Add(this.Cancel_Button);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(360, 713);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(438, 49);
			this.flowLayoutPanel1.TabIndex = 2;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OK_Button.AutoSize = true;
			this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OK_Button.Location = new System.Drawing.Point(2, 2);
			this.OK_Button.Margin = new System.Windows.Forms.Padding(2);
			this.OK_Button.MinimumSize = new System.Drawing.Size(142, 45);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(142, 45);
			this.OK_Button.TabIndex = 11;
			this.OK_Button.Text = "&OK";
			this.OK_Button.UseVisualStyleBackColor = true;
			this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
			// 
			// Apply_Button
			// 
			this.Apply_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Apply_Button.AutoSize = true;
			this.Apply_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Apply_Button.Location = new System.Drawing.Point(148, 2);
			this.Apply_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Apply_Button.MinimumSize = new System.Drawing.Size(142, 45);
			this.Apply_Button.Name = "Apply_Button";
			this.Apply_Button.Size = new System.Drawing.Size(142, 45);
			this.Apply_Button.TabIndex = 12;
			this.Apply_Button.Text = "&Apply";
			this.Apply_Button.UseVisualStyleBackColor = true;
			this.Apply_Button.Click += new System.EventHandler(this.Apply_Button_Click);
			// 
			// Grid_TabControl
			// 
			this.Grid_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Grid_TabControl.Controls.Add(this.InputDocuments_TabPage);
			this.Grid_TabControl.Controls.Add(this.OutputDocuments_TabPage);
			this.Grid_TabControl.Controls.Add(this.Location_TabPage);
			this.Grid_TabControl.Controls.Add(this.Processing_TabPage);
			this.Grid_TabControl.Controls.Add(this.View_TabPage);
			this.Grid_TabControl.Controls.Add(this.Output_TabPage);
			this.Grid_TabControl.Location = new System.Drawing.Point(5, 12);
			this.Grid_TabControl.Name = "Grid_TabControl";
			this.Grid_TabControl.SelectedIndex = 0;
			this.Grid_TabControl.Size = new System.Drawing.Size(791, 698);
			this.Grid_TabControl.TabIndex = 3;
			this.Grid_TabControl.SelectedIndexChanged += new System.EventHandler(this.Grid_TabControl_SelectedIndexChanged);
			// 
			// InputDocuments_TabPage
			// 
			this.InputDocuments_TabPage.Controls.Add(this.Input_TableLayout);
			this.InputDocuments_TabPage.Location = new System.Drawing.Point(4, 29);
			this.InputDocuments_TabPage.Name = "InputDocuments_TabPage";
			this.InputDocuments_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.InputDocuments_TabPage.Size = new System.Drawing.Size(783, 665);
			this.InputDocuments_TabPage.TabIndex = 0;
			this.InputDocuments_TabPage.Text = "Input Documents";
			this.InputDocuments_TabPage.UseVisualStyleBackColor = true;
			// 
			// OutputDocuments_TabPage
			// 
			this.OutputDocuments_TabPage.Controls.Add(this.Output_TableLayout);
			this.OutputDocuments_TabPage.Location = new System.Drawing.Point(4, 29);
			this.OutputDocuments_TabPage.Name = "OutputDocuments_TabPage";
			this.OutputDocuments_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.OutputDocuments_TabPage.Size = new System.Drawing.Size(783, 665);
			this.OutputDocuments_TabPage.TabIndex = 1;
			this.OutputDocuments_TabPage.Text = "Output Data";
			this.OutputDocuments_TabPage.UseVisualStyleBackColor = true;
			// 
			// Output_TableLayout
			// 
			this.Output_TableLayout.AutoSize = true;
			this.Output_TableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Output_TableLayout.ColumnCount = 4;
			this.Output_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Output_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Output_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Output_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Output_TableLayout.Controls.Add(this.OutputDescription_TextBox, 1, 2);
			this.Output_TableLayout.Controls.Add(this.label3, 0, 1);
			this.Output_TableLayout.Controls.Add(this.label4, 0, 2);
			this.Output_TableLayout.Controls.Add(this.OutputName_TextBox, 1, 1);
			this.Output_TableLayout.Controls.Add(this.flowLayoutPanel5, 0, 0);
			this.Output_TableLayout.Controls.Add(this.OutputColumns_DataGridView, 1, 3);
			this.Output_TableLayout.Controls.Add(this.flowLayoutPanel7, 1, 5);
			this.Output_TableLayout.Controls.Add(this.OutputColumn_PropertyGrid, 2, 3);
			this.Output_TableLayout.Controls.Add(this.XmlFormat_Button, 3, 2);
			this.Output_TableLayout.Controls.Add(this.MoveUpOutputColumn_Button, 0, 3);
			this.Output_TableLayout.Controls.Add(this.MoveDownOutputColumn_Button, 0, 4);
			this.Output_TableLayout.Controls.Add(this.AggregateRows_CheckBox, 3, 1);
			this.Output_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Output_TableLayout.Location = new System.Drawing.Point(3, 3);
			this.Output_TableLayout.Name = "Output_TableLayout";
			this.Output_TableLayout.RowCount = 6;
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Output_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.Output_TableLayout.Size = new System.Drawing.Size(777, 659);
			this.Output_TableLayout.TabIndex = 1;
			// 
			// OutputDescription_TextBox
			// 
			this.Output_TableLayout.SetColumnSpan(this.OutputDescription_TextBox, 2);
			this.OutputDescription_TextBox.Location = new System.Drawing.Point(98, 75);
			this.OutputDescription_TextBox.Name = "OutputDescription_TextBox";
			this.OutputDescription_TextBox.Size = new System.Drawing.Size(343, 26);
			this.OutputDescription_TextBox.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(41, 43);
			this.label3.Margin = new System.Windows.Forms.Padding(3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(51, 20);
			this.label3.TabIndex = 1;
			this.label3.Text = "Name";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(3, 75);
			this.label4.Margin = new System.Windows.Forms.Padding(3);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(89, 20);
			this.label4.TabIndex = 2;
			this.label4.Text = DESCRIPTION_ID;
			// 
			// OutputName_TextBox
			// 
			this.Output_TableLayout.SetColumnSpan(this.OutputName_TextBox, 2);
			this.OutputName_TextBox.Location = new System.Drawing.Point(98, 43);
			this.OutputName_TextBox.Name = "OutputName_TextBox";
			this.OutputName_TextBox.Size = new System.Drawing.Size(343, 26);
			this.OutputName_TextBox.TabIndex = 8;
			this.OutputName_TextBox.TextChanged += new System.EventHandler(this.OutputName_TextBox_TextChanged);
			// 
			// flowLayoutPanel5
			// 
			this.flowLayoutPanel5.AutoSize = true;
			this.flowLayoutPanel5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Output_TableLayout.SetColumnSpan(this.flowLayoutPanel5, 4);
			this.flowLayoutPanel5.Controls.Add(this.OutputPrevious_Button);
			this.flowLayoutPanel5.Controls.Add(this.OutputDocument_ComboBox);
			this.flowLayoutPanel5.Controls.Add(this.OutputNext_Button);
			this.flowLayoutPanel5.Controls.Add(this.OutputAdd_Button);
			this.flowLayoutPanel5.Controls.Add(this.OutputCopy_Button);
			this.flowLayoutPanel5.Controls.Add(this.OutputDelete_Button);
			this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel5.Location = new System.Drawing.Point(3, 3);
			this.flowLayoutPanel5.Name = "flowLayoutPanel5";
			this.flowLayoutPanel5.Size = new System.Drawing.Size(771, 34);
			this.flowLayoutPanel5.TabIndex = 0;
			this.flowLayoutPanel5.WrapContents = false;
			// 
			// OutputPrevious_Button
			// 
			this.OutputPrevious_Button.AutoSize = true;
			this.OutputPrevious_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OutputPrevious_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowLeft16;
			this.OutputPrevious_Button.Location = new System.Drawing.Point(2, 2);
			this.OutputPrevious_Button.Margin = new System.Windows.Forms.Padding(2);
			this.OutputPrevious_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.OutputPrevious_Button.Name = "OutputPrevious_Button";
			this.OutputPrevious_Button.Size = new System.Drawing.Size(30, 30);
			this.OutputPrevious_Button.TabIndex = 12;
			this.OutputPrevious_Button.UseVisualStyleBackColor = true;
			this.OutputPrevious_Button.Click += new System.EventHandler(this.OutputPrevious_Button_Click);
			// 
			// OutputDocument_ComboBox
			// 
			this.OutputDocument_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.OutputDocument_ComboBox.FormattingEnabled = true;
			this.OutputDocument_ComboBox.Location = new System.Drawing.Point(37, 3);
			this.OutputDocument_ComboBox.Name = "OutputDocument_ComboBox";
			this.OutputDocument_ComboBox.Size = new System.Drawing.Size(400, 28);
			this.OutputDocument_ComboBox.TabIndex = 13;
			this.OutputDocument_ComboBox.SelectedIndexChanged += new System.EventHandler(this.OutputDocument_ComboBox_SelectedIndexChanged);
			// 
			// OutputNext_Button
			// 
			this.OutputNext_Button.AutoSize = true;
			this.OutputNext_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OutputNext_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowRight16;
			this.OutputNext_Button.Location = new System.Drawing.Point(442, 2);
			this.OutputNext_Button.Margin = new System.Windows.Forms.Padding(2);
			this.OutputNext_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.OutputNext_Button.Name = "OutputNext_Button";
			this.OutputNext_Button.Size = new System.Drawing.Size(30, 30);
			this.OutputNext_Button.TabIndex = 14;
			this.OutputNext_Button.UseVisualStyleBackColor = true;
			this.OutputNext_Button.Click += new System.EventHandler(this.OutputNext_Button_Click);
			// 
			// OutputAdd_Button
			// 
			this.OutputAdd_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputAdd_Button.AutoSize = true;
			this.OutputAdd_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OutputAdd_Button.Location = new System.Drawing.Point(494, 2);
			this.OutputAdd_Button.Margin = new System.Windows.Forms.Padding(20, 2, 2, 2);
			this.OutputAdd_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.OutputAdd_Button.Name = "OutputAdd_Button";
			this.OutputAdd_Button.Size = new System.Drawing.Size(95, 30);
			this.OutputAdd_Button.TabIndex = 18;
			this.OutputAdd_Button.Text = "&Add";
			this.OutputAdd_Button.UseVisualStyleBackColor = true;
			this.OutputAdd_Button.Click += new System.EventHandler(this.OutputAdd_Button_Click);
			// 
			// OutputCopy_Button
			// 
			this.OutputCopy_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputCopy_Button.AutoSize = true;
			this.OutputCopy_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OutputCopy_Button.Location = new System.Drawing.Point(593, 2);
			this.OutputCopy_Button.Margin = new System.Windows.Forms.Padding(2);
			this.OutputCopy_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.OutputCopy_Button.Name = "OutputCopy_Button";
			this.OutputCopy_Button.Size = new System.Drawing.Size(95, 30);
			this.OutputCopy_Button.TabIndex = 19;
			this.OutputCopy_Button.Text = "&Copy";
			this.Main_ToolTip.SetToolTip(this.OutputCopy_Button, "Duplicate the current output data settings");
			this.OutputCopy_Button.UseVisualStyleBackColor = true;
			this.OutputCopy_Button.Click += new System.EventHandler(this.OutputCopy_Button_Click);
			// 
			// OutputDelete_Button
			// 
			this.OutputDelete_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputDelete_Button.AutoSize = true;
			this.OutputDelete_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OutputDelete_Button.Location = new System.Drawing.Point(692, 2);
			this.OutputDelete_Button.Margin = new System.Windows.Forms.Padding(2);
			this.OutputDelete_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.OutputDelete_Button.Name = "OutputDelete_Button";
			this.OutputDelete_Button.Size = new System.Drawing.Size(95, 30);
			this.OutputDelete_Button.TabIndex = 17;
			this.OutputDelete_Button.Text = "&Delete";
			this.OutputDelete_Button.UseVisualStyleBackColor = true;
			this.OutputDelete_Button.Click += new System.EventHandler(this.OutputDelete_Button_Click);
			// 
			// OutputColumns_DataGridView
			// 
			this.OutputColumns_DataGridView.AllowUserToAddRows = false;
			this.OutputColumns_DataGridView.AllowUserToDeleteRows = false;
			this.OutputColumns_DataGridView.AllowUserToResizeRows = false;
			this.OutputColumns_DataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.OutputColumns_DataGridView.ClearCurrentCellOnDisable = true;
			this.OutputColumns_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.OutputColumns_DataGridView.DisabledStyle = null;
			this.OutputColumns_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OutputColumns_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.OutputColumns_DataGridView.EnabledStyle = null;
			this.OutputColumns_DataGridView.Location = new System.Drawing.Point(98, 111);
			this.OutputColumns_DataGridView.MultiSelect = false;
			this.OutputColumns_DataGridView.Name = "OutputColumns_DataGridView";
			this.OutputColumns_DataGridView.RowHeaderStyle = PriraTor.Windows.WinForms.Controls.DataGridViews.DataGridRowHeaderStyles.Number;
			this.OutputColumns_DataGridView.RowHeadersWidth = 62;
			this.Output_TableLayout.SetRowSpan(this.OutputColumns_DataGridView, 2);
			this.OutputColumns_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.OutputColumns_DataGridView.Size = new System.Drawing.Size(255, 503);
			this.OutputColumns_DataGridView.TabIndex = 16;
			this.OutputColumns_DataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.OutputColumns_DataGridView_RowEnter);
			// 
			// flowLayoutPanel7
			// 
			this.flowLayoutPanel7.AutoSize = true;
			this.flowLayoutPanel7.Controls.Add(this.AddOutputColumn_Button);
			this.flowLayoutPanel7.Controls.Add(this.RemoveOutputColumn_Button);
			this.flowLayoutPanel7.Location = new System.Drawing.Point(98, 620);
			this.flowLayoutPanel7.Name = "flowLayoutPanel7";
			this.flowLayoutPanel7.Size = new System.Drawing.Size(72, 36);
			this.flowLayoutPanel7.TabIndex = 18;
			// 
			// AddOutputColumn_Button
			// 
			this.AddOutputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.AddOutputColumn_Button.AutoSize = true;
			this.AddOutputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.AddOutputColumn_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("AddOutputColumn_Button.Icon")));
			this.AddOutputColumn_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.AddOutputColumn_Button.IconMargin = 5;
			this.AddOutputColumn_Button.IconSize = 16;
			this.AddOutputColumn_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.AddOutputColumn_Button.Location = new System.Drawing.Point(3, 3);
			this.AddOutputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.AddOutputColumn_Button.Name = "AddOutputColumn_Button";
			this.AddOutputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.AddOutputColumn_Button.TabIndex = 2;
			this.AddOutputColumn_Button.UseVisualStyleBackColor = true;
			this.AddOutputColumn_Button.Click += new System.EventHandler(this.AddOutputColumn_Button_Click);
			// 
			// RemoveOutputColumn_Button
			// 
			this.RemoveOutputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.RemoveOutputColumn_Button.AutoSize = true;
			this.RemoveOutputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.RemoveOutputColumn_Button.Icon = ((System.Drawing.Icon)(resources.GetObject("RemoveOutputColumn_Button.Icon")));
			this.RemoveOutputColumn_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.RemoveOutputColumn_Button.IconMargin = 5;
			this.RemoveOutputColumn_Button.IconSize = 16;
			this.RemoveOutputColumn_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.RemoveOutputColumn_Button.Location = new System.Drawing.Point(39, 3);
			this.RemoveOutputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.RemoveOutputColumn_Button.Name = "RemoveOutputColumn_Button";
			this.RemoveOutputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.RemoveOutputColumn_Button.TabIndex = 3;
			this.RemoveOutputColumn_Button.UseVisualStyleBackColor = true;
			this.RemoveOutputColumn_Button.Click += new System.EventHandler(this.RemoveOutputColumn_Button_Click);
			// 
			// OutputColumn_PropertyGrid
			// 
			this.OutputColumn_PropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputColumn_PropertyGrid.AutoAddMissingCategories = false;
			this.OutputColumn_PropertyGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Output_TableLayout.SetColumnSpan(this.OutputColumn_PropertyGrid, 2);
			this.OutputColumn_PropertyGrid.GridLinesColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
			this.OutputColumn_PropertyGrid.GridToTooltipRatio = new decimal(new int[] {
            8,
            0,
            0,
            65536});
			this.OutputColumn_PropertyGrid.HeaderBackColour = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(239)))), ((int)(((byte)(226)))));
			this.OutputColumn_PropertyGrid.HeaderForeColour = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(111)))), ((int)(((byte)(100)))));
			this.OutputColumn_PropertyGrid.Location = new System.Drawing.Point(360, 113);
			this.OutputColumn_PropertyGrid.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.OutputColumn_PropertyGrid.Name = "OutputColumn_PropertyGrid";
			this.Output_TableLayout.SetRowSpan(this.OutputColumn_PropertyGrid, 3);
			this.OutputColumn_PropertyGrid.ShowTooltipPopup = false;
			this.OutputColumn_PropertyGrid.Size = new System.Drawing.Size(413, 541);
			this.OutputColumn_PropertyGrid.TabIndex = 19;
			this.OutputColumn_PropertyGrid.PropertyBrowsing += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyBrowsingHandler(this.OutputColumn_PropertyGrid_PropertyBrowsing);
			this.OutputColumn_PropertyGrid.PropertyChanging += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangingHandler(this.OutputColumn_PropertyGrid_PropertyChanging);
			this.OutputColumn_PropertyGrid.PropertyChanged += new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid.PropertyChangedHandler(this.OutputColumn_PropertyGrid_PropertyChanged);
			// 
			// XmlFormat_Button
			// 
			this.XmlFormat_Button.Location = new System.Drawing.Point(620, 75);
			this.XmlFormat_Button.Name = "XmlFormat_Button";
			this.XmlFormat_Button.Size = new System.Drawing.Size(95, 30);
			this.XmlFormat_Button.TabIndex = 20;
			this.XmlFormat_Button.Text = "XML Format";
			this.Main_ToolTip.SetToolTip(this.XmlFormat_Button, "Configure the XML format used to output the grid data");
			this.XmlFormat_Button.UseVisualStyleBackColor = true;
			this.XmlFormat_Button.Click += new System.EventHandler(this.XmlFormat_Button_Click);
			// 
			// MoveUpOutputColumn_Button
			// 
			this.MoveUpOutputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MoveUpOutputColumn_Button.AutoSize = true;
			this.MoveUpOutputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveUpOutputColumn_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowUp16;
			this.MoveUpOutputColumn_Button.Location = new System.Drawing.Point(63, 110);
			this.MoveUpOutputColumn_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveUpOutputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.MoveUpOutputColumn_Button.Name = "MoveUpOutputColumn_Button";
			this.MoveUpOutputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.MoveUpOutputColumn_Button.TabIndex = 24;
			this.MoveUpOutputColumn_Button.UseVisualStyleBackColor = true;
			this.MoveUpOutputColumn_Button.Click += new System.EventHandler(this.MoveUpOutputColumn_Button_Click);
			// 
			// MoveDownOutputColumn_Button
			// 
			this.MoveDownOutputColumn_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MoveDownOutputColumn_Button.AutoSize = true;
			this.MoveDownOutputColumn_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MoveDownOutputColumn_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown16;
			this.MoveDownOutputColumn_Button.Location = new System.Drawing.Point(63, 144);
			this.MoveDownOutputColumn_Button.Margin = new System.Windows.Forms.Padding(2);
			this.MoveDownOutputColumn_Button.MinimumSize = new System.Drawing.Size(30, 30);
			this.MoveDownOutputColumn_Button.Name = "MoveDownOutputColumn_Button";
			this.MoveDownOutputColumn_Button.Size = new System.Drawing.Size(30, 30);
			this.MoveDownOutputColumn_Button.TabIndex = 25;
			this.MoveDownOutputColumn_Button.UseVisualStyleBackColor = true;
			this.MoveDownOutputColumn_Button.Click += new System.EventHandler(this.MoveDownOutputColumn_Button_Click);
			// 
			// AggregateRows_CheckBox
			// 
			this.AggregateRows_CheckBox.AutoSize = true;
			this.AggregateRows_CheckBox.Location = new System.Drawing.Point(620, 43);
			this.AggregateRows_CheckBox.Name = "AggregateRows_CheckBox";
			this.AggregateRows_CheckBox.Size = new System.Drawing.Size(154, 24);
			this.AggregateRows_CheckBox.TabIndex = 26;
			this.AggregateRows_CheckBox.Text = "Aggregate Rows";
			this.Main_ToolTip.SetToolTip(this.AggregateRows_CheckBox, "Combine the output data rows as specified by the column settings");
			this.AggregateRows_CheckBox.UseVisualStyleBackColor = true;
			this.AggregateRows_CheckBox.CheckedChanged += new System.EventHandler(this.AggregateRows_CheckBox_CheckedChanged);
			// 
			// Location_TabPage
			// 
			this.Location_TabPage.Controls.Add(this.Location_LayoutPanel);
			this.Location_TabPage.Location = new System.Drawing.Point(4, 29);
			this.Location_TabPage.Name = "Location_TabPage";
			this.Location_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.Location_TabPage.Size = new System.Drawing.Size(783, 665);
			this.Location_TabPage.TabIndex = 3;
			this.Location_TabPage.Text = "Grid Location";
			this.Location_TabPage.UseVisualStyleBackColor = true;
			// 
			// Location_LayoutPanel
			// 
			this.Location_LayoutPanel.ColumnCount = 2;
			this.Location_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Location_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Location_LayoutPanel.Controls.Add(this.Whitespace_Label, 0, 0);
			this.Location_LayoutPanel.Controls.Add(this.Whitespace_UpDown, 1, 0);
			this.Location_LayoutPanel.Controls.Add(this.SearchPage_Label, 0, 1);
			this.Location_LayoutPanel.Controls.Add(this.SearchPage_CheckBox, 1, 1);
			this.Location_LayoutPanel.Controls.Add(this.AutoMerge_Label, 0, 2);
			this.Location_LayoutPanel.Controls.Add(this.AutoMerge_CheckBox, 1, 2);
			this.Location_LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Location_LayoutPanel.Location = new System.Drawing.Point(3, 3);
			this.Location_LayoutPanel.Name = "Location_LayoutPanel";
			this.Location_LayoutPanel.RowCount = 4;
			this.Location_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Location_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Location_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Location_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Location_LayoutPanel.Size = new System.Drawing.Size(777, 659);
			this.Location_LayoutPanel.TabIndex = 0;
			// 
			// Whitespace_Label
			// 
			this.Whitespace_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Whitespace_Label.AutoSize = true;
			this.Whitespace_Label.Location = new System.Drawing.Point(13, 3);
			this.Whitespace_Label.Margin = new System.Windows.Forms.Padding(3);
			this.Whitespace_Label.Name = "Whitespace_Label";
			this.Whitespace_Label.Size = new System.Drawing.Size(246, 20);
			this.Whitespace_Label.TabIndex = 0;
			this.Whitespace_Label.Text = "Grid Bottom Whitespace (default)";
			// 
			// Whitespace_UpDown
			// 
			this.Whitespace_UpDown.DecimalPlaces = 1;
			this.Whitespace_UpDown.Location = new System.Drawing.Point(265, 3);
			this.Whitespace_UpDown.Name = "Whitespace_UpDown";
			this.Whitespace_UpDown.Size = new System.Drawing.Size(126, 26);
			this.Whitespace_UpDown.TabIndex = 1;
			this.Main_ToolTip.SetToolTip(this.Whitespace_UpDown, "Specify the amount of blank line space to be used to determine the last line of t" +
        "he grid (this applies to all Input Documents that do not override this option)");
			// 
			// SearchPage_Label
			// 
			this.SearchPage_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SearchPage_Label.AutoSize = true;
			this.SearchPage_Label.Location = new System.Drawing.Point(112, 35);
			this.SearchPage_Label.Margin = new System.Windows.Forms.Padding(3);
			this.SearchPage_Label.Name = "SearchPage_Label";
			this.SearchPage_Label.Size = new System.Drawing.Size(147, 20);
			this.SearchPage_Label.TabIndex = 2;
			this.SearchPage_Label.Text = "Search Entire Page";
			// 
			// SearchPage_CheckBox
			// 
			this.SearchPage_CheckBox.AutoSize = true;
			this.SearchPage_CheckBox.Location = new System.Drawing.Point(265, 35);
			this.SearchPage_CheckBox.Name = "SearchPage_CheckBox";
			this.SearchPage_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.SearchPage_CheckBox.TabIndex = 3;
			this.Main_ToolTip.SetToolTip(this.SearchPage_CheckBox, "Expand the zone to search the entire page");
			this.SearchPage_CheckBox.UseVisualStyleBackColor = true;
			// 
			// AutoMerge_Label
			// 
			this.AutoMerge_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AutoMerge_Label.AutoSize = true;
			this.AutoMerge_Label.Location = new System.Drawing.Point(3, 62);
			this.AutoMerge_Label.Margin = new System.Windows.Forms.Padding(3);
			this.AutoMerge_Label.Name = "AutoMerge_Label";
			this.AutoMerge_Label.Size = new System.Drawing.Size(256, 20);
			this.AutoMerge_Label.TabIndex = 4;
			this.AutoMerge_Label.Text = "Auto Merge Orphan Rows (default)";
			// 
			// AutoMerge_CheckBox
			// 
			this.AutoMerge_CheckBox.AutoSize = true;
			this.AutoMerge_CheckBox.Location = new System.Drawing.Point(265, 62);
			this.AutoMerge_CheckBox.Name = "AutoMerge_CheckBox";
			this.AutoMerge_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.AutoMerge_CheckBox.TabIndex = 5;
			this.Main_ToolTip.SetToolTip(this.AutoMerge_CheckBox, "Automatically merge orphan rows with the previous row (this applies to all Input " +
        "Documents that do not override this option)");
			this.AutoMerge_CheckBox.UseVisualStyleBackColor = true;
			// 
			// Processing_TabPage
			// 
			this.Processing_TabPage.Controls.Add(this.Processing_LayoutPanel);
			this.Processing_TabPage.Location = new System.Drawing.Point(4, 29);
			this.Processing_TabPage.Name = "Processing_TabPage";
			this.Processing_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.Processing_TabPage.Size = new System.Drawing.Size(783, 665);
			this.Processing_TabPage.TabIndex = 4;
			this.Processing_TabPage.Text = "Processing";
			this.Processing_TabPage.UseVisualStyleBackColor = true;
			// 
			// Processing_LayoutPanel
			// 
			this.Processing_LayoutPanel.ColumnCount = 3;
			this.Processing_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Processing_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Processing_LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Processing_LayoutPanel.Controls.Add(this.DataRowInclusion_ComboBox, 1, 12);
			this.Processing_LayoutPanel.Controls.Add(this.GridHeaderKeywords_TextBox, 1, 4);
			this.Processing_LayoutPanel.Controls.Add(this.GridHeaderKeywords_Label, 0, 4);
			this.Processing_LayoutPanel.Controls.Add(this.PerformAutoEnhancement_CheckBox, 1, 3);
			this.Processing_LayoutPanel.Controls.Add(this.SecondaryOcr_CheckBox, 1, 11);
			this.Processing_LayoutPanel.Controls.Add(this.SecondaryOcr_Label, 0, 11);
			this.Processing_LayoutPanel.Controls.Add(this.DataRowInclusion_Label, 0, 12);
			this.Processing_LayoutPanel.Controls.Add(this.TemplateFilter_ComboBox, 1, 10);
			this.Processing_LayoutPanel.Controls.Add(this.TemplateFilter_Label, 0, 10);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultFilterTag_TextBox, 1, 9);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultFilterTag_Label, 0, 9);
			this.Processing_LayoutPanel.Controls.Add(this.AllowIgnore_Label, 0, 5);
			this.Processing_LayoutPanel.Controls.Add(this.AllowIgnore_CheckBox, 1, 5);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultInputName_TextBox, 1, 7);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultInputName_Label, 0, 7);
			this.Processing_LayoutPanel.Controls.Add(this.UseDecimalRegex_CheckBox, 1, 15);
			this.Processing_LayoutPanel.Controls.Add(this.UseIntegerRegex_CheckBox, 1, 13);
			this.Processing_LayoutPanel.Controls.Add(this.CleanupDecimalColumns_Label, 0, 15);
			this.Processing_LayoutPanel.Controls.Add(this.CleanupIntegerColumns_Label, 0, 13);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultOutputMap_Label, 0, 8);
			this.Processing_LayoutPanel.Controls.Add(this.ShowNewMapPrompt_Label, 0, 6);
			this.Processing_LayoutPanel.Controls.Add(this.ShowNewMapPrompt_CheckBox, 1, 6);
			this.Processing_LayoutPanel.Controls.Add(this.DefaultOutputMap_ComboBox, 1, 8);
			this.Processing_LayoutPanel.Controls.Add(this.AutoProcessing_Label, 0, 2);
			this.Processing_LayoutPanel.Controls.Add(this.AutoProcessing_CheckBox, 1, 2);
			this.Processing_LayoutPanel.Controls.Add(this.MaxPageCount_Label, 0, 1);
			this.Processing_LayoutPanel.Controls.Add(this.MaxPageCount_UpDown, 1, 1);
			this.Processing_LayoutPanel.Controls.Add(this.MinPageCount_UpDown, 1, 0);
			this.Processing_LayoutPanel.Controls.Add(this.MinPageCount_Label, 0, 0);
			this.Processing_LayoutPanel.Controls.Add(this.CleanupCurrencyColumns_Label, 0, 17);
			this.Processing_LayoutPanel.Controls.Add(this.UseCurrencyRegex_CheckBox, 1, 17);
			this.Processing_LayoutPanel.Controls.Add(this.CurrencyRegex_Label, 0, 18);
			this.Processing_LayoutPanel.Controls.Add(this.CurrencyReplaceRegexes_TextBox, 1, 18);
			this.Processing_LayoutPanel.Controls.Add(this.CurrencyRegexBrowse_Button, 2, 18);
			this.Processing_LayoutPanel.Controls.Add(this.IntegerRegex_Label, 0, 14);
			this.Processing_LayoutPanel.Controls.Add(this.DecimalRegex_Label, 0, 16);
			this.Processing_LayoutPanel.Controls.Add(this.CleanupDateColumns_Label, 0, 19);
			this.Processing_LayoutPanel.Controls.Add(this.DateRegex_Label, 0, 20);
			this.Processing_LayoutPanel.Controls.Add(this.UseDateRegex_CheckBox, 1, 19);
			this.Processing_LayoutPanel.Controls.Add(this.IntegerReplaceRegexes_TextBox, 1, 14);
			this.Processing_LayoutPanel.Controls.Add(this.DecimalReplaceRegexes_TextBox, 1, 16);
			this.Processing_LayoutPanel.Controls.Add(this.DateReplaceRegexes_TextBox, 1, 20);
			this.Processing_LayoutPanel.Controls.Add(this.IntegerRegexBrowse_Button, 2, 14);
			this.Processing_LayoutPanel.Controls.Add(this.DecimalRegexBrowse_Button, 2, 16);
			this.Processing_LayoutPanel.Controls.Add(this.DateRegexBrowse_Button, 2, 20);
			this.Processing_LayoutPanel.Controls.Add(this.PerformAutoEnhancement_Label, 0, 3);
			this.Processing_LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Processing_LayoutPanel.Location = new System.Drawing.Point(3, 3);
			this.Processing_LayoutPanel.Name = "Processing_LayoutPanel";
			this.Processing_LayoutPanel.RowCount = 22;
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Processing_LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Processing_LayoutPanel.Size = new System.Drawing.Size(777, 659);
			this.Processing_LayoutPanel.TabIndex = 1;
			// 
			// DataRowInclusion_ComboBox
			// 
			this.DataRowInclusion_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DataRowInclusion_ComboBox.FormattingEnabled = true;
			this.DataRowInclusion_ComboBox.Location = new System.Drawing.Point(263, 368);
			this.DataRowInclusion_ComboBox.Name = "DataRowInclusion_ComboBox";
			this.DataRowInclusion_ComboBox.Size = new System.Drawing.Size(207, 28);
			this.DataRowInclusion_ComboBox.TabIndex = 47;
			this.Main_ToolTip.SetToolTip(this.DataRowInclusion_ComboBox, "Allow rows from a non-recognition source to be included/excluded");
			// 
			// GridHeaderKeywords_TextBox
			// 
			this.GridHeaderKeywords_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.GridHeaderKeywords_TextBox.Location = new System.Drawing.Point(263, 123);
			this.GridHeaderKeywords_TextBox.Name = "GridHeaderKeywords_TextBox";
			this.GridHeaderKeywords_TextBox.Size = new System.Drawing.Size(483, 26);
			this.GridHeaderKeywords_TextBox.TabIndex = 2;
			// 
			// GridHeaderKeywords_Label
			// 
			this.GridHeaderKeywords_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.GridHeaderKeywords_Label.AutoSize = true;
			this.GridHeaderKeywords_Label.Location = new System.Drawing.Point(123, 126);
			this.GridHeaderKeywords_Label.Name = "GridHeaderKeywords_Label";
			this.GridHeaderKeywords_Label.Size = new System.Drawing.Size(134, 20);
			this.GridHeaderKeywords_Label.TabIndex = 1;
			this.GridHeaderKeywords_Label.Text = "Header Keywords";
			// 
			// PerformAutoEnhancement_CheckBox
			// 
			this.PerformAutoEnhancement_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.PerformAutoEnhancement_CheckBox.AutoSize = true;
			this.PerformAutoEnhancement_CheckBox.Location = new System.Drawing.Point(263, 91);
			this.PerformAutoEnhancement_CheckBox.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.PerformAutoEnhancement_CheckBox.Name = "PerformAutoEnhancement_CheckBox";
			this.PerformAutoEnhancement_CheckBox.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
			this.PerformAutoEnhancement_CheckBox.Size = new System.Drawing.Size(22, 29);
			this.PerformAutoEnhancement_CheckBox.TabIndex = 0;
			this.PerformAutoEnhancement_CheckBox.UseVisualStyleBackColor = true;
			// 
			// SecondaryOcr_CheckBox
			// 
			this.SecondaryOcr_CheckBox.AutoSize = true;
			this.SecondaryOcr_CheckBox.Location = new System.Drawing.Point(263, 341);
			this.SecondaryOcr_CheckBox.Name = "SecondaryOcr_CheckBox";
			this.SecondaryOcr_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.SecondaryOcr_CheckBox.TabIndex = 46;
			this.Main_ToolTip.SetToolTip(this.SecondaryOcr_CheckBox, "Use a second OCR pass to increase the confidence of low confidence characters (w" +
        "ill lengthen processing time)");
			this.SecondaryOcr_CheckBox.UseVisualStyleBackColor = true;
			// 
			// SecondaryOcr_Label
			// 
			this.SecondaryOcr_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.SecondaryOcr_Label.AutoSize = true;
			this.SecondaryOcr_Label.Location = new System.Drawing.Point(55, 341);
			this.SecondaryOcr_Label.Margin = new System.Windows.Forms.Padding(3);
			this.SecondaryOcr_Label.Name = "SecondaryOcr_Label";
			this.SecondaryOcr_Label.Size = new System.Drawing.Size(202, 20);
			this.SecondaryOcr_Label.TabIndex = 45;
			this.SecondaryOcr_Label.Text = "Apply Secondary Ocr (slow)";
			this.Main_ToolTip.SetToolTip(this.SecondaryOcr_Label, "Allow rows from a non-recognition source to be excluded");
			// 
			// DataRowInclusion_Label
			// 
			this.DataRowInclusion_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DataRowInclusion_Label.AutoSize = true;
			this.DataRowInclusion_Label.Location = new System.Drawing.Point(110, 372);
			this.DataRowInclusion_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DataRowInclusion_Label.Name = "DataRowInclusion_Label";
			this.DataRowInclusion_Label.Size = new System.Drawing.Size(147, 20);
			this.DataRowInclusion_Label.TabIndex = 43;
			this.DataRowInclusion_Label.Text = "Data Row Inclusion";
			this.Main_ToolTip.SetToolTip(this.DataRowInclusion_Label, "Allow rows from a non-recognition source to be included/excluded");
			// 
			// TemplateFilter_ComboBox
			// 
			this.TemplateFilter_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.TemplateFilter_ComboBox.FormattingEnabled = true;
			this.TemplateFilter_ComboBox.Location = new System.Drawing.Point(263, 307);
			this.TemplateFilter_ComboBox.Name = "TemplateFilter_ComboBox";
			this.TemplateFilter_ComboBox.Size = new System.Drawing.Size(145, 28);
			this.TemplateFilter_ComboBox.TabIndex = 42;
			this.Main_ToolTip.SetToolTip(this.TemplateFilter_ComboBox, "Specifies whether the name or the filter tag should be used to filter input docum" +
        "ents or whether no filter should occur");
			// 
			// TemplateFilter_Label
			// 
			this.TemplateFilter_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.TemplateFilter_Label.AutoSize = true;
			this.TemplateFilter_Label.Location = new System.Drawing.Point(143, 311);
			this.TemplateFilter_Label.Margin = new System.Windows.Forms.Padding(3);
			this.TemplateFilter_Label.Name = "TemplateFilter_Label";
			this.TemplateFilter_Label.Size = new System.Drawing.Size(114, 20);
			this.TemplateFilter_Label.TabIndex = 41;
			this.TemplateFilter_Label.Text = "Template Filter";
			// 
			// DefaultFilterTag_TextBox
			// 
			this.DefaultFilterTag_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.DefaultFilterTag_TextBox.Location = new System.Drawing.Point(263, 275);
			this.DefaultFilterTag_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.DefaultFilterTag_TextBox.Name = "DefaultFilterTag_TextBox";
			this.DefaultFilterTag_TextBox.Size = new System.Drawing.Size(485, 26);
			this.DefaultFilterTag_TextBox.TabIndex = 40;
			this.Main_ToolTip.SetToolTip(this.DefaultFilterTag_TextBox, "Provide a default value to use for new input documents and to filter existing do" +
        "cuments during processing (use placeholders to use field values, etc)");
			// 
			// DefaultFilterTag_Label
			// 
			this.DefaultFilterTag_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DefaultFilterTag_Label.AutoSize = true;
			this.DefaultFilterTag_Label.Location = new System.Drawing.Point(126, 278);
			this.DefaultFilterTag_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DefaultFilterTag_Label.Name = "DefaultFilterTag_Label";
			this.DefaultFilterTag_Label.Size = new System.Drawing.Size(131, 20);
			this.DefaultFilterTag_Label.TabIndex = 39;
			this.DefaultFilterTag_Label.Text = "Default Filter Tag";
			// 
			// AllowIgnore_Label
			// 
			this.AllowIgnore_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.AllowIgnore_Label.AutoSize = true;
			this.AllowIgnore_Label.Location = new System.Drawing.Point(28, 155);
			this.AllowIgnore_Label.Margin = new System.Windows.Forms.Padding(3);
			this.AllowIgnore_Label.Name = "AllowIgnore_Label";
			this.AllowIgnore_Label.Size = new System.Drawing.Size(229, 20);
			this.AllowIgnore_Label.TabIndex = 38;
			this.AllowIgnore_Label.Text = "Allow Ignoring Validation Errors";
			// 
			// AllowIgnore_CheckBox
			// 
			this.AllowIgnore_CheckBox.AutoSize = true;
			this.AllowIgnore_CheckBox.Location = new System.Drawing.Point(263, 155);
			this.AllowIgnore_CheckBox.Name = "AllowIgnore_CheckBox";
			this.AllowIgnore_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.AllowIgnore_CheckBox.TabIndex = 37;
			this.Main_ToolTip.SetToolTip(this.AllowIgnore_CheckBox, "Allow ignoring of cell and column validation errors when submitting a grid");
			this.AllowIgnore_CheckBox.UseVisualStyleBackColor = true;
			// 
			// DefaultInputName_TextBox
			// 
			this.DefaultInputName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.DefaultInputName_TextBox.Location = new System.Drawing.Point(263, 209);
			this.DefaultInputName_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.DefaultInputName_TextBox.Name = "DefaultInputName_TextBox";
			this.DefaultInputName_TextBox.Size = new System.Drawing.Size(485, 26);
			this.DefaultInputName_TextBox.TabIndex = 36;
			this.Main_ToolTip.SetToolTip(this.DefaultInputName_TextBox, "Provide a default name to use for new input documents and to filter input documen" +
        "ts during processing (use placeholders to use field values, etc)");
			// 
			// DefaultInputName_Label
			// 
			this.DefaultInputName_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DefaultInputName_Label.AutoSize = true;
			this.DefaultInputName_Label.Location = new System.Drawing.Point(31, 212);
			this.DefaultInputName_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DefaultInputName_Label.Name = "DefaultInputName_Label";
			this.DefaultInputName_Label.Size = new System.Drawing.Size(226, 20);
			this.DefaultInputName_Label.TabIndex = 35;
			this.DefaultInputName_Label.Text = "Default Input Document Name";
			// 
			// UseDecimalRegex_CheckBox
			// 
			this.UseDecimalRegex_CheckBox.AutoSize = true;
			this.UseDecimalRegex_CheckBox.Location = new System.Drawing.Point(263, 463);
			this.UseDecimalRegex_CheckBox.Name = "UseDecimalRegex_CheckBox";
			this.UseDecimalRegex_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.UseDecimalRegex_CheckBox.TabIndex = 23;
			this.Main_ToolTip.SetToolTip(this.UseDecimalRegex_CheckBox, "Run the replace regexes to clean up columns set to Decimal validation");
			this.UseDecimalRegex_CheckBox.UseVisualStyleBackColor = true;
			// 
			// UseIntegerRegex_CheckBox
			// 
			this.UseIntegerRegex_CheckBox.AutoSize = true;
			this.UseIntegerRegex_CheckBox.Location = new System.Drawing.Point(263, 402);
			this.UseIntegerRegex_CheckBox.Name = "UseIntegerRegex_CheckBox";
			this.UseIntegerRegex_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.UseIntegerRegex_CheckBox.TabIndex = 22;
			this.Main_ToolTip.SetToolTip(this.UseIntegerRegex_CheckBox, "Run the replace regexes to clean up columns set to Integer validation");
			this.UseIntegerRegex_CheckBox.UseVisualStyleBackColor = true;
			// 
			// CleanupDecimalColumns_Label
			// 
			this.CleanupDecimalColumns_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.CleanupDecimalColumns_Label.AutoSize = true;
			this.CleanupDecimalColumns_Label.Location = new System.Drawing.Point(58, 463);
			this.CleanupDecimalColumns_Label.Margin = new System.Windows.Forms.Padding(3);
			this.CleanupDecimalColumns_Label.Name = "CleanupDecimalColumns_Label";
			this.CleanupDecimalColumns_Label.Size = new System.Drawing.Size(199, 20);
			this.CleanupDecimalColumns_Label.TabIndex = 21;
			this.CleanupDecimalColumns_Label.Text = "Clean up Decimal Columns";
			// 
			// CleanupIntegerColumns_Label
			// 
			this.CleanupIntegerColumns_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.CleanupIntegerColumns_Label.AutoSize = true;
			this.CleanupIntegerColumns_Label.Location = new System.Drawing.Point(64, 402);
			this.CleanupIntegerColumns_Label.Margin = new System.Windows.Forms.Padding(3);
			this.CleanupIntegerColumns_Label.Name = "CleanupIntegerColumns_Label";
			this.CleanupIntegerColumns_Label.Size = new System.Drawing.Size(193, 20);
			this.CleanupIntegerColumns_Label.TabIndex = 20;
			this.CleanupIntegerColumns_Label.Text = "Clean up Integer Columns";
			// 
			// DefaultOutputMap_Label
			// 
			this.DefaultOutputMap_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DefaultOutputMap_Label.AutoSize = true;
			this.DefaultOutputMap_Label.Location = new System.Drawing.Point(108, 245);
			this.DefaultOutputMap_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DefaultOutputMap_Label.Name = "DefaultOutputMap_Label";
			this.DefaultOutputMap_Label.Size = new System.Drawing.Size(149, 20);
			this.DefaultOutputMap_Label.TabIndex = 3;
			this.DefaultOutputMap_Label.Text = "Default Output Map";
			// 
			// ShowNewMapPrompt_Label
			// 
			this.ShowNewMapPrompt_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.ShowNewMapPrompt_Label.AutoSize = true;
			this.ShowNewMapPrompt_Label.Location = new System.Drawing.Point(3, 182);
			this.ShowNewMapPrompt_Label.Margin = new System.Windows.Forms.Padding(3);
			this.ShowNewMapPrompt_Label.Name = "ShowNewMapPrompt_Label";
			this.ShowNewMapPrompt_Label.Size = new System.Drawing.Size(254, 20);
			this.ShowNewMapPrompt_Label.TabIndex = 4;
			this.ShowNewMapPrompt_Label.Text = "Create Input Document Templates";
			this.Main_ToolTip.SetToolTip(this.ShowNewMapPrompt_Label, "Allow creating new input document templates during processing");
			// 
			// ShowNewMapPrompt_CheckBox
			// 
			this.ShowNewMapPrompt_CheckBox.AutoSize = true;
			this.ShowNewMapPrompt_CheckBox.Location = new System.Drawing.Point(263, 182);
			this.ShowNewMapPrompt_CheckBox.Name = "ShowNewMapPrompt_CheckBox";
			this.ShowNewMapPrompt_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.ShowNewMapPrompt_CheckBox.TabIndex = 5;
			this.Main_ToolTip.SetToolTip(this.ShowNewMapPrompt_CheckBox, "Allow creating new input document templates during grid processing");
			this.ShowNewMapPrompt_CheckBox.UseVisualStyleBackColor = true;
			// 
			// DefaultOutputMap_ComboBox
			// 
			this.DefaultOutputMap_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DefaultOutputMap_ComboBox.FormattingEnabled = true;
			this.DefaultOutputMap_ComboBox.Location = new System.Drawing.Point(263, 241);
			this.DefaultOutputMap_ComboBox.Name = "DefaultOutputMap_ComboBox";
			this.DefaultOutputMap_ComboBox.Size = new System.Drawing.Size(145, 28);
			this.DefaultOutputMap_ComboBox.TabIndex = 6;
			this.Main_ToolTip.SetToolTip(this.DefaultOutputMap_ComboBox, "The default output map to use when defining new input document templates during p" +
        "rocessing");
			this.DefaultOutputMap_ComboBox.SelectedIndexChanged += new System.EventHandler(this.DefaultOutputMap_ComboBox_SelectedIndexChanged);
			// 
			// AutoProcessing_Label
			// 
			this.AutoProcessing_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.AutoProcessing_Label.AutoSize = true;
			this.AutoProcessing_Label.Location = new System.Drawing.Point(132, 67);
			this.AutoProcessing_Label.Margin = new System.Windows.Forms.Padding(3);
			this.AutoProcessing_Label.Name = "AutoProcessing_Label";
			this.AutoProcessing_Label.Size = new System.Drawing.Size(125, 20);
			this.AutoProcessing_Label.TabIndex = 0;
			this.AutoProcessing_Label.Text = "Auto Processing";
			// 
			// AutoProcessing_CheckBox
			// 
			this.AutoProcessing_CheckBox.AutoSize = true;
			this.AutoProcessing_CheckBox.Location = new System.Drawing.Point(263, 67);
			this.AutoProcessing_CheckBox.Name = "AutoProcessing_CheckBox";
			this.AutoProcessing_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.AutoProcessing_CheckBox.TabIndex = 1;
			this.AutoProcessing_CheckBox.UseVisualStyleBackColor = true;
			// 
			// MaxPageCount_Label
			// 
			this.MaxPageCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.MaxPageCount_Label.AutoSize = true;
			this.MaxPageCount_Label.Location = new System.Drawing.Point(131, 38);
			this.MaxPageCount_Label.Margin = new System.Windows.Forms.Padding(3);
			this.MaxPageCount_Label.Name = "MaxPageCount_Label";
			this.MaxPageCount_Label.Size = new System.Drawing.Size(126, 20);
			this.MaxPageCount_Label.TabIndex = 13;
			this.MaxPageCount_Label.Text = "Max Page Count";
			// 
			// MaxPageCount_UpDown
			// 
			this.MaxPageCount_UpDown.AutoSize = true;
			this.MaxPageCount_UpDown.Location = new System.Drawing.Point(263, 35);
			this.MaxPageCount_UpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.MaxPageCount_UpDown.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
			this.MaxPageCount_UpDown.MinimumSize = new System.Drawing.Size(60, 0);
			this.MaxPageCount_UpDown.Name = "MaxPageCount_UpDown";
			this.MaxPageCount_UpDown.Size = new System.Drawing.Size(60, 26);
			this.MaxPageCount_UpDown.TabIndex = 14;
			// 
			// MinPageCount_UpDown
			// 
			this.MinPageCount_UpDown.AutoSize = true;
			this.MinPageCount_UpDown.Location = new System.Drawing.Point(263, 3);
			this.MinPageCount_UpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.MinPageCount_UpDown.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
			this.MinPageCount_UpDown.MinimumSize = new System.Drawing.Size(60, 0);
			this.MinPageCount_UpDown.Name = "MinPageCount_UpDown";
			this.MinPageCount_UpDown.Size = new System.Drawing.Size(60, 26);
			this.MinPageCount_UpDown.TabIndex = 11;
			// 
			// MinPageCount_Label
			// 
			this.MinPageCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.MinPageCount_Label.AutoSize = true;
			this.MinPageCount_Label.Location = new System.Drawing.Point(135, 6);
			this.MinPageCount_Label.Margin = new System.Windows.Forms.Padding(3);
			this.MinPageCount_Label.Name = "MinPageCount_Label";
			this.MinPageCount_Label.Size = new System.Drawing.Size(122, 20);
			this.MinPageCount_Label.TabIndex = 10;
			this.MinPageCount_Label.Text = "Min Page Count";
			// 
			// CleanupCurrencyColumns_Label
			// 
			this.CleanupCurrencyColumns_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.CleanupCurrencyColumns_Label.AutoSize = true;
			this.CleanupCurrencyColumns_Label.Location = new System.Drawing.Point(52, 524);
			this.CleanupCurrencyColumns_Label.Margin = new System.Windows.Forms.Padding(3);
			this.CleanupCurrencyColumns_Label.Name = "CleanupCurrencyColumns_Label";
			this.CleanupCurrencyColumns_Label.Size = new System.Drawing.Size(205, 20);
			this.CleanupCurrencyColumns_Label.TabIndex = 15;
			this.CleanupCurrencyColumns_Label.Text = "Clean up Currency Columns";
			// 
			// UseCurrencyRegex_CheckBox
			// 
			this.UseCurrencyRegex_CheckBox.AutoSize = true;
			this.UseCurrencyRegex_CheckBox.Location = new System.Drawing.Point(263, 524);
			this.UseCurrencyRegex_CheckBox.Name = "UseCurrencyRegex_CheckBox";
			this.UseCurrencyRegex_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.UseCurrencyRegex_CheckBox.TabIndex = 17;
			this.Main_ToolTip.SetToolTip(this.UseCurrencyRegex_CheckBox, "Run the replace regexes to clean up columns set to Currency validation");
			this.UseCurrencyRegex_CheckBox.UseVisualStyleBackColor = true;
			// 
			// CurrencyRegex_Label
			// 
			this.CurrencyRegex_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.CurrencyRegex_Label.AutoSize = true;
			this.CurrencyRegex_Label.Location = new System.Drawing.Point(68, 555);
			this.CurrencyRegex_Label.Margin = new System.Windows.Forms.Padding(3);
			this.CurrencyRegex_Label.Name = "CurrencyRegex_Label";
			this.CurrencyRegex_Label.Size = new System.Drawing.Size(189, 20);
			this.CurrencyRegex_Label.TabIndex = 16;
			this.CurrencyRegex_Label.Text = "Currency Clean up Regex";
			// 
			// CurrencyReplaceRegexes_TextBox
			// 
			this.CurrencyReplaceRegexes_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.CurrencyReplaceRegexes_TextBox.Location = new System.Drawing.Point(263, 552);
			this.CurrencyReplaceRegexes_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.CurrencyReplaceRegexes_TextBox.Name = "CurrencyReplaceRegexes_TextBox";
			this.CurrencyReplaceRegexes_TextBox.ReadOnly = true;
			this.CurrencyReplaceRegexes_TextBox.Size = new System.Drawing.Size(485, 26);
			this.CurrencyReplaceRegexes_TextBox.TabIndex = 18;
			// 
			// CurrencyRegexBrowse_Button
			// 
			this.CurrencyRegexBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.CurrencyRegexBrowse_Button.AutoSize = true;
			this.CurrencyRegexBrowse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CurrencyRegexBrowse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CurrencyRegexBrowse_Button.Location = new System.Drawing.Point(749, 549);
			this.CurrencyRegexBrowse_Button.Margin = new System.Windows.Forms.Padding(0, 1, 3, 3);
			this.CurrencyRegexBrowse_Button.MinimumSize = new System.Drawing.Size(25, 25);
			this.CurrencyRegexBrowse_Button.Name = "CurrencyRegexBrowse_Button";
			this.CurrencyRegexBrowse_Button.Size = new System.Drawing.Size(25, 30);
			this.CurrencyRegexBrowse_Button.TabIndex = 19;
			this.CurrencyRegexBrowse_Button.Text = "…";
			this.Main_ToolTip.SetToolTip(this.CurrencyRegexBrowse_Button, "Edit the Currency Clean-up Regex");
			this.CurrencyRegexBrowse_Button.UseVisualStyleBackColor = true;
			this.CurrencyRegexBrowse_Button.Click += new System.EventHandler(this.CurrencyRegexBrowse_Button_Click);
			// 
			// IntegerRegex_Label
			// 
			this.IntegerRegex_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.IntegerRegex_Label.AutoSize = true;
			this.IntegerRegex_Label.Location = new System.Drawing.Point(80, 433);
			this.IntegerRegex_Label.Margin = new System.Windows.Forms.Padding(3);
			this.IntegerRegex_Label.Name = "IntegerRegex_Label";
			this.IntegerRegex_Label.Size = new System.Drawing.Size(177, 20);
			this.IntegerRegex_Label.TabIndex = 24;
			this.IntegerRegex_Label.Text = "Integer Clean up Regex";
			// 
			// DecimalRegex_Label
			// 
			this.DecimalRegex_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DecimalRegex_Label.AutoSize = true;
			this.DecimalRegex_Label.Location = new System.Drawing.Point(74, 494);
			this.DecimalRegex_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DecimalRegex_Label.Name = "DecimalRegex_Label";
			this.DecimalRegex_Label.Size = new System.Drawing.Size(183, 20);
			this.DecimalRegex_Label.TabIndex = 25;
			this.DecimalRegex_Label.Text = "Decimal Clean up Regex";
			// 
			// CleanupDateColumns_Label
			// 
			this.CleanupDateColumns_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.CleanupDateColumns_Label.AutoSize = true;
			this.CleanupDateColumns_Label.Location = new System.Drawing.Point(80, 585);
			this.CleanupDateColumns_Label.Margin = new System.Windows.Forms.Padding(3);
			this.CleanupDateColumns_Label.Name = "CleanupDateColumns_Label";
			this.CleanupDateColumns_Label.Size = new System.Drawing.Size(177, 20);
			this.CleanupDateColumns_Label.TabIndex = 27;
			this.CleanupDateColumns_Label.Text = "Clean up Date Columns";
			// 
			// DateRegex_Label
			// 
			this.DateRegex_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DateRegex_Label.AutoSize = true;
			this.DateRegex_Label.Location = new System.Drawing.Point(96, 616);
			this.DateRegex_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DateRegex_Label.Name = "DateRegex_Label";
			this.DateRegex_Label.Size = new System.Drawing.Size(161, 20);
			this.DateRegex_Label.TabIndex = 26;
			this.DateRegex_Label.Text = "Date Clean up Regex";
			// 
			// UseDateRegex_CheckBox
			// 
			this.UseDateRegex_CheckBox.AutoSize = true;
			this.UseDateRegex_CheckBox.Location = new System.Drawing.Point(263, 585);
			this.UseDateRegex_CheckBox.Name = "UseDateRegex_CheckBox";
			this.UseDateRegex_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.UseDateRegex_CheckBox.TabIndex = 28;
			this.Main_ToolTip.SetToolTip(this.UseDateRegex_CheckBox, "Run the replace regexes to clean up columns set to Date validation");
			this.UseDateRegex_CheckBox.UseVisualStyleBackColor = true;
			// 
			// IntegerReplaceRegexes_TextBox
			// 
			this.IntegerReplaceRegexes_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.IntegerReplaceRegexes_TextBox.Location = new System.Drawing.Point(263, 430);
			this.IntegerReplaceRegexes_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.IntegerReplaceRegexes_TextBox.Name = "IntegerReplaceRegexes_TextBox";
			this.IntegerReplaceRegexes_TextBox.ReadOnly = true;
			this.IntegerReplaceRegexes_TextBox.Size = new System.Drawing.Size(485, 26);
			this.IntegerReplaceRegexes_TextBox.TabIndex = 29;
			// 
			// DecimalReplaceRegexes_TextBox
			// 
			this.DecimalReplaceRegexes_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.DecimalReplaceRegexes_TextBox.Location = new System.Drawing.Point(263, 491);
			this.DecimalReplaceRegexes_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.DecimalReplaceRegexes_TextBox.Name = "DecimalReplaceRegexes_TextBox";
			this.DecimalReplaceRegexes_TextBox.ReadOnly = true;
			this.DecimalReplaceRegexes_TextBox.Size = new System.Drawing.Size(485, 26);
			this.DecimalReplaceRegexes_TextBox.TabIndex = 30;
			// 
			// DateReplaceRegexes_TextBox
			// 
			this.DateReplaceRegexes_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.DateReplaceRegexes_TextBox.Location = new System.Drawing.Point(263, 613);
			this.DateReplaceRegexes_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.DateReplaceRegexes_TextBox.Name = "DateReplaceRegexes_TextBox";
			this.DateReplaceRegexes_TextBox.ReadOnly = true;
			this.DateReplaceRegexes_TextBox.Size = new System.Drawing.Size(485, 26);
			this.DateReplaceRegexes_TextBox.TabIndex = 31;
			// 
			// IntegerRegexBrowse_Button
			// 
			this.IntegerRegexBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.IntegerRegexBrowse_Button.AutoSize = true;
			this.IntegerRegexBrowse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.IntegerRegexBrowse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.IntegerRegexBrowse_Button.Location = new System.Drawing.Point(749, 427);
			this.IntegerRegexBrowse_Button.Margin = new System.Windows.Forms.Padding(0, 1, 3, 3);
			this.IntegerRegexBrowse_Button.MinimumSize = new System.Drawing.Size(25, 25);
			this.IntegerRegexBrowse_Button.Name = "IntegerRegexBrowse_Button";
			this.IntegerRegexBrowse_Button.Size = new System.Drawing.Size(25, 30);
			this.IntegerRegexBrowse_Button.TabIndex = 32;
			this.IntegerRegexBrowse_Button.Text = "…";
			this.Main_ToolTip.SetToolTip(this.IntegerRegexBrowse_Button, "Edit the Integer Clean-up Regex");
			this.IntegerRegexBrowse_Button.UseVisualStyleBackColor = true;
			this.IntegerRegexBrowse_Button.Click += new System.EventHandler(this.IntegerRegexBrowse_Button_Click);
			// 
			// DecimalRegexBrowse_Button
			// 
			this.DecimalRegexBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.DecimalRegexBrowse_Button.AutoSize = true;
			this.DecimalRegexBrowse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.DecimalRegexBrowse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DecimalRegexBrowse_Button.Location = new System.Drawing.Point(749, 488);
			this.DecimalRegexBrowse_Button.Margin = new System.Windows.Forms.Padding(0, 1, 3, 3);
			this.DecimalRegexBrowse_Button.MinimumSize = new System.Drawing.Size(25, 25);
			this.DecimalRegexBrowse_Button.Name = "DecimalRegexBrowse_Button";
			this.DecimalRegexBrowse_Button.Size = new System.Drawing.Size(25, 30);
			this.DecimalRegexBrowse_Button.TabIndex = 33;
			this.DecimalRegexBrowse_Button.Text = "…";
			this.Main_ToolTip.SetToolTip(this.DecimalRegexBrowse_Button, "Edit the Decimal Clean-up Regex");
			this.DecimalRegexBrowse_Button.UseVisualStyleBackColor = true;
			this.DecimalRegexBrowse_Button.Click += new System.EventHandler(this.DecimalRegexBrowse_Button_Click);
			// 
			// DateRegexBrowse_Button
			// 
			this.DateRegexBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.DateRegexBrowse_Button.AutoSize = true;
			this.DateRegexBrowse_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.DateRegexBrowse_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DateRegexBrowse_Button.Location = new System.Drawing.Point(749, 610);
			this.DateRegexBrowse_Button.Margin = new System.Windows.Forms.Padding(0, 1, 3, 3);
			this.DateRegexBrowse_Button.MinimumSize = new System.Drawing.Size(25, 25);
			this.DateRegexBrowse_Button.Name = "DateRegexBrowse_Button";
			this.DateRegexBrowse_Button.Size = new System.Drawing.Size(25, 30);
			this.DateRegexBrowse_Button.TabIndex = 34;
			this.DateRegexBrowse_Button.Text = "…";
			this.Main_ToolTip.SetToolTip(this.DateRegexBrowse_Button, "Edit the Date Clean-up Regex");
			this.DateRegexBrowse_Button.UseVisualStyleBackColor = true;
			this.DateRegexBrowse_Button.Click += new System.EventHandler(this.DateRegexBrowse_Button_Click);
			// 
			// PerformAutoEnhancement_Label
			// 
			this.PerformAutoEnhancement_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.PerformAutoEnhancement_Label.AutoSize = true;
			this.PerformAutoEnhancement_Label.Location = new System.Drawing.Point(49, 95);
			this.PerformAutoEnhancement_Label.Margin = new System.Windows.Forms.Padding(3);
			this.PerformAutoEnhancement_Label.Name = "PerformAutoEnhancement_Label";
			this.PerformAutoEnhancement_Label.Size = new System.Drawing.Size(208, 20);
			this.PerformAutoEnhancement_Label.TabIndex = 0;
			this.PerformAutoEnhancement_Label.Text = "Perform Auto-Enhancement";
			// 
			// View_TabPage
			// 
			this.View_TabPage.Controls.Add(this.View_TableLayoutPanel);
			this.View_TabPage.Location = new System.Drawing.Point(4, 29);
			this.View_TabPage.Name = "View_TabPage";
			this.View_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.View_TabPage.Size = new System.Drawing.Size(783, 665);
			this.View_TabPage.TabIndex = 5;
			this.View_TabPage.Text = "View";
			this.View_TabPage.UseVisualStyleBackColor = true;
			// 
			// View_TableLayoutPanel
			// 
			this.View_TableLayoutPanel.ColumnCount = 3;
			this.View_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.View_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.View_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.View_TableLayoutPanel.Controls.Add(this.HighlightHighConfOcr_CheckBox, 1, 7);
			this.View_TableLayoutPanel.Controls.Add(this.HighlightHighConfOcr_Label, 0, 7);
			this.View_TableLayoutPanel.Controls.Add(this.WrapLongColumnText_Label, 0, 2);
			this.View_TableLayoutPanel.Controls.Add(this.WrapLongColumnText_CheckBox, 1, 2);
			this.View_TableLayoutPanel.Controls.Add(this.MaxColumnChars_UpDown, 1, 1);
			this.View_TableLayoutPanel.Controls.Add(this.MaxColumnChars_Label, 0, 1);
			this.View_TableLayoutPanel.Controls.Add(this.DataFontScale_Label, 0, 0);
			this.View_TableLayoutPanel.Controls.Add(this.DataFont_ScaleUpDown, 1, 0);
			this.View_TableLayoutPanel.Controls.Add(this.ShowTotals_Label, 0, 3);
			this.View_TableLayoutPanel.Controls.Add(this.ShowChecks_Label, 0, 4);
			this.View_TableLayoutPanel.Controls.Add(this.ShowDifferences_Label, 0, 5);
			this.View_TableLayoutPanel.Controls.Add(this.ShowOutputTo_Label, 0, 6);
			this.View_TableLayoutPanel.Controls.Add(this.ShowTotals_CheckBox, 1, 3);
			this.View_TableLayoutPanel.Controls.Add(this.ShowChecks_CheckBox, 1, 4);
			this.View_TableLayoutPanel.Controls.Add(this.ShowDifferences_CheckBox, 1, 5);
			this.View_TableLayoutPanel.Controls.Add(this.ShowOutputTo_CheckBox, 1, 6);
			this.View_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.View_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
			this.View_TableLayoutPanel.Name = "View_TableLayoutPanel";
			this.View_TableLayoutPanel.RowCount = 8;
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.View_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.View_TableLayoutPanel.Size = new System.Drawing.Size(777, 659);
			this.View_TableLayoutPanel.TabIndex = 2;
			// 
			// HighlightHighConfOcr_CheckBox
			// 
			this.HighlightHighConfOcr_CheckBox.AutoSize = true;
			this.HighlightHighConfOcr_CheckBox.Location = new System.Drawing.Point(291, 202);
			this.HighlightHighConfOcr_CheckBox.Name = "HighlightHighConfOcr_CheckBox";
			this.HighlightHighConfOcr_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.HighlightHighConfOcr_CheckBox.TabIndex = 8;
			this.Main_ToolTip.SetToolTip(this.HighlightHighConfOcr_CheckBox, "Highlight high confidence OCR grid results (useful for highlighting found charac" +
        "ters when testing)");
			this.HighlightHighConfOcr_CheckBox.UseVisualStyleBackColor = true;
			// 
			// HighlightHighConfOcr_Label
			// 
			this.HighlightHighConfOcr_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.HighlightHighConfOcr_Label.AutoSize = true;
			this.HighlightHighConfOcr_Label.Location = new System.Drawing.Point(53, 202);
			this.HighlightHighConfOcr_Label.Margin = new System.Windows.Forms.Padding(3);
			this.HighlightHighConfOcr_Label.Name = "HighlightHighConfOcr_Label";
			this.HighlightHighConfOcr_Label.Size = new System.Drawing.Size(232, 20);
			this.HighlightHighConfOcr_Label.TabIndex = 7;
			this.HighlightHighConfOcr_Label.Text = "Highlight High Confidence OCR";
			this.Main_ToolTip.SetToolTip(this.HighlightHighConfOcr_Label, "Allow creating new input document templates during processing");
			// 
			// WrapLongColumnText_Label
			// 
			this.WrapLongColumnText_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.WrapLongColumnText_Label.AutoSize = true;
			this.WrapLongColumnText_Label.Location = new System.Drawing.Point(106, 67);
			this.WrapLongColumnText_Label.Margin = new System.Windows.Forms.Padding(3);
			this.WrapLongColumnText_Label.Name = "WrapLongColumnText_Label";
			this.WrapLongColumnText_Label.Size = new System.Drawing.Size(179, 20);
			this.WrapLongColumnText_Label.TabIndex = 0;
			this.WrapLongColumnText_Label.Text = "Wrap Long Column Text";
			// 
			// WrapLongColumnText_CheckBox
			// 
			this.WrapLongColumnText_CheckBox.AutoSize = true;
			this.WrapLongColumnText_CheckBox.Location = new System.Drawing.Point(291, 67);
			this.WrapLongColumnText_CheckBox.Name = "WrapLongColumnText_CheckBox";
			this.WrapLongColumnText_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.WrapLongColumnText_CheckBox.TabIndex = 1;
			this.Main_ToolTip.SetToolTip(this.WrapLongColumnText_CheckBox, "Set to wrap the text on columns when not all the text fits into the available wi" +
        "dth");
			this.WrapLongColumnText_CheckBox.UseVisualStyleBackColor = true;
			// 
			// MaxColumnChars_UpDown
			// 
			this.MaxColumnChars_UpDown.AutoSize = true;
			this.MaxColumnChars_UpDown.Location = new System.Drawing.Point(291, 35);
			this.MaxColumnChars_UpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.MaxColumnChars_UpDown.MinimumSize = new System.Drawing.Size(60, 0);
			this.MaxColumnChars_UpDown.Name = "MaxColumnChars_UpDown";
			this.MaxColumnChars_UpDown.Size = new System.Drawing.Size(60, 26);
			this.MaxColumnChars_UpDown.TabIndex = 11;
			this.Main_ToolTip.SetToolTip(this.MaxColumnChars_UpDown, "Restricts data columns to a width that will display approximately this many char" +
        "acters (set to 0 characters for no restriction on column width)");
			// 
			// MaxColumnChars_Label
			// 
			this.MaxColumnChars_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MaxColumnChars_Label.AutoSize = true;
			this.MaxColumnChars_Label.Location = new System.Drawing.Point(3, 35);
			this.MaxColumnChars_Label.Margin = new System.Windows.Forms.Padding(3);
			this.MaxColumnChars_Label.Name = "MaxColumnChars_Label";
			this.MaxColumnChars_Label.Size = new System.Drawing.Size(282, 20);
			this.MaxColumnChars_Label.TabIndex = 10;
			this.MaxColumnChars_Label.Text = "Maximum Column Characters (approx.)";
			// 
			// DataFontScale_Label
			// 
			this.DataFontScale_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.DataFontScale_Label.AutoSize = true;
			this.DataFontScale_Label.Location = new System.Drawing.Point(98, 3);
			this.DataFontScale_Label.Margin = new System.Windows.Forms.Padding(3);
			this.DataFontScale_Label.Name = "DataFontScale_Label";
			this.DataFontScale_Label.Size = new System.Drawing.Size(187, 20);
			this.DataFontScale_Label.TabIndex = 13;
			this.DataFontScale_Label.Text = "Data Grid Font Scale (%)";
			// 
			// DataFont_ScaleUpDown
			// 
			this.DataFont_ScaleUpDown.AutoSize = true;
			this.DataFont_ScaleUpDown.Location = new System.Drawing.Point(291, 3);
			this.DataFont_ScaleUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.DataFont_ScaleUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.DataFont_ScaleUpDown.MinimumSize = new System.Drawing.Size(60, 0);
			this.DataFont_ScaleUpDown.Name = "DataFont_ScaleUpDown";
			this.DataFont_ScaleUpDown.Size = new System.Drawing.Size(60, 26);
			this.DataFont_ScaleUpDown.TabIndex = 14;
			this.Main_ToolTip.SetToolTip(this.DataFont_ScaleUpDown, "Sets the scale of the text used for the grid results");
			this.DataFont_ScaleUpDown.Value = new decimal(new int[] {
            133,
            0,
            0,
            0});
			// 
			// ShowTotals_Label
			// 
			this.ShowTotals_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowTotals_Label.AutoSize = true;
			this.ShowTotals_Label.Location = new System.Drawing.Point(131, 94);
			this.ShowTotals_Label.Margin = new System.Windows.Forms.Padding(3);
			this.ShowTotals_Label.Name = "ShowTotals_Label";
			this.ShowTotals_Label.Size = new System.Drawing.Size(154, 20);
			this.ShowTotals_Label.TabIndex = 15;
			this.ShowTotals_Label.Text = "Show Column Totals";
			// 
			// ShowChecks_Label
			// 
			this.ShowChecks_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowChecks_Label.AutoSize = true;
			this.ShowChecks_Label.Location = new System.Drawing.Point(82, 121);
			this.ShowChecks_Label.Margin = new System.Windows.Forms.Padding(3);
			this.ShowChecks_Label.Name = "ShowChecks_Label";
			this.ShowChecks_Label.Size = new System.Drawing.Size(203, 20);
			this.ShowChecks_Label.TabIndex = 16;
			this.ShowChecks_Label.Text = "Show Column Check Totals";
			// 
			// ShowDifferences_Label
			// 
			this.ShowDifferences_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowDifferences_Label.AutoSize = true;
			this.ShowDifferences_Label.Location = new System.Drawing.Point(44, 148);
			this.ShowDifferences_Label.Margin = new System.Windows.Forms.Padding(3);
			this.ShowDifferences_Label.Name = "ShowDifferences_Label";
			this.ShowDifferences_Label.Size = new System.Drawing.Size(241, 20);
			this.ShowDifferences_Label.TabIndex = 17;
			this.ShowDifferences_Label.Text = "Show Difference Between Totals";
			// 
			// ShowOutputTo_Label
			// 
			this.ShowOutputTo_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ShowOutputTo_Label.AutoSize = true;
			this.ShowOutputTo_Label.Location = new System.Drawing.Point(95, 175);
			this.ShowOutputTo_Label.Margin = new System.Windows.Forms.Padding(3);
			this.ShowOutputTo_Label.Name = "ShowOutputTo_Label";
			this.ShowOutputTo_Label.Size = new System.Drawing.Size(190, 20);
			this.ShowOutputTo_Label.TabIndex = 18;
			this.ShowOutputTo_Label.Text = "Show Output To Columns";
			// 
			// ShowTotals_CheckBox
			// 
			this.ShowTotals_CheckBox.AutoSize = true;
			this.ShowTotals_CheckBox.Location = new System.Drawing.Point(291, 94);
			this.ShowTotals_CheckBox.Name = "ShowTotals_CheckBox";
			this.ShowTotals_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.ShowTotals_CheckBox.TabIndex = 19;
			this.Main_ToolTip.SetToolTip(this.ShowTotals_CheckBox, "Set to wrap the text on columns when not all the text fits into the available wi" +
        "dth");
			this.ShowTotals_CheckBox.UseVisualStyleBackColor = true;
			// 
			// ShowChecks_CheckBox
			// 
			this.ShowChecks_CheckBox.AutoSize = true;
			this.ShowChecks_CheckBox.Location = new System.Drawing.Point(291, 121);
			this.ShowChecks_CheckBox.Name = "ShowChecks_CheckBox";
			this.ShowChecks_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.ShowChecks_CheckBox.TabIndex = 20;
			this.Main_ToolTip.SetToolTip(this.ShowChecks_CheckBox, "Set to wrap the text on columns when not all the text fits into the available wi" +
        "dth");
			this.ShowChecks_CheckBox.UseVisualStyleBackColor = true;
			// 
			// ShowDifferences_CheckBox
			// 
			this.ShowDifferences_CheckBox.AutoSize = true;
			this.ShowDifferences_CheckBox.Location = new System.Drawing.Point(291, 148);
			this.ShowDifferences_CheckBox.Name = "ShowDifferences_CheckBox";
			this.ShowDifferences_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.ShowDifferences_CheckBox.TabIndex = 21;
			this.Main_ToolTip.SetToolTip(this.ShowDifferences_CheckBox, "Set to wrap the text on columns when not all the text fits into the available wi" +
        "dth");
			this.ShowDifferences_CheckBox.UseVisualStyleBackColor = true;
			// 
			// ShowOutputTo_CheckBox
			// 
			this.ShowOutputTo_CheckBox.AutoSize = true;
			this.ShowOutputTo_CheckBox.Location = new System.Drawing.Point(291, 175);
			this.ShowOutputTo_CheckBox.Name = "ShowOutputTo_CheckBox";
			this.ShowOutputTo_CheckBox.Size = new System.Drawing.Size(22, 21);
			this.ShowOutputTo_CheckBox.TabIndex = 22;
			this.Main_ToolTip.SetToolTip(this.ShowOutputTo_CheckBox, "Set to wrap the text on columns when not all the text fits into the available wi" +
        "dth");
			this.ShowOutputTo_CheckBox.UseVisualStyleBackColor = true;
			// 
			// Output_TabPage
			// 
			this.Output_TabPage.Controls.Add(this.GridOutput_TableLayoutPanel);
			this.Output_TabPage.Location = new System.Drawing.Point(4, 29);
			this.Output_TabPage.Name = "Output_TabPage";
			this.Output_TabPage.Padding = new System.Windows.Forms.Padding(3);
			this.Output_TabPage.Size = new System.Drawing.Size(783, 665);
			this.Output_TabPage.TabIndex = 6;
			this.Output_TabPage.Text = "Output";
			this.Output_TabPage.UseVisualStyleBackColor = true;
			// 
			// GridOutput_TableLayoutPanel
			// 
			this.GridOutput_TableLayoutPanel.AutoSize = true;
			this.GridOutput_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.GridOutput_TableLayoutPanel.ColumnCount = 3;
			this.GridOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.GridOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.GridOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.GridOutput_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridFileName_TextBox, 1, 4);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridFileName_Label, 0, 4);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridRowDelimiter_TextBox, 1, 1);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridColumnDelimiter_Label, 0, 0);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridRowDelimiter_Label, 0, 1);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridColumnDelimiter_TextBox, 1, 0);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridOutputHeaders_CheckBox, 0, 2);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridToSeparateOutputFile_CheckBox, 0, 3);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridSeparateOutputPath_Label, 0, 5);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridSeparateOutputPath_TextBox, 1, 5);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridSeparateOutputPathBrowse_Button, 2, 5);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridRowsOnNewLine_CheckBox, 0, 6);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridRemoveOutputRowDelimiters_CheckBox, 0, 7);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.GridOutputFormat_ComboBox, 1, 3);
			this.GridOutput_TableLayoutPanel.Controls.Add(this.QuoteOutput_CheckBox, 0, 8);
			this.GridOutput_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.GridOutput_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
			this.GridOutput_TableLayoutPanel.Name = "GridOutput_TableLayoutPanel";
			this.GridOutput_TableLayoutPanel.RowCount = 10;
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.GridOutput_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.GridOutput_TableLayoutPanel.Size = new System.Drawing.Size(777, 659);
			this.GridOutput_TableLayoutPanel.TabIndex = 1;
			// 
			// GridFileName_TextBox
			// 
			this.GridFileName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.GridFileName_TextBox.Enabled = false;
			this.GridFileName_TextBox.Location = new System.Drawing.Point(266, 131);
			this.GridFileName_TextBox.Name = "GridFileName_TextBox";
			this.GridFileName_TextBox.Size = new System.Drawing.Size(472, 26);
			this.GridFileName_TextBox.TabIndex = 14;
			this.Main_ToolTip.SetToolTip(this.GridFileName_TextBox, "Specify an alternate file name for this grid");
			// 
			// GridFileName_Label
			// 
			this.GridFileName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridFileName_Label.AutoSize = true;
			this.GridFileName_Label.Enabled = false;
			this.GridFileName_Label.Location = new System.Drawing.Point(30, 134);
			this.GridFileName_Label.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
			this.GridFileName_Label.Name = "GridFileName_Label";
			this.GridFileName_Label.Size = new System.Drawing.Size(84, 20);
			this.GridFileName_Label.TabIndex = 13;
			this.GridFileName_Label.Text = "File Name:";
			// 
			// GridRowDelimiter_TextBox
			// 
			this.GridRowDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridRowDelimiter_TextBox.Location = new System.Drawing.Point(266, 35);
			this.GridRowDelimiter_TextBox.Name = "GridRowDelimiter_TextBox";
			this.GridRowDelimiter_TextBox.Size = new System.Drawing.Size(36, 26);
			this.GridRowDelimiter_TextBox.TabIndex = 3;
			this.GridRowDelimiter_TextBox.Text = "~";
			this.GridRowDelimiter_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Main_ToolTip.SetToolTip(this.GridRowDelimiter_TextBox, "Delimiter used to separate rows in the output file");
			// 
			// GridColumnDelimiter_Label
			// 
			this.GridColumnDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridColumnDelimiter_Label.AutoSize = true;
			this.GridColumnDelimiter_Label.Location = new System.Drawing.Point(3, 6);
			this.GridColumnDelimiter_Label.Name = "GridColumnDelimiter_Label";
			this.GridColumnDelimiter_Label.Size = new System.Drawing.Size(133, 20);
			this.GridColumnDelimiter_Label.TabIndex = 0;
			this.GridColumnDelimiter_Label.Text = "Column Delimiter:";
			// 
			// GridRowDelimiter_Label
			// 
			this.GridRowDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridRowDelimiter_Label.AutoSize = true;
			this.GridRowDelimiter_Label.Location = new System.Drawing.Point(3, 38);
			this.GridRowDelimiter_Label.Name = "GridRowDelimiter_Label";
			this.GridRowDelimiter_Label.Size = new System.Drawing.Size(111, 20);
			this.GridRowDelimiter_Label.TabIndex = 1;
			this.GridRowDelimiter_Label.Text = "Row Delimiter:";
			// 
			// GridColumnDelimiter_TextBox
			// 
			this.GridColumnDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridColumnDelimiter_TextBox.Location = new System.Drawing.Point(266, 3);
			this.GridColumnDelimiter_TextBox.Name = "GridColumnDelimiter_TextBox";
			this.GridColumnDelimiter_TextBox.Size = new System.Drawing.Size(36, 26);
			this.GridColumnDelimiter_TextBox.TabIndex = 2;
			this.GridColumnDelimiter_TextBox.Text = ",";
			this.GridColumnDelimiter_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.Main_ToolTip.SetToolTip(this.GridColumnDelimiter_TextBox, "The delimiter used to separate column data in the output file");
			// 
			// GridOutputHeaders_CheckBox
			// 
			this.GridOutputHeaders_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridOutputHeaders_CheckBox.AutoSize = true;
			this.GridOutputHeaders_CheckBox.Location = new System.Drawing.Point(3, 67);
			this.GridOutputHeaders_CheckBox.Name = "GridOutputHeaders_CheckBox";
			this.GridOutputHeaders_CheckBox.Size = new System.Drawing.Size(149, 24);
			this.GridOutputHeaders_CheckBox.TabIndex = 4;
			this.GridOutputHeaders_CheckBox.Text = "Output Headers";
			this.Main_ToolTip.SetToolTip(this.GridOutputHeaders_CheckBox, "Inlcude the grid header names in the output results");
			this.GridOutputHeaders_CheckBox.UseVisualStyleBackColor = true;
			// 
			// GridToSeparateOutputFile_CheckBox
			// 
			this.GridToSeparateOutputFile_CheckBox.AutoSize = true;
			this.GridToSeparateOutputFile_CheckBox.Location = new System.Drawing.Point(3, 97);
			this.GridToSeparateOutputFile_CheckBox.Name = "GridToSeparateOutputFile_CheckBox";
			this.GridToSeparateOutputFile_CheckBox.Size = new System.Drawing.Size(239, 24);
			this.GridToSeparateOutputFile_CheckBox.TabIndex = 5;
			this.GridToSeparateOutputFile_CheckBox.Text = "Grid To Separate Output File";
			this.Main_ToolTip.SetToolTip(this.GridToSeparateOutputFile_CheckBox, "Remove the grid results from the standard output file and place them into a sepa" +
        "rate file");
			this.GridToSeparateOutputFile_CheckBox.UseVisualStyleBackColor = true;
			this.GridToSeparateOutputFile_CheckBox.CheckedChanged += new System.EventHandler(this.GridToSeparateOutputFile_CheckBox_CheckedChanged);
			// 
			// GridSeparateOutputPath_Label
			// 
			this.GridSeparateOutputPath_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridSeparateOutputPath_Label.AutoSize = true;
			this.GridSeparateOutputPath_Label.Enabled = false;
			this.GridSeparateOutputPath_Label.Location = new System.Drawing.Point(30, 166);
			this.GridSeparateOutputPath_Label.Margin = new System.Windows.Forms.Padding(30, 0, 3, 0);
			this.GridSeparateOutputPath_Label.Name = "GridSeparateOutputPath_Label";
			this.GridSeparateOutputPath_Label.Size = new System.Drawing.Size(181, 20);
			this.GridSeparateOutputPath_Label.TabIndex = 6;
			this.GridSeparateOutputPath_Label.Text = "Separate Output Folder:";
			// 
			// GridSeparateOutputPath_TextBox
			// 
			this.GridSeparateOutputPath_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.GridSeparateOutputPath_TextBox.Enabled = false;
			this.GridSeparateOutputPath_TextBox.Location = new System.Drawing.Point(266, 163);
			this.GridSeparateOutputPath_TextBox.Name = "GridSeparateOutputPath_TextBox";
			this.GridSeparateOutputPath_TextBox.Size = new System.Drawing.Size(472, 26);
			this.GridSeparateOutputPath_TextBox.TabIndex = 7;
			this.Main_ToolTip.SetToolTip(this.GridSeparateOutputPath_TextBox, "Specify an alternate path for the grid results file to be created in. Leave blan" +
        "k to send to the job output folder.");
			// 
			// GridSeparateOutputPathBrowse_Button
			// 
			this.GridSeparateOutputPathBrowse_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.GridSeparateOutputPathBrowse_Button.Location = new System.Drawing.Point(744, 165);
			this.GridSeparateOutputPathBrowse_Button.Name = "GridSeparateOutputPathBrowse_Button";
			this.GridSeparateOutputPathBrowse_Button.Size = new System.Drawing.Size(30, 21);
			this.GridSeparateOutputPathBrowse_Button.TabIndex = 8;
			this.GridSeparateOutputPathBrowse_Button.Text = "...";
			this.Main_ToolTip.SetToolTip(this.GridSeparateOutputPathBrowse_Button, "Select an alternate destiation for the grid results file. Leave this field blank" +
        " to use the default job output folder.");
			this.GridSeparateOutputPathBrowse_Button.UseVisualStyleBackColor = true;
			this.GridSeparateOutputPathBrowse_Button.Click += new System.EventHandler(this.GridSeparateOutputPathBrowse_Button_Click);
			// 
			// GridRowsOnNewLine_CheckBox
			// 
			this.GridRowsOnNewLine_CheckBox.AutoSize = true;
			this.GridRowsOnNewLine_CheckBox.Location = new System.Drawing.Point(3, 195);
			this.GridRowsOnNewLine_CheckBox.Name = "GridRowsOnNewLine_CheckBox";
			this.GridRowsOnNewLine_CheckBox.Size = new System.Drawing.Size(169, 24);
			this.GridRowsOnNewLine_CheckBox.TabIndex = 9;
			this.GridRowsOnNewLine_CheckBox.Text = "Rows On New Line";
			this.Main_ToolTip.SetToolTip(this.GridRowsOnNewLine_CheckBox, "Each row will appear on its own line in the output file");
			this.GridRowsOnNewLine_CheckBox.UseVisualStyleBackColor = true;
			// 
			// GridRemoveOutputRowDelimiters_CheckBox
			// 
			this.GridRemoveOutputRowDelimiters_CheckBox.AutoSize = true;
			this.GridRemoveOutputRowDelimiters_CheckBox.Location = new System.Drawing.Point(3, 225);
			this.GridRemoveOutputRowDelimiters_CheckBox.Name = "GridRemoveOutputRowDelimiters_CheckBox";
			this.GridRemoveOutputRowDelimiters_CheckBox.Size = new System.Drawing.Size(257, 24);
			this.GridRemoveOutputRowDelimiters_CheckBox.TabIndex = 10;
			this.GridRemoveOutputRowDelimiters_CheckBox.Text = "Remove Output Row Delimiters";
			this.Main_ToolTip.SetToolTip(this.GridRemoveOutputRowDelimiters_CheckBox, "Remove the row delimiter after processing so it doesn\'t appear in the output file" +
        "");
			this.GridRemoveOutputRowDelimiters_CheckBox.UseVisualStyleBackColor = true;
			// 
			// GridOutputFormat_ComboBox
			// 
			this.GridOutputFormat_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.GridOutputFormat_ComboBox.FormattingEnabled = true;
			this.GridOutputFormat_ComboBox.Location = new System.Drawing.Point(266, 97);
			this.GridOutputFormat_ComboBox.Name = "GridOutputFormat_ComboBox";
			this.GridOutputFormat_ComboBox.Size = new System.Drawing.Size(140, 28);
			this.GridOutputFormat_ComboBox.TabIndex = 11;
			this.GridOutputFormat_ComboBox.SelectedIndexChanged += new System.EventHandler(this.GridOutputFormat_ComboBox_SelectedIndexChanged);
			// 
			// QuoteOutput_CheckBox
			// 
			this.QuoteOutput_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.QuoteOutput_CheckBox.AutoSize = true;
			this.QuoteOutput_CheckBox.Location = new System.Drawing.Point(3, 255);
			this.QuoteOutput_CheckBox.Name = "QuoteOutput_CheckBox";
			this.QuoteOutput_CheckBox.Size = new System.Drawing.Size(132, 24);
			this.QuoteOutput_CheckBox.TabIndex = 12;
			this.QuoteOutput_CheckBox.Text = "Quote Output";
			this.Main_ToolTip.SetToolTip(this.QuoteOutput_CheckBox, "Surround the value of each cell with quotes during output");
			this.QuoteOutput_CheckBox.UseVisualStyleBackColor = true;
			// 
			// Main_ToolTip
			// 
			this.Main_ToolTip.ToolTipTitle = "The number of blank lines that indicate the bottom of the grid (as opposed to sp" +
    "acing between line data)";
			// 
			// Arrow_ImageList
			// 
			this.Arrow_ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.Arrow_ImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.Arrow_ImageList.TransparentColor = System.Drawing.Color.White;
			// 
			// GridColumns_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(799, 774);
			this.Controls.Add(this.Grid_TabControl);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(800, 830);
			this.Name = "GridColumns_Form";
			this.Text = "Grid Advanced Settings";
			this.Shown += new System.EventHandler(this.GridColumns_Form_Shown);
			this.Input_TableLayout.ResumeLayout(false);
			this.Input_TableLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.InputDocumentWhitespace_UpDown)).EndInit();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.InputColumns_DataGridView)).EndInit();
			this.flowLayoutPanel6.ResumeLayout(false);
			this.flowLayoutPanel6.PerformLayout();
			this.flowLayoutPanel8.ResumeLayout(false);
			this.flowLayoutPanel8.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxRows_UpDown)).EndInit();
			this.SkipPages_LayoutPanel.ResumeLayout(false);
			this.SkipPages_LayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.SkipStartPages_UpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SkipEndPages_UpDown)).EndInit();
			this.GridSource_FlowLayoutPanel.ResumeLayout(false);
			this.GridSource_FlowLayoutPanel.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.Grid_TabControl.ResumeLayout(false);
			this.InputDocuments_TabPage.ResumeLayout(false);
			this.InputDocuments_TabPage.PerformLayout();
			this.OutputDocuments_TabPage.ResumeLayout(false);
			this.OutputDocuments_TabPage.PerformLayout();
			this.Output_TableLayout.ResumeLayout(false);
			this.Output_TableLayout.PerformLayout();
			this.flowLayoutPanel5.ResumeLayout(false);
			this.flowLayoutPanel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.OutputColumns_DataGridView)).EndInit();
			this.flowLayoutPanel7.ResumeLayout(false);
			this.flowLayoutPanel7.PerformLayout();
			this.Location_TabPage.ResumeLayout(false);
			this.Location_LayoutPanel.ResumeLayout(false);
			this.Location_LayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.Whitespace_UpDown)).EndInit();
			this.Processing_TabPage.ResumeLayout(false);
			this.Processing_LayoutPanel.ResumeLayout(false);
			this.Processing_LayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxPageCount_UpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.MinPageCount_UpDown)).EndInit();
			this.View_TabPage.ResumeLayout(false);
			this.View_TableLayoutPanel.ResumeLayout(false);
			this.View_TableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.MaxColumnChars_UpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DataFont_ScaleUpDown)).EndInit();
			this.Output_TabPage.ResumeLayout(false);
			this.Output_TabPage.PerformLayout();
			this.GridOutput_TableLayoutPanel.ResumeLayout(false);
			this.GridOutput_TableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
    }
}
