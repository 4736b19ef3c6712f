/*
 * Describes one client connector and its actions for the manifest. DeepClone gives a copy whose
 * action list and action entries are separate objects from the original's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Manifest.Client
{
    [Serializable]
    public class ClientConnectorInfo
    {
        public required string Id { get; init; }
        public required string DisplayName { get; set; }
        public required string Description { get; init; }
        public required string DocumentationPath { get; init; }
        public required string TypeName { get; init; }
        public bool Enabled { get; set; } = true;
        public required List<ClientActionInfo> Actions { get; set; }

        public ClientConnectorInfo DeepClone()
        {
            // The memberwise copy shares the strings, which are immutable, and copies Enabled.
            // Only Actions then needs replacing.
            var copy = (ClientConnectorInfo)MemberwiseClone();
            // A new list of cloned actions, so editing the copy's actions or list leaves the
            // original untouched.
            copy.Actions = Actions.Select(action => action.DeepClone()).ToList();
            return copy;
        }
    }
}
