/*
 * Holds the state the building search window binds to: the field and operator choices, the
 * editable conditions, the results with the current selection, a busy flag and three commands.
 * Value-typed properties go through SetValueProperty and reference-typed ones through SetProperty
 * of the ObservableObject base.
 */
using PriraTor.ZenviNix.WebApi;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
    public class BuildingSearchViewModel : ObservableObject
    {
        private bool _isBusy;
        private List<SearchFieldViewModel> _searchFields;
        private List<SearchOperatorViewModel> _searchOperators;
        /// <summary>
        /// The presenter's Search loops over this collection and uses every condition whose
        /// SearchValue is not empty.
        /// </summary>
        private ObservableCollection<SearchConditionViewModel> _searchConditions;
        private IReadOnlyList<BuildingSummary> _searchResults;
        private BuildingSummary _selectedSearchResult;

        public BuildingSearchViewModel()
        {
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value);
        }

        public List<SearchFieldViewModel> SearchFields
        {
            get => _searchFields;
            set => SetProperty(ref _searchFields, value);
        }

        public List<SearchOperatorViewModel> SearchOperators
        {
            get => _searchOperators;
            set => SetProperty(ref _searchOperators, value);
        }

        public ObservableCollection<SearchConditionViewModel> SearchConditions
        {
            get => _searchConditions;
            set => SetProperty(ref _searchConditions, value);
        }

        /// <summary>
        /// Null while a search runs and after one fails.
        /// </summary>
        public IReadOnlyList<BuildingSummary> SearchResults
        {
            get => _searchResults;
            set => SetProperty(ref _searchResults, value);
        }

        public BuildingSummary SelectedSearchResult
        {
            get => _selectedSearchResult;
            set => SetProperty(ref _selectedSearchResult, value);
        }

        /// <summary>
        /// Assigned once by the presenter's constructor; this auto-property setter raises no change
        /// notification.
        /// </summary>
        public IDelegateCommand SearchCommand { get; set; }

        public IDelegateCommand SelectCommand { get; set; }

        public IDelegateCommand CancelCommand { get; set; }
    }
}
