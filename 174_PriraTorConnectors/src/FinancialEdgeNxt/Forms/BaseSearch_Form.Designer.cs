namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    internal partial class BaseSearch_Form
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseSearch_Form));
            List_DataGridView = new System.Windows.Forms.DataGridView();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            MaxResults_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            MaxResults_Label = new System.Windows.Forms.Label();
            Refresh_Button = new System.Windows.Forms.Button();
            Add_Button = new System.Windows.Forms.Button();
            Search_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Search_Button = new System.Windows.Forms.Button();
            SearchField_Label = new System.Windows.Forms.Label();
            SearchValue_Label = new System.Windows.Forms.Label();
            SearchValue_TextBox = new System.Windows.Forms.TextBox();
            SearchField_ComboBox = new System.Windows.Forms.ComboBox();
            Main_ToolTip = new System.Windows.Forms.ToolTip();
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).BeginInit();
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)MaxResults_NumericUpDown).BeginInit();
            Search_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // List_DataGridView
            // 
            List_DataGridView.AllowUserToAddRows = false;
            List_DataGridView.AllowUserToDeleteRows = false;
            List_DataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightYellow;
            List_DataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            List_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            List_DataGridView.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            List_DataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            List_DataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Moccasin;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            List_DataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            List_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            List_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column1, Column2 });
            List_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            List_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            List_DataGridView.EnableHeadersVisualStyles = false;
            List_DataGridView.Location = new System.Drawing.Point(3, 45);
            List_DataGridView.MultiSelect = false;
            List_DataGridView.Name = "List_DataGridView";
            List_DataGridView.ReadOnly = true;
            List_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            List_DataGridView.ShowCellErrors = false;
            List_DataGridView.ShowEditingIcon = false;
            List_DataGridView.ShowRowErrors = false;
            List_DataGridView.Size = new System.Drawing.Size(572, 266);
            List_DataGridView.TabIndex = 1;
            List_DataGridView.SelectionChanged += List_DataGridView_SelectionChanged;
            List_DataGridView.KeyDown += List_DataGridView_KeyDown;
            // 
            // Column1
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Moccasin;
            Column1.DefaultCellStyle = dataGridViewCellStyle3;
            Column1.HeaderText = "Column1";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.HeaderText = "Column2";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(List_DataGridView, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Buttons_TableLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Search_TableLayoutPanel, 0, 0);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(578, 356);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 7;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 5, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 6, 0);
            Buttons_TableLayoutPanel.Controls.Add(MaxResults_NumericUpDown, 2, 0);
            Buttons_TableLayoutPanel.Controls.Add(MaxResults_Label, 2, 0);
            Buttons_TableLayoutPanel.Controls.Add(Refresh_Button, 1, 0);
            Buttons_TableLayoutPanel.Controls.Add(Add_Button, 0, 0);
            Buttons_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(3, 317);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(572, 36);
            Buttons_TableLayoutPanel.TabIndex = 2;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(403, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(80, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(80, 30);
            OK_Button.TabIndex = 2;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.Location = new System.Drawing.Point(489, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(80, 30);
            Cancel_Button.TabIndex = 3;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // MaxResults_NumericUpDown
            // 
            MaxResults_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
            MaxResults_NumericUpDown.Location = new System.Drawing.Point(254, 6);
            MaxResults_NumericUpDown.Maximum = new decimal(new int[] { 800, 0, 0, 0 });
            MaxResults_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            MaxResults_NumericUpDown.Name = "MaxResults_NumericUpDown";
            MaxResults_NumericUpDown.Size = new System.Drawing.Size(57, 23);
            MaxResults_NumericUpDown.TabIndex = 1;
            MaxResults_NumericUpDown.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // MaxResults_Label
            // 
            MaxResults_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            MaxResults_Label.AutoSize = true;
            MaxResults_Label.Location = new System.Drawing.Point(175, 10);
            MaxResults_Label.Name = "MaxResults_Label";
            MaxResults_Label.Size = new System.Drawing.Size(73, 15);
            MaxResults_Label.TabIndex = 0;
            MaxResults_Label.Text = "Max Results:";
            // 
            // Refresh_Button
            // 
            Refresh_Button.AutoSize = true;
            Refresh_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Refresh_Button.Location = new System.Drawing.Point(89, 3);
            Refresh_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Refresh_Button.Name = "Refresh_Button";
            Refresh_Button.Size = new System.Drawing.Size(80, 30);
            Refresh_Button.TabIndex = 4;
            Refresh_Button.Text = "&Refresh";
            Main_ToolTip.SetToolTip(Refresh_Button, "Click this to refresh cached data");
            Refresh_Button.UseVisualStyleBackColor = true;
            Refresh_Button.Click += Refresh_Button_Click;
            // 
            // Add_Button
            // 
            Add_Button.AutoSize = true;
            Add_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Add_Button.Location = new System.Drawing.Point(3, 3);
            Add_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Add_Button.Name = "Add_Button";
            Add_Button.Size = new System.Drawing.Size(80, 30);
            Add_Button.TabIndex = 4;
            Add_Button.Text = "&Add";
            Add_Button.UseVisualStyleBackColor = true;
            Add_Button.Visible = false;
            Add_Button.Click += Add_Button_Click;
            // 
            // Search_TableLayoutPanel
            // 
            Search_TableLayoutPanel.AutoSize = true;
            Search_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Search_TableLayoutPanel.ColumnCount = 5;
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.Controls.Add(Search_Button, 4, 0);
            Search_TableLayoutPanel.Controls.Add(SearchField_Label, 0, 0);
            Search_TableLayoutPanel.Controls.Add(SearchValue_Label, 2, 0);
            Search_TableLayoutPanel.Controls.Add(SearchValue_TextBox, 3, 0);
            Search_TableLayoutPanel.Controls.Add(SearchField_ComboBox, 1, 0);
            Search_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            Search_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Search_TableLayoutPanel.Name = "Search_TableLayoutPanel";
            Search_TableLayoutPanel.RowCount = 1;
            Search_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Search_TableLayoutPanel.Size = new System.Drawing.Size(572, 36);
            Search_TableLayoutPanel.TabIndex = 0;
            // 
            // Search_Button
            // 
            Search_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Search_Button.AutoSize = true;
            Search_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Search_Button.Location = new System.Drawing.Point(441, 3);
            Search_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Search_Button.Name = "Search_Button";
            Search_Button.Size = new System.Drawing.Size(80, 30);
            Search_Button.TabIndex = 4;
            Search_Button.Text = "&Search";
            Search_Button.UseVisualStyleBackColor = true;
            Search_Button.Click += Search_Button_Click;
            // 
            // SearchField_Label
            // 
            SearchField_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchField_Label.AutoSize = true;
            SearchField_Label.Location = new System.Drawing.Point(3, 10);
            SearchField_Label.Name = "SearchField_Label";
            SearchField_Label.Size = new System.Drawing.Size(42, 15);
            SearchField_Label.TabIndex = 0;
            SearchField_Label.Text = "Search";
            // 
            // SearchValue_Label
            // 
            SearchValue_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            SearchValue_Label.AutoSize = true;
            SearchValue_Label.Location = new System.Drawing.Point(207, 10);
            SearchValue_Label.Name = "SearchValue_Label";
            SearchValue_Label.Size = new System.Drawing.Size(22, 15);
            SearchValue_Label.TabIndex = 2;
            SearchValue_Label.Text = "for";
            // 
            // SearchValue_TextBox
            // 
            SearchValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchValue_TextBox.Location = new System.Drawing.Point(235, 6);
            SearchValue_TextBox.MinimumSize = new System.Drawing.Size(200, 4);
            SearchValue_TextBox.Name = "SearchValue_TextBox";
            SearchValue_TextBox.Size = new System.Drawing.Size(200, 23);
            SearchValue_TextBox.TabIndex = 3;
            SearchValue_TextBox.KeyPress += SearchValue_TextBox_KeyPress;
            // 
            // SearchField_ComboBox
            // 
            SearchField_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchField_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SearchField_ComboBox.FormattingEnabled = true;
            SearchField_ComboBox.Location = new System.Drawing.Point(51, 6);
            SearchField_ComboBox.MinimumSize = new System.Drawing.Size(150, 0);
            SearchField_ComboBox.Name = "SearchField_ComboBox";
            SearchField_ComboBox.Size = new System.Drawing.Size(150, 23);
            SearchField_ComboBox.TabIndex = 1;
            // 
            // BaseSearch_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(584, 362);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(600, 400);
            Name = "BaseSearch_Form";
            Padding = new System.Windows.Forms.Padding(3);
            Text = "MYOB Accounts";
            Shown += this.BaseSearch_Form_Shown;
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).EndInit();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            Buttons_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)MaxResults_NumericUpDown).EndInit();
            Search_TableLayoutPanel.ResumeLayout(false);
            Search_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView List_DataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.TableLayoutPanel Search_TableLayoutPanel;
        private System.Windows.Forms.Label MaxResults_Label;
        private System.Windows.Forms.NumericUpDown MaxResults_NumericUpDown;
        private System.Windows.Forms.Label SearchField_Label;
        private System.Windows.Forms.Button Search_Button;
        private System.Windows.Forms.Label SearchValue_Label;
        private System.Windows.Forms.TextBox SearchValue_TextBox;
        private System.Windows.Forms.ComboBox SearchField_ComboBox;
        private System.Windows.Forms.Button Refresh_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.Button Add_Button;
    }
}
