/*
 * Implements the main viewer's menu commands: licence-gated and admin-gated forms (KFI editor,
 * upload, routing, import/export, configuration manager, dictionary, licensing, barcode printing),
 * batch restore and save, user guide and web page launches, logging control, support bundle
 * creation, thumbnail docking and OCR-based page rotation. The methods share the presenter's
 * `_appContext`, `_job`, `ViewModel` and logger. Most form launchers follow the same order: check
 * the licence or ask for WorkstationAdmin access, show the form, then call
 * UpdateUserSessionProperties so the logout and menu flags match the session. Dialogs that can
 * change KFI settings are wrapped between SnapshotInUseKfis and PublishInUseKfiChanges so that
 * edits reach the KFIs already in use.
 */
using PriraTor.Barcodes;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Images;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Logging;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Core.Support;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.IO.Windows;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Serialisation;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Licensing.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Desktop.Support;
using PriraTor.Desktop.Support.UI.Wpf.LogPresenter;
using PriraTor.Desktop.Support.UI.Wpf.CreatePackage;
using PriraTor.Desktop.Uploads.UI;
using PriraTor.Desktop.UI.Model.ViewModels;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Environment.Windows;
using PriraTor.Images.Enhancements;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.IO;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Routing;
using PriraTor.Routing.Dispatchers;
using PriraTor.Routing.Jobs.Outputs;
using PriraTor.Routing.Notifications;
using PriraTor.Uploads;
using PriraTor.Uploads.Notifications;
using PriraTor.Xml;
using PriraTor.Server.Web.Client;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using NodaTime;
using MediatR;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ItemProgress = PriraTor.Core.Abstractions.Progress.ItemProgress;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
        IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager,
        IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, PriraTor.Desktop.Common.IColourAndBrightnessListener
    {
        /// <returns>The reference-holder for the IOutputTarget for importing the batch, or <see langword="null"/> if not applicable</returns>
        private IOutputTarget GetActiveDocumentOutputManagerOrNull()
        {
            // If there is no active document, or its extended properties are not
            // DocumentExtendedProperties, there is no output manager to find.
            var document = GetActiveDocumentOrNull();
            if (document?.ExtendedProperties is not DocumentExtendedProperties documentExtendedProperties)
            {
                return null;
            }

            // Takes the first output state whose Completed flag is false. For states [A done, B
            // pending, C pending], B's Guid is used. A null OutputStates list, or one where every
            // state is complete, gives null.
            var incompleteState = documentExtendedProperties.OutputStates?.FirstOrDefault(i => !i.Completed);
            // The pending state's Guid is the key into DocumentOutputManagers. A Guid with no
            // entry gives whatever ValueOrDefault returns for a missing key.
            return incompleteState == null
                ? null
                : documentExtendedProperties.DocumentOutputManagers.ValueOrDefault(incompleteState.Guid);
        }

        /// <returns>The existing <see cref="KfiContext"/>, or <see langword="null"/> if no KFI has been loaded</returns>
        private KfiContext GetActiveDocumentKfiContextOrNull()
        {
            // A KFI context exists only when the pending output target is an OutputToKfiTarget
            // with a non-null State. Any other target type, or no target, gives null.
            var outputTarget = GetActiveDocumentOutputManagerOrNull();
            return outputTarget is OutputToKfiTarget outputToKfiTarget
                ? outputToKfiTarget.State?.KfiContext
                : null;
        }


        public void ShowKfiForm()
        {
            // The KFI editor opens only when the product is licensed. Otherwise the method does
            // nothing.
            if (_appViewManager.ProductIsLicensed())
            {
                var activeKfiContext = GetActiveDocumentKfiContextOrNull();
                // Built from the current job's KFI sessions (null when no job is loaded) and the
                // active document's KFI context, so changes made in the editor can be carried to
                // these.
                var kfiSettingsChangePropagator = new KfiSettingsChangePropagator(
                    _appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, _job?.KfiSessions, activeKfiContext);
                var viewerDocument = KfiEditorUtil.GetActiveViewerDocumentInfoOrNull(this, activeKfiContext);
                // The snapshot must be taken before the editor opens. PublishInUseKfiChanges
                // afterwards compares against it, so moving or dropping this call would change
                // what gets published.
                kfiSettingsChangePropagator.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
                // Opens the editor page of the KFI forms at index 0, passing the viewer document
                // found above, which may be null.
                KfiEditorUtil.ShowKfiForm(
                    KfiForms.Editor, 0, _appContext, viewerDocument, ItemProgressFactory, ViewWin32Window, _eventNotifier,
                    _memoryServices, _logger);
                // Re-reads the session after the editor returns, so logout availability and menu
                // visibility reflect the session as it is now.
                UpdateUserSessionProperties();
                // Runs after the editor has closed, pushing any edits to in-use KFI configurations
                // out to the sessions and context given to the propagator.
                kfiSettingsChangePropagator.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
            }
        }

        public void ShowUploadForm()
        {
            if (_appViewManager.ProductIsLicensed())
            {
                // The two leading empty strings and the two false flags are passed as fixed
                // values. Only the batch-loaded state varies between calls.
                UploadUIUtil.RunUploadForm(
                    string.Empty, string.Empty, ViewModel.BatchIsLoaded, false, false, _appContext,
                    ViewWin32Window, _eventNotifier, _memoryServices, _logger);
                UpdateUserSessionProperties();
            }
        }

        public void ShowRoutingForm()
        {
            if (_appViewManager.ProductIsLicensed())
            {
                // Both flags are false here, unlike RunRouting, which opens the same form with
                // both set to true.
                RoutingUIUtil.ShowRoutingForm(false, false, _appContext, ViewWin32Window, _routeTimeoutMonitor, _mediator, _eventNotifier, _logger);
                UpdateUserSessionProperties();
            }
        }

        public async Task RestoreBatch(PrimaryItemContextStorageModel job_context_storage_model)
        {
            // A fresh job context is built and fully populated before it replaces `_job`. If
            // resolution or deserialisation throws, the previously loaded job stays in place.
            var job = CreateJobContext();

            // The stored job is matched to a configuration by both its Name and Uid.
            job.JobConfiguration = _appContext.AppConfig.Jobs.ItemOrNullByNamedReference(
                new NamedObjectReference<JobConfiguration>
                {
                    Name = job_context_storage_model.JobContext.Name,
                    Uid = job_context_storage_model.JobContext.Uid
                });
            // Fills the new job from the storage model, using BatchRepository to resolve the
            // stored batch.
            JobContextStorageModelSerialiser.Deserialise(job_context_storage_model, job, BatchRepository);
            // `_job` is assigned before OnJobRestore and BatchChanged run, so code reached from
            // those calls sees the restored job.
            _job = job;

            job.OnJobRestore();
            // Refreshes the viewer for the restored batch before focus is set on the main image.
            await BatchChanged(job.BatchContext.Batch);

            FocusOnMainImageIfDocumentLoadedWithoutKfi();
        }

        /// <summary>
        /// Delegates to the current job. It assumes a job has been loaded or restored, because
        /// `_job` is dereferenced directly.
        /// </summary>
        public void SaveBatch() => _job.SaveBatch();

        private void RunUpload()
        {
            if (_appViewManager.ProductIsLicensed())
            {
                // Uploading from here is refused while documents are shown. The user gets a
                // warning and nothing else happens.
                if (ViewModel.BatchIsLoaded)
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Functionality only available when viewer is not displaying documents",
                        ApplicationInstance.ApplicationInfo.ApplicationName);
                }
                else
                {
                    // Opened with the ButtonsCommandMenu dialog parent. When the form returns, the
                    // session flags are refreshed and the job buttons may be shown again.
                    UploadUIUtil.ShowUploadForm(ThreadedDialogParent.ButtonsCommandMenu,
                        _appContext, ViewWin32Window, false, false, _eventNotifier, _memoryServices, _logger);
                    UpdateUserSessionProperties();

                    // The job buttons are restored only if the view model allows them.
                    if (ViewModel.CanShowJobButtons)
                    {
                        _appViewManager.ShowJobButtons();
                    }
                }
            }
        }

        private void RunRouting()
        {
            if (_appViewManager.ProductIsLicensed())
            {
                // Both flags are true here, unlike ShowRoutingForm. The session refresh and
                // job-button handling that follow match RunUpload.
                RoutingUIUtil.ShowRoutingForm(true, true, _appContext, ViewWin32Window, _routeTimeoutMonitor, _mediator, _eventNotifier, _logger);
                UpdateUserSessionProperties();

                if (ViewModel.CanShowJobButtons)
                {
                    _appViewManager.ShowJobButtons();
                }
            }
        }

        private Task<bool> KeepBatch()
        {
            // If the job reports that it kept the batch, the view's batch-disposed handling runs
            // through the IJobViewManager member and its result is returned. Otherwise the task
            // completes with false without touching the view.
            return _job.KeepBatch()
                ? ((IJobViewManager)this).BatchDisposedAsync()
                : Task.FromResult(false);
        }

        public void ShowImportExportForm(bool exporting)
        {
            // The dialog opens only after the user is granted WorkstationAdmin access. The granted
            // access value itself is discarded.
            if (UserSession.Instance.ApplyForAccess(
                    PriraTor.Desktop.Common.Identity.AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out var _, _logger))
            {
                var activeKfiContext = GetActiveDocumentKfiContextOrNull();
                var kfiSettingsChangePropagator = new KfiSettingsChangePropagator(
                    _appContext.Integrations.Connectors, _appContext.DependencyGraphManager, _logger, _job?.KfiSessions, activeKfiContext);
                // The same snapshot/publish bracket as the KFI editor, so KFI settings changed by
                // an import are passed on to the KFIs in use.
                kfiSettingsChangePropagator.SnapshotInUseKfis(_appContext.AppConfig.Kfis);
                // `using` disposes the form when the method ends, after the dialog has returned
                // and changes have been published.
                using var importExportForm = new ImportExport_Form(_appContext, _applicationInfo, _logger);
                importExportForm.ShowImportExportDialog(ViewWin32Window, exporting);
                kfiSettingsChangePropagator.PublishInUseKfiChanges(_appContext.AppConfig.Kfis);
            }
        }

        private void ShowConfigManager()
        {
            if (UserSession.Instance.ApplyForAccess(
                    PriraTor.Desktop.Common.Identity.AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out var _, _logger))
            {
                // Each config manager window reserves a numbered slot. The number becomes part of
                // the settings key, so position 2 restores from "ConfigOverview2" and separate
                // windows keep separate last positions. The reservation is handed to the presenter
                // together with the window.
                var positionReservation = _configManagerPositionReservations.ReservePosition();
                var presenter = new ConfigManagerPresenter(
                    new WindowPositionFromSettings(
                        _appContext.ConfigFile, ViewWin32Window.Handle, _logger, WindowStartPositions.RestoreLastPosition,
                        $"ConfigOverview{positionReservation.Position}"),
                    ApplicationInstance.ApplicationInfo, _appContext, positionReservation, _logger);
                presenter.Show();
            }
        }

        public void ShowDictionaryManagementForm()
        {
            // Failures opening or running the dictionary manager are logged only. Nothing is shown
            // to the user.
            try
            {
                using DictionaryManagement_Form dictionaryManagementForm = new DictionaryManagement_Form(_appContext, _logger);
                dictionaryManagementForm.ShowDictionaryManager(SpellChecker.Instance, ViewWin32Window);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        public void ShowLicensingForm()
        {
            try
            {
                // Records, before the dialog, whether a valid concurrent licence is currently
                // held. This decides later whether it must be released.
                var releaseConcurrentApp = _appContext.License.IsConcurrent && _appContext.License.IsValid;
                try
                {
                    // A missing AppConfig skips the dialog, as does refused WorkstationAdmin
                    // access. The steps after this inner try run either way.
                    if (_appContext.AppConfig != null && UserSession.Instance.ApplyForAccess(
                            PriraTor.Desktop.Common.Identity.AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out var _, _logger))
                    {
                        using var licensingForm = new Licensing_Form(_appContext, _logger);
                        licensingForm.ShowLicensingDialog(ViewWin32Window);
                    }
                }
                catch (Exception ex)
                {
                    // Catching here means a failing licensing dialog still leads to the session
                    // refresh, the licence release check and module enabling below.
                    _logger.LogError("{ex}", ex);
                }


                UpdateUserSessionProperties();
                // The non-short-circuit `&` evaluates both sides but gives the same result as
                // `&&`. Example: a valid concurrent licence before the dialog and a non-concurrent
                // one after gives true & true, so the concurrent seat is released. If the licence
                // is still concurrent, nothing is released.
                if (!_appContext.License.IsConcurrent & releaseConcurrentApp)
                {
                    _appContext.ConcurrentLicense.ReleaseLicense();
                }

                // Re-applies which modules are enabled, based on the licence as it stands after
                // the dialog.
                EnableLicensedModules();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Called after each form launcher in this class. It only copies values from UserSession
        /// into the view model.
        /// </summary>
        public void UpdateUserSessionProperties()
        {
            // check whether the user can log out
            ViewModel.UserCanLogOut = UserSession.Instance.CanLogOut;

            // in kiosk mode, hide the menus unless the user has kiosk access
            ViewModel.MenusVisible = !ViewModel.IsEmbeddedKiosk || UserSession.Instance.AccessAllowed(AccessTypes.KioskAdmin);
        }

        #region Commands

        private void LaunchOtherAppliction()
        {
            // An unset OtherAppPath becomes an empty path rather than null.
            var filePath = _appContext.AppConfig.OtherAppPath?.Value ?? string.Empty;
            if (FileSystemUtil.IsInSYSWOW64Path(filePath))
            {
                // For a path inside the SysWOW64 folder, only the file name is kept, so the launch
                // does not use that folder path.
                filePath = System.IO.Path.GetFileName(filePath);
            }

            // Receives the previous redirection state from the disable call. The revert in the
            // finally block needs that value.
            var hadWow64Value = System.IntPtr.Zero;
            try
            {
                // File system redirection is turned off only around the launch.
                WindowsEnvironment.Wow64DisableWow64FsRedirection(ref hadWow64Value);
                WindowsProcessUIUtil.LaunchPath(filePath, _logger);
            }
            finally
            {
                // The finally block restores redirection even if the launch throws.
                WindowsEnvironment.Wow64RevertWow64FsRedirection(hadWow64Value);
            }
        }

        private void LaunchLicenseAgreement()
        {
            // A local PDF in the documentation folder is wrapped in a file URI, so LaunchUserGuide
            // checks that it exists before opening it.
            LaunchUserGuide(new Uri(PathUtil.Combine(
                ApplicationInstance.ApplicationFolders.DocumentationFolder, "PriraTor Licensing.pdf")));
        }

        private void LaunchShortcutKeysGuide()
        {
            LaunchUserGuide(new Uri(PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder,
                "PriraTor Keyboard Shortcuts.pdf")));
        }

        private void LaunchProUserGuide()
        {
            // Online guides are opened by appending a section path to `_documentationBaseUrl`. The
            // URL is not checked for existence.
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/pro", _logger);
        }

        private void LaunchKfiUserGuide()
        {
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/kfi", _logger);
        }

        private void LaunchUploadUserGuide()
        {
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/upload", _logger);
        }

        private void LaunchServerUserGuide()
        {
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/routing", _logger);
        }

        private void LaunchCustomUserGuide()
        {
            var path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder,
                "PriraTor Custom User Guide.pdf");
            // If the spaced file name is missing, the underscore spelling is tried instead. If
            // neither exists, LaunchUserGuide shows a warning.
            if (!File.Exists(path))
            {
                path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.DocumentationFolder, "PriraTor_Custom_User_Guide.pdf");
            }

            LaunchUserGuide(new Uri(path));
        }

        private void LaunchLineItemsUserGuide()
        {
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/line-items", _logger);
        }
        
        private void LaunchHowToArticles()
        {
            WindowsProcessUIUtil.LaunchPath(_documentationBaseUrl + "/how-to-articles", _logger);
        }

        private void LaunchUserGuide(Uri guide_path)
        {
            // Non-file URIs are opened by their absolute URI. File URIs are opened only if the
            // local file exists; otherwise a warning names the URI.
            if (!guide_path.IsFile)
            {
                WindowsProcessUIUtil.LaunchPath(guide_path.AbsoluteUri, _logger);
            }
            else if (File.Exists(guide_path.LocalPath))
            {
                WindowsProcessUIUtil.LaunchPath(guide_path.LocalPath, _logger);
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(
                    $"Error: Unable to locate '{guide_path}'",
                    ApplicationInstance.ApplicationInfo.ApplicationName);
            }
        }

        private void LaunchDownloads()
        {
            // These help links open fixed web addresses through the same launcher as the user
            // guides.
            WindowsProcessUIUtil.LaunchPath("https://www.vendor.example/downloads/", _logger);
        }

        private void LaunchFAQs()
        {
            WindowsProcessUIUtil.LaunchPath("https://docs.vendor.example/ekb/", _logger);
        }

        private void LaunchRemoteAssistanceInfo()
        {
            WindowsProcessUIUtil.LaunchPath("https://www.vendor.example/support/remote-assistance", _logger);
        }

        private void StartLogging()
        {
            try
            {
                // Enables both the "File" and "Screen" loggers. If enabling fails, the error is
                // logged and shown in a message box.
                OILogController.Instance.SetLoggerEnabled("File", true);
                OILogController.Instance.SetLoggerEnabled("Screen", true);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Error starting logging: " + ex.Message,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void ExploreLogs()
        {
            try
            {
                // Get the log folder name, and go to that folder if we can
                var logFolder = System.IO.Path.GetDirectoryName(ApplicationInstance.LogFilePath);

                // Opens the folder containing the log file in Explorer. Any exception is logged
                // and shown to the user.
                new LaunchExplorer(_logger).OpenPath(logFolder);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Error opening the Log folder in Explorer: " + ex.Message,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void CreateSupportBundle()
        {
            try
            {
                // The batch-aware bundle is built only when a batch is loaded and job commands are
                // allowed. Otherwise only environment, configuration, logs, licence and config
                // files are bundled.
                if (ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands)
                {
                    CreatSupportBundleWithBatch();
                }
                else
                {
                    CreateBasicSupportBundle();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Failed to create support bundle: " + ex.Message,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceNameWithSpace, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void CreateBasicSupportBundle()
        {
            // The current on/off states of the screen and file loggers are recorded in the
            // environment section of the report.
            var logScreenEnabled = OILogController.Instance.GetLoggerEnabled("Screen");
            var logFileEnabled = OILogController.Instance.GetLoggerEnabled("File");

            // The same DescriptionReportSection instance goes into the report and to the package
            // presenter, so whatever the presenter stores in it appears in the report.
            var descriptionSection = new DescriptionReportSection();
            List<IBundleReportSection> bundleReportSections =
            [
                new EnvironmentReportSection(ApplicationInstance.ApplicationInfo, logScreenEnabled, logFileEnabled),
                descriptionSection,
                new CommonConfigReportSection(_appContext.AppConfig, _appContext.CommonDataFolder)
            ];

            var resources = new List<ISupportBundleResource>
            {
                new SupportBundleReportResource(new SupportBundleReport(bundleReportSections)),
                new SupportBundleLogsResource(OILogController.Instance, _logger)
            };
            // The licence and config files are added only when their paths are non-empty. The
            // batch version of the bundle repeats this rule.
            if (!string.IsNullOrEmpty(_appContext.License.FilePath))
            {
                resources.Add(new SupportBundleFileResource(_appContext.License.FilePath, "license", _logger));
            }

            if (!string.IsNullOrEmpty(_appContext.ConfigFile.FilePath))
            {
                resources.Add(new SupportBundleFileResource(_appContext.ConfigFile.FilePath, "config", _logger));
            }

            var bundle = new SupportZipBundle(resources, _logger);
            // NullIncludeBatchHandler is passed because this bundle has no batch to include.
            var createPackagePresenter = new CreatePackagePresenter(
                new WindowPositionFromSettings(
                    _appContext.ConfigFile, ViewWin32Window.Handle, _logger, WindowStartPositions.RestoreLastPosition),
                _appContext.AppConfig, bundle, descriptionSection, new NullIncludeBatchHandler(), _logger);
            createPackagePresenter.ShowDialog();
        }

        private void CreatSupportBundleWithBatch()
        {
            var descriptionSection = new DescriptionReportSection();
            // The currently viewed page index is mapped to its page and document. The page's image
            // details feed the image section of the report.
            var pageIndex = ViewModel.ViewedPageIndex;
            var pageMapping = _job.BatchContext.Batch.LookupPage(pageIndex);
            var pageImageInfo = ImageInfoQuery.GetImageInfo(pageMapping.Page.PageReference, _logger);

            var jobConfig = _job.JobConfiguration;
            // The upload configuration and the document's KFI context are resolved only when the
            // job has a KFI. Otherwise the job section records "(none)" for both.
            var kfiConfig = JobQueries.GetKfiForJob(_appContext.AppConfig, jobConfig);
            KfiContext kfiContext = null;
            UploadConfiguration uploadConfig = null;

            if (kfiConfig != null)
            {
                kfiContext = KfiContextQuery.GetDocumentKfiContextOrNull(pageMapping.Document);
                uploadConfig = JobQueries.GetUploadFromJobAndKfi(
                    _appContext.AppConfig, jobConfig, _appContext.AppConfig.Uploads, kfiConfig);
            }

            var logScreenEnabled = OILogController.Instance.GetLoggerEnabled("Screen");
            var logFileEnabled = OILogController.Instance.GetLoggerEnabled("File");

            List<IBundleReportSection> bundleReportSections =
            [
                new EnvironmentReportSection(ApplicationInstance.ApplicationInfo, logScreenEnabled, logFileEnabled),
                descriptionSection,
                new CommonConfigReportSection(_appContext.AppConfig, _appContext.CommonDataFolder),
                new ImageReportSection(
                    _job.BatchContext.Batch.PrimaryInputDocument?.SourceFile?.SourceDetails?.SourceLocation,
                    pageImageInfo, pageIndex, _job.BatchContext.Batch.PageCount(), _job.BatchContext.Batch.InitialSource),
                new JobReportSection(jobConfig, kfiConfig?.Name ?? "(none)", uploadConfig?.Name ?? "(none)")
            ];
            // KFI and upload sections are appended only when those configurations were found,
            // after the five fixed sections.
            if (kfiConfig != null)
            {
                bundleReportSections.Add(
                    new KfiReportSection(kfiConfig, kfiConfig.GetTemplatePath(_appContext), kfiContext));
            }

            if (uploadConfig != null)
            {
                bundleReportSections.Add(new UploadReportSection(uploadConfig, jobConfig, kfiConfig));
            }

            // One handler instance is shared by the batch folder resource and the package
            // presenter, so the presenter's choice about including the batch reaches that
            // resource.
            var includeBatchHandler = new IncludeBatchHandler();

            var resources = new List<ISupportBundleResource>
            {
                new SupportBundleReportResource(new SupportBundleReport(bundleReportSections)),
                new SupportBundleLogsResource(OILogController.Instance, _logger),
                new SupportBundleBatchAsTiffResource(_job, _logger),
                new SupportBundleBatchFolderResource(
                    includeBatchHandler, _batchRepository.LocalBatchFolder(_documentBatch.Guid), _logger)
            };
            if (!string.IsNullOrEmpty(_appContext.License.FilePath))
            {
                resources.Add(new SupportBundleFileResource(_appContext.License.FilePath, "license", _logger));
            }

            if (!string.IsNullOrEmpty(_appContext.ConfigFile.FilePath))
            {
                resources.Add(new SupportBundleFileResource(_appContext.ConfigFile.FilePath, "config", _logger));
            }

            var bundle = new SupportZipBundle(resources, _logger);
            var createPackagePresenter = new CreatePackagePresenter(
                new WindowPositionFromSettings(
                    _appContext.ConfigFile, ViewWin32Window.Handle, _logger, WindowStartPositions.RestoreLastPosition),
                _appContext.AppConfig, bundle, descriptionSection, includeBatchHandler, _logger);
            createPackagePresenter.ShowDialog();
        }

        public void ShowBarcodePrinterDialog()
        {
            try
            {
                // Placeholders are resolved through the current job's replacer, extended with a
                // page-count handler fed from the viewer's PageCount.
                var activeJob = SettingsUtil.CurrentJob(_appContext);
                var placeholderReplacer = activeJob.JobPlaceholderReplacer(_appContext, _logger)
                    .RegisterHandler(new DocumentPageCountPlaceholderHandler(pageCountNumber: ViewModel.PageCount));

                using var printingForm = new BarcodePrinting_Form(_appContext, _logger);
                var barcodesWerePrinted = false;
                // These values are passed by ref for the form to update. Their values after the
                // call are not read again here.
                var defaultDestinationDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPictures);
                var printWindowLocation = new System.Drawing.Point(0, 0);
                printingForm.ShowBarcodePrintingFormForAnnotation(
                    this.ViewWin32Window, placeholderReplacer,
                    ref barcodesWerePrinted, ref defaultDestinationDirectory, ref printWindowLocation);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void ShowWindowsPrintDialog()
        {
            new System.Windows.Controls.PrintDialog().ShowDialog();
        }
        
        private void SetThumbnailPanelDock(ThumbnailPanelDock new_value)
        {
            ViewModel.ThumbnailPanelDock = new_value;
            // Left and Right docks lay thumbnails out vertically. Top, Bottom and any other value
            // lay them out horizontally.
            switch (new_value)
            {
                case ThumbnailPanelDock.Left:
                case ThumbnailPanelDock.Right:
                    ThumbnailsPresenter.ViewModel.Direction = ThumbnailDirection.Vertical;
                    break;
                case ThumbnailPanelDock.Bottom:
                case ThumbnailPanelDock.Top:
                default:
                    ThumbnailsPresenter.ViewModel.Direction = ThumbnailDirection.Horizontal;
                    break;
            }
        }

        #endregion

        #region ImageSelectionManager Members 

        private async Task<bool> RotatePagesUsingOcr(TargetPages target_pages)
        {
            var ocrRotateImageOptimiser = new OcrRotateImageOptimiser(_logger, false);
            // `using var` in this async method disposes the factory only after the awaited
            // enhancement has completed.
            using var imageEnhancementFactory = new OcrRotateEnhancementFactory(_logger, ocrRotateImageOptimiser);
            // AlwaysEnhanceCondition makes the OCR rotation apply to every targeted page, with no
            // per-page test.
            ImageEnhancement rotateUsingOcr = new()
            {
                Enhancement = imageEnhancementFactory.Create(),
                Condition = AlwaysEnhanceCondition.Instance
            };

            return await EnhanceTargetPages("Rotate Using OCR", target_pages, rotateUsingOcr);
        }

        private Task<bool> EnhanceTargetPages(string prompt_caption, TargetPages target_pages, params ImageEnhancement[] enhancements)
        {
            // Page indexes are chosen from the target and the caption. A null result skips
            // enhancement and completes with true.
            var pageIndexes = DetermineTargetPageIndexesOrNull(prompt_caption, target_pages);
            return pageIndexes != null ? EnhancePages(pageIndexes, enhancements) : Task.FromResult(true);
        }


        #endregion
    }
}
