using System.Globalization;
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Where a connector's dialog stood when it was last closed (written for the build from its callers: IWindowManager
/// positions a dialog from it and answers it back, the window positioners copy Rectangle, Sizable and WindowState,
/// and connectors keep it in a setting through WriteToString and ReadFromString). No part's copy of this library holds it.
/// </summary>
public class WindowPosition
{
    /// <summary>The bounds; empty until a dialog's position was read.</summary>
    public Rect Rectangle { get; set; } = Rect.Empty;

    /// <summary>Whether the dialog could be resized (only then is a remembered size or maximised state put back).</summary>
    public bool Sizable { get; set; }

    public WindowState WindowState { get; set; }

    /// <summary>"left,top,width,height,sizable,state" in the invariant culture; empty when nothing was remembered.</summary>
    public string WriteToString() => Rectangle.IsEmpty
        ? string.Empty
        : string.Join(",", new[] { Rectangle.Left, Rectangle.Top, Rectangle.Width, Rectangle.Height }
            .Select(v => v.ToString(CultureInfo.InvariantCulture)).Append(Sizable.ToString()).Append(WindowState.ToString()));

    /// <summary>Reads what WriteToString wrote; a value in another form leaves the position as it is.</summary>
    public void ReadFromString(string value)
    {
        var parts = (value ?? string.Empty).Split(',');
        if (parts.Length != 6 || !bool.TryParse(parts[4], out var sizable) || !Enum.TryParse<WindowState>(parts[5], out var state)) return;
        var numbers = new double[4];
        for (var i = 0; i < 4; i++)
        {
            if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) return;
        }
        Rectangle = new Rect(numbers[0], numbers[1], numbers[2], numbers[3]);
        Sizable = sizable;
        WindowState = state;
    }
}
