/*
 * Holds the bindable state for a search window: title, field and operator choices, search term,
 * paging size, result columns, sorting column, results, selection and busy or refresh flags. Each
 * setter raises NotifyPropertyChanged from ObservableObject, but only when the new value differs
 * from the stored one. Subclasses fill in WindowTitle, DisplayMembers and SearchFields in their
 * constructors. The class contains no search logic, so what searching does depends entirely on
 * whatever is assigned to its command properties.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels
{
    internal class SearchWindowViewModel : ObservableObject
    {
        private string _windowTitle;
        private SearchField _selectedSearchField;
        private SearchOperator _selectedSearchOperator;
        private IList<SearchOperator> _searchOperators;
        private string _searchTerm;
        /// <summary>
        /// PagingSize starts at 200, the only field here with a start value other than its type
        /// default.
        /// </summary>
        private int _pagingSize = 200;
        private ObservableCollection<DisplayMember> _displayMembers;
        private DisplayMember _sortingDisplayMember;
        private object _selectedItem;
        private ObservableCollection<object> _items;
        /// <summary>
        /// ItemsCount is nullable, so it can be null as distinct from zero. The setter's !=
        /// compares nullable values, so a move from null to 0 raises a notification.
        /// </summary>
        private int? _itemsCount;
        private bool _refreshOnNextSearch;
        private bool _allowRefresh;
        private bool _isBusy;

        /// <summary>
        /// The constructor is empty, so all starting state comes from the field initialisers.
        /// Subclasses call it through base() before setting their own lists.
        /// </summary>
        public SearchWindowViewModel()
        {

        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != _windowTitle)
                {
                    _windowTitle = value;
                    NotifyPropertyChanged(nameof(WindowTitle));
                }
            }
        }

        public SearchField SelectedSearchField
        {
            get { return _selectedSearchField; }
            set
            {
                // SearchField does not overload equality, so this is a reference comparison. A new
                // SearchField with the same name and caption still counts as a change.
                if (value != _selectedSearchField)
                {
                    _selectedSearchField = value;
                    NotifyPropertyChanged(nameof(SelectedSearchField));
                }
            }
        }

        /// <summary>
        /// This property raises no notification, so it must be assigned before the view reads it,
        /// as the subclasses do in their constructors. The List&lt;SearchField&gt; they assign
        /// satisfies IReadOnlyList.
        /// </summary>
        public IReadOnlyList<SearchField> SearchFields { get; protected set; }

        public SearchOperator SelectedSearchOperator
        {
            get { return _selectedSearchOperator; }
            set
            {
                if (value != _selectedSearchOperator)
                {
                    _selectedSearchOperator = value;
                    NotifyPropertyChanged(nameof(SelectedSearchOperator));
                }
            }
        }

        public IList<SearchOperator> SearchOperators
        {
            get { return _searchOperators; }
            set
            {
                // Only replacing the whole list raises a notification here. Changes made inside an
                // existing list are not reported by this setter.
                if (value != _searchOperators)
                {
                    _searchOperators = value;
                    NotifyPropertyChanged(nameof(SearchOperators));
                }
            }
        }

        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                if (value != _searchTerm)
                {
                    _searchTerm = value;
                    NotifyPropertyChanged(nameof(SearchTerm));
                }
            }
        }

        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get { return _displayMembers; }
            set
            {
                // The ObservableCollection reports item additions and removals by itself, while
                // this setter covers replacing the whole collection.
                if (value != _displayMembers)
                {
                    _displayMembers = value;
                    NotifyPropertyChanged(nameof(DisplayMembers));
                }
            }
        }

        public int PagingSize
        {
            get { return _pagingSize; }
            set
            {
                if (value != _pagingSize)
                {
                    _pagingSize = value;
                    NotifyPropertyChanged(nameof(PagingSize));
                }
            }
        }

        public DisplayMember SortingDisplayMember
        {
            get { return _sortingDisplayMember; }
            set
            {
                if (value != _sortingDisplayMember)
                {
                    _sortingDisplayMember = value;
                    NotifyPropertyChanged(nameof(SortingDisplayMember));
                }
            }
        }

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Because the value is typed object, == compares references. A boxed value type
                // assigned again therefore always counts as a change.
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public ObservableCollection<object> Items
        {
            get { return _items; }
            set
            {
                // Replacing the collection notifies through this setter, while adding or removing
                // items notifies through the collection itself.
                if (value != _items)
                {
                    _items = value;
                    NotifyPropertyChanged(nameof(Items));
                }
            }
        }

        public int? ItemsCount
        {
            get { return _itemsCount; }
            set
            {
                if (value != _itemsCount)
                {
                    _itemsCount = value;
                    NotifyPropertyChanged(nameof(ItemsCount));
                }
            }
        }

        public bool RefreshOnNextSearch
        {
            get { return _refreshOnNextSearch; }
            set
            {
                // This and the next two flags are plain notifying booleans, and the class gives
                // them no behaviour. Whatever sets them decides what they mean.
                if (value != _refreshOnNextSearch)
                {
                    _refreshOnNextSearch = value;
                    NotifyPropertyChanged(nameof(RefreshOnNextSearch));
                }
            }
        }

        public bool AllowRefresh
        {
            get { return _allowRefresh; }
            set
            {
                if (value != _allowRefresh)
                {
                    _allowRefresh = value;
                    NotifyPropertyChanged(nameof(AllowRefresh));
                }
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (value != _isBusy)
                {
                    _isBusy = value;
                    NotifyPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// The command properties have public setters and raise no notification, so they must be
        /// assigned before the view binds. A later assignment does not reach bindings that already
        /// exist.
        /// </summary>
        public ICommand SearchCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }
    }
}
