/*
 * Holds the navigation bar's state: the chosen sort and display options, whether their context
 * menus are open, and whether back and forward navigation are allowed. Each of these raises a
 * change notification only when its value actually changes. The option lists and the five commands
 * are plain properties with no notification, so they should be in place before the view binds. The
 * constructor starts the bar on sort by type and tile display.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Windows.Input;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// View model for the Navigation Bar.
/// Manages the Navigation Buttons as well as the Sort and Display options associated with the bar
/// </summary>
public class NavigationBarViewModel : ObservableObject
{
    /// <summary>
    /// Backing fields for the notifying properties below; each is changed only through its property
    /// setter inside this class.
    /// </summary>
    private SortTypes _currentSortOption;
    private DisplayTypes _currentDisplayOption;
    private bool _sortContextMenuOpen;
    private bool _displayContextMenuOpen;
    private bool _navigateBackPermitted;
    private bool _navigateForwardPermitted;

    public ICommand BackCommand { get; set; }
    public ICommand ForwardCommand { get; set; }
    public ICommand RefreshCommand { get; set; }
    public ICommand SortSelectCommand { get; set; }
    public ICommand DisplaySelectCommand { get; set; }

    public SortTypes CurrentSortOption
    {
        get => _currentSortOption;
        set
        {
            if (value != _currentSortOption)
            {
                _currentSortOption = value;
                NotifyPropertyChanged("CurrentSortOption");
            }
        }
    }

    /// <summary>
    /// Assigning a new list here after binding will not update the view, because no notification is
    /// raised.
    /// </summary>
    public IList<ViewerOptionSort> SortOptions { get; set; }

    public DisplayTypes CurrentDisplayOption
    {
        get => _currentDisplayOption;
        set
        {
            if (value != _currentDisplayOption)
            {
                _currentDisplayOption = value;
                NotifyPropertyChanged("CurrentDisplayOption");
            }
        }
    }

    public IList<ViewerOptionDisplay> DisplayOptions { get; set; }

    /// <summary>
    /// The two menu flags are separate, so opening one menu does not close the other.
    /// </summary>
    public bool SortContextMenuOpen
    {
        get => _sortContextMenuOpen;
        set
        {
            if (value != _sortContextMenuOpen)
            {
                _sortContextMenuOpen = value;
                NotifyPropertyChanged("SortContextMenuOpen");
            }
        }
    }

    public bool DisplayContextMenuOpen
    {
        get => _displayContextMenuOpen;
        set
        {
            if (value != _displayContextMenuOpen)
            {
                _displayContextMenuOpen = value;
                NotifyPropertyChanged("DisplayContextMenuOpen");
            }
        }
    }

    /// <summary>
    /// Nothing here links this flag to BackCommand or ForwardCommand; whoever navigates must keep
    /// both flags in step.
    /// </summary>
    public bool NavigateBackPermitted
    {
        get => _navigateBackPermitted;
        set
        {
            if (value != _navigateBackPermitted)
            {
                _navigateBackPermitted = value;
                NotifyPropertyChanged("NavigateBackPermitted");
            }
        }
    }

    public bool NavigateForwardPermitted
    {
        get => _navigateForwardPermitted;
        set
        {
            if (value != _navigateForwardPermitted)
            {
                _navigateForwardPermitted = value;
                NotifyPropertyChanged("NavigateForwardPermitted");
            }
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public NavigationBarViewModel()
    {
        // Set through the setters, so each default is stored and notified only if it differs from
        // the field's enum default.
        CurrentSortOption = SortTypes.ByType;
        CurrentDisplayOption = DisplayTypes.Tiles;
    }
}
