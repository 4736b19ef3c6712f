using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationSearchActionProvider
{
    /// <summary>
    /// Renaming the contraints parameter breaks callers that pass it by name.
    /// </summary>
    Task<SearchResponse> ExecuteSearch(
        IDictionary<string, string> searchSettings,
        IEnumerable<SearchConstraint> contraints,
        LogicalOperators logicalOperator,
        string typeId,
        string parentId,
        CancellationToken cancellationToken);

    Task<GetSearchTypesResponse> GetSearchTypes(IDictionary<string, string> searchSettings, CancellationToken cancellationToken);

    Task<IEnumerable<Setting>> SettingsDefinitions(CancellationToken cancellationToken);
}
