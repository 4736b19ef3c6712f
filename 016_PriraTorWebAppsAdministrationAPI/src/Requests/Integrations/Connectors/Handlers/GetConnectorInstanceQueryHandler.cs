/*
 * Lists every connector instance as a summary record and fills in how many usages each one has.
 * Instances are read from ConnectorInstancesManager.Query and projected to ConnectorInstanceInfo.
 * A GetConnectorUsageRequest is then sent through the mediator for each one in turn, so there is
 * one mediator call per instance. An empty store returns an empty array without any calls.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using MediatR;
using ConnectorInstanceReadModel = PriraTor.WebApps.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class GetConnectorInstanceQueryHandler : IRequestHandler<GetConnectorInstancesQuery, IReadOnlyList<ConnectorInstanceInfo>>
{
    private readonly ConnectorsService _connectorsService;
    private readonly ConnectorInstancesManager _instancesManager;
    private readonly IMediator _mediator;

    public GetConnectorInstanceQueryHandler(ConnectorsService connectorsService,
        ConnectorInstancesManager instancesManager,
        IMediator mediator)
    {
        _connectorsService = connectorsService;
        _instancesManager = instancesManager;
        _mediator = mediator;
    }

    public async Task<IReadOnlyList<ConnectorInstanceInfo>> Handle(GetConnectorInstancesQuery request, CancellationToken cancellationToken)
    {
        // Get all the connector instances
        // For each connector instance, get its usages and count them

        var instances = _instancesManager.Query()
            .Select(Map)
            .ToArray();
        
        // The ToArray above is required: this loop sets ConnectorUsages on these same objects, and
        // a lazy Select would build new ones on each enumeration and lose the counts. Each request
        // is awaited before the next is sent.
        foreach (var instance in instances)
        {
            var response = await _mediator.Send(new GetConnectorUsageRequest(instance.Id));
            // Count walks the whole usage sequence; an instance with no usages gets 0.
            instance.ConnectorUsages = response.Usages.Count();
        }
        
        return instances;
    }
    
    private ConnectorInstanceInfo Map(ConnectorInstanceReadModel instance)
    {
        return new ConnectorInstanceInfo
        {
            Id = instance.Id,
            Name = instance.Name,
            Description = instance.Description,
            ConnectorId = instance.ConnectorId
        };
    }

    private ConnectorType GetConnectorType(string connectorId)
    {
        var connector = _connectorsService.FindConnector(connectorId);
        return new ConnectorType
        {
            Id = connectorId,
            DisplayName = connector?.DisplayName ?? "(not available)"
        };
    }
}
