using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client;

public partial class Connector
{
    // The SDK's connection test names no tuple elements; the connector's own method names them.
    Task<(bool, string)> IConnectionTestFeature.TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        => TestConnection(context, connection_settings, cancellation_token);
}
