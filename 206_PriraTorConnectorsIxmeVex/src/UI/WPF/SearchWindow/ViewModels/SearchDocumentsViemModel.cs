/*
 * Configures the search window for documents with one result column, Name, and a single string
 * Keywords search field. SearchOperators and the rest of the base state keep their defaults.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchDocumentsViemModel : SearchWindowViewModel
    {
        public SearchDocumentsViemModel()
        {
            WindowTitle = "Search for a Document";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Name", "Name"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("Keywords", "Keywords", FieldDataTypes.String),
            };
        }
    }
}
