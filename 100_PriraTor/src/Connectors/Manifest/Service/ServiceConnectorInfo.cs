/*
 * Describes one service connector for the manifest. DeepClone copies it, giving the copy its own
 * list of cloned action entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Manifest.Service
{
    [Serializable]
    public class ServiceConnectorInfo
    {
        public required string Id { get; init; }
        public required string DisplayName { get; init; }
        public required string Description { get; init; }
        public bool Enabled { get; set; } = true;
        public required string TypeName { get; init; }
        /// <summary>
        /// Unlike the other members this is not required, so it may be null.
        /// </summary>
        public List<ServiceActionInfo> Actions { get; set; }

        public ServiceConnectorInfo DeepClone()
        {
            var copy = (ServiceConnectorInfo)MemberwiseClone();
            // The null-conditional keeps a null Actions as null in the copy instead of throwing.
            copy.Actions = Actions?.Select(action => action.DeepClone()).ToList();
            return copy;
        }
    }
}
