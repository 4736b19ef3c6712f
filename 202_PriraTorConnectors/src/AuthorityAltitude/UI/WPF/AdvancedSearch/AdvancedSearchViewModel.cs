/*
 * Holds the bindable state of the search dialog. The window title and search fields are fixed at
 * creation. The result limit, sort column, results view, result count, busy flag and selection
 * each raise change notifications for the view.
 */
using System.Collections;
using System.Data;
using System.Windows.Input;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal class AdvancedSearchViewModel
    : ObservableObject
{
    private DisplayMember? _sortingDisplayMember;
    private DataRowView? _selectedItem;
    private IEnumerable? _items;
    private int? _itemsCount;
    /// <summary>
    /// Sent as the OData Top value, so a search returns at most 200 results by default.
    /// </summary>
    private int _maxResults = 200;
    private bool _isBusy;

    public string? WindowTitle { get; init; }

    public IReadOnlyList<SearchFieldViewModel>? SearchFields { get; init; }

    public int MaxResults
    {
        get => _maxResults;
        set
        {
            // Notifies only when the value actually changes.
            if (value != _maxResults)
            {
                _maxResults = value;
                NotifyPropertyChanged(nameof(MaxResults));
            }
        }
    }

    public DisplayMember? SortingDisplayMember
    {
        get => _sortingDisplayMember;
        set
        {
            if (value != _sortingDisplayMember)
            {
                _sortingDisplayMember = value;
                NotifyPropertyChanged(nameof(SortingDisplayMember));
            }
        }
    }

    public DataRowView? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value, nameof(SelectedItem));
    }

    public IEnumerable? Items
    {
        get => _items;
        set => SetProperty(ref _items, value, nameof(Items));
    }

    /// <summary>
    /// Stays null until a search completes, then holds the number of rows returned.
    /// </summary>
    public int? ItemsCount
    {
        get => _itemsCount;
        set => SetNullableProperty(ref _itemsCount, value, nameof(ItemsCount));
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetValueProperty(ref _isBusy, value, nameof(IsBusy));
    }

    /// <summary>
    /// Assigned once by the presenter when it builds the view model.
    /// </summary>
    public ICommand? SearchCommand { get; set; }
    public ICommand? OkCommand { get; set; }
    public ICommand? CancelCommand { get; set; }
}
