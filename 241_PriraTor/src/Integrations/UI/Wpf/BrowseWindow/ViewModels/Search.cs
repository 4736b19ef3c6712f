using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Represents a search operation with associated search contexts, description, scope, and search term.
    /// </summary>
    public class Search : ISearch
    {
        /// <summary>
        /// A collection of search contexts associated with the search operation.
        /// </summary>
        public Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }

        /// <summary>
        /// A description of the search.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The definitions defining the scope of the search.
        /// </summary>
        public IBrowseObjectDefinitions Scope { get; set; }

        /// <summary>
        /// The search term used to filter the results.
        /// </summary>
        public string SearchTerm { get; set; }

        /// <summary>
        /// Initializes a new instance of the Search class with default settings.
        /// </summary>
        public Search()
        {
            // Keyed by definition reference or equality, so two contexts for the same definition
            // cannot coexist.
            SearchContexts = new Dictionary<IBrowseObjectDefinition, ISearchContext>();
        }

        /// <summary>
        /// Initializes a new instance of the Search class by copying search information from another Search instance.
        /// </summary>
        /// <param name="old_search">The Search instance to copy the search information from.</param>
        public Search(Search old_search)
        {
            // The dictionary is a shallow copy: new keys added to this search do not touch the old
            // one, but the context objects themselves are shared. This constructor throws if
            // old_search is null.
            SearchContexts = new Dictionary<IBrowseObjectDefinition, ISearchContext>(old_search.SearchContexts);
            // Scope is shared by reference, not copied.
            Scope = old_search.Scope;
            Description = old_search.Description;
            SearchTerm = old_search.SearchTerm;
        }

    }
}
