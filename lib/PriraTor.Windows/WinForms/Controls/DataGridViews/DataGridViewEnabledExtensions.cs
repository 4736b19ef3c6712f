// Written for the build (lib/PriraTor.Windows): enabled/disabled looks for plain DataGridViews and single cells
// (the process actions grid greys the cells that do not apply to a row's condition).
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Controls.DataGridViews;

public static class DataGridViewEnabledExtensions
{
    /// <summary>
    /// Greys the grid's cells while it is disabled and restores the window colours when enabled; a
    /// DoubleBufferedDataGridView uses its own EnabledStyle and DisabledStyle.
    /// </summary>
    public static void ApplyEnabledStyle(this DataGridView grid)
    {
        if (grid is DoubleBufferedDataGridView styled)
        {
            styled.ApplyEnabledStyle();
            return;
        }
        grid.DefaultCellStyle.BackColor = grid.Enabled ? SystemColors.Window : SystemColors.Control;
        grid.DefaultCellStyle.ForeColor = grid.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
    }

    /// <summary>A disabled cell is read-only and greyed; enabling it makes it editable with the row's colours.</summary>
    public static void SetEnabled(this DataGridViewCell cell, bool enabled)
    {
        cell.ReadOnly = !enabled;
        cell.Style.BackColor = enabled ? Color.Empty : SystemColors.Control;
        cell.Style.ForeColor = enabled ? Color.Empty : SystemColors.GrayText;
        cell.Style.SelectionBackColor = enabled ? Color.Empty : SystemColors.Control;
        cell.Style.SelectionForeColor = enabled ? Color.Empty : SystemColors.GrayText;
    }
}
