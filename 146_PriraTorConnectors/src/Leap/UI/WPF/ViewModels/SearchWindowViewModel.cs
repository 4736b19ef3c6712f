using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Leap.UI.WPF.ViewModels
{
    /// <summary>
    /// Base state of the search dialogs (cards, matters, fees, staff). Every setter raises change notification
    /// only when the value differs; the presenter reacts to SelectedItem, SelectedSearchField and Items.
    /// </summary>
    internal class SearchWindowViewModel : ObservableObject
    {
        /// <summary>
        /// Set only by derived view-models; a null list leaves the dialog with no searchable field and so no filter.
        /// </summary>
        public IReadOnlyList<SearchField> SearchFields { get; protected set; }

        private string _windowTitle;
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                if (value != _windowTitle)
                {
                    _windowTitle = value;
                    NotifyPropertyChanged(nameof(WindowTitle));
                }
            }
        }

        private SearchField _selectedSearchField;
        public SearchField SelectedSearchField
        {
            get
            {
                return _selectedSearchField;
            }
            set
            {
                if (value != _selectedSearchField)
                {
                    _selectedSearchField = value;
                    NotifyPropertyChanged(nameof(SelectedSearchField));
                }
            }
        }

        private SearchOperator _selectedSearchOperator;
        public SearchOperator SelectedSearchOperator
        {
            get
            {
                return _selectedSearchOperator;
            }
            set
            {
                if (value != _selectedSearchOperator)
                {
                    _selectedSearchOperator = value;
                    NotifyPropertyChanged(nameof(SelectedSearchOperator));
                }
            }
        }

        private IList<SearchOperator> _searchOperators;
        /// <summary>
        /// Replaced by the presenter whenever the selected field changes, and null for a null field.
        /// </summary>
        public IList<SearchOperator> SearchOperators
        {
            get
            {
                return _searchOperators;
            }
            set
            {
                if (value != _searchOperators)
                {
                    _searchOperators = value;
                    NotifyPropertyChanged(nameof(SearchOperators));
                }
            }
        }

        private string _searchTerm;
        public string SearchTerm
        {
            get
            {
                return _searchTerm;
            }
            set
            {
                if (value != _searchTerm)
                {
                    _searchTerm = value;
                    NotifyPropertyChanged(nameof(SearchTerm));
                }
            }
        }

        private ObservableCollection<DisplayMember> _displayMembers;
        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get
            {
                return _displayMembers;
            }
            set
            {
                if (value != _displayMembers)
                {
                    _displayMembers = value;
                    NotifyPropertyChanged(nameof(DisplayMembers));
                }
            }
        }

        private DisplayMember _sortingDisplayMember;
        /// <summary>
        /// The column the results are sorted by; its SortOrder gives the direction.
        /// </summary>
        public DisplayMember SortingDisplayMember
        {
            get
            {
                return _sortingDisplayMember;
            }
            set
            {
                if (value != _sortingDisplayMember)
                {
                    _sortingDisplayMember = value;
                    NotifyPropertyChanged(nameof(SortingDisplayMember));
                }
            }
        }

        private object _selectedItem;
        /// <summary>
        /// The result the user picked; OK is allowed only while one is selected.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        private ObservableCollection<object> _items;
        /// <summary>
        /// A whole new collection is assigned per search so that the presenter's ItemsCount update fires.
        /// </summary>
        public ObservableCollection<object> Items
        {
            get
            {
                return _items;
            }
            set
            {
                if (value != _items)
                {
                    _items = value;
                    NotifyPropertyChanged(nameof(Items));
                }
            }
        }

        private int? _itemsCount;
        public int? ItemsCount
        {
            get
            {
                return _itemsCount;
            }
            set
            {
                if (value != _itemsCount)
                {
                    _itemsCount = value;
                    NotifyPropertyChanged(nameof(ItemsCount));
                }
            }
        }

        private bool _refreshOnNextSearch;
        /// <summary>
        /// Set by the Refresh command and cleared after the next successful search.
        /// </summary>
        public bool RefreshOnNextSearch
        {
            get
            {
                return _refreshOnNextSearch;
            }
            set
            {
                if (value != _refreshOnNextSearch)
                {
                    _refreshOnNextSearch = value;
                    NotifyPropertyChanged(nameof(RefreshOnNextSearch));
                }
            }
        }

        private bool _allowRefresh;
        public bool AllowRefresh
        {
            get
            {
                return _allowRefresh;
            }
            set
            {
                if (value != _allowRefresh)
                {
                    _allowRefresh = value;
                    NotifyPropertyChanged(nameof(AllowRefresh));
                }
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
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
        /// Command properties are assigned by the presenter's constructor, not by the view-model.
        /// </summary>
        public ICommand SearchCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }
    }
}
