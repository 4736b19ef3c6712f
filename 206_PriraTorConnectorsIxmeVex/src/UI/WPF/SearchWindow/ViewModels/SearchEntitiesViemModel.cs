/*
 * Configures the search window for entities with preferred-name and organisation-name columns and
 * a single string Keywords field. As in the other Search view models, the search operator list is
 * left unset.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchEntitiesViemModel : SearchWindowViewModel
    {
        public SearchEntitiesViemModel()
        {
            WindowTitle = "Search for an Entity";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("PreferredName", "Preferred Name"),
                new DisplayMember("OrganisationName", "Organisation Name"),
            };

            SearchFields = new List<SearchField>
            {
                new SearchField("Keywords", "Keywords", FieldDataTypes.String),
            };
        }
    }
}
