/*
 * Drives the create-support-package window. OnInitialise fills a CreatePackageViewModel from the
 * application configuration and the batch handler, and wires the create, cancel and browse
 * commands. Creating a bundle writes the zip, records its path in the configuration, opens
 * Explorer on it and closes the window. IsBusy in the view model is the shared switch: create and
 * browse are enabled only while it is false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Support;
using PriraTor.Desktop.IO.Windows;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.IO;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;


namespace PriraTor.Desktop.Support.UI.Wpf.CreatePackage
{
    class CreatePackagePresenter: PresenterWindow<CreatePackageViewModel, CreatePackageView>
    {
        private readonly ApplicationConfiguration _appConfig;
        private readonly SupportZipBundle _supportBundle;
        private readonly IDescriptionUpdater _descriptionUpdater;
        private readonly IIncludeBatchHandler _includeBatchHandler;
        private readonly ILogger _logger;

        public CreatePackagePresenter(IWindowPositioner window_positioner, ApplicationConfiguration app_config, SupportZipBundle support_bundle, IDescriptionUpdater description_updater, IIncludeBatchHandler include_batch_handler, ILogger logger)
            :base(window_positioner)
        {
            _appConfig = app_config;
            _supportBundle = support_bundle;
            _descriptionUpdater = description_updater;
            _includeBatchHandler = include_batch_handler;
            _logger = logger;
        }

        protected override void OnInitialise()
        {
            var view_model = new CreatePackageViewModel();
            view_model.WindowTitle = ApplicationInstance.ApplicationInfo.ApplicationName + " - Create Support Package";
            // Defaults to the last bundle path saved by CreateSupportBundle; otherwise it uses
            // PriraTor_Support.zip in My Documents.
            view_model.ZipPath = !string.IsNullOrWhiteSpace(_appConfig.LastSupportBundlePath)
                ? _appConfig.LastSupportBundlePath
                : PathUtil.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "PriraTor_Support.zip");
            view_model.AllowAttachingBatch = _includeBatchHandler.AllowsBatchInclusion;
            view_model.IncludeBatch = _includeBatchHandler.IncludeBatch;
            
            view_model.CreateSupportBundle = Register(new DelegateCommand(CreateSupportBundle, () => !ViewModel.IsBusy), "IsBusy");
            // Cancel has no can-execute predicate, so it stays available whatever IsBusy is.
            view_model.CancelBundleCreation = Register(new DelegateCommand(() => View.Close()), "IsBusy");
            view_model.BrowseZipPath = Register(new DelegateCommand(BrowseZipPath, () => !ViewModel.IsBusy), "IsBusy");

            // The can-execute lambdas read ViewModel, not the local view_model, so they rely on
            // this assignment.
            ViewModel = view_model;
        }

        protected override void OnAttachViewEvents()
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
        }

        protected override void OnAttachViewModelEvents()
        {
            
        }

        /// <summary>
        /// The steps run in order: validate the path, pass on the description and batch choice,
        /// create the zip, save its path, reveal it in Explorer, close. Any exception stops at that
        /// point, leaves the window open and shows the message. If Create throws, the saved path is
        /// unchanged.
        /// </summary>
        private void CreateSupportBundle()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ViewModel.ZipPath))
                {
                    throw new ArgumentException("The provided file path is blank", "ZipPath");
                }

                _descriptionUpdater.SetDescription(ViewModel.Description);

                if (_includeBatchHandler.AllowsBatchInclusion)
                {
                    // The user's IncludeBatch choice is written back only when the handler allows
                    // batch inclusion; otherwise it is ignored.
                    _includeBatchHandler.IncludeBatch = ViewModel.IncludeBatch;
                }

                _supportBundle.Create(ViewModel.ZipPath);

                _appConfig.LastSupportBundlePath = new PathSetting(ViewModel.ZipPath);

                new LaunchExplorer(_logger).SelectPath(ViewModel.ZipPath);
                
                View.Close();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Failed to Create Support Bundle: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Seeds the save dialog from the current ZipPath. For example, "C:\Out\a.zip" opens in
        /// "C:\Out" with file name "a.zip". A path with no directory part, such as "C:\", has no
        /// directory name; an existing folder like that becomes the start folder, anything else
        /// falls back to My Documents, and the name defaults to PriraTor_Support.zip.
        /// </summary>
        private void BrowseZipPath()
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = "Zip File|*.zip";
            dlg.DefaultExt = ".zip";

            string dir = Path.GetDirectoryName(ViewModel.ZipPath);
            if (string.IsNullOrWhiteSpace(dir))
            {
                if (!string.IsNullOrWhiteSpace(ViewModel.ZipPath) && Directory.Exists(ViewModel.ZipPath))
                {
                    dlg.InitialDirectory = ViewModel.ZipPath;
                }
                else
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                }

                dlg.FileName = "PriraTor_Support.zip";
            }
            else
            {
                dlg.InitialDirectory = dir;
                dlg.FileName = Path.GetFileName(ViewModel.ZipPath);
            }

            // ShowDialog returns a nullable bool. Only true updates ZipPath, so cancelling keeps
            // the previous path.
            if (dlg.ShowDialog() == true)
            {
                ViewModel.ZipPath = dlg.FileName;
            }
        }
    }
}
