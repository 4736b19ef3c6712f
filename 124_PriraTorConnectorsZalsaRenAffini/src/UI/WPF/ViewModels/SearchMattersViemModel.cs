/*
 * Configures the shared search window for matters with a title, six result columns and six
 * searchable fields covering the same names.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchMattersViemModel : SearchWindowViewModel
    {
        public SearchMattersViemModel() : base()
        {
            WindowTitle = "Search for a Matter";
            // Each DisplayMember pairs a name with a spaced label, as with MatterId and Matter Id.
            // ClientName comes first here, so it leads the column list.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("ClientName", "Client Name"),
                new DisplayMember("ClientCode", "Client Code"),
                new DisplayMember("MatterId", "Matter Id"),
                new DisplayMember("Description", "Description"),
                new DisplayMember("Author", "Author"),
                new DisplayMember("Partner", "Partner"),
            };

            // These are the same six names as the columns but in a different order, with MatterId
            // first. All are declared as strings.
            SearchFields = new List<SearchField>
            {
                new SearchField("MatterId", "Matter Id", FieldDataTypes.String),
                new SearchField("ClientName", "Client Name", FieldDataTypes.String),
                new SearchField("ClientCode", "Client Code", FieldDataTypes.String),
                new SearchField("Description", "Description", FieldDataTypes.String),
                new SearchField("Author", "Author", FieldDataTypes.String),
                new SearchField("Partner", "Partner", FieldDataTypes.String),
            };
        }
    }
}
