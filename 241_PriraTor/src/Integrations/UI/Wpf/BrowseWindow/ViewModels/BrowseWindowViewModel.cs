/*
 * Holds the browse window's title, busy flag and the back, forward, refresh and cancel commands
 * for binding. Title and busy changes raise change notifications; the commands do not.
 */
using PriraTor.UI.Wpf.Framework;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// Overall container view-model for the Browse Window. Contains command and busy state and window title
/// </summary>
public class BrowseWindowViewModel : ObservableObject
{
    private bool _isBusy;
    private string _windowTitle;

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // Notifies only on a real change, so writing the same value again does not refresh
            // bindings.
            if (value != _isBusy)
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
    }

    public string WindowTitle
    {
        get => _windowTitle;
        set
        {
            if (value != _windowTitle)
            {
                _windowTitle = value;
                NotifyPropertyChanged("WindowTitle");
            }
        }
    }

    /// <summary>
    /// The commands are plain properties that nothing in this class assigns; replacing one after
    /// binding does not notify the view.
    /// </summary>
    public ICommand BackCommand { get; set; }
    public ICommand ForwardCommand { get; set; }
    public ICommand RefreshCommand { get; set; }
    public ICommand CancelCommand { get; set; }
}
