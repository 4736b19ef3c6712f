/*
 * Shows result rows in a read-only grid dialog, colours flagged cells, and lets the user print or
 * reload them. ShowResultsDialog stores the mode and rows, then hands SetupForm to ShowOIDialog.
 * SetupForm rebuilds the grid through LoadResultsToGrid, which calls AddRow once per row and then
 * DeleteBlankRows. The first row becomes the column headers, and later rows become data with
 * numeric text converted to int or decimal. On the first header click, rows with an empty first
 * cell are removed and column types are reconciled; _summaryRowsRemoved guards this until Reload
 * rebuilds from the stored _resultRows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs;

internal class Results_Form: FenveTia
{
    /// <summary>
    /// Only changes the window title chosen in SetupForm.
    /// </summary>
    internal enum ResultsFormMode_Enum
    {
        DataZone_Mode,
        GroupZone_Mode,
        RegistrationPoints_Mode
    }

    internal Results_Form(PriraTor.Core.Common.AppContext app_context,
                          ILogger logger)
        : base(app_context, logger)
    {
        InitializeComponent();
        // One PrintDocument per form, with its page handler wired once here rather than on every
        // print.
        _printDocument = new PrintDocument();
        _printDocument.PrintPage += PrintDocument_PrintPage;
    }

    private void Print_Button_Click(object sender, EventArgs e)
    {
        using (PrintDialog print_dialog = new())
        {
            print_dialog.Document = _printDocument;
            // Set before ShowDialog so the dialog opens with landscape page settings.
            _printDocument.DefaultPageSettings.Landscape = true;
            // If the form is shown modally, Print_Button's DialogResult of OK also closes the form
            // once this handler returns.
            var result = print_dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _printDocument.Print();
            }
        }
    }

    private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
    {
        using (Font printerFont = new("Courier New", 8.0F))
        {
            // The whole grid is drawn as one text block at (50, 50) in a monospace font, so
            // PadRight columns line up. HasMorePages is never set, so a single page is printed.
            e.Graphics.DrawString(CreatePrintedOutput(), printerFont, Brushes.Black, 50, 50);
        }
    }

    #region Fields

    /// <summary>
    /// Read only by SetupForm to pick the title.
    /// </summary>
    private ResultsFormMode_Enum _formMode;
    private readonly PrintDocument _printDocument;
    /// <summary>
    /// Guards the one-time summary-row removal on header click. It is reset by Reload.
    /// </summary>
    private bool _summaryRowsRemoved;
    /// <summary>
    /// Kept after loading so Reload can rebuild the grid from the same rows.
    /// </summary>
    private IList<string[]> _resultRows;

    #endregion

    #region Public Methods

    internal DialogResult ShowResultsDialog(IWin32Window owner,
                                            ResultsFormMode_Enum form_mode,
                                            IList<string[]> result_rows)
    {
        // Stored before ShowOIDialog because SetupForm, passed to it as a callback, reads both
        // fields.
        _formMode = form_mode;
        _resultRows = result_rows;
        return ShowOIDialog(owner, SetupForm, null);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Always returns true. A mode outside the three cases leaves the designer title "Results".
    /// </summary>
    private bool SetupForm()
    {
        LoadResultsToGrid();

        switch (_formMode)
        {
            case ResultsFormMode_Enum.DataZone_Mode:
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Data Zone Results";
                break;
            case ResultsFormMode_Enum.GroupZone_Mode:
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Group Zone Results";
                break;
            case ResultsFormMode_Enum.RegistrationPoints_Mode:
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Registration Point Results";
                break;
        }

        return true;
    }

    private void LoadResultsToGrid()
    {
        // Columns are cleared as well as rows, so the next AddRow sees ColumnCount 0 and treats
        // the first row as headers again. Reload depends on this.
        Results_DataGridView.Rows.Clear();
        Results_DataGridView.Columns.Clear();
        foreach (var row in _resultRows)
        {
            AddRow(row);
        }

        DeleteBlankRows();
        Results_DataGridView.AllowUserToResizeColumns = true;
        // Turns off the designer's DisplayedCells auto-sizing so column widths stop being
        // recomputed and user resizing holds.
        Results_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
    }

    /// <summary>
    /// Walks bottom-up so RemoveAt never shifts a row that has not been checked yet.
    /// </summary>
    private void DeleteBlankRows()
    {
        //from bottom up check if blank and remove
        for (var i = Results_DataGridView.RowCount - 1; i >= 0; i--)
        {
            var blank = true;
            for (var c = 0; c < Results_DataGridView.ColumnCount; c++)
            {
                var cell = Results_DataGridView.Rows[i].Cells[c];
                // An int cell holding 0 still counts as content, because only null or an empty
                // string marks a cell blank.
                if (cell.Value != null && !string.IsNullOrEmpty(cell.Value.ToString()))
                {
                    blank = false;
                }
            }

            if (blank)
            {
                Results_DataGridView.Rows.RemoveAt(i);
            }
        }
    }

    private bool AddRow(string[] row_items)
    {
        // Decided before any column is added. An empty first array creates no columns, so the next
        // row is treated as headers instead.
        var initial_pass = Results_DataGridView.ColumnCount == 0;
        try
        {
            if (row_items != null)
            {
                //every row has to have the correct number of columns for the grid
                if (initial_pass)
                {
                    //create columns
                    //name columns based on first row contents (these will sometimes be string or numeric)
                    while (Results_DataGridView.Columns.Count < row_items.Length)
                    {
                        // Name gets brackets and HeaderText gets the raw value. For a first row
                        // {"Zone","Count"}, the Names are "[Zone]" and "[Count]". Printing uses
                        // these Names.
                        Results_DataGridView.Columns.Add("[" + row_items[Results_DataGridView.Columns.Count] + "]",
                                                        row_items[Results_DataGridView.Columns.Count]);
                    }

                    Results_DataGridView.AllowUserToResizeColumns = true;
                    // Each load starts with the labels hidden, so after Reload they reflect only
                    // the newly loaded rows.
                    GroupValidationErrors_Label.Visible = false;
                    SeriousErrors_Label.Visible = false;
                    ConfidenceErrors_Label.Visible = false;
                }
                else
                {
                    //add missing columns if needed
                    while (Results_DataGridView.ColumnCount < row_items.Length)
                    {
                        _logger.LogWarning("Adding supplementary column to allow for extra results");
                        // A longer row adds empty-headed columns named after the current count,
                        // e.g. a 3-column grid gains "Column3". A shorter row leaves its trailing
                        // cells empty.
                        Results_DataGridView.Columns.Add(string.Format("Column{0}", Results_DataGridView.ColumnCount),
                                                        string.Empty);
                    }

                    //add row - adding blank row and then populate each cell
                    Results_DataGridView.Rows.Add();

                    for (var i = 0; i < row_items.Length; i++)
                    {
                        var cell_val = row_items[i] ?? string.Empty;
                        // Rows.Add appends, so the last row is the one just added.
                        var cell = Results_DataGridView.Rows[Results_DataGridView.Rows.Count - 1].Cells[i];
                        var cell_style = new DataGridViewCellStyle();
                        cell_style.Font = new Font(Results_DataGridView.Font, FontStyle.Bold);

                        // Replace strips every occurrence of the marker, not only the leading one.
                        // The orange, red and yellow branches each show their matching legend
                        // label.
                        if (cell_val.StartsWith("<%GE%>")) //group validation error
                        {
                            _logger.LogWarning("Found group error: " + cell_val.Replace("<%GE%>", string.Empty));
                            _logger.LogTrace(string.Format("Cell Address: {0}:{1}", cell.ColumnIndex, cell.RowIndex));
                            cell.Style = cell_style;
                            cell.Style.BackColor = Color.Orange;
                            cell.Value = cell_val.Replace("<%GE%>", string.Empty);
                            GroupValidationErrors_Label.Visible = true;
                        }
                        else if (cell_val.StartsWith("<%SE%>"))
                        {
                            _logger.LogWarning("Found serious error");
                            cell.Style = cell_style;
                            cell.Style.BackColor = Color.Red;
                            cell.Value = cell_val.Replace("<%SE%>", string.Empty);
                            SeriousErrors_Label.Visible = true;
                        }
                        else if (cell_val.StartsWith("<%RE%>"))
                        {
                            _logger.LogWarning("Found confidence error");
                            cell.Style = cell_style;
                            cell.Style.BackColor = Color.Yellow;
                            cell.Value = cell_val.Replace("<%RE%>", string.Empty);
                            ConfidenceErrors_Label.Visible = true;
                        }
                        else
                        {
                            int intVal = 0;
                            // Text starting with "0" stays text, so "0", "0.5" and "007" keep
                            // their form; "-3" becomes int -3. Empty text also stays a string.
                            var ret = cell_val.Length > 0 && cell_val.Substring(0, 1) != "0" && int.TryParse(cell_val, out intVal);

                            if (ret)
                            {
                                // The column's ValueType is overwritten per cell, so it ends up as
                                // the type of the last numeric cell parsed in that column.
                                Results_DataGridView.Columns[i].ValueType = typeof(int);
                                cell.Value = intVal;
                                continue;
                            }

                            decimal decVal = 0m;
                            // Reached when the int parse fails, e.g. "2.75" becomes decimal 2.75.
                            ret = cell_val.Length > 0 && cell_val.Substring(0, 1) != "0" && decimal.TryParse(cell_val, out decVal);

                            if (ret)
                            {
                                Results_DataGridView.Columns[i].ValueType = typeof(decimal);
                                cell.Value = decVal;
                                continue;
                            }

                            cell.Value = cell_val;
                        }
                    }
                }

                return true;
            }

            // A null row lands here. The catch logs it and returns false, and LoadResultsToGrid
            // ignores the result, so the row is skipped.
            throw new ArgumentNullException("Row Items array cannot be null");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    private string CreatePrintedOutput()
    {
        var output = string.Empty;
        for (var i = 0; i < Results_DataGridView.RowCount; i++)
        {
            var row = Results_DataGridView.Rows[i];
            // Headings are written only alongside the first row, so an empty grid prints an empty
            // string.
            if (i == 0)
            {
                for (var c = 0; c < Results_DataGridView.ColumnCount; c++)
                {
                    //write column headings
                    output += Results_DataGridView.Columns[c].Name.PadRight(MaxColumnWidth(c));
                }

                output += "\n";
            }

            // Each data line starts with one space.
            output += " ";
            for (var c = 0; c < Results_DataGridView.ColumnCount; c++)
            {
                //write row
                var cell = row.Cells[c];
                // A null cell adds no padding, so later values on that line shift left.
                if (cell.Value != null)
                {
                    var outputString = cell.Value.ToString();
                    output += outputString.PadRight(MaxColumnWidth(c));
                }
            }

            // Output always holds at least the leading space here, so every row ends with a
            // newline.
            output = !string.IsNullOrEmpty(output) ? output + "\n" : output;
        }

        return output;
    }

    /// <summary>
    /// Width is the longest of 10, any cell's text and the column Name, plus 1 as a gap. For a
    /// longest value of 12 characters and the Name "[Total]", it returns 13. With no rows it
    /// returns 11.
    /// </summary>
    private int MaxColumnWidth(int column_index)
    {
        var MaxLen = 10; //editable minimum length to base column width on

        for (var i = 0; i < Results_DataGridView.RowCount; i++)
        {
            var cell = Results_DataGridView.Rows[i].Cells[column_index];
            if (cell.Value != null)
            {
                MaxLen = MaxLen < cell.Value.ToString().Length ? cell.Value.ToString().Length : MaxLen;
            }

            MaxLen = MaxLen < Results_DataGridView.Columns[column_index].Name.Length ? Results_DataGridView.Columns[column_index].Name.Length : MaxLen;
        }

        return MaxLen + 1;
    }

    private void Results_DataGridView_MouseDown(object sender, MouseEventArgs e)
    {
        //if a header is clicked and the summary rows have not been removed
        if (!_summaryRowsRemoved && e.Y <= Results_DataGridView.ColumnHeadersHeight)
        {
            _logger.LogTrace("Removing summary rows");
            // Bottom-up so removals don't skip rows. A row counts as summary when its first cell
            // is null or displays as empty.
            for (var i = Results_DataGridView.Rows.Count - 1; i >= 0; i--)
            {
                var row = Results_DataGridView.Rows[i];
                //look for and remove the summary rows
                if (row.Cells[0].Value == null || string.IsNullOrEmpty(row.Cells[0].FormattedValue.ToString()))
                {
                    Results_DataGridView.Rows.RemoveAt(i);
                }
            }

            // Runs after the removal, so only the remaining data rows decide each column's type.
            PrepareColumnsForSorting();
            //don't want to lose the comments in the summary
            _summaryRowsRemoved = true;
        }
    }

    /// <summary>
    /// Decimal columns always become text. Int columns stay int only if every cell's displayed text
    /// parses as a decimal. Columns of any other non-string type are left unchanged. For example,
    /// an int column holding 12 and "abc" becomes text.
    /// </summary>
    private void PrepareColumnsForSorting()
    {
        //convert each cell in a column to the type of the first cell
        decimal dVar = 0m;
        for (var c = 0; c < Results_DataGridView.ColumnCount; c++)
        {
            var column = Results_DataGridView.Columns[c];
            if (column.ValueType != typeof(string))
            {
                for (var r = 0; r < Results_DataGridView.RowCount; r++)
                {
                    var row = Results_DataGridView.Rows[r];
                    if (column.ValueType == typeof(decimal) || (column.ValueType == typeof(int) && !decimal.TryParse(row.Cells[c].FormattedValue.ToString(), out dVar)))
                    {
                        column.ValueType = typeof(string);
                        // Steps back so the same column is revisited as a string column, and the
                        // else branch rewrites its cells as text.
                        c--;
                        break;
                    }
                }
            }
            else
            {
                for (var r = 0; r < Results_DataGridView.RowCount; r++)
                {
                    var row = Results_DataGridView.Rows[r];
                    // Each value is replaced by its displayed text, so the cell's stored type
                    // matches the column.
                    row.Cells[c].Value = row.Cells[c].FormattedValue.ToString();
                }
            }
        }
    }

    private void Reload_Button_Click(object sender, EventArgs e)
    {
        // Reset before rebuilding so the next header click removes the reloaded summary rows
        // again.
        _summaryRowsRemoved = false;
        LoadResultsToGrid();
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Owns Main_ToolTip, which is created with this container, and is disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private DataGridView Results_DataGridView;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Close_Button;
    private Button Print_Button;
    private Label ConfidenceErrors_Label;
    private Label GroupValidationErrors_Label;
    private Label SeriousErrors_Label;
    private TableLayoutPanel Main_TableLayoutPanel;
    private Button Reload_Button;
    private ToolTip Main_ToolTip;

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///     true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        Results_DataGridView = new();
        Buttons_FlowLayoutPanel = new();
        Close_Button = new();
        Print_Button = new();
        Reload_Button = new();
        ConfidenceErrors_Label = new();
        GroupValidationErrors_Label = new();
        SeriousErrors_Label = new();
        Main_TableLayoutPanel = new();
        Main_ToolTip = new(components);
        ((ISupportInitialize)Results_DataGridView).BeginInit();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Results_DataGridView
        // 
        Results_DataGridView.AllowUserToAddRows = false;
        Results_DataGridView.AllowUserToDeleteRows = false;
        Results_DataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        Results_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
        Results_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Main_TableLayoutPanel.SetColumnSpan(Results_DataGridView, 2);
        Results_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
        Results_DataGridView.Location = new(2, 2);
        Results_DataGridView.Margin = new Padding(2);
        Results_DataGridView.Name = "Results_DataGridView";
        Results_DataGridView.RowTemplate.Height = 24;
        Results_DataGridView.Size = new(480, 114);
        Results_DataGridView.TabIndex = 0;
        Results_DataGridView.MouseDown += new(Results_DataGridView_MouseDown);
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Print_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Reload_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new(182, 130);
        Buttons_FlowLayoutPanel.Margin = new Padding(2);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Main_TableLayoutPanel.SetRowSpan(Buttons_FlowLayoutPanel, 3);
        Buttons_FlowLayoutPanel.Size = new(300, 34);
        Buttons_FlowLayoutPanel.TabIndex = 4;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Close_Button
        // 
        Close_Button.Anchor = AnchorStyles.Right;
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Close_Button.DialogResult = DialogResult.Cancel;
        Close_Button.Location = new(203, 2);
        Close_Button.Margin = new Padding(2);
        Close_Button.MinimumSize = new(95, 30);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new(95, 30);
        Close_Button.TabIndex = 2;
        Close_Button.Text = "&Close";
        Main_ToolTip.SetToolTip(Close_Button, "Close this window");
        Close_Button.UseVisualStyleBackColor = true;
        // 
        // Print_Button
        // 
        Print_Button.Anchor = AnchorStyles.Right;
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Print_Button.DialogResult = DialogResult.OK;
        Print_Button.Location = new(104, 2);
        Print_Button.Margin = new Padding(2);
        Print_Button.MinimumSize = new(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new(95, 30);
        Print_Button.TabIndex = 1;
        Print_Button.Text = "&Print";
        Main_ToolTip.SetToolTip(Print_Button, "Print the results");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += new(Print_Button_Click);
        // 
        // Reload_Button
        // 
        Reload_Button.Anchor = AnchorStyles.Right;
        Reload_Button.AutoSize = true;
        Reload_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Reload_Button.Location = new(5, 2);
        Reload_Button.Margin = new Padding(2);
        Reload_Button.MinimumSize = new(95, 30);
        Reload_Button.Name = "Reload_Button";
        Reload_Button.Size = new(95, 30);
        Reload_Button.TabIndex = 0;
        Reload_Button.Text = "&Reload";
        Main_ToolTip.SetToolTip(Reload_Button, "Reload the original results to the grid");
        Reload_Button.UseVisualStyleBackColor = true;
        Reload_Button.Click += new(Reload_Button_Click);
        // 
        // ConfidenceErrors_Label
        // 
        ConfidenceErrors_Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        ConfidenceErrors_Label.AutoSize = true;
        ConfidenceErrors_Label.BackColor = Color.Yellow;
        ConfidenceErrors_Label.Location = new(2, 118);
        ConfidenceErrors_Label.Margin = new Padding(2, 0, 2, 0);
        ConfidenceErrors_Label.MinimumSize = new(176, 16);
        ConfidenceErrors_Label.Name = "ConfidenceErrors_Label";
        ConfidenceErrors_Label.Size = new(176, 16);
        ConfidenceErrors_Label.TabIndex = 1;
        ConfidenceErrors_Label.Text = "Recognition Confidence Errors";
        ConfidenceErrors_Label.Visible = false;
        // 
        // GroupValidationErrors_Label
        // 
        GroupValidationErrors_Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        GroupValidationErrors_Label.AutoSize = true;
        GroupValidationErrors_Label.BackColor = Color.FromArgb(255, 128, 0);
        GroupValidationErrors_Label.Location = new(2, 134);
        GroupValidationErrors_Label.Margin = new Padding(2, 0, 2, 0);
        GroupValidationErrors_Label.MinimumSize = new(176, 16);
        GroupValidationErrors_Label.Name = "GroupValidationErrors_Label";
        GroupValidationErrors_Label.Size = new(176, 16);
        GroupValidationErrors_Label.TabIndex = 2;
        GroupValidationErrors_Label.Text = "Group Validation Errors";
        GroupValidationErrors_Label.Visible = false;
        // 
        // SeriousErrors_Label
        // 
        SeriousErrors_Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        SeriousErrors_Label.AutoSize = true;
        SeriousErrors_Label.BackColor = Color.Red;
        SeriousErrors_Label.Location = new(2, 150);
        SeriousErrors_Label.Margin = new Padding(2, 0, 2, 0);
        SeriousErrors_Label.MinimumSize = new(176, 16);
        SeriousErrors_Label.Name = "SeriousErrors_Label";
        SeriousErrors_Label.Size = new(176, 16);
        SeriousErrors_Label.TabIndex = 3;
        SeriousErrors_Label.Text = "Detected Serious Errors";
        SeriousErrors_Label.Visible = false;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(Results_DataGridView, 0, 0);
        Main_TableLayoutPanel.Controls.Add(SeriousErrors_Label, 0, 3);
        Main_TableLayoutPanel.Controls.Add(ConfidenceErrors_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(GroupValidationErrors_Label, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 4;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new(484, 166);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // Results_Form
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new(484, 166);
        Controls.Add(Main_TableLayoutPanel);
        Font = new("Microsoft Sans Serif", 9.0F);
        Margin = new Padding(2);
        MinimumSize = new(500, 204);
        Name = "Results_Form";
        Text = "Results";
        ((ISupportInitialize)Results_DataGridView).EndInit();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
