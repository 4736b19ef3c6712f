/*
 * Bindable state of one grid cell: whether it is empty, its page number, image path and loaded
 * bitmap. A renderer fills these fields and empties them again with Clear.
 */
using System.Windows.Media.Imaging;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal sealed class ScanViewSlotViewModel : ObservableObject
	{
		private bool _isEmpty;
		private int _pageNumber;
		private string _imagePath = string.Empty;
		private BitmapImage? _image;

		public bool IsEmpty
		{
			get => _isEmpty;
			set => SetValueProperty(ref _isEmpty, value);
		}

		public int PageNumber
		{
			get => _pageNumber;
			set => SetValueProperty(ref _pageNumber, value);
		}

		public string ImagePath
		{
			get => _imagePath;
			set => SetProperty(ref _imagePath, value);
		}

		public BitmapImage? Image
		{
			get => _image;
			set => SetProperty(ref _image, value);
		}

		/// <summary>
		/// Sets the path back to empty so that a later render of the same page loads the bitmap
		/// again, since the path comparison no longer matches.
		/// </summary>
		public void Clear()
		{
			IsEmpty = true;
			PageNumber = 0;
			ImagePath = string.Empty;
			Image = null;
		}
	}
}
