/*
 * Sets up a search window presenter whose view model starts filled with fixed sample data. The
 * presenter's protected base constructor runs first: it attaches a new SearchWindow, builds a
 * default view model and wires its commands. This constructor then swaps in the sample view model,
 * which holds two search fields, three operators and two display members.
 */
using PriraTor.Connectors.Leap.Common.Search;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Shared.Search.Parsing;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.UI.WPF
{
    internal class DesignSearchWindowPresenter : SearchWindowPresenter<SearchWindowViewModel>
    {
        public DesignSearchWindowPresenter()
        {
            // Replaces the view model built by the base constructor. The commands and operator
            // list the base set up stay on that earlier instance.
            ViewModel = new DesignSearchWindowViewModel();
        }
    }

    /// <summary>
    /// The String field and the Number field give the two data types that choose different operator
    /// lists in the presenter.
    /// </summary>
    internal class DesignSearchWindowViewModel : SearchWindowViewModel
    {
        public DesignSearchWindowViewModel()
        {
            this.SearchFields = new List<SearchField>
            {
                new("Test 1", "Test 1 Caption", FieldDataTypes.String),
                new("Test 2", "Test 2 Caption", FieldDataTypes.Number)
            };
            this.SearchOperators = new List<SearchOperator>
            {
                new("Contains", "Contains", SearchConditionOperator.Contains),
                new("Ends With", "Ends With", SearchConditionOperator.EndsWith),
                new("Starts With", "Starts With", SearchConditionOperator.StartsWith)
            };
            this.DisplayMembers = new System.Collections.ObjectModel.ObservableCollection<DisplayMember>
            {
                new("Test Col 1", "Test Col 1"),
                new("Test Col 2", "Test Col 2")
            };
        }
    }
}
