/*
 * Checks that typed text is a whole page number inside the attached PageRange, bounds included.
 * With a range of 1 to 10, "0", "11" and "abc" all fail with the same message quoting the input.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class PageRangeRule : ValidationRule
	{
		public PageRange? PageRange { get; set; }

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// The value is cast to string and parsed with the supplied culture, so signs and white
			// space follow NumberStyles.Integer.
			var valid = int.TryParse((string)value, NumberStyles.Integer, cultureInfo, out var page);
			if (valid)
			{
				if (page >= PageRange.Minimum &&
				    page <= PageRange.Maximum)
				{
					return ValidationResult.ValidResult;
				}
			}

			return new ValidationResult(false, $"'{value}' is not valid. Please enter a page number between {PageRange.Minimum} and {PageRange.Maximum}.");
		}
	}
}
