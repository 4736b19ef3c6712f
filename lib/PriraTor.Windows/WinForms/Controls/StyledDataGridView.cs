// Written for the build (lib/PriraTor.Windows): the line-item grids' DataGridView (GridProcessing_Form), double
// buffered like the other grids (ReplaceCell and the sizing helpers are on DoubleBufferedDataGridView).
using System.Windows.Forms;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

namespace PriraTor.Windows.WinForms.Controls;

public class StyledDataGridView : DoubleBufferedDataGridView
{
}
