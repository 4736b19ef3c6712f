/*
 * A DataGridView in which Enter keeps the current cell where it is instead of the grid's usual
 * move to the next row.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.Forms
{
    class CustomDataGridView : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter is caught on both the dialog-key and the key-down paths; returning true stops
            // the default dialog-key handling here.
            if (keyData == Keys.Enter && this.CurrentCell != null)
            {
                this.CurrentCell = this[this.CurrentCell.ColumnIndex, this.CurrentCell.RowIndex];
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter && this.CurrentCell != null)
            {
                this.CurrentCell = this[this.CurrentCell.ColumnIndex, this.CurrentCell.RowIndex];
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
