// Written for the build: the search row's input for a date field: a from and a to date (either may be blank).
using System.Globalization;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls;

public class DateRangeControl : UserControl
{
    private readonly DateTimePicker _from = new() { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };
    private readonly DateTimePicker _to = new() { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };

    public DateRangeControl()
    {
        var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        _from.Dock = DockStyle.Fill;
        _to.Dock = DockStyle.Fill;
        layout.Controls.Add(_from, 0, 0);
        layout.Controls.Add(_to, 1, 0);
        Controls.Add(layout);
        Height = _from.Height + 6;
    }

    /// <summary>The from date as yyyy-MM-dd, or blank when not set.</summary>
    public string DateValue1
    {
        get => Get(_from);
        set => Set(_from, value);
    }

    /// <summary>The to date as yyyy-MM-dd, or blank when not set.</summary>
    public string DateValue2
    {
        get => Get(_to);
        set => Set(_to, value);
    }

    private static string Get(DateTimePicker picker) => picker.Checked ? picker.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";

    private static void Set(DateTimePicker picker, string value)
    {
        if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
        {
            picker.Value = date;
            picker.Checked = true;
        }
        else
        {
            picker.Checked = false;
        }
    }
}
