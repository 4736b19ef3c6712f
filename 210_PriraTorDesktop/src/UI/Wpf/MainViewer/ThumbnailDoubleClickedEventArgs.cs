/*
 * Event data giving the index of a double-clicked thumbnail and the page it refers to.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class ThumbnailDoubleClickedEventArgs : EventArgs
	{
		public int ThumbnailIndex { get; init; }
		public required IFilePageReference Page { get; init; }
	}
}
