/*
 * Bindable state for the cascade order dialog. RouteViewModel is one route row with editable name,
 * Uid, enabled flag and document limit, plus per-row commands. RouteCascadeOrderViewModel holds
 * the chained and detached lists the presenter moves rows between.
 */
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;
using System.Collections.ObjectModel;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteCascadeOrder;

internal class RouteViewModel : ObservableObject
{
    private string _name = string.Empty;
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    private string _uid = string.Empty;
    public string Uid { get => _uid; set => SetProperty(ref _uid, value); }

    private bool _enabled;
    public bool Enabled { get => _enabled; set => SetValueProperty(ref _enabled, value); }

    private int _documentLimit;
    public int DocumentLimit { get => _documentLimit; set => SetValueProperty(ref _documentLimit, value); }

    /// <summary>
    /// Set once when the row is created; on save the presenter copies Enabled and DocumentLimit
    /// into it and hands it to ReplaceWithClone.
    /// </summary>
    public required RouteConfiguration SettingsModel { get; init; }

    /// <summary>
    /// Settable because the presenter can only build these commands after the instance exists,
    /// since the lambdas capture the row.
    /// </summary>
    public IDelegateCommand MoveUpCommand { get; set; }
    public IDelegateCommand MoveDownCommand { get; set; }
    public IDelegateCommand AttachCommand { get; set; }
    public IDelegateCommand DetachCommand { get; set; }
}

internal class RouteCascadeOrderViewModel : ObservableObject
{
    /// <summary>
    /// The order of this list is the saved chain order, and its first item becomes the initial
    /// service route.
    /// </summary>
    private ObservableCollection<RouteViewModel> _cascadedRoutes;
    public ObservableCollection<RouteViewModel> CascadedRoutes { get => _cascadedRoutes; set => SetProperty(ref _cascadedRoutes, value); }

    private ObservableCollection<RouteViewModel> _detachedRoutes;
    public ObservableCollection<RouteViewModel> DetachedRoutes { get => _detachedRoutes; set => SetProperty(ref _detachedRoutes, value); }

    public IDelegateCommand SaveCommand { get; set; }
    public IDelegateCommand CancelCommand { get; set; }
}
