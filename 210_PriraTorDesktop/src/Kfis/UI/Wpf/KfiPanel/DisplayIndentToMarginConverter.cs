/*
 * Multi-binding converter that turns an indent count into a left margin. It expects exactly two
 * values: an int count and the KfiPanelView whose font is used. It measures the width of four
 * spaces per indent step in that font and returns a Thickness with only the left side set. Wrong
 * input is logged as a warning and yields DependencyProperty.UnsetValue. A count of zero or less
 * also yields UnsetValue, but without a warning.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using PriraTor.Desktop.Logging;

using Microsoft.Extensions.Logging;
using FlowDirection = System.Windows.FlowDirection;
using Brushes = System.Windows.Media.Brushes;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class DisplayIndentToMarginConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type target_type, object parameter, CultureInfo culture)
    {
        if (values.Length == 2)
        {
            int _length;

            object _value = values[0];
            if (_value is int)
            {
                _length = (int)_value;

                KfiPanelView? _kfi_panel_view = values[1] as KfiPanelView;
                if (_kfi_panel_view is not null)
                {
                    if (_length > 0)
                    {
                        // Four spaces per step: a count of 2 gives eight spaces, and if a space
                        // measures 3.5 DIPs the margin is 28.
                        String _space = new string(' ', _length * 4);

                        Typeface _font_type_face = new Typeface(_kfi_panel_view.FontFamily, _kfi_panel_view.FontStyle, _kfi_panel_view.FontWeight, _kfi_panel_view.FontStretch);
                        Double _pixels_per_dip = VisualTreeHelper.GetDpi(_kfi_panel_view).PixelsPerDip;
                        FormattedText _formatted_string = new System.Windows.Media.FormattedText(_space, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _font_type_face, _kfi_panel_view.FontSize, Brushes.Black, _pixels_per_dip);
                        // WidthIncludingTrailingWhitespace is required because the string is all
                        // spaces, and Width would leave them out.
                        return new Thickness(_formatted_string.WidthIncludingTrailingWhitespace, 0, 0 , 0);
                    }
                }
                else
                {
                    ControlLogger.Instance.LogWarning("DisplayIndentToMarginConverter value[1] is not type KfiPanelView");
                }
            }
            else
            {
                ControlLogger.Instance.LogWarning("DisplayIndentToMarginConverter value[0] is not type Int32");
            }
        }
        else
        {
            ControlLogger.Instance.LogWarning("DisplayIndentToMarginConverter input value count is invalid");
        }
        return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
