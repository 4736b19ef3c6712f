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

    // The populate-default pre-processing stage's (056) forms, without a token; its search has no
    // parent to search under (null, as the web app's search passes).
    Task<SearchResponse> ExecuteSearch(IDictionary<string, string> searchSettings, IEnumerable<SearchConstraint> contraints,
        LogicalOperators logicalOperator, string typeId) =>
        ExecuteSearch(searchSettings, contraints, logicalOperator, typeId, null, CancellationToken.None);

    Task<GetSearchTypesResponse> GetSearchTypes(IDictionary<string, string> searchSettings) =>
        GetSearchTypes(searchSettings, CancellationToken.None);
}
