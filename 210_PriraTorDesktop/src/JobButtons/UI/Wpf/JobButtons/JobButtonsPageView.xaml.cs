/*
 * Holds the job-button page's view, its bindable state and the event data used when a page is
 * selected. The page view model is filled by the page presenter and bound by the view, whose
 * code-behind only loads its XAML. Columns is created once; any add, remove or replace in it also
 * raises a change notification for the Columns property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework;


namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
    /// <summary>
    /// Names the selected page number and whether that page was in edit mode at the time.
    /// </summary>
    internal class JobButtonsPageSelectedEventArgs : EventArgs
    {
        public int PageNumber { get; }

        public bool IsEditMode { get; }

        public JobButtonsPageSelectedEventArgs(int page_number, bool is_edit_mode)
        {
            PageNumber = page_number;
            IsEditMode = is_edit_mode;
        }
    }

    /// <summary>
    /// Interaction logic for JobButtonsPageView.xaml
    /// </summary>
    internal partial class JobButtonsPageView
    {
        public JobButtonsPageView()
        {
            InitializeComponent();
        }
    }

    internal class JobButtonsPageViewModel : ObservableObject
    {
        private int _number;
        private bool _editMode;
        private ColourItemViewModel _selectedColour = ColourItemViewModel.None;
        private List<ColourItemViewModel> _colourPickerColours = new List<ColourItemViewModel>();
        private bool _showSingleColumnHeaderText;
        private string _singleColumnHeaderText = string.Empty;
        /// <summary>
        /// The presenter replaces this whole list on refresh and then restores each column's
        /// selected name, because bound selectors lose their selection when the list changes.
        /// </summary>
        private List<JobButtonsImageOption> _headerImageList = new List<JobButtonsImageOption>();
        private JobButtonViewModel _selectedJobButton;
        /// <summary>
        /// Set from the stored page when the presenter builds the view model; changes to Columns do
        /// not update it.
        /// </summary>
        private int _columnCount;

        public int Number
        {
            get => _number;
            set => SetValueProperty(ref _number, value);
        }

        public bool EditMode
        {
            get => _editMode;
            set => SetValueProperty(ref _editMode, value);
        }

        public ColourItemViewModel SelectedColour
        {
            get => _selectedColour;
            set => SetProperty(ref _selectedColour, value);
        }

        public List<ColourItemViewModel> ColourPickerColours
        {
            get => _colourPickerColours;
            set => SetProperty(ref _colourPickerColours, value);
        }
        
        public bool ShowSingleColumnHeaderText
        {
            get => _showSingleColumnHeaderText;
            set => SetValueProperty(ref _showSingleColumnHeaderText, value);
        }

        public string SingleColumnHeaderText
        {
            get => _singleColumnHeaderText;
            set => SetProperty(ref _singleColumnHeaderText, value);
        }

        public List<JobButtonsImageOption> HeaderImageList
        {
            get => _headerImageList;
            set => SetProperty(ref _headerImageList, value);
        }
        
        public JobButtonViewModel SelectedJobButton
        {
            get => _selectedJobButton;
            set => SetProperty(ref _selectedJobButton, value);
        }

        public int ColumnCount
        {
            get => _columnCount;
            set => SetValueProperty(ref _columnCount, value);
        }

        public System.Collections.ObjectModel.ObservableCollection<JobButtonsColumnViewModel> Columns { get; }

        public JobButtonsPageViewModel()
        {
            Columns = new();
            Columns.CollectionChanged += Columns_CollectionChanged;
        }

        /// <summary>
        /// Assigned by the presenter after construction, so it stays null until then.
        /// </summary>
        public IDelegateCommand ClearPage { get; set; }

        private void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(Columns));
        }
        
        
    }
}
