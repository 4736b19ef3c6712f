/*
 * Makes Enter keep the selection on the current cell. Both the dialog-key path and the key-down
 * path set the current cell to itself and mark the key as handled, so the grid's default move to
 * the next row does not happen. Other keys, and Enter with no current cell, go to the base grid.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.NetDocuments.UI.Forms
{
    internal class CustomDataGridView : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && this.CurrentCell != null)
            {
                var columnIndex = this.CurrentCell.ColumnIndex;
                var rowIndex = this.CurrentCell.RowIndex;

                this.CurrentCell = this[columnIndex, rowIndex];

                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter && this.CurrentCell != null)
            {
                var columnIndex = this.CurrentCell.ColumnIndex;
                var rowIndex = this.CurrentCell.RowIndex;

                this.CurrentCell = this[columnIndex, rowIndex];

                e.Handled = true;
            }

            base.OnKeyDown(e);
        }
    }
}
