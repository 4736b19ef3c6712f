using PriraTor.UI.Wpf;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.Wpf.SearchWindow
{
    /// <summary>
    /// An implementing class will be able to execute a search from a given number of indicated field keys. For an example
    /// an implementation may provide a <see cref="SearchableFields"/> list of only the <c>TRIM</c> UserFieldDefinition Id's,
    /// in such a case then any <see cref="ISearchService{TEntity}"/> implementation can be responsible for managing which
    /// search fields get passed our where additional <see cref="FieldSearchCondition"/>'s get applied.
    /// </summary>
    /// <remarks>While this references TRIM records it could be extended to other SDK types that can be extracted and decoupled
    /// from these Wpf specific records. However for the POC it makes a lot of sense and better supported on this path.</remarks>
    public interface ISearchService<TEntity>
    {
        /// <summary>
        /// All searchable fields.
        /// </summary>
        IReadOnlyList<SearchableField> SearchableFields { get; }

        /// <summary>
        /// Executes search operation asynchronously based on specified conditions and returns an enumerable collection.
        /// </summary>
        /// <param name="search_conditions">The collection of <see cref="FieldSearchCondition"/> which includes containing what field should be inspected and what its value should have match.</param>
        /// <param name="token">The cancellation token used to monitor any cancel signal from any part within the app.</param>
        /// <returns>Returns a enumerable collection matching the search conditions applied.</returns>
        Task<IEnumerable<TEntity>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token);

        /// <summary>
        /// A flag which indicates where a filter has been applied during a <see cref="Search"/> operation or in some other form.
        /// </summary>
        bool HasFilterApplied { get; }
    }


    /// <remarks>This is an odd design where I would have thought the caching service could be something that the <see cref="Search(System.Collections.Generic.IReadOnlyList{FieldSearchCondition}, CancellationToken)"/>
    /// but then Search would need to iterate over every object rather than just doing a basic filter.</remarks>
    public interface ICachingSearchService<TEntity> : ISearchService<TEntity>
    {
        /// <summary>
        /// Refreshes internal cache by loading data for every record found based on the search filter allocated to the implementations.
        /// </summary>
        /// <param name="token">The cancellation token used to monitor any cancel signal from any part within the app.</param>
        Task RefreshCache(CancellationToken token);
    }
}
