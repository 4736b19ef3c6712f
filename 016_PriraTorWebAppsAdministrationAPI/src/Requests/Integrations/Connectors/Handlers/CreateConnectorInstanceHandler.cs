/*
 * Handles a create request. It finds the connector by Id, reads that connector's connection
 * settings template, converts the incoming settings through a mapper holding the encryptor
 * transform, stores the new instance with ConnectorInstancesManager and maps the stored result
 * back for the response. Both mappers share the same connector and template and differ only in
 * their transform. The order must therefore stay as written: convert the settings, add the
 * instance, then map the response.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using MediatR;
using ConnectorInstance = PriraTor.WebApps.Administration.API.Models.Integrations.Connectors.ConnectorInstance;
using ConnectorInstanceReadModel = PriraTor.WebApps.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class CreateConnectorInstanceHandler : IRequestHandler<CreateConnectorInstanceRequest, ConnectorInstance>
{
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly ConnectorsService _connectorsService;
    private readonly ConnectorInstancesManager _instancesManager;

    public CreateConnectorInstanceHandler(IEncryptionHelper encryptionHelper,
        ConnectorsService connectorsService,
        ConnectorInstancesManager instancesManager)
    {
        _encryptionHelper = encryptionHelper;
        _connectorsService = connectorsService;
        _instancesManager = instancesManager;
    }

    public async Task<ConnectorInstance> Handle(CreateConnectorInstanceRequest request, CancellationToken cancellationToken)
    {
        // Get the connector
        var connector = _connectorsService.FindConnector(request.ConnectorId);
        if (connector == null)
        {
            // An unknown ConnectorId stops the request before anything is stored. The error is a
            // plain Exception, not an HttpResponseException like the one in the delete handler.
            throw new Exception($"Connector not found. Id={request.ConnectorId}");
        }
        
        var connectionTemplate = _connectorsService.GetConnectionSettingsTemplate(connector);
        
        var encryptor = new ConnectorPasswordSettingEncryptor(_encryptionHelper);
        // This mapper only turns request settings into stored form and is replaced before the
        // response is built.
        var mapper = new ConnectorInstaceMapper(connector, connectionTemplate, encryptor);
        
        // Create a instance of the connector
        var instance = new ConnectorInstanceReadModel
        {
            Id = Guid.Empty,
            Name = request.Name,
            Description = request.Description,
            ConnectorId = request.ConnectorId,
            ConnectionSettings = mapper.Map(request.ConnectionSettings)
        };

        // Built from the same connector and template as the first mapper, so only the value
        // transform differs between the two directions.
        var decryptor = new ConnectorPasswordSettingDecryptor(_encryptionHelper);
        mapper = new ConnectorInstaceMapper(connector, connectionTemplate, decryptor);
        
        // The response is mapped from what AddAsync returns, through the second mapper built with
        // the decryptor, so passwords go back readable.
        var result = await _instancesManager.AddAsync(instance);
        return mapper.Map(result);
    }
}
