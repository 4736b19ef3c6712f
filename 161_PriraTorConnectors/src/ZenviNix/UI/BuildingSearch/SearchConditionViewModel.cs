/*
 * Describes one search row: the field key, taken from a SearchFieldViewModel Value such as name or
 * number, the operator, and the text to compare.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
    public class SearchConditionViewModel : ObservableObject
    {
        private string _searchField;
        private SearchOperator _operator;
        private string _searchValue;

        public string SearchField
        {
            get => _searchField;
            set => SetProperty(ref _searchField, value);
        }

        public SearchOperator Operator
        {
            get => _operator;
            set => SetValueProperty(ref _operator, value);
        }

        /// <summary>
        /// An empty or null value makes the presenter's search skip this row.
        /// </summary>
        public string SearchValue
        {
            get => _searchValue;
            set => SetProperty(ref _searchValue, value);
        }
    }
}
