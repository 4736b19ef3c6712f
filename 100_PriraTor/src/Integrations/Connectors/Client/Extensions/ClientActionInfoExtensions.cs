using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Manifest.Client;

namespace PriraTor.Integrations.Connectors.Client.Extensions
{
    /// <summary>
    /// Look-ups over a connector's action catalogue, as Core's connector code calls them.
    /// </summary>
    public static class ClientActionInfoExtensions
    {
        /// <summary>
        /// The catalogue's actions of one kind, in catalogue order.
        /// </summary>
        public static IEnumerable<IClientActionInfo> GetActionsOfType(this IEnumerable<IClientActionInfo> actions_catalogue, ClientActionTypes action_type)
        {
            return actions_catalogue.Where(a => a.ActionType == action_type);
        }
    }
}
