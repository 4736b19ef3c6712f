/*
 * Holds the bindable state of a search window: its title, the search fields and operators with the
 * current choice of each, the search term, the result columns and sort column, the page size, the
 * loaded items with their count, three status flags and four commands. Each settable property
 * compares the new value with the old one and raises NotifyPropertyChanged only on a change. The
 * derived Search view models fill the title, columns and fields in their constructors; commands
 * and results are assigned through public setters from outside.
 */
using PriraTor.Connectors.IxmeVex.Common.Search;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;

namespace PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels
{
    internal class SearchWindowViewModel : ObservableObject
    {
        private string _windowTitle;
        /// <summary>
        /// The page size defaults to 200 until a caller changes it.
        /// </summary>
        private int _pagingSize = 200;
        private SearchField _selectedSearchField;
        private SearchOperator _selectedSearchOperator;
        private IList<SearchOperator> _searchOperators;
        private string _searchTerm;
        private ObservableCollection<DisplayMember> _displayMembers;
        private DisplayMember _sortingDisplayMember;
        private object _selectedItem;
        private ObservableCollection<object> _items;
        private int? _itemsCount;
        private bool _refreshOnNextSearch;
        private bool _allowRefresh;
        private bool _isBusy;
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                // String != compares text, so assigning an equal string raises no notification.
                if (value != _windowTitle)
                {
                    _windowTitle = value;
                    NotifyPropertyChanged();
                }
            }
        }
        public SearchField SelectedSearchField
        {
            get
            {
                return _selectedSearchField;
            }
            set
            {
                // SearchField defines no equality operator, so this compares references. A
                // different instance with the same name still counts as a change.
                if (value != _selectedSearchField)
                {
                    _selectedSearchField = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A plain auto-property with no notification, so it has to be assigned before the view
        /// reads it, as the derived constructors do.
        /// </summary>
        public IReadOnlyList<SearchField> SearchFields { get; protected set; }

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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Replacing the list notifies. Adding to or removing from the list reaches the view only
        /// if the assigned list raises its own collection events.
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
                    NotifyPropertyChanged();
                }
            }
        }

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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Replacing the collection notifies here. Adding or removing columns is reported by
        /// ObservableCollection itself, and a sort change on a column by that DisplayMember.
        /// </summary>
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
                    NotifyPropertyChanged();
                }
            }
        }

        public int PagingSize
        {
            get
            {
                return _pagingSize;
            }
            set
            {
                if (value != _pagingSize)
                {
                    _pagingSize = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Compared by reference, so only a different DisplayMember instance notifies. A change to
        /// that member's SortOrder is reported by the member, not here.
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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Typed as object so that any result item can be selected. != on object compares
        /// references, even for boxed values, so re-boxing an equal number still notifies.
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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same split as DisplayMembers: assigning a new collection notifies through this property,
        /// while in-place changes notify through the collection.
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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable so the count can be left unset. The lifted != treats null and null as equal,
        /// and null and 0 as different.
        /// </summary>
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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// These three flags are only stored and reported here. The view model itself never reads
        /// RefreshOnNextSearch, AllowRefresh or IsBusy, so their effect depends on whoever sets and
        /// binds them.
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
                    NotifyPropertyChanged();
                }
            }
        }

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
                    NotifyPropertyChanged();
                } 
            }
        }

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
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The commands are plain auto-properties with no change notification, so they need to be
        /// assigned before the view binds. SearchCommand and RefreshCommand are annotated as
        /// possibly null.
        /// </summary>
        public ICommand? SearchCommand { get; set; }
        public ICommand? RefreshCommand { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }
    }
}
