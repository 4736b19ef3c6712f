using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationTableQueryActionProvider
{
    /// <summary>
    /// Returns a list of settings the action requires to operate.
    /// </summary>
    /// <param name="cancellationToken">An optional token to cancel the asynchronous operation.</param>
    /// <returns>Settings Definitions.</returns>
    Task<IEnumerable<Setting>> SettingsDefinitions(CancellationToken cancellationToken);

    /// <summary>
    /// Check TableQueryResult.Succeeded, or pass StatusCode to ThrowIfNotSuccess. Rows must still
    /// be assigned when the query fails.
    /// </summary>
    Task<TableQueryResult> ExecuteQuery(IDictionary<string, string> querySettings,
        CancellationToken cancellationToken);
}
