/*
 * Configures the shared search window for document profiles with a title, five result columns and
 * a matching list of five searchable fields.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchDocumentProfilesViemModel : SearchWindowViewModel
    {
        public SearchDocumentProfilesViemModel() : base()
        {
            WindowTitle = "Search for a Document Profile";
            // Each of the five columns uses the same string for both arguments, so no label is
            // reworded.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Nprofile", "Nprofile"),
                new DisplayMember("Name", "Name"),
                new DisplayMember("Description", "Description"),
                new DisplayMember("Active", "Active"),
                new DisplayMember("Caption", "Caption")
            };

            // Every displayed column can also be searched, in the same order. Active is declared
            // with FieldDataTypes.String, like the other four fields.
            SearchFields = new List<SearchField>
            {
                new SearchField("Nprofile", "Nprofile", FieldDataTypes.String),
                new SearchField("Name", "Name", FieldDataTypes.String),
                new SearchField("Description", "Description", FieldDataTypes.String),
                new SearchField("Active", "Active", FieldDataTypes.String),
                new SearchField("Caption", "Caption", FieldDataTypes.String),
            };
        }
    }
}
