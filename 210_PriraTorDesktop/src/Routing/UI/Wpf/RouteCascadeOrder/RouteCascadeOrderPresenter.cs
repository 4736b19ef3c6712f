/*
 * Drives the route cascade order dialog, which shows two lists: the ordered chain of cascaded
 * routes and the detached routes outside it. The constructor fills the chain from
 * RouteChainBuilder and puts every configured route whose Uid is not in that chain into the
 * detached list. Each route becomes a RouteViewModel holding a deep clone of its configuration,
 * with commands bound to it. On save, each clone is linked to its successor in the chain, takes
 * the edited Enabled and limit values, and replaces the configured route before the settings are
 * saved. Cancel writes nothing back to the configuration.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Routing;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteCascadeOrder;

internal class RouteCascadeOrderPresenter : PresenterWindowBaseDeprecated<RouteCascadeOrderViewModel>
{
    private readonly ILogger _logger;
    private readonly AppContext _appContext;

    public RouteCascadeOrderPresenter(ILogger logger, AppContext app_context)
    {
        _logger = logger;
        _appContext = app_context;
        ViewModel = new RouteCascadeOrderViewModel
        {
            CascadedRoutes = [],
            DetachedRoutes = [],
            SaveCommand = new DelegateCommand(SaveChanges),
            CancelCommand = new DelegateCommand(Cancel),
        };

        var cascaded_route_chain = new RouteChainBuilder(_logger, app_context.AppConfig)
            .FromConfigurationAllowingFallback();

        foreach (var route in cascaded_route_chain)
        {
            ViewModel.CascadedRoutes.Add(CreateRouteViewModel(route));
        }

        foreach (var route in app_context.AppConfig.Routes)
        {
            // Matching by Uid keeps a chained route from also appearing in the detached list.
            if (!cascaded_route_chain.ContainsUid(route.Meta.Uid))
            {
                ViewModel.DetachedRoutes.Add(CreateRouteViewModel(route));
            }
        }

        AttachViewModelEvents();
    }

    private RouteViewModel CreateRouteViewModel(RouteConfiguration route)
    {
        var view_model = new RouteViewModel
        {
            Name = route.Name,
            Uid = route.Meta.Uid,
            Enabled = route.Enabled,
            DocumentLimit = route.CascadedRouteImportDocLimit,
            SettingsModel = route.DeepClone(),
        };
        // The lambdas capture this row, so its commands keep acting on it wherever it moves
        // between the lists.
        view_model.MoveUpCommand = new DelegateCommand(() => MoveUp(view_model), () => CanMoveUp(view_model));
        view_model.MoveDownCommand = new DelegateCommand(() => MoveDown(view_model), () => CanMoveDown(view_model));
        view_model.AttachCommand = new DelegateCommand(() => Attach(view_model));
        view_model.DetachCommand = new DelegateCommand(() => Detach(view_model));
        return view_model;
    }

    /// <summary>
    /// A move changes the positions of neighbouring rows, so CanExecute is raised again for every
    /// chained row. Detached rows are skipped: IndexOf gives -1 for them, so both checks are false
    /// anyway.
    /// </summary>
    private void UpdateUpDownButtons()
    {
        foreach (var route in ViewModel.CascadedRoutes)
        {
            route.MoveDownCommand.RaiseCanExecuteChanged();
            route.MoveUpCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Swaps the row with the one above it by removing and reinserting it. For [A,B,C], MoveUp(C):
    /// i=2, removal gives [A,B], and insertion at 1 gives [A,C,B]. The first row or a row not in
    /// the chain stays where it is.
    /// </summary>
    private void MoveUp(RouteViewModel route_view_model)
    {
        var i = ViewModel.CascadedRoutes.IndexOf(route_view_model);
        if (i > 0)
        {
            ViewModel.CascadedRoutes.RemoveAt(i);
            ViewModel.CascadedRoutes.Insert(i - 1, route_view_model);
        }
        UpdateUpDownButtons();
    }

    private bool CanMoveUp(RouteViewModel route_view_model)
    {
        return ViewModel.CascadedRoutes.IndexOf(route_view_model) > 0;
    }

    private void MoveDown(RouteViewModel route_view_model)
    {
        var i = ViewModel.CascadedRoutes.IndexOf(route_view_model);
        // Excludes the last row (i = Count-1) and a row not in the chain (i = -1).
        if (i > -1 && i < (ViewModel.CascadedRoutes.Count - 1))
        {
            ViewModel.CascadedRoutes.RemoveAt(i);
            ViewModel.CascadedRoutes.Insert(i + 1, route_view_model);
        }

        UpdateUpDownButtons();
    }

    private bool CanMoveDown(RouteViewModel route_view_model)
    {
        var i = ViewModel.CascadedRoutes.IndexOf(route_view_model);
        return i > -1 && i < (ViewModel.CascadedRoutes.Count - 1);
    }

    /// <summary>
    /// A reattached route always joins the end of the chain.
    /// </summary>
    private void Attach(RouteViewModel route_view_model)
    {
        ViewModel.DetachedRoutes.Remove(route_view_model);
        ViewModel.CascadedRoutes.Add(route_view_model);
        UpdateUpDownButtons();
    }

    private void Detach(RouteViewModel route_view_model)
    {
        ViewModel.CascadedRoutes.Remove(route_view_model);
        ViewModel.DetachedRoutes.Add(route_view_model);
        UpdateUpDownButtons();
    }

    private void SaveChanges()
    {
        _logger.LogInformation("Saving route cascade order changes");

        // The head of the chain becomes the initial service route; an empty chain stores an empty
        // name and Uid.
        var first_cascaded_route = ViewModel.CascadedRoutes.FirstOrDefault();
        _appContext.AppConfig.InitialServiceRoute = new NamedObjectReference<RouteConfiguration>
        {
            Name = first_cascaded_route?.Name ?? string.Empty,
            Uid = first_cascaded_route?.Uid ?? string.Empty,
        };

        // Detached routes are included so that their links get cleared too.
        var route_view_models_for_save = ViewModel.CascadedRoutes.Concat(ViewModel.DetachedRoutes);
        foreach (var view_model in route_view_models_for_save)
        {
            var route = view_model.SettingsModel;
            var i = ViewModel.CascadedRoutes.IndexOf(view_model);
            // For the chain [A,B,C], A links to B and B links to C, while C and every detached
            // route get an empty reference.
            if (i > -1 && i < ViewModel.CascadedRoutes.Count - 1)
            {
                var next_route_view_model = ViewModel.CascadedRoutes[i + 1];
                route.CascadedRoute = new NamedObjectReference<RouteConfiguration>
                {
                    Name = next_route_view_model?.Name ?? string.Empty,
                    Uid = next_route_view_model?.Uid ?? string.Empty,
                };
            }
            else
            {
                route.CascadedRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
            }

            // Only edited values are logged and written; each is compared with the clone's current
            // value.
            if (view_model.Enabled != route.Enabled)
            {
                _logger.LogInformation($"Setting route '{route.Name}' Enabled = {view_model.Enabled}");
                route.Enabled = view_model.Enabled;
            }

            if (view_model.DocumentLimit != route.CascadedRouteImportDocLimit)
            {
                _logger.LogInformation($"Setting route '{route.Name}' CascadedRouteImportDocLimit = {view_model.DocumentLimit}");
                route.CascadedRouteImportDocLimit = view_model.DocumentLimit;
            }

            _appContext.AppConfig.Routes.ReplaceWithClone(route);
        }

        // The result of the save call is discarded, and the dialog result is set either way.
        _ = _appContext.SerialiseAndSaveAppSettings(_logger);

        View.DialogResult = true;
    }

    private void Cancel()
    {
        View.DialogResult = false;
    }
}
