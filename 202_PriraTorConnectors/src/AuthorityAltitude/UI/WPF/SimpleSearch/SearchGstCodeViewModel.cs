/*
 * Configures the GST code search dialog for GstCodeData with three grid columns and two string
 * search fields. Each name matches a property of the data type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
     class SearchGstCodeViewModel : SimpleSearchViewModel<GstCodeData>
    {
        public SearchGstCodeViewModel()
        {
            WindowTitle = "Search for GST Code";

            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Code", "Code"),
                new DisplayMember("Description", "Description"),
                new DisplayMember("GstRate", "GST Rate"),
            };

            // GstRate is displayed as a column but is not offered as a search field, so a rate
            // cannot be searched for directly.
            SearchFields = new List<SearchField>
            {
                new SearchField("Code", "Code", FieldDataTypes.String),
                new SearchField("Description", "Description", FieldDataTypes.String),
                
            };
        }
    }
}
