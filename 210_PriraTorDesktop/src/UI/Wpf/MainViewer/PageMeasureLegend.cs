/*
 * Init-only data tying a page Guid to a line length, a legend length and legend units.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class PageMeasureLegend
	{
		public Guid PageGuid { get; init; }

		public double LineLength { get; init; }

		public double LegendLength { get; init; }

		public required string LegendUnits { get; init; }
	}
}
