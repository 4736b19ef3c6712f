/*
 * Holds app-wide view state (the current view, whether a scanner is selected and the scanner's
 * name) and a command. Each property setter passes its backing field, the new value and a lambda
 * naming the property to the ObservableObject base: value types go through SetValueProperty<T> and
 * the string goes through SetProperty.
 */
using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal class AppViewModel : ObservableObject
    {
        #region Fields

        private ApplicationViews _currentView;
        private bool _scannerSelected;
        private string _scannerName;

        #endregion

        #region Properties

        public ApplicationViews CurrentView
        {
            get { return _currentView; }
            set { SetValueProperty<ApplicationViews>(ref _currentView, value, () => CurrentView); }
        }

        public bool ScannerSelected
        {
            get { return _scannerSelected; }
            set { SetValueProperty<bool>(ref _scannerSelected, value, () => ScannerSelected); }
        }

        public string ScannerName
        {
            get => _scannerName;
            set => SetProperty(ref _scannerName, value, () => ScannerName);
        }

        /// <summary>
        /// A plain auto-property, so replacing the command bypasses the base-class setter helpers
        /// that the other properties use.
        /// </summary>
        public IDelegateCommand IncrementKeystrokes { get; set; }

        #endregion
    }
}
