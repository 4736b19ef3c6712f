using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationLookupActionProviderCollection
{
    /// <summary>
    /// Gets an integration lookup provider action for performing lookup-related operations. 
    /// </summary>
    /// <param name="actionId">The action instance to create. Must be a valid member of available actions.</param>
    /// <param name="options">Optional settings for the instance to use while configuring the action.</param>
    /// <returns>An <see cref="IIntegrationLookupActionProvider"/> implementer configured for the provided action Id.</returns>
    IIntegrationLookupActionProvider? CreateActionProvider(string actionId, IntegrationOptions? options = null);

    /// <summary>
    /// Asynchronous, unlike CreateActionProvider. The ids it reports are the valid values for
    /// actionId there.
    /// </summary>
    Task<IReadOnlyList<ActionInfo>> GetActionsInfo(CancellationToken cancellationToken);
}
