/*
 * Init-only pairing of a page number with its image file path.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal sealed class ScanViewPageModel
	{
		public required int PageNumber { get; init; }
		public required string Path { get; init; }
	}
}
