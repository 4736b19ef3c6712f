using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    /// <summary>
    /// View model for the status 
    /// </summary>
    internal class ImportFolderStatusViewModel : ObservableObject
    {
        /// <summary>
        /// Both texts start empty rather than null so bindings never show a null value.
        /// </summary>
        private string _statusMessage = string.Empty;
        private string _statusTooltip = string.Empty;
        private bool _visible;
        private bool _autoUpdate;

        /// <summary>
        /// Indicates if this control should be hidden from the user
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { SetValueProperty(ref _visible, value, nameof(Visible)); }
        }

        /// <summary>
        /// Only stored and raised here; nothing in this class reacts to it by refreshing the
        /// status.
        /// </summary>
        public bool AutoUpdate
        {
            get { return _autoUpdate; }
            set { SetValueProperty(ref _autoUpdate, value, nameof(AutoUpdate)); }
        }

        /// <summary>
        /// This gets the user to update the import folder status.
        /// </summary>
        public IDelegateCommand UpdateStatus { get; set; }

        public string StatusMessage
        {
            get { return _statusMessage; }
            set { SetProperty(ref _statusMessage, value, nameof(StatusMessage)); }
        }

        public string StatusTooltip
        {
            get { return _statusTooltip; }
            set { SetProperty(ref _statusTooltip, value, nameof(StatusTooltip)); }
        }

    }
}
