using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationTableQueryActionProviderCollection
{
    /// <summary>
    /// Gets an integration table query provider action for querying the external system. 
    /// </summary>
    /// <param name="actionId">The action instance to create. Must be a valid member of available actions.</param>
    /// <param name="options">Optional settings for the instance to use while configuring the action.</param>
    /// <returns>An <see cref="IIntegrationTableQueryActionProvider"/> implementer configured for the provided action Id.</returns>
    IIntegrationTableQueryActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null);

    /// <summary>
    /// Asynchronous, unlike CreateActionProvider. The ids it reports are the valid values for
    /// actionId.
    /// </summary>
    Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken);
}
