using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// One action a loaded connector registered, which makes a new provider on each request.
/// </summary>
public interface IActionDescriptor
{
    string Id { get; }

    string Name { get; }

    string Description { get; }

    ActionTypes ActionType { get; }

    /// <summary>
    /// The SDK interface the action was registered as.
    /// </summary>
    Type InterfaceType { get; }

    T CreateInstance<T>() where T : class, IActionProvider;
}
