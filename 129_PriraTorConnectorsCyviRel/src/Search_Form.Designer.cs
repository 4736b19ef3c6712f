using System;

namespace PriraTor.Connectors.CyviRel
{
    partial class Search_Form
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
            var dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Search_Form));
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            List_DataGridView = new System.Windows.Forms.DataGridView();
            Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            MaxResults_NumericUpDown = new System.Windows.Forms.NumericUpDown();
            MaxResults_Label = new System.Windows.Forms.Label();
            Refresh_Button = new System.Windows.Forms.Button();
            Search_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Search_Button = new System.Windows.Forms.Button();
            SearchField_Label = new System.Windows.Forms.Label();
            SearchValue_TextBox = new System.Windows.Forms.TextBox();
            Search_Timer = new System.Windows.Forms.Timer();
            Main_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).BeginInit();
            Buttons_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)MaxResults_NumericUpDown).BeginInit();
            Search_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(List_DataGridView, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Buttons_TableLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Search_TableLayoutPanel, 0, 0);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(584, 361);
            Main_TableLayoutPanel.TabIndex = 1;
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
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            List_DataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            List_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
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
            List_DataGridView.Size = new System.Drawing.Size(578, 271);
            List_DataGridView.TabIndex = 1;
            List_DataGridView.CellDoubleClick += List_DataGridView_CellDoubleClick;
            List_DataGridView.KeyDown += List_DataGridView_KeyDown;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 6;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 4, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 5, 0);
            Buttons_TableLayoutPanel.Controls.Add(MaxResults_NumericUpDown, 1, 0);
            Buttons_TableLayoutPanel.Controls.Add(MaxResults_Label, 1, 0);
            Buttons_TableLayoutPanel.Controls.Add(Refresh_Button, 0, 0);
            Buttons_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(3, 322);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(578, 36);
            Buttons_TableLayoutPanel.TabIndex = 2;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(409, 3);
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
            Cancel_Button.Location = new System.Drawing.Point(495, 3);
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
            MaxResults_NumericUpDown.Location = new System.Drawing.Point(168, 6);
            MaxResults_NumericUpDown.Maximum = new decimal(new int[] { 800, 0, 0, 0 });
            MaxResults_NumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            MaxResults_NumericUpDown.Name = "MaxResults_NumericUpDown";
            MaxResults_NumericUpDown.Size = new System.Drawing.Size(57, 23);
            MaxResults_NumericUpDown.TabIndex = 1;
            MaxResults_NumericUpDown.Value = new decimal(new int[] { 200, 0, 0, 0 });
            MaxResults_NumericUpDown.Visible = false;
            // 
            // MaxResults_Label
            // 
            MaxResults_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            MaxResults_Label.AutoSize = true;
            MaxResults_Label.Location = new System.Drawing.Point(89, 10);
            MaxResults_Label.Name = "MaxResults_Label";
            MaxResults_Label.Size = new System.Drawing.Size(73, 15);
            MaxResults_Label.TabIndex = 0;
            MaxResults_Label.Text = "Max Results:";
            MaxResults_Label.Visible = false;
            // 
            // Refresh_Button
            // 
            Refresh_Button.AutoSize = true;
            Refresh_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Refresh_Button.Location = new System.Drawing.Point(3, 3);
            Refresh_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Refresh_Button.Name = "Refresh_Button";
            Refresh_Button.Size = new System.Drawing.Size(80, 30);
            Refresh_Button.TabIndex = 4;
            Refresh_Button.Text = "&Refresh";
            Refresh_Button.UseVisualStyleBackColor = true;
            Refresh_Button.Visible = false;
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
            Search_TableLayoutPanel.Controls.Add(SearchValue_TextBox, 3, 0);
            Search_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            Search_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Search_TableLayoutPanel.Name = "Search_TableLayoutPanel";
            Search_TableLayoutPanel.RowCount = 1;
            Search_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Search_TableLayoutPanel.Size = new System.Drawing.Size(578, 36);
            Search_TableLayoutPanel.TabIndex = 0;
            // 
            // Search_Button
            // 
            Search_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
            Search_Button.AutoSize = true;
            Search_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Search_Button.Location = new System.Drawing.Point(275, 3);
            Search_Button.MinimumSize = new System.Drawing.Size(80, 30);
            Search_Button.Name = "Search_Button";
            Search_Button.Size = new System.Drawing.Size(80, 30);
            Search_Button.TabIndex = 4;
            Search_Button.Text = "&Search";
            Search_Button.UseVisualStyleBackColor = true;
            Search_Button.Visible = false;
            Search_Button.Click += Search_Button_Click;
            // 
            // SearchField_Label
            // 
            SearchField_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchField_Label.AutoSize = true;
            SearchField_Label.Location = new System.Drawing.Point(3, 10);
            SearchField_Label.Name = "SearchField_Label";
            SearchField_Label.Size = new System.Drawing.Size(60, 15);
            SearchField_Label.TabIndex = 0;
            SearchField_Label.Text = "Search for";
            // 
            // SearchValue_TextBox
            // 
            SearchValue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            SearchValue_TextBox.Location = new System.Drawing.Point(69, 6);
            SearchValue_TextBox.MinimumSize = new System.Drawing.Size(200, 4);
            SearchValue_TextBox.Name = "SearchValue_TextBox";
            SearchValue_TextBox.Size = new System.Drawing.Size(200, 23);
            SearchValue_TextBox.TabIndex = 3;
            SearchValue_TextBox.KeyUp += SearchValue_TextBox_KeyUp;
            // 
            // Search_Timer
            // 
            Search_Timer.Interval = 500;
            Search_Timer.Tick += Search_Timer_Tick;
            // 
            // Search_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(584, 361);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Margin = new System.Windows.Forms.Padding(2);
            Name = "Search_Form";
            Text = "Search";
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).EndInit();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            Buttons_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)MaxResults_NumericUpDown).EndInit();
            Search_TableLayoutPanel.ResumeLayout(false);
            Search_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.DataGridView List_DataGridView;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.NumericUpDown MaxResults_NumericUpDown;
        private System.Windows.Forms.Label MaxResults_Label;
        private System.Windows.Forms.Button Refresh_Button;
        private System.Windows.Forms.TableLayoutPanel Search_TableLayoutPanel;
        private System.Windows.Forms.Button Search_Button;
        private System.Windows.Forms.Label SearchField_Label;
        private System.Windows.Forms.TextBox SearchValue_TextBox;
        private System.Windows.Forms.Timer Search_Timer;
    }
}
