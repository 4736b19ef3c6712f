/*
 * Drives the main viewer's page display, command wrapping, application lifecycle, page reordering,
 * file opening and batch closing. Changes to ViewedPageIndex, BatchIsLoaded and the kiosk flags
 * arrive through ViewModel_PropertyChanged, which sets the visibility flags and shows the selected
 * page of _documentBatch. Commands are wrapped so that they set ViewModel.IsBusy while they run,
 * and some also refuse to run while the KFI panel is shown. Page moves rebuild the batch's page
 * mapping list and pass it to UpdateJobBatchOrLocalBatch. ApplicationLoading sets the busy flag
 * and ApplicationLoaded clears it. Opening files or exiting first closes the current batch through
 * CloseBatchAsync, and a Cancel result stops the open or the exit.
 */
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.IO;
using PriraTor.Core.Settings;
using PriraTor.Data.Access;
using PriraTor.Data.Migrations;
using PriraTor.Desktop.AppEventCommsHub;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Categories;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Batches;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Jobs.Processing.KfiPass;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel.Events;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.MainViewer.Messaging;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.Images.Toolkits.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Native;
using PriraTor.WpfComponents.Bindings;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using AppContext = PriraTor.Core.Common.AppContext;
using System.Windows;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.MainViewer.AppEventCommsHub;
using PriraTor.Images.Annotations;
using PriraTor.UI.Wpf;
using PriraTor.Desktop.UI.WinForms.Move_Word_Page;
using PriraTor.Desktop.UI.WinForms.SharedForms;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal partial class MainPresenter :
    PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>,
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
    #region - Private Methods -

    /// <summary>
    /// Copies the three license flags into the view model, so the KFI, upload and routing features
    /// follow the license and not the configuration.
    /// </summary>
    private void EnableLicensedModules() =>
            (ViewModel.KfiEnabled, ViewModel.UploadEnabled, ViewModel.RoutingEnabled) =
                (_appContext.License.LicensedForKfi,
                    _appContext.License.LicensedForUpload,
                    _appContext.License.LicensedForRouting);

    private IViewedImage GetViewedImageManager() => 
        new ViewedImageManager(ViewModel, ((MainView)View).MainImageXView);

    /// <summary>
    /// Keeps the dependent view-model flags in step with the properties they derive from. Each
    /// branch recomputes its flags from the current values, so the order of notifications does not
    /// matter.
    /// </summary>
    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(MainViewModel.ViewedPageIndex):
                OnViewedPageIndexChanged();
                break;

            // Job buttons show only when the job button interface is configured and no batch is
            // loaded. The annotation toolbar and page navigation show only when a batch is loaded
            // and kiosk layout is off.
            case nameof(MainViewModel.BatchIsLoaded):
                (ViewModel.CanShowJobButtons, ViewModel.AnnotationToolbarVisible, ViewModel.PageNavigationVisible) =
                    (_appContext.AppConfig.UseJobButtonInterface && !ViewModel.BatchIsLoaded,
                        ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout,
                        ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout);
                break;

            // Kiosk layout affects the same two flags as BatchIsLoaded, so they are recomputed
            // with the same formula.
            case nameof(MainViewModel.UseKioskLayout):
                (ViewModel.AnnotationToolbarVisible, ViewModel.PageNavigationVisible) =
                    (ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout,
                        ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout);
                break;

            // An embedded kiosk gives the KFI panel large buttons, and clearing the flag turns
            // them off again.
            case nameof(MainViewModel.IsEmbeddedKiosk):
                KfiPanelPresenter.ViewModel.UseLargeButtons = ViewModel.IsEmbeddedKiosk;
                break;
        }
    }

    /// <summary>
    /// A negative index or a missing batch clears the viewer and the annotation flag instead of
    /// looking up a page.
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

        // The index is stored in the batch's current snapshot even when it is negative, so the
        // snapshot always holds the latest viewed index.
        if (_documentBatch != null)
        {
            _documentBatch.CurrentSnapshot.ViewedPageIndex = ViewModel.ViewedPageIndex;

            if (ViewModel.ViewedPageIndex >= 0)
            {
                if (_job?.BatchContext != null)
                {
                    // When QA is forced, either globally or by the job, each page shown is
                    // recorded by GUID in the batch's VisitedPages. This applies only when a job
                    // batch context exists, so batches opened from files are never tracked.
                    if (_appContext.AppConfig.ForceQA || _job.JobConfiguration.ForceQA)
                    {
                        ((BatchExtendedProperties)_job.BatchContext.Batch.ExtendedProperties)
                            .VisitedPages
                            .Add(_documentBatch.LookupPage(ViewModel.ViewedPageIndex).Page.Guid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the batch page index to its source page, loads the stored annotation bytes and hands
    /// path, page number and annotations to the viewer together. The active thumbnail is then moved
    /// to match.
    /// </summary>
    private void SetViewedPageImage(int batch_page_index)
    {
        BatchToDocumentPageMapping batch_page = _documentBatch.LookupPage(batch_page_index);
        byte[] annotation_data = OutputPageAnnotationManager.GetAnnotationData(batch_page.Page, _logger);

        ViewModel.ViewedImage = new ImageViewPage
        {
            Path = batch_page.Page.PageReference.Path,
            PageNumber = batch_page.Page.PageReference.PageNumber,
            AnnotationData = annotation_data
        };
        ThumbnailsPresenter.UpdateActiveThumbnail(batch_page_index);

        // A temporary NotateXpress instance checks whether the annotation bytes contain any
        // annotations, and the using declaration disposes it when the method ends.
        using var drarivan = new NotateXpress();
        ViewModel.HasAnnotations = new ByteDataContainsAnnotationsQuery(drarivan, annotation_data).Query();
    }

    /// <summary>
    /// The null check runs when the command is built, not when it first executes. Execution goes
    /// through RunBusyTask, so exceptions are logged and the command's task completes with the
    /// default value.
    /// </summary>
    private IDelegateCommand CreateCommandWithBusy<T>(Func<Task<T>> execute, Func<bool> can_execute = null)
    {
        if (execute == null)
            throw new ArgumentNullException(nameof(execute));

        return new AsyncDelegateCommand(() => RunBusyTask(execute), can_execute);
    }

    /// <summary>
    /// This overload takes a command parameter and passes it through to both execute and
    /// can_execute.
    /// </summary>
    private IDelegateCommand CreateCommandWithBusy<TIn, TOut>(Func<TIn, Task<TOut>> execute, Func<TIn, bool> can_execute = null)
    {
        if (execute == null)
            throw new ArgumentNullException(nameof(execute));

        return new AsyncDelegateCommand<TIn>(p => RunBusyTask(() => execute(p)), can_execute);
    }

    /// <summary>
    /// Same as CreateCommandWithBusy, except the KFI check in RunKfiProtectionAndBusyTask runs
    /// before the busy wrapper. task_display_name appears only in the refusal message.
    /// </summary>
    private IDelegateCommand CreateCommandWithKfiProtectionAndBusy<T>(Func<Task<T>> execute, string task_display_name, Func<bool> can_execute = null)
    {
        if (execute == null)
            throw new ArgumentNullException(nameof(execute));

        return new AsyncDelegateCommand(() => RunKfiProtectionAndBusyTask(execute, task_display_name), can_execute);
    }

    private IDelegateCommand CreateCommandWithKfiProtectionAndBusy<TIn, TOut>(Func<TIn, Task<TOut>> execute, string task_display_name, Func<TIn, bool> can_execute = null)
    {
        if (execute == null)
            throw new ArgumentNullException(nameof(execute));

        return new AsyncDelegateCommand<TIn>(p => RunKfiProtectionAndBusyTask(() => execute(p), task_display_name), can_execute);
    }

    /// <summary>
    /// While the KFI panel is shown, the task never runs: a fading notification names the task and
    /// the method returns default, which is false for bool commands. The outer catch mainly covers
    /// failures in the notification, because RunBusyTask already catches the task's own exceptions.
    /// </summary>
    private async Task<T> RunKfiProtectionAndBusyTask<T>(Func<Task<T>> async_task, string task_display_name)
    {
        try
        {
            if (ViewModel.ShowKfiPanel)
            {
                FadingNotification.ShowDialog(task_display_name + " is unavailable during KFI indexing", ViewWin32Window, _logger, 2000,
                    50);
                return default;
            }

            return await RunBusyTask(async_task);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return default;
        }
    }
    #endregion

    #region - Public Methods -
    /// <summary>
    /// Sets the busy flag during startup. ApplicationLoaded clears it at its end.
    /// </summary>
    public void ApplicationLoading()
        => ViewModel.IsBusy = true;

    /// <summary>
    /// Completes startup by setting the window title, the layout flags, the session properties,
    /// licensed modules, connector user guides, annotation toolbar settings and the thumbnail
    /// panel. The splash, starting and busy flags are cleared last, so the UI stays in its loading
    /// state until all setup is done.
    /// </summary>
    public void ApplicationLoaded()
    {
        // A missing config or server settings gives an empty server name, so the title is still
        // built.
        ViewModel.WindowText = new AppWindowTitle(
            _appContext.AppConfig?.ServerSettings?.Name ?? string.Empty,
            "Viewer").Value;

        (ViewModel.CanShowJobButtons, ViewModel.UseKioskLayout, ViewModel.IsEmbeddedKiosk) =
            (_appContext.AppConfig.UseJobButtonInterface && !ViewModel.BatchIsLoaded,
                _appContext.AppConfig.KioskMode != KioskModes.None,
                _appContext.AppConfig.KioskMode == KioskModes.EmbeddedInFiDeskApplication);

        (ViewModel.AnnotationToolbarVisible, ViewModel.PageNavigationVisible) =
            (ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout,
                ViewModel.BatchIsLoaded && !ViewModel.UseKioskLayout);

        // KioskModes.None means a normal layout. Only EmbeddedInFiDeskApplication also sets
        // IsEmbeddedKiosk, which triggers the large KFI buttons through the property-changed
        // handler.
        UpdateUserSessionProperties();
        EnableLicensedModules();

        // User Manuals
        foreach (var documentation_item in _appContext.Integrations.GetDocumentationItems(_appContext))
        {
            // Underscores in the connector name become spaces, so "Sales_Docs" gives "User Guide
            // Sales Docs".
            var user_guide = new UserGuide()
            {
                Text = "User Guide " + documentation_item.ConnectorName.Replace('_', ' '),
                Enabled = true,
            };
            // The can-execute delegate reads user_guide.Enabled each time it is checked, so
            // changing Enabled later changes whether the command is available. Each lambda
            // captures its own documentation_item.
            user_guide.Command = new DelegateCommand(() => LaunchUserGuide(documentation_item.DocumentationPath), 
                () => user_guide.Enabled);
                ViewModel.ConnectorUserGuides.Add(user_guide);
        }

        // Set after the loop, so the menu flag is true only when at least one integration supplied
        // documentation.
        ViewModel.HasConnectorUserGuides = ViewModel.ConnectorUserGuides.Count > 0;

        AnnotationToolbarPresenter.LoadSettings();

        ThumbnailsPresenter.ViewModel.ThumbnailSize = _appContext.AppConfig.ThumbnailSize;
        // The stored dock setting is converted to the view's dock type before it is applied.
        // ApplicationClosing converts it back.
        SetThumbnailPanelDock(ConvertToThumbnailPanelDock(_appContext.AppConfig.ThumbnailPanelDock));

        ViewModel.ShowSplashScreen = false;
        ViewModel.AppStarting = false;
        ViewModel.IsBusy = false;
    }

    /// <summary>
    /// Thumbnail layout and annotation toolbar changes are saved before the batch is closed, so
    /// they are kept even if the close is cancelled. A Cancel result from CloseBatchAsync sets
    /// e.Cancel, which keeps the application open.
    /// </summary>
    public async Task ApplicationClosing(CancelEventArgs e)
    {
        _appContext.AppConfig.ThumbnailPanelDock = ConvertFromThumbnailPanelDock(ViewModel.ThumbnailPanelDock);
        _appContext.AppConfig.ThumbnailSize = ThumbnailsPresenter.ViewModel.ThumbnailSize;

        AnnotationToolbarPresenter.SaveChanges();

        var can_exit = await CloseBatchAsync(CloseBatchOptions.AbortFurtherProcessing);
        if (can_exit == ReleaseChoices.Cancel)
        {
            e.Cancel = true;
        }
        else
        {
            // Once the close is accepted, the job reference is dropped and thumbnail rendering is
            // cancelled. A failure while cancelling is logged so that it does not block the exit.
            _job = null;

            try
            {
                await ThumbnailsPresenter.CancelRenderingAsyncForExit();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Cancel thumbnail rendering failed. Ex={ex}", ex);
            }
        }
    }

    public void ScannerSelectionChanged(bool scanner_selected, string scanner_name) =>
        (ViewModel.ScannerSelected, ViewModel.ScannerName) =
            (scanner_selected,
                scanner_name);
    #endregion

    #region - User Event Responders -
    /// <summary>
    /// CommitAnnotationsToPages runs before DisplayPage, while the previous page is still the
    /// viewed one.
    /// </summary>
    private void ThumbnailsPresenter_ActiveThumbnailChanged(object sender, ActiveThumbnailChangedEventArgs e)
    {
        CommitAnnotationsToPages();
        DisplayPage(e.ActiveIndex);
    }

    /// <summary>
    /// If the same non-negative index is requested again, the image is reloaded directly, because
    /// assigning an unchanged ViewedPageIndex may not reach the property-changed handler. Any other
    /// index is assigned, and the handler above then shows the page.
    /// </summary>
    private void DisplayPage(int page_index)
    {
        if (ViewModel.ViewedPageIndex == page_index && page_index >= 0)
        {
            SetViewedPageImage(page_index);
        }
        else
        {
            ViewModel.ViewedPageIndex = page_index;
        }
    }

    /// <summary>
    /// A double click acts only in jobs with a fixed page count. It runs
    /// SetLastPageForFirstDocument if that command exists and can execute, and otherwise does
    /// nothing.
    /// </summary>
    private void ThumbnailsPresenter_ThumbnailDoubleClicked(object sender, ThumbnailDoubleClickedEventArgs e)
    {
        if (_job?.JobConfiguration?.UseFixedPageCount ?? false)
        {
            if (ViewModel.SetLastPageForFirstDocument?.CanExecute(null) ?? false)
                ViewModel.SetLastPageForFirstDocument?.Execute(null);
        }
    }

    /// <summary>
    /// This is an async void event handler, so the busy check is its only guard against overlapping
    /// drops, and the finally block always clears the flag. Log and snapshot text use 1-based page
    /// numbers.
    /// </summary>
    private async void ThumbnailsPresenter_ThumbnailDropped(object sender, ThumbnailDroppedEventArgs e)
    {
        if (ViewModel.IsBusy)
            return;

        try
        {
            ViewModel.IsBusy = true;

            _logger.LogInformation($"User dragged Page {e.SourceIndex + 1} to Page {e.DroppedOnIndex + 1}");

            // AddSnapshot runs before the mapping list changes, with the description and the
            // source index.
            _documentBatch.AddSnapshot($"Move Page {e.SourceIndex + 1} to Page {e.DroppedOnIndex + 1}",
                e.SourceIndex);

            var page_mappings = _documentBatch.LookupPages().ToList();

            // The page is removed and then inserted at the drop index of the shortened list. For
            // pages A B C D, moving index 0 onto index 2 gives B C A D, and index 2 is then
            // displayed.
            var page_mapping_to_move = page_mappings[e.SourceIndex];
            page_mappings.RemoveAt(e.SourceIndex);
            page_mappings.Insert(e.DroppedOnIndex, page_mapping_to_move);

            await UpdateJobBatchOrLocalBatch(page_mappings);

            DisplayPage(e.DroppedOnIndex);
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Reverses the chosen pages by passing them to MovePages in descending order, targeting the
    /// lowest index. Pages 2, 3 and 4 become [4, 3, 2] inserted at 2, which reverses the block. A
    /// null or empty choice does nothing and returns true.
    /// </summary>
    private Task<bool> ReversePages()
    {
        _logger.LogInformation("Reversing Pages");

        var source_indexes = DeterminePagesForImageOperation("Reverse Pages")?.ToArray();
        if (source_indexes != null && source_indexes.Any())
            return MovePages(source_indexes.OrderByDescending(si => si).ToArray(), source_indexes.Min());

        return Task.FromResult(true);
    }

    /// <summary>
    /// The selected mappings are collected first, then removed from the highest index down so that
    /// earlier removals do not shift later indexes. The target is clamped to the shortened list
    /// before the block is inserted in its given order. For A B C D E, moving [1, 3] to 2 removes D
    /// and then B to leave A C E, and inserting at 2 gives A C B D E. Page 2 is then shown.
    /// </summary>
    private async Task<bool> MovePages(IReadOnlyList<int> source_indexes, int target_index)
    {
        // Source [1, 3] with target 2 gives "Move Pages 2, 4 to Page 3".
        var move_description = $"Move Page{(source_indexes.Count > 1 ? "s" : string.Empty)} {string.Join(", ", source_indexes.Select(si => si + 1))} to Page {target_index + 1}";
        _documentBatch.AddSnapshot(move_description, ViewModel.ViewedPageIndex);
        _logger.LogInformation(move_description);

        var page_mappings = _documentBatch.LookupPages().ToList();
        var page_mappings_to_move = source_indexes.Select(si => page_mappings[si]).ToArray();
        source_indexes.OrderByDescending(si => si).ToList()
            .ForEach(si => page_mappings.RemoveAt(si));

        target_index = Math.Min(target_index, page_mappings.Count);
        page_mappings.InsertRange(target_index, page_mappings_to_move);

        await UpdateJobBatchOrLocalBatch(page_mappings);

        DisplayPage(target_index);
        return true;
    }

    /// <summary>
    /// Uses the selected thumbnails, or the viewed page if none are selected. The suggested target
    /// is the page after the last selection, unless that is past the end. With 5 pages and [3, 4]
    /// selected, 5 is out of range, so the suggestion becomes max(0, 3 - 1) = 2.
    /// </summary>
    private Task<bool> PromptForPagesToMove()
    {
        _logger.LogInformation("Prompting for pages to move");

        var current_pages = ThumbnailsPresenter.SelectedPageIndexes.ToArray();
        if (current_pages.Length == 0)
            current_pages = [ViewModel.ViewedPageIndex];

        var page_count = _documentBatch.PageCount();
        var target_page = current_pages.Last() + 1;
        if (target_page >= page_count)
            target_page = Math.Max(0, current_pages.First() - 1);

        using var move_dialog = new Move_Form(_appContext, _logger);
        // The dialog gets the highest valid index as its limit. If it returns no pages, nothing
        // moves and the method returns true.
        var (pages, target_index) = move_dialog.ShowMovePagesPrompt(ViewWin32Window,
            current_pages, target_page, _documentBatch.PageCount() - 1);

        return pages.Count > 0
            ? MovePages(pages, target_index)
            : Task.FromResult(true);
    }

    /// <summary>
    /// - The task passed should set viewmodel members for showing progress etc.
    /// - This action blocks others so should only use short running tasks.
    /// </summary>
    private async Task<T> RunBusyTask<T>(Func<Task<T>> async_task)
    {
        // The busy flag is a single boolean, so it is cleared when any busy task finishes.
        // Exceptions are logged and turned into default rather than passed to the caller.
        try
        {
            ViewModel.IsBusy = true;
            return await async_task();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return default;
        }
        finally
        {
            ViewModel.IsBusy = false;
        }
    }

    /// <summary>
    /// Returns true when the user cancels at any prompt, and false only when page harvesting fails.
    /// A storage failure throws IOException instead, which is logged by RunBusyTask when this runs
    /// from a busy command.
    /// </summary>
    private async Task<bool> OpenFileAsync()
    {
        var job_config = SettingsUtil.CurrentJob(_appContext);
        var job_placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_config, _appContext, _logger);

        using (var file_dialog = new OIFileDialog(FileDialogTypes.Open))
        {
            file_dialog.DefaultFilter = 0;
            file_dialog.DefaultExtension = ".tif";
            file_dialog.Title = "Choose Image";
            // The starting folder is the job's default output directory, expanded and with job
            // placeholders replaced.
            file_dialog.DirectoryPath = job_placeholder_replacer.Replace(
                new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(job_config.DefOutputDirectory));
            file_dialog.AllowMultiSelect = true;

            file_dialog.AddFileType("All Documents", "*.tif;*.pdf;*.bmp;*.gif;*.jpg;*.jp2;*.png;*.rtf;*.txt;*.log;*.rlg;*.xls;*.dat;*.idx;*.csv;*.xml;*.html;*.zip;*.docx;*.docm;*.doc;*.pptx;*.pptm;*.ppt;*.xlsx;*.xslm;*.xls;*.odt;*.ods;*.odp");
            file_dialog.AddFileType("All Files", "*.*");
            file_dialog.DefaultFilter = 0;

            if (file_dialog.ShowDialog(ViewWin32Window) == DialogResult.OK)
            {
                var file_paths = file_dialog.FilePaths?.ToArray() ?? [];
                if (file_paths.Length == 0)
                    return true;

                // Two or more files need a combine order. A null answer means the prompt was
                // cancelled, so nothing is opened. The option disables separate documents, because
                // every file is combined into one output document below.
                if (file_paths.Length > 1)
                {
                    var combine_file_order = ImportFileManager.ShowCombinePrompt(
                        new UI.WinForms.CombineFileOrder_Dialog.CombineFilesOptions
                        {
                            AllowSeparateDocuments = false,
                        },
                        file_paths.Length, _appContext, ViewWin32Window, _logger);

                    if (combine_file_order != null)
                    {
                        file_paths = FileSystemUtil.SortSelectedFilesForCombining(file_paths, combine_file_order.CombineFileOrder, _logger)
                            .ToArray();
                    }
                    else
                    {
                        return true;
                    }
                }

                // The current batch is closed only after all prompts have been answered. A
                // cancelled close keeps it open and aborts the file open.
                var can_close = await CloseBatchAsync(CloseBatchOptions.AbortFurtherProcessing);
                if (can_close == ReleaseChoices.Cancel)
                    return true;

                // Clearing _job puts the viewer in file-viewer mode, in which CloseBatchAsync
                // later deletes the batch without asking.
                _job = null;

                var batch = Batch.CreateNew(BatchSources.OpenFile, string.Empty, () => new BatchExtendedProperties());
                _ = BatchRepository.Initialise(batch);

                var input_documents = file_paths.Select(
                        path => new InputDocument
                        {
                            SourceFile = SourceFile.CreateNew(
                                new SourceDetailsFileSystem
                                {
                                    OriginalLocation = path,
                                },
                                FileSources.FileSystem,
                                FileUtil.GetFileSize(path),
                                FileUtil.GetCreationDateTime(path))
                        })
                    .ToList();

                // Source files are stored in the new batch before harvesting, and a storage
                // failure stops the open before any pages are read.
                var store_result = BatchRepository.StoreDocuments(batch, input_documents);
                if (store_result.FileSystemResult != FileSystemResult.Success)
                {
                    throw new IOException(store_result.ErrorMessage);
                }

                // We don't want to apply user settings like not opening ignored document type
                // that's why we use fallback impl here
                var rendering_runner = FallbackImportRendererFactory.Create(_appContext.License, _logger);

                var output_document = BatchDocument.CreateNew(
                    OutputDocumentTypes.Single, 
                    () => new DocumentExtendedProperties()
                    );

                try
                {
                    // All source files are harvested into the pages of the one Single-type output
                    // document. Cancellation is not supported here.
                    output_document.Pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(
                        _batchRepository, batch, ItemProgressFactory, input_documents, rendering_runner, CombineFileActions.Ignore, 
                        CancellationToken.None);
                }
                catch (Exception ex)
                {
                    // On failure the user sees a formatted render error, and the half-built batch
                    // is deleted so no empty batch is left behind.
                    NotifyUserAboutOpenFailure(file_paths, new DocumentRenderErrorMessageFormatter().Format(ex));
                    _ = BatchRepository.Delete(batch.Guid);
                    return false;
                }

                // The document is added to the batch only after harvesting succeeds. BatchChanged
                // then loads the batch into the viewer.
                batch.Documents.Add(output_document);

                await BatchChanged(batch);
                FocusOnMainImageIfDocumentLoadedWithoutKfi();
            }
        }

        return true;
    }

    /// <summary>
    /// Uses "file" for exactly one path and "files" otherwise. The count line and the description
    /// line are separated by a blank line.
    /// </summary>
    private static void NotifyUserAboutOpenFailure(IList<string> file_paths, string error_description)
    {
        string files = file_paths.Count == 1
            ? "file"
            : "files";
        string[] lines =
        [
            $"Error whilst processing {file_paths.Count} {files}.",
            "Error Description - " + error_description
        ];
        LoggingNotification.LogWarningAndShowUser(string.Join("\n\n", lines), "Open File Failed");
    }

    /// <summary>
    /// With a job, the job's close action decides the result through its callback. The result stays
    /// Delete if the callback never runs. Without a job, the loaded batch is disposed from the view
    /// and then deleted without confirmation.
    /// </summary>
    private async Task<ReleaseChoices> CloseBatchAsync(CloseBatchOptions options)
    {
        ViewModel.IsBusy = true;

        try
        {
            if (_job != null)
            {
                var release_choice = ReleaseChoices.Delete;
                await PerformJobAction(new CloseBatchUserAction
                {
                    Options = options,
                    Callback = result => release_choice = result,
                });
                return release_choice;
            }

            // When we open the file without a job loaded, we delete the batches without asking the user to confirm Deleting
            // When loaded into a job, the user could upload a document.  If we don't ask confirmation, they might lose unsaved work.
            if (_documentBatch != null)
            {
                // The batch is kept in a local variable so that its GUID is still available for
                // deletion after BatchDisposedAsync runs and before the field is cleared.
                var post_delete_batch = _documentBatch;
                await ((IJobViewManager)this).BatchDisposedAsync();
                _ = BatchRepository.Delete(post_delete_batch.Guid);
                _documentBatch = null;
            }

            return ReleaseChoices.Delete;
        }
        catch (Exception ex)
        {
            // Any failure is logged and shown in a message box. The method then returns Cancel, so
            // callers such as ApplicationClosing and OpenFileAsync stop instead of going on with a
            // batch that may still be loaded.
            _logger.LogError("{ex}", ex);
            _ = System.Windows.MessageBox.Show(ex.Message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            return ReleaseChoices.Cancel;
        }
        finally
        {
            // Runs on every path, including after a failure, so session properties and the busy
            // flag always reflect the state after the close attempt.
            UpdateUserSessionProperties();
            ViewModel.IsBusy = false;
        }
    }

    private async Task UserCloseIncompleteBatchAsync(CloseBatchOptions options)
    {
        // If we are in file viewer mode, when closing (no jobs), and the batch is incomplete, the Release Dialog/Settings phase will be skipped and we want to load the jobs
        var file_viewer_mode = _job == null;
        // file_viewer_mode is captured before the close, so it reflects the state when the user
        // started the close. The job buttons are shown again only if the close was not cancelled
        // and the buttons are allowed.
        var delete_file = await CloseBatchAsync(options);
        if (file_viewer_mode && delete_file != ReleaseChoices.Cancel && ViewModel.CanShowJobButtons)
            _appViewManager.ShowJobButtons();
    }
    #endregion
}
