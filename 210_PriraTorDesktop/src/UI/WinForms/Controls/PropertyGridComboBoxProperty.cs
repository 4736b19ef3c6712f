/*
 * Backs a drop-down property whose choices come either from a string ValueList or from a bound
 * DataSource with display and value members. Each setter for those sources stores the new setting
 * and, when a grid is attached, calls its ApplyPropertyValues for this row. While Locked, every
 * value written goes through MatchValueToListItem, so it is snapped to a list entry where one
 * matches. ApplyValuesToCell gives locked or bound properties a standard combo cell and unlocked
 * list properties a DataGridViewStandardComboBoxCell.
 */
using PriraTor.Core.Common;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridComboBoxProperty : PropertyGridPropertyBase
    {
        /// <summary>
        /// Bound list source; while it is null, the string ValueList supplies the choices.
        /// </summary>
        private object _dataSource;
        private IList<string> _valueList = [];
        private string _displayMember = string.Empty;
        private string _valueMember = string.Empty;

        public PropertyGridComboBoxProperty(string id, string parent_id)
            : base(id, parent_id)
        {
            Editor = PropertyEditors.ComboBox;
        }

        public override IList<string> ValueList
        {
            get { return _valueList; }

            set
            {
                // The list is kept by reference, not copied, and assigning it re-applies this
                // property to its grid row.
                _valueList = value;
                if (PropertyGrid is not null)
                    PropertyGrid.ApplyPropertyValues(this);
            }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource is not null)
                    if (_dataSource is not IList)
                        throw new ArgumentException("DataSource must be of type IList");

                // This is a reference comparison, so assigning the same list object again does not
                // refresh the row.
                if (_dataSource != value)
                {
                    _dataSource = value;
                    if (PropertyGrid is not null)
                        PropertyGrid.ApplyPropertyValues(this);
                }
            }
        }

        public string DisplayMember
        {
            get { return _displayMember; }
            set
            {
                // This is an ordinal, case-sensitive comparison, so only a real change of member
                // name refreshes the row; ValueMember below behaves the same.
                if (!string.Equals(value, _displayMember))
                {
                    _displayMember = value;
                    if (PropertyGrid is not null)
                        PropertyGrid.ApplyPropertyValues(this);
                }
            }
        }

        public string ValueMember
        {
            get { return _valueMember; }
            set
            {
                if (!string.Equals(value, _valueMember))
                {
                    _valueMember = value;
                    if (PropertyGrid is not null)
                        PropertyGrid.ApplyPropertyValues(this);
                }
            }
        }

        /// <summary>
        /// Returns the ValueList entry matching value, trying an exact match first and then a
        /// current-culture case-insensitive match, then the same two tries for DefaultValue.
        /// Example: with the list ["Low","High"], value "high" gives "High", and value "Mid" with
        /// default "low" gives "Low". When nothing matches, or a DataSource is set, value comes
        /// back unchanged.
        /// </summary>
        private string MatchValueToListItem(string value)
        {
            if (DataSource is null)
            {
                // locked combobox only accepts values from the available list items
                int i = ValueList.IndexOf(value);
                if (i < 0)
                    i = ValueList.ToList().FindIndex(item => string.Equals(item, value, System.StringComparison.CurrentCultureIgnoreCase));
                if (i < 0)
                    i = ValueList.IndexOf(DefaultValue);
                if (i < 0)
                    i = ValueList.ToList().FindIndex(item => string.Equals(item, DefaultValue, System.StringComparison.CurrentCultureIgnoreCase));

                if (i > -1)
                    return ValueList[i];
            }
            return value;
        }

        /// <summary>
        /// Locked properties snap the incoming value to a list entry before storing it; unlocked
        /// ones store any text.
        /// </summary>
        protected override void SetValueInternal(string value, bool commit = true)
        {
            if (Locked)
                value = MatchValueToListItem(value);

            base.SetValueInternal(value, commit);
        }

        /// <summary>
        /// Reports the caret position of a combo box editor; any other control falls back to the
        /// base result of 0.
        /// </summary>
        internal override int GetEditingControlCursorPosition(object editing_control)
        {
            if (editing_control is ComboBox ctrl)
                return ctrl.SelectionStart;
            return base.GetEditingControlCursorPosition(editing_control);
        }

        internal override void ApplyValuesToCell(ref DataGridViewCell cell)
        {
            DataGridViewComboBoxCell _cell;

            // A locked or data-bound property gets a standard combo cell whose items come from the
            // source; otherwise a free-text cell is used.
            if (Locked || DataSource is not null)
            {
                _cell = new DataGridViewComboBoxCell();
                _cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox; // easier to see the combobox is locked (rather than DropdownButton) if we want to hide control if not in focus
                _cell.FlatStyle = FlatStyle.Flat;
                cell = _cell;

                if (DataSource is not null)
                {
                    if (_cell.DataSource != DataSource)
                        _cell.DataSource = null; // must set to null before changing DisplayMember & ValueMember

                    _cell.DisplayMember = DisplayMember;
                    _cell.ValueMember = ValueMember;

                    _cell.DataSource = DataSource;
                }
                else
                {
                    // The cell's items are a copy of ValueList taken at this moment.
                    _cell.Items.AddRange([.. ValueList]);
                }
            }
            else
            {
                // cannot use standard combo cell as it will trigger a DataError when combobox values are cleared and it will be seen by user
                var _cell_std = new DataGridViewStandardComboBoxCell();
                _cell_std.ListItems = ValueList;
                _cell_std.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                _cell_std.FlatStyle = FlatStyle.Flat;
                cell = _cell_std;
            }
        }
    }
}
