/*
 * Configures the shared search window for documents with a title, five result columns and six
 * searchable fields, all typed as strings.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchDocumentsViemModel : SearchWindowViewModel
    {
        public SearchDocumentsViemModel() : base()
        {
            WindowTitle = "Search for a Document";
            // CreatedDate is the one entry whose second string differs from the first; it is
            // shortened to Created.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Description", "Description"),
                new DisplayMember("Phonebook", "Phonebook"),
                new DisplayMember("DocId", "DocId"),
                new DisplayMember("Author", "Author"),
                new DisplayMember("CreatedDate", "Created"),
            };

            // Only Description and Phonebook appear in both lists. Matter, Type, Category and
            // Branch can be searched but are not displayed, while DocId, Author and CreatedDate
            // are displayed but cannot be searched.
            SearchFields = new List<SearchField>
            {
                new SearchField("Matter", "Matter", FieldDataTypes.String),
                new SearchField("Description", "Description", FieldDataTypes.String),
                new SearchField("Type", "Type", FieldDataTypes.String),
                new SearchField("Category", "Category", FieldDataTypes.String),
                new SearchField("Phonebook", "Phonebook", FieldDataTypes.String),
                new SearchField("Branch", "Branch", FieldDataTypes.String),
            };
        }
    }
}
