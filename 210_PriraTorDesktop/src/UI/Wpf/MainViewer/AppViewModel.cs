/*
 * Holds bindable state for the main window: the current view, whether a scanner is selected and
 * its name, plus a settable command. Each setter passes its backing field by reference and the
 * property's name to an ObservableObject helper.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal class AppViewModel : ObservableObject
    {
        private ApplicationViews _currentView;
        private bool _scannerSelected;
        /// <summary>
        /// Starts as an empty string rather than null, so bindings read an empty name until
        /// something assigns it.
        /// </summary>
        private string _scannerName = string.Empty;

        /// <summary>
        /// Defaults to Main, the zero value of the enum, until something assigns it.
        /// </summary>
        public ApplicationViews CurrentView
        {
            get { return _currentView; }
            set { SetValueProperty(ref _currentView, value, nameof(CurrentView)); }
        }

        public bool ScannerSelected
        {
            get { return _scannerSelected; }
            set
            {
                SetValueProperty(ref _scannerSelected, value, nameof(ScannerSelected));
            }
        }

        public string ScannerName
        {
            get { return _scannerName; }
            set { SetProperty(ref _scannerName, value, nameof(ScannerName)); }
        }

        public IDelegateCommand IncrementKeystrokes { get; set; }
    }
}
