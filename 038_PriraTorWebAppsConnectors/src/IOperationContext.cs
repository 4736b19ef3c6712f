using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// A loaded connector held for one operation: it stays loaded until the context is disposed.
/// </summary>
public interface IOperationContext : IDisposable
{
    IConnector ConnectorInstance { get; }

    IReadOnlyList<IActionDescriptor> ActionDescriptors { get; }

    bool ConnectionSettings(IContext context, ISettings connectionSettings);

    Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken);

    bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters);
}
