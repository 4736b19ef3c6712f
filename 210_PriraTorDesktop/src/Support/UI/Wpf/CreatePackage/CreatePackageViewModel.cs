/*
 * Holds the state the create-package window binds to: title, zip path, description, the batch
 * flags and IsBusy, plus three commands. Every string property is set through SetProperty and
 * every bool through SetValueProperty, both inherited from ObservableObject.
 */
using PriraTor.UI.Wpf.Framework;


namespace PriraTor.Desktop.Support.UI.Wpf.CreatePackage
{
    class CreatePackageViewModel : ObservableObject
    {
        private bool _isBusy = false;

        private string _windowTitle = string.Empty;
        private bool _allowAttachingBatch = false;
        private string _description = string.Empty;
        private bool _includeBatch = false;
        private string _zipPath = string.Empty;
        
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValueProperty(ref _isBusy, value); }
        }

        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        public bool AllowAttachingBatch
        {
            get => _allowAttachingBatch;
            set => SetValueProperty(ref _allowAttachingBatch, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public bool IncludeBatch
        {
            get => _includeBatch;
            set => SetValueProperty(ref _includeBatch, value);
        }

        public string ZipPath
        {
            get => _zipPath;
            set => SetProperty(ref _zipPath, value);
        }

        /// <summary>
        /// These are declared non-null only by the null! initialiser. They stay null until the
        /// presenter assigns all three in OnInitialise.
        /// </summary>
        public IDelegateCommand CreateSupportBundle { get; set; } = null!;
        public IDelegateCommand CancelBundleCreation { get; set; } = null!;
        public IDelegateCommand BrowseZipPath { get; set; } = null!;
    }
}
