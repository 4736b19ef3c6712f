using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.Shared.UI.Wpf.ChooseFromList;

/// <summary>
/// Interaction logic for ChooseFromListView.xaml
/// </summary>
public partial class ChooseFromListView
{
    public ChooseFromListView()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Attached property that binds an ObservableCollection to a ListView's selection in both
/// directions.
/// </summary>
internal static class ListViewExtensions
{
    public static readonly DependencyProperty BindableSelectedItemsProperty = DependencyProperty.RegisterAttached(
        "BindableSelectedItems",
        typeof(ObservableCollection<object>),
        typeof(ListViewExtensions),
        new PropertyMetadata(null, OnBindableSelectedItemsChanged));

#pragma warning disable CS1584 // XML comment has syntactically incorrect cref attribute
#pragma warning disable S1176 // Public types and methods should have useful documentation
    public static IList? GetBindableSelectedItems(DependencyObject obj)
    {
        return (IList?)obj.GetValue(BindableSelectedItemsProperty);
    }

    public static void SetBindableSelectedItems(DependencyObject obj, IList value)
    {
        obj.SetValue(BindableSelectedItemsProperty, value);
    }
#pragma warning restore S1176
#pragma warning restore CS1584

    // If the bindable SelectedItems property has been set and the value changes, this event handler is ran which
    // copies the selected items from the source collection over to the list view
    private static void OnBindableSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ListView list_view)
        {
            // Clear any selected items in the list view first
            list_view.UnselectAll();

            // Take the value of the property that has changed and check it is valid. If it is, we then update
            // the list view by copying the selected items from the collection
            if (e.NewValue is ObservableCollection<object> selected_items)
            {
                // A new synchroniser is made on each assignment. The ListView is subscribed
                // through a weak event, so the view does not keep it alive, while the collection
                // holds it through CollectionChanged.
                var synchroniser = new SelectedItemsSynchroniser(selected_items, list_view);
                synchroniser.ApplySelectedItemsToListView();
            }
        }
    }
}

// This class handles the synchronisation of the SelectedItems collections, on either the ListView or the
// source collection when the BindableSelectedItems property is set
//
// The value of the BindableSelectedItems property will contain the source collection object  and the
// contents of this collection will be used to set the SelectedItems values of the ListView
//
// If the BindableSelectedItems is changed, the ListView SelectedItems will be updated with the contents of
// the source collection
internal sealed class SelectedItemsSynchroniser
{
    private readonly ObservableCollection<object> _selectedItems;
    private readonly ListView _listView;

    /// <summary>
    /// Stops the collection change and the list-view change from triggering each other.
    /// </summary>
    private bool _isSynchronising;

    public SelectedItemsSynchroniser(ObservableCollection<object> selected_items, ListView list_view)
    {
        _selectedItems = selected_items;
        _listView = list_view;

        AttachEventHandlers();
    }

    private void AttachEventHandlers()
    {
        // Attach an event handler to invoke if the source collection changes
        _selectedItems.CollectionChanged += OnSelectedItemsChanged;

        // Add a weak event handler for the SelectionChanged event handler of the ListView
        WeakEventManager<ListView, SelectionChangedEventArgs>.AddHandler(_listView, "SelectionChanged", OnListViewSelectionChanged);
    }

    // This event handler manages changes to the source collection, updating the ListView's SelectedItems accordingly
    public void OnSelectedItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (_isSynchronising)
        {
            return;
        }

        ApplySelectedItemsToListView();
    }

    public void ApplySelectedItemsToListView()
    {
        _isSynchronising = true;
        try
        {
            // The whole selection is rebuilt on every change, so the ListView always matches the
            // collection exactly.
            _listView.UnselectAll();

            foreach (var item in _selectedItems)
            {
                // This needs SelectionMode to be Multiple or Extended. In Single mode
                // SelectedItems refuses direct edits.
                _ = _listView.SelectedItems.Add(item);
            }
        }
        finally
        {
            _isSynchronising = false;
        }
    }

    // This event handler manages changes to the ListView's SelectedItems, updating the source collection accordingly
    public void OnListViewSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (_isSynchronising)
        {
            return;
        }

        UpdatedSelectedItemsFromListView();
    }

    /// <summary>
    /// Copies the ListView selection into the collection. Every Add raises CollectionChanged, which
    /// the presenter uses to update the select-all state.
    /// </summary>
    public void UpdatedSelectedItemsFromListView()
    {
        _isSynchronising = true;
        try
        {
            _selectedItems.Clear();
            foreach (var item in _listView.SelectedItems)
            {
                _selectedItems.Add(item);
            }
        }
        finally
        {
            _isSynchronising = false;
        }
    }
}
