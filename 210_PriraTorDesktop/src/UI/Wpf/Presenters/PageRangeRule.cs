/*
 * Checks text entered as a page number against the bounds of the PageRange it is given.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    /// <summary>
    /// A class to validate the page range split.
    /// </summary>
    internal class PageRangeRule : ValidationRule
    {
        public PageRange PageRange
        {
            get;
            set;
        }

        /// <summary>
        /// Parses the text as an integer in the supplied culture and accepts it only within the
        /// inclusive bounds. For example, with a range of 1 to 10, "10" passes, while "11" or "abc"
        /// fail with a message that quotes both bounds.
        /// </summary>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            int pagePosition;
            if (Int32.TryParse((String)value, NumberStyles.Integer, cultureInfo, out pagePosition)
                && pagePosition >= PageRange.Minimum
                && pagePosition <= PageRange.Maximum)
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                return new ValidationResult(false, $"'{value}' is not valid. Please enter a page number between {PageRange.Minimum} and {PageRange.Maximum}.");
            }
        }
    }

}
