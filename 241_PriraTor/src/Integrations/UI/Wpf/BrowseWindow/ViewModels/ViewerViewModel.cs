/*
 * Holds the state that the browse window's viewer binds to: the items and their sorted view, the
 * current parent and selection, display and sort options, submit state, context menus and
 * commands. Most setters store a value only when it differs from the current one, then raise a
 * change notification named after the property, so bindings refresh once per real change.
 * ViewSorter is an IComparer that orders viewer items by a SortTypes value fixed at construction,
 * and it can be supplied as ItemSorter.
 */
namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

using PriraTor.UI.Wpf.Framework;

using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using System.Collections;
using System.Collections.Generic;

using System.Windows.Input;
using System.Windows.Data;

/// <summary>
///     Viewer view model
///     
/// </summary>
public class ViewerViewModel : ObservableObject
{
    /// <summary>
    /// Caption texts for the submit action. The constructor starts SubmitCaption at SELECT_ITEM.
    /// </summary>
    public const string SELECT_ITEM = "Select Item";
    public const string SELECT_CURRENT_FOLDER = "Select Current Folder";

    /// <summary>
    ///     backing field for property SortedItems
    /// </summary>
    private ListCollectionView _sortedItems;


    /// <summary>
    ///     backing field for property CurrentItems
    /// </summary>
    private List<IViewerItem> _currentItems;

    /// <summary>
    /// Backing field for CurrentItem, the one data property here whose setter raises no
    /// notification.
    /// </summary>
    private IViewerItem _currentItem;
    /// <summary>
    ///     backing field for property CurrentParent
    /// </summary>
    private IViewerItem _currentParent;

    /// <summary>
    ///     backing field for property SelectedItem
    /// </summary>
    private IViewerItem _selectedItem;

    private DisplayTypes _currentDisplayOption;

    private SortTypes _currentSortOption;

    private IComparer _itemSorter;

    private bool _submitPermitted;

    private string _submitCaption;

    private List<IViewerContextMenuViewModel> _viewerContextMenuItems;

    private bool _viewerContextMenuOpen;

    private List<IViewerContextMenuViewModel> _viewerItemContextMenuItems;

    private bool _viewerItemContextMenuOpen;


    /// <summary>
    /// The setter compares references, so assigning the same view again raises nothing even if its
    /// contents have changed.
    /// </summary>
    public ListCollectionView SortedItems
    {
        get { return _sortedItems;  }
        set
        {
            if (value != _sortedItems)
            {
                _sortedItems = value;

                NotifyPropertyChanged("SortedItems");
            }
        }
    }

    /// <summary>
    ///     Gets or sets the value for CurrentItems
    ///     
    /// </summary>
    public List<IViewerItem> CurrentItems
    {
        get { return _currentItems; }
        set
        {
            if (value != _currentItems)
            {
                _currentItems = value;

                NotifyPropertyChanged("CurrentItems");
            }
        }
    }

    /// <summary>
    /// Setting this raises no change notification, so a bound control is not told when the value
    /// changes.
    /// </summary>
    public IViewerItem CurrentItem
    {
        get { return _currentItem; }
        set
        {
            _currentItem = value;
        }
    }

    /// <summary>
    ///     Gets or sets the value for CurrentParent
    ///     
    /// </summary>
    public IViewerItem CurrentParent
    {
        get { return _currentParent; }
        set
        {
            if (value != _currentParent)
            {
                _currentParent = value;

                NotifyPropertyChanged("CurrentParent");
            }
        }
    }

    /// <summary>
    ///     Gets or sets the value for SelectedItem
    ///     
    /// </summary>
    public IViewerItem SelectedItem
    {
        get { return _selectedItem; }
        set
        {
            if (value != _selectedItem)
            {
                _selectedItem = value;

                NotifyPropertyChanged("SelectedItem");
            }
        }
    }

    /// <summary>
    /// Display and sort options are enum values, and these setters notify only when the value
    /// actually changes.
    /// </summary>
    public DisplayTypes CurrentDisplayOption
    {
        get { return _currentDisplayOption; }
        set
        {
            if (value != _currentDisplayOption)
            {
                _currentDisplayOption = value;

                NotifyPropertyChanged("CurrentDisplayOption");
            }
        }
    }

    public SortTypes CurrentSortOption
    {
        get { return _currentSortOption; }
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
    /// Accepts any IComparer, such as ViewSorter below. The check is by reference, so a new
    /// comparer instance for the same sort type still notifies.
    /// </summary>
    public IComparer ItemSorter
    {
        get { return _itemSorter; }
        set
        {
            if (value != _itemSorter)
            {
                _itemSorter = value;

                NotifyPropertyChanged("ItemSorter");
            }
        }
    }

    /// <summary>
    /// SubmitPermitted and SubmitCaption describe the OK action. The string check on SubmitCaption
    /// is by value, so setting the same text again raises nothing.
    /// </summary>
    public bool SubmitPermitted
    {
        get { return _submitPermitted; }
        set
        {
            if (value != _submitPermitted)
            {
                _submitPermitted = value;

                NotifyPropertyChanged("SubmitPermitted");
            }
        }
    }

    public string SubmitCaption
    {
        get { return _submitCaption; }
        set
        {
            if (value != _submitCaption)
            {
                _submitCaption = value;

                NotifyPropertyChanged("SubmitCaption");
            }
        }
    }

    /// <summary>
    /// Each context menu has an item list and an open flag, notified separately: one pair for the
    /// viewer and one for its items.
    /// </summary>
    public List<IViewerContextMenuViewModel> ViewerContextMenuItems
    {
        get { return _viewerContextMenuItems; }
        set
        {
            if (value != _viewerContextMenuItems)
            {
                _viewerContextMenuItems = value;

                NotifyPropertyChanged("ViewerContextMenuItems");
            }
        }
    }

    public bool ViewerContextMenuOpen
    {
        get { return _viewerContextMenuOpen; }
        set
        {
            if (value != _viewerContextMenuOpen)
            {
                _viewerContextMenuOpen = value;

                NotifyPropertyChanged("ViewerContextMenuOpen");
            }
        }
    }

    public List<IViewerContextMenuViewModel> ViewerItemContextMenuItems
    {
        get { return _viewerItemContextMenuItems; }
        set
        {
            if (value != _viewerItemContextMenuItems)
            {
                _viewerItemContextMenuItems = value;

                NotifyPropertyChanged("ViewerItemContextMenuItems");
            }
        }
    }

    public bool ViewerItemContextMenuOpen
    {
        get { return _viewerItemContextMenuOpen; }
        set
        {
            if (value != _viewerItemContextMenuOpen)
            {
                _viewerItemContextMenuOpen = value;

                NotifyPropertyChanged("ViewerItemContextMenuOpen");
            }
        }
    }

    /// <summary>
    /// The commands are plain auto-properties with no notification, so the view sees them only if
    /// they are assigned before it binds.
    /// </summary>
    public ICommand OkCommand { get; set; }

    public ICommand CancelCommand { get; set; }

    public ICommand DownCommand { get; set; }

    public ICommand DownOrOkCommand { get; set; }

    public ICommand ViewerContextMenuCommand { get; set; }
    public ICommand ViewerItemContextMenuCommand { get; set; }

    /// <summary>
    /// _currentItems already starts null, so the first assignment matches and raises nothing.
    /// SubmitCaption goes from null to SELECT_ITEM, so that assignment does notify.
    /// </summary>
    public ViewerViewModel()
    {
        CurrentItems = null;
        SubmitCaption = SELECT_ITEM;
    }
}


/// <summary>
/// Orders viewer items for the sort type fixed at construction, returning a negative, zero or
/// positive result like any IComparer.
/// </summary>
internal class ViewSorter : IComparer
{
    private readonly SortTypes _sortType;

    public ViewSorter(SortTypes sort_type)
    {
        _sortType = sort_type;
    }

    /// <summary>
    /// Non-generic entry point. It casts both arguments, so anything other than an IViewerItem or
    /// null throws InvalidCastException.
    /// </summary>
    public int Compare(object x, object y)
    {
        return Compare((IViewerItem)x, (IViewerItem)y);
    }

    public int Compare(IViewerItem x, IViewerItem y)
    {
        switch (_sortType)
        {
            // None treats every pair of items as equal.
            case SortTypes.None:
                {
                    return (0);
                }

            // Orders by name, ignoring case under the invariant culture, so "Alpha" sorts before
            // "beta".
            case SortTypes.ByName:
                {
                    return (string.Compare(
                                x.Name,
                                y.Name,
                                System.StringComparison.InvariantCultureIgnoreCase));
                }

            // Groups items by container type first, then orders them by Id ignoring case. A null
            // on either side counts as equal.
            case SortTypes.ById:
                {
                    if (x == null ||
                        y == null)
                    {
                        return (0);
                    }

                    int comparison_result = x.ContainerType.CompareTo(y.ContainerType);
                    if (comparison_result == 0)
                    {
                        return (string.Compare(
                                    x.Id,
                                    y.Id,
                                    System.StringComparison.InvariantCultureIgnoreCase));
                    }

                    return (comparison_result);
                }

            // Works like ById but breaks ties on Name. For two items of the same container type
            // named "beta" and "Alpha", the compare gives a positive result, so "Alpha" comes
            // first.
            case SortTypes.ByType:
                {
                    if (x == null ||
                        y == null)
                    {
                        return (0);
                    }

                    int comparison_result = x.ContainerType.CompareTo(y.ContainerType);
                    if (comparison_result == 0)
                    {
                        return (
                            string.Compare(
                                x.Name,
                                y.Name,
                                System.StringComparison.InvariantCultureIgnoreCase));
                    }

                    return (comparison_result);
                }
        }

        // Any SortTypes value not handled above compares as equal.
        return (0);
    }
}
