// Written for the build (lib/PriraTor.Windows): the numeric grid column the client's split dialog uses for the
// row and column sizes; a cell edited through a NumericUpDown within its column's range.
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Controls.DataGridViews;

/// <summary>
/// A column whose template is a DataGridViewNumericUpDownCell; its range properties are read from
/// the template and written to both the template and the cells already in the grid.
/// </summary>
public class DataGridViewNumericUpDownColumn : DataGridViewColumn
{
    public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
    {
    }

    /// <summary>
    /// This assumes CellTemplate is still a DataGridViewNumericUpDownCell; the cast throws
    /// otherwise.
    /// </summary>
    private DataGridViewNumericUpDownCell Template => (DataGridViewNumericUpDownCell)CellTemplate;

    /// <summary>
    /// These column properties are hidden from designer serialisation, so the designer does not
    /// write them into generated code.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public decimal Minimum { get => Template.Minimum; set => SetOnCells(c => c.Minimum = value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public decimal Maximum { get => Template.Maximum; set => SetOnCells(c => c.Maximum = value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public decimal Increment { get => Template.Increment; set => SetOnCells(c => c.Increment = value); }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int DecimalPlaces { get => Template.DecimalPlaces; set => SetOnCells(c => c.DecimalPlaces = value); }

    // The template and every cell already in the column take the setting.
    private void SetOnCells(Action<DataGridViewNumericUpDownCell> set)
    {
        set(Template);
        // A column not yet in a grid changes only its template; rows added later clone the
        // template.
        if (DataGridView == null)
            return;
        foreach (DataGridViewRow row in DataGridView.Rows)
        {
            // Cells of another type in this column are left as they are.
            if (row.Cells[Index] is DataGridViewNumericUpDownCell cell)
                set(cell);
        }
        // The column is repainted so the displayed text follows the new settings, such as a
        // changed DecimalPlaces.
        DataGridView.InvalidateColumn(Index);
    }
}

public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
{
    public decimal Minimum { get; set; }

    /// <summary>
    /// Defaults give a range from 0 to 100 in steps of 1 with no decimal places.
    /// </summary>
    public decimal Maximum { get; set; } = 100;

    public decimal Increment { get; set; } = 1;

    public int DecimalPlaces { get; set; }

    /// <summary>
    /// The grid creates an editor of this type when a cell of this kind enters edit mode.
    /// </summary>
    public override Type EditType => typeof(DataGridViewNumericUpDownEditingControl);

    public override Type ValueType => typeof(decimal);

    /// <summary>
    /// A new row starts at Minimum, which is 0 by default.
    /// </summary>
    public override object DefaultNewRowValue => Minimum;

    public override object Clone()
    {
        // Columns and rows make their cells by cloning, so the range and format are carried over
        // here.
        var clone = (DataGridViewNumericUpDownCell)base.Clone();
        clone.Minimum = Minimum;
        clone.Maximum = Maximum;
        clone.Increment = Increment;
        clone.DecimalPlaces = DecimalPlaces;
        return clone;
    }

    public override void InitializeEditingControl(int rowIndex, object? initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        // The range is set before Value and the stored value is clamped into it, because
        // NumericUpDown rejects a Value outside its range. For example, a stored 250 with Maximum
        // 100 opens at 100, and a null value becomes 0, then Minimum if that is higher.
        if (DataGridView?.EditingControl is NumericUpDown up_down)
        {
            up_down.Minimum = Minimum;
            up_down.Maximum = Maximum;
            up_down.Increment = Increment;
            up_down.DecimalPlaces = DecimalPlaces;
            up_down.Value = Math.Min(Maximum, Math.Max(Minimum, ToDecimal(GetValue(rowIndex))));
        }
    }

    /// <summary>
    /// Null and DBNull display as empty; other values use fixed-point with DecimalPlaces in the
    /// current culture, so 2.5 with 2 places shows as 2.50.
    /// </summary>
    protected override object GetFormattedValue(object? value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter? valueTypeConverter, TypeConverter? formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        => value == null || value is DBNull ? string.Empty : ToDecimal(value).ToString("F" + DecimalPlaces);

    /// <summary>
    /// Null and DBNull count as 0; any other value goes through Convert.ToDecimal, which throws
    /// when the value cannot be converted.
    /// </summary>
    private static decimal ToDecimal(object? value)
        => value == null || value is DBNull ? 0M : Convert.ToDecimal(value);
}

/// <summary>The NumericUpDown a numeric cell is edited through; each change marks the cell dirty.</summary>
public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
{
    /// <summary>
    /// Set by every value change and cleared by the grid through EditingControlValueChanged.
    /// </summary>
    private bool _valueChanged;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataGridView? EditingControlDataGridView { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object EditingControlFormattedValue
    {
        // The value is formatted the same way the cell displays it, so the committed text parses
        // back to the same number.
        get => Value.ToString("F" + DecimalPlaces);
        set
        {
            // Text that is not a string or does not parse is ignored and the current value is
            // kept; a parsed value is clamped, so "150" with Maximum 100 sets 100.
            if (value is string text && decimal.TryParse(text, out var number))
                Value = Math.Min(Maximum, Math.Max(Minimum, number));
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int EditingControlRowIndex { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool EditingControlValueChanged { get => _valueChanged; set => _valueChanged = value; }

    public Cursor EditingPanelCursor => base.Cursor;

    public bool RepositionEditingControlOnValueChange => false;

    public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        Font = dataGridViewCellStyle.Font;
        ForeColor = dataGridViewCellStyle.ForeColor;
        BackColor = dataGridViewCellStyle.BackColor;
    }

    /// <summary>
    /// Arrow, Home and End keys stay with the control for spinning and caret movement; any other
    /// key goes to the control only when the grid does not want it.
    /// </summary>
    public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        => (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right or Keys.Home or Keys.End || !dataGridViewWantsInputKey;

    public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => EditingControlFormattedValue;

    public void PrepareEditingControlForEdit(bool selectAll)
    {
        if (selectAll)
            Select(0, Text.Length);
    }

    /// <summary>
    /// Every change flags the control as changed and marks the grid's current cell dirty, so the
    /// grid commits the edited value.
    /// </summary>
    protected override void OnValueChanged(EventArgs e)
    {
        base.OnValueChanged(e);
        _valueChanged = true;
        EditingControlDataGridView?.NotifyCurrentCellDirty(true);
    }
}
