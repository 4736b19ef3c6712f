/*
 * Configures the search window for custom attribute values with a title, key and description
 * columns, and two text search fields.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PriraTor.Connectors.NetDocuments.Common.Search;

    /// <summary>
    /// The Search Custom Attribute Values viewmodel.
    /// </summary>
    internal class SearchCustomAttributeValuesViemModel : SearchWindowViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchCustomAttributeValuesViemModel"/> class.
        /// </summary>
        public SearchCustomAttributeValuesViemModel()
        {
            // Shown as the dialog's title.
            WindowTitle = "Search for a Custom Attribute Value";

            // The Name values are what the presenter compares with a saved sort field name; with
            // no match, Key, as the first column, becomes the sort column.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Key", "Key"),
                new DisplayMember("Description", "Description"),
            };

            // Description is listed first, so it is the field the presenter selects when no preset
            // field matches; both fields get the text operators.
            SearchFields = new List<SearchField>
            {
                new SearchField("Description", "Description", FieldDataTypes.String),
                new SearchField("Key", "Key", FieldDataTypes.String),
            };
        }
    }
}
