/*
 * Holds the bindable state of an email selection window. This covers busy and loading flags,
 * filter text and hint, sort options and descriptions, grid column widths, selection counts,
 * preview content, the current folder and the commands the view invokes. Each property with a
 * backing field raises a change through NotifyPropertyChanged only when the new value differs, so
 * a binding refreshes once per real change. The constructor seeds only the filter, the hint, an
 * empty sort description list and the layout sizes. Commands, sort option lists and item
 * collections are assigned from outside.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public class SelectEmailsWindowViewModel : ObservableObject
    {
        private bool _isBusy;
        private string _windowTitle;
        private string _filterTerm;
        private string _filterHint;
        private ListCollectionView _sortedItems;
        private MessageGridItemViewModel _selectedItem;
        private SortDescription _currentSortDescription;
        private ObservableCollection<SortDescription> _sortDescriptions;
        private ICustomSorter _itemSorter;
        private ObservableCollection<DataGridLength> _columnWidths;
        private GridLength _selectorHeight;

        public SelectEmailsWindowViewModel()
        {
          // The Filter object is created first, so it is never null after construction unless its
          // public setter replaces it. It is separate from the FilterTerm string below.
          Filter = new Filter();
          FilterHint = "Enter Filter term here";
          // The list starts empty rather than null, so code that adds descriptions does not have
          // to create it first.
          SortDescriptions = new ObservableCollection<SortDescription>();
          // There are seven columns. Six have fixed pixel widths (50, 250, 200, 50, 50 and 100,
          // summing to 700), and the second is one star. In a 1000-pixel grid the star column gets
          // the remaining 300, before borders are counted.
          var columnWidths = new List<DataGridLength>
          {
            new DataGridLength(50),
            new DataGridLength(1, DataGridLengthUnitType.Star),
            new DataGridLength(250),
            new DataGridLength(200),
            new DataGridLength(50),
            new DataGridLength(50),
            new DataGridLength(100)
          };
          // The widths are copied into an ObservableCollection, so replacing one width raises a
          // collection change that the grid can follow.
          ColumnWidths = new ObservableCollection<DataGridLength>(columnWidths);
          // At one star, the selector row takes whatever height its grid has left after the fixed
          // rows.
          SelectorHeight = new GridLength(1, GridUnitType.Star);
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The setter raises the notification only on a real change, so writing back the
                // current value sends nothing.
                if (value != _isBusy)
                {
                    _isBusy = value;
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                if (value != _windowTitle)
                {
                    _windowTitle = value;
                    NotifyPropertyChanged("WindowTitle");
                }
            }
        }

        public string FilterTerm
        {
            get { return _filterTerm; }
            set
            {
                // String != compares content, so an equal string raises nothing. Null and "" count
                // as different, so going from null to empty still notifies.
                if (value != _filterTerm)
                {
                    _filterTerm = value;
                    NotifyPropertyChanged("FilterTerm");
                }
            }
        }

        public string FilterHint
        {
          get { return _filterHint; }
          set
          {
            if (value != _filterHint)
            {
              _filterHint = value;
              NotifyPropertyChanged("FilterHint");
            }
          }
        }

        #region Properties

        /// <summary>
        /// These two lists are plain auto properties with no notification, so replacing them after
        /// the view has bound is not announced to it.
        /// </summary>
        public IList<ViewerOptionSortDirectionViewModel> SortDirections { get; set; }

        public IList<ViewerOptionSortViewModel> SortOptions { get; set; }

        public ListCollectionView SortedItems
        {
            get { return _sortedItems; }
            set
            {
                // The view is compared by reference. Assigning the same instance again raises
                // nothing, even if its contents were re-sorted.
                if (value != _sortedItems)
                {
                    _sortedItems = value;
                    NotifyPropertyChanged("SortedItems");
                }
            }
        }

        public MessageGridItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The comparison is by reference, so a different row object that shows the same
                // message still counts as a change.
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                }
            }
        }

        public SortDescription CurrentSortDescription
        {
            get { return _currentSortDescription; }
            set
            {
                // SortDescription is a value type whose equality checks property name and
                // direction. Assigning a new but equal description raises nothing.
                if (value != _currentSortDescription)
                {
                    _currentSortDescription = value;
                    NotifyPropertyChanged("CurrentSortDescription");
                }
            }
        }

        public ObservableCollection<SortDescription> SortDescriptions
        {
            get { return _sortDescriptions; }
            set
            {
                if (value != _sortDescriptions)
                {
                    _sortDescriptions = value;
                    NotifyPropertyChanged("SortDescriptions");
                }
            }
        }

        public ICustomSorter ItemSorter
        {
            get { return _itemSorter; }
            set
            {
                if (value != _itemSorter)
                {
                    _itemSorter = value;
                    NotifyPropertyChanged("ItemSorter");
                }
            }
        }

        /// <summary>
        /// Filter has no notification, so a replacement Filter object is not announced. Only
        /// changes inside that object can reach listeners.
        /// </summary>
        public Filter Filter { get; set; }

        public ObservableCollection<DataGridLength> ColumnWidths
        {
            get { return _columnWidths; }
            set
            {
                // Resizing a single column goes through the collection's own events. Only
                // assigning a different collection passes through this setter.
                if (value != _columnWidths)
                {
                    _columnWidths = value;
                    NotifyPropertyChanged("ColumnWidths");
                }
            }
        }

        public GridLength SelectorHeight
        {
            get { return _selectorHeight; }
            set
            {
                // GridLength equality checks both the value and the unit type, so 1 star and 1
                // pixel count as different.
                if (value != _selectorHeight)
                {
                    _selectorHeight = value;
                    NotifyPropertyChanged("SelectorHeight");
                }
            }
        }

        private bool _submitPermitted;
        
        public bool SubmitPermitted
        {
            get { return _submitPermitted; }
            set
            {
                if (value != _submitPermitted)
                {
                    _submitPermitted = value;
                    NotifyPropertyChanged("SubmitPermitted");
                }
            }
        }

        private bool _sortContextMenuOpen;
        
        public bool SortContextMenuOpen
        {
            get { return _sortContextMenuOpen; }
            set
            {
                if (value != _sortContextMenuOpen)
                {
                    _sortContextMenuOpen = value;
                    NotifyPropertyChanged("SortContextMenuOpen");
                }
            }
        }

        private bool _sortDirectionContextMenuOpen;
        
        public bool SortDirectionContextMenuOpen
        {
            get { return _sortDirectionContextMenuOpen; }
            set
            {
                if (value != _sortDirectionContextMenuOpen)
                {
                    _sortDirectionContextMenuOpen = value;
                    NotifyPropertyChanged("SortDirectionContextMenuOpen");
                }
            }
        }

        private bool _allSelected;
        
        /// <summary>
        /// This flag is stored, not computed from the rows' Selected values, so the code that
        /// changes selection has to set it.
        /// </summary>
        public bool AllSelected
        {
            get { return _allSelected; }
            set
            {
                if (value != _allSelected)
                {
                    _allSelected = value;
                    NotifyPropertyChanged("AllSelected");
                }
            }
        }

        private int _selectedCount;
        
        /// <summary>
        /// Like TotalCount and LoadedCount, this count is stored, not derived from CurrentItems,
        /// and stays as last assigned.
        /// </summary>
        public int SelectedCount
        {
            get { return _selectedCount; }
            set
            {
                if (value != _selectedCount)
                {
                    _selectedCount = value;
                    NotifyPropertyChanged("SelectedCount");
                }
            }
        }

        private int _totalCount;
        
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (value != _totalCount)
                {
                    _totalCount = value;
                    NotifyPropertyChanged("TotalCount");
                }
            }
        }

        private int _loadedCount;
        
        public int LoadedCount
        {
            get { return _loadedCount; }
            set
            {
                if (value != _loadedCount)
                {
                    _loadedCount = value;
                    NotifyPropertyChanged("LoadedCount");
                }
            }
        }

        private string _previewContent;
        
        public string PreviewContent
        {
            get { return _previewContent; }
            set
            {
                if (value != _previewContent)
                {
                    _previewContent = value;
                    NotifyPropertyChanged("PreviewContent");
                }
            }
        }

        private MailFolderViewModel _currentFolder;
        
        public MailFolderViewModel CurrentFolder
        {
            get { return _currentFolder; }
            set
            {
                if (value != _currentFolder)
                {
                    _currentFolder = value;
                    NotifyPropertyChanged("CurrentFolder");
                }
            }
        }

        private bool _isLoading;
        
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (value != _isLoading)
                {
                    _isLoading = value;
                    NotifyPropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// Only code in the same assembly can replace this list, and replacing it raises no
        /// notification.
        /// </summary>
        public IncrementalLoadingList<MessageGridItemViewModel> CurrentItems
        {
          get;
          internal set;
        }

        /// <summary>
        /// The commands are plain properties with no notification, so the view sees only the
        /// command objects present when it binds.
        /// </summary>
        public ICommand CancelCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand SelectAllCommand { get; set; }
        public ICommand SelectCommand { get; set; }
        public ICommand SortSelectCommand { get; set; }
        public ICommand SortDirectionSelectCommand { get; set; }
        public ICommand StopCommand { get; set; }

        #endregion
    }
}
