/*
 * Code-behind for a thumbnail list shown in a DataGrid. It hosts a floating menu button in the
 * adorner layer, keeps that button clear of the vertical scroll bar and opens a configurable
 * context menu when the button is clicked. It also implements drag-and-drop reordering, mirrors
 * the grid's selection onto each item's IsSelected flag and reports rows being loaded or unloaded
 * to the presenter. Finally, it remaps row key presses for navigation. Work is forwarded to the
 * VirtualisedThumbnailsPresenter held in DataContext; the drop handler casts DataContext to it
 * directly.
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
using PriraTor.Core.Logging;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.UI.Wpf.Framework.Controls;
using PriraTor.UI.Wpf.Framework.Extensions;
using Microsoft.Extensions.Logging;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DragDropEffects = System.Windows.DragDropEffects;
using DataGrid = System.Windows.Controls.DataGrid;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// Interaction logic for VirtualisedThumbnailsView.xaml
/// </summary>
internal partial class VirtualisedThumbnailsView
{
    /// <summary>
    /// PanelMenu and PanelMenuDataContext are dependency properties so they can be bound from XAML.
    /// MenuButton_Click reads both at click time.
    /// </summary>
    public static readonly DependencyProperty PanelMenuProperty = DependencyProperty.Register(
        nameof(PanelMenu),
        typeof(ContextMenu),
        typeof(VirtualisedThumbnailsView),
        new PropertyMetadata(null));

    public static readonly DependencyProperty PanelMenuDataContextProperty = DependencyProperty.Register(
        nameof(PanelMenuDataContext),
        typeof(object),
        typeof(VirtualisedThumbnailsView),
        new PropertyMetadata(null));

    private readonly ILogger _logger;

    public VirtualisedThumbnailsView()
    {
        _logger = LoggerFactory.Instance.CreateLogger("VirtualisedThumbnailsView");

        InitializeComponent();

        // The adorner is created once per view instance. OnLoaded attaches it to an adorner layer,
        // which can only be found once the view is in the visual tree.
        MenuAdorner = new MenuAdorner(this);
        MenuAdorner.Click += MenuButton_Click;
        // Loaded can fire more than once, for example when the view is removed and re-added to the
        // tree, so OnLoaded is written to be repeatable.
        Loaded += OnLoaded;

    }

    private MenuAdorner MenuAdorner { get; }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Removing before adding keeps a repeated Loaded from registering the handler twice.
        // handledEventsToo makes it run even when an inner element has already marked
        // ScrollChanged handled.
        ThumbnailList.RemoveHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollChanged));
        ThumbnailList.AddHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(OnScrollChanged), handledEventsToo: true);

        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
        // If the view now sits under a different adorner layer, the adorner is detached from the
        // old one first, because a visual can have only one parent.
        if (VisualTreeHelper.GetParent(MenuAdorner) is AdornerLayer currentLayer && currentLayer != adornerLayer)
        {
            currentLayer.Remove(MenuAdorner);
        }

        // Adds the adorner only when it has no parent, so a second Loaded in the same layer does
        // not add it twice.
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

    /// <summary>
    /// The right margin is 6 plus the vertical scroll bar's actual width, so the button sits left
    /// of the bar. For example, a 17-pixel bar gives Thickness(3, 3, 23, 3). When the
    /// LayoutTransform is a TransformGroup, or no scroll viewer or bar is found, the width is 0 and
    /// the right margin is 6.
    /// </summary>
    private void UpdateAdornerMargin()
    {
        // Any exception here is swallowed before ButtonMargin is assigned, so the previous margin
        // stays in place.
        try
        {
            ScrollBar? zoomedVerticalScrollBar = null;
            if(ThumbnailList.LayoutTransform is not TransformGroup)
            {
                ScrollViewer? scrollViewer = ThumbnailList.FindChild<ScrollViewer>();

                // PART_VerticalScrollBar is looked up by name in the ScrollViewer's template; the
                // result is null if the template has no such element.
                zoomedVerticalScrollBar = scrollViewer?.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;

            }


            double width = zoomedVerticalScrollBar?.ActualWidth ?? 0;
            MenuAdorner.ButtonMargin = new Thickness(3, 3, 6 + width, 3);
        }
        catch
        {
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public ContextMenu? PanelMenu
    {
        get => (ContextMenu)GetValue(PanelMenuProperty);
        set => SetValue(PanelMenuProperty, value);
    }

    public object? PanelMenuDataContext
    {
        get => GetValue(PanelMenuDataContextProperty);
        set => SetValue(PanelMenuDataContextProperty, value);
    }

    /// <summary>
    /// Does nothing while PanelMenu is unset. Otherwise the menu is attached to the adorner and
    /// given PanelMenuDataContext just before it opens, so bindings inside the menu resolve against
    /// the value held at click time.
    /// </summary>
    private void MenuButton_Click(object sender, RoutedEventArgs e)
    {
        if (PanelMenu != null)
        {
            MenuAdorner.ContextMenu = PanelMenu;

            MenuAdorner.ContextMenu.DataContext = PanelMenuDataContext;
            MenuAdorner.ContextMenu.IsOpen = true;
        }
    }

    /// <summary>
    /// Any mouse move over a cell with the left button down starts a drag, with the cell's
    /// thumbnail as the data and Move as the only effect. DoDragDrop blocks until the drag ends,
    /// and exceptions are logged rather than leaving the handler.
    /// </summary>
    private void DataGridCell_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            DataGridCell cell = (DataGridCell)sender;
            VirtualisedThumbnailItem thumb = (VirtualisedThumbnailItem)cell.DataContext;
            try
            {
                DragDrop.DoDragDrop(cell, thumb, DragDropEffects.Move);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }

    /// <summary>
    /// The dragged item is read back under its type's full name, which is the format DoDragDrop
    /// uses for a plain object. A thumbnail dropped on itself is ignored. Otherwise both items'
    /// positions in Thumbnails go to the presenter: dragging index 4 onto index 1 calls
    /// OnThumbnailDropped(4, 1). Exceptions are logged.
    /// </summary>
    private void DataGridCell_Drop(object sender, DragEventArgs e)
    {
        try
        {
            VirtualisedThumbnailItem targetThumb = (VirtualisedThumbnailItem)((DataGridCell)sender).DataContext;
            VirtualisedThumbnailItem sourceThumb = (VirtualisedThumbnailItem)e.Data.GetData(typeof(VirtualisedThumbnailItem).FullName!)!;

            VirtualisedThumbnailsPresenter presenter = (VirtualisedThumbnailsPresenter)DataContext;
            if (targetThumb != sourceThumb)
            {
                int sourcePageIndex = presenter.ViewModel.Thumbnails.IndexOf(sourceThumb);
                int targetPageIndex = presenter.ViewModel.Thumbnails.IndexOf(targetThumb);

                presenter.OnThumbnailDropped(sourcePageIndex, targetPageIndex);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Keeps each item's IsSelected in step with the grid's SelectedItems, because the event
    /// reports only the change, through AddedItems and RemovedItems.
    /// </summary>
    private void ThumbnailList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e == null)
        {
            return;
        }

        DataGrid? thumbnailList = e.Source as DataGrid;
        if (thumbnailList == null)
        {
            return;
        }

        //
        // whenever selection changes, update the IsSelected
        //
        if (e.AddedItems != null)
        {
            // Newly selected items are flagged; items already flagged are not set again.
            foreach (VirtualisedThumbnailItem thumbnail in e.AddedItems.Cast<VirtualisedThumbnailItem>())
            {
                if (!thumbnail.IsSelected)
                {
                    // an item has been selected
                    thumbnail.IsSelected = true;
                }
            }
        }

        if (e.RemovedItems != null)
        {
            // collect items that no longer are selected into a list so that we can
            // Unselect them
            List<VirtualisedThumbnailItem> removeList = [];

            // canClearFlag records that removeList was built by scanning every item. That replaces
            // the default step, which clears only the reported removed items.
            bool canClearFlag = false;
            if (thumbnailList.SelectedItems.Count > 0)
            {
                // if this is a click to a new selection (clicking on another area of the thumbnail view)
                // the AddedItems will be 0 and the selected items should not be cleared
                // otherwise (e.g. start typing in a quick search field) the flag should disabled
                // so that we can clear the selected items and just add the one selected.
                if (e.AddedItems == null || e.AddedItems.Count == 0)
                {
                    // if more than one item was clicked in the thumbnails then should be
                    // updated only for the selected thumbs
                    if (e.RemovedItems.Count > 1)
                    {
                        // Reached when several items are removed, none are added and some remain
                        // selected. Every flagged item the grid no longer holds is collected. For
                        // example, if items 2, 3 and 5 are flagged and the grid now holds only 3,
                        // then 2 and 5 are deselected.
                        foreach (VirtualisedThumbnailItem thumbnail in thumbnailList.Items.Cast<VirtualisedThumbnailItem>().Where(thumbnail => thumbnail.IsSelected))
                        {
                            if (!thumbnailList.SelectedItems.Contains(thumbnail))
                            {
                                removeList.Add(thumbnail);
                            }
                        }

                        canClearFlag = true;
                    }
                }
            }

            // When the grid selection is empty and nothing was added, the flag is cleared on every
            // item, not just on those reported as removed.
            if (thumbnailList.SelectedItems.Count == 0)
            {
                if (e.AddedItems == null || e.AddedItems.Count == 0)
                {
                    // when clicking a non cell area within thumbnail view any item not selected should be cleared
                    removeList.AddRange(thumbnailList.Items.Cast<VirtualisedThumbnailItem>().Where(thumbnail => thumbnail.IsSelected));
                    canClearFlag = true;
                }
            }

            // selection has changed, clear the removed items
            if (!canClearFlag)
            {
                // Default path: only reported removed items that are still flagged are cleared.
                removeList.AddRange(e.RemovedItems.Cast<VirtualisedThumbnailItem>().Where(thumbnail => thumbnail.IsSelected));
            }

            // the item should be deselected
            foreach (VirtualisedThumbnailItem thumbnail in removeList)
            {
                thumbnail.IsSelected = false;
            }

        }

        // Marking the event handled stops SelectionChanged from bubbling further up to ancestor
        // elements.
        e.Handled = true;
    }

    /// <summary>
    /// LoadingRow and UnloadingRow pair up as the grid creates and discards row containers, telling
    /// the presenter which thumbnails currently have a row. Both do nothing unless DataContext is
    /// the presenter.
    /// </summary>
    private void ThumbnailList_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        if (DataContext is VirtualisedThumbnailsPresenter presenter)
        {
            if (e.Row.Item is VirtualisedThumbnailItem thumbnail)
            {
                presenter.LoadingThumbnailRow(thumbnail);
            }
        }
    }

    private void ThumbnailList_UnloadingRow(object sender, DataGridRowEventArgs e)
    {
        if (DataContext is VirtualisedThumbnailsPresenter presenter)
        {
            if (e.Row.Item is VirtualisedThumbnailItem thumbnail)
            {
                presenter.UnloadingThumbnailRow(thumbnail);
            }
        }
    }

    private void ThumbnailListRow_KeyDown(object sender, KeyEventArgs e)
    {
        // we need to send key up/down to the parent DataGrid to handle selection of thumb pages
        // see xaml for DataGridRows which intercepts and sends key down, otherwise any focus on
        // gets intercepted and not triggered by the app shortcuts.  Plus we need arrows left/right
        // on the datagrid row, because if focus is within a datagridrow then the left/rights dont navigate
        if (sender is DataGridRow dataGrid)
        {
            if (e.Key == Key.Space)
            {
                dataGrid.IsSelected = !dataGrid.IsSelected;
                return;
            }

            // Home and End set the active thumbnail to the first or last entry in the view model's
            // list.
            if (e.Key == Key.Home)
            {
                if (DataContext is VirtualisedThumbnailsPresenter presenter)
                {
                    presenter.ViewModel.ActiveThumbnail = presenter.ViewModel.Thumbnails.First();
                    return;
                }
            }

            if (e.Key == Key.End)
            {
                if (DataContext is VirtualisedThumbnailsPresenter presenter)
                {
                    presenter.ViewModel.ActiveThumbnail = presenter.ViewModel.Thumbnails.Last();
                    return;
                }
            }

            // Left and Right are replayed as Up and Down, since each grid row holds one thumbnail,
            // and the original key is marked handled.
            if (e.Key == Key.Left)
            {
                SendKey(Key.Up);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Right)
            {
                SendKey(Key.Down);
                e.Handled = true;
                return;
            }
        }
    }

    /// <summary>
    /// Builds a KeyDown for the key and pushes it through the input manager, so it routes from the
    /// focused element like a real key press. A timestamp of 0 is used, and nothing is sent when
    /// there is no active presentation source.
    /// </summary>
    private void SendKey(Key key)
    {
        if (Keyboard.PrimaryDevice?.ActiveSource != null)
        {
            KeyEventArgs e = new(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key) { RoutedEvent = Keyboard.KeyDownEvent };
            InputManager.Current.ProcessInput(e);
        }
    }
}
