/*
 * Serializable summary of one connector assembly: file and version details plus the client and
 * service connectors found in it. Both lists start empty so GenerateManifest can add to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.Models
{
  [Serializable]
  public class ConnectorManifest
  {
    public required string CompanyName { get; set; }
    public required string ProductName { get; set; }
    public required string LegalCopyright { get; set; }

    public required string AssemblyVersion { get; set; }

    public required string FileVersion { get; set; }

    public required long FileSize { get; set; }

    public List<ClientConnectorInfo> ClientConnectors { get; private set; } = [];
    public List<ServiceConnectorInfo> ServiceConnectors { get; private set; } = [];

    public ConnectorManifest DeepClone()
    {
      // The memberwise copy shares both lists, so each is rebuilt from cloned entries; the scalar
      // fields need no further copying.
      var info = (ConnectorManifest)MemberwiseClone();
      info.ClientConnectors = ClientConnectors.Select(connector => connector.DeepClone()).ToList();
      info.ServiceConnectors = ServiceConnectors.Select(connector => connector.DeepClone()).ToList();

      return info;
    }
  }
}
