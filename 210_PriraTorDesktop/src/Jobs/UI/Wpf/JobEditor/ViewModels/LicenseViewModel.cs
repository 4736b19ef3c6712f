/*
 * Exposes two license flags for binding, IsPro and IsLite, each set independently through
 * SetValueProperty; nothing here stops both from being true or both false.
 */
using PriraTor.UI.Wpf.Framework;


namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels {
    internal class LicenseViewModel : ObservableObject
    {
        private bool _isPro;
        public bool IsPro
        {
            get { return _isPro; }
            set { SetValueProperty(ref _isPro, value, nameof(IsPro)); }
        }
        private bool _isLite;
        public bool IsLite
        {
            get { return _isLite; }
            set { SetValueProperty(ref _isLite, value, nameof(IsLite)); }
        }
    }
}
