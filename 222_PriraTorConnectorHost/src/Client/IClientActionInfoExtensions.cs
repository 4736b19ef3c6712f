/*
 * LINQ helpers that filter client action infos by action type. GetActionById first narrows to that
 * type, then returns the first action whose Id matches, ignoring case under the current culture.
 */
using PriraTor.Connectors.Manifest.Client;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.ConnectorHost.Client;

public static class IClientActionInfoExtensions
{
    public static bool SupportsActionType(
        this IEnumerable<IClientActionInfo> actions,
        ClientActionTypes action_type) =>

        actions.Any(action => action.ActionType == action_type);

    public static IEnumerable<IClientActionInfo> GetActionsOfType(
        this IEnumerable<IClientActionInfo> actions,
        ClientActionTypes action_type) =>

        actions.Where(action => action.ActionType == action_type);

    /// <summary>
    /// Returns null both when no action has the type and when none of that type has the id.
    /// </summary>
    public static IClientActionInfo? GetActionById(
        this IEnumerable<IClientActionInfo> actions,
        ClientActionTypes action_type,
        string id) =>

        actions.GetActionsOfType(action_type)
               .FirstOrDefault(descriptor => string.Equals(descriptor.Id, id, StringComparison.CurrentCultureIgnoreCase));
}
