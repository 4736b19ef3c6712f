// Written for the build (lib/PriraTor.Windows): the editable list cell of the client's property grid. Unlike the grid's
// own combo box cell it keeps a value that is not (or no longer) in its list, and the user may type a value of their
// own, so clearing or changing the list raises no DataError.
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Controls.DataGridViews;

public class DataGridViewStandardComboBoxCell : DataGridViewComboBoxCell
{
    private IList<string> _listItems = new List<string>();

    /// <summary>The values the drop-down offers.</summary>
    public IList<string> ListItems
    {
        get => _listItems;
        set
        {
            _listItems = value ?? new List<string>();
            Items.Clear();
            Items.AddRange(_listItems.Cast<object>().ToArray());
        }
    }

    public override Type ValueType => typeof(string);

    public override object Clone()
    {
        var clone = (DataGridViewStandardComboBoxCell)base.Clone();
        clone.ListItems = ListItems;
        return clone;
    }

    public override void InitializeEditingControl(int rowIndex, object? initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        if (DataGridView?.EditingControl is ComboBox combo)
        {
            combo.DropDownStyle = ComboBoxStyle.DropDown;
            combo.Text = initialFormattedValue as string ?? string.Empty;
        }
    }

    protected override object GetFormattedValue(object? value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter? valueTypeConverter, TypeConverter? formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        => value == null || value is DBNull ? string.Empty : value.ToString() ?? string.Empty;

    public override object ParseFormattedValue(object? formattedValue, DataGridViewCellStyle cellStyle, TypeConverter? formattedValueTypeConverter, TypeConverter? valueTypeConverter)
        => formattedValue as string ?? string.Empty;
}
