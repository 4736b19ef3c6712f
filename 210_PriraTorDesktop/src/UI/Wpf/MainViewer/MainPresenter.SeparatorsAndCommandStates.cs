/*
 * Handles page export and import, separator pages, colour and brightness adjustment, pasting
 * clipboard images as annotations, the import folder's remaining-files counter, and the predicates
 * that enable ribbon commands for the main viewer presenter. Separator edits share one sequence:
 * look up the page mappings, add an undo snapshot to the job's batch, look the mappings up again,
 * change SeparatorType on that fresh lookup, and pass it to UpdateJobBatchOrLocalBatch. The
 * remaining-files counter is tied together by the ImportFolderStatus.AutoUpdate property, the
 * persisted ShowRemainingFiles job setting and a lazily created dispatcher timer that recounts the
 * folder on the UI thread. Every command predicate requires ViewModel.IsBusy to be false, and most
 * also check BatchIsLoaded or ShowKfiPanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Images;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Documents;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Licensing.Models;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using DialogResult = System.Windows.Forms.DialogResult;
using UserControl = System.Windows.Controls.UserControl;
using CloseReason = PriraTor.Desktop.Jobs.ViewManagers.CloseReason;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
    {
        public Task<bool> ExportPages(string image_type)
        {
            // Page references for the whole batch; this sequence is lazy, so each ElementAt below
            // walks it again from the start.
            var allPages = _documentBatch!.Pages().Select(page => page.PageReference);
            // With batch scanning, only the selected pages (or the viewed page) are exported,
            // mapped from index to reference; for example, indexes [0, 2] pick the first and third
            // references. Without batch scanning, every page in the batch is exported regardless
            // of the selection.
            var pages = _job!.JobConfiguration.UseBatchScanning ? SelectedOrViewedPageIndexes().Select(i => allPages.ElementAt(i)).ToArray() : allPages.ToArray();
            return PageExportToTiffManager.ExportPagesToTiff(
                image_type,
                _job.JobConfiguration,
                pages,
                _appContext,
                _job.ItemProgressFactory,
                ViewWin32Window,
                _logger);
        }

        public async Task<bool> ImportAdditionalDocument()
        {
            // Imported pages are appended after the existing ones, and EDRMS import is offered
            // only when the job configuration enables it for this app context.
            var action_options = new JobActionOptions
            {
                Action = JobUserActions.SelectImportFile,
                SelectImportFile = new SelectImportFileOptions()
                {
                    InitiatorOptions = new InitiatorOptions { Initiator = JobInitiators.None },
                    JobConfiguration = _job!.JobConfiguration,
                    ImportFromEdrms = _job.JobConfiguration.ImportFromEdrmsEnabled(_appContext, _logger),
                    PagesActionOptions = new PageRangeActionOptions
                    {
                        BatchPageAction = BatchPageActions.Append,
                    }
                }
            };
            
            await PerformJobAction (action_options);
            // Returns true once the job action completes; the outcome of the action itself is not
            // passed back, and only exceptions reach the caller.
            return true;
        }

        /// <summary>Inserts the separator page before the page at <paramref name="insert_at_index"/> (replacing none).</summary>
        public Task<bool> InsertSeparatorPage(string separator_name, string separator_file_name, int insert_at_index)
            => InsertSeparatorPage(separator_name, separator_file_name, insert_at_index, false);

        public async Task<bool> InsertSeparatorPage(string separator_name, string separator_file_name, int insert_at_index, bool replace_existing_page)
        {
            // The per-job separator folder is created, and seeded with the sample separator,
            // before the user is asked to pick a file from it.
            var job_config = _job!.JobConfiguration;
            var separator_folder = PrepareSeparatorFolder(job_config);
            var separator_full_path = PathUtil.Combine(separator_folder, separator_file_name);
            var separator_path = JobUtil.GetSeparatorFileName(
                    separator_full_path,
                    separator_folder,
                    separator_name,
                    ViewWin32Window,
                    _logger);
            // An empty path from GetSeparatorFileName means the prompt was declined, so no
            // snapshot is taken and the batch is left untouched.
            if (string.IsNullOrEmpty(separator_path))
            {
                return true; //successful, just that the user chose not to insert any pages at this stage
            }

            // The snapshot is taken before the import so that undo can restore the batch as it was
            // before the separator was added.
            _job.BatchContext.Batch.AddSnapshot($"Insert {separator_name} Separator Page", _job!.ViewManager.ViewedPageIndex);
            var import_result = await _job.ImportSeparator(separator_path, insert_at_index, replace_existing_page);
            // The view manager is told about the changed batch before the displayed page is
            // adjusted, so that the new page index already exists.
            await _job.ViewManager.BatchChanged(_job.BatchContext.Batch);
            // An insert at or before the viewed page pushes that page one place down; for example,
            // viewing index 3 and inserting at 2 moves the display to index 4, the same page as
            // before.
            if (insert_at_index <= _job.ViewManager.ViewedPageIndex)
            {
                DisplayPage(_job.ViewManager.ViewedPageIndex + 1);
            }

            // Refreshed here because the snapshot added above gives the batch an undo step.
            ViewModel.CanUndo = _documentBatch!.CanUndo;

            return import_result.Succeeded;
        }

        public Task<bool> SavePageAsSeparator(DocumentPage page, string separator_name, string default_file_name)
        {
            var job_config = _job!.JobConfiguration;
            var folder = PrepareSeparatorFolder(job_config);
            // The dialog opens in the job's separator folder with the suggested name, and only
            // TIFF files are offered.
            using (var dlg = new OIFileDialog(FileDialogTypes.Save))
            {
                dlg.DirectoryPath = folder;
                dlg.FilePath = PathUtil.Combine(folder, default_file_name);
                dlg.AddFileType("TIFF Images", "*.tif");
                dlg.Title = $"Save {separator_name} Separator Page";
                if (dlg.ShowDialog(ViewWin32Window) == DialogResult.OK)
                {
                    // An existing file at the chosen path is deleted first, so the render writes a
                    // new file instead of meeting one that is already there.
                    var path = dlg.FilePath ?? string.Empty;
                    if (File.Exists(path))
                    {
                        new LoggedSafeFileDeleter(_logger)
                            .Delete(path);
                    }
                    // Fallback render and save settings are used, so the separator is saved as a
                    // TIFF independently of the job's own output settings.
                    var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                    var render_pdf_to_image_options = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                    var render_image_to_image_options = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                    var render_document_to_image_options = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
                    var factory = new ImageDocumentRendererFactory(
                        render_pdf_to_image_options,
                        render_image_to_image_options,
                        save_options,
                        _logger);
                    var tempBuildFiles = PathUtil.Combine(ApplicationInstance.TempFolder, "TempRender");
                    // Any result other than DirectoryCreated (the folder is there, made now or
                    // already) is treated as failure here.
                    if (DirectoryUtil.Create(tempBuildFiles, _logger) != FileSystemResult.DirectoryCreated)
                    {
                        // This throws synchronously from the call rather than inside the returned
                        // task, because the method is not async.
                        throw new DirectoryNotFoundException($"Unable to create directory '{tempBuildFiles}'");
                    }

                    render_document_to_image_options.TempBuildFolder = tempBuildFiles;
                    // Only the one page is rendered, into the path the user chose, with no
                    // cancellation possible.
                    var result = DocumentRenderer.Render([page.PageReference], path, factory, render_document_to_image_options, CancellationToken.None, _logger);
                    if (result.Success)
                    {
                        FadingNotification.ShowDialog($"Page saved successfully to '{path}'", ViewWin32Window, _logger);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser($"Failed to save page to '{path}' - {result.Exception?.Message}", "Save Error");
                    }
                }
            }

            // Returns true for every path that does not throw: cancelled dialog, successful save,
            // or a failed render that has been reported to the user.
            return Task.FromResult(true);
        }

        public string PrepareSeparatorFolder(JobConfiguration job)
        {
            // Each job gets its own folder at CommonDataFolder/Separator_Pages/<job name>.
            var job_folder = PathUtil.Combine(_appContext.CommonDataFolder, "Separator_Pages", job.Name);
            var default_separator = PathUtil.Combine(_appContext.CommonDataFolder, "Samples", "def_sep.tif");
            var black_default_separator = PathUtil.Combine(job_folder, "black_def_sep.tif");

            // Seeding happens only when the folder is first created; if the folder exists but
            // black_def_sep.tif has been removed, it is not copied again. File.Copy throws if the
            // sample file is missing or the target already exists.
            if (!Directory.Exists(job_folder))
            {
                Directory.CreateDirectory(job_folder);
                File.Copy(default_separator, black_default_separator);
            }

            return job_folder;

        }

        public Task<bool> SetCurrentPageAsLastInFirstDocument()
        {
            // Uses the view model's viewed page index as the last page of document 1.
            return SetPageAsLastInFirstDocument(ViewModel.ViewedPageIndex);
        }

        public Task<bool> SetLastPageAsLastInFirstDocument()
        {
            // Assumes the batch holds at least one page; an empty batch gives index -1.
            return SetPageAsLastInFirstDocument(_documentBatch!.PageCount() - 1);
        }

        public async Task<bool> SetPageAsLastInFirstDocument(int page_index)
        {
            var page_mappings = _documentBatch!.LookupPages().ToArray();
            // Nothing changes when the page is already in the first document and already ends it,
            // so no undo step is added for a no-op.
            if (page_mappings[page_index].DocumentIndex > 0 || page_mappings[page_index].Page.SeparatorType != DocumentSeparators.EndOfDocument)
            {
                _logger.LogInformation("User has set the last page of the first document to page {PageNumber}", page_index + 1);
                _job!.BatchContext.Batch.AddSnapshot($"Setting Last Page of Document 1 to {page_index + 1}", _job!.ViewManager.ViewedPageIndex);

                // The mappings are looked up again after the snapshot, and the edits are made on
                // this fresh lookup rather than on the one used for the check.
                page_mappings = _documentBatch!.LookupPages().ToArray();
                page_mappings[page_index].Page.SeparatorType = DocumentSeparators.EndOfDocument;
                //set others upbefore to None
                foreach (var x in page_mappings.Take(page_index))
                {
                    // Clearing every earlier separator makes pages 0..page_index form one
                    // document; for page_index 3, pages 0 to 2 become None, page 3 becomes
                    // EndOfDocument, and later pages keep their markers.
                    x.Page.SeparatorType = DocumentSeparators.None;
                }
                //set first page if auto
                if (page_index > 0 && page_mappings.First().Page.AutoSeparatorType == DocumentSeparators.StartOfDocument)
                {
                    page_mappings.First().Page.SeparatorType = DocumentSeparators.StartOfDocument;
                }

                await UpdateJobBatchOrLocalBatch(page_mappings);
            }
            return true;
        }

        public async Task<bool> ToggleSeparator()
        {
            var page_mappings = _documentBatch!.LookupPages().ToArray();
            var page_index = ViewModel.ViewedPageIndex;

            var batch = _job!.BatchContext.Batch;
            // The snapshot label is built from the state before the toggle: any non-None type is
            // described as going to "Regular", and None as going to "Separator".
            batch.AddSnapshot($"Toggling Page {page_index + 1} type to {(page_mappings[page_index].Page.SeparatorType != DocumentSeparators.None ? "Regular" : "Separator")}", _job!.ViewManager.ViewedPageIndex);
            page_mappings = _documentBatch.LookupPages().ToArray();
            // Any separator type, including StartOfDocument or EndOfDocument, toggles to None,
            // while None always toggles to Other; toggling twice therefore does not bring back the
            // original type.
            page_mappings[page_index].Page.SeparatorType = page_mappings[page_index].Page.SeparatorType != DocumentSeparators.None ? DocumentSeparators.None : DocumentSeparators.Other;
            await UpdateJobBatchOrLocalBatch(page_mappings);

            return true;
        }

        public async Task<bool> ClearAllManualSeparators()
        {
            var page_mappings = _documentBatch!.LookupPages().ToArray();
            // A manual separator is any page whose SeparatorType differs from its
            // AutoSeparatorType; when there are none, no snapshot or update is made.
            if (page_mappings.Any(page_mapping => page_mapping.Page.SeparatorType != page_mapping.Page.AutoSeparatorType))
            {
                _job!.BatchContext.Batch.AddSnapshot("Clearing all manual separators", _job!.ViewManager.ViewedPageIndex);
                page_mappings = _documentBatch.LookupPages().ToArray();
                foreach (var page_mapping in page_mappings)
                {
                    // Every page goes back to its automatic type, which also restores automatic
                    // separators that had been removed by hand.
                    page_mapping.Page.SeparatorType = page_mapping.Page.AutoSeparatorType;
                }

                await UpdateJobBatchOrLocalBatch(page_mappings);
            }
            return true;
        }

        private static string BuildLicenseText(AppContext app_context, ILogger logger)
        {
            // License text is shown only for a syntactically valid, correctly named, non-trial
            // license; otherwise the result is an empty string.
            bool should_show_license_status = app_context.License.IsValidSyntax && app_context.License.IsValidName &&
                                              app_context.License.LicenseType != LicenseTypes.Trial;
            return should_show_license_status ? string.Join(" ", StartupCommon.GetLicenseMessage(app_context.License, logger)) : string.Empty;
        }

        public Task<bool> AdjustBrightnessAndColourLevelOfPages(TargetPages target_pages)
        {
            // Pending annotations are committed first so that the enhancement works on the pages
            // as the user sees them.
            CommitAnnotationsToPages(); ;
            var actual_selected = SelectedOrViewedPageIndexes()?.ToArray();
            // With no selected or viewed pages the dialog is not shown, and the method returns
            // true.
            if (actual_selected != null && actual_selected.Any())
            {
                try
                {
                    // A fresh baseline that the slider listener compares against while the dialog
                    // is open; the finally block clears it on every exit, including the return of
                    // the EnhancePages task, before that task completes.
                    _currentColourAndBrightness = new ColourAndBrightness();
                    // Only the viewed page is inspected; for a bitonal page the dialog is told to
                    // leave colour adjustment off.
                    var image_info = ImageInfoQuery.GetImageInfo(_documentBatch!.LookupPage(ViewModel.ViewedPageIndex).Page.PageReference, _logger);
                    using (var dialog = new ColourAndBrightness_Form(_appContext, _logger))
                    {
                        var result = dialog.ShowColourAndBrightnessDialog(this, _currentColourAndBrightness, !image_info.IsBitonal, ViewWin32Window);
                        if (result != null)
                        {
                            if (result.ColourIsSet || result.BrightnessIsSet)
                            {
                                // A null target means no pages were chosen for "Adjust Image
                                // Levels", and the method falls through to the cancel path.
                                var target = DetermineTargetPageIndexesOrNull("Adjust Image Levels", target_pages)?.ToArray();
                                if (target != null)
                                {
                                    var enhancements = new List<ImageEnhancement>();
                                    if (result.ColourIsSet)
                                    {
                                        // The RGB adjustment carries a ColourOrGrayscaleCondition,
                                        // while brightness below uses AlwaysEnhanceCondition; when
                                        // both are set, the RGB enhancement is first in the array.
                                        enhancements.Add(new ImageEnhancement
                                        {
                                            Enhancement = new AdjustRgbEnhancement(result.Red, result.Green, result.Blue),
                                            Condition = new ColourOrGrayscaleCondition(),
                                        });
                                    }
                                    if (result.BrightnessIsSet)
                                    {
                                        enhancements.Add(new ImageEnhancement
                                        {
                                            Enhancement =
                                                new AdjustBrightnessEnhancement(Convert.ToInt16(result.Brightness)),
                                            Condition = AlwaysEnhanceCondition.Instance,
                                        });
                                    }
                                    return EnhancePages(target, enhancements.ToArray());
                                }
                            }
                        }
                        //otherwise we've canceled out of the dialog
                        ((MainView)View).MainImageXView.PreviewColourAndBrightness(null);
                        return Task.FromResult(true);//just continue
                    }
                }
                finally
                {
                    _currentColourAndBrightness = null;
                }
            }
            return Task.FromResult(true);
        }
        //the slider is being moved, so let's preview
        void IColourAndBrightnessListener.ColourOrBrightnessChanged(ColourAndBrightness colour_and_brightness)
        {
            // Each change is previewed, and then stored as the new baseline for the next
            // comparison.
            if (!colour_and_brightness.HasTheSameValueAs(_currentColourAndBrightness)) //as the two events can fire for the same thing, check to make sure we need to do something
            {
                ((MainView)View).MainImageXView.PreviewColourAndBrightness(colour_and_brightness);
                _currentColourAndBrightness = colour_and_brightness;
            }
        }

        private Task<bool> PasteImageFromClipboard()
        {
            // Without an image on the clipboard, nothing happens and the result is still true.
            if (Clipboard.ContainsImage())
            {
                if (!ViewModel.AnnotationToolbarEnabled)
                {
                    ToggleAnnotationToolbar();
                }
                // Checked again after the toggle, because turning on the annotation toolbar is not
                // assumed to succeed.
                if (ViewModel.AnnotationToolbarEnabled)
                //are we an annotation OverlayHandler? (this can change from page to page, if mixture of tiff and pdfs)
                {
                    if (ViewModel.CurrentImageOverlayHandler is AnnotationOverlayHandler ovenrlay_handler)
                    {
                        var view = (MainView)View;
                        // A temporary 1x1 white image in a temporary view receives the clipboard
                        // contents and is then handed to the overlay handler; both objects are
                        // disposed when the using blocks end.
                        using (var imx = new ImageXView(view.MainImageXView.ImagXpress))
                        using (var newimage = new ImageX(view.MainImageXView.ImagXpress, 1, 1, 1, Color.White))
                        {
                            imx.Image = newimage;
                            imx.PasteFromClipboard();
                            ovenrlay_handler.PasteImage(newimage);
                        }
                    }
                }
            }
            return Task.FromResult(true);
        }

        private void ImportFolderStatus_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only changes to AutoUpdate are handled; other ImportFolderStatus properties are
                // ignored.
                if (e.PropertyName == nameof(ViewModel.ImportFolderStatus.AutoUpdate))
                {
                    // Acting only when the view value differs from the saved setting means the
                    // AutoUpdate assignment in StartRemainingFilesDisplay, which writes back the
                    // value just saved, causes no further work if it raises this event again.
                    if (_job!.JobConfiguration.ShowRemainingFiles != ViewModel.ImportFolderStatus.AutoUpdate)
                    {
                        _job.JobConfiguration.ShowRemainingFiles = ViewModel.ImportFolderStatus.AutoUpdate;
                        //this is just saving the user preference and not an error, so ignore failure
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                        if (ViewModel.ImportFolderStatus.AutoUpdate)
                        {
                            // Starting runs one count straight away and then starts the timer;
                            // stopping also hides the status.
                            StartRemainingFilesDisplay();
                        }
                        else
                        {
                            StopRemainingFilesDisplay();
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                // Exceptions are logged and not rethrown, so a failure here does not propagate
                // from the PropertyChanged event.
                _logger.LogError("{ex}", e2);
            }
        }

        private DispatcherTimer CreateRemainingFilesTimer()
        {
            // Recounts every 180 seconds at background priority on the view's dispatcher, so the
            // tick runs on the UI thread and can update the view model directly.
            return new DispatcherTimer(TimeSpan.FromSeconds(180.0), DispatcherPriority.Background,
                (sender, e) =>
                {
                    UpdateRemainingFilesCount();
                },
                View.Dispatcher);
        }

        private void StartRemainingFilesDisplay()
        {
            if (_job!.JobConfiguration.ShowRemainingFiles)
            {
                // The count is taken once before the timer starts, so the first figure does not
                // wait for the first 180-second tick.
                UpdateRemainingFilesCount();

                _logger.LogDebug("Starting remaining files timer");
                _lazyRemainingFilesTimer.Value.Start();
            }
            else
            {
                // With the setting off, the status stays visible but shows a prompt in place of a
                // count.
                ViewModel.ImportFolderStatus.StatusMessage = "(show files remaining)";
                ViewModel.ImportFolderStatus.StatusTooltip = string.Empty;
            }
            //put this last so we don't flicker whilst we query the folder
            ViewModel.ImportFolderStatus.AutoUpdate = _job.JobConfiguration.ShowRemainingFiles;
            ViewModel.ImportFolderStatus.Visible = true;
        }

        private void StopRemainingFilesDisplay()
        {
            // The timer is stopped only if it has already been created and is running, so a timer
            // is never built just to stop it.
            if (_lazyRemainingFilesTimer.IsValueCreated && _lazyRemainingFilesTimer.Value.IsEnabled)
            {
                _logger.LogDebug("Stopping remaining files timer");
                _lazyRemainingFilesTimer.Value.Stop();
            }
            ViewModel.ImportFolderStatus.Visible = false;
            ViewModel.ImportFolderStatus.StatusMessage = string.Empty;
            ViewModel.ImportFolderStatus.StatusTooltip = string.Empty;
        }

        private void UpdateRemainingFilesCount()
        {
            // Counting applies only to batches whose initial source is a file and to jobs with an
            // import folder context; otherwise the status text is left as it is.
            if (_job?.ImportFolderContext != null && _job?.BatchContext?.Batch?.InitialSource == BatchSources.File)
            {
                // A selected subfolder takes priority; when it is null or empty, the job's base
                // folder is counted.
                var folder_path = string.IsNullOrEmpty(_job.ImportFolderContext.SelectedFolder) ? _job.ImportFolderContext.BaseFolder : _job.ImportFolderContext.SelectedFolder;
                ViewModel.ImportFolderStatus.StatusTooltip = folder_path;
                if (Directory.Exists(folder_path))
                {
                    var sw = Stopwatch.StartNew();
                    // The count runs synchronously on the calling thread, timer ticks included,
                    // using the job's own file filter and including subfolders; the elapsed time
                    // is logged at debug level.
                    var file_count = FileSystemEnumerator
                        .CreateFileSystemEnumeratorFromJob(_job.JobConfiguration, folder_path, _logger)
                        .FileCountIncludingChildren();
                    sw.Stop();
                    _logger.LogDebug($"UpdateRemainingFilesCount: {file_count} files in {sw.ElapsedMilliseconds}ms");
                    ViewModel.ImportFolderStatus.StatusMessage = $"{file_count} remaining";
                }
                else
                {
                    // A folder that no longer exists is reported as zero remaining rather than
                    // treated as an error.
                    ViewModel.ImportFolderStatus.StatusMessage = "0 remaining (folder deleted)";
                }
            }
        }

        public void EnableConfigOverview()
        {
            // Sets both the view flag and the startup setting, so the config overview is enabled
            // in the UI and in the app context.
            ViewModel.EnableConfigOverview = true;
            _appContext.Startup.EnableConfigOverview = true;
        }
        //predicates for enabling commands

        /// <summary>
        /// Close the current application.
        /// </summary>
        private void Close()
        {
            _appViewManager.Close(CloseReason.UserRequested);
        }

        private bool CanClose()
        {
            // CanClose and CanCancelAcquire share the same rule: available whenever no operation
            // is busy.
            return !ViewModel.IsBusy;
        }

        private bool CanCancelAcquire()
        {
            return !ViewModel.IsBusy;
        }

        private bool CanLoad()
        {
            // Loading is offered only when no batch is open.
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded;
        }

        private bool CanNew()
        {
            return !ViewModel.IsBusy && !ViewModel.ShowKfiPanel;
        }

        private Task New()
        {
            // New, NewRepeat and NewAndAppend differ only in the batch action: Append, Replace and
            // Insert respectively.
            return AcquirePagesAsync(BatchPageActions.Append);
        }

        private bool CanNewRepeat()
        {
            // Repeat and append need a loaded batch, and all three acquire commands are disabled
            // while the KFI panel is shown.
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel;
        }

        private Task NewRepeat()
        {
            return AcquirePagesAsync(BatchPageActions.Replace);
        }

        private bool CanNewAndAppend()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel;
        }

        private Task NewAndAppend()
        {
            return AcquirePagesAsync(BatchPageActions.Insert);
        }

        private bool CanSave()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel;
        }

        private bool CanOpen()
        {
            // Open stays available with a batch loaded only when non-job commands are allowed.
            return !ViewModel.IsBusy && (!ViewModel.BatchIsLoaded || ViewModel.AllowNonJobCommands);
        }

        private bool CanSaveAs()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanShowJobFields()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;
        }

        private bool CanShowEditBatch()
        {
            // Editing, uploading and routing batches are offered only when no batch is open;
            // upload and route also need their feature flags.
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded;
        }

        private bool CanUpload()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.UploadEnabled;
        }

        private bool CanRoute()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.RoutingEnabled;
        }

        private bool CanCancel()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private Task Cancel()
        {
            // Cancelling closes the open batch with AbortFurtherProcessing.
            return UserCloseIncompleteBatchAsync(CloseBatchOptions.AbortFurtherProcessing);
        }

        private bool CanDeletePage()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanCopyPage()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanCutPage()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanPastePage()
        {
            // Pasting a page needs no loaded batch, only an idle presenter.
            return !ViewModel.IsBusy;
        }

        private bool CanMinimizeRibbon()
        {
            return !ViewModel.IsBusy;
        }

        private Task<bool> Rotate90(TargetPages t)
        {
            return EnhanceTargetPages("Rotate Left 90°", t, new[]
            {
                new ImageEnhancement
                {
                    // A negative angle is the left turn, matching the "Rotate Left 90°" label;
                    // Rotate90CW uses +90 for the right turn.
                    Enhancement = new RotateEnhancement(-90),
                    Condition = AlwaysEnhanceCondition.Instance,
                }
            });
        }
        /// <summary>
        /// The rotation predicates ignore the target argument; availability depends only on being
        /// idle with a batch loaded.
        /// </summary>
        private bool CanRotate90(TargetPages _)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private Task<bool> Rotate90CW(TargetPages t)
        {
            return EnhanceTargetPages("Rotate Right 90°", t, new[]
            {
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(90),
                    Condition = AlwaysEnhanceCondition.Instance,
                }
            });
        }
        private bool CanRotate90CW(TargetPages _)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private Task<bool> Rotate180(TargetPages t)
        {
            return EnhanceTargetPages("Rotate 180°", t, new[]
            {
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(180),
                    Condition = AlwaysEnhanceCondition.Instance,
                }
            });
        }
        private bool CanRotate180(TargetPages _)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private Task<bool> RotateCustom(TargetPages t)
        {
            // The angle is asked for from the user by PromptForCustomRotation rather than fixed
            // here.
            return PromptForCustomRotation(t);
        }
        private bool CanRotateCustom(TargetPages _)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanRotateAll(TargetPages _)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }
    }
}
