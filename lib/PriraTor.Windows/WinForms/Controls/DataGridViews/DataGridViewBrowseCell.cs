// Written for the build (lib/PriraTor.Windows): the grid cells the client's property grid, upload field grid and
// line-item results grid use for values picked through a browse button ("...") and for passwords.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PriraTor.Windows.WinForms.Controls.DataGridViews;

/// <summary>Asks for a value; set <paramref name="cancel_browse"/> to keep the cell's value as it was.</summary>
public delegate void DataGridViewBrowseEventHandler(object sender, ref string value, ref bool cancel_browse);

/// <summary>
/// A text cell with a browse button at its right edge. A click on the button raises BrowseHandler with the cell's
/// text, and the cell takes the value the handler returns unless it cancels. With AllowBrowsingOnly the text can
/// only be changed through the button.
/// </summary>
public class DataGridViewBrowseCell : DataGridViewTextBoxCell
{
    private const int BUTTON_WIDTH = 20;

    public event DataGridViewBrowseEventHandler? BrowseHandler;

    public bool AllowBrowsingOnly { get; set; }

    public override object Clone()
    {
        var clone = (DataGridViewBrowseCell)base.Clone();
        clone.AllowBrowsingOnly = AllowBrowsingOnly;
        clone.BrowseHandler = BrowseHandler;
        return clone;
    }

    public override bool KeyEntersEditMode(KeyEventArgs e) => !AllowBrowsingOnly && base.KeyEntersEditMode(e);

    public override Type EditType => typeof(DataGridViewBrowseEditingControl);

    public override void InitializeEditingControl(int rowIndex, object? initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        if (DataGridView?.EditingControl is TextBox text_box)
            text_box.ReadOnly = AllowBrowsingOnly;
    }

    public override void DetachEditingControl()
    {
        if (DataGridView?.EditingControl is TextBox text_box)
            text_box.ReadOnly = false;
        base.DetachEditingControl();
    }

    private static Rectangle ButtonBounds(Rectangle cell_bounds) =>
        new(cell_bounds.Right - BUTTON_WIDTH - 1, cell_bounds.Top + 1, BUTTON_WIDTH, cell_bounds.Height - 3);

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
        object? value, object? formattedValue, string? errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
    {
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        var button = ButtonBounds(cellBounds);
        if (button.Width <= 0 || button.Height <= 0)
            return;
        var state = ReadOnlyForBrowse ? PushButtonState.Disabled : PushButtonState.Normal;
        ButtonRenderer.DrawButton(graphics, button, "...", cellStyle.Font ?? Control.DefaultFont, false, state);
    }

    // The button follows the grid's enabled state; a read-only cell can still be browsed when AllowBrowsingOnly.
    private bool ReadOnlyForBrowse => DataGridView is { Enabled: false } || (ReadOnly && !AllowBrowsingOnly);

    protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
    {
        base.OnMouseClick(e);
        if (DataGridView == null || e.RowIndex < 0 || e.Button != MouseButtons.Left || ReadOnlyForBrowse)
            return;
        var cell_bounds = DataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
        var button = ButtonBounds(new Rectangle(0, 0, cell_bounds.Width, cell_bounds.Height));
        if (button.Contains(e.Location))
            Browse();
    }

    /// <summary>Raises BrowseHandler and stores the returned value unless the handler cancels.</summary>
    public void Browse()
    {
        var value = Value?.ToString() ?? string.Empty;
        var cancel = false;
        BrowseHandler?.Invoke(this, ref value, ref cancel);
        if (cancel)
            return;
        if (DataGridView != null && RowIndex >= 0)
        {
            DataGridView.EndEdit();
            DataGridView[ColumnIndex, RowIndex].Value = value;
            DataGridView.InvalidateCell(this);
        }
        else
        {
            Value = value;
        }
    }
}

/// <summary>
/// The text box a browse cell is edited in; F4 (or Alt+Down) browses from the keyboard as the button does.
/// </summary>
public class DataGridViewBrowseEditingControl : DataGridViewTextBoxEditingControl
{
    public override bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        => keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down) || base.EditingControlWantsInputKey(keyData, dataGridViewWantsInputKey);

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if ((e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down)) && EditingControlDataGridView?.CurrentCell is DataGridViewBrowseCell cell)
        {
            e.Handled = true;
            cell.Browse();
            Text = cell.Value?.ToString() ?? string.Empty;
            return;
        }
        base.OnKeyDown(e);
    }
}

/// <summary>A text cell that shows its value masked and edits it in a password box.</summary>
public class DataGridViewPasswordCell : DataGridViewTextBoxCell
{
    private const char MASK = '\u25CF';

    protected override object? GetFormattedValue(object? value, int rowIndex, ref DataGridViewCellStyle cellStyle,
        System.ComponentModel.TypeConverter? valueTypeConverter, System.ComponentModel.TypeConverter? formattedValueTypeConverter,
        DataGridViewDataErrorContexts context)
    {
        var text = value?.ToString() ?? string.Empty;
        // The editing box gets the real text; the painted cell only the mask.
        if ((context & DataGridViewDataErrorContexts.Formatting) != 0 && (context & DataGridViewDataErrorContexts.Display) != 0)
            return new string(MASK, text.Length);
        return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
    }

    public override void InitializeEditingControl(int rowIndex, object? initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, Value?.ToString() ?? string.Empty, dataGridViewCellStyle);
        if (DataGridView?.EditingControl is TextBox text_box)
            text_box.UseSystemPasswordChar = true;
    }

    public override void DetachEditingControl()
    {
        if (DataGridView?.EditingControl is TextBox text_box)
            text_box.UseSystemPasswordChar = false;
        base.DetachEditingControl();
    }
}
