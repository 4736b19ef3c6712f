/*
 * Configures the search window for clients with a title, two result columns (the dotted member
 * path Entity.PreferredName and ClientNumber) and a single string Keywords search field. Search
 * operators are not set here.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchClientsViemModel : SearchWindowViewModel
    {
        public SearchClientsViemModel()
        {
            WindowTitle = "Search for a Client";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Entity.PreferredName", "Preferred Name"),
                new DisplayMember("ClientNumber", "Client Number"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("Keywords", "Keywords", FieldDataTypes.String),
            };
        }
    }
}
