/*
 * Updates a stored connector instance from an administrator request and returns it in API form.
 * Submitted settings are mapped through a mapper built with a password encryptor and then passed
 * to ConnectorInstancesManager.UpdateAsync. The instance that call returns is mapped back through
 * a second mapper built with a password decryptor.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using MediatR;
using ConnectorInstance = PriraTor.WebApps.Administration.API.Models.Integrations.Connectors.ConnectorInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class UpdateConnectorInstanceHandler : IRequestHandler<UpdateConnectorInstanceRequest, ConnectorInstance>
{
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly ConnectorsService _connectorsService;
    private readonly ConnectorInstancesManager _instancesManager;

    public UpdateConnectorInstanceHandler(IEncryptionHelper encryptionHelper, ConnectorsService connectorsService, ConnectorInstancesManager instancesManager)
    {
        _encryptionHelper = encryptionHelper;
        _connectorsService = connectorsService;
        _instancesManager = instancesManager;
    }

    public async Task<ConnectorInstance> Handle(UpdateConnectorInstanceRequest request, CancellationToken cancellationToken)
    {
        // An unknown ConnectorId throws before any mapping or storage call.
        var connector = _connectorsService.FindConnector(request.ConnectorId);

        if (connector is null)
            throw new Exception("Connector not found. Id=" + request.ConnectorId);

        var settingsDefinitions = _connectorsService.GetConnectionSettingsTemplate(connector);

        var passwordEncryptor = new ConnectorPasswordSettingEncryptor(_encryptionHelper);

        var mapper = new ConnectorInstaceMapper(connector, settingsDefinitions, passwordEncryptor);

        // The global:: prefix is needed because the alias at the top makes ConnectorInstance mean
        // the API model; this is the connectors domain type.
        var instance = new global::PriraTor.WebApps.Connectors.ConnectorInstance
        {
            Id = request.Id,
            Name = request.Name,
            Description = request.Description,
            ConnectorId = request.ConnectorId,
            ConnectionSettings = mapper.Map(request.ConnectionSettings)
        };

        var passwordDecrypter = new ConnectorPasswordSettingDecryptor(_encryptionHelper);
        // Reassigning the variable leaves the encrypting mapper used above untouched; from here on
        // the decrypting one handles the instance UpdateAsync returns.
        mapper = new ConnectorInstaceMapper(connector, settingsDefinitions, passwordDecrypter);

        var resultInstance = await _instancesManager.UpdateAsync(instance);

        return mapper.Map(resultInstance);
    }
}
