/*
 * Request for a connector instance's usages, keyed by instance Guid;
 * GetIntegrationsConfigurationHandler sends one per instance and keeps only the count.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;

public class GetConnectorUsageRequest : IRequest<ConnectorUsageResponseModel>
{
    public GetConnectorUsageRequest(Guid instanceId)
    {
        InstanceId = instanceId;
    }

    public Guid InstanceId{get;set;}
}
