using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationSearchActionProviderCollection
{
    /// <summary>
    /// Gets an integration search provider action for performing search external integration operations. 
    /// </summary>
    /// <param name="actionId">The action instance to create. Must be a valid member of available actions.</param>
    /// <param name="options">Optional settings for the instance to use while configuring the action.</param>
    /// <returns>An <see cref="IIntegrationSearchActionProvider"/> implementer configured for the provided action Id.</returns>
    IIntegrationSearchActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null);

    /// <summary>
    /// Asynchronous, unlike CreateActionProvider. The ids it reports are the valid values for
    /// actionId.
    /// </summary>
    Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken);
}
