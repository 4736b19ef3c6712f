/*
 * Lists every connector known to IConnectorsManager as a ConnectorType of Id and DisplayName,
 * computed synchronously.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class GetConnectorTypesQueryHandler : IRequestHandler<GetConnectorTypesQuery, IReadOnlyList<ConnectorType>>
{
    private readonly IConnectorsManager _connectorsManager;

    public GetConnectorTypesQueryHandler(IConnectorsManager connectorsManager)
    {
        _connectorsManager = connectorsManager;
    }

    public Task<IReadOnlyList<ConnectorType>> Handle(GetConnectorTypesQuery request, CancellationToken cancellationToken)
    {
        // The cast is needed because Task.FromResult would otherwise infer Task of ConnectorType
        // array. Task<T> is not covariant, so that would not match the IReadOnlyList return type
        // of the interface.
        return Task.FromResult((IReadOnlyList<ConnectorType>)_connectorsManager.Select(Map).ToArray());
    }

    private static ConnectorType Map(Connector connector)
    {
        return new ConnectorType
        {
            Id = connector.Id,
            DisplayName = connector.DisplayName
        };
    }
}
