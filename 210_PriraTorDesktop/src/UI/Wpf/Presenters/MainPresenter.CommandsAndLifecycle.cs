/*
 * Drives the main window's commands and lifecycle: startup and shutdown, reacting to view-model
 * changes, showing the viewed page with its annotations, reordering pages, opening files into a
 * local batch and closing batches. Commands are built by wrapping async work in RunBusyTask, which
 * raises ViewModel.IsBusy, logs and swallows exceptions and returns default; the KFI-protected
 * variant first refuses to run while the KFI panel is shown. A page change flows from a thumbnail
 * through DisplayPage into ViewedPageIndex, then ViewModel_PropertyChanged,
 * OnViewedPageIndexChanged and SetViewedPageImage. Shared state is _documentBatch and _jobContext:
 * with no job context the batch is a local one, deleted from storage when closed. Page moves add a
 * named snapshot before rewriting the page mapping list through UpdateJobBatchOrLocalBatch.
 */
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.AnnotationRedaction;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.IO;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Documents;
using PriraTor.Core.Kfis.Indexing;
using PriraTor.Core.Kfis.Indexing.ClipboardPrinting;
using PriraTor.Core.Kfis.Indexing.Execution;
using PriraTor.Core.Kfis.Indexing.Models;
using PriraTor.Core.Kfis.Indexing.Printing;
using PriraTor.Core.Kfis.Markup;
using PriraTor.Core.Kfis.Models;
using PriraTor.Core.Kfis.Rendering;
using PriraTor.Core.Kfis.Searching;
using PriraTor.Core.Kfis.Searching.Models;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.Indexing.Models;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Utilities;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Documents;
using PriraTor.Drawing;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.Indexing;
using PriraTor.Kfis.Indexing.Execution;
using PriraTor.Kfis.Indexing.Printing;
using PriraTor.Kfis.Markup;
using PriraTor.Kfis.Rendering.ImageXpress;
using PriraTor.Kfis.Searching;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Kfis.ViewManagers.Adapters.Document;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>,
        IActiveDocumentViewManager,
        IJobViewManager,
        IJobProfileViewManager,
        IOdbcImageViewer,
        IKfiUserPrompts,
        IScannerSelectionViewManager,
        IScanViewManager,
        ISearchAndRedactProvider,
        IAnnotationViewer,
        IColourAndBrightnessListener
    {
        /// <summary>
        /// Copies the license's KFI, upload and routing flags onto the view model; called near the
        /// end of ApplicationLoaded.
        /// </summary>
        private void EnableLicensedModules()
        {
            ViewModel.KfiEnabled = _appContext.License.LicensedForKfi;
            ViewModel.UploadEnabled = _appContext.License.LicensedForUpload;
            ViewModel.RoutingEnabled = _appContext.License.LicensedForRouting;
        }

        /// <summary>
        /// Builds a new manager on each call, pairing the view model with the main image control;
        /// the cast requires View to be a MainView and throws InvalidCastException otherwise.
        /// </summary>
        private IViewedImage GetViewedImageManager()
        {
            return new ViewedImageManager(this.ViewModel, ((MainView)View).MainImageXView);
        }

        /// <summary>
        /// Keeps dependent view-model values in step with the property that changed; other property
        /// names are ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MainViewModel.ViewedPageIndex):
                    OnViewedPageIndexChanged();
                    break;
                case nameof(MainViewModel.BatchIsLoaded):
                    // Job buttons appear only when the config enables them and no batch is loaded,
                    // so loading a batch hides them and closing it shows them again.
                    ViewModel.CanShowJobButtons = _appContext.AppConfig.UseJobButtonInterface && !ViewModel.BatchIsLoaded;
                    // Toolbar and page navigation need a loaded batch and a non-kiosk layout; the
                    // same formula is repeated for UseKioskLayout and in ApplicationLoaded, so all
                    // three must change together.
                    ViewModel.AnnotationToolbarVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;
                    ViewModel.PageNavigationVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;
                    break;
                case nameof(MainViewModel.UseKioskLayout):
                    ViewModel.AnnotationToolbarVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;
                    ViewModel.PageNavigationVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;
                    break;
                case nameof(MainViewModel.IsEmbeddedKiosk):
                    // Embedded kiosk mode switches the KFI panel to large buttons.
                    KfiPanelPresenter.ViewModel.UseLargeButtons = ViewModel.IsEmbeddedKiosk;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A negative index, such as -1 when nothing is selected, or a missing batch clears the
        /// viewed image and the annotation flag instead of looking up a page.
        /// </summary>
        private void OnViewedPageIndexChanged()
        {
            if (ViewModel.ViewedPageIndex < 0 || _documentBatch == null)
            {
                ViewModel.ViewedImage = null;
                ViewModel.HasAnnotations = false;
            }
            else
            {
                SetViewedPageImage(ViewModel.ViewedPageIndex);
            }

            if (_documentBatch != null)
            {
                // The index is stored on the current snapshot even when it is negative.
                _documentBatch.CurrentSnapshot.ViewedPageIndex = ViewModel.ViewedPageIndex;

                // When QA is forced by the app config or by the job, each viewed page's Guid is
                // added to VisitedPages; this assumes the batch's extended properties are
                // BatchExtendedProperties.
                if (ViewModel.ViewedPageIndex >= 0 && _jobContext?.BatchContext != null && 
                    (_appContext.AppConfig.ForceQA || _jobContext.Job.ForceQA))
                {
                    (_jobContext.BatchContext.Batch.ExtendedProperties as BatchExtendedProperties).VisitedPages.Add(_documentBatch.LookupPage(ViewModel.ViewedPageIndex).Page.Guid);
                }
            }
        }

        /// <summary>
        /// Maps a batch-wide page index to its document page, loads that page's annotation bytes
        /// and builds the image the view shows.
        /// </summary>
        private void SetViewedPageImage(int batch_page_index)
        {
            BatchToDocumentPageMapping page_batch_mapping = _documentBatch.LookupPage(batch_page_index);

            byte[] annotation_data = OutputPageAnnotationManager.GetAnnotationData(page_batch_mapping.Page, _logger);

            ViewModel.ViewedImage = new ImageViewPage()
            {
                Path = page_batch_mapping.Page.PageReference.Path,
                PageNumber = page_batch_mapping.Page.PageReference.PageNumber,
                AnnotationData = annotation_data
            };

            // Keeps the highlighted thumbnail in step with the viewed page.
            ThumbnailsPresenter.UpdateActiveThumbnail(batch_page_index);

            // A short-lived annotation API instance is created only to test whether the bytes hold
            // any annotations, and is disposed by the using block.
            using (NotateXpress annotation_api = new NotateXpress())
            {
                ViewModel.HasAnnotations = new ByteDataContainsAnnotationsQuery(annotation_api, annotation_data).Query();
            }
        }

        /// <summary>
        /// Helper function to take away the boiler plate of creating a busy task  command
        /// This will execute an asynchronous function as a bust task, settingthe 'IsBusY' property
        /// </summary>
        private IDelegateCommand CreateCommandWithBusy<T>(Func<System.Threading.Tasks.Task<T>> execute, Func<bool> can_execute = null)
        {
            // A null delegate fails when the command is built, not when it is first run.
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new AsyncDelegateCommand(() => this.RunBusyTask(execute), can_execute);
        }

        /// <summary>
        /// Parameterised form: each invocation's command parameter is forwarded to execute, and
        /// can_execute receives the same parameter.
        /// </summary>
        private IDelegateCommand CreateCommandWithBusy<TIn, TOut>(Func<TIn, System.Threading.Tasks.Task<TOut>> execute, Func<TIn, bool> can_execute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new AsyncDelegateCommand<TIn>((TIn p) => this.RunBusyTask(() => execute(p)), can_execute);
        }

        /// <summary>
        /// Same as CreateCommandWithBusy, but the work is refused while KFI indexing is shown;
        /// task_display_name names the refused action in the notification.
        /// </summary>
        private IDelegateCommand CreateCommandWithKfiProtectionAndBusy<T>(Func<System.Threading.Tasks.Task<T>> execute, string task_display_name, Func<bool> can_execute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new AsyncDelegateCommand(() => this.RunKfiProtectionAndBusyTask(execute, task_display_name), can_execute);
        }

        private IDelegateCommand CreateCommandWithKfiProtectionAndBusy<TIn, TOut>(Func<TIn, System.Threading.Tasks.Task<TOut>> execute, string task_display_name, Func<TIn, bool> can_execute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new AsyncDelegateCommand<TIn>((TIn p) => this.RunKfiProtectionAndBusyTask(() => execute(p), task_display_name), can_execute);
        }

        /// <summary>
        /// While the KFI panel is shown, the task is never started: a fading notification appears
        /// and default (false for bool) is returned. Any exception is logged and also yields
        /// default.
        /// </summary>
        private async System.Threading.Tasks.Task<T> RunKfiProtectionAndBusyTask<T>(Func<System.Threading.Tasks.Task<T>> async_task, string task_display_name)
        {
            try
            {
                if (ViewModel.ShowKfiPanel)
                {
                    FadingNotification.ShowDialog($"{task_display_name} is unavailable during KFI indexing", ViewWin32Window, _logger, 2000, 50);
                    return default;
                }
                return await RunBusyTask(async_task);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return default;
            }
        }

        /// <summary>
        /// Marks the view busy during startup; ApplicationLoaded clears the flag as its last step.
        /// </summary>
        public void ApplicationLoading()
        {
            ViewModel.IsBusy = true;
        }

        public void ApplicationLoaded()
        {
            // The null-conditionals let the title be built when the config or its server settings
            // are missing.
            ViewModel.WindowText = new AppWindowTitle(new[] { _appContext.AppConfig?.ServerSettings?.Name, "Viewer" }).Value;

            ViewModel.CanShowJobButtons = _appContext.AppConfig.UseJobButtonInterface && !ViewModel.BatchIsLoaded;
            // Every kiosk mode other than Off uses the kiosk layout, but only Embedded sets
            // IsEmbeddedKiosk, which through PropertyChanged turns on large KFI buttons.
            ViewModel.UseKioskLayout = _appContext.AppConfig.KioskMode != KioskModes.Off;
            ViewModel.IsEmbeddedKiosk = _appContext.AppConfig.KioskMode == KioskModes.Embedded;
            ViewModel.AnnotationToolbarVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;
            ViewModel.PageNavigationVisible = ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout;

            UpdateUserSessionProperties();

            EnableLicensedModules();

            // Adds one user guide entry per documentation item; underscores in the connector name
            // become spaces, so "My_Connector" shows as "User Guide My Connector".
            foreach (var documentation_item in _appContext.Integrations.GetDocumentationItems(_appContext))
            {
                var user_guide = new UserGuide { Text = $"User Guide {documentation_item.ConnectorName.Replace('_', ' ')}", Enabled = true };
                // The can-execute check reads the captured user_guide's Enabled flag each time it
                // is queried.
                user_guide.Command = new DelegateCommand(() =>
                {
                    LaunchUserGuide(documentation_item.DocumentationPath);
                }, () => user_guide.Enabled);

                ViewModel.ConnectorUserGuides.Add(user_guide);
            }
            // Lets the view hide the user guide menu when no connectors supply documentation.
            ViewModel.HasConnectorUserGuides = ViewModel.ConnectorUserGuides.Count > 0;

            AnnotationToolbarPresenter.LoadSettings();
            ThumbnailsPresenter.ViewModel.ThumbnailSize = _appContext.AppConfig.ThumbnailSize;
            SetThumbnailPanelDock(ConvertToThumbnailPanelDock(_appContext.AppConfig.ThumbnailPanelDock));
            // Splash screen, startup flag and busy flag are cleared last, so the UI becomes usable
            // only after settings and thumbnails are configured.
            ViewModel.ShowSplashScreen = false;
            ViewModel.AppStarting = false;
            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Saves the thumbnail dock and size to the config before closing the batch, so they are
        /// stored even if the close is then cancelled.
        /// </summary>
        public async System.Threading.Tasks.Task ApplicationClosing(CancelEventArgs e)
        {
            _appContext.AppConfig.ThumbnailPanelDock = ConvertFromThumbnailPanelDock(ViewModel.ThumbnailPanelDock);
            _appContext.AppConfig.ThumbnailSize = ThumbnailsPresenter.ViewModel.ThumbnailSize;

            AnnotationToolbarPresenter.SaveChanges();

            //if a yes/no/cancel is presented for closing a job
            if ((await CloseBatchAsync(CloseBatchOptions.CommandLineClose)) == ReleaseChoices.Cancel)
            {
                // Setting e.Cancel keeps the application open when the user cancels the batch
                // close or the close fails.
                e.Cancel = true;
                return;
            }
            // Clears the job context once the batch close has gone ahead.
            _jobContext = null;
            try
            {
                // A failure to stop thumbnail rendering is logged only and does not block exit.
                await ThumbnailsPresenter.CancelRenderingAsyncForExit();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Cancel thumbnail rendering failed. Ex={ex}", ex);
            }
        }

        /// <summary>
        /// Mirrors the scanner selection into the view model for bindings.
        /// </summary>
        public void ScannerSelectionChanged(bool scanner_selected, string scanner_name)
        {
            ViewModel.ScannerSelected = scanner_selected;
            ViewModel.ScannerName = scanner_name;
        }

        /// <summary>
        /// Pending annotation edits are committed to the current page before switching, so they are
        /// kept when another page is shown.
        /// </summary>
        private void ThumbnailsPresenter_ActiveThumbnailChanged(object sender, ActiveThummbnailChangedEventArgs e)
        {
            CommitAnnotationsToPages();

            DisplayPage(e.ActiveIndex);
        }

        /// <summary>
        /// A new or negative index goes through the ViewedPageIndex setter and the PropertyChanged
        /// path; an unchanged index reloads the image directly, so the page now at that position is
        /// still shown, as after a page move.
        /// </summary>
        private void DisplayPage(int page_index)
        {
            if (ViewModel.ViewedPageIndex != page_index || page_index < 0)
            {
                ViewModel.ViewedPageIndex = page_index;
            }
            else
            {
                SetViewedPageImage(page_index);
            }
        }

        /// <summary>
        /// Double-clicking a thumbnail only acts in jobs with a fixed page count, where it runs
        /// SetLastPageForFirstDocument if that command can execute.
        /// </summary>
        private void ThumbnailsPresenter_ThumbnailDoubleClicked(object sender, ThumbnailDoubleClickedEventArgs e)
        {
            if (_jobContext?.Job?.UseFixedPageCount == true)
            {
                if (ViewModel.SetLastPageForFirstDocument?.CanExecute(null) == true)
                {
                    ViewModel.SetLastPageForFirstDocument?.Execute(null);
                }
            }
        }

        /// <summary>
        /// Drops are ignored while busy, and the busy flag set here blocks a second drop until this
        /// one finishes. Example: pages [A,B,C,D], dragging index 0 onto index 2 removes A to give
        /// [B,C,D], then inserts it at 2 to give [B,C,A,D], and page 3 is shown.
        /// </summary>
        private async void ThumbnailsPresenter_ThumbnailDropped(object sender, ThumbnailDroppedEventArgs e)
        {
            if (!ViewModel.IsBusy)
            {
                try
                {
                    ViewModel.IsBusy = true;

                    // Indexes are zero-based, so the log and snapshot name add one to show page
                    // numbers.
                    _logger.LogInformation($"User dragged Page {e.SourceIndex + 1} to Page {e.DroppedOnIndex + 1}");

                    // The snapshot is recorded before the mappings change, with the dragged page's
                    // index as its viewed page.
                    _documentBatch.AddSnapshot($"Move Page {e.SourceIndex + 1} to Page {e.DroppedOnIndex + 1}", e.SourceIndex);

                    List<BatchToDocumentPageMapping> page_mappings = _documentBatch.LookupPages().ToList();

                    BatchToDocumentPageMapping removed_page_mapping = page_mappings[e.SourceIndex];
                    page_mappings.RemoveAt(e.SourceIndex);
                    page_mappings.Insert(e.DroppedOnIndex, removed_page_mapping);

                    await UpdateJobBatchOrLocalBatch(page_mappings);

                    DisplayPage(e.DroppedOnIndex);
                }
                finally
                {
                    ViewModel.IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Reverses the chosen pages in place by removing them in descending order and reinserting
        /// the block at the lowest index. Example: pages [A,B,C,D,E] with indexes 1, 2 and 3 become
        /// [A,E], then [A,D,C,B,E]. With no pages chosen it completes with true.
        /// </summary>
        private System.Threading.Tasks.Task<bool> ReversePages()
        {
            _logger.LogInformation("Reversing Pages");

            int[] indexes = DeterminePagesForImageOperation("Reverse Pages")?.ToArray();

            if (indexes != null && indexes.Any())
            {
                return MovePages(indexes.OrderByDescending(si => si).ToArray(), indexes.Min());
            }

            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// Moves a block of pages: mappings are captured in the order of source_indexes, then
        /// removed from highest index down so earlier removals do not shift later ones, and the
        /// block is inserted at target_index in the shortened list. Example: four pages [A,B,C,D],
        /// moving index 0 to 3 gives [B,C,D] of count 3, and then [B,C,D,A].
        /// </summary>
        private async System.Threading.Tasks.Task<bool> MovePages(IReadOnlyList<int> source_indexes, int target_index)
        {
            // Builds a name such as "Move Pages 2, 3 to Page 5", with the plural "s" added only
            // for more than one source page.
            string snapshot_name = $"Move Page{(source_indexes.Count > 1 ? "s" : string.Empty)} {string.Join(", ", source_indexes.Select(si => si + 1))} to Page {target_index + 1}";

            // The snapshot is taken before any mapping changes and keeps the page that was viewed.
            _documentBatch.AddSnapshot(snapshot_name, ViewModel.ViewedPageIndex);

            _logger.LogInformation(snapshot_name);

            List<BatchToDocumentPageMapping> page_mappings = _documentBatch.LookupPages().ToList();

            BatchToDocumentPageMapping[] removed_page_mappings = source_indexes.Select(si => page_mappings[si]).ToArray();

            source_indexes.OrderByDescending(si => si).ToList().ForEach(si => page_mappings.RemoveAt(si));

            // A target past the end of the shortened list places the block at the end.
            target_index = Math.Min(target_index, page_mappings.Count);

            page_mappings.InsertRange(target_index, removed_page_mappings);

            await UpdateJobBatchOrLocalBatch(page_mappings);

            // Shows the first page of the moved block at its new position.
            DisplayPage(target_index);

            return true;
        }

        /// <summary>
        /// Opens the move dialog for the selected thumbnails, or the viewed page when none are
        /// selected. The proposed destination is one past the last selected index; if that reaches
        /// the page count it falls back to one before the first selected index, never below 0.
        /// Example: with 5 pages and index 4 selected, 5 is at least 5, so the destination becomes
        /// 3.
        /// </summary>
        private System.Threading.Tasks.Task<bool> PromptForPagesToMove()
        {
            _logger.LogInformation("Prompting for pages to move");

            int[] indexes = ThumbnailsPresenter.SelectedPageIndexes.ToArray();
            if (indexes.Length == 0)
            {
                indexes = new[] { ViewModel.ViewedPageIndex };
            }

            int page_count = _documentBatch.PageCount();
            int dest_page_number = indexes.Last() + 1;
            if (dest_page_number >= page_count)
            {
                dest_page_number = Math.Max(0, indexes.First() - 1);
            }

            using (var dialog = new Move_Form(_appContext, _logger))
            {
                var result = dialog.ShowMovePagesPrompt(ViewWin32Window, indexes, dest_page_number, _documentBatch.PageCount() - 1);
                // When the dialog returns no page indexes nothing moves and the command completes
                // with true.
                return result.PageIndexes != null ? MovePages(result.PageIndexes, result.TargetIndex) : System.Threading.Tasks.Task.FromResult(true);
            }
        }

        /// <summary>
        /// Raises IsBusy around the task; exceptions are logged and turned into default, and the
        /// finally block clears IsBusy on success and failure alike.
        /// </summary>
        private async System.Threading.Tasks.Task<T> RunBusyTask<T>(Func<System.Threading.Tasks.Task<T>> async_task)
        {
            try
            {
                ViewModel.IsBusy = true;
                return await async_task();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return default;
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Lets the user open image or document files outside any job: the files are stored in a
        /// new local batch, their pages are harvested into one PDF document and the batch is then
        /// loaded. A cancel at any prompt returns true and leaves the current batch open.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> OpenFileAsync()
        {
            JobConfiguration active_job = _appContext.CurrentJob();
            PlaceholderReplacer replacer = JobUtil.JobPlaceholderReplacer(active_job, _appContext, _logger);
            using (var file_dialog = new Windows.Native.OIFileDialog(Windows.Native.FileDialogTypes.Open, false))
            {
                file_dialog.DefaultFilter = 0;
                file_dialog.DefaultExtension = ".tif";
                file_dialog.Title = "Choose Image";
                // The dialog starts in the active job's default output directory, with
                // placeholders in that path replaced.
                file_dialog.DirectoryPath = replacer.Replace(active_job.GetDefOutputDirectoryOrDefault(_appContext));
                file_dialog.AllowMultiSelect = true;
                file_dialog.AddFileType("All Documents", "*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png;*.rtf;*.txt;*.log;*.rlg;*.xls;*.dat;*.idx;*.csv;*.xml;*.html;*.zip;*.docx;*.docm;*.doc;*.pptx;*.pptm;*.ppt;*.xlsx;*.xslm;*.xls;*.odt;*.ods;*.odp");
                file_dialog.AddFileType("All Files", "*.*");
                file_dialog.DefaultFilter = 0;

                if (file_dialog.ShowDialog(ViewWin32Window) == DialogResult.OK)
                {
                    string[] file_paths = file_dialog.FilePaths?.ToArray();
                    if (!file_paths.Any())
                    {
                        // An empty selection leaves the current batch untouched.
                        return true;
                    }

                    // Several files trigger the combine-order prompt; separate documents are not
                    // allowed, so every file ends up in the single output document in the chosen
                    // order.
                    if (file_paths.Length > 1)
                    {
                        var combine_result = ImportFileManager.ShowCombinePrompt(
                            new CombineFileOrder_Dialog.CombineFilesOptions { AllowSeparateDocuments = false }, file_paths.Length, _appContext, ViewWin32Window, _logger);

                        if (combine_result != null)
                        {
                            file_paths = FileSystemUtil.SortSelectedFilesForCombining(file_paths, combine_result.CombineFileOrder, _logger).ToArray();
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // The existing batch is closed only after the files and their order are
                    // confirmed, so cancelling an earlier prompt keeps it.
                    if ((await CloseBatchAsync(CloseBatchOptions.CommandLineClose)) == ReleaseChoices.Cancel)
                    {
                        //the form has been cancelled when closing down
                        return true;
                    }

                    // Opened files are viewed outside any job, so the job context is dropped and
                    // the new batch is marked QuickOpen.
                    _jobContext = null;
                    var batch = Batch.CreateNew(BatchSources.QuickOpen, extended_properties_factory: BatchExtendedProperties.CreateEmpty);
                    BatchManager.Initialise(batch);

                    // Each path becomes an input document that records its original location, size
                    // and creation time.
                    var source_documents = file_paths.Select((path) => new InputDocument()
                    {
                        SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = path }, FileSources.FileSystem, FileUtil.GetFileSize(path), FileUtil.GetCreationDateTime(path))
                    }).ToList();

                    var store_result = BatchManager.StoreDocuments(batch, source_documents);
                    if (store_result.FileSystemResult != FileSystemResult.Success)
                    {
                        // A storage failure is raised as an IOException out of this method.
                        throw new IOException(store_result.ErrorMessage);
                    }

                    // Which import renderers are available depends on the license.
                    var render_factory = FallbackImportRendererFactory.Create(_appContext.License, _logger);

                    // A single PDF output document receives every harvested page.
                    var output_document = BatchDocument.CreateNew(OutputDocumentTypes.Pdf, extended_properties_factory: () => new DocumentExtendedProperties());

                    try
                    {
                        // Harvesting runs with no cancellation token, so it cannot be stopped
                        // part-way.
                        output_document.Pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(_batchManager, batch, ItemProgressFactory, source_documents, render_factory, CombineFileActions.All, System.Threading.CancellationToken.None);
                    }
                    catch (Exception ex)
                    {
                        // On a harvest failure the user sees the formatted error, the new batch is
                        // deleted and false is returned.
                        NotifyUserAboutOpenFailure(file_paths, new DocumentRenderErrorMessageFormatter().Format(ex));

                        //Delete the batch, the FileSystem Abstraction store method actually creates a directory for the batch:
                        BatchManager.Delete(batch.Guid);

                        return false;
                    }

                    // The output document is attached before BatchChanged loads the batch into the
                    // view.
                    batch.Documents.Add(output_document);
                    await BatchChanged(batch);
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a two-paragraph warning such as "Error whilst processing 2 files." followed by the
        /// error description, and logs it as a warning.
        /// </summary>
        private static void NotifyUserAboutOpenFailure(IList<string> file_paths, string error_description)
        {
            string plural = file_paths.Count == 1 ? "file" : "files";
            string[] lines = new[] { $"Error whilst processing {file_paths.Count} {plural}.", $"Error Description - {error_description}" };
            LoggingNotification.LogWarningAndShowUser(string.Join("\n\n", lines), "Open File Failed");
        }

        /// <summary>
        /// Closes whatever is open and reports the user's choice. A job batch goes through a
        /// CloseBatchUserAction whose callback sets the result; Completed is returned if the
        /// callback never runs. A local batch is torn down and deleted. Any exception is logged,
        /// shown in a message box and turned into Cancel, so callers keep running as if the user
        /// cancelled.
        /// </summary>
        private async System.Threading.Tasks.Task<ReleaseChoices> CloseBatchAsync(CloseBatchOptions options)
        {
            ViewModel.IsBusy = true;

            try
            {
                if (_jobContext != null)
                {
                    var release_choice = ReleaseChoices.Completed;
                    await PerformJobAction(new CloseBatchUserAction
                    {
                        Options = options,
                        Callback = result => release_choice = result
                    });
                    return release_choice;
                }
                else if (_documentBatch != null)
                {
                    Batch batch = _documentBatch;

                    // The view lets go of the batch before its stored files are deleted.
                    await ((IJobViewManager)this).BatchDisposedAsync();

                    BatchManager.Delete(batch.Guid);
                    _documentBatch = null;
                }
                return ReleaseChoices.Completed;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                System.Windows.MessageBox.Show(ex.Message, ApplicationInstance.ApplicationInfo.ApplicationName, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                return ReleaseChoices.Cancel;
            }
            finally
            {
                // Session properties are refreshed, and busy cleared, whether the close succeeded,
                // was cancelled or failed.
                UpdateUserSessionProperties();

                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Whether a job was open is recorded before closing; after a close that was not cancelled
        /// and had no job, the job buttons are shown again when the interface allows them.
        /// </summary>
        private async System.Threading.Tasks.Task UserCloseIncompleteBatchAsync(CloseBatchOptions options)
        {
            bool file_viewer_mode = _jobContext == null;
            var choice = await CloseBatchAsync(options);

            if (file_viewer_mode && choice != ReleaseChoices.Cancel && ViewModel.CanShowJobButtons)
            {
                _appViewManager.ShowJobButtons();
            }
        }
    }
}
