/*
 * Wraps a DataGrid to select a single item and to move keyboard focus onto that item's row.
 * Focusing scrolls the item into view, asks for its row container and then searches the row's
 * visual tree for the cells presenter. Keyboard focus goes to the first cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PriraTor.Connectors.Shared.UI.Wpf.Framework;

internal class DataGridHelper
{
    private readonly DataGrid _dataGrid;

    public DataGridHelper(DataGrid data_grid)
    {
        _dataGrid = data_grid;
    }

    public void SelectItem(object? target_item)
    {
        // In single mode the item is assigned directly. Otherwise the selection is cleared first,
        // so the target ends up as the only selected item.
        if (_dataGrid.SelectionMode == DataGridSelectionMode.Single)
        {
            _dataGrid.SelectedItem = target_item;
        }
        else
        {
            _dataGrid.SelectedItems.Clear();
            _dataGrid.SelectedItems.Add(target_item);
        }
    }

    public void FocusOnItem(object target_item)
    {
        _dataGrid.ScrollIntoView(target_item);

        // ContainerFromItem returns null when the row has no generated container; in that case
        // nothing is focused.
        if (_dataGrid.ItemContainerGenerator.ContainerFromItem(target_item) is DataGridRow row)
        {
            var cells_presenter = FindVisualChild<DataGridCellsPresenter>(row);
            if (cells_presenter != null)
            {
                // Index 0 is the first column's cell.
                if (cells_presenter.ItemContainerGenerator.ContainerFromIndex(0) is DataGridCell cell)
                {
                    cell.Focus();
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search that checks a child before its own descendants and returns the first
    /// match, or null if there is none.
    /// </summary>
    private static T? FindVisualChild<T>(DependencyObject parent)
        where T : DependencyObject
    {
        var child_count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < child_count; ++i)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child != null)
            {
                if (child is T matched_child)
                {
                    return matched_child;
                }

                var recursive_match = FindVisualChild<T>(child);
                if (recursive_match != null)
                {
                    return recursive_match;
                }
            }
        }

        return null;
    }
}
