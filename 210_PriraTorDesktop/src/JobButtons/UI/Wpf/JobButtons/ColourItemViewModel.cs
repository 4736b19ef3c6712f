/*
 * Pairs a stored colour value with the colour string shown for it. None pairs an empty value with
 * the system control brush's string form.
 */
using System.Windows;
using SystemColors = System.Windows.SystemColors;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class ColourItemViewModel
{
    public string Value { get; }
    public string Colour { get; }

    public ColourItemViewModel(string value, string colour)
    {
        Value = value;
        Colour = colour;
    }

    public static ColourItemViewModel None { get; } = new(string.Empty, SystemColors.ControlBrush.ToString()!);
}
