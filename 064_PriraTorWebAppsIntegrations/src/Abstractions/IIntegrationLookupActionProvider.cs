using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationLookupActionProvider
{
    /// <summary>
    /// Returns a list of settings the action requires to operate.
    /// </summary>
    /// <param name="cancellationToken">An optional token to cancel the asynchronous operation.</param>
    /// <returns>Settings Definitions.</returns>
    Task<IEnumerable<Setting>> SettingsDefinitions(CancellationToken cancellationToken);

    /// <summary>
    /// Failures come back through LookupResult.StatusCode and Errors. Pass the status to
    /// ThrowIfNotSuccess to turn a failure into an exception.
    /// </summary>
    Task<LookupResult> ExecuteLookup(IDictionary<string, string> lookupSettings,
        CancellationToken cancellationToken);

    // The populate-default pre-processing stage's (056) form, without a token.
    Task<LookupResult> ExecuteLookup(IDictionary<string, string> lookupSettings) =>
        ExecuteLookup(lookupSettings, CancellationToken.None);
}
