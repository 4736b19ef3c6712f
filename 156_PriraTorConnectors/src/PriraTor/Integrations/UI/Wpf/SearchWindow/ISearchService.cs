using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

public interface ISearchService<TEntity>
{
    /// <summary>
    /// Lists the fields a search may be run against. Search returns every entity that meets all of
    /// the supplied conditions. HasFilterApplied reports whether a filter was applied after the
    /// first search.
    /// </summary>
    IReadOnlyList<SearchableField> SearchableFields { get; }

    /// <summary>
    /// Gets a list of all entities that meet the specified conditions
    /// </summary>
    /// <param name="search_conditions">The list of conditions for the search</param>
    /// <param name="token">Indicates a request to cancel the operation</param>
    Task<IEnumerable<TEntity>> Search (IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);

    /// <summary>
    /// Whether or not a filter has been applied after the initial search has taken place
    /// </summary>
    bool HasFilterApplied { get; }
}
