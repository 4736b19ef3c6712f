/*
 * Binding state for the import folder errors window: a title, a list of error rows, and two
 * commands that must be supplied when the view model is created because they are required. Each
 * row holds its description and time as ready-to-show strings.
 */
using System.Collections.ObjectModel;
using System.Windows;
using PriraTor.UI.Wpf.Framework;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.ImportFolderErrors;

internal class ImportFolderErrorsViewModel : ObservableObject
{
    private string _windowTitle = string.Empty;
    private ObservableCollection<ImportFolderErrorViewModel> _errors;

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }

    /// <summary>
    /// Assigning a new list moves the CollectionChanged handler from the old list to the new one,
    /// and assigning the same instance does nothing. The setter itself raises no notification; only
    /// later edits to the current list raise one for Errors.
    /// </summary>
    public ObservableCollection<ImportFolderErrorViewModel> Errors
    {
        get { return _errors; }
        set
        {
            if (_errors == value)
            {
                return;
            }
            if (_errors != null)
            {
                _errors.CollectionChanged -= Errors_CollectionChanged;
            }
            _errors = value;
            if (_errors != null)
            {
                _errors.CollectionChanged += Errors_CollectionChanged;
            }
        }
    }

    private void Errors_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        NotifyPropertyChanged(nameof(Errors));
    }

    public required IDelegateCommand Close { get; set; }

    public required IDelegateCommand CopyToClipboard { get; set; }
}

internal class ImportFolderErrorViewModel : ObservableObject
{
    private string _description = string.Empty;
    private string _occurred = string.Empty;

    public string Description
    {
        get => _description;
        set => SetProperty(ref _description, value);
    }

    public string Occurred
    {
        get => _occurred;
        set => SetProperty(ref _occurred, value);
    }
}
