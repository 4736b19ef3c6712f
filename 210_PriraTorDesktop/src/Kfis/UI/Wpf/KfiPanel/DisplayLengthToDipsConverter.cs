/*
 * Multi-binding converter that estimates the width, in DIPs, of an edit control that can show a
 * given number of characters. It expects an int length, the Control whose font is measured and
 * that control's border Thickness. It measures a sample string in the control's font, takes the
 * width per character and scales it by the length. It then adds the left and right border plus
 * four and rounds to two decimals. Bad inputs are logged and return UnsetValue, and a length of
 * zero or less returns UnsetValue without a log entry.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using PriraTor.Desktop.Logging;

using Microsoft.Extensions.Logging;
using Control = System.Windows.Controls.Control;
using FlowDirection = System.Windows.FlowDirection;
using Brushes = System.Windows.Media.Brushes;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class DisplayLengthToDipsConverter : IMultiValueConverter
{
    #region Fields
    private const string MEASURE_STRING = @"ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    private const string SHORT_MEASURE_STRING = @"W";
    #endregion Fields

    public object Convert(object[] values, Type target_type, object parameter, CultureInfo culture)
    {
        if (values.Length == 3)
        {
            int _length;

            object _value = values[0];
            if (_value is int)
            {
                _length = (int)_value;

                Control? _fieldedit_control = values[1] as Control;
                if (_fieldedit_control is not null)
                {
                    _value = values[2];
                    if (_value is Thickness)
                    {
                        Thickness _border = (Thickness)_value;
                        if (_length > 0)
                        {
                            Typeface _font_type_face = new Typeface(_fieldedit_control.FontFamily, _fieldedit_control.FontStyle, _fieldedit_control.FontWeight, _fieldedit_control.FontStretch);
                            Double _pixels_per_dip = VisualTreeHelper.GetDpi(_fieldedit_control).PixelsPerDip;
                            // Lengths up to 5 are sized from the width of "W", and longer ones
                            // from the average width of 36 letters and digits.
                            var _measure_string = _length > 5 ? MEASURE_STRING : SHORT_MEASURE_STRING;
                            Double _character_width = new System.Windows.Media.FormattedText(_measure_string, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _font_type_face, _fieldedit_control.FontSize, Brushes.Black, _pixels_per_dip).WidthIncludingTrailingWhitespace;
                            // Example: length 10 with the long string measuring 360 DIPs gives 10
                            // per character, so 100 + 1 + 1 + 4 = 106. Length 3 with "W" at 12
                            // DIPs gives 36 + 2 + 4 = 42.
                            return Math.Round((_character_width * ((double)_length / _measure_string.Length)) + _border.Left + _border.Right + 4, 2, MidpointRounding.AwayFromZero);  // Add four extra pixels
                        }
                    }
                    else
                    {
                        ControlLogger.Instance.LogWarning("DisplayLengthToDipsConverter value[2] is not type Thickness");
                    }

                }
                else
                {
                    ControlLogger.Instance.LogWarning("DisplayLengthToDipsConverter value[1] is not type KfiPanelView");
                }
            }
            else
            {
                ControlLogger.Instance.LogWarning("DisplayLengthToDipsConverter value[0] is not type Int32");
            }
        }
        else
        {
            ControlLogger.Instance.LogWarning("DisplayLengthToDipsConverter input value count is invalid");
        }
        return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
