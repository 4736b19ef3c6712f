/*
 * Holds the display and edit state of one column on a job-buttons page, together with the view
 * models of the buttons in that column. The page presenter fills it from the stored page, switches
 * EditMode on and off, and decides ShowHeaderText and ShowHeaderImage. While editing, the header
 * image is chosen by SelectedHeaderImageName, a Name from the page's HeaderImageList.
 * HeaderImagePath holds the stored file path that is saved.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal class JobButtonsColumnViewModel : ObservableObject
    {
        private string _name;
        private bool _showHeaderText;
        private bool _editMode;
        private bool _showHeaderImage;
        private string _headerImagePath;
        /// <summary>
        /// Holds a Name from the page's HeaderImageList, not a path. The presenter sets it to null
        /// outside edit mode and fills it in BeginEdit, then maps it back to a path on save.
        /// </summary>
        private string _selectedHeaderImageName;
        private int _buttonCount;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public bool ShowHeaderText
        {
            get { return _showHeaderText; }
            set { SetValueProperty(ref _showHeaderText, value); }
        }

        public bool EditMode
        {
            get { return _editMode; }
            set { SetValueProperty(ref _editMode, value); }
        }

        public bool ShowHeaderImage
        {
            get { return _showHeaderImage; }
            set { SetValueProperty(ref _showHeaderImage, value); }
        }

        public string HeaderImagePath
        {
            get { return _headerImagePath; }
            set { SetProperty(ref _headerImagePath, value); }
        }

        public string SelectedHeaderImageName
        {
            get { return _selectedHeaderImageName; }
            set { SetProperty(ref _selectedHeaderImageName, value); }
        }

        public int ButtonCount
        {
            get { return _buttonCount; }
            set { SetValueProperty(ref _buttonCount, value); }
        }


        public ObservableCollection<JobButtonViewModel> JobButtons { get; }

        public JobButtonsColumnViewModel()
        {
            JobButtons = new ObservableCollection<JobButtonViewModel>();
            JobButtons.CollectionChanged += JobButtons_CollectionChanged;
        }

        /// <summary>
        /// Any add, remove or reset in JobButtons is reported as a change of the JobButtons
        /// property itself.
        /// </summary>
        private void JobButtons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(JobButtons));
        }

        #region Commands 

        /// <summary>
        /// The page presenter assigns one command per column, bound to this column instance, so a
        /// selection in this column's image list reaches the right column.
        /// </summary>
        public IDelegateCommand HeaderImageSelectionChanged { get; set; }

        #endregion

    }
}
