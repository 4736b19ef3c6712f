/*
 * Maps a two-state check box onto the string Value. Checked converts between a bool and the
 * configured checked and unchecked strings, and ApplyValuesToCell builds a check box cell and
 * forces out-of-range values back into that pair.
 */
using PriraTor.Core.Common;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridCheckBoxProperty : PropertyGridPropertyBase
    {
        public PropertyGridCheckBoxProperty(string id, string parent_id)
            : base(id, parent_id)
        {
            Editor = PropertyEditors.CheckBox;           
        }

        public required string CheckedValue { get; init; }
        public required string UncheckedValue { get; init; }

        public override bool Checked
        {
            // The comparison ignores case in the current culture, so a Value of "TRUE" with
            // CheckedValue "true" reads as checked.
            get { return string.Equals(Value, CheckedValue, System.StringComparison.CurrentCultureIgnoreCase); }
            set
            {
                Value = value == true ? CheckedValue : UncheckedValue;              
            }
        }
       

        internal override void ApplyValuesToCell(ref DataGridViewCell cell)
        {
            var _cell = new DataGridViewCheckBoxCell();
            cell = _cell;
            _cell.ThreeState = false;
            _cell.FlatStyle = FlatStyle.Standard;
            _cell.TrueValue = CheckedValue;
            _cell.FalseValue = UncheckedValue;

            // Exact comparison here, so a default that is neither configured string, in any
            // casing, becomes UncheckedValue.
            if (DefaultValue != CheckedValue && DefaultValue != UncheckedValue)
                DefaultValue = UncheckedValue;

            // Passing commit false stores the value without telling the grid about the change.
            if (Value != CheckedValue && Value != UncheckedValue)
                SetValueInternal(DefaultValue, false);            
        }
    }
}
