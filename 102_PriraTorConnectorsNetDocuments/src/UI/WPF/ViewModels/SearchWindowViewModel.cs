/*
 * Holds the state of a search window: the field, operator and term to search with, and the maximum
 * result count. It also holds the display and sort members for the results grid, the result items
 * and selection, and flags for refresh and busy state. Each settable property writes its backing
 * field and calls NotifyPropertyChanged with its own name only when the new value differs, so
 * reassigning the same value raises nothing. SearchWorkspacesViemModel fills in the title, columns
 * and searchable fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
    internal class SearchWindowViewModel : PriraTor.UI.Wpf.Framework.ObservableObject
    {
        private string _windowTitle;
        /// <summary>
        /// The maximum result count starts at 200 until a view or a subclass sets it.
        /// </summary>
        private int _maxResults = 200;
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

        public SearchWindowViewModel()
        {
        }

        public string WindowTitle
        {
            get => _windowTitle;
            set
            {
                // Strings compare by value, so assigning an equal string raises no notification.
                if (value != _windowTitle)
                {
                    _windowTitle = value;
                    NotifyPropertyChanged("WindowTitle");
                }
            }
        }

        public SearchField SelectedSearchField
        {
            get => _selectedSearchField;
            set
            {
                // The cast to object makes this a reference comparison, so an equal but distinct
                // SearchField instance still counts as a change.
                if ((object)value != _selectedSearchField)
                {
                    _selectedSearchField = value;
                    NotifyPropertyChanged("SelectedSearchField");
                }
            }
        }

        /// <summary>
        /// Has no backing field and raises no notification, so a value assigned after a view has
        /// read it is not picked up. Only this class or a subclass can set it.
        /// </summary>
        public IReadOnlyList<SearchField> SearchFields
        {
            get;
            protected set;
        }

        public SearchOperator SelectedSearchOperator
        {
            get => _selectedSearchOperator;
            set
            {
                if ((object)value != _selectedSearchOperator)
                {
                    _selectedSearchOperator = value;
                    NotifyPropertyChanged("SelectedSearchOperator");
                }
            }
        }

        public IList<SearchOperator> SearchOperators
        {
            get => _searchOperators;
            set
            {
                if ((object)value != _searchOperators)
                {
                    _searchOperators = value;
                    NotifyPropertyChanged("SearchOperators");
                }
            }
        }

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                if (value != _searchTerm)
                {
                    _searchTerm = value;
                    NotifyPropertyChanged("SearchTerm");
                }
            }
        }

        /// <summary>
        /// Assigning a new collection notifies; adding to or removing from the current one raises
        /// only that collection's own CollectionChanged.
        /// </summary>
        public ObservableCollection<DisplayMember> DisplayMembers
        {
            get => _displayMembers;
            set
            {
                if ((object)value != _displayMembers)
                {
                    _displayMembers = value;
                    NotifyPropertyChanged("DisplayMembers");
                }
            }
        }

        public int MaxResults
        {
            get => _maxResults;
            set
            {
                if (value != _maxResults)
                {
                    _maxResults = value;
                    NotifyPropertyChanged("MaxResults");
                }
            }
        }

        /// <summary>
        /// These names match SortableDataGrid's dependency properties. The grid's
        /// SortingDisplayMember binds two-way by default, so a header click can write back into
        /// this property.
        /// </summary>
        public DisplayMember SortingDisplayMember
        {
            get => _sortingDisplayMember;
            set
            {
                if ((object)value != _sortingDisplayMember)
                {
                    _sortingDisplayMember = value;
                    NotifyPropertyChanged("SortingDisplayMember");
                }
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Replacing Items notifies; edits made in place rely on the collection's own
        /// CollectionChanged.
        /// </summary>
        public ObservableCollection<object> Items
        {
            get => _items;
            set
            {
                if ((object)value != _items)
                {
                    _items = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// Nullable, so null and 0 are different values, and switching between them raises a
        /// notification.
        /// </summary>
        public int? ItemsCount
        {
            get => _itemsCount;
            set
            {
                if (value != _itemsCount)
                {
                    _itemsCount = value;
                    NotifyPropertyChanged("ItemsCount");
                }
            }
        }

        public bool RefreshOnNextSearch
        {
            get => _refreshOnNextSearch;
            set
            {
                if (value != _refreshOnNextSearch)
                {
                    _refreshOnNextSearch = value;
                    NotifyPropertyChanged("RefreshOnNextSearch");
                }
            }
        }

        public bool AllowRefresh
        {
            get => _allowRefresh;
            set
            {
                if (value != _allowRefresh)
                {
                    _allowRefresh = value;
                    NotifyPropertyChanged("AllowRefresh");
                }
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (value != _isBusy)
                {
                    _isBusy = value;
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        #region Commands

        /// <summary>
        /// The commands are plain auto-properties and raise no notification, so they must be
        /// assigned before a view binds to them.
        /// </summary>
        public ICommand SearchCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        #endregion

    }
}
