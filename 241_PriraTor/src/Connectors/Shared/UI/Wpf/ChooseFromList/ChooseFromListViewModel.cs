/*
 * Holds the bindable state of the choose-from-list dialog. Reference-typed properties raise change
 * notifications through SetProperty, and the two bool properties go through SetValueProperty. The
 * commands are required and init-only, so they are fixed when the object is built. The presenter
 * fills every property except DisplayMember, then reads SelectedItem, SelectedItems and
 * AvailableItems back when the user confirms.
 */
using System.Collections.ObjectModel;

using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Shared.UI.Wpf.ChooseFromList;

internal sealed class ChooseFromListViewModel : ObservableObject
{
    private string _title;
    private string? _prompt;
    private string _tooltip;
    private string _displayMember;
    private object?[] _availableItems;
    private object? _selectedItem;
    private ObservableCollection<object> _selectedItems;
    private bool _allowMultiSelect;
    private bool _allItemsSelected;

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public string? Prompt
    {
        get => _prompt;
        set => SetProperty(ref _prompt, value);
    }

    public string Tooltip
    {
        get => _tooltip;
        set => SetProperty(ref _tooltip, value);
    }

    public string DisplayMember
    {
        get => _displayMember;
        set => SetProperty(ref _displayMember, value);
    }

    /// <summary>
    /// The presenter uses Array.IndexOf on this array to turn selected items into indices, so
    /// replacing it changes what those indices refer to.
    /// </summary>
    public object?[] AvailableItems
    {
        get => _availableItems;
        set => SetProperty(ref _availableItems, value);
    }

    public object? SelectedItem
    {
        get => _selectedItem;
        set => SetProperty(ref _selectedItem, value);
    }

    /// <summary>
    /// The presenter subscribes to CollectionChanged on the instance it creates. A collection
    /// assigned here later would not be watched, and AllItemsSelected would stop following it.
    /// </summary>
    public ObservableCollection<object> SelectedItems
    {
        get => _selectedItems;
        set => SetProperty(ref _selectedItems, value);
    }

    public bool AllowMultiSelect
    {
        get => _allowMultiSelect;
        set => this.SetValueProperty(ref _allowMultiSelect, value);
    }

    /// <summary>
    /// Set by the presenter from the selection count compared with the AvailableItems length.
    /// </summary>
    public bool AllItemsSelected
    {
        get => _allItemsSelected;
        set => this.SetValueProperty(ref _allItemsSelected, value);
    }

    public required IDelegateCommand AcceptSingleItem
    {
        get;
        init;
    }

    public required IDelegateCommand CopySelectedItemsToClipboard
    {
        get;
        init;
    }

    public required IDelegateCommand SelectAll
    {
        get;
        init;
    }

    public required IDelegateCommand UnselectAll
    {
        get;
        init;
    }

    public required IDelegateCommand Ok
    {
        get;
        init;
    }

    public required IDelegateCommand Cancel
    {
        get;
        init;
    }
}
