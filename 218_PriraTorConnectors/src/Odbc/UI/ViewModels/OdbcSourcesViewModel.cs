/*
 * Bindable state for the ODBC data source picker: the row collection, the selected name, the busy
 * flag and the commands the presenter assigns.
 */
using System.Collections.ObjectModel;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Odbc.UI.ViewModels
{
    internal class OdbcSourcesViewModel :
        ObservableObject
    {
        private bool _isBusy;
        private string _selectedDataSourceName;

        /// <summary>
        /// The collection is created once and never replaced; the presenter clears and refills it
        /// in place.
        /// </summary>
        public OdbcSourcesViewModel()
        {
            DataSources = new ObservableCollection<OdbcSourceViewModel>();
            // Every add, remove or clear also raises a change for DataSources itself, so bindings
            // on that property refresh.
            DataSources.CollectionChanged += DataSources_CollectionChanged;
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Not tied to any row; it holds whatever name the caller passed or the view selected, even
        /// when no listed row matches.
        /// </summary>
        public string SelectedDataSourceName
        {
            get => _selectedDataSourceName;
            set => SetProperty(ref _selectedDataSourceName, value);
        }

        public ObservableCollection<OdbcSourceViewModel> DataSources { get; }

        // Bound Commands
        public IDelegateCommand ShowOdbcAdmin { get; set; }

        public IDelegateCommand RefreshList { get; set; }

        public IDelegateCommand DataGridCellClick { get; set; }

        public IDelegateCommand SelectCurrentItem { get; set; }

        public IDelegateCommand Cancel { get; set; }

        /// <summary>
        /// Because the OdbcSourceViewModel is a child of OdbcSourcesViewModel, we need to propagate
        /// collection changed notifications.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataSources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => NotifyPropertyChanged(nameof(DataSources));
    }
}
