/*
 * Returns one connector type's connection settings template, looked up by request.ConnectorId, as
 * the API model of setting definitions and visibility rules. The projection matches the
 * ConnectionTemplate that ConnectorInstaceMapper builds, so the two must change together. Nothing
 * is awaited, so the result is wrapped with Task.FromResult.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using MediatR;
using ConnectorInstanceReadModel = PriraTor.WebApps.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class GetConnectorConnectionTemplateHandler : IRequestHandler<GetConnectorConnectionTemplateRequest, ConnectorConnectionTemplate>
{
    private readonly ConnectorsService _connectorsService;

    public GetConnectorConnectionTemplateHandler(ConnectorsService connectorsService)
    {
        _connectorsService = connectorsService;
    }

    public Task<ConnectorConnectionTemplate> Handle(GetConnectorConnectionTemplateRequest request, CancellationToken cancellationToken)
    {
        // Get the connector
        var connector = _connectorsService.FindConnector(request.ConnectorId);
        if (connector == null)
        {
            // An unknown Id throws a plain Exception instead of returning an empty template.
            throw new Exception($"Connector not found. Id={request.ConnectorId}");
        }
        
        var connectionTemplate = _connectorsService.GetConnectionSettingsTemplate(connector);
        // Definitions without a VisibilityRule are dropped only from the rules array. Three
        // definitions with one rule therefore give three definitions and one rule.
        return Task.FromResult(new ConnectorConnectionTemplate
        {
            SettingDefinitions = connectionTemplate.Select(SettingDefinitionMapper.Map).ToArray(),
            SettingVisibilityRules = connectionTemplate
                .Where(definition => definition.VisibilityRule != null)
                .Select(VisibilityRuleMapper.Map)
                .ToArray(),
        });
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
}
