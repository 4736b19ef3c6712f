using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Represents a search context used to store relevant context information and enhance search functionality.
    /// </summary>
    public class SearchContext : ISearchContext
    {
        /// <summary>
        /// The browse object definition used as the search context.
        /// </summary>
        public IBrowseObjectDefinition Context { get; set; }

        /// <summary>
        /// The unique ID of the search context.
        /// </summary>
        public string ContextId { get; set; }

        /// <summary>
        /// The description of the search context.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The current search term.
        /// </summary>
        public string SearchTerm { get; set; }
    }
}
