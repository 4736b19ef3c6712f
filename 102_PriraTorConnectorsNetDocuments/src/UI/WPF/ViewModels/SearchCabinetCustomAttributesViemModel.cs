/*
 * Configures the search window for cabinet custom attributes with a title, five result columns and
 * a single text search field.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

    /// <summary>
    /// The Search Cabinet Custom Attributes viewmodel.
    /// </summary>
    internal class SearchCabinetCustomAttributesViemModel : SearchWindowViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchCabinetCustomAttributesViemModel"/> class.
        /// </summary>
        public SearchCabinetCustomAttributesViemModel()
        {
            // Shown as the dialog's title.
            WindowTitle = "Search for a Cabinet Custom Attribute";

            // The Name values are what the presenter matches against a saved sort field name when
            // it restores the sort column.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Id", "Id"),
                new DisplayMember("Name", "Name"),
                new DisplayMember("Type", "Type"),
                new DisplayMember("IsRequired", "Is Required"),
                new DisplayMember("UseLookup", "Use Lookup"),
            };

            // As the only field, Name becomes the default selection, and being a String field it
            // is offered the three text operators.
            SearchFields = new List<SearchField>
            {
                new SearchField("Name", "Name", FieldDataTypes.String),
            };
        }
    }
}
