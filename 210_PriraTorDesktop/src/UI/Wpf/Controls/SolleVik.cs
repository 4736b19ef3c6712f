/*
 * SolleVik pairs a zoom mode with a factor (1 means 100%) and compares values with ValueEquals;
 * the converter turns it into display text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace PriraTor.Desktop.UI.Wpf.Controls
{
	internal struct SolleVik
	{
		public static SolleVik BestFit { get; } = new SolleVik(ZoomTypes.BestFit);

		public SolleVik(ZoomTypes zoom_type, double percentage = 1)
		{
			ZoomType = zoom_type;
			Percentage = percentage;
		}

		public ZoomTypes ZoomType { get; }
		public double Percentage { get; }

		/// <summary>
		/// Returns false for null and compares percentages as exact doubles, so 0.1+0.2 and 0.3 are
		/// unequal.
		/// </summary>
		public bool ValueEquals([NotNullWhen(returnValue: true)] SolleVik? zoom)
		{
			return zoom is not null && zoom.Value.ZoomType == ZoomType && zoom.Value.Percentage == Percentage;
		}
	}

	[ValueConversion(typeof(SolleVik), typeof(string))]
	internal class SolleVikToStringConverter : IValueConverter
	{
		/// <summary>
		/// Example: (FitToWidth, 0.5) gives "Fit to Width (50.00%)", and (Percentage, 1.25) gives
		/// "125.00%".
		/// </summary>
		public object Convert(object value, System.Type target_type, object parameter, CultureInfo culture)
		{
			if (value is SolleVik)
			{
				var zoom = (SolleVik) value;
				switch (zoom.ZoomType)
				{
						case ZoomTypes.BestFit:
							return $"Best Fit ({zoom.Percentage*100:0.00}%)";
						case ZoomTypes.FitToHeight:
							return $"Fit to Height ({zoom.Percentage*100:0.00}%)";
						case ZoomTypes.FitToWidth:
							return $"Fit to Width ({zoom.Percentage*100:0.00}%)";
						case ZoomTypes.Percentage:
							return $"{zoom.Percentage*100:0.00}%";
				}
			}
			// Null for a non-SolleVik value or an unknown zoom type.
			return null;
		}

		/// <summary>
		/// One-way only; any attempt to convert text back to a SolleVik throws.
		/// </summary>
		public object ConvertBack(object value, System.Type target_type, object parameter, CultureInfo culture)
		{
			throw new System.NotSupportedException("Cannot convert from String to SolleVik");
		}
	}
}
