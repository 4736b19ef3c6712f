/*
 * Extends the WPF DataGrid so that its sort order and column widths can be bound as collections. A
 * header click is handled in OnSorting, which replaces the contents of SortDescriptions. That
 * change copies the descriptions into the grid's view, updates the column arrows and hands the
 * last description to a ViewSorter, which serves as CustomSort when the source is a
 * ListCollectionView. The grid only reads the width collection and applies its entries to columns
 * by position. Both paths rerun when the bound collection itself or ItemsSource is replaced.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using System.Collections.ObjectModel;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Specialized;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Controls
{
  /// <summary>
  /// Extended DataGrid with improved binding capabilities
  /// </summary>
  public class SortableDataGrid : DataGrid
  {
    /// <summary>
    /// BindsTwoWayByDefault lets the collection created on a header click reach the bound source
    /// without Mode=TwoWay in XAML.
    /// </summary>
    public static readonly DependencyProperty SortDescriptionsProperty =
        DependencyProperty.Register("SortDescriptions", typeof(ObservableCollection<SortDescription>), typeof(SortableDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSortDescriptionsPropertyChanged));

    public static readonly DependencyProperty ColumnWidthsProperty =
        DependencyProperty.Register("ColumnWidths", typeof(ObservableCollection<DataGridLength>), typeof(SortableDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColumnWidthsPropertyChanged));

    /// <summary>
    /// Constructor.
    /// </summary>
    public SortableDataGrid()
    {
      // UpdateColumnSortDirections casts CustomSorter to IComparer, so any replacement must also
      // implement IComparer or the cast throws.
      CustomSorter = new ViewSorter();
    }

    /// <summary>
    /// Gets the current sort description.
    /// </summary>
    public ObservableCollection<SortDescription> SortDescriptions
    {
      get => (ObservableCollection<SortDescription>)GetValue(SortDescriptionsProperty);
      set => SetValue(SortDescriptionsProperty, value);
    }

    /// <summary>
    /// Property used to get and set the column widths.
    /// </summary>
    public ObservableCollection<DataGridLength> ColumnWidths
    {
      get => (ObservableCollection<DataGridLength>)GetValue(ColumnWidthsProperty);
      set => SetValue(ColumnWidthsProperty, value);
    }

    /// <summary>
    /// Logic for sorting out custom sorts.
    /// </summary>
    public ICustomSorter CustomSorter { get; set; }

    /// <summary>
    /// Unhooking the old collection stops its later edits from re-sorting this grid. The new
    /// collection is applied at once, so the view and the arrows match it without waiting for a
    /// change.
    /// </summary>
    private void OnSortDescriptionsChanged(ObservableCollection<SortDescription> old_value, ObservableCollection<SortDescription> new_value)
    {
      if (old_value != null)
      {
        old_value.CollectionChanged -= SortDescriptionsCollectionChanged;
      }

      if (new_value != null)
      {
        new_value.CollectionChanged += SortDescriptionsCollectionChanged;

        ICollectionView view = Items;
        if (view != null)
        {
          ApplyBoundSortDescriptionsToCollection(view);
          UpdateColumnSortDirections(view);
        }
      }
    }

    private void OnColumnWidthsChanged(ObservableCollection<DataGridLength> old_value, ObservableCollection<DataGridLength> new_value)
    {
      if (old_value != null)
      {
        old_value.CollectionChanged -= ColumnWidthsCollectionChanged;
      }

      if (new_value != null)
      {
        new_value.CollectionChanged += ColumnWidthsCollectionChanged;

        UpdateColumnWidths();
      }
    }

    /// <summary>
    /// Clear and Add in OnSorting each raise this event, so one header click runs it twice: first
    /// with no descriptions, then with the new one.
    /// </summary>
    private void SortDescriptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      ICollectionView view = Items;
      if (view != null)
      {
        ApplyBoundSortDescriptionsToCollection(view);
        UpdateColumnSortDirections(view);
      }
    }

    private void ColumnWidthsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      UpdateColumnWidths();
    }

    private static void OnSortDescriptionsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      //Called by GUI or if setting is changed in code behind
      SortableDataGrid data_grid = d as SortableDataGrid;
      data_grid?.OnSortDescriptionsChanged((ObservableCollection<SortDescription>)e.OldValue, (ObservableCollection<SortDescription>)e.NewValue);
    }

    private static void OnColumnWidthsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SortableDataGrid data_grid = d as SortableDataGrid;
      data_grid?.OnColumnWidthsChanged((ObservableCollection<DataGridLength>)e.OldValue, (ObservableCollection<DataGridLength>)e.NewValue);
    }

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
      // Only a source that is itself an ICollectionView gets the bound sort and widths applied
      // here.
      base.OnItemsSourceChanged(oldValue, newValue);

      ICollectionView view = newValue as ICollectionView;
      if (view != null)
      {
        ApplyBoundSortDescriptionsToCollection(view);
        UpdateColumnSortDirections(view);
        UpdateColumnWidths();
      }
    }

    protected override void OnSorting(DataGridSortingEventArgs eventArgs)
    {
      // Marking the event handled stops the base DataGrid from applying its own sort, so
      // SortDescriptions alone decides the order.
      eventArgs.Handled = true;

      //toggle the direction of the clicked column, ascending by default
      ListSortDirection direction = eventArgs.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
      // SortMemberPath is used when set, otherwise the header is used. A header that is not a
      // string yields a null property name.
      SortDescription sort_description = new SortDescription((eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header) as string, direction);

      // SetCurrentValue assigns a new collection without removing an existing binding. The
      // property callback then subscribes to it before the Clear and Add below.
      if (SortDescriptions == null)
      {
        SetCurrentValue(SortDescriptionsProperty, new ObservableCollection<SortDescription>());
      }

      SortDescriptions.Clear();
      SortDescriptions.Add(sort_description);
    }

    private void UpdateColumnSortDirections(ICollectionView collection)
    {
      // Only the last description drives the arrows and the custom sorter. If there is none, every
      // column's arrow is cleared.
      SortDescription sort_description = collection.SortDescriptions.LastOrDefault();

      //if no sorting, set all column directions to none
      if (sort_description == default(SortDescription))
      {
        foreach (DataGridColumn column in Columns)
        {
          column.SortDirection = null;
        }
      }
      else
      {
        foreach (DataGridColumn column in Columns)
        {
          //update all columns to show correct direction
          column.SortDirection = column.SortMemberPath == sort_description.PropertyName ? sort_description.Direction : null;
        }

        // The sorter compares by this description alone. For example, PropertyName "FormattedSize"
        // with Descending makes ViewSorter put the largest Size first.
        CustomSorter.SortDescription = sort_description;

        //assign the custom sorter to the list view object
        if (ItemsSource is ListCollectionView list_view)
        {
          // The custom sorter is set only when ItemsSource itself is a ListCollectionView.
          list_view.CustomSort = (IComparer)CustomSorter;
        }
      }
    }

    private void UpdateColumnWidths()
    {
      ObservableCollection<DataGridLength> column_widths = ColumnWidths;

      if (column_widths != null)
      {
        int i = 0;
        foreach (DataGridColumn column in Columns)
        {
          // Widths are matched to columns by index in Columns order. For example, widths [120, 80]
          // on three columns leave the third at default(DataGridLength), and widths beyond the
          // column count are ignored.
          column.Width = column_widths.ElementAtOrDefault(i);
          ++i;
        }
      }
    }

    private void ApplyBoundSortDescriptionsToCollection(ICollectionView collection)
    {
      // The view's descriptions are cleared first so they mirror the bound collection exactly. A
      // null SortDescriptions leaves the view with no sort.
      collection.SortDescriptions.Clear();
      if (SortDescriptions != null)
      {
        foreach (SortDescription desc in SortDescriptions)
        {
          collection.SortDescriptions.Add(desc);
        }
      }
    }
  }
}
