/*
 * Holds the bindable state of one job-buttons page: its number, edit mode, background colour
 * choice, the column view models and the header image choices that all columns share. The page
 * presenter fills and updates it; the view model itself only stores the values and reports
 * changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal class JobButtonsPageViewModel : ObservableObject
    {
        private int                                _number;
        private bool                               _editMode;
        private ColourItemViewModel                _selectedColour;
        /// <summary>
        /// Filled by the presenter with a None item first, followed by the manager's colours.
        /// </summary>
        private List<ColourItemViewModel>          _colourPickerColours;
        private bool                               _showSingleColumnHeaderText;
        /// <summary>
        /// Used when exactly one column has a name; the presenter then hides each column's own
        /// header text.
        /// </summary>
        private string                             _singleColumnHeaderText;
        /// <summary>
        /// One list shared by every column: (None), the image files, then Browse.... Columns refer
        /// to entries by Name. The presenter replaces the whole list rather than editing it, and
        /// restores column selections afterwards.
        /// </summary>
        private List<JobButtonsImageOption>        _headerImageList;
        private JobButtonViewModel                 _selectedJobButton;
        /// <summary>
        /// Set from the stored page's column count at load; it is separate from Columns.Count.
        /// </summary>
        private int                                _columnCount;

        public int Number
        {
            get { return _number; }
            set { SetValueProperty(ref _number, value); }
        }

        public bool EditMode
        {
            get { return _editMode; }
            set { SetValueProperty(ref _editMode, value); }
        }

        public ColourItemViewModel SelectedColour
        {
            get { return _selectedColour; }
            set { SetProperty(ref _selectedColour, value); }
        }

        public List<ColourItemViewModel> ColourPickerColours
        {
            get { return _colourPickerColours; }
            set { SetProperty(ref _colourPickerColours, value); }
        }

        public bool ShowSingleColumnHeaderText
        {
            get { return _showSingleColumnHeaderText; }
            set { SetValueProperty(ref _showSingleColumnHeaderText, value); }
        }

        public string SingleColumnHeaderText
        {
            get { return _singleColumnHeaderText; }
            set { SetProperty(ref _singleColumnHeaderText, value); }
        }

        public ObservableCollection<JobButtonsColumnViewModel> Columns { get; }

        public List<JobButtonsImageOption> HeaderImageList
        {
            get { return _headerImageList; }
            set { SetProperty(ref _headerImageList, value); }
        }

        public JobButtonViewModel SelectedJobButton
        {
            get { return _selectedJobButton; }
            set { SetProperty(ref _selectedJobButton, value); }
        }

        public int ColumnCount
        {
            get { return _columnCount; }
            set { SetValueProperty(ref _columnCount, value); }
        }

        public JobButtonsPageViewModel()
        {
            Columns = new ObservableCollection<JobButtonsColumnViewModel>();
            Columns.CollectionChanged += Columns_CollectionChanged;
        }

        #region Commands 
        /// <summary>
        /// Assigned by the presenter, which allows it only while EditMode is true.
        /// </summary>
        public IDelegateCommand ClearPage { get; set; }

        #endregion

        /// <summary>
        /// Adding or removing a column is reported as a change of the Columns property itself.
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(Columns));
        }

    }
}
