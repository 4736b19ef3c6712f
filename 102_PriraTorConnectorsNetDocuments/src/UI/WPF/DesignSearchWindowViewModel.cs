/*
 * Fills a search window view model with fixed sample fields, operators and result columns, so the
 * window has content to show while it is being designed.
 */
namespace PriraTor.Connectors.NetDocuments.UI.WPF
{
using ViewModels;
using Common.Search;
using System.Collections.Generic;
using System.Collections.ObjectModel;

    /// <summary>
    /// A viewmodel which is used to design the search window.
    /// </summary>
    internal class DesignSearchWindowViewModel : SearchWindowViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignSearchWindowViewModel"/> class.
        /// </summary>
        public DesignSearchWindowViewModel()
        {
            // One String and one Number field; under the presenter, picking the Number field would
            // swap in the comparison operators instead of text ones.
            SearchFields = new List<SearchField>
            {
                new SearchField("Test 1", "Test 1 Caption", FieldDataTypes.String),
                new SearchField("Test 2", "Test 2 Caption", FieldDataTypes.Number)
            };

            // Text operators only, which suit the String field listed first.
            SearchOperators = new List<SearchOperator>
            {
                new SearchOperator("Contains", "Contains", SearchOperatorTypes.Contains),
                new SearchOperator("Ends With", "Ends With", SearchOperatorTypes.EndsWith),
                new SearchOperator("Starts With", "Starts With", SearchOperatorTypes.StartsWith)
            };

            // Two sample result columns, held in an observable collection unlike the plain lists
            // above.
            DisplayMembers = new ObservableCollection<DisplayMember>()
            {
                new DisplayMember("Test Col 1", "Test Col 1"),
                new DisplayMember("Test Col 2", "Test Col 2"),
            };
        }
    }
}
