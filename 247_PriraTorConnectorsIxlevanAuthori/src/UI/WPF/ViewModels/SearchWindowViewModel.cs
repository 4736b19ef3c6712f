/*
 * Holds the state of one search dialog for rows of type TDataModel: title, fields, selected field,
 * operator and term, result columns and sort column, rows and their count, a row limit, refresh
 * and busy flags, and four commands. Each settable property raises change notification only when
 * the new value differs from the stored one. Re-assigning an equal string or the same object
 * instance therefore raises nothing. Subclasses fill WindowTitle, DisplayMembers and SearchFields
 * in their constructors, and the presenter assigns the commands and reacts to the notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    internal class SearchWindowViewModel<TDataModel> : ObservableObject
        where TDataModel : class
    {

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

        /// <summary>
        /// Compared by reference, so a different SearchField instance with the same name still
        /// counts as a change and rebuilds the presenter's operator list.
        /// </summary>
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

        /// <summary>
        /// Set only by subclasses and may be null, in which case no field can be selected and
        /// searches carry no filter.
        /// </summary>
        public IReadOnlyList<SearchField> SearchFields { get; protected set; }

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

        /// <summary>
        /// Replaced as a whole whenever the selected field changes; null when that field is null or
        /// of an unhandled type.
        /// </summary>
        private IList<SearchOperator> _searchOperators;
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

        /// <summary>
        /// The raw text the user typed; for an Integer field it must parse as an int when a search
        /// runs.
        /// </summary>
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

        /// <summary>
        /// Sent as the query's Top, so by default at most 200 rows are requested.
        /// </summary>
        private int _maxResults = 200;
        public int MaxResults
        {
            get
            {
                return _maxResults;
            }
            set
            {
                if (value != _maxResults)
                {
                    _maxResults = value;
                    NotifyPropertyChanged(nameof(MaxResults));
                }
            }
        }

        /// <summary>
        /// The column whose SortOrder decides ordering; when it or its SortOrder is null, the
        /// search has no OrderBy.
        /// </summary>
        private DisplayMember _sortingDisplayMember;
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

        /// <summary>
        /// OK is enabled only while this is non-null.
        /// </summary>
        private TDataModel _selectedItem;
        public TDataModel SelectedItem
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

        /// <summary>
        /// Replaced with a new collection after each successful search rather than edited in place;
        /// the presenter recomputes ItemsCount when it changes.
        /// </summary>
        private ObservableCollection<TDataModel> _items;
        public ObservableCollection<TDataModel> Items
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

        /// <summary>
        /// Null while Items is null, otherwise Items.Count, for example 0 after a search that
        /// returns nothing.
        /// </summary>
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

        /// <summary>
        /// Set by the Refresh command, passed as force_refresh on the next search, and cleared
        /// after that search succeeds.
        /// </summary>
        private bool _refreshOnNextSearch;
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

        /// <summary>
        /// The presenter assigns an async command here, and assigns the other three commands as
        /// well.
        /// </summary>
        public ICommand SearchCommand { get; set; }

        private bool _isBusy;
        /// <summary>
        /// True for the whole search, including its await, and reset in the presenter's finally
        /// block.
        /// </summary>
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

        public ICommand RefreshCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }
    }
}
