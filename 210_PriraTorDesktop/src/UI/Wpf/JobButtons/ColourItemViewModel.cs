/*
 * Holds a value-and-colour pair for a colour choice, plus a converter that scales a numeric font
 * size and never lets the result go below a floor. The converter works one way only: it accepts
 * int or double sources, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
    {
    class ColourItemViewModel
    {
        /// <summary>
        /// Shared instance with an empty Value, whose Colour is the string form of the system
        /// control brush.
        /// </summary>
        public static ColourItemViewModel None { get; } = new ColourItemViewModel(string.Empty, SystemColors.ControlBrush.ToString());

        public string Value { get; init; }
        public string Colour { get; init; }

        public ColourItemViewModel()
        {
        }
    
        public ColourItemViewModel(string value, string colour)
            {
            Value = value;
            Colour = colour;
            }
        }
    }
namespace PriraTor.Desktop.UI.Wpf.JobButtons
    {
    /// <summary>
    /// Example: with Multiplier 1.5 and Minimum 10, a size of 12 gives 18 and a size of 4 gives 10.
    /// </summary>
    class FontSizeConverter : IValueConverter
    {
        public double Multiplier { get; set; }
        public double Minimum { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
            if (value is int)
                {
                return ConvertCore((int)value);
                }
            
            if (value is double)
                {
                return ConvertCore((double)value);
                }

            // Any source value that is neither an int nor a double produces UnsetValue, so the
            // binding falls back instead of failing.
            return DependencyProperty.UnsetValue;
            }

        private double ConvertCore(double input_size)
            {
            return Math.Max(input_size * Multiplier, Minimum);
            }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
            throw new NotSupportedException();
            }
        }
    }
