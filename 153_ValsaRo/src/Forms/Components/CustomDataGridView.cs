/*
 * Overrides how a DataGridView handles the Return key: with a current cell, Return reassigns that
 * same cell and is reported as handled. Both the dialog-key path and the key-down path apply the
 * same step.
 */
using System.Windows.Forms;

namespace ValsaRo.Forms.Components
{
    class CustomDataGridView : DataGridView
    {
        #region Protected Methods
        protected override bool ProcessDialogKey(Keys key_data)
        {
            if (key_data == Keys.Return && CurrentCell != null)
            {
                int col = CurrentCell.ColumnIndex;
                int row = CurrentCell.RowIndex;
                // Reassigning the cell already current marks the key as handled and leaves the
                // selection where it is.
                CurrentCell = this[col, row];
                return true;
            }
            return base.ProcessDialogKey(key_data);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && CurrentCell != null)
            {
                int col = CurrentCell.ColumnIndex;
                int row = CurrentCell.RowIndex;
                CurrentCell = this[col, row];
                e.Handled = true;
            }
            base.OnKeyDown(e);
        } 
        #endregion Protected Methods
    }
}
