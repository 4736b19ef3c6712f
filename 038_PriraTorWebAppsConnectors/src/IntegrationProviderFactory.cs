/*
 * Builds an IntegrationProvider for a stored connector instance id. It loads the instance from the
 * repository, finds the connector type by the instance's ConnectorId, and pairs the instance with
 * a new ConnectorExecutor and ConnectorPasswordSettingDecryptor. CanCreate checks only that the
 * instance exists, so CreateAsync can still throw when the connector type cannot be found.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    public class IntegrationProviderFactory : IIntegrationProviderFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly ConnectorInstancesRepository _instanceRespository;
        private readonly ConnectorsService _connectorsService;
        private readonly IEncryptionHelper _encryptionHelper;

        public IntegrationProviderFactory(
            ILoggerFactory loggerFactory, 
            ConnectorInstancesRepository instanceRespository, 
            ConnectorsService connectorsService,
            IEncryptionHelper encryptionHelper)
        {
            _loggerFactory = loggerFactory;
            _instanceRespository = instanceRespository;
            _connectorsService = connectorsService;
            _encryptionHelper = encryptionHelper;
        }

        public bool CanCreate(Guid instanceId)
        {
            return _instanceRespository.GetById(instanceId) != null;
        }

        public Task<IIntegrationProvider> CreateAsync(Guid instanceId, CancellationToken cancellationToken)
        {
            // Both lookups throw a plain Exception naming the missing id instead of returning
            // null. The instance lookup must come first, because its ConnectorId drives the
            // connector lookup.
            var instance = _instanceRespository.GetById(instanceId) ?? throw new Exception($"Could not find connector instance: InstanceId='{instanceId}'");
            var connectorReference = _connectorsService.FindConnector(instance.ConnectorId) ?? throw new Exception($"Could not find connector type: ConnectorId='{instance.ConnectorId}'");
            var executor = new ConnectorExecutor(connectorReference, _loggerFactory);
            var passwordDecryptor = new ConnectorPasswordSettingDecryptor(_encryptionHelper);

            return Task.FromResult<IIntegrationProvider>(new IntegrationProvider(instance, executor, passwordDecryptor));
        }
    }
}
