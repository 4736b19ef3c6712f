using System.Windows;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Forms;
using Microsoft.Extensions.Logging;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using WindowState = PriraTor.Connectors.Sdk.UI.WindowState;

namespace PriraTor.Integrations.UI.BrowseWindow;

/// <summary>
///     Contains all of the methods required to show a UNC browser
/// </summary>
public interface IBrowseWindowBaseMediator
{
    /// <summary>
    ///     Gets the parent presenter
    /// </summary>
    IBrowseWindowPresenter Parent { get; }

    /// <summary>
    ///     Gets the window title
    /// </summary>
    string WindowTitle { get; }

    /// <summary>
    ///     Attaches the parent.
    /// </summary>
    /// <param name="parent">The parent.</param>
    void AttachParent(IBrowseWindowPresenter parent);

    /// <summary>
    ///     Goes to the root folder asynchronous.
    /// </summary>
    /// <param name="root_folder_id">The root folder id.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    Task<List<IViewerItem>?> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default);

    /// <summary>
    ///     Gets the data asynchronous.
    /// </summary>
    /// <param name="browse_item">The browse item.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    Task<List<IViewerItem>?> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);

    /// <summary>
    ///     Logs the exception.
    /// </summary>
    /// <param name="ex">The ex.</param>
    void LogException(Exception ex);

    /// <summary>
    ///     Gets the viewer context menu.
    /// </summary>
    /// <param name="browse_item">The browse item.</param>
    List<IViewerContextMenuViewModel>? GetViewerContextMenu(IViewerItem browse_item);

    /// <summary>
    ///     Gets the viewer item context menu.
    /// </summary>
    /// <param name="browse_item">The browse item.</param>
    List<IViewerContextMenuViewModel>? GetViewerItemContextMenu(IViewerItem browse_item);

    /// <summary>
    ///     Updates the back permitted.
    /// </summary>
    /// <param name="permitted">if set to <c>true</c> [permitted].</param>
    void UpdateBackPermitted(bool permitted);

    /// <summary>
    ///     Updates the forward permitted.
    /// </summary>
    /// <param name="permitted">if set to <c>true</c> [permitted].</param>
    void UpdateForwardPermitted(bool permitted);
}

/// <summary>
///     Allows for searching within a browsable source object
/// </summary>
public interface IBrowseWindowSearchMediator
{
    /// <summary>
    ///     Gets the search scope.
    /// </summary>
    /// <param name="browse_item">The browse item.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    Task<IBrowseObjectDefinitions?> GetSearchScopeAsync(ISearchContext browse_item,
        CancellationToken cancellation_token = default);

    /// <summary>
    ///     Searches for a resource within the specified browse item (and sub-items)
    /// </summary>
    /// <param name="browse_item">The browse item to search</param>
    /// <param name="cancellation_token">The cancellation token</param>
    Task<List<IViewerItem>?> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default);
}

/// <summary>
///     Enables a common UNC browse window
/// </summary>
public interface IBrowseWindowMultiRootMediator
{
    /// <summary>
    ///     Gets the roots asynchronous.
    /// </summary>
    /// <param name="cancellation_token">The cancellation token.</param>
    Task<List<IViewerItem>?> GetRootsAsync(CancellationToken cancellation_token = default);
}

/// <summary>
///     Describes a service to invoke the dialogs
/// </summary>
public interface IBrowseWindowService
{
    /// <summary>
    ///     Show a file system browser
    /// </summary>
    /// <param name="mediator">The communicator, providing access to various callbacks required by the browse window</param>
    /// <param name="root_folder_id">The optional root folder id. </param>
    /// <param name="owner_handle">Optional parent window</param>    
    /// <param name="settings">Command settings (from a profile command) which will allow us to save our position and search type, etc</param> 
    /// <returns>A tuple containing the outcome of the close and the target source object</returns>
    (ActionResult, IViewerItem?) ShowBrowseWindow(
        IBrowseWindowBaseMediator mediator, string? root_folder_id = default, nint? owner_handle = default,
        IBrowseWindowSettings? settings = default);
}

/// <summary>
///     Settings Handler to re-use and generalise the logic for Command Settings that will pertain to a
///     PriraTor.Integrations.UI.BrowseWindow
/// </summary>
public interface IBrowseWindowSettings
{
    /// <summary>
    ///     Gets or sets the last form position.
    /// </summary>
    WindowPosition FormPosition { get; set; }

    /// <summary>
    ///     Gets or sets the last used display type.
    /// </summary>
    DisplayTypes DisplayType { get; set; }

    /// <summary>
    ///     Gets or sets the last used sort type.
    /// </summary>
    SortTypes SortType { get; set; }
}
