using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    /// <summary>
    /// Interface which can be used by an instance of <see cref="SearchWindow"/> to look up results.
    /// </summary>
    public interface ISearchService<TEntity>
    {
        IReadOnlyList<SearchableField> SearchableFields { get; }

        /// <summary>
        /// All conditions are passed in a single call; the token cancels a search that is still
        /// running.
        /// </summary>
        Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);
        /// <summary>
        /// Indicates whether a filter has been applied to the object being search over.
        /// This is useful, if for example the object being searched over was created by a kfi
        /// element action, which might have already applied a search condition.
        /// </summary>
        bool HasFilterApplied { get; }
    }
}
