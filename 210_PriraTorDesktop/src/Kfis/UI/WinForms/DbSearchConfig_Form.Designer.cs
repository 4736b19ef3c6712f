namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class DbSearchConfig_Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbSearchConfig_Form));
            this.SearchOptions_GroupBox = new System.Windows.Forms.GroupBox();
            this.SearchOptions_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.MoveDown_Button = new System.Windows.Forms.Button();
            this.Columns_DataGridView = new System.Windows.Forms.DataGridView();
            this.MoveUp_Button = new System.Windows.Forms.Button();
            this.SearchTitle_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SearchTitle_Label = new System.Windows.Forms.Label();
            this.SearchTitle_TextBox = new System.Windows.Forms.TextBox();
            this.Requery_Button = new System.Windows.Forms.Button();
            this.MaxQueryRows_Label = new System.Windows.Forms.Label();
            this.MaxQueryRows_TextBox = new System.Windows.Forms.TextBox();
            this.ColumnDelimiter_Label = new System.Windows.Forms.Label();
            this.ColumnDelimiter_TextBox = new System.Windows.Forms.TextBox();
            this.DateDelimiter_TextBox = new System.Windows.Forms.TextBox();
            this.DateDelimiter_Label = new System.Windows.Forms.Label();
            this.RowDelimiter_Label = new System.Windows.Forms.Label();
            this.RowDelimiter_TextBox = new System.Windows.Forms.TextBox();
            this.HideSearchCriteria_CheckBox = new System.Windows.Forms.CheckBox();
            this.AllowMultiSelect_CheckBox = new System.Windows.Forms.CheckBox();
            this.ResultsInDisplayOrder_CheckBox = new System.Windows.Forms.CheckBox();
            this.AllowEditCellValues_CheckBox = new System.Windows.Forms.CheckBox();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Test_Button = new System.Windows.Forms.Button();
            this.Print_Button = new System.Windows.Forms.Button();
            this.DBSearchConfig_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Case_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.databaseDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ignoreCaseUsingUpperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ignoreCaseUsingLowerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userInputToUpperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userInputToLowerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.HideLocked_CheckBox = new System.Windows.Forms.CheckBox();
            this.SearchOptions_GroupBox.SuspendLayout();
            this.SearchOptions_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Columns_DataGridView)).BeginInit();
            this.SearchTitle_FlowLayoutPanel.SuspendLayout();
            this.Case_ContextMenuStrip.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SearchOptions_GroupBox
            // 
            this.SearchOptions_GroupBox.Controls.Add(this.SearchOptions_TableLayoutPanel);
            this.SearchOptions_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchOptions_GroupBox.Location = new System.Drawing.Point(3, 3);
            this.SearchOptions_GroupBox.Name = "SearchOptions_GroupBox";
            this.SearchOptions_GroupBox.Size = new System.Drawing.Size(1032, 420);
            this.SearchOptions_GroupBox.TabIndex = 0;
            this.SearchOptions_GroupBox.TabStop = false;
            this.SearchOptions_GroupBox.Text = "Search Options";
            // 
            // SearchOptions_TableLayoutPanel
            // 
            this.SearchOptions_TableLayoutPanel.AutoSize = true;
            this.SearchOptions_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SearchOptions_TableLayoutPanel.ColumnCount = 9;
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.SearchOptions_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.MoveDown_Button, 0, 2);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.Columns_DataGridView, 1, 1);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.MoveUp_Button, 0, 1);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.SearchTitle_FlowLayoutPanel, 0, 0);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.MaxQueryRows_Label, 1, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.MaxQueryRows_TextBox, 2, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.ColumnDelimiter_Label, 3, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.ColumnDelimiter_TextBox, 4, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.DateDelimiter_TextBox, 8, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.DateDelimiter_Label, 7, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.RowDelimiter_Label, 5, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.RowDelimiter_TextBox, 6, 3);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.HideSearchCriteria_CheckBox, 1, 5);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.AllowMultiSelect_CheckBox, 5, 5);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.ResultsInDisplayOrder_CheckBox, 1, 6);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.AllowEditCellValues_CheckBox, 5, 6);
            this.SearchOptions_TableLayoutPanel.Controls.Add(this.HideLocked_CheckBox, 7, 5);
            this.SearchOptions_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchOptions_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.SearchOptions_TableLayoutPanel.Name = "SearchOptions_TableLayoutPanel";
            this.SearchOptions_TableLayoutPanel.RowCount = 7;
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SearchOptions_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.SearchOptions_TableLayoutPanel.Size = new System.Drawing.Size(1026, 400);
            this.SearchOptions_TableLayoutPanel.TabIndex = 0;
            // 
            // MoveDown_Button
            // 
            this.MoveDown_Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.MoveDown_Button.AutoSize = true;
            this.MoveDown_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MoveDown_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowDown16;
            this.MoveDown_Button.Location = new System.Drawing.Point(3, 185);
            this.MoveDown_Button.MinimumSize = new System.Drawing.Size(30, 30);
            this.MoveDown_Button.Name = "MoveDown_Button";
            this.MoveDown_Button.Size = new System.Drawing.Size(30, 30);
            this.MoveDown_Button.TabIndex = 2;
            this.MoveDown_Button.UseVisualStyleBackColor = true;
            this.MoveDown_Button.Click += new System.EventHandler(this.MoveDown_Button_Click);
            // 
            // Columns_DataGridView
            // 
            this.Columns_DataGridView.AllowUserToAddRows = false;
            this.Columns_DataGridView.AllowUserToDeleteRows = false;
            this.Columns_DataGridView.AllowUserToResizeRows = false;
            this.Columns_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.Columns_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.Columns_DataGridView, 8);
            this.Columns_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Columns_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.Columns_DataGridView.Location = new System.Drawing.Point(39, 45);
            this.Columns_DataGridView.Name = "Columns_DataGridView";
            this.SearchOptions_TableLayoutPanel.SetRowSpan(this.Columns_DataGridView, 2);
            this.Columns_DataGridView.Size = new System.Drawing.Size(984, 274);
            this.Columns_DataGridView.TabIndex = 3;
            this.Columns_DataGridView.Sorted += new System.EventHandler(this.Columns_DataGridView_Sorted);
            // 
            // MoveUp_Button
            // 
            this.MoveUp_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.MoveUp_Button.AutoSize = true;
            this.MoveUp_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MoveUp_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowUp16;
            this.MoveUp_Button.Location = new System.Drawing.Point(3, 149);
            this.MoveUp_Button.MinimumSize = new System.Drawing.Size(30, 30);
            this.MoveUp_Button.Name = "MoveUp_Button";
            this.MoveUp_Button.Size = new System.Drawing.Size(30, 30);
            this.MoveUp_Button.TabIndex = 1;
            this.MoveUp_Button.UseVisualStyleBackColor = true;
            this.MoveUp_Button.Click += new System.EventHandler(this.MoveUp_Button_Click);
            // 
            // SearchTitle_FlowLayoutPanel
            // 
            this.SearchTitle_FlowLayoutPanel.AutoSize = true;
            this.SearchTitle_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.SearchTitle_FlowLayoutPanel, 9);
            this.SearchTitle_FlowLayoutPanel.Controls.Add(this.SearchTitle_Label);
            this.SearchTitle_FlowLayoutPanel.Controls.Add(this.SearchTitle_TextBox);
            this.SearchTitle_FlowLayoutPanel.Controls.Add(this.Requery_Button);
            this.SearchTitle_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchTitle_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.SearchTitle_FlowLayoutPanel.Name = "SearchTitle_FlowLayoutPanel";
            this.SearchTitle_FlowLayoutPanel.Size = new System.Drawing.Size(1020, 36);
            this.SearchTitle_FlowLayoutPanel.TabIndex = 0;
            // 
            // SearchTitle_Label
            // 
            this.SearchTitle_Label.AutoSize = true;
            this.SearchTitle_Label.Location = new System.Drawing.Point(3, 5);
            this.SearchTitle_Label.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.SearchTitle_Label.Name = "SearchTitle_Label";
            this.SearchTitle_Label.Size = new System.Drawing.Size(75, 15);
            this.SearchTitle_Label.TabIndex = 0;
            this.SearchTitle_Label.Text = "Search Title:";
            // 
            // SearchTitle_TextBox
            // 
            this.SearchTitle_TextBox.Location = new System.Drawing.Point(84, 5);
            this.SearchTitle_TextBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.SearchTitle_TextBox.Name = "SearchTitle_TextBox";
            this.SearchTitle_TextBox.Size = new System.Drawing.Size(623, 21);
            this.SearchTitle_TextBox.TabIndex = 1;
            this.DBSearchConfig_ToolTip.SetToolTip(this.SearchTitle_TextBox, "Enter a name for this Search");
            // 
            // Requery_Button
            // 
            this.Requery_Button.AutoSize = true;
            this.Requery_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Requery_Button.Location = new System.Drawing.Point(745, 3);
            this.Requery_Button.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
            this.Requery_Button.MinimumSize = new System.Drawing.Size(0, 30);
            this.Requery_Button.Name = "Requery_Button";
            this.Requery_Button.Size = new System.Drawing.Size(115, 30);
            this.Requery_Button.TabIndex = 2;
            this.Requery_Button.Text = "&Requery Columns";
            this.Requery_Button.UseVisualStyleBackColor = true;
            this.Requery_Button.Click += new System.EventHandler(this.Requery_Button_Click);
            // 
            // MaxQueryRows_Label
            // 
            this.MaxQueryRows_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MaxQueryRows_Label.AutoSize = true;
            this.MaxQueryRows_Label.Location = new System.Drawing.Point(39, 328);
            this.MaxQueryRows_Label.Name = "MaxQueryRows_Label";
            this.MaxQueryRows_Label.Size = new System.Drawing.Size(103, 15);
            this.MaxQueryRows_Label.TabIndex = 5;
            this.MaxQueryRows_Label.Text = "Max Query Rows:";
            // 
            // MaxQueryRows_TextBox
            // 
            this.MaxQueryRows_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.MaxQueryRows_TextBox.Location = new System.Drawing.Point(148, 325);
            this.MaxQueryRows_TextBox.Name = "MaxQueryRows_TextBox";
            this.MaxQueryRows_TextBox.Size = new System.Drawing.Size(131, 21);
            this.MaxQueryRows_TextBox.TabIndex = 6;
            this.DBSearchConfig_ToolTip.SetToolTip(this.MaxQueryRows_TextBox, "Maximum rows for the search to return (0 or blank for no limit)");
            this.MaxQueryRows_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MaxQueryRows_TextBox_KeyPress);
            // 
            // ColumnDelimiter_Label
            // 
            this.ColumnDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ColumnDelimiter_Label.AutoSize = true;
            this.ColumnDelimiter_Label.Location = new System.Drawing.Point(285, 328);
            this.ColumnDelimiter_Label.Name = "ColumnDelimiter_Label";
            this.ColumnDelimiter_Label.Size = new System.Drawing.Size(106, 15);
            this.ColumnDelimiter_Label.TabIndex = 7;
            this.ColumnDelimiter_Label.Text = "Column Delimiter:";
            // 
            // ColumnDelimiter_TextBox
            // 
            this.ColumnDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ColumnDelimiter_TextBox.Location = new System.Drawing.Point(397, 325);
            this.ColumnDelimiter_TextBox.Name = "ColumnDelimiter_TextBox";
            this.ColumnDelimiter_TextBox.Size = new System.Drawing.Size(134, 21);
            this.ColumnDelimiter_TextBox.TabIndex = 8;
            this.DBSearchConfig_ToolTip.SetToolTip(this.ColumnDelimiter_TextBox, "Enter a value to separate multiple return columns");
            // 
            // DateDelimiter_TextBox
            // 
            this.DateDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DateDelimiter_TextBox.Location = new System.Drawing.Point(872, 325);
            this.DateDelimiter_TextBox.Name = "DateDelimiter_TextBox";
            this.DateDelimiter_TextBox.Size = new System.Drawing.Size(43, 21);
            this.DateDelimiter_TextBox.TabIndex = 12;
            this.DBSearchConfig_ToolTip.SetToolTip(this.DateDelimiter_TextBox, "Enter the character used to surround date values");
            // 
            // DateDelimiter_Label
            // 
            this.DateDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DateDelimiter_Label.AutoSize = true;
            this.DateDelimiter_Label.Location = new System.Drawing.Point(771, 328);
            this.DateDelimiter_Label.Name = "DateDelimiter_Label";
            this.DateDelimiter_Label.Size = new System.Drawing.Size(89, 15);
            this.DateDelimiter_Label.TabIndex = 11;
            this.DateDelimiter_Label.Text = "Date Delimiter:";
            // 
            // RowDelimiter_Label
            // 
            this.RowDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RowDelimiter_Label.AutoSize = true;
            this.RowDelimiter_Label.Location = new System.Drawing.Point(537, 328);
            this.RowDelimiter_Label.Name = "RowDelimiter_Label";
            this.RowDelimiter_Label.Size = new System.Drawing.Size(88, 15);
            this.RowDelimiter_Label.TabIndex = 13;
            this.RowDelimiter_Label.Text = "Row Delimiter:";
            // 
            // RowDelimiter_TextBox
            // 
            this.RowDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RowDelimiter_TextBox.Location = new System.Drawing.Point(631, 325);
            this.RowDelimiter_TextBox.Name = "RowDelimiter_TextBox";
            this.RowDelimiter_TextBox.Size = new System.Drawing.Size(134, 21);
            this.RowDelimiter_TextBox.TabIndex = 14;
            this.DBSearchConfig_ToolTip.SetToolTip(this.RowDelimiter_TextBox, "Enter a value to separate multiple return rows");
            // 
            // HideSearchCriteria_CheckBox
            // 
            this.HideSearchCriteria_CheckBox.AutoSize = true;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.HideSearchCriteria_CheckBox, 4);
            this.HideSearchCriteria_CheckBox.Location = new System.Drawing.Point(39, 352);
            this.HideSearchCriteria_CheckBox.Name = "HideSearchCriteria_CheckBox";
            this.HideSearchCriteria_CheckBox.Size = new System.Drawing.Size(373, 19);
            this.HideSearchCriteria_CheckBox.TabIndex = 9;
            this.HideSearchCriteria_CheckBox.Text = "During KFI processing hide search form criteria, then run search";
            this.HideSearchCriteria_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowMultiSelect_CheckBox
            // 
            this.AllowMultiSelect_CheckBox.AutoSize = true;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.AllowMultiSelect_CheckBox, 2);
            this.AllowMultiSelect_CheckBox.Location = new System.Drawing.Point(537, 352);
            this.AllowMultiSelect_CheckBox.Name = "AllowMultiSelect_CheckBox";
            this.AllowMultiSelect_CheckBox.Size = new System.Drawing.Size(121, 19);
            this.AllowMultiSelect_CheckBox.TabIndex = 15;
            this.AllowMultiSelect_CheckBox.Text = "Allow multi-select";
            this.DBSearchConfig_ToolTip.SetToolTip(this.AllowMultiSelect_CheckBox, "Allow multiple rows to be selected");
            this.AllowMultiSelect_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ResultsInDisplayOrder_CheckBox
            // 
            this.ResultsInDisplayOrder_CheckBox.AutoSize = true;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.ResultsInDisplayOrder_CheckBox, 4);
            this.ResultsInDisplayOrder_CheckBox.Location = new System.Drawing.Point(39, 377);
            this.ResultsInDisplayOrder_CheckBox.Name = "ResultsInDisplayOrder_CheckBox";
            this.ResultsInDisplayOrder_CheckBox.Size = new System.Drawing.Size(157, 19);
            this.ResultsInDisplayOrder_CheckBox.TabIndex = 10;
            this.ResultsInDisplayOrder_CheckBox.Text = "Results In Display Order";
            this.DBSearchConfig_ToolTip.SetToolTip(this.ResultsInDisplayOrder_CheckBox, "If the column orders are changed for searching, reflect the new order in the sear" +
        "ch results as well");
            this.ResultsInDisplayOrder_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AllowEditCellValues_CheckBox
            // 
            this.AllowEditCellValues_CheckBox.AutoSize = true;
            this.SearchOptions_TableLayoutPanel.SetColumnSpan(this.AllowEditCellValues_CheckBox, 2);
            this.AllowEditCellValues_CheckBox.Location = new System.Drawing.Point(537, 377);
            this.AllowEditCellValues_CheckBox.Name = "AllowEditCellValues_CheckBox";
            this.AllowEditCellValues_CheckBox.Size = new System.Drawing.Size(138, 19);
            this.AllowEditCellValues_CheckBox.TabIndex = 16;
            this.AllowEditCellValues_CheckBox.Text = "Allow edit cell values";
            this.DBSearchConfig_ToolTip.SetToolTip(this.AllowEditCellValues_CheckBox, "Allow editing of cells in search results. These changes will not be applied to th" +
        "e database.");
            this.AllowEditCellValues_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(929, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(100, 35);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "&Cancel";
            this.DBSearchConfig_ToolTip.SetToolTip(this.Cancel_Button, "Ignoring any recent changes");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(823, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(100, 35);
            this.OK_Button.TabIndex = 2;
            this.OK_Button.Text = "&OK";
            this.DBSearchConfig_ToolTip.SetToolTip(this.OK_Button, "Accept the settings");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Test_Button
            // 
            this.Test_Button.AutoSize = true;
            this.Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Test_Button.Location = new System.Drawing.Point(717, 3);
            this.Test_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.Test_Button.Name = "Test_Button";
            this.Test_Button.Size = new System.Drawing.Size(100, 35);
            this.Test_Button.TabIndex = 1;
            this.Test_Button.Text = "&Test";
            this.DBSearchConfig_ToolTip.SetToolTip(this.Test_Button, "Test the newly created search");
            this.Test_Button.UseVisualStyleBackColor = true;
            this.Test_Button.Click += new System.EventHandler(this.Test_Button_Click);
            // 
            // Print_Button
            // 
            this.Print_Button.AutoSize = true;
            this.Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Print_Button.Location = new System.Drawing.Point(611, 3);
            this.Print_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.Print_Button.Name = "Print_Button";
            this.Print_Button.Size = new System.Drawing.Size(100, 35);
            this.Print_Button.TabIndex = 0;
            this.Print_Button.Text = "&Print";
            this.DBSearchConfig_ToolTip.SetToolTip(this.Print_Button, "Print this form");
            this.Print_Button.UseVisualStyleBackColor = true;
            this.Print_Button.Click += new System.EventHandler(this.Print_Button_Click);
            // 
            // Case_ContextMenuStrip
            // 
            this.Case_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.databaseDefaultToolStripMenuItem,
            this.ignoreCaseUsingUpperToolStripMenuItem,
            this.ignoreCaseUsingLowerToolStripMenuItem,
            this.userInputToUpperToolStripMenuItem,
            this.userInputToLowerToolStripMenuItem});
            this.Case_ContextMenuStrip.Name = "Case_ContextMenuStrip";
            this.Case_ContextMenuStrip.Size = new System.Drawing.Size(213, 114);
            this.Case_ContextMenuStrip.Text = "Case";
            // 
            // databaseDefaultToolStripMenuItem
            // 
            this.databaseDefaultToolStripMenuItem.CheckOnClick = true;
            this.databaseDefaultToolStripMenuItem.Name = "databaseDefaultToolStripMenuItem";
            this.databaseDefaultToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.databaseDefaultToolStripMenuItem.Text = "Database Default";
            // 
            // ignoreCaseUsingUpperToolStripMenuItem
            // 
            this.ignoreCaseUsingUpperToolStripMenuItem.CheckOnClick = true;
            this.ignoreCaseUsingUpperToolStripMenuItem.Name = "ignoreCaseUsingUpperToolStripMenuItem";
            this.ignoreCaseUsingUpperToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.ignoreCaseUsingUpperToolStripMenuItem.Text = "Ignore Case (Using Upper)";
            // 
            // ignoreCaseUsingLowerToolStripMenuItem
            // 
            this.ignoreCaseUsingLowerToolStripMenuItem.CheckOnClick = true;
            this.ignoreCaseUsingLowerToolStripMenuItem.Name = "ignoreCaseUsingLowerToolStripMenuItem";
            this.ignoreCaseUsingLowerToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.ignoreCaseUsingLowerToolStripMenuItem.Text = "Ignore Case (Using Lower)";
            // 
            // userInputToUpperToolStripMenuItem
            // 
            this.userInputToUpperToolStripMenuItem.CheckOnClick = true;
            this.userInputToUpperToolStripMenuItem.Name = "userInputToUpperToolStripMenuItem";
            this.userInputToUpperToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.userInputToUpperToolStripMenuItem.Text = "User Input To Upper";
            // 
            // userInputToLowerToolStripMenuItem
            // 
            this.userInputToLowerToolStripMenuItem.CheckOnClick = true;
            this.userInputToLowerToolStripMenuItem.Name = "userInputToLowerToolStripMenuItem";
            this.userInputToLowerToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.userInputToLowerToolStripMenuItem.Text = "User Input To Lower";
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.SearchOptions_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(1038, 473);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Test_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Print_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 429);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(1032, 41);
            this.Buttons_FlowLayoutPanel.TabIndex = 1;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // HideLocked_CheckBox
            // 
            this.HideLocked_CheckBox.AutoSize = true;
            this.HideLocked_CheckBox.Location = new System.Drawing.Point(771, 352);
            this.HideLocked_CheckBox.Name = "HideLocked_CheckBox";
            this.HideLocked_CheckBox.Size = new System.Drawing.Size(95, 19);
            this.HideLocked_CheckBox.TabIndex = 17;
            this.HideLocked_CheckBox.Text = "Hide Locked";
            this.DBSearchConfig_ToolTip.SetToolTip(this.HideLocked_CheckBox, "Hide search criteria rows for entrties marked as Locked");
            this.HideLocked_CheckBox.UseVisualStyleBackColor = true;
            // 
            // DbSearchConfig_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1038, 473);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1054, 449);
            this.Name = "DbSearchConfig_Form";
            this.Text = "KFI ODBC Search";
            this.SearchOptions_GroupBox.ResumeLayout(false);
            this.SearchOptions_GroupBox.PerformLayout();
            this.SearchOptions_TableLayoutPanel.ResumeLayout(false);
            this.SearchOptions_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Columns_DataGridView)).EndInit();
            this.SearchTitle_FlowLayoutPanel.ResumeLayout(false);
            this.SearchTitle_FlowLayoutPanel.PerformLayout();
            this.Case_ContextMenuStrip.ResumeLayout(false);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox SearchOptions_GroupBox;
        private System.Windows.Forms.TextBox ColumnDelimiter_TextBox;
        private System.Windows.Forms.Label ColumnDelimiter_Label;
        private System.Windows.Forms.TextBox MaxQueryRows_TextBox;
        private System.Windows.Forms.Label MaxQueryRows_Label;
        private System.Windows.Forms.TextBox SearchTitle_TextBox;
        private System.Windows.Forms.Label SearchTitle_Label;
        private System.Windows.Forms.CheckBox HideSearchCriteria_CheckBox;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Test_Button;
        private System.Windows.Forms.Button Print_Button;
        private System.Windows.Forms.ToolTip DBSearchConfig_ToolTip;
        private System.Windows.Forms.ContextMenuStrip Case_ContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem databaseDefaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ignoreCaseUsingUpperToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ignoreCaseUsingLowerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userInputToUpperToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userInputToLowerToolStripMenuItem;
        private System.Windows.Forms.TableLayoutPanel SearchOptions_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.DataGridView Columns_DataGridView;
        private System.Windows.Forms.Button MoveDown_Button;
        private System.Windows.Forms.Button MoveUp_Button;
        private System.Windows.Forms.FlowLayoutPanel SearchTitle_FlowLayoutPanel;
        private System.Windows.Forms.CheckBox ResultsInDisplayOrder_CheckBox;
        private System.Windows.Forms.Label DateDelimiter_Label;
        private System.Windows.Forms.TextBox DateDelimiter_TextBox;
        private System.Windows.Forms.Label RowDelimiter_Label;
        private System.Windows.Forms.TextBox RowDelimiter_TextBox;
        private System.Windows.Forms.CheckBox AllowMultiSelect_CheckBox;
        private System.Windows.Forms.CheckBox AllowEditCellValues_CheckBox;
        private System.Windows.Forms.Button Requery_Button;
        private System.Windows.Forms.CheckBox HideLocked_CheckBox;
    }
}
