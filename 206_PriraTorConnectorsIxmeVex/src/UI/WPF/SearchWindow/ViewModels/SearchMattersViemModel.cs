/*
 * Configures the search window for matters with client-name and title columns and one string
 * Keywords search field. PagingSize, sorting and the result list keep the base class defaults.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchMattersViemModel : SearchWindowViewModel
    {
        public SearchMattersViemModel()
        {
            WindowTitle = "Search for a Matter";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("ClientName", "Client Name"),
                new DisplayMember("Title", "Title"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("Keywords", "Keywords", FieldDataTypes.String),
            };
        }
    }
}
