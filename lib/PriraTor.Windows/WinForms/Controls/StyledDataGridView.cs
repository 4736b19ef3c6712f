// Written for the build (lib/PriraTor.Windows): the line-item grids' DataGridView (GridProcessing_Form), double
// buffered like the other grids, that can swap the cell object at a position.
using System.Windows.Forms;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

namespace PriraTor.Windows.WinForms.Controls;

public class StyledDataGridView : DoubleBufferedDataGridView
{
    /// <summary>Puts <paramref name="cell"/> in place of the cell at the given column and row.</summary>
    public void ReplaceCell(int column_index, int row_index, DataGridViewCell cell)
    {
        Rows[row_index].Cells[column_index] = cell;
    }
}
