namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Service to support the search window
/// </summary>
public interface ISearchService<TEntity>
{
    /// <summary>
    /// Gets a list of searchable fields for the service
    /// </summary>
    IReadOnlyList<SearchableField> SearchableFields { get; }

    /// <summary>
    /// Retrieves a list of entity matching the specified search criteria
    /// </summary>
    /// <param name="search_conditions">The search conditions</param>
    /// <param name="token">The cancellation token</param>
    Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);

    /// <summary>
    /// Whether the service has a search filter applied, or is returning everything
    /// </summary>
    bool HasFilterApplied { get; }
}

/// <summary>
/// A external service/entity source that supports caching
/// </summary>
public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
{
    /// <summary>
    /// Refreshes the cache
    /// </summary>
    /// <param name="token">A cancellation token</param>
    Task RefreshCache(CancellationToken token);
}
