/*
 * Generic search contract: lists searchable fields, runs a cancellable search from field
 * conditions, and reports whether a filter is applied.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

public interface ISearchService<TEntity>
{
    IReadOnlyList<SearchableField> SearchableFields { get; }

    Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions,
        CancellationToken token);

    bool HasFilterApplied { get; }
}
