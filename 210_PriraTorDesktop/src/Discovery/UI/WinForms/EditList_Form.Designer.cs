namespace PriraTor.Desktop.Discovery.UI.WinForms
{
    partial class EditList_Form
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
            if (disposing && (components is not null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditList_Form));
            List_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            AddItem_Button = new Desktop.UI.WinForms.Controls.IconButton();
            RemoveItem_Button = new Desktop.UI.WinForms.Controls.IconButton();
            MoveUpItem_Button = new System.Windows.Forms.Button();
            MoveDownItem_Button = new System.Windows.Forms.Button();
            List_DataGridView = new Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
            List_GroupBox = new System.Windows.Forms.GroupBox();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            List_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).BeginInit();
            List_GroupBox.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // List_TableLayoutPanel
            // 
            List_TableLayoutPanel.ColumnCount = 3;
            List_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            List_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            List_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            List_TableLayoutPanel.Controls.Add(AddItem_Button, 0, 2);
            List_TableLayoutPanel.Controls.Add(RemoveItem_Button, 1, 2);
            List_TableLayoutPanel.Controls.Add(MoveUpItem_Button, 2, 0);
            List_TableLayoutPanel.Controls.Add(MoveDownItem_Button, 2, 1);
            List_TableLayoutPanel.Controls.Add(List_DataGridView, 0, 0);
            List_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            List_TableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            List_TableLayoutPanel.Name = "List_TableLayoutPanel";
            List_TableLayoutPanel.RowCount = 3;
            List_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            List_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            List_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            List_TableLayoutPanel.Size = new System.Drawing.Size(352, 340);
            List_TableLayoutPanel.TabIndex = 0;
            // 
            // AddItem_Button
            // 
            AddItem_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            AddItem_Button.AutoSize = true;
            AddItem_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AddItem_Button.Icon = (System.Drawing.Icon?)resources.GetObject("AddItem_Button.Icon");
            AddItem_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            AddItem_Button.IconMargin = 5;
            AddItem_Button.IconSize = 16;
            AddItem_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            AddItem_Button.Location = new System.Drawing.Point(3, 307);
            AddItem_Button.MinimumSize = new System.Drawing.Size(30, 30);
            AddItem_Button.Name = "AddItem_Button";
            AddItem_Button.Size = new System.Drawing.Size(30, 30);
            AddItem_Button.TabIndex = 25;
            AddItem_Button.UseVisualStyleBackColor = true;
            AddItem_Button.Click += AddItem_Button_Click;
            // 
            // RemoveItem_Button
            // 
            RemoveItem_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            RemoveItem_Button.AutoSize = true;
            RemoveItem_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            RemoveItem_Button.Icon = (System.Drawing.Icon?)resources.GetObject("RemoveItem_Button.Icon");
            RemoveItem_Button.IconAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            RemoveItem_Button.IconMargin = 5;
            RemoveItem_Button.IconSize = 16;
            RemoveItem_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            RemoveItem_Button.Location = new System.Drawing.Point(39, 307);
            RemoveItem_Button.MinimumSize = new System.Drawing.Size(30, 30);
            RemoveItem_Button.Name = "RemoveItem_Button";
            RemoveItem_Button.Size = new System.Drawing.Size(30, 30);
            RemoveItem_Button.TabIndex = 26;
            RemoveItem_Button.UseVisualStyleBackColor = true;
            RemoveItem_Button.Click += RemoveItem_Button_Click;
            // 
            // MoveUpItem_Button
            // 
            MoveUpItem_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            MoveUpItem_Button.AutoSize = true;
            MoveUpItem_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            MoveUpItem_Button.Image = Properties.Resources.ArrowUp16;
            MoveUpItem_Button.Location = new System.Drawing.Point(320, 2);
            MoveUpItem_Button.Margin = new System.Windows.Forms.Padding(2);
            MoveUpItem_Button.MinimumSize = new System.Drawing.Size(30, 30);
            MoveUpItem_Button.Name = "MoveUpItem_Button";
            MoveUpItem_Button.Size = new System.Drawing.Size(30, 30);
            MoveUpItem_Button.TabIndex = 28;
            MoveUpItem_Button.UseVisualStyleBackColor = true;
            MoveUpItem_Button.Click += MoveUpItem_Button_Click;
            // 
            // MoveDownItem_Button
            // 
            MoveDownItem_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            MoveDownItem_Button.AutoSize = true;
            MoveDownItem_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            MoveDownItem_Button.Image = Properties.Resources.ArrowDown16;
            MoveDownItem_Button.Location = new System.Drawing.Point(320, 36);
            MoveDownItem_Button.Margin = new System.Windows.Forms.Padding(2);
            MoveDownItem_Button.MinimumSize = new System.Drawing.Size(30, 30);
            MoveDownItem_Button.Name = "MoveDownItem_Button";
            MoveDownItem_Button.Size = new System.Drawing.Size(30, 30);
            MoveDownItem_Button.TabIndex = 29;
            MoveDownItem_Button.UseVisualStyleBackColor = true;
            MoveDownItem_Button.Click += MoveDownItem_Button_Click;
            // 
            // List_DataGridView
            // 
            List_DataGridView.AllowUserToAddRows = false;
            List_DataGridView.AllowUserToDeleteRows = false;
            List_DataGridView.AllowUserToResizeRows = false;
            List_DataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            List_DataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            List_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            List_TableLayoutPanel.SetColumnSpan(List_DataGridView, 2);
            List_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            List_DataGridView.Location = new System.Drawing.Point(3, 3);
            List_DataGridView.MultiSelect = false;
            List_DataGridView.Name = "List_DataGridView";
            List_DataGridView.RowHeaderStyle = Windows.WinForms.Controls.DataGridViews.DataGridRowHeaderStyles.Default;
            List_TableLayoutPanel.SetRowSpan(List_DataGridView, 2);
            List_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            List_DataGridView.Size = new System.Drawing.Size(312, 298);
            List_DataGridView.TabIndex = 27;
            List_DataGridView.CellEnter += List_DataGridView_CellEnter;
            // 
            // List_GroupBox
            // 
            List_GroupBox.Controls.Add(List_TableLayoutPanel);
            List_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            List_GroupBox.Location = new System.Drawing.Point(3, 3);
            List_GroupBox.Name = "List_GroupBox";
            Main_TableLayoutPanel.SetColumnSpan(List_GroupBox, 2);
            List_GroupBox.Size = new System.Drawing.Size(358, 359);
            List_GroupBox.TabIndex = 1;
            List_GroupBox.TabStop = false;
            List_GroupBox.Text = "Edit items in list";
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 2;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(OK_Button, 0, 1);
            Main_TableLayoutPanel.Controls.Add(List_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(364, 401);
            Main_TableLayoutPanel.TabIndex = 2;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(165, 368);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 3;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Cancel_Button.Location = new System.Drawing.Point(266, 368);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // EditList_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(364, 401);
            Controls.Add(Main_TableLayoutPanel);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(380, 440);
            Name = "EditList_Form";
            Text = "PriraTor - Edit List";
            List_TableLayoutPanel.ResumeLayout(false);
            List_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)List_DataGridView).EndInit();
            List_GroupBox.ResumeLayout(false);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel List_TableLayoutPanel;
        internal Desktop.UI.WinForms.Controls.IconButton AddItem_Button;
        internal Desktop.UI.WinForms.Controls.IconButton RemoveItem_Button;
        private System.Windows.Forms.Button MoveUpItem_Button;
        private System.Windows.Forms.Button MoveDownItem_Button;
        private Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView List_DataGridView;
        private System.Windows.Forms.GroupBox List_GroupBox;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
    }
}
