// Interface the code implements and calls; written from its implementors (ConnectorLicenseQuery.cs).
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Licensing;

namespace PriraTor.Core.Integrations.Connectors;

public interface IConnectorLicenseQuery
{
    ConnectorLicenseInfo Query(PriraTor.Integrations.Models.IntegrationAssemblyInfo assembly_info, ClientConnectorInfo connector_info);
}
