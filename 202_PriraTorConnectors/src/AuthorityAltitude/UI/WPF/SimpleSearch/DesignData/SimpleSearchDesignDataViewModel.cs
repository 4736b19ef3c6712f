/*
 * Fills a search view model with fixed sample data: two search fields, one of each data type,
 * three string operators and two columns. Nothing here queries a service, so the search view can
 * show populated lists without any data source.
 */
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SortableGrid;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch.DesignData;

internal class SimpleSearchDesignDataViewModel : SimpleSearchViewModel<object>
{
    public SimpleSearchDesignDataViewModel()
    {
        SearchFields = new List<SearchField>
        {
            new SearchField("Test 1", "Test 1 Caption", FieldDataTypes.String),
            new SearchField("Test 2", "Test 2 Caption", FieldDataTypes.Integer)
        };

        // This list is set directly and stays until a presenter reacts to a change of the selected
        // field, which rebuilds the operators for that field's data type.
        SearchOperators = new List<SearchOperator>
        {
            new SearchOperator("Contains", "Contains", SearchOperatorTypes.Contains),
            new SearchOperator("Ends With", "Ends With", SearchOperatorTypes.EndsWith),
            new SearchOperator("Starts With", "Starts With", SearchOperatorTypes.StartsWith)
        };

        DisplayMembers = new ObservableCollection<DisplayMember>
        {
            new DisplayMember("Test Col 1", "Test Col 1"),
            new DisplayMember("Test Col 2", "Test Col 2")
        };
    }
}
