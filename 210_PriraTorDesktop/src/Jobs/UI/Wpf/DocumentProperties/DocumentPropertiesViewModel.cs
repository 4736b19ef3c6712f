/*
 * Holds what the document properties window binds to: an observable property list, a busy flag and
 * an image path. Any add, remove or insert in the list also raises a change notification for
 * DocumentProperties itself.
 */
using System.Collections.ObjectModel;
using PriraTor.Documents;
using PriraTor.UI.Wpf.Framework;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.DocumentProperties;

internal class DocumentPropertiesViewModel : ObservableObject
{
    public DocumentPropertiesViewModel()
    {
        DocumentProperties = new ObservableCollection<DocumentProperty>();
        DocumentProperties.CollectionChanged += DocumentProperties_CollectionChanged;
    }

    private void DocumentProperties_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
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
            // NotBusy has no field of its own, so it is notified here whenever IsBusy is set.
            NotifyPropertyChanged(nameof(NotBusy));
        }
    }

    public bool NotBusy => !_isBusy;

    private string _imagePath = string.Empty;

    public string ImagePath
    {
        get => _imagePath;
        set => SetProperty(ref _imagePath, value);
    }
}
