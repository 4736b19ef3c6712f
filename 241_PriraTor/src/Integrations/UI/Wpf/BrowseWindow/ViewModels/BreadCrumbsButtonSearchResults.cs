namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels
{
    /// <summary>
    /// Manages the appearance and generation of a breadcrumb button for displaying search results.
    /// </summary>
    internal class BreadCrumbsButtonSearchResults : BreadCrumbsButton
    {
        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="search_item">The original search item viewModel</param>
        public BreadCrumbsButtonSearchResults(ViewerItemSearchViewModel search_item) : base(search_item)
        {
            // A null Search leaves both parts null, so the name becomes "Search Results -  ()"
            // rather than throwing.
            string description = search_item.Search?.Description;
            string level = search_item.Search?.SearchTerm;

            Name = $"Search Results - {description} ({level})";
        }

        /// <summary>
        /// Lets the caller replace the null-safe default name with a friendlier description,
        /// keeping the same "Search Results - name (term)" format.
        /// </summary>
        public void SetName(string nice_name, string search_term)
        {
            this.Name = $"Search Results - {nice_name} ({search_term})";
        }
    }
}
