/*
 * Builds a dependency-injection ServiceCollection for the connector named by connector_id, given a
 * logger.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorsHost
{
    internal interface IConnectorServiceCollectionFactory
    {
        ServiceCollection Create(string connector_id, ILogger logger);
    }
}
