// Written for the build (lib/PriraTor.Windows): the desktop client's grids (KFI fields, grid columns, regexes,
// upload fields ...) are this DataGridView, painted double-buffered, with an optional row number in the row header.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Controls.DataGridViews;

public enum DataGridRowHeaderStyles
{
    /// <summary>The row header as the DataGridView draws it.</summary>
    Default,
    /// <summary>The row's number (from 1) in its header.</summary>
    Number,
    /// <summary>The row's number out of the row count ("3/10").</summary>
    NumberOfRow,
    /// <summary>The row's number, with the header column widened to fit it.</summary>
    Auto
}

public class DoubleBufferedDataGridView : DataGridView
{
    public DoubleBufferedDataGridView()
    {
        DoubleBuffered = true;
    }

    [DefaultValue(DataGridRowHeaderStyles.Default)]
    public DataGridRowHeaderStyles RowHeaderStyle { get; set; } = DataGridRowHeaderStyles.Default;

    /// <summary>When set, disabling the grid also drops its current cell, so no cell shows as selected.</summary>
    [DefaultValue(false)]
    public bool ClearCurrentCellOnDisable { get; set; }

    /// <summary>Cell style while enabled; null keeps the grid's own default cell style.</summary>
    [DefaultValue(null)]
    public DataGridViewCellStyle? EnabledStyle { get; set; }

    /// <summary>Cell style while disabled; null greys the cells (control back colour, grey text).</summary>
    [DefaultValue(null)]
    public DataGridViewCellStyle? DisabledStyle { get; set; }

    /// <summary>When set, entering an editable cell starts editing it with its text selected.</summary>
    [DefaultValue(false)]
    public bool AutoSelectEditMode { get; set; }

    private DataGridViewCellStyle? _savedEnabledStyle;

    protected override void OnEnabledChanged(EventArgs e)
    {
        if (!Enabled && ClearCurrentCellOnDisable)
            CurrentCell = null;
        base.OnEnabledChanged(e);
        ApplyEnabledStyle();
    }

    protected override void OnCellEnter(DataGridViewCellEventArgs e)
    {
        base.OnCellEnter(e);
        if (AutoSelectEditMode && !ReadOnly && CurrentCell is { ReadOnly: false })
            BeginEdit(true);
    }

    /// <summary>Gives the cells the style of the grid's Enabled state (EnabledStyle or DisabledStyle).</summary>
    public void ApplyEnabledStyle()
    {
        if (Enabled)
        {
            var style = EnabledStyle ?? _savedEnabledStyle;
            if (style != null)
                DefaultCellStyle = style;
            _savedEnabledStyle = null;
        }
        else
        {
            _savedEnabledStyle ??= DefaultCellStyle.Clone();
            DefaultCellStyle = DisabledStyle ?? new DataGridViewCellStyle(DefaultCellStyle)
            {
                BackColor = SystemColors.Control,
                ForeColor = SystemColors.GrayText,
                SelectionBackColor = SystemColors.Control,
                SelectionForeColor = SystemColors.GrayText
            };
        }
    }

    /// <summary>Puts <paramref name="cell"/> in place of the cell at the given column and row.</summary>
    public void ReplaceCell(int column_index, int row_index, DataGridViewCell cell)
    {
        Rows[row_index].Cells[column_index] = cell;
    }

    /// <summary>The selected rows, or else the row at <paramref name="current_row_index"/>; never the new-row placeholder.</summary>
    public List<DataGridViewRow> GetSelectedRowsOrCurrent(int current_row_index)
    {
        var rows = SelectedRows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).ToList();
        if (rows.Count == 0 && current_row_index >= 0 && current_row_index < Rows.Count && !Rows[current_row_index].IsNewRow)
            rows.Add(Rows[current_row_index]);
        return rows;
    }

    /// <summary>
    /// Moves the rows, in their current order, so the first lands at <paramref name="target_index"/>
    /// (kept inside the grid and above the new-row placeholder); the moved rows end up selected.
    /// </summary>
    public void MoveRows(IEnumerable<DataGridViewRow> rows, int target_index)
    {
        var moving = rows.Where(row => !row.IsNewRow && row.DataGridView == this).OrderBy(row => row.Index).ToList();
        if (moving.Count == 0)
            return;
        EndEdit();
        foreach (var row in moving)
            Rows.Remove(row);
        int last_start = Rows.Count - (AllowUserToAddRows ? 1 : 0);
        int index = Math.Max(0, Math.Min(target_index, last_start));
        ClearSelection();
        for (int i = 0; i < moving.Count; i++)
        {
            Rows.Insert(index + i, moving[i]);
            moving[i].Selected = true;
        }
        if (moving[0].Cells.Count > 0)
            CurrentCell = moving[0].Cells.Cast<DataGridViewCell>().FirstOrDefault(cell => cell.Visible);
    }

    /// <summary>Sizes the grid's height to its header and rows.</summary>
    public void AutoSizeDataGridViewHeight() => AutoSizeDataGridViewHeight(int.MaxValue, int.MaxValue, false);

    /// <summary>
    /// Sizes the grid's height to its header and at most <paramref name="max_rows"/> rows; with
    /// <paramref name="limit_to_height"/> the height stays at or under <paramref name="max_height"/>.
    /// </summary>
    public void AutoSizeDataGridViewHeight(int max_rows, int max_height, bool limit_to_height)
    {
        int height = (ColumnHeadersVisible ? ColumnHeadersHeight : 0) + (Height - ClientSize.Height);
        foreach (DataGridViewRow row in Rows)
        {
            if (row.Index >= max_rows)
                break;
            if (row.Visible)
                height += row.Height;
        }
        if (Columns.GetColumnsWidth(DataGridViewElementStates.Visible) > ClientSize.Width)
            height += SystemInformation.HorizontalScrollBarHeight;
        Height = limit_to_height ? Math.Min(height, max_height) : height;
    }

    /// <summary>Stops the grid repainting until <see cref="ResumeDrawing"/>.</summary>
    public void SuspendDrawing() => ControlUtil.SuspendDrawing(this);

    /// <summary>Lets the grid repaint again and repaints it now.</summary>
    public void ResumeDrawing() => ControlUtil.ResumeDrawing(this);

    protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
    {
        base.OnRowPostPaint(e);
        if (RowHeaderStyle == DataGridRowHeaderStyles.Default || !RowHeadersVisible)
            return;

        int rows = AllowUserToAddRows ? RowCount - 1 : RowCount;
        if (e.RowIndex >= rows)
            return;

        string text = RowHeaderStyle == DataGridRowHeaderStyles.NumberOfRow
            ? $"{e.RowIndex + 1}/{rows}"
            : (e.RowIndex + 1).ToString();

        if (RowHeaderStyle == DataGridRowHeaderStyles.Auto)
        {
            int needed = TextRenderer.MeasureText(text, Font).Width + 24;
            if (RowHeadersWidth < needed && RowHeadersWidthSizeMode != DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders)
                RowHeadersWidth = needed;
        }

        var bounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height);
        TextRenderer.DrawText(e.Graphics, text, RowHeadersDefaultCellStyle.Font ?? Font, bounds,
            RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
    }
}
