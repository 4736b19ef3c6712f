/*
 * A serializable manifest describing a connector assembly: its file and version metadata plus the
 * client and service connectors it provides. DeepClone copies the metadata and rebuilds both
 * connector lists from the connectors' own deep clones, so a copy can be edited without changing
 * the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Manifest.Service;

namespace PriraTor.Connectors.Manifest
{
    [Serializable]
    public class ConnectorManifest
    {
        /// <summary>
        /// The private setter lets DeepClone swap in new lists. Outside code can still add to or
        /// remove from the list.
        /// </summary>
        public List<ClientConnectorInfo> ClientConnectors { get; private set; }
            = new List<ClientConnectorInfo>();

        public List<ServiceConnectorInfo> ServiceConnectors { get; private set; }
            = new List<ServiceConnectorInfo>();

        public required string CompanyName { get; init; }
        public required string ProductName { get; init; }
        public required string LegalCopyright { get; init; }
        public required string AssemblyVersion { get; init; }
        public required string FileVersion { get; init; }
        /// <summary>
        /// Unlike the other metadata, this is a number and not a string.
        /// </summary>
        public required long FileSize { get; init; }
        public required string TargetFramework { get; init; }

        /// <summary>
        /// Create a copy of the manifest object.
        /// Performs a deep copy.
        /// </summary>
        public ConnectorManifest DeepClone()
        {
            // After this step the copy still shares both lists with the original. The next two
            // lines replace them.
            var copy = (ConnectorManifest)MemberwiseClone();
            copy.ClientConnectors = ClientConnectors.Select(connector => connector.DeepClone()).ToList();
            copy.ServiceConnectors = ServiceConnectors.Select(connector => connector.DeepClone()).ToList();
            return copy;
        }
    }
}
