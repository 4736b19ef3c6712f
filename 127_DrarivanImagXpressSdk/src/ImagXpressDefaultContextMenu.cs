/*
 * Builds the right-click menu used with an ImageXView: a Zoom submenu with seven fixed percentages
 * and three fit modes, Antialias and Smooth toggles, and an Image Info entry. Each handler finds
 * the target view through the menu's SourceControl, so the menu acts on whichever ImageXView it
 * was shown over and does nothing when that control is not an ImageXView. Opening the menu and
 * opening the Zoom submenu each copy the view's current settings into the check marks, and the
 * click handlers then write changes back to the view. Dispose detaches the handlers and releases
 * the items that LoadContextMenu created.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Drarivan.ImagXpressSdk;

#region DefaultContextMenu

/// <summary>
/// Hidden from the designer toolbox and design surface; the menu is built entirely in code by its
/// constructor.
/// </summary>
[
    ToolboxItem(false),
    DesignTimeVisible(false)
]
public class ImagXpressDefaultContextMenu : ContextMenuStrip
{
    /// <summary>
    /// Parent of the ten zoom items; its drop-down holds them, so their Owner is that drop-down
    /// rather than this menu.
    /// </summary>
    private ToolStripMenuItem menuItemZoomMain;
    private ToolStripMenuItem menuItemZoom25;
    private ToolStripMenuItem menuItemZoom50;
    private ToolStripMenuItem menuItemZoom100;
    private ToolStripMenuItem menuItemZoom200;
    private ToolStripMenuItem menuItemZoom300;
    private ToolStripMenuItem menuItemZoom400;
    private ToolStripMenuItem menuItemZoom500;
    private ToolStripMenuItem menuItemZoomBestFit;
    private ToolStripMenuItem menuItemZoomFitToWidth;
    private ToolStripMenuItem menuItemZoomFitToHeight;
    private ToolStripMenuItem menuItemAntialias;
    private ToolStripMenuItem menuItemSmooth;
    private ToolStripMenuItem menuItemImageInfo;
    /// <summary>
    /// Set once the first Dispose call finishes, so later calls, including the finalizer's, do
    /// nothing.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Per-instance lock that keeps Dispose calls on different threads from releasing the items
    /// twice.
    /// </summary>
    private object thisLock = new object();

    /// <summary>
    /// All items and handlers exist once construction returns; nothing is created later.
    /// </summary>
    public ImagXpressDefaultContextMenu()
    {
        LoadContextMenu();
    }

    /// <summary>
    /// Passes false, so only the base class cleanup runs here; the menu items are released only by
    /// an explicit Dispose.
    /// </summary>
    ~ImagXpressDefaultContextMenu()
    {
        // Do not re-create Dispose clean-up code here. Calling Dispose(false) is
        //    optimal in terms of readability and maintainability.
        Dispose(false);
    }

    /// <summary>
    /// The flag is checked and set inside the lock, so the body runs once; the finally block makes
    /// sure the base class is disposed and the flag set even if releasing an item throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        lock (thisLock)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        ReleaseManagedResources();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                    disposed = true;
                }
            }
        }
    }

    /// <summary>
    /// Undoes LoadContextMenu: each item's handler is removed before the item is disposed, and the
    /// field is nulled; each null check skips an item that was never created.
    /// </summary>
    private void ReleaseManagedResources()
    {
        Opening -= default_Popup;

        if (menuItemZoom25 != null)
        {
            menuItemZoom25.Click -= menuItemZoom25_Click;
            menuItemZoom25.Dispose();
            menuItemZoom25 = null;
        }
        if (menuItemZoom50 != null)
        {
            menuItemZoom50.Click -= menuItemZoom50_Click;
            menuItemZoom50.Dispose();
            menuItemZoom50 = null;
        }
        if (menuItemZoom100 != null)
        {
            menuItemZoom100.Click -= menuItemZoom100_Click;
            menuItemZoom100.Dispose();
            menuItemZoom100 = null;
        }
        if (menuItemZoom200 != null)
        {
            menuItemZoom200.Click -= menuItemZoom200_Click;
            menuItemZoom200.Dispose();
            menuItemZoom200 = null;
        }
        if (menuItemZoom300 != null)
        {
            menuItemZoom300.Click -= menuItemZoom300_Click;
            menuItemZoom300.Dispose();
            menuItemZoom300 = null;
        }
        if (menuItemZoom400 != null)
        {
            menuItemZoom400.Click -= menuItemZoom400_Click;
            menuItemZoom400.Dispose();
            menuItemZoom400 = null;
        }
        if (menuItemZoom500 != null)
        {
            menuItemZoom500.Click -= menuItemZoom500_Click;
            menuItemZoom500.Dispose();
            menuItemZoom500 = null;
        }
        if (menuItemZoomBestFit != null)
        {
            menuItemZoomBestFit.Click -= menuItemZoomBestFit_Click;
            menuItemZoomBestFit.Dispose();
            menuItemZoomBestFit = null;
        }
        if (menuItemZoomFitToWidth != null)
        {
            menuItemZoomFitToWidth.Click -= menuItemZoomFitToWidth_Click;
            menuItemZoomFitToWidth.Dispose();
            menuItemZoomFitToWidth = null;
        }
        if (menuItemZoomFitToHeight != null)
        {
            menuItemZoomFitToHeight.Click -= menuItemZoomFitToHeight_Click;
            menuItemZoomFitToHeight.Dispose();
            menuItemZoomFitToHeight = null;
        }
        // The Zoom parent is released after the ten items in its drop-down.
        if (menuItemZoomMain != null)
        {
            menuItemZoomMain.DropDownOpening -= menuItemZoomMain_Popup;
            menuItemZoomMain.Dispose();
            menuItemZoomMain = null;
        }
        if (menuItemAntialias != null)
        {
            menuItemAntialias.Click -= menuItemAntialias_Click;
            menuItemAntialias.Dispose();
            menuItemAntialias = null;
        }
        if (menuItemSmooth != null)
        {
            menuItemSmooth.Click -= menuItemSmooth_Click;
            menuItemSmooth.Dispose();
            menuItemSmooth = null;
        }
        if (menuItemImageInfo != null)
        {
            menuItemImageInfo.Click -= menuItemImageInfo_Click;
            menuItemImageInfo.Dispose();
            menuItemImageInfo = null;
        }

        EventHelper.RemoveAllEventHandlers(this);
    }

    /// <summary>
    /// Each leaf item gets its Click handler through the ToolStripMenuItem constructor, so those
    /// handlers need no separate subscription.
    /// </summary>
    private void LoadContextMenu()
    {
        // Create new menu items
        menuItemZoomMain = new ToolStripMenuItem("Zoom");
        menuItemZoom25 = new ToolStripMenuItem("25%", null, menuItemZoom25_Click);
        menuItemZoom50 = new ToolStripMenuItem("50%", null, menuItemZoom50_Click);
        menuItemZoom100 = new ToolStripMenuItem("100%", null, menuItemZoom100_Click);
        menuItemZoom200 = new ToolStripMenuItem("200%", null, menuItemZoom200_Click);
        menuItemZoom300 = new ToolStripMenuItem("300%", null, menuItemZoom300_Click);
        menuItemZoom400 = new ToolStripMenuItem("400%", null, menuItemZoom400_Click);
        menuItemZoom500 = new ToolStripMenuItem("500%", null, menuItemZoom500_Click);
        menuItemZoomBestFit = new ToolStripMenuItem("Best Fit", null, menuItemZoomBestFit_Click);
        menuItemZoomFitToWidth = new ToolStripMenuItem("Fit To Width", null, menuItemZoomFitToWidth_Click);
        menuItemZoomFitToHeight = new ToolStripMenuItem("Fit To Height", null, menuItemZoomFitToHeight_Click);
        menuItemAntialias = new ToolStripMenuItem("Antialias", null, menuItemAntialias_Click);
        menuItemSmooth = new ToolStripMenuItem("Smooth", null, menuItemSmooth_Click);
        menuItemImageInfo = new ToolStripMenuItem("Image Info", null, menuItemImageInfo_Click);

        // Hook up ContextMenu event handlers
        // NOTE Popups for items are hooked up via the items property
        Opening += default_Popup;
        // Only the Zoom parent needs a DropDownOpening hook, to refresh its check marks each time
        // the submenu opens.
        menuItemZoomMain.DropDownOpening += menuItemZoomMain_Popup;

        // Order here is the on-screen order: 25% to 500%, a separator, then the three fit modes.
        menuItemZoomMain.DropDownItems.Add(menuItemZoom25);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom50);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom100);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom200);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom300);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom400);
        menuItemZoomMain.DropDownItems.Add(menuItemZoom500);
        menuItemZoomMain.DropDownItems.Add(new ToolStripSeparator());
        menuItemZoomMain.DropDownItems.Add(menuItemZoomBestFit);
        menuItemZoomMain.DropDownItems.Add(menuItemZoomFitToWidth);
        menuItemZoomMain.DropDownItems.Add(menuItemZoomFitToHeight);

        // Top level reads Zoom, Antialias, Smooth, a separator, then Image Info.
        Items.Add(menuItemZoomMain);
        Items.Add(menuItemAntialias);
        Items.Add(menuItemSmooth);

        Items.Add(new ToolStripSeparator()); // line
        Items.Add(menuItemImageInfo);
    }

    /// <summary>
    /// Runs on Opening of the whole menu, before it is shown, and syncs the two toggles and Image
    /// Info's enabled state with the view.
    /// </summary>
    private void default_Popup(object sender, CancelEventArgs e)
    {
        // Here sender is this menu, so SourceControl is the control the user right-clicked.
        var imageView = ((ContextMenuStrip)sender).SourceControl as ImageXView;

        // Over any other control the items keep whatever state they had the last time the menu
        // opened.
        if (imageView == null)
            return;

        // Update state of all menu items.
        menuItemAntialias.Checked = imageView.Antialias;
        menuItemSmooth.Checked = imageView.Smoothing;

        // Image info enabled only if image is loaded
        menuItemImageInfo.Enabled = imageView.Image != null;
    }

    // *********************
    // Context Menu Handlers
    // *********************

    // Call ImageXView.Antialias toggle.
    private void menuItemAntialias_Click(object sender, EventArgs e)
    {
        // Antialias is a direct child of this menu, so its Owner is the ContextMenuStrip itself
        // and no walk through a drop-down is needed.
        var menuItem = sender as ToolStripMenuItem;
        var contextMenu = menuItem?.Owner as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;

        if (imageView == null)
            return;

        // Checked was loaded from the view when the menu opened and CheckOnClick is never set, so
        // negating it toggles: a view with Antialias on is set to off.
        imageView.Antialias = !menuItem.Checked;
    }

    // Call ImageXView.Smoothing toggle.
    private void menuItemSmooth_Click(object sender, EventArgs e)
    {
        var menuItem = sender as ToolStripMenuItem;
        var contextMenu = menuItem?.Owner as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;

        if (imageView == null)
            return;

        // Same toggle as Antialias, applied to Smoothing.
        imageView.Smoothing = !menuItem.Checked;
    }

    // Invoke Image info dialog.
    private void menuItemImageInfo_Click(object sender, EventArgs e)
    {
        var menuItem = sender as ToolStripMenuItem;
        var contextMenu = menuItem?.Owner as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;
        if (imageView == null)
            return;

        // default_Popup disables this item when the view has no image loaded.
        imageView.ShowImageInfo();
    }

    // Based on current ImageXView.AutoResize setting, unselect all zoom functions.
    private void menuItemZoomMain_Popup(object sender, EventArgs e)
    {
        // Extract ImageXView from sender.
        var menuItemZoom = sender as ToolStripMenuItem;
        // menuItemZoomMain sits directly in this menu, so one Owner step reaches the
        // ContextMenuStrip.
        var contextMenu = menuItemZoom?.Owner as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;

        if (imageView == null)
            return;

        // Check method of autosizing
        var autoSize = imageView.AutoResize;
        // Factor to whole percent, truncated: 0.5 gives 50 and checks 50%, while 0.333 gives 33
        // and matches no item.
        var zoomFactor = (int)(imageView.ZoomFactor * 100);

        // All ten marks are cleared first so that at most one is set below.
        menuItemZoom25.Checked = false;
        menuItemZoom50.Checked = false;
        menuItemZoom100.Checked = false;
        menuItemZoom200.Checked = false;
        menuItemZoom300.Checked = false;
        menuItemZoom400.Checked = false;
        menuItemZoom500.Checked = false;

        menuItemZoomBestFit.Checked = false;
        menuItemZoomFitToWidth.Checked = false;
        menuItemZoomFitToHeight.Checked = false;

        // Set autosize check.
        switch (autoSize)
        {
            // A fit mode takes priority: its item is checked and the zoom factor is not consulted.
            case AutoResizeType.BestFit:
                menuItemZoomBestFit.Checked = true;
                break;
            case AutoResizeType.FitWidth:
                menuItemZoomFitToWidth.Checked = true;
                break;
            case AutoResizeType.FitHeight:
                menuItemZoomFitToHeight.Checked = true;
                break;
            default:
                // Any other AutoResize value falls back to matching the percentage against the
                // seven fixed items; no match leaves all of them unchecked.
                switch (zoomFactor)
                {
                    case 25:
                        menuItemZoom25.Checked = true;
                        break;
                    case 50:
                        menuItemZoom50.Checked = true;
                        break;
                    case 100:
                        menuItemZoom100.Checked = true;
                        break;
                    case 200:
                        menuItemZoom200.Checked = true;
                        break;
                    case 300:
                        menuItemZoom300.Checked = true;
                        break;
                    case 400:
                        menuItemZoom400.Checked = true;
                        break;
                    case 500:
                        menuItemZoom500.Checked = true;
                        break;
                }
                break;
        }
    }

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom25_Click(object sender, EventArgs e) => Zoom(sender, e, 25);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom50_Click(object sender, EventArgs e) => Zoom(sender, e, 50);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom100_Click(object sender, EventArgs e) => Zoom(sender, e, 100);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom200_Click(object sender, EventArgs e) => Zoom(sender, e, 200);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom300_Click(object sender, EventArgs e) => Zoom(sender, e, 300);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom400_Click(object sender, EventArgs e) => Zoom(sender, e, 400);

    // If autozooming is on, disable it, then call ImageXView.ZoomFactor method.
    private void menuItemZoom500_Click(object sender, EventArgs e) => Zoom(sender, e, 500);

    // Generic method to change zoom. Used by all zoom methods.
    private void Zoom(object sender, EventArgs e, int percent)
    {
        // Extract ImageXView from sender.
        var menuItem = sender as ToolStripMenuItem;
        // Zoom items live in menuItemZoomMain's drop-down, so the path runs item, drop-down, its
        // OwnerItem (Zoom), that item's parent strip, and then the ContextMenuStrip and its
        // SourceControl.
        var toolStrip = menuItem?.Owner as ToolStripDropDownMenu;
        var parent = toolStrip?.OwnerItem.GetCurrentParent();
        var contextMenu = parent as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;

        if (imageView == null)
            return;

        // Disable autosizing.
        switch (imageView.AutoResize)
        {
            // The four autosizing modes are replaced with CropImage before the factor is set; any
            // other mode is left as it is.
            case AutoResizeType.ResizeImage:
            case AutoResizeType.BestFit:
            case AutoResizeType.FitWidth:
            case AutoResizeType.FitHeight:
                // change display type to CropImage if autosizing is on
                imageView.AutoResize = AutoResizeType.CropImage;
                break;
        }

        // Each menu percent maps to a fixed factor, e.g. 200 becomes 2.00.
        switch (percent)
        {
            case 25:
                imageView.ZoomFactor = 0.25;
                break;
            case 50:
                imageView.ZoomFactor = 0.50;
                break;
            case 100:
                imageView.ZoomFactor = 1.00;
                break;
            case 200:
                imageView.ZoomFactor = 2.00;
                break;
            case 300:
                imageView.ZoomFactor = 3.00;
                break;
            case 400:
                imageView.ZoomFactor = 4.00;
                break;
            case 500:
                imageView.ZoomFactor = 5.00;
                break;
            default:
                // Other percents are divided by 100, e.g. 150 becomes 1.5.
                imageView.ZoomFactor = (float)percent / 100;
                break;
        }
    }

    // Call generic autosize method.
    private void menuItemZoomBestFit_Click(object sender, EventArgs e) => AutoSize(sender, e, AutoResizeType.BestFit);

    // Call generic autosize method.
    private void menuItemZoomFitToWidth_Click(object sender, EventArgs e) => AutoSize(sender, e, AutoResizeType.FitWidth);

    // Call generic autosize method.
    private void menuItemZoomFitToHeight_Click(object sender, EventArgs e) => AutoSize(sender, e, AutoResizeType.FitHeight);

    // Generic autosize method.
    private void AutoSize(object sender, EventArgs e, AutoResizeType autoSize)
    {
        // Extract ImageXView from sender.
        var menuItem = sender as ToolStripMenuItem;
        // Same parent walk as Zoom, since the fit items are also in the Zoom drop-down.
        var toolStrip = menuItem?.Owner as ToolStripDropDownMenu;
        var parent = toolStrip?.OwnerItem.GetCurrentParent();
        var contextMenu = parent as ContextMenuStrip;
        var imageView = contextMenu?.SourceControl as ImageXView;

        if (imageView == null)
            return;

        // Only AutoResize changes; the zoom factor is not set here, and the Zoom submenu shows
        // this fit mode checked the next time it opens.
        imageView.AutoResize = autoSize;
    }
}

#endregion
