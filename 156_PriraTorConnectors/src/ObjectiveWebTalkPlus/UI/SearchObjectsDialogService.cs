using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.UI.Wpf;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI;

/// <summary>
///     Represents the connector document search service.
/// </summary>
internal class SearchObjectsDialogService
{
    private readonly EcmHttpClient _client;
    private readonly IWindowPositionerFactory _windowPositionerFactory;
    private readonly ISavedSearchStore _savedSearchStore;
    private readonly ILogger _logger;

    /// <summary>
    ///     Initializes a new instance of the <see cref="SearchObjectsDialogService" /> class.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="window_positioner_factory">The window positioner factory.</param>
    /// <param name="saved_search_store">The saved search store.</param>
    /// <param name="logger">The logger.</param>
    public SearchObjectsDialogService(
        EcmHttpClient client,
        IWindowPositionerFactory window_positioner_factory,
        ISavedSearchStore saved_search_store,
        ILogger logger)
    {
        _client = client;
        _windowPositionerFactory = window_positioner_factory;
        _savedSearchStore = saved_search_store;
        _logger = logger;
    }

    /// <summary>
    ///     Show the dialog.
    /// </summary>
    /// <param name="options">The view options.</param>
    /// <param name="owner_window_handle">The owner window handle.</param>
    public (ActionResult Result, IEnumerable<ResponseRef> SelectedItems) ShowDialog(
        SearchObjectsDialogOptions options,
        nint owner_window_handle)
    {
        // Any exception from positioning or showing the dialog is logged and mapped to
        // ActionResult.Error, so callers never see a throw from this method.
        try
        {
            // The positioner is created per call from the owner handle, so each dialog opens
            // relative to the window that asked for it.
            var window_positioner = _windowPositionerFactory.Create(owner_window_handle);
            var presenter = new SearchObjectsPresenter(
                options,
                _client,
                _savedSearchStore,
                window_positioner,
                _logger);

            _logger.LogInformation("Showing search form");
            // Blocks until the dialog closes.
            bool? result = presenter.ShowDialog();

            // A null or false dialog result counts as Cancel; the presenter's selection is only
            // read when the dialog returned true.
            return result is true
                ? (ActionResult.Ok, presenter.SelectedItems)
                : (ActionResult.Cancel, Array.Empty<ResponseRef>());
        }
        catch (Exception ex)
        {
            _logger.LogWarning("Show search form failed. Ex={ex}", ex);
            // An empty array rather than null keeps SelectedItems safe to enumerate on every path.
            return (ActionResult.Error, Array.Empty<ResponseRef>());
        }
    }
}
