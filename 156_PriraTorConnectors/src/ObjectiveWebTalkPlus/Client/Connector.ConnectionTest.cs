using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client
{
    internal partial class Connector
    {
        // The SDK's connection test names no tuple elements; the connector's own method names them.
        Task<(bool, string)> IConnectionTestFeature.TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
            => TestConnection(context, connection_settings, cancellation_token);
    }
}
