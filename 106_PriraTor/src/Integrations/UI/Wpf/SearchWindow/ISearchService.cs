/*
 * Generic search contract that lists the searchable fields, runs a cancellable async search over
 * field conditions, and reports whether any filter is applied.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    public interface ISearchService<TEntity>
    {
        IReadOnlyList<SearchableField> SearchableFields { get; }

        Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions,
            CancellationToken token);

        bool HasFilterApplied { get; }
    }
}
