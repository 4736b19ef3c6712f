namespace PriraTor.Desktop.UI.WinForms.Controls;

partial class ProcessActionsGridView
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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.ProcessActions_DataGridView = new System.Windows.Forms.DataGridView();
        this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.dataGridViewComboBoxColumn3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.LogicalOperator_Column = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.LeftSourceIndex_Column = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.LeftStaticValue_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ComparisonType_Column = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.RightSourceIndex_Column = new System.Windows.Forms.DataGridViewComboBoxColumn();
        this.RightStaticValue_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(this.ProcessActions_DataGridView)).BeginInit();
        SuspendLayout();
        // 
        // ProcessActions_DataGridView
        // 
        ProcessActions_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        ProcessActions_DataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
        ProcessActions_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        ProcessActions_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.LogicalOperator_Column, this.LeftSourceIndex_Column, this.LeftStaticValue_Column, this.ComparisonType_Column, this.RightSourceIndex_Column, this.RightStaticValue_Column });
        ProcessActions_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
        ProcessActions_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
        ProcessActions_DataGridView.Location = new System.Drawing.Point(0, 0);
        ProcessActions_DataGridView.Name = "ProcessActions_DataGridView";
        ProcessActions_DataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
        ProcessActions_DataGridView.ShowCellErrors = false;
        ProcessActions_DataGridView.ShowRowErrors = false;
        ProcessActions_DataGridView.Size = new System.Drawing.Size(630, 77);
        ProcessActions_DataGridView.TabIndex = 6;
        ProcessActions_DataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(ProcessActions_DataGridView_CellClick);
        ProcessActions_DataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(ProcessActions_DataGridView_CellPainting);
        ProcessActions_DataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(ProcessActions_DataGridView_CellValueChanged);
        ProcessActions_DataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(ProcessActions_DataGridView_DefaultValuesNeeded);
        ProcessActions_DataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(ProcessActions_DataGridView_RowsAdded);

        // 
        // dataGridViewComboBoxColumn1
        // 
        dataGridViewComboBoxColumn1.HeaderText = "Left Source";
        dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
        dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        dataGridViewComboBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        dataGridViewComboBoxColumn1.Width = 117;
        // 
        // dataGridViewTextBoxColumn1
        // 
        dataGridViewTextBoxColumn1.HeaderText = "Left Static Value";
        dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
        dataGridViewTextBoxColumn1.Width = 118;
        // 
        // dataGridViewComboBoxColumn2
        // 
        dataGridViewComboBoxColumn2.HeaderText = "Comparison";
        dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
        dataGridViewComboBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        dataGridViewComboBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        dataGridViewComboBoxColumn2.Width = 117;
        // 
        // dataGridViewComboBoxColumn3
        // 
        dataGridViewComboBoxColumn3.HeaderText = "Right Source";
        dataGridViewComboBoxColumn3.Name = "dataGridViewComboBoxColumn3";
        dataGridViewComboBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        dataGridViewComboBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        dataGridViewComboBoxColumn3.Width = 118;
        // 
        // dataGridViewTextBoxColumn2
        // 
        dataGridViewTextBoxColumn2.HeaderText = "Right Static Value";
        dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
        dataGridViewTextBoxColumn2.Width = 117;
        // 
        // LogicalOperator_Column
        // 
        LogicalOperator_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
        LogicalOperator_Column.HeaderText = "";
        LogicalOperator_Column.Name = "LogicalOperator_Column";
        LogicalOperator_Column.Width = 35;
        // 
        // LeftSourceIndex_Column
        // 
        LeftSourceIndex_Column.HeaderText = "Left Source";
        LeftSourceIndex_Column.Name = "LeftSourceIndex_Column";
        LeftSourceIndex_Column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        LeftSourceIndex_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // LeftStaticValue_Column
        // 
        LeftStaticValue_Column.HeaderText = "Left Static Value";
        LeftStaticValue_Column.Name = "LeftStaticValue_Column";
        // 
        // ComparisonType_Column
        // 
        ComparisonType_Column.HeaderText = "Comparison";
        ComparisonType_Column.Name = "ComparisonType_Column";
        ComparisonType_Column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        ComparisonType_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // RightSourceIndex_Column
        // 
        RightSourceIndex_Column.HeaderText = "Right Source";
        RightSourceIndex_Column.Name = "RightSourceIndex_Column";
        RightSourceIndex_Column.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        RightSourceIndex_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // RightStaticValue_Column
        // 
        RightStaticValue_Column.HeaderText = "Right Static Value";
        RightStaticValue_Column.Name = "RightStaticValue_Column";
        // 
        // ProcessActionsGridView
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(ProcessActions_DataGridView);
        Name = "ProcessActionsGridView";
        Size = new System.Drawing.Size(630, 77);
        ((System.ComponentModel.ISupportInitialize)ProcessActions_DataGridView).EndInit();
        ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.DataGridView ProcessActions_DataGridView;
    private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
    private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewComboBoxColumn LogicalOperator_Column;
    private System.Windows.Forms.DataGridViewComboBoxColumn LeftSourceIndex_Column;
    private System.Windows.Forms.DataGridViewTextBoxColumn LeftStaticValue_Column;
    private System.Windows.Forms.DataGridViewComboBoxColumn ComparisonType_Column;
    private System.Windows.Forms.DataGridViewComboBoxColumn RightSourceIndex_Column;
    private System.Windows.Forms.DataGridViewTextBoxColumn RightStaticValue_Column;
}
