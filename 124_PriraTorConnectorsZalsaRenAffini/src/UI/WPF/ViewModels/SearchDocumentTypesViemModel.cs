/*
 * Configures the shared search window for document types with a title and three columns that match
 * the three searchable fields.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchDocumentTypesViemModel : SearchWindowViewModel
    {
        public SearchDocumentTypesViemModel() : base()
        {
            WindowTitle = "Search for a Document Type";
            // Both arguments of each column are identical strings, including the mixed-case
            // PhoneBook.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Matter", "Matter"),
                new DisplayMember("PhoneBook", "PhoneBook"),
                new DisplayMember("Code", "Code")
            };

            // The fields are the same three as the columns, in the same order, and all are
            // declared as strings.
            SearchFields = new List<SearchField>
            {
                new SearchField("Matter", "Matter", FieldDataTypes.String),
                new SearchField("PhoneBook", "PhoneBook", FieldDataTypes.String),
                new SearchField("Code", "Code", FieldDataTypes.String)
            };
        }
    }
}
