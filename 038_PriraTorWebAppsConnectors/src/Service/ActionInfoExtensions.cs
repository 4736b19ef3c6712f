using PriraTor.WebApps.Connectors.Models;

namespace PriraTor.WebApps.Connectors.Service.Extensions;

public static class ActionInfoExtensions
{
    /// <summary>
    /// Whether any action in the catalogue is of the given kind.
    /// </summary>
    public static bool SupportsActionType(this IEnumerable<ActionInfo> actions, ActionTypes actionType)
        => actions.Any(action => action.ActionType == actionType);
}
