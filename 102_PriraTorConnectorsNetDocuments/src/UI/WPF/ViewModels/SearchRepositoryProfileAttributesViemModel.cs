/*
 * Configures the search window for repository profile attributes with a title, five result columns
 * and a single text search field.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

    /// <summary>
    /// The Search Repository Profile Attributes viewmodel.
    /// </summary>
    internal class SearchRepositoryProfileAttributesViemModel : SearchWindowViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRepositoryProfileAttributesViemModel"/> class.
        /// </summary>
        public SearchRepositoryProfileAttributesViemModel()
        {
            // Shown as the dialog's title.
            WindowTitle = "Search for a Repository Profile Attribute";

            // The Name values are what the presenter matches against a saved sort field name; with
            // no match, Id, as the first column, becomes the sort column.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Id", "Id"),
                new DisplayMember("Name", "Name"),
                new DisplayMember("Type", "Type"),
                new DisplayMember("IsRequired", "Is Required"),
                new DisplayMember("UseLookup", "Use Lookup"),
            };

            // With Name as the only field, the presenter selects it by default and offers it the
            // three text operators.
            SearchFields = new List<SearchField>
            {
                new SearchField("Name", "Name", FieldDataTypes.String),
            };
        }
    }
}
