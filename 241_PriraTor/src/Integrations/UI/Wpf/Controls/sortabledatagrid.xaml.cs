/*
 * Extends DataGrid so that bound collections drive its columns, sort state and widths, rather than
 * setting them directly. SortableColumns is mirrored into Columns: the whole set is rebuilt when
 * the list is assigned or reset, and later changes are patched in by index. When a header is
 * clicked, the choice is recorded on the column view models and in SortedColumn, and SortedColumn
 * is turned into the view's SortDescriptions. The column arrows are then set from the last of
 * those descriptions. ColumnWidths is copied onto the columns by position whenever the list, its
 * contents or the items source change.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PriraTor.UI.Wpf.Framework;
    
namespace PriraTor.Integrations.UI.Wpf.Controls;

public class SortableDataGrid: DataGrid {
  public ObservableCollection<SortableDataGridColumnViewModel> SortableColumns {
    get {
      return (ObservableCollection<SortableDataGridColumnViewModel>) GetValue(SortableColumnsProperty);
    }
    set {
      SetValue(SortableColumnsProperty, value);
    }
  }

  public SortableDataGridColumnViewModel SortedColumn {
    get {
      return (SortableDataGridColumnViewModel) GetValue(SortedColumnProperty);
    }
    set {
      SetValue(SortedColumnProperty, value);
    }
  }

  public ObservableCollection<DataGridLength> ColumnWidths {
    get {
      return (ObservableCollection<DataGridLength>) GetValue(ColumnWidthsProperty);
    }
    set {
      SetValue(ColumnWidthsProperty, value);
    }
  }

  /// <summary>
  /// Unsubscribing from the old list first stops a replaced list from still editing this grid. A
  /// null new list leaves the existing columns in place.
  /// </summary>
  private void OnSortableColumnsChanged(ObservableCollection<SortableDataGridColumnViewModel>? old_value,
                                        ObservableCollection<SortableDataGridColumnViewModel>? new_value) {
    if (old_value != null) {
      old_value.CollectionChanged -= SortableColumnsCollectionChanged;
    }

    if (new_value != null) {
      // ConvertColumn creates new column objects on every call, so clearing first keeps columns
      // from an earlier list from lingering beside the rebuilt set.
      Columns.Clear();

      if (SortableColumns == null) {
        return;
      }

      foreach (var column in SortableColumns) {
        Columns.Add(ConvertColumn(column));
      }

      var collection = Items;
      if (collection != null) {
        ApplyBoundDisplayMembersToCollection(collection);
        UpdateColumnSortDirections(collection);
      }

      // The subscription is made only after the rebuild, so the handler never sees the initial
      // population as Add events.
      new_value.CollectionChanged += SortableColumnsCollectionChanged;
    }
  }

  private void OnSortedColumnChanged(SortableDataGridColumnViewModel? old_value,
                                     SortableDataGridColumnViewModel? new_value) {
    // A null SortedColumn leaves the current SortDescriptions and column arrows untouched.
    if (new_value != null) {
      var collection = Items;
      if (collection != null) {
        ApplyBoundDisplayMembersToCollection(collection);
        UpdateColumnSortDirections(collection);
      }
    }
  }

  private void OnColumnWidthsChanged(ObservableCollection<DataGridLength>? old_value,
                                     ObservableCollection<DataGridLength>? new_value) {
    if (old_value != null) {
      old_value.CollectionChanged -= ColumnWidthsCollectionChanged;
    }

    // The widths are applied at once, so a newly bound list takes effect without waiting for a
    // change event.
    if (new_value != null) {
      new_value.CollectionChanged += ColumnWidthsCollectionChanged;

      UpdateColumnWidths();
    }
  }

  /// <summary>
  /// Each change to the bound list is copied into Columns at the same positions, which relies on
  /// the two collections staying index-aligned. For example, adding two view models at index 1
  /// inserts their converted columns at positions 1 and 2.
  /// </summary>
  private void SortableColumnsCollectionChanged(object?                           sender,
                                                NotifyCollectionChangedEventArgs e) {
    // The sender here is the column collection, not the grid, so the grid itself is used.
    var dg = this;
    if (dg != null) {
      switch (e.Action) {
        case NotifyCollectionChangedAction.Reset:
          dg.Columns.Clear();

          foreach (SortableDataGridColumnViewModel sortable_column_view_model in SortableColumns) {
            dg.Columns.Add(ConvertColumn(sortable_column_view_model));
          }

          break;

        case NotifyCollectionChangedAction.Add:
          var insert_index = e.NewStartingIndex;
          foreach (SortableDataGridColumnViewModel sortable_column_view_model in e.NewItems) {
            dg.Columns.Insert(insert_index++, ConvertColumn(sortable_column_view_model));
          }

          break;

        case NotifyCollectionChangedAction.Move:
          dg.Columns.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;

        case NotifyCollectionChangedAction.Remove:
          // Removing n items that start at index k calls RemoveAt(k) n times, because each removal
          // shifts the next column down into position k.
          foreach (SortableDataGridColumnViewModel sortable_column_view_model in e.OldItems) {
            // ConvertColumn builds a new column object each time, so columns are removed by index.
            dg.Columns.RemoveAt(e.OldStartingIndex);
          }

          break;

        case NotifyCollectionChangedAction.Replace:
          // The column at that index is swapped for a freshly converted one, so its caption,
          // binding and initial sort direction follow the new view model.
          dg.Columns[e.NewStartingIndex] = ConvertColumn(e.NewItems[0] as SortableDataGridColumnViewModel);
          break;
      }
    }

    // This runs after every kind of list change, so the view's sort and the arrows are re-derived
    // from SortedColumn even when the new columns arrived without arrows.
    var collection = Items;
    if (collection != null) {
      ApplyBoundDisplayMembersToCollection(collection);
      UpdateColumnSortDirections(collection);
    }
  }

  private void ColumnWidthsCollectionChanged(object?                           sender,
                                             NotifyCollectionChangedEventArgs e) {
    UpdateColumnWidths();
  }

  /// <summary>
  /// These static callbacks forward to the instance handlers. The "as" casts turn a value of any
  /// other type into null, which the handlers treat as having no list.
  /// </summary>
  private static void OnSortableColumnsPropertyChanged(DependencyObject       d,
                                                       DependencyPropertyChangedEventArgs e) {
    if (d is SortableDataGrid dg) {
      dg.OnSortableColumnsChanged(e.OldValue as ObservableCollection<SortableDataGridColumnViewModel>,
                                  e.NewValue as ObservableCollection<SortableDataGridColumnViewModel>);
    }
  }

  private static void OnSortedColumnPropertyChanged(DependencyObject       d,
                                                    DependencyPropertyChangedEventArgs e) {
    if (d is SortableDataGrid dg) {
      dg.OnSortedColumnChanged(e.OldValue as SortableDataGridColumnViewModel, e.NewValue as SortableDataGridColumnViewModel);
    }
  }

  private static void OnColumnWidthsPropertyChanged(DependencyObject       d,
                                                    DependencyPropertyChangedEventArgs e) {
    if (d is SortableDataGrid dg) {
      dg.OnColumnWidthsChanged(e.OldValue as ObservableCollection<DataGridLength>,
                               e.NewValue as ObservableCollection<DataGridLength>);
    }
  }

  protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue,
                                               System.Collections.IEnumerable newValue) {
    base.OnItemsSourceChanged(oldValue, newValue);

    // The refresh is skipped when the new source is null or its default view is not a
    // ListCollectionView.
    var default_view = CollectionViewSource.GetDefaultView(newValue) as ListCollectionView;

    if (default_view != null) {
      ApplyBoundDisplayMembersToCollection(default_view);
      UpdateColumnSortDirections(default_view);
      UpdateColumnWidths();
    }
  }

  /// <summary>
  /// base.OnSorting runs before Handled is set, so the column's SortDirection is read below only
  /// after the base handler has already run.
  /// </summary>
  protected override void OnSorting(DataGridSortingEventArgs eventArgs) {
    base.OnSorting(eventArgs);
    eventArgs.Handled = true;

    // When a column has no SortMemberPath, its Header object becomes the key. A match requires
    // Equals against a view model's Name.
    var column_key = eventArgs.Column.SortMemberPath ?? eventArgs.Column.Header;

    // Every SortOrder is cleared first, so at most one view model reports a direction afterwards.
    foreach (SortableDataGridColumnViewModel sortable_column_view_model in SortableColumns) {
      sortable_column_view_model.SortOrder = null;
    }

    var found_sortable_column_view_model = SortableColumns.FirstOrDefault(x => Equals(x.Name, column_key));
    if (found_sortable_column_view_model != null) {
      found_sortable_column_view_model.SortOrder = eventArgs.Column.SortDirection;

      // When the column differs from the current one, the change callback rewrites the
      // SortDescriptions. The property is two-way by default, so the choice also reaches the bound
      // source.
      SortedColumn = found_sortable_column_view_model;
    }
  }

  /// <summary>
  /// Only the last sort description decides the arrows, and a column shows a direction only when
  /// its SortMemberPath equals that description's PropertyName. With no descriptions, LastOrDefault
  /// yields the default struct, and every arrow is cleared.
  /// </summary>
  private void UpdateColumnSortDirections(ICollectionView collection) {
    var sort_description = collection.SortDescriptions.LastOrDefault();
    if (sort_description == default(SortDescription)) {
      foreach (DataGridColumn column in Columns) {
        column.SortDirection = null;
      }
    } else {
      foreach (DataGridColumn column in Columns) {
        column.SortDirection = column.SortMemberPath == sort_description.PropertyName
                                 ? sort_description.Direction
                                 : null;
      }
    }
  }

  /// <summary>
  /// Widths are matched by position: column 0 takes ColumnWidths[0], and so on. Columns beyond the
  /// end of the list get the default DataGridLength, and extra widths are ignored.
  /// </summary>
  private void UpdateColumnWidths() {
    var column_widths = ColumnWidths;
    if (column_widths != null) {
      var column_index = 0;
      foreach (DataGridColumn column in Columns) {
        column.Width = column_widths.ElementAtOrDefault(column_index);

        column_index++;
      }
    }
  }

  /// <summary>
  /// Any existing sort descriptions are replaced by at most one, built from SortedColumn's Name and
  /// SortOrder. If there is no sorted column, or it has no order, the view is left unsorted.
  /// </summary>
  private void ApplyBoundDisplayMembersToCollection(ICollectionView collection) {
    collection.SortDescriptions.Clear();

    if (SortedColumn?.SortOrder != null) {
      var sort_description = new SortDescription(SortedColumn.Name, SortedColumn.SortOrder.Value);
      collection.SortDescriptions.Add(sort_description);
    }
  }

  /// <summary>
  /// Each call creates a new text column that binds to the view model's Name, uses Caption as its
  /// header and starts with its SortOrder. Every column gets an equal star share of the width until
  /// UpdateColumnWidths overrides it.
  /// </summary>
  private static DataGridColumn ConvertColumn(SortableDataGridColumnViewModel sortable_column_view_model) {
    return new DataGridTextColumn {
        Header    = sortable_column_view_model?.Caption,
        Binding   = new Binding(sortable_column_view_model?.Name),
        SortDirection = sortable_column_view_model?.SortOrder,
        Width = new DataGridLength(1.0, DataGridLengthUnitType.Star)
    };
  }

  public static readonly DependencyProperty SortableColumnsProperty =
      DependencyProperty.Register("SortableColumns",
                                  typeof(ObservableCollection<SortableDataGridColumnViewModel>),
                                  typeof(SortableDataGrid),
                                  new FrameworkPropertyMetadata(default(ObservableCollection<SortableDataGridColumnViewModel>?),
                                                                FrameworkPropertyMetadataOptions.None,
                                                                OnSortableColumnsPropertyChanged));

  /// <summary>
  /// Because it is two-way by default, a column picked in OnSorting is written back to whatever
  /// SortedColumn is bound to.
  /// </summary>
  public static readonly DependencyProperty SortedColumnProperty =
      DependencyProperty.Register("SortedColumn",
                                  typeof(SortableDataGridColumnViewModel),
                                  typeof(SortableDataGrid),
                                  new FrameworkPropertyMetadata(default(SortableDataGridColumnViewModel?),
                                                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                OnSortedColumnPropertyChanged));

  public static readonly DependencyProperty ColumnWidthsProperty =
      DependencyProperty.Register("ColumnWidths",
                                  typeof(ObservableCollection<DataGridLength>),
                                  typeof(SortableDataGrid),
                                  new FrameworkPropertyMetadata(default(ObservableCollection<DataGridLength>?),
                                                                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                OnColumnWidthsPropertyChanged));
}

/// <summary>
/// Describes one column. Name is both the binding path and the sort property name, and Caption is
/// the header text. Only SortOrder can change after construction, and null means unsorted.
/// </summary>
public class SortableDataGridColumnViewModel: ObservableObject {
  public SortableDataGridColumnViewModel(string name, string caption, ListSortDirection? sort_order = null) {
    Name      = name;
    Caption   = caption;
    SortOrder = sort_order;
  }

  public string Caption { get; init; }

  public string Name { get; init; }

  private ListSortDirection? _sortOrder;
  public ListSortDirection? SortOrder {
    get => _sortOrder;
    set => SetNullableProperty(ref _sortOrder, value);
  }
}
