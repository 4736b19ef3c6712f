/*
 * Creates a JSON-file settings store for a connector id. The store's environment is built from the
 * shared common data folder accessor, and every store receives the factory's logger.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Common;
using PriraTor.Integrations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

internal sealed class LocalSettingsStoreFactory : ILocalSettingsStoreFactory
{
    ICommonDataFolderAccessor _commonDataFolderAccessor;
    ILogger _logger;

    public LocalSettingsStoreFactory(ICommonDataFolderAccessor common_data_folder_accessor, ILogger logger)
    {
        _commonDataFolderAccessor = common_data_folder_accessor;
        _logger = logger;
    }

    public ILocalSettingsStore Create(string connector_id)
    {
        // Each call makes a new store. Stores for the same id coordinate only through their named
        // file lock.
        var environment = new ConnectorEnvironment(connector_id, _commonDataFolderAccessor);
        return new LocalJsonSettingsStore(_logger, environment);
    }
}
