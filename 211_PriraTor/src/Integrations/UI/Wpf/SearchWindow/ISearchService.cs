using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    /// <summary>
    /// The SearchService retrieves data from a repository
    /// based on the provided field conditions.
    /// </summary>
    public interface ISearchService<TEntity> {
        // The searchable fields that will be displayed to the user in the search window
        IReadOnlyList<SearchableField> SearchableFields { get; }

        /// <summary>
        /// Retrieves data from a repository based on the provided field search conditions.
        /// </summary>
        /// <param name="search_conditions">The conditions used to filter the data.</param>
        /// <param name="token">A cancellation token used to cancel the operation.</param>
        Task<IEnumerable<TEntity>> Search (IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);

        /// <summary>
        /// True when the last search narrowed the results.
        /// </summary>
        bool HasFilterApplied { get; }
	}
}
