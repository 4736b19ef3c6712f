namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

partial class OutputDocument_Form
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputDocument_Form));
        tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
        tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        NewVersion_RadioButton = new System.Windows.Forms.RadioButton();
        NewDocument_RadioButton = new System.Windows.Forms.RadioButton();
        NewVersion_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        DocSetId_Label = new System.Windows.Forms.Label();
        DocumentNo_TextBox = new System.Windows.Forms.TextBox();
        DocumentId_Label = new System.Windows.Forms.Label();
        SearchDocuments_Button = new System.Windows.Forms.Button();
        DocumentSet_TextBox = new System.Windows.Forms.TextBox();
        NewDocument_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        ActionTasks_Button = new System.Windows.Forms.Button();
        IndexCount_Label = new System.Windows.Forms.Label();
        SearchIndexes_Button = new System.Windows.Forms.Button();
        NewDocument_DataGridView = new System.Windows.Forms.DataGridView();
        Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        TaskCount_Label = new System.Windows.Forms.Label();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        OK_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        tableLayoutPanel4.SuspendLayout();
        NewVersion_TableLayoutPanel.SuspendLayout();
        NewDocument_TableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)NewDocument_DataGridView).BeginInit();
        tableLayoutPanel1.SuspendLayout();
        tableLayoutPanel3.SuspendLayout();
        SuspendLayout();
        // 
        // tableLayoutPanel4
        // 
        tableLayoutPanel4.ColumnCount = 1;
        tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel4.Controls.Add(tableLayoutPanel2, 0, 4);
        tableLayoutPanel4.Controls.Add(NewVersion_RadioButton, 0, 0);
        tableLayoutPanel4.Controls.Add(NewDocument_RadioButton, 0, 2);
        tableLayoutPanel4.Controls.Add(NewVersion_TableLayoutPanel, 0, 1);
        tableLayoutPanel4.Controls.Add(NewDocument_TableLayoutPanel, 0, 3);
        tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
        tableLayoutPanel4.Name = "tableLayoutPanel4";
        tableLayoutPanel4.RowCount = 5;
        tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel4.Size = new System.Drawing.Size(454, 418);
        tableLayoutPanel4.TabIndex = 0;
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.AutoSize = true;
        tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        tableLayoutPanel2.ColumnCount = 2;
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
        tableLayoutPanel2.Location = new System.Drawing.Point(0, 418);
        tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 1;
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel2.Size = new System.Drawing.Size(454, 0);
        tableLayoutPanel2.TabIndex = 4;
        // 
        // NewVersion_RadioButton
        // 
        NewVersion_RadioButton.AutoSize = true;
        NewVersion_RadioButton.Location = new System.Drawing.Point(3, 3);
        NewVersion_RadioButton.Name = "NewVersion_RadioButton";
        NewVersion_RadioButton.Size = new System.Drawing.Size(129, 19);
        NewVersion_RadioButton.TabIndex = 0;
        NewVersion_RadioButton.TabStop = true;
        NewVersion_RadioButton.Text = "Save as new version";
        NewVersion_RadioButton.UseVisualStyleBackColor = true;
        NewVersion_RadioButton.CheckedChanged += NewVersion_RadioButton_CheckedChanged;
        // 
        // NewDocument_RadioButton
        // 
        NewDocument_RadioButton.AutoSize = true;
        NewDocument_RadioButton.Location = new System.Drawing.Point(3, 88);
        NewDocument_RadioButton.Name = "NewDocument_RadioButton";
        NewDocument_RadioButton.Size = new System.Drawing.Size(146, 19);
        NewDocument_RadioButton.TabIndex = 2;
        NewDocument_RadioButton.TabStop = true;
        NewDocument_RadioButton.Text = "Save as new document";
        NewDocument_RadioButton.UseVisualStyleBackColor = true;
        NewDocument_RadioButton.CheckedChanged += NewDocument_RadioButton_CheckedChanged;
        // 
        // NewVersion_TableLayoutPanel
        // 
        NewVersion_TableLayoutPanel.AutoSize = true;
        NewVersion_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        NewVersion_TableLayoutPanel.ColumnCount = 3;
        NewVersion_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        NewVersion_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
        NewVersion_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        NewVersion_TableLayoutPanel.Controls.Add(DocSetId_Label, 0, 1);
        NewVersion_TableLayoutPanel.Controls.Add(DocumentNo_TextBox, 1, 0);
        NewVersion_TableLayoutPanel.Controls.Add(DocumentId_Label, 0, 0);
        NewVersion_TableLayoutPanel.Controls.Add(SearchDocuments_Button, 2, 0);
        NewVersion_TableLayoutPanel.Controls.Add(DocumentSet_TextBox, 1, 1);
        NewVersion_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
        NewVersion_TableLayoutPanel.Enabled = false;
        NewVersion_TableLayoutPanel.Location = new System.Drawing.Point(10, 25);
        NewVersion_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
        NewVersion_TableLayoutPanel.Name = "NewVersion_TableLayoutPanel";
        NewVersion_TableLayoutPanel.RowCount = 2;
        NewVersion_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        NewVersion_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        NewVersion_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        NewVersion_TableLayoutPanel.Size = new System.Drawing.Size(444, 60);
        NewVersion_TableLayoutPanel.TabIndex = 1;
        // 
        // DocSetId_Label
        // 
        DocSetId_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        DocSetId_Label.AutoSize = true;
        DocSetId_Label.Location = new System.Drawing.Point(3, 38);
        DocSetId_Label.Name = "DocSetId_Label";
        DocSetId_Label.Size = new System.Drawing.Size(82, 15);
        DocSetId_Label.TabIndex = 3;
        DocSetId_Label.Text = "Document Set";
        // 
        // DocumentNo_TextBox
        // 
        DocumentNo_TextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
        DocumentNo_TextBox.BackColor = System.Drawing.SystemColors.Window;
        DocumentNo_TextBox.Location = new System.Drawing.Point(91, 4);
        DocumentNo_TextBox.MaxLength = 50;
        DocumentNo_TextBox.Name = "DocumentNo_TextBox";
        DocumentNo_TextBox.ReadOnly = true;
        DocumentNo_TextBox.Size = new System.Drawing.Size(194, 23);
        DocumentNo_TextBox.TabIndex = 1;
        DocumentNo_TextBox.TextChanged += DocumentNo_TextBox_TextChanged;
        // 
        // DocumentId_Label
        // 
        DocumentId_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        DocumentId_Label.AutoSize = true;
        DocumentId_Label.Location = new System.Drawing.Point(3, 8);
        DocumentId_Label.Name = "DocumentId_Label";
        DocumentId_Label.Size = new System.Drawing.Size(82, 15);
        DocumentId_Label.TabIndex = 0;
        DocumentId_Label.Text = "Document No";
        // 
        // SearchDocuments_Button
        // 
        SearchDocuments_Button.AutoSize = true;
        SearchDocuments_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SearchDocuments_Button.Location = new System.Drawing.Point(291, 3);
        SearchDocuments_Button.MinimumSize = new System.Drawing.Size(25, 25);
        SearchDocuments_Button.Name = "SearchDocuments_Button";
        SearchDocuments_Button.Size = new System.Drawing.Size(26, 25);
        SearchDocuments_Button.TabIndex = 2;
        SearchDocuments_Button.Text = "...";
        SearchDocuments_Button.UseVisualStyleBackColor = true;
        SearchDocuments_Button.Click += SearchDocuments_Button_Click;
        // 
        // DocumentSet_TextBox
        // 
        DocumentSet_TextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
        DocumentSet_TextBox.BackColor = System.Drawing.SystemColors.Window;
        DocumentSet_TextBox.Location = new System.Drawing.Point(91, 34);
        DocumentSet_TextBox.MaxLength = 50;
        DocumentSet_TextBox.Name = "DocumentSet_TextBox";
        DocumentSet_TextBox.ReadOnly = true;
        DocumentSet_TextBox.Size = new System.Drawing.Size(194, 23);
        DocumentSet_TextBox.TabIndex = 4;
        // 
        // NewDocument_TableLayoutPanel
        // 
        NewDocument_TableLayoutPanel.ColumnCount = 2;
        NewDocument_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        NewDocument_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        NewDocument_TableLayoutPanel.Controls.Add(ActionTasks_Button, 0, 2);
        NewDocument_TableLayoutPanel.Controls.Add(IndexCount_Label, 1, 1);
        NewDocument_TableLayoutPanel.Controls.Add(SearchIndexes_Button, 0, 1);
        NewDocument_TableLayoutPanel.Controls.Add(NewDocument_DataGridView, 0, 0);
        NewDocument_TableLayoutPanel.Controls.Add(TaskCount_Label, 1, 2);
        NewDocument_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        NewDocument_TableLayoutPanel.Location = new System.Drawing.Point(10, 113);
        NewDocument_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
        NewDocument_TableLayoutPanel.Name = "NewDocument_TableLayoutPanel";
        NewDocument_TableLayoutPanel.RowCount = 3;
        NewDocument_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        NewDocument_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        NewDocument_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        NewDocument_TableLayoutPanel.Size = new System.Drawing.Size(441, 302);
        NewDocument_TableLayoutPanel.TabIndex = 3;
        // 
        // ActionTasks_Button
        // 
        ActionTasks_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        ActionTasks_Button.AutoSize = true;
        ActionTasks_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        ActionTasks_Button.Location = new System.Drawing.Point(3, 269);
        ActionTasks_Button.MinimumSize = new System.Drawing.Size(90, 30);
        ActionTasks_Button.Name = "ActionTasks_Button";
        ActionTasks_Button.Size = new System.Drawing.Size(90, 30);
        ActionTasks_Button.TabIndex = 3;
        ActionTasks_Button.Text = "&Action Task(s)";
        ActionTasks_Button.UseVisualStyleBackColor = true;
        ActionTasks_Button.Click += ActionTasks_Button_Click;
        // 
        // IndexCount_Label
        // 
        IndexCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        IndexCount_Label.AutoSize = true;
        IndexCount_Label.Location = new System.Drawing.Point(100, 240);
        IndexCount_Label.Name = "IndexCount_Label";
        IndexCount_Label.Size = new System.Drawing.Size(90, 15);
        IndexCount_Label.TabIndex = 2;
        IndexCount_Label.Text = "Index count = 0";
        // 
        // SearchIndexes_Button
        // 
        SearchIndexes_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        SearchIndexes_Button.AutoSize = true;
        SearchIndexes_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SearchIndexes_Button.Location = new System.Drawing.Point(3, 233);
        SearchIndexes_Button.MinimumSize = new System.Drawing.Size(90, 30);
        SearchIndexes_Button.Name = "SearchIndexes_Button";
        SearchIndexes_Button.Size = new System.Drawing.Size(91, 30);
        SearchIndexes_Button.TabIndex = 1;
        SearchIndexes_Button.Text = "Select Indexes";
        SearchIndexes_Button.UseVisualStyleBackColor = true;
        SearchIndexes_Button.Click += SearchIndexes_Button_Click;
        // 
        // NewDocument_DataGridView
        // 
        NewDocument_DataGridView.AllowUserToAddRows = false;
        NewDocument_DataGridView.AllowUserToDeleteRows = false;
        NewDocument_DataGridView.BackgroundColor = System.Drawing.Color.White;
        NewDocument_DataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        NewDocument_DataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
        NewDocument_DataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        NewDocument_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        NewDocument_DataGridView.ColumnHeadersVisible = false;
        NewDocument_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column1, Column2 });
        NewDocument_TableLayoutPanel.SetColumnSpan(NewDocument_DataGridView, 2);
        NewDocument_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
        NewDocument_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
        NewDocument_DataGridView.EnableHeadersVisualStyles = false;
        NewDocument_DataGridView.Location = new System.Drawing.Point(3, 3);
        NewDocument_DataGridView.MultiSelect = false;
        NewDocument_DataGridView.Name = "NewDocument_DataGridView";
        NewDocument_DataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
        NewDocument_DataGridView.RowHeadersVisible = false;
        NewDocument_DataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        NewDocument_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
        NewDocument_DataGridView.ShowCellToolTips = false;
        NewDocument_DataGridView.ShowEditingIcon = false;
        NewDocument_DataGridView.ShowRowErrors = false;
        NewDocument_DataGridView.Size = new System.Drawing.Size(435, 224);
        NewDocument_DataGridView.TabIndex = 0;
        NewDocument_DataGridView.CellEnter += NewDocument_DataGridView_CellEnter;
        NewDocument_DataGridView.DataError += NewDocument_DataGridView_DataError;
        NewDocument_DataGridView.EditingControlShowing += NewDocument_DataGridView_EditingControlShowing;
        // 
        // Column1
        // 
        Column1.HeaderText = "caption";
        Column1.Name = "Column1";
        Column1.ReadOnly = true;
        // 
        // Column2
        // 
        Column2.HeaderText = "input";
        Column2.Name = "Column2";
        // 
        // TaskCount_Label
        // 
        TaskCount_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        TaskCount_Label.AutoSize = true;
        TaskCount_Label.Location = new System.Drawing.Point(100, 276);
        TaskCount_Label.Name = "TaskCount_Label";
        TaskCount_Label.Size = new System.Drawing.Size(83, 15);
        TaskCount_Label.TabIndex = 4;
        TaskCount_Label.Text = "Task count = 0";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.Controls.Add(OK_Button, 0, 0);
        tableLayoutPanel1.Controls.Add(Cancel_Button, 1, 0);
        tableLayoutPanel1.Location = new System.Drawing.Point(265, 427);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 1;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.Size = new System.Drawing.Size(192, 36);
        tableLayoutPanel1.TabIndex = 1;
        // 
        // OK_Button
        // 
        OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(3, 3);
        OK_Button.MinimumSize = new System.Drawing.Size(90, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(90, 30);
        OK_Button.TabIndex = 0;
        OK_Button.Text = "OK";
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(99, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(90, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(90, 30);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // tableLayoutPanel3
        // 
        tableLayoutPanel3.ColumnCount = 1;
        tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel3.Controls.Add(tableLayoutPanel1, 0, 1);
        tableLayoutPanel3.Controls.Add(tableLayoutPanel4, 0, 0);
        tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel3.Name = "tableLayoutPanel3";
        tableLayoutPanel3.RowCount = 2;
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel3.Size = new System.Drawing.Size(460, 466);
        tableLayoutPanel3.TabIndex = 0;
        // 
        // OutputDocument_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        CancelButton = Cancel_Button;
        ClientSize = new System.Drawing.Size(460, 466);
        Controls.Add(tableLayoutPanel3);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimumSize = new System.Drawing.Size(466, 417);
        Name = "OutputDocument_Form";
        Text = "Save Document";
        Load += OutputDocument_Form_Load;
        Shown += OutputDocument_Form_Shown;
        tableLayoutPanel4.ResumeLayout(false);
        tableLayoutPanel4.PerformLayout();
        NewVersion_TableLayoutPanel.ResumeLayout(false);
        NewVersion_TableLayoutPanel.PerformLayout();
        NewDocument_TableLayoutPanel.ResumeLayout(false);
        NewDocument_TableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)NewDocument_DataGridView).EndInit();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        tableLayoutPanel3.ResumeLayout(false);
        tableLayoutPanel3.PerformLayout();
        ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    private System.Windows.Forms.RadioButton NewVersion_RadioButton;
    private System.Windows.Forms.RadioButton NewDocument_RadioButton;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.TableLayoutPanel NewVersion_TableLayoutPanel;
    private System.Windows.Forms.TextBox DocumentNo_TextBox;
    private System.Windows.Forms.Label DocumentId_Label;
    private System.Windows.Forms.Button SearchDocuments_Button;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Button SearchIndexes_Button;
    private System.Windows.Forms.Label IndexCount_Label;
    private System.Windows.Forms.TableLayoutPanel NewDocument_TableLayoutPanel;
    private System.Windows.Forms.DataGridView NewDocument_DataGridView;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    private System.Windows.Forms.Label DocSetId_Label;
    private System.Windows.Forms.TextBox DocumentSet_TextBox;
    private System.Windows.Forms.Button ActionTasks_Button;
    private System.Windows.Forms.Label TaskCount_Label;
}
