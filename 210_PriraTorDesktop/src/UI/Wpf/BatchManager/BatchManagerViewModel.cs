/*
 * View model state for a batch manager window: a busy flag, title, column toggle, selected-batch
 * count, the current item and the list of stored batches, plus four command slots. Each property
 * setter passes its backing field by reference to SetProperty or SetValueProperty with the
 * property's name. The batch list is watched so that any change inside it is reported as a change
 * of StoredBatches itself. Nothing here fills the list or the commands; they start as null until
 * assigned from outside.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using PriraTor.UI.Wpf.Framework;
using PriraTor;
using PriraTor.Primitives;
using System.Timers;
using System.Windows.Controls;
using PriraTor.Desktop.UI.Wpf.Logic;
using PriraTor.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Settings;


namespace PriraTor.Desktop.UI.Wpf.BatchManager
{
    internal class BatchManagerViewModel:ObservableObject
    {
        private bool _isBusy = false;
        private string _windowTitle = string.Empty;
        private bool _showExtendedColumns = false;
        private int _selectedBatchesCount = 0;
 

        public BatchManagerViewModel()
        {

        }

        #region Properties

        public bool IsBusy
        {
            get { return _isBusy; }
            set 
            {
                SetValueProperty<bool>(ref _isBusy, value, "IsBusy");
            }
        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set { SetProperty(ref _windowTitle, value, "WindowTitle"); }
        }

        public bool ShowExtendedColumns
        {
            get { return _showExtendedColumns; }
            set { SetValueProperty<bool>(ref _showExtendedColumns, value, "ShowExtendedColumns"); }
        }

        /// <summary>
        /// Set directly rather than counted from the items' Selected flags, so whoever changes
        /// selection must keep it current.
        /// </summary>
        public int SelectedBatchesCount
        {
            get { return _selectedBatchesCount; }
            set { SetValueProperty<int>(ref _selectedBatchesCount, value, "SelectedBatchesCount"); }
        }

        private StoredBatchViewModel _selectedItem;
        public StoredBatchViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value, "SelectedItem"); }
        }

        private ObservableCollection<StoredBatchViewModel> _storedBatches;
        public ObservableCollection<StoredBatchViewModel> StoredBatches
        {
            get 
            {
                return _storedBatches;
            }
            // The handler is removed from the old collection before the swap and added to the new
            // one after it, so an old list no longer raises notifications here and the same list
            // is never subscribed twice; a null value leaves nothing subscribed.
            set
            {
                if (_storedBatches != null)
                {
                    _storedBatches.CollectionChanged -= StoredBatches_CollectionChanged;
                }

                SetProperty(ref _storedBatches, value, "StoredBatches");
                
                if (_storedBatches != null)
                {
                    _storedBatches.CollectionChanged += StoredBatches_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Turns an add, remove or move inside the list into a StoredBatches property change, so
        /// bindings on the whole list re-evaluate.
        /// </summary>
        private void StoredBatches_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("StoredBatches");
        }

        /// <summary>
        /// These command properties have public setters and are not assigned in this class, so they
        /// stay null until set from outside.
        /// </summary>
        public ICommand Close
        {
            get;
            set;
        }

        public ICommand UpdateSelectedBatchesCount
        {
            get;
            set;
        }

        public ICommand Delete
        {
            get;
            set;
        }

        public ICommand Open
        {
            get;
            set;
        }

        #endregion


    }
}
