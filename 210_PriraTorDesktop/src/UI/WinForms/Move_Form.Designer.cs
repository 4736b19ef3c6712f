using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms;

partial class Move_Form : FenveTia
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
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Move_Form));
        Main_TableLayoutPanel = new TableLayoutPanel();
        StartingPageNumber_Label = new Label();
        NumberOfPages_Label = new Label();
        MoveToPageNumber_Label = new Label();
        Move_Button = new Button();
        Cancel_Button = new Button();
        TotalPageCount_Label = new Label();
        StartingPageNumber_UpDown = new NumericUpDown();
        PagesToMoveCount_UpDown = new NumericUpDown();
        TargetPage_UpDown = new NumericUpDown();
        Main_ToolTip = new ToolTip(components);
        Main_TableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)StartingPageNumber_UpDown).BeginInit();
        ((System.ComponentModel.ISupportInitialize)PagesToMoveCount_UpDown).BeginInit();
        ((System.ComponentModel.ISupportInitialize)TargetPage_UpDown).BeginInit();
        SuspendLayout();
        //
        // Main_TableLayoutPanel
        //
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(StartingPageNumber_Label, 0, 0);
        Main_TableLayoutPanel.Controls.Add(NumberOfPages_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(MoveToPageNumber_Label, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Move_Button, 0, 5);
        Main_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 5);
        Main_TableLayoutPanel.Controls.Add(TotalPageCount_Label, 0, 4);
        Main_TableLayoutPanel.Controls.Add(StartingPageNumber_UpDown, 1, 0);
        Main_TableLayoutPanel.Controls.Add(PagesToMoveCount_UpDown, 1, 1);
        Main_TableLayoutPanel.Controls.Add(TargetPage_UpDown, 1, 2);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 6;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.Size = new System.Drawing.Size(247, 143);
        Main_TableLayoutPanel.TabIndex = 0;
        //
        // StartingPageNumber_Label
        //
        StartingPageNumber_Label.Anchor = AnchorStyles.Left;
        StartingPageNumber_Label.AutoSize = true;
        StartingPageNumber_Label.Location = new System.Drawing.Point(3, 6);
        StartingPageNumber_Label.Name = "StartingPageNumber_Label";
        StartingPageNumber_Label.Size = new System.Drawing.Size(132, 15);
        StartingPageNumber_Label.TabIndex = 0;
        StartingPageNumber_Label.Text = "Starting Page Number:";
        //
        // NumberOfPages_Label
        //
        NumberOfPages_Label.Anchor = AnchorStyles.Left;
        NumberOfPages_Label.AutoSize = true;
        NumberOfPages_Label.Location = new System.Drawing.Point(3, 33);
        NumberOfPages_Label.Name = "NumberOfPages_Label";
        NumberOfPages_Label.Size = new System.Drawing.Size(106, 15);
        NumberOfPages_Label.TabIndex = 1;
        NumberOfPages_Label.Text = "Number of Pages:";
        //
        // MoveToPageNumber_Label
        //
        MoveToPageNumber_Label.Anchor = AnchorStyles.Left;
        MoveToPageNumber_Label.AutoSize = true;
        MoveToPageNumber_Label.Location = new System.Drawing.Point(3, 60);
        MoveToPageNumber_Label.Name = "MoveToPageNumber_Label";
        MoveToPageNumber_Label.Size = new System.Drawing.Size(133, 15);
        MoveToPageNumber_Label.TabIndex = 2;
        MoveToPageNumber_Label.Text = "Move to Page Number:";
        //
        // Move_Button
        //
        Move_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Move_Button.AutoSize = true;
        Move_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Move_Button.DialogResult = DialogResult.OK;
        Move_Button.Location = new System.Drawing.Point(41, 110);
        Move_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Move_Button.Name = "Move_Button";
        Move_Button.Size = new System.Drawing.Size(95, 30);
        Move_Button.TabIndex = 3;
        Move_Button.Text = "&Move";
        Main_ToolTip.SetToolTip(Move_Button, "Move the pages");
        Move_Button.UseVisualStyleBackColor = true;
        //
        // Cancel_Button
        //
        Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(149, 110);
        Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(95, 30);
        Cancel_Button.TabIndex = 4;
        Cancel_Button.Text = "&Cancel";
        Main_ToolTip.SetToolTip(Cancel_Button, "Cancel the move operation");
        Cancel_Button.UseVisualStyleBackColor = true;
        //
        // TotalPageCount_Label
        //
        TotalPageCount_Label.Anchor = AnchorStyles.Left;
        TotalPageCount_Label.AutoSize = true;
        Main_TableLayoutPanel.SetColumnSpan(TotalPageCount_Label, 2);
        TotalPageCount_Label.Location = new System.Drawing.Point(3, 81);
        TotalPageCount_Label.Name = "TotalPageCount_Label";
        TotalPageCount_Label.Size = new System.Drawing.Size(114, 15);
        TotalPageCount_Label.TabIndex = 8;
        TotalPageCount_Label.Text = "Total Page Count = ";
        //
        // StartingPageNumber_UpDown
        //
        StartingPageNumber_UpDown.Location = new System.Drawing.Point(142, 3);
        StartingPageNumber_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        StartingPageNumber_UpDown.Name = "StartingPageNumber_UpDown";
        StartingPageNumber_UpDown.Size = new System.Drawing.Size(93, 21);
        StartingPageNumber_UpDown.TabIndex = 9;
        Main_ToolTip.SetToolTip(StartingPageNumber_UpDown, "Enter the starting page number");
        StartingPageNumber_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
        StartingPageNumber_UpDown.ValueChanged += StartingPageNumber_UpDown_ValueChanged;
        //
        // PagesToMoveCount_UpDown
        //
        PagesToMoveCount_UpDown.Location = new System.Drawing.Point(142, 30);
        PagesToMoveCount_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        PagesToMoveCount_UpDown.Name = "PagesToMoveCount_UpDown";
        PagesToMoveCount_UpDown.Size = new System.Drawing.Size(93, 21);
        PagesToMoveCount_UpDown.TabIndex = 10;
        Main_ToolTip.SetToolTip(PagesToMoveCount_UpDown, "Enter the number of pages to move");
        PagesToMoveCount_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
        PagesToMoveCount_UpDown.ValueChanged += PagesToMoveCount_UpDown_ValueChanged;
        //
        // TargetPage_UpDown
        //
        TargetPage_UpDown.Location = new System.Drawing.Point(142, 57);
        TargetPage_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        TargetPage_UpDown.Name = "TargetPage_UpDown";
        TargetPage_UpDown.Size = new System.Drawing.Size(93, 21);
        TargetPage_UpDown.TabIndex = 11;
        Main_ToolTip.SetToolTip(TargetPage_UpDown, "Move the pages to start at this page number");
        TargetPage_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
        //
        // Move_Form
        //
        AcceptButton = Move_Button;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        CancelButton = Cancel_Button;
        ClientSize = new System.Drawing.Size(247, 143);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Move_Form";
        Text = "Move Pages";
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)StartingPageNumber_UpDown).EndInit();
        ((System.ComponentModel.ISupportInitialize)PagesToMoveCount_UpDown).EndInit();
        ((System.ComponentModel.ISupportInitialize)TargetPage_UpDown).EndInit();
        ResumeLayout(false);
        PerformLayout();

    }

    #endregion

    private TableLayoutPanel Main_TableLayoutPanel;
    private Label StartingPageNumber_Label;
    private Label NumberOfPages_Label;
    private Label MoveToPageNumber_Label;
    private Button Move_Button;
    private Button Cancel_Button;
    private Label TotalPageCount_Label;
    private ToolTip Main_ToolTip;
    private NumericUpDown StartingPageNumber_UpDown;
    private NumericUpDown PagesToMoveCount_UpDown;
    private NumericUpDown TargetPage_UpDown;
}
