// Written for the build (lib/PriraTor.Windows): the desktop client's grids (KFI fields, grid columns, regexes,
// upload fields ...) are this DataGridView, painted double-buffered, with an optional row number in the row header.
using System.ComponentModel;
using System.Drawing;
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
