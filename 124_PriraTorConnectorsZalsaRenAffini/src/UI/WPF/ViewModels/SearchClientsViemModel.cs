/*
 * Configures the shared search window for clients by setting the title, eight result columns and
 * four searchable fields, all typed as strings.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchClientsViemModel : SearchWindowViewModel
    {
        public SearchClientsViemModel() : base()
        {
            WindowTitle = "Search for a Client";
            // Each DisplayMember takes two strings. Where the second differs from the first, it is
            // a spaced form of it, as with ClientType and Client Type, while NClient keeps its raw
            // name.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Code", "Code"),
                new DisplayMember("Contact", "Contact"),
                new DisplayMember("Partner", "Partner"),
                new DisplayMember("ClientType", "Client Type"),
                new DisplayMember("Name", "Name"),
                new DisplayMember("Entity", "Entity"),
                new DisplayMember("NClient", "NClient"),
                new DisplayMember("ClientName", "Client Name"),
            };

            // The searchable fields are not a subset of the columns. IndustryClassification can be
            // searched but is not displayed, while Code, Partner, Name, Entity and NClient are
            // displayed but cannot be searched.
            SearchFields = new List<SearchField>
            {
                new SearchField("ClientName", "Client Name", FieldDataTypes.String),
                new SearchField("ClientType", "Client Type", FieldDataTypes.String),
                new SearchField("Contact", "Contact", FieldDataTypes.String),
                new SearchField("IndustryClassification", "Industry Classification", FieldDataTypes.String),
            };
        }
    }
}
