/*
 * Builds one list of integration instances from two sources: connector instances kept by the
 * connector instances manager and instances reported by the integration service. Handle queries
 * connectors first, awaits the integration service, then puts connectors before integrations and
 * materialises the result. Both sources are filtered by the request's action types with the same
 * any-of rule, and each remaining instance is mapped to an IntegrationInstance tagged with its
 * provider. When the integration service is unconfigured or throws while fetching, it contributes
 * no entries, but the connector entries stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Integrations.BRILELIN;
using MediatR;
using Microsoft.Extensions.Logging;
using IntegrationType = PriraTor.WebApps.Administration.API.Models.Integrations.Facade.IntegrationType;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade.Handlers;

public class GetCombinedIntegrationsQueryHandler : IRequestHandler<GetCombinedIntegrationsQuery, IReadOnlyList<IntegrationInstance>>
{
    private readonly ILogger _logger;
    private readonly ConnectorsService _connectorsService;
    private readonly ConnectorInstancesManager _connectorInstancesManager;
    private readonly IIntegrationService _integrationService;

    public GetCombinedIntegrationsQueryHandler(
        ILogger<GetCombinedIntegrationsQueryHandler> logger,
        ConnectorsService connectorsService,
        ConnectorInstancesManager connectorInstancesManager,
        IIntegrationService integrationService)
    {
        _logger = logger;
        _connectorsService = connectorsService;
        _connectorInstancesManager = connectorInstancesManager;
        _integrationService = integrationService;
    }

    public async Task<IReadOnlyList<IntegrationInstance>> Handle(
        GetCombinedIntegrationsQuery request,
        CancellationToken cancellationToken)
    {
        // Select is deferred, so MapConnector runs only when ToArray below enumerates the
        // sequence.
        var connectors = QueryConnectorInstances(request);
        var integrations = await QueryIntegrationInstances(request, cancellationToken);
        // Order is fixed: all connector entries precede all integration-service entries.
        return connectors.Concat(integrations).ToArray();
    }

    private IEnumerable<IntegrationInstance> QueryConnectorInstances(GetCombinedIntegrationsQuery request)
    {
        return _connectorInstancesManager
            .Query(instance => FilterConnector(instance, request.SupportsActionTypes))
            .Select(MapConnector);
    }

    /// <summary>
    /// An empty action-type list means no filtering by type, though an instance whose connector
    /// definition is no longer found is still dropped. Otherwise an instance passes when its
    /// connector supports any one of the listed types, so Browse and Upload together keeps anything
    /// that does either.
    /// </summary>
    private bool FilterConnector(ConnectorInstance instance, IReadOnlyList<IntegrationActionTypes> supportsActionTypes)
    {
        if (supportsActionTypes.Count == 0)
        {
            return _connectorsService.FindConnector(instance.ConnectorId) is not null;
        }

        var connector = _connectorsService.FindConnector(instance.ConnectorId);
        if (connector is null)
        {
            return false;
        }

        return supportsActionTypes.Any(actionType => ConnectorSupportsActionType(connector, actionType));
    }

    /// <summary>
    /// Any stops at the first match. With types [Browse, X] and a connector that supports browse,
    /// the unknown X is never reached. Only when evaluation reaches an unlisted type does
    /// NotSupportedException escape from Handle.
    /// </summary>
    private static bool ConnectorSupportsActionType(Connector connector, IntegrationActionTypes actionType)
    {
        return actionType switch
        {
            IntegrationActionTypes.Browse => connector.SupportsBrowse,
            IntegrationActionTypes.Lookup => connector.SupportsLookup,
            IntegrationActionTypes.Search => connector.SupportsSearch,
            IntegrationActionTypes.Upload => connector.SupportsUpload,
            _ => throw new NotSupportedException($"Connector action type '{actionType}' is not supported")
        };
    }

    /// <summary>
    /// Looks the connector up again by id; FilterConnector has already dropped any instance whose
    /// connector is missing, with or without an action-type list.
    /// </summary>
    private IntegrationInstance MapConnector(ConnectorInstance instance)
    {
        // DisplayName comes from the connector definition, whereas integration-service entries
        // reuse their type id.
        var connector = _connectorsService.FindConnector(instance.ConnectorId);
        return new IntegrationInstance
        {
            Id = instance.Id,
            Name = instance.Name,
            Description = instance.Description,
            Provider = IntegrationProviders.Connectors,
            Type = new IntegrationType
            {
                Id = instance.ConnectorId,
                DisplayName = connector.DisplayName,
                Browsable = connector.SupportsBrowse,
                Lookupable = connector.SupportsLookup,
                Searchable = connector.SupportsSearch,
                Uploadable = connector.SupportsUpload,
                SupportsTableQuery = connector.SupportsTableQuery,
                SupportsValidation = connector.SupportsValidation
            }
        };
    }

    /// <summary>
    /// An exception from the configuration check or GetInstances is logged and turned into an empty
    /// result, so connector entries are still returned.
    /// </summary>
    private async Task<IEnumerable<IntegrationInstance>> QueryIntegrationInstances(GetCombinedIntegrationsQuery request, CancellationToken cancellationToken)
    {
        try
        {
            // When the service is not configured, GetInstances is never called.
            if (_integrationService.IsConfigured() is false)
            {
                return Array.Empty<IntegrationInstance>();
            }

            var instances = await _integrationService.GetInstances(cancellationToken);
            // Where and Select are deferred and run when Handle calls ToArray, outside this try
            // block, so an exception from IntegrationSupportsActionType is not caught here.
            return instances
                .Where(instance => FilterIntegration(instance, request.SupportsActionTypes))
                .Select(MapIntegration);
        }
        catch (Exception ex)
        {
            // The exception is passed both as the logged exception and as the Exception
            // placeholder value.
            _logger.LogWarning(ex, "Query BRILELIN integrations failed. Ex={Exception}", ex);
            return Array.Empty<IntegrationInstance>();
        }
    }

    /// <summary>
    /// An empty list keeps every instance; unlike FilterConnector, there is no definition lookup
    /// that could drop one.
    /// </summary>
    private static bool FilterIntegration(IIntegrationInstance instance, IReadOnlyList<IntegrationActionTypes> supportsActionTypes)
    {
        if (supportsActionTypes.Count == 0)
        {
            return true;
        }

        return supportsActionTypes.Any(actionType => IntegrationSupportsActionType(instance, actionType));
    }

    /// <summary>
    /// Same mapping of action types to capability flags as ConnectorSupportsActionType, read from
    /// the instance's type instead of a connector definition.
    /// </summary>
    private static bool IntegrationSupportsActionType(IIntegrationInstance instance, IntegrationActionTypes actionType)
    {
        return actionType switch
        {
            IntegrationActionTypes.Browse => instance.Type.Browsable,
            IntegrationActionTypes.Lookup => instance.Type.Lookupable,
            IntegrationActionTypes.Search => instance.Type.Searchable,
            IntegrationActionTypes.Upload => instance.Type.Uploadable,
            _ => throw new NotSupportedException($"Integration action type '{actionType}' is not supported")
        };
    }

    /// <summary>
    /// SupportsValidation is set to false for every instance from this source regardless of the
    /// instance, and DisplayName repeats the type id.
    /// </summary>
    private static IntegrationInstance MapIntegration(IIntegrationInstance instance)
    {
        return new IntegrationInstance
        {
            Id = instance.Id,
            Name = instance.Name,
            Description = instance.Description,
            Provider = IntegrationProviders.PriraTorIntegrationService,
            Type = new IntegrationType
            {
                Id = instance.Type.Id,
                DisplayName = instance.Type.Id,
                Browsable = instance.Type.Browsable,
                Lookupable = instance.Type.Lookupable,
                Searchable = instance.Type.Searchable,
                Uploadable = instance.Type.Uploadable,
                SupportsTableQuery = instance.Type.SupportsTableQuery,
                SupportsValidation = false
            }
        };
    }
}
