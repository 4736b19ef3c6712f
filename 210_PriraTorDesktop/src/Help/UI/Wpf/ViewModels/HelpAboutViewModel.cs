using PriraTor.UI.Wpf.Framework;

using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;

namespace PriraTor.Desktop.Help.UI.Wpf.ViewModels;


internal class HelpAboutViewModel : ObservableObject
{
    /// <summary>
    /// The presenter's commands use IsBusy to disable themselves.
    /// </summary>
    bool _isBusy;

    public bool IsBusy
    {
        get { return _isBusy; }
        set { SetValueProperty(ref _isBusy, value, nameof(IsBusy)); }
    }

    private string _title = null!;
    public string Title { get { return _title; } set { SetProperty(ref _title, value); } }

    private string _copyright = null!;
    public string Copyright { get { return _copyright; } set { SetProperty(ref _copyright, value); } }

    private ObservableCollection<HelpDetail> _details = null!;

    /// <summary>
    /// The setter detaches the handler from the old collection before it subscribes to the new one,
    /// so only the current list can raise change notices.
    /// </summary>
    public ObservableCollection<HelpDetail> HelpDetails
    {
        get => _details;
        set
        {
            if (_details != null)
                _details.CollectionChanged -= StoredBatches_CollectionChanged;

            SetProperty(ref _details, value, nameof(HelpDetails));

            if (_details != null)
                _details.CollectionChanged += StoredBatches_CollectionChanged;
        }
    }

    /// <summary>
    /// Any add, remove or replace in the list raises a change for HelpDetails itself, so bindings
    /// on the whole property refresh.
    /// </summary>
    private void StoredBatches_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged(nameof(HelpDetails));
    }


    public ICommand Close { get; set; } = null!;
    public ICommand Copy { get; set; } = null!;

    public ICommand Print { get; set; } = null!;
}

/// <summary>
/// Plain data with no change notification: editing Name or Value on an existing item does not
/// update the view.
/// </summary>
internal class HelpDetail
{
    public string? Name { get; set; }
    public string? Value { get; set; }
}
