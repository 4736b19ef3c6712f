/*
 * Holds the state of an import-folder status display: whether it is visible, whether it updates
 * automatically, and the message and tooltip text it shows. Each setter passes its field, value
 * and a property-naming lambda to the ObservableObject base, using SetValueProperty<T> for the
 * bools and SetProperty for the strings. UpdateStatus is a command slot assigned from outside.
 */
using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal class ImportFolderStatusViewModel : ObservableObject
    {
        #region Fields

        private bool _visible;
        private bool _autoUpdate;
        private string _statusMessage;
        private string _statusTooltip;

        #endregion

        #region Properties

        public bool Visible
        {
            get { return _visible; }
            set { SetValueProperty<bool>(ref _visible, value, () => Visible); }
        }

        public bool AutoUpdate
        {
            get { return _autoUpdate; }
            set { SetValueProperty<bool>(ref _autoUpdate, value, () => AutoUpdate); }
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value, () => StatusMessage);
        }

        public string StatusTooltip
        {
            get => _statusTooltip;
            set => SetProperty(ref _statusTooltip, value, () => StatusTooltip);
        }

        /// <summary>
        /// An auto-property without a setter helper, so assigning a new command does not pass
        /// through the base class the way the other properties do.
        /// </summary>
        public IDelegateCommand UpdateStatus { get; set; }

        #endregion
    }
}
