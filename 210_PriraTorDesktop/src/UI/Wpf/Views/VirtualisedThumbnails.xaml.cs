/*
 * Code-behind for a DataGrid thumbnail list. It keeps a menu-button adorner over the view,
 * shifting the button left of the vertical scrollbar whenever the list scrolls, and opens
 * PanelMenu with PanelMenuDataContext when the button is clicked. Dragging a cell onto another
 * cell sends the old and new indexes to the VirtualisedThumbnailsPresenter expected as
 * DataContext. Grid selection changes are copied into each item's IsSelected flag, and row loading
 * and unloading are reported to the presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.UI.Wpf.Presenters;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.UI.Wpf.Framework.Controls;
using PriraTor.UI.Wpf.Framework.Extensions;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace PriraTor.Desktop.UI.Wpf.Views
{
    /// <summary>
    /// Provides a virtualised thumbnail panel
    /// </summary>
    internal partial class VirtualisedThumbnailsView
    {
        #region Dependency properties

        /// <summary>
        /// Has no default metadata, so it starts null, and clicking the menu button does nothing
        /// until XAML or code sets a menu.
        /// </summary>
        public static readonly DependencyProperty PanelMenuProperty = DependencyProperty.Register(
            "PanelMenu", typeof(ContextMenu), typeof(VirtualisedThumbnailsView));

        /// <summary>
        /// Applied as the menu's DataContext on every open, so the menu can bind to an object other
        /// than the view's presenter.
        /// </summary>
        public static readonly DependencyProperty PanelMenuDataContextProperty = DependencyProperty.Register(
            "PanelMenuDataContext", typeof(object), typeof(VirtualisedThumbnailsView));

        #endregion

        /// <summary>
        /// Used only to record exceptions thrown during drag start and drop.
        /// </summary>
        private readonly ILogger _logger;

        #region Properties

        /// <summary>
        /// Gets the operation panel menu
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenu PanelMenu
        {
            get => (ContextMenu) GetValue(PanelMenuProperty);
            set => SetValue(PanelMenuProperty, value);
        }

        /// <summary>
        /// Gets the operation panel menu data context (view model)
        /// </summary>
        public object PanelMenuDataContext
        {
            get => GetValue(PanelMenuDataContextProperty);
            set => SetValue(PanelMenuDataContextProperty, value);
        }

        /// <summary>
        /// Created once per view and kept; OnLoaded only moves it between adorner layers.
        /// </summary>
        private MenuAdorner MenuAdorner { get; }

        #endregion

        #region Constructors

        public VirtualisedThumbnailsView()
        {
            _logger = global::PriraTor.Core.Logging.LoggerFactory.Instance.CreateLogger("VirtualisedThumbnailsView");

            InitializeComponent();

            MenuAdorner = new MenuAdorner(this);
            // Subscribed once here rather than in OnLoaded, so repeated Loaded events don't stack
            // click handlers.
            MenuAdorner.Click += MenuButton_Click;

            Loaded += OnLoaded;

        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps exactly one handler across repeated Loaded events; the true
            // argument delivers scroll changes even when the grid has already marked them handled.
            ThumbnailList.RemoveHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollChanged));
            ThumbnailList.AddHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollChanged), true);

            // Runs on Loaded because the adorner layer is looked up through the visual tree, which
            // is not in place during construction.
            // A second Loaded (the view unloaded and shown again) finds the adorner already added.
            var adornerLayer = AdornerLayer.GetAdornerLayer(this);
            // If the view now sits under a different adorner layer, the adorner is detached from
            // the old one so it can be added to the new one.
            if (VisualTreeHelper.GetParent(MenuAdorner) is AdornerLayer currentLayer && currentLayer != adornerLayer)
            {
                currentLayer.Remove(MenuAdorner);
            }

            // Only an unparented adorner is added, so a second Loaded under the same layer leaves
            // it in place.
            if (VisualTreeHelper.GetParent(MenuAdorner) == null)
            {
                adornerLayer.Add(MenuAdorner);
            }

            UpdateAdornerMargin();
        }

        private void OnScrollChanged(object sender, RoutedEventArgs e)
        {
            UpdateAdornerMargin();
        }

        private void UpdateAdornerMargin()
        {
            // Any exception, such as a template part that is not a ScrollBar failing the cast, is
            // swallowed and leaves the previous margin in place.
            try
            {
                ScrollBar verticalScrollBar = null;

                // With a TransformGroup layout transform the scrollbar is not looked up, so its
                // width counts as 0.
                if (!(ThumbnailList.LayoutTransform is TransformGroup))
                {
                    var scrollViewer = ThumbnailList.FindChild<ScrollViewer>();

                    // A null ScrollViewer yields a null scrollbar through the null-conditional,
                    // which gives a width of 0 below.
                    verticalScrollBar = (ScrollBar)scrollViewer?.Template.FindName("PART_VerticalScrollBar", scrollViewer);
                }

                // Example: a visible 17-pixel scrollbar gives a right margin of 6 + 17 = 23; with
                // no scrollbar found the right margin is 6.
                var verticalBarWidth = verticalScrollBar?.ActualWidth ?? 0;

                MenuAdorner.ButtonMargin = new Thickness(3, 3, 6 + verticalBarWidth, 3);
            }
            catch
            {
                // ignored
            }
        }

        #endregion

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (PanelMenu != null)
            {
                // Assigned on every click, so the menu and its data context follow the current
                // property values.
                MenuAdorner.ContextMenu = PanelMenu;
                MenuAdorner.ContextMenu.DataContext = PanelMenuDataContext;
                MenuAdorner.ContextMenu.IsOpen = true;
            }
        }

        private void DataGridCell_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts on any mouse move while the left button is down, with no minimum
            // distance; DoDragDrop does not return until the drag ends.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var cell = (DataGridCell)sender;
                var thumbnail = (VirtualisedThumbnailItem)cell.DataContext;

                try
                {
                    // The item itself is the drag data, and DataObject stores it under its type's
                    // full name, which is the format Drop reads back.
                    DragDrop.DoDragDrop(cell, thumbnail, DragDropEffects.Move);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
            }
        }

        private void DataGridCell_Drop(object sender, DragEventArgs e)
        {
            try
            {
                var cell = (DataGridCell)sender;
                var dropPos = (VirtualisedThumbnailItem)cell.DataContext;
                // Data dragged in from another source has no such format, so GetData returns null
                // here.
                var thumbnail = (VirtualisedThumbnailItem)e.Data.GetData(typeof(VirtualisedThumbnailItem).FullName);

                // A hard cast: if DataContext is not the presenter this throws, and the exception
                // is caught and logged below.
                var presenter = (VirtualisedThumbnailsPresenter)DataContext;

                // Dropping a cell on itself does nothing. Example: dragging the item at index 2
                // onto the item at index 5 calls OnThumbnailDropped(2, 5).
                if (dropPos != thumbnail)
                {
                    var oldPos = presenter.ViewModel.Thumbnails.IndexOf(thumbnail);
                    var newPos = presenter.ViewModel.Thumbnails.IndexOf(dropPos);

                    presenter.OnThumbnailDropped(oldPos, newPos);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void ThumbnailList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var grid = e.Source as DataGrid;
            if (grid == null)
            {
                return;
            }

            if (e.AddedItems != null)
            {
                // Cast throws if the grid holds anything other than VirtualisedThumbnailItem;
                // items that are already flagged are left untouched.
                foreach (VirtualisedThumbnailItem thumbnail in e.AddedItems.Cast<VirtualisedThumbnailItem>())
                {
                    if (!thumbnail.IsSelected)
                    {
                        thumbnail.IsSelected = true;
                    }
                }
            }

            if (e.RemovedItems != null)
            {
                List<VirtualisedThumbnailItem> removedItems = new List<VirtualisedThumbnailItem>();

                // Example: three rows are selected and one of them is clicked. Nothing is added,
                // two rows are removed and one stays selected, so every flagged item is checked
                // against the grid's live SelectedItems.
                if (grid.SelectedItems.Count > 0 && (e.AddedItems == null || e.AddedItems.Count == 0) &&
                    e.RemovedItems.Count > 1)
                {
                    //multiple rows have been deselected
                    //and one remains selected

                    //check for rows that are still selected
                    foreach (VirtualisedThumbnailItem source in
                             grid.Items.Cast<VirtualisedThumbnailItem>().Where(thumbnail => thumbnail.IsSelected))
                    {
                        if (!grid.SelectedItems.Contains(source))
                        {
                            removedItems.Add(source);
                        }
                    }
                }
                else if (grid.SelectedItems.Count == 0 && (e.AddedItems == null || e.AddedItems.Count == 0))
                {
                    //selection has been cleared
                    //which occurs whenever a new document is selected
                    removedItems.AddRange(grid.Items.Cast<VirtualisedThumbnailItem>()
                                             .Where(thumbnail => thumbnail.IsSelected));
                }
                else
                {
                    //newly selected rows maintain existing selection
                    removedItems.AddRange(e.RemovedItems.Cast<VirtualisedThumbnailItem>()
                                           .Where(thumbnail => thumbnail.IsSelected));
                }

                foreach (VirtualisedThumbnailItem removedItem in removedItems)
                {
                    removedItem.IsSelected = false;
                }
            }

            // Marking the event handled stops it from bubbling to SelectionChanged handlers on
            // ancestor elements.
            e.Handled = true;
        }

        /// <summary>
        /// As the DataGrid creates rows for items scrolling into view, the presenter is told which
        /// item now has a row; other item types, or a missing presenter, are ignored.
        /// </summary>
        private void ThumbnailList_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var presenter = DataContext as VirtualisedThumbnailsPresenter;
            if (presenter != null)
            {
                var thumbnailItem = e.Row.Item as VirtualisedThumbnailItem;
                if (thumbnailItem != null)
                {
                    presenter.LoadingThumbnailRow(thumbnailItem);
                }
            }
        }

        /// <summary>
        /// The counterpart to LoadingRow: it reports an item whose row is being removed or
        /// recycled.
        /// </summary>
        private void ThumbnailList_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            var presenter = DataContext as VirtualisedThumbnailsPresenter;
            if (presenter != null)
            {
                var thumbnailItem = e.Row.Item as VirtualisedThumbnailItem;
                if (thumbnailItem != null)
                {
                    presenter.UnloadingThumbnailRow(thumbnailItem);
                }
            }
        }

        /// <summary>
        /// Space flips the row's selection; e.Handled is left false, so the key event keeps routing
        /// after the toggle.
        /// </summary>
        private void ThumbnailListRow_KeyDown(object sender, KeyEventArgs e)
        {
            // Is this a datagrid row
            if (sender is DataGridRow)
            {
                // Is the key pressed being the space bar
                if (e.Key == Key.Space)
                {
                    // Toggles the DataRows selected state
                    DataGridRow row = (sender as DataGridRow);
                    row.IsSelected = !row.IsSelected;
                }
            }
        }
    }
}
