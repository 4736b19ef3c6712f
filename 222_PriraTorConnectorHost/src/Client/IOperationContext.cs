/*
 * Declares a disposable context that exposes action descriptors, applies connection settings and
 * reports success as a boolean, says whether connections can be tested, and tests one
 * asynchronously, returning a success flag with an error message.
 */
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.ConnectorHost.Client;

public interface IOperationContext : IDisposable
{
    IReadOnlyList<IActionDescriptor> ActionDescriptors { get; }
    bool ConnectionSettings(IContext context, ISettings connection_settings);
    bool ConnectionTestable { get; }

    Task<(bool success, string error_message)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token);
}
