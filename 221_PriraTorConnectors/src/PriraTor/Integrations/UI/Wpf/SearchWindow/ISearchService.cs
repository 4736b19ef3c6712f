/*
 * An asynchronous, cancellable entity search driven by field conditions, which also exposes the
 * searchable fields and whether a filter is applied.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

public interface ISearchService<TEntity>
{
    IReadOnlyList<SearchableField> SearchableFields { get; }

    Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);
    bool HasFilterApplied { get; }
}
