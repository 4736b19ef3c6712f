using System.Windows.Forms;

namespace PriraTor.Connectors.Leap.UI.Forms
{
    /// <summary>
    /// As the property page is a windows form, the automatic focus change
    /// action has to be overriden and handled manually 
    ///
    /// This class extends <see cref="DataGridView"></see> and allows the 
    /// controller to register the enter event and change focus as desired
    /// </summary>
    class CustomDataGridView : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && this.CurrentCell != null)
            {
                // Making the current cell current again keeps the selection in place instead of
                // moving to the next row.
                var currentColumn = this.CurrentCell.ColumnIndex;
                var currentRow = this.CurrentCell.RowIndex;
                this.CurrentCell = this[ currentColumn, currentRow ];

                // Returning true stops the base class from handling Enter.
                return true;
            }
            return base.ProcessDialogKey( keyData );
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter arrives here when the grid itself has the key press. ProcessDialogKey covers
            // the other route, so both are overridden.
            if (e.KeyData == Keys.Enter && this.CurrentCell != null)
            {
                var currentColumn = this.CurrentCell.ColumnIndex;
                var currentRow = this.CurrentCell.RowIndex;
                this.CurrentCell = this[currentColumn, currentRow];

                e.Handled = true;
            }

            base.OnKeyDown( e );
        }
    }
}
