using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Integrations.Connectors.Client
{
    /// <summary>
    /// One use of a loaded connector: its registered actions and its connection-level features. The
    /// connector stays loaded until the context is disposed. (The connector host holds the same
    /// shape for its own connectors.)
    /// </summary>
    public interface IOperationContext : IDisposable
    {
        IReadOnlyList<PriraTor.Connectors.Manifest.Client.IActionDescriptor> ActionDescriptors { get; }
        bool ConnectionSettings(IContext context, ISettings connection_settings);
        bool ConnectionTestable { get; }
        Task<(bool success, string error_message)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token);

        /// <summary>The connector's OAuth2 options, or null when it has no authentication feature.</summary>
        OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings);
    }
}
