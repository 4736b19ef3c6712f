/*
 * Event data giving a dragged thumbnail's source index and its drop target index.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class ThumbnailDroppedEventArgs : EventArgs
	{
		#region Properties

		public int SourceIndex { get; set; }
		public int DroppedOnIndex { get; set; }

		#endregion Properties
	}
}
