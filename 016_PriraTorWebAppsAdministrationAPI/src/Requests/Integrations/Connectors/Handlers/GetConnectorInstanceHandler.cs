/*
 * Loads one stored connector instance by Id and returns it in API form. Its setting values pass
 * through a mapper holding ConnectorPasswordSettingDecryptor, the same outbound transform the
 * create handler uses for its response. The connector is looked up from the stored instance's
 * ConnectorId, so the mapper's Type and template describe the instance's own connector.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using MediatR;
using ConnectorInstance = PriraTor.WebApps.Administration.API.Models.Integrations.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class GetConnectorInstanceHandler : IRequestHandler<GetConnectorInstanceRequest, ConnectorInstance>
{
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly ConnectorsService _connectorsService;
    private readonly ConnectorInstancesManager _instancesManager;

    public GetConnectorInstanceHandler(IEncryptionHelper encryptionHelper,
        ConnectorsService connectorsService,
        ConnectorInstancesManager instancesManager)
    {
        _encryptionHelper = encryptionHelper;
        _connectorsService = connectorsService;
        _instancesManager = instancesManager;
    }

    public Task<ConnectorInstance> Handle(GetConnectorInstanceRequest request, CancellationToken cancellationToken)
    {
        // A missing instance throws before any connector lookup. The check below can still fail
        // when the instance names a connector that FindConnector does not return.
        var instance = _instancesManager.Find(request.Id) ?? throw new Exception($"Connector instance not found. Id={request.Id}");

        // Get the connector
        var connector = _connectorsService.FindConnector(instance.ConnectorId);
        if (connector == null)
        {
            throw new Exception($"Connector not found. Id={instance.ConnectorId}");
        }
        
        var connectionTemplate = _connectorsService.GetConnectionSettingsTemplate(connector);

        var decryptor = new ConnectorPasswordSettingDecryptor(_encryptionHelper);
        var mapper = new ConnectorInstaceMapper(connector, connectionTemplate, decryptor);
        
        // Nothing is awaited, so the mapped instance is wrapped with Task.FromResult.
        return Task.FromResult(mapper.Map(instance));
    }
}
