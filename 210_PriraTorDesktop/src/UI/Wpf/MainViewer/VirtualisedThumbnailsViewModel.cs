/*
 * Bindable state for the thumbnail list: the items, the active item, whether there are pages, the
 * active document index, the thumbnail size and the direction. The constructor subscribes to
 * Thumbnails, so every add, remove or reset recomputes HasPages and raises a Thumbnails change.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal class VirtualisedThumbnailsViewModel : ObservableObject
{
    private VirtualisedThumbnailItem? _activeThumbnail;

    private bool _hasPages;
    private int _activeDocument;
    private int _thumbnailSize;
    private ThumbnailDirection _direction;

    public VirtualisedThumbnailsViewModel()
    {
        Thumbnails = new ObservableCollection<VirtualisedThumbnailItem>();
        Thumbnails.CollectionChanged += Thumbnails_CollectionChanged;
    }

    public VirtualisedThumbnailItem? ActiveThumbnail
    {
        get => _activeThumbnail;
        set
        {
            // While HasPages is true, assigning null is ignored, so the active thumbnail can be
            // cleared only once the list is empty.
            if (_hasPages)
            {
                if ((value is null))
                {
                    return;
                }
            }
            SetProperty(ref _activeThumbnail, value);
        }
    }

    public bool HasPages
    {
        get => _hasPages;
        set => SetValueProperty(ref _hasPages, value);
    }

    public int ActiveDocument
    {
        get => _activeDocument;
        set => SetValueProperty(ref _activeDocument, value);
    }

    public int ThumbnailSize
    {
        get => _thumbnailSize;
        set => SetValueProperty(ref _thumbnailSize, value);
    }

    public ThumbnailDirection Direction
    {
        get => _direction;
        set => SetValueProperty(ref _direction, value);
    }

    public ObservableCollection<VirtualisedThumbnailItem> Thumbnails { get; }

    #region Commands


    public IDelegateCommand? ThumbnailImageDoubleClick
    {
        get;
        set;
    }

    #endregion Commands

    #region Events

    private void Thumbnails_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // For example, removing the last item sets HasPages to false, which then lets
        // ActiveThumbnail accept null.
        HasPages = Thumbnails?.Count > 0;
        NotifyPropertyChanged(nameof(Thumbnails));
    }

    #endregion Events
}
