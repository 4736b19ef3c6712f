/*
 * Shows a list of string-array rows as a grid in a dialog. The first row becomes the column
 * headers; each later row is parsed cell by cell into int, decimal or text, and cells carrying a
 * marker prefix get a coloured background and reveal a matching legend label. Loading happens in
 * SetupForm, which is handed to ShowOIDialog, and Reload rebuilds the grid from the same
 * _resultRows. The first click in the header band removes rows with an empty first cell and
 * reconciles column value types for sorting. Printing lays the grid out as padded monospaced text
 * on one landscape page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class Results_Form : FenveTia
{
    /// <summary>
    /// Only affects the window title chosen in SetupForm.
    /// </summary>
    internal enum ResultsFormMode_Enum
    {
        DataZone_Mode,
        GroupZone_Mode,
        RegistrationPoints_Mode,
    }

    private ResultsFormMode_Enum _formMode;
    private readonly System.Drawing.Printing.PrintDocument _printDocument;
    /// <summary>
    /// Set after the first header-click cleanup so it runs once; Reload clears it so a fresh grid
    /// can be cleaned again.
    /// </summary>
    private bool _summaryRowsRemoved;
    /// <summary>
    /// Kept so Reload can rebuild the grid; entry 0 is used as the header row.
    /// </summary>
    private IList<string[]> _resultRows;

    internal Results_Form(PriraTor.Core.Common.AppContext app_context, ResultsFormMode_Enum form_mode, IList<string[]> result_rows, ILogger logger)
        : base(app_context, logger)
    {
        _formMode = form_mode;
        _resultRows = result_rows;
        InitializeComponent();
        _printDocument = new System.Drawing.Printing.PrintDocument();
        // The handler is attached once here, so repeated prints reuse the same document and
        // handler.
        _printDocument.PrintPage += PrintDocument_PrintPage;
    }

    #region Event Handlers

    private void Print_Button_Click(object sender, EventArgs e)
    {
        using var print_dialog = new System.Windows.Forms.PrintDialog();
        print_dialog.Document = _printDocument;
        // Set before the dialog opens, so the dialog starts from landscape settings.
        _printDocument.DefaultPageSettings.Landscape = true;
        if (print_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            _printDocument.Print();
        }
    }

    private void PrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        // A fixed-pitch font keeps the space-padded columns from CreatePrintedOutput aligned.
        using var printFont = new System.Drawing.Font("Courier New", 8);

        // With no Graphics nothing is drawn and the page is left blank.
        if (e.Graphics is not { } gfx)
        {
            return;
        }

        // The whole text is drawn in one call, 50 units in from the top-left corner.
        gfx.DrawString(CreatePrintedOutput(), printFont, System.Drawing.Brushes.Black, 50, 50);
    }

    internal System.Windows.Forms.DialogResult ShowResultsDialog(System.Windows.Forms.IWin32Window owner)
    {
        return ShowOIDialog(owner, SetupForm);
    }

    private bool SetupForm()
    {
        LoadResultsToGrid();

        // No default case: an unlisted mode keeps the designer title "Results".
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
        Results_DataGridView.Rows.Clear();
        // Columns are cleared as well as rows, so the next row AddRow sees is treated as the
        // header row again.
        Results_DataGridView.Columns.Clear();
        foreach (string[] temp_row in _resultRows)
        {
            AddRow(temp_row);
        }

        DeleteBlankRows();
        Results_DataGridView.AllowUserToResizeColumns = true;
        // Turns off the designer's DisplayedCells auto-sizing once the data is in, so users can
        // resize columns by hand.
        Results_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
    }

    private void DeleteBlankRows()
    {
        // Runs from the last row down so RemoveAt does not shift rows that are still to be
        // checked.
        for (int i = Results_DataGridView.RowCount - 1; i >= 0; i--)
        {
            bool delete_row = true;
            for (int j = 0; j < Results_DataGridView.ColumnCount; j++)
            {
                if (Results_DataGridView.Rows[i].Cells[j].Value != null)
                {
                    if (!string.IsNullOrEmpty(Results_DataGridView.Rows[i].Cells[j].Value?.ToString()))
                    {
                        delete_row = false;
                    }
                }
            }

            // A row is removed only when every cell is null or has empty text.
            if (delete_row)
            {
                Results_DataGridView.Rows.RemoveAt(i);
            }
        }
    }

    private bool AddRow(string[] row_items)
    {
        // Zero columns means no header row has been taken yet, so this row supplies the headers.
        bool first_time = Results_DataGridView.ColumnCount == 0 ? true : false;
        try
        {
            if (row_items != null)
            {
                if (first_time)
                {
                    while (Results_DataGridView.Columns.Count < row_items.Length)
                    {
                        // Column name is the header text in square brackets, and the header shows
                        // the plain text; CreatePrintedOutput prints the bracketed name.
                        Results_DataGridView.Columns.Add("[" + row_items[Results_DataGridView.Columns.Count] + "]", row_items[Results_DataGridView.Columns.Count]);
                    }

                    Results_DataGridView.AllowUserToResizeColumns = true;
                    GroupValidationErrors_Label.Visible = false;
                    SeriousErrors_Label.Visible = false;
                    ConfidenceErrors_Label.Visible = false;
                    // The header row adds no data row. It also hides all three legend labels,
                    // which later marker cells turn back on.
                    return true;
                }
                else
                {
                    // A data row longer than the header row gets extra untitled columns named
                    // ColumnN. A shorter row leaves its trailing cells null.
                    while (Results_DataGridView.ColumnCount < row_items.Length)
                    {
                        _logger.LogWarning("Adding supplementary column to allow for extra results");
                        Results_DataGridView.Columns.Add($"Column{Results_DataGridView.ColumnCount}", string.Empty);
                    }
                }

                Results_DataGridView.Rows.Add();

                for (int i = 0; i < row_items.Length; i++)
                {
                    string temp_item = row_items[i] ?? string.Empty;

                    DataGridViewCell cell = Results_DataGridView.Rows[Results_DataGridView.Rows.Count - 1].Cells[i];
                    DataGridViewCellStyle templateCellStyle = new DataGridViewCellStyle();
                    templateCellStyle.Font = new System.Drawing.Font(Results_DataGridView.Font, System.Drawing.FontStyle.Bold);

                    // Each marker prefix sets a bold style and a background colour, and every
                    // occurrence of the marker is removed from the shown text.
                    if (temp_item.StartsWith("<%GE%>"))
                    {
                        _logger.LogWarning("Found group error: " + temp_item.Replace("<%GE%>", string.Empty));
                        _logger.LogTrace($"Cell Address: {cell.ColumnIndex}:{cell.RowIndex}");
                        cell.Style = templateCellStyle;
                        cell.Style.BackColor = System.Drawing.Color.Orange;
                        cell.Value = temp_item.Replace("<%GE%>", string.Empty);
                        GroupValidationErrors_Label.Visible = true;
                    }
                    else if (temp_item.StartsWith("<%SE%>"))
                    {
                        _logger.LogWarning("Found serious error");
                        cell.Style = templateCellStyle;
                        cell.Style.BackColor = System.Drawing.Color.Red;
                        cell.Value = temp_item.Replace("<%SE%>", string.Empty);
                        SeriousErrors_Label.Visible = true;
                    }
                    else if (temp_item.StartsWith("<%RE%>"))
                    {
                        _logger.LogWarning("Found confidence error");
                        cell.Style = templateCellStyle;
                        cell.Style.BackColor = System.Drawing.Color.Yellow;
                        cell.Value = temp_item.Replace("<%RE%>", string.Empty);
                        ConfidenceErrors_Label.Visible = true;
                    }
                    else
                    {
                        // Text starting with "0" is kept as text, so "007", "0" and "0.5" stay
                        // strings, while "12" becomes int 12 and "-5" becomes int -5. The column's
                        // ValueType is set by the last cell that parsed, so one column can hold
                        // mixed types.
                        if (temp_item.Length > 0 && temp_item.Substring(0, 1) != "0" && int.TryParse(temp_item, out int result))
                        {
                            Results_DataGridView.Columns[i].ValueType = typeof(int);
                            cell.Value = result;
                        }
                        else
                        {
                            // Reached for values such as "3.5", which fail the int parse, giving
                            // decimal 3.5 and a decimal column type.
                            if (temp_item.Length > 0 && temp_item.Substring(0, 1) != "0" && decimal.TryParse(temp_item, out decimal decimal_result))
                            {
                                Results_DataGridView.Columns[i].ValueType = typeof(decimal);
                                cell.Value = decimal_result;
                            }
                            else
                            {
                                cell.Value = temp_item;
                            }
                        }
                    }
                }

                return true;
            }
            throw new ArgumentNullException("Row Items array cannot be null");
        }
        catch (Exception ex)
        {
            // LoadResultsToGrid ignores the false result, so a failed row is skipped after
            // logging. A null header row leaves ColumnCount at zero, and the next row becomes the
            // headers instead.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private string CreatePrintedOutput()
    {
        var printed_output = string.Empty;
        for (int i = 0; i < Results_DataGridView.RowCount; i++)
        {
            DataGridViewRow row = Results_DataGridView.Rows[i];
            // Header line comes from column names, such as "[Zone]", and has no leading space.
            // Each data line starts with one space.
            if (i == 0)
            {
                for (int j = 0; j < Results_DataGridView.ColumnCount; j++)
                {
                    printed_output += Results_DataGridView.Columns[j].Name.PadRight(MaxColumnWidth(j));
                }

                printed_output += "\n";
            }

            printed_output += " ";
            for (int j = 0; j < Results_DataGridView.ColumnCount; j++)
            {
                DataGridViewCell cell = row.Cells[j];
                // A null cell adds no text and no padding, so later values on that line move left.
                if (cell.Value != null)
                {
                    string text = cell.Value.ToString() ?? string.Empty;
                    printed_output += text.PadRight(MaxColumnWidth(j));
                }
            }

            printed_output = !string.IsNullOrEmpty(printed_output) ? printed_output + "\n" : printed_output;
        }

        return printed_output;
    }

    private int MaxColumnWidth(int column_index)
    {
        // Width is at least 10, raised to the longest cell text or column name, plus one for a
        // gap. A column with "Registration" (12 chars) and name "[Zone]" gives 13, and all-short
        // values give 11.
        int column_width = 10;
        for (int i = 0; i < Results_DataGridView.RowCount; i++)
        {
            DataGridViewCell cell = Results_DataGridView.Rows[i].Cells[column_index];
            if (cell.Value != null)
            {
                column_width = column_width < cell.Value.ToString().Length ? cell.Value.ToString().Length : column_width;
            }

            column_width = column_width < Results_DataGridView.Columns[column_index].Name.Length ? Results_DataGridView.Columns[column_index].Name.Length : column_width;
        }

        return column_width + 1;
    }

    // https://stackoverflow.com/questions/13635939/datagridview-column-can-not-sort-numerically
    private void Results_DataGridView_MouseDown(object sender, MouseEventArgs e)
    {
        if (!_summaryRowsRemoved)
        {
            // Acts only on clicks within the column header band, which is where a sort starts.
            if (e.Y <= Results_DataGridView.ColumnHeadersHeight)
            {
                _logger.LogTrace("Removing summary rows");
                for (int i = Results_DataGridView.RowCount - 1; i >= 0; i--)
                {
                    DataGridViewRow row = Results_DataGridView.Rows[i];
                    // Any row whose first cell is null or formats to empty text is removed; the
                    // scan runs backward so removals don't skip rows.
                    if (row.Cells[0].Value != null)
                    {
                        if (!string.IsNullOrEmpty(row.Cells[0].FormattedValue?.ToString()))
                        {
                            continue;
                        }
                    }

                    Results_DataGridView.Rows.Remove(row);
                }

                PrepareColumnsForSorting();
                _summaryRowsRemoved = true;
            }
        }
    }

    private void PrepareColumnsForSorting()
    {
        for (int columnIndex = 0; columnIndex < Results_DataGridView.ColumnCount; columnIndex++)
        {
            DataGridViewColumn column = Results_DataGridView.Columns[columnIndex];

            // An int column stays int only if every row's formatted value parses as a decimal.
            // Otherwise, and for a decimal column as soon as any row exists, it becomes string. A
            // column of any other type is left unchanged.
            if (column.ValueType != typeof(string))
            {
                for (int rowIndex = 0; rowIndex < Results_DataGridView.RowCount; rowIndex++)
                {
                    DataGridViewRow row = Results_DataGridView.Rows[rowIndex];
                    decimal decimalValue;
                    if (column.ValueType != typeof(decimal))
                    {
                        if (column.ValueType != typeof(int))
                        {
                            continue;
                        }

                        if (decimal.TryParse(row.Cells[columnIndex].FormattedValue?.ToString(), out decimalValue))
                        {
                            continue;
                        }
                    }

                    column.ValueType = typeof(string);
                    // Undoes the loop's increment so the same column is revisited, now as string,
                    // and its cells are rewritten by the else branch.
                    columnIndex--;
                    break;
                }
            }
            else
            {
                for (int rowIndex = 0; rowIndex < Results_DataGridView.RowCount; rowIndex++)
                {
                    DataGridViewRow row = Results_DataGridView.Rows[rowIndex];
                    // Replaces each value with its formatted text, so a string column holds only
                    // strings even where cells had been stored as int or decimal.
                    row.Cells[columnIndex].Value = row.Cells[columnIndex].FormattedValue?.ToString() ?? string.Empty;
                }
            }
        }
    }

    private void Reload_Button_Click(object sender, EventArgs e)
    {
        // Clearing the flag first lets the header-click cleanup and type reconciliation run again
        // on the rebuilt grid.
        _summaryRowsRemoved = false;
        LoadResultsToGrid();
    }
    #endregion

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.DataGridView Results_DataGridView;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.Button Print_Button;
    private System.Windows.Forms.Label ConfidenceErrors_Label;
    private System.Windows.Forms.Label GroupValidationErrors_Label;
    private System.Windows.Forms.Label SeriousErrors_Label;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.Button Reload_Button;
    private System.Windows.Forms.ToolTip Main_ToolTip;

    protected override void Dispose(bool disposing)
    {
        // Disposes designer components such as the tooltip; the base class then releases the form
        // itself.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        Results_DataGridView = new System.Windows.Forms.DataGridView();
        Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        Close_Button = new System.Windows.Forms.Button();
        Print_Button = new System.Windows.Forms.Button();
        Reload_Button = new System.Windows.Forms.Button();
        ConfidenceErrors_Label = new System.Windows.Forms.Label();
        GroupValidationErrors_Label = new System.Windows.Forms.Label();
        SeriousErrors_Label = new System.Windows.Forms.Label();
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Main_ToolTip = new System.Windows.Forms.ToolTip(components);
        ((System.ComponentModel.ISupportInitialize)Results_DataGridView).BeginInit();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        //
        // Results_DataGridView
        //
        Results_DataGridView.AllowUserToAddRows = false;
        Results_DataGridView.AllowUserToDeleteRows = false;
        Results_DataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        Results_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
        Results_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Main_TableLayoutPanel.SetColumnSpan(Results_DataGridView, 2);
        Results_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
        Results_DataGridView.Location = new System.Drawing.Point(2, 2);
        Results_DataGridView.Margin = new System.Windows.Forms.Padding(2);
        Results_DataGridView.Name = "Results_DataGridView";
        Results_DataGridView.RowTemplate.Height = 24;
        Results_DataGridView.Size = new System.Drawing.Size(480, 114);
        Results_DataGridView.TabIndex = 0;
        Results_DataGridView.MouseDown += Results_DataGridView_MouseDown;
        //
        // Buttons_FlowLayoutPanel
        //
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Print_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Reload_Button);
        Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(182, 130);
        Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Main_TableLayoutPanel.SetRowSpan(Buttons_FlowLayoutPanel, 3);
        Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(300, 34);
        Buttons_FlowLayoutPanel.TabIndex = 4;
        Buttons_FlowLayoutPanel.WrapContents = false;
        //
        // Close_Button
        //
        Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Close_Button.Location = new System.Drawing.Point(203, 2);
        Close_Button.Margin = new System.Windows.Forms.Padding(2);
        Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(95, 30);
        Close_Button.TabIndex = 2;
        Close_Button.Text = "&Close";
        Main_ToolTip.SetToolTip(Close_Button, "Close this window");
        Close_Button.UseVisualStyleBackColor = true;
        //
        // Print_Button
        //
        Print_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Print_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
        Print_Button.Location = new System.Drawing.Point(104, 2);
        Print_Button.Margin = new System.Windows.Forms.Padding(2);
        Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new System.Drawing.Size(95, 30);
        Print_Button.TabIndex = 1;
        Print_Button.Text = "&Print";
        Main_ToolTip.SetToolTip(Print_Button, "Print the results");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += Print_Button_Click;
        //
        // Reload_Button
        //
        Reload_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Reload_Button.AutoSize = true;
        Reload_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Reload_Button.Location = new System.Drawing.Point(5, 2);
        Reload_Button.Margin = new System.Windows.Forms.Padding(2);
        Reload_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Reload_Button.Name = "Reload_Button";
        Reload_Button.Size = new System.Drawing.Size(95, 30);
        Reload_Button.TabIndex = 0;
        Reload_Button.Text = "&Reload";
        Main_ToolTip.SetToolTip(Reload_Button, "Reload the original results to the grid");
        Reload_Button.UseVisualStyleBackColor = true;
        Reload_Button.Click += Reload_Button_Click;
        //
        // ConfidenceErrors_Label
        //
        ConfidenceErrors_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        ConfidenceErrors_Label.AutoSize = true;
        ConfidenceErrors_Label.BackColor = System.Drawing.Color.Yellow;
        ConfidenceErrors_Label.Location = new System.Drawing.Point(2, 118);
        ConfidenceErrors_Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        ConfidenceErrors_Label.MinimumSize = new System.Drawing.Size(176, 16);
        ConfidenceErrors_Label.Name = "ConfidenceErrors_Label";
        ConfidenceErrors_Label.Size = new System.Drawing.Size(176, 16);
        ConfidenceErrors_Label.TabIndex = 1;
        ConfidenceErrors_Label.Text = "Recognition Confidence Errors";
        ConfidenceErrors_Label.Visible = false;
        //
        // GroupValidationErrors_Label
        //
        GroupValidationErrors_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        GroupValidationErrors_Label.AutoSize = true;
        GroupValidationErrors_Label.BackColor = System.Drawing.Color.FromArgb(255, 128, 0);
        GroupValidationErrors_Label.Location = new System.Drawing.Point(2, 134);
        GroupValidationErrors_Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        GroupValidationErrors_Label.MinimumSize = new System.Drawing.Size(176, 16);
        GroupValidationErrors_Label.Name = "GroupValidationErrors_Label";
        GroupValidationErrors_Label.Size = new System.Drawing.Size(176, 16);
        GroupValidationErrors_Label.TabIndex = 2;
        GroupValidationErrors_Label.Text = "Group Validation Errors";
        GroupValidationErrors_Label.Visible = false;
        //
        // SeriousErrors_Label
        //
        SeriousErrors_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        SeriousErrors_Label.AutoSize = true;
        SeriousErrors_Label.BackColor = System.Drawing.Color.Red;
        SeriousErrors_Label.Location = new System.Drawing.Point(2, 150);
        SeriousErrors_Label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        SeriousErrors_Label.MinimumSize = new System.Drawing.Size(176, 16);
        SeriousErrors_Label.Name = "SeriousErrors_Label";
        SeriousErrors_Label.Size = new System.Drawing.Size(176, 16);
        SeriousErrors_Label.TabIndex = 3;
        SeriousErrors_Label.Text = "Detected Serious Errors";
        SeriousErrors_Label.Visible = false;
        //
        // Main_TableLayoutPanel
        //
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(Results_DataGridView, 0, 0);
        Main_TableLayoutPanel.Controls.Add(SeriousErrors_Label, 0, 3);
        Main_TableLayoutPanel.Controls.Add(ConfidenceErrors_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(GroupValidationErrors_Label, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 4;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(484, 166);
        Main_TableLayoutPanel.TabIndex = 0;
        //
        // Results_Form
        //
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(484, 166);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        Margin = new System.Windows.Forms.Padding(2);
        MinimumSize = new System.Drawing.Size(500, 204);
        Name = "Results_Form";
        Text = "Results";
        ((System.ComponentModel.ISupportInitialize)Results_DataGridView).EndInit();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
