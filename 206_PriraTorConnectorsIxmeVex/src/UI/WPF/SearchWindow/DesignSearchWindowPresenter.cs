/*
 * Builds a presenter whose view model holds fixed sample search fields, operators and display
 * columns. This lets the search window show content without any data source or search commands.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using PriraTor.Connectors.IxmeVex.Infrastructure.Mediator;
using PriraTor.Connectors.IxmeVex.UI.WPF.Common.Presenters;
using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.Presenters;
using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow
{
    internal class DesignSearchWindowPresenter : SearchWindowPresenter<SearchWindowViewModel>
    {
        public DesignSearchWindowPresenter()
        : base()
        {
            // This runs after the base constructor, so the sample model replaces any ViewModel the
            // base constructor set.
            ViewModel = new DesignSearchWindowViewModel();
        }
    }

    internal class DesignSearchWindowViewModel : SearchWindowViewModel
    {
        public DesignSearchWindowViewModel()
        {         
            // One string field and one number field give the field list both data types to
            // display.
            SearchFields = new List<SearchField>
            {
                new SearchField("Test 1", "Test 1 Caption", FieldDataTypes.String),
                new SearchField("Test 2", "Test 2 Caption", FieldDataTypes.Number)
            };
            
            // Three operator entries, one for each matching kind, each with its name equal to its
            // caption.
            SearchOperators = new List<SearchOperator>
            {
                new SearchOperator("Contains", "Contains", SearchOperatorTypes.Contains),
                new SearchOperator("Ends With", "Ends With", SearchOperatorTypes.EndsWith),
                new SearchOperator("Starts With", "Starts With", SearchOperatorTypes.StartsWith),
            };
            
            // Two sample columns whose name equals their caption; their SortOrder starts as None.
            DisplayMembers = new ObservableCollection<DisplayMember>
            {
                new DisplayMember("Test Col 1", "Test Col 1"),
                new DisplayMember("Test Col 2", "Test Col 2"),
            };
        }
    }
}
