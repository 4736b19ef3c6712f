/*
 * Holds the state a document properties window binds to: the image path, a busy flag with its
 * inverse, and the property list, whose every change is also reported as a change of
 * DocumentProperties itself.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.Documents;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.ViewModels
{
	internal class DocumentPropertiesViewModel : ObservableObject
	{
		public DocumentPropertiesViewModel()
		{
			DocumentProperties = new ObservableCollection<DocumentProperty>();
			DocumentProperties.CollectionChanged += DocumentProperties_CollectionChanged;
		}

		private void DocumentProperties_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyPropertyChanged(nameof(DocumentProperties));
		}

		public ObservableCollection<DocumentProperty> DocumentProperties { get; }

		private bool _isBusy;
		public bool IsBusy
		{
			get => _isBusy;
			set
			{
				SetValueProperty(ref _isBusy, value);
				// NotBusy is computed from _isBusy, so it must be announced here or bound controls
				// keep the old value.
				NotifyPropertyChanged(nameof(NotBusy));
			}
		}

		public bool NotBusy => !_isBusy;

		private string? _imagePath;
		public string? ImagePath
		{
			get => _imagePath;
			set => SetProperty(ref _imagePath, value);
		}
	}
}
