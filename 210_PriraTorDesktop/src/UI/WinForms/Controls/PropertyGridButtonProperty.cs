/*
 * Backs a property row shown as a button. When the grid asks for a cell, any cell that is not
 * already a docked button cell is replaced with one.
 */
using PriraTor.Core.Common;
using PriraTor.UI.WinForms.Controls;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridButtonProperty : PropertyGridPropertyBase
    {
        public PropertyGridButtonProperty(string id, string parent_id)
            : base(id, parent_id)
        {
            Editor = PropertyEditors.Button;
        }

        internal override void ApplyValuesToCell(ref DataGridViewCell cell)
        {
            if (cell is not DataGridViewDockedButtonCell)
            {
                var _cell = new DataGridViewDockedButtonCell();
                // The new cell takes the old cell's inherited style, so the button keeps the row's
                // look, and its text is then centred.
                _cell.Style = cell.GetInheritedStyle(null, cell.RowIndex, true);
                _cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                _cell.Enabled = Enabled;
                cell = _cell;
            }
        }
    }
}
