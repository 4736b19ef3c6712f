using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using PriraTor.Core.Environment.Windows;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.HelpAbout;

internal class HelpAboutViewModel : ObservableObject
{
    private bool _isBusy;
    private string _copyright = string.Empty;
    private string _title;
    private ObservableCollection<HelpDetail> _details;

    public HelpAboutViewModel()
    {
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetValueProperty(ref _isBusy, value);
    }

    public required string Title
    {
        get => _title;
        // MemberNotNull tells nullable analysis that _title is assigned once this setter runs.
        // Combined with required, this lets the constructor leave the field unset.
        [MemberNotNull(nameof(_title))]
        set => SetProperty(ref _title, value);
    }

    public string Copyright
    {
        get => _copyright;
        set => SetProperty(ref _copyright, value);
    }

    public required ObservableCollection<HelpDetail> HelpDetails
    {
        get => _details;
        set
        {
            // Unsubscribing first means a discarded collection no longer raises notifications on
            // this view model.
            if (_details != null)
            {
                _details.CollectionChanged -= StoredBatches_CollectionChanged;
            }

            // SetProperty runs before the new subscription, so listeners see the new collection
            // before any of its changes are relayed.
            SetProperty(ref _details, value);
            if (_details != null)
            {
                _details.CollectionChanged += StoredBatches_CollectionChanged;
            }
        }
    }

    private void StoredBatches_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged(nameof(HelpDetails));
    }

    #region Commands

    /// <summary>
    /// Closes the about window
    /// </summary>
    public required ICommand Close
    {
        get;
        set;
    }

    /// <summary>
    /// Copy the data to clipboard
    /// </summary>
    public required ICommand Copy
    {
        get;
        set;
    }

    /// <summary>
    /// Prints the about window using the printing dialog
    /// </summary>
    public required ICommand Print
    {
        get;
        set;
    }

    #endregion Commands
}
