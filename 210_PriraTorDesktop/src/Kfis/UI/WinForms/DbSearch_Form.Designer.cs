namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class DbSearch_Form
    {
        private System.ComponentModel.IContainer? components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbSearch_Form));
            SearchCriteria_GroupBox = new System.Windows.Forms.GroupBox();
            Search_DataGridView = new System.Windows.Forms.DataGridView();
            SearchResults_GroupBox = new System.Windows.Forms.GroupBox();
            SearchResults_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Selection_Label = new System.Windows.Forms.Label();
            Results_DataGridView = new System.Windows.Forms.DataGridView();
            WarningStatus_Label = new System.Windows.Forms.Label();
            Cancel_Button = new System.Windows.Forms.Button();
            OK_Button = new System.Windows.Forms.Button();
            Reset_Button = new System.Windows.Forms.Button();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Results_Label = new System.Windows.Forms.Label();
            Search_Button = new System.Windows.Forms.Button();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            SearchCriteria_GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Search_DataGridView).BeginInit();
            SearchResults_GroupBox.SuspendLayout();
            SearchResults_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Results_DataGridView).BeginInit();
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // SearchCriteria_GroupBox
            // 
            Main_TableLayoutPanel.SetColumnSpan(SearchCriteria_GroupBox, 2);
            SearchCriteria_GroupBox.Controls.Add(Search_DataGridView);
            SearchCriteria_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            SearchCriteria_GroupBox.Location = new System.Drawing.Point(2, 2);
            SearchCriteria_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            SearchCriteria_GroupBox.Name = "SearchCriteria_GroupBox";
            SearchCriteria_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            SearchCriteria_GroupBox.Size = new System.Drawing.Size(497, 268);
            SearchCriteria_GroupBox.TabIndex = 0;
            SearchCriteria_GroupBox.TabStop = false;
            SearchCriteria_GroupBox.Text = "Search Criteria";
            // 
            // Search_DataGridView
            // 
            Search_DataGridView.AllowUserToAddRows = false;
            Search_DataGridView.AllowUserToDeleteRows = false;
            Search_DataGridView.AllowUserToResizeRows = false;
            Search_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Search_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            Search_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            Search_DataGridView.Location = new System.Drawing.Point(2, 16);
            Search_DataGridView.Margin = new System.Windows.Forms.Padding(2);
            Search_DataGridView.MultiSelect = false;
            Search_DataGridView.Name = "Search_DataGridView";
            Search_DataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            Search_DataGridView.RowHeadersVisible = false;
            Search_DataGridView.RowTemplate.Height = 24;
            Search_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            Search_DataGridView.Size = new System.Drawing.Size(493, 250);
            Search_DataGridView.TabIndex = 0;
            Search_DataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(Search_DataGridView_EditingControlShowing);
            // 
            // SearchResults_GroupBox
            // 
            SearchResults_GroupBox.AutoSize = true;
            Main_TableLayoutPanel.SetColumnSpan(SearchResults_GroupBox, 3);
            SearchResults_GroupBox.Controls.Add(SearchResults_TableLayoutPanel);
            SearchResults_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            SearchResults_GroupBox.Location = new System.Drawing.Point(2, 274);
            SearchResults_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            SearchResults_GroupBox.Name = "SearchResults_GroupBox";
            SearchResults_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            SearchResults_GroupBox.Size = new System.Drawing.Size(596, 232);
            SearchResults_GroupBox.TabIndex = 2;
            SearchResults_GroupBox.TabStop = false;
            SearchResults_GroupBox.Text = "Search Results";
            // 
            // SearchResults_TableLayoutPanel
            // 
            SearchResults_TableLayoutPanel.ColumnCount = 1;
            SearchResults_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            SearchResults_TableLayoutPanel.Controls.Add(Selection_Label, 0, 2);
            SearchResults_TableLayoutPanel.Controls.Add(Results_DataGridView, 0, 0);
            SearchResults_TableLayoutPanel.Controls.Add(WarningStatus_Label, 0, 1);
            SearchResults_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            SearchResults_TableLayoutPanel.Location = new System.Drawing.Point(2, 16);
            SearchResults_TableLayoutPanel.Name = "SearchResults_TableLayoutPanel";
            SearchResults_TableLayoutPanel.RowCount = 3;
            SearchResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            SearchResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SearchResults_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            SearchResults_TableLayoutPanel.Size = new System.Drawing.Size(592, 214);
            SearchResults_TableLayoutPanel.TabIndex = 0;
            // 
            // Selection_Label
            // 
            Selection_Label.AutoSize = true;
            Selection_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            Selection_Label.ForeColor = System.Drawing.Color.Blue;
            Selection_Label.Location = new System.Drawing.Point(2, 190);
            Selection_Label.Margin = new System.Windows.Forms.Padding(2, 9, 2, 9);
            Selection_Label.Name = "Selection_Label";
            Selection_Label.Size = new System.Drawing.Size(123, 15);
            Selection_Label.TabIndex = 2;
            Selection_Label.Text = "(nothing selected)";
            Selection_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Results_DataGridView
            // 
            Results_DataGridView.AllowUserToAddRows = false;
            Results_DataGridView.AllowUserToDeleteRows = false;
            Results_DataGridView.AllowUserToResizeRows = false;
            Results_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Results_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            Results_DataGridView.Location = new System.Drawing.Point(2, 2);
            Results_DataGridView.Margin = new System.Windows.Forms.Padding(2);
            Results_DataGridView.Name = "Results_DataGridView";
            Results_DataGridView.ReadOnly = true;
            Results_DataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            Results_DataGridView.RowHeadersVisible = false;
            Results_DataGridView.RowTemplate.Height = 24;
            Results_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            Results_DataGridView.Size = new System.Drawing.Size(588, 144);
            Results_DataGridView.TabIndex = 0;
            Results_DataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(Results_DataGridView_CellValueChanged);
            Results_DataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(Results_DataGridView_DataError);
            Results_DataGridView.Click += new System.EventHandler(Results_DataGridView_Click);
            Results_DataGridView.DoubleClick += new System.EventHandler(Results_DataGridView_DoubleClick);
            Results_DataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(Results_DataGridView_KeyDown);
            Results_DataGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(Results_DataGridView_KeyUp);
            // 
            // WarningStatus_Label
            // 
            WarningStatus_Label.AutoSize = true;
            WarningStatus_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            WarningStatus_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            WarningStatus_Label.ForeColor = System.Drawing.Color.Red;
            WarningStatus_Label.Location = new System.Drawing.Point(2, 157);
            WarningStatus_Label.Margin = new System.Windows.Forms.Padding(2, 9, 2, 9);
            WarningStatus_Label.Name = "WarningStatus_Label";
            WarningStatus_Label.Size = new System.Drawing.Size(588, 15);
            WarningStatus_Label.TabIndex = 1;
            WarningStatus_Label.Text = "Warning: Search limit reached! Only the first N results shown. Please refine your search.";
            WarningStatus_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            WarningStatus_Label.Visible = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(395, 2);
            Cancel_Button.Margin = new System.Windows.Forms.Padding(2);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Cancel changes and close the form");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(296, 2);
            OK_Button.Margin = new System.Windows.Forms.Padding(2);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Keep the search and result settings and close the form");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += new System.EventHandler(OK_Button_Click);
            // 
            // Reset_Button
            // 
            Reset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Reset_Button.AutoSize = true;
            Reset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Reset_Button.Location = new System.Drawing.Point(197, 2);
            Reset_Button.Margin = new System.Windows.Forms.Padding(2);
            Reset_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Reset_Button.Name = "Reset_Button";
            Reset_Button.Size = new System.Drawing.Size(95, 30);
            Reset_Button.TabIndex = 0;
            Reset_Button.Text = "&Reset";
            Main_ToolTip.SetToolTip(Reset_Button, "Run Search (F5)");
            Reset_Button.UseVisualStyleBackColor = true;
            Reset_Button.Click += new System.EventHandler(Reset_Button_Click);
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 3;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(SearchCriteria_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(SearchResults_GroupBox, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 2);
            Main_TableLayoutPanel.Controls.Add(Results_Label, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Search_Button, 2, 0);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            Main_TableLayoutPanel.Size = new System.Drawing.Size(600, 548);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Reset_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(105, 511);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(492, 34);
            Buttons_FlowLayoutPanel.TabIndex = 3;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Results_Label
            // 
            Results_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Results_Label.AutoSize = true;
            Results_Label.Location = new System.Drawing.Point(7, 520);
            Results_Label.Margin = new System.Windows.Forms.Padding(7, 0, 3, 0);
            Results_Label.Name = "Results_Label";
            Results_Label.Size = new System.Drawing.Size(92, 15);
            Results_Label.TabIndex = 3;
            Results_Label.Text = "0 rows returned";
            Results_Label.Visible = false;
            // 
            // Search_Button
            // 
            Search_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Search_Button.AutoSize = true;
            Search_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Search_Button.Location = new System.Drawing.Point(503, 121);
            Search_Button.Margin = new System.Windows.Forms.Padding(2);
            Search_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Search_Button.Name = "Search_Button";
            Search_Button.Size = new System.Drawing.Size(95, 30);
            Search_Button.TabIndex = 1;
            Search_Button.Text = "&Search";
            Main_ToolTip.SetToolTip(Search_Button, "Run Search (F5)");
            Search_Button.UseVisualStyleBackColor = true;
            Search_Button.Click += new System.EventHandler(Search_Button_Click);
            // 
            // DbSearch_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(600, 548);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(2);
            MinimumSize = new System.Drawing.Size(616, 586);
            Name = "DbSearch_Form";
            Text = "DB Search Form";
            KeyDown += new System.Windows.Forms.KeyEventHandler(DBSearch_Form_KeyDown);
            SearchCriteria_GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)Search_DataGridView).EndInit();
            SearchResults_GroupBox.ResumeLayout(false);
            SearchResults_TableLayoutPanel.ResumeLayout(false);
            SearchResults_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)Results_DataGridView).EndInit();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox SearchCriteria_GroupBox;
        private System.Windows.Forms.DataGridView Search_DataGridView;
        private System.Windows.Forms.GroupBox SearchResults_GroupBox;
        private System.Windows.Forms.Label WarningStatus_Label;
        private System.Windows.Forms.DataGridView Results_DataGridView;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Reset_Button;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel SearchResults_TableLayoutPanel;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.Button Search_Button;
        private System.Windows.Forms.Label Selection_Label;
        private System.Windows.Forms.Label Results_Label;
    }
}
