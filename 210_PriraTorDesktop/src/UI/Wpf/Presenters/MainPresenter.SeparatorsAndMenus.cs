/*
 * Handles the main window's page and batch commands: separator pages, page export and import,
 * colour and brightness edits, clipboard image paste, the remaining-files status line, and the
 * enable checks behind the menus. Each separator edit first adds a named snapshot to the batch,
 * then reads the page mappings again, changes their separator types and passes them to
 * UpdateJobBatchOrLocalBatch. The colour dialog and its listener callback share
 * _currentColourAndBrightness so that only changed values are previewed. Remaining-files counting
 * is switched on and off from the ImportFolderStatus AutoUpdate property, which saves the job
 * setting and starts or stops a lazily created dispatcher timer.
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
using PriraTor.UI.Wpf.Framework;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Images;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Documents;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Licensing.Models;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Documents;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;
using PriraTor.Windows.Native;
using PriraTor.Documents.Abstractions;
using AppContext = PriraTor.Core.Common.AppContext;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using DialogResult = System.Windows.Forms.DialogResult;
using FileDialog = PriraTor.Windows.Native.OIFileDialog;
using MessageBox = System.Windows.MessageBox;
using Path = PriraTor.IO.PathUtil;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter :
        PresenterBaseDeprecated<MainViewModel, UserControl>,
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
        #region IJobViewManager

        /// <summary>
        /// With batch scanning on, only the selected or viewed pages are exported; otherwise every
        /// page is. For example, with five pages and indexes 1 and 3 selected, the references of
        /// the second and fourth pages go to the TIFF export.
        /// </summary>
        public Task<bool> ExportPages(string image_type)
        {
            // The full reference array is built first so that page indexes from the selection can
            // be mapped straight to references by position.
            var all_pages = _documentBatch.Pages().Select(page => page.PageReference).ToArray();
            // Selected indexes are used as positions in all_pages, so they must be in the range 0
            // to page count minus one.
            var pages_to_export = _jobContext.Job.UseBatchScanning ? SelectedOrViewedPageIndexes()
                .Select(i => all_pages[i]).ToArray() : all_pages;
            return PageExportToTiffManager.ExportPagesToTiff(image_type, _jobContext.Job, pages_to_export, _appContext,
                _jobContext.ItemProgressFactory, ViewWin32Window, _logger);
        }

        /// <summary>
        /// Runs the import-file action in Append mode, so the chosen file's pages go after the
        /// current batch. The user starts the import, and the EDRMS option depends on the job and
        /// application settings. The result is always true, whatever the action did.
        /// </summary>
        public async Task<bool> ImportAdditionalDocument()
        {
            var action_options = new JobActionOptions
            {
                Action = JobUserActions.SelectImportFile,
                SelectImportFile = new SelectImportFileOptions
                {
                    InitiatorOptions = new InitiatorOptions{ Initiator = JobInitiators.User},
                    Job = _jobContext.Job,
                    ImportFromEdrms = JobUtil.ImportFromEdrmsEnabled(_jobContext.Job, _appContext, _logger),
                    PagesActionOptions = new PageRangeActionOptions { BatchPageAction = BatchPageActions.Append }
                }
            };

            await PerformJobAction(action_options);

            return true;
        }
        
        /// <summary>
        /// Finds the separator file to insert, snapshots the batch, imports the separator at
        /// insert_at_index, tells the view the batch changed, and returns whether the import
        /// succeeded.
        /// </summary>
        public async Task<bool> InsertSeparatorPage(string separator_name, string separator_file_name, int insert_at_index, bool replace_existing_page)
        {
            var job = _jobContext.Job;

            // Creates the job's separator folder, with its default image, the first time it is
            // needed.
            var separator_folder = PrepareSeparatorFolder(job);
            var file = PathUtil.Combine(separator_folder, separator_file_name);

            // The window handle is passed so this step can involve the user. An empty result means
            // there is nothing to insert, which counts as success and leaves the batch without a
            // snapshot.
            var file_to_use = JobUtil.GetSeparatorFileName(file, separator_folder, separator_name, ViewWin32Window, _logger);

            if (string.IsNullOrEmpty(file_to_use))
                return true;

            // The snapshot is added before the import changes the batch, and it records the page
            // being viewed at that moment.
            _jobContext.BatchContext.Batch.AddSnapshot($"Insert {separator_name} Separator Page", _jobContext.ViewManager.ViewedPageIndex);

            var import_result = await JobManager.ImportSeparator(_appContext, _jobContext, file_to_use, insert_at_index,
                replace_existing_page, _memoryServices, _logger, _eventNotifier);
            // The view manager must see the new batch before the viewed index is adjusted below.
            await _jobContext.ViewManager.BatchChanged(_jobContext.BatchContext.Batch);

            // An insert at or before the viewed page moves the display forward by one. For
            // example, while viewing index 3, inserting at index 2 displays index 4.
            if (insert_at_index <= _jobContext.ViewManager.ViewedPageIndex)
                DisplayPage(_jobContext.ViewManager.ViewedPageIndex + 1);

            // Refreshes the undo button, since the snapshot above may have made undo possible.
            ViewModel.CanUndo = _documentBatch.CanUndo;

            return import_result.Succeeded;
        }

        /// <summary>
        /// Asks for a TIFF path in the job's separator folder and renders the single page there
        /// with fallback render settings. A cancelled dialog does nothing, and the result is true
        /// in every outcome.
        /// </summary>
        public Task<bool> SavePageAsSeparator(DocumentPage page, string separator_name, string default_file_name)
        {
            var job = _jobContext.Job;

            //get the separator folder
            var separator_folder = PrepareSeparatorFolder(job);

            //open a save as dialog
            using (var dialog = new FileDialog(FileDialogTypes.FileSave, false))
            {
                dialog.DirectoryPath = separator_folder;
                dialog.FilePath = Path.Combine(separator_folder, default_file_name);

                dialog.AddFileType(@"TIFF Images", @"*.tif");
                dialog.Title = $@"Save {separator_name} Separator Page";

                var result = dialog.ShowDialog(ViewWin32Window);
                if (result == DialogResult.OK)
                {
                    var file_name = dialog.FilePath ?? string.Empty;
                    // Any file already at the chosen path is deleted before the new page is
                    // rendered to that path.
                    if (File.Exists(file_name))
                    {
                        //delete the existing first
                        var file_deleter = new LoggedSafeFileDeleter(_logger);
                        file_deleter.Delete(file_name);
                    }

                    //save, render and close the file
                    var image_save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions((ImageXFormat)ImagXpressSaveFormats.TIFF);
                    // Every render setting comes from the fallback factories, so job or user
                    // render settings play no part here.
                    var render_pdf_options = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                    var render_to_image_options = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                    var render_options = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();

                    var doc_renderer_factory = new ImageDocumentRendererFactory(render_pdf_options,
                        render_to_image_options, image_save_options, _logger);

                    //setup the temporary build dir, makes sure the directories are present
                    var tempPath = PathUtil.Combine(ApplicationInstance.TempFolder, "TempRender");
                    
                    // The render needs a temporary build folder under the application temp folder;
                    // it is created if absent.
                    var result_folder_create = DirectoryUtil.Create(tempPath, _logger);
                    if (result_folder_create != FileSystemResult.Ok)
                    {
                        // A folder that can't be created stops the save with an exception instead
                        // of a notification.
                        throw new DirectoryNotFoundException($"Unable to create directory '{tempPath}'");
                    }

                    render_options.TempBuildFolder = tempPath;
                    // Renders just this one page reference to the chosen file, with no way to
                    // cancel.
                    var result_render = DocumentRenderer.Render(new[] { page.PageReference }, file_name, doc_renderer_factory, render_options, CancellationToken.None, _logger);

                    // Success shows a fading message; failure is logged as a warning and shown
                    // with the render exception's message.
                    if (result_render.Success)
                    {
                        FadingNotification.ShowDialog( $"Page saved successfully to '{file_name}'", ViewWin32Window, _logger);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser($"Failed to save page to '{file_name}' - {result_render.Exception.Message}",
                            "Save Error");
                    }
                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The folder path is CommonDataFolder\Separator_Pages\&lt;job name&gt;. It is created on
        /// first use and seeded with the sample def_sep.tif copied as black_def_sep.tif.
        /// </summary>
        public string PrepareSeparatorFolder(PriraTor.Configuration.Models.JobConfiguration job)
        {
            var separator_folder = PathUtil.Combine(_appContext.CommonDataFolder, "Separator_Pages", job.Name);
            var sample_image_file = PathUtil.Combine(_appContext.CommonDataFolder, "Samples", "def_sep.tif");
            var existing_image_file = PathUtil.Combine(separator_folder, "black_def_sep.tif");

            // The seeding happens only when the folder itself is new. If the folder exists but the
            // copied image was removed, the image is not restored.
            if (!Directory.Exists(separator_folder))
            {
                Directory.CreateDirectory(separator_folder);
                // The copy target can't already exist, since its folder was created on the line
                // before. File.Copy throws if the sample image is missing.
                File.Copy(sample_image_file, existing_image_file);
            }

            return separator_folder;
        }

        /// <summary>
        /// Uses the index of the page shown in the viewer.
        /// </summary>
        public Task<bool> SetCurrentPageAsLastInFirstDocument() => SetPageAsLastInFirstDocument(base.ViewModel.ViewedPageIndex);

        /// <summary>
        /// The last page is at PageCount minus one; for a ten-page batch that is index 9.
        /// </summary>
        public Task<bool> SetLastPageAsLastInFirstDocument() => SetPageAsLastInFirstDocument(_documentBatch.PageCount() - 1);

        /// <summary>
        /// Makes page_index the final page of the first document by marking it EndOfFirstDocument
        /// and clearing separators on every earlier page. Nothing changes when the page is already
        /// in the first document with that mark.
        /// </summary>
        public async Task<bool> SetPageAsLastInFirstDocument(int page_index)
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            // The check uses the mappings read before any snapshot. For example, page 3 in
            // document 0 already marked EndOfFirstDocument fails both tests, so the method returns
            // true without a snapshot.
            if (page_mappings[page_index].DocumentIndex > 0
                || page_mappings[page_index].Page.SeparatorType != DocumentSeparators.EndOfFirstDocument)
            {
                _logger.LogInformation("User has set the last page of the first document to page {PageNumber}", page_index + 1);

                // The snapshot text uses 1-based page numbers, while page_index is 0-based.
                _jobContext.BatchContext.Batch.AddSnapshot($"Setting Last Page of Document 1 to {page_index + 1}", _jobContext.ViewManager.ViewedPageIndex);
                // The mappings are read again after the snapshot, so the edits apply to the pages
                // the batch holds from then on and not to the array used for the check.
                page_mappings = _documentBatch.LookupPages().ToArray();

                page_mappings[page_index].Page.SeparatorType = DocumentSeparators.EndOfFirstDocument;

                // Take(page_index) covers only the pages before the target. For index 4, pages 0
                // to 3 lose their separator types.
                foreach (var page_mapping in page_mappings.Take(page_index))
                {
                    page_mapping.Page.SeparatorType = DocumentSeparators.None;
                }

                // If the first page was auto-detected as a separator, it gets its Auto type back
                // after the loop cleared it. This applies only when the target is not the first
                // page itself, because that page just received EndOfFirstDocument.
                if (page_index > 0 && page_mappings.First().Page.AutoSeparatorType == DocumentSeparators.Auto)
                    page_mappings.First().Page.SeparatorType = DocumentSeparators.Auto;

                await UpdateJobBatchOrLocalBatch(page_mappings);
            }
            return true;
        }

        /// <summary>
        /// Switches the viewed page between a regular page and a manual separator. Any type other
        /// than None, including Auto and EndOfFirstDocument, becomes None, and None becomes
        /// Separator.
        /// </summary>
        public async Task<bool> ToggleSeparator()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();
            var index = base.ViewModel.ViewedPageIndex;

            // The snapshot label is worked out from the type before the toggle. For example, a
            // page now None is described as toggling to "Separator".
            _jobContext.BatchContext.Batch.AddSnapshot($"Toggling Page {index + 1} type to {(page_mappings[index].Page.SeparatorType != DocumentSeparators.None ? "Regular" : "Separator")}", _jobContext.ViewManager.ViewedPageIndex);
            // The mappings are read again after the snapshot before they are changed, as in the
            // other separator edits.
            page_mappings = _documentBatch.LookupPages().ToArray();

            page_mappings[index].Page.SeparatorType = page_mappings[index].Page.SeparatorType != DocumentSeparators.None
                        ? DocumentSeparators.None : DocumentSeparators.Separator;

            await UpdateJobBatchOrLocalBatch(page_mappings);
            return true;
        }

        /// <summary>
        /// A manual separator is any page whose SeparatorType differs from its AutoSeparatorType.
        /// Each page is set back to its auto-detected type.
        /// </summary>
        public async Task<bool> ClearAllManualSeparators()
        {
            var page_mappings = _documentBatch.LookupPages().ToArray();

            //check to make sure a snapshot is actually needed
            if (page_mappings.Any(page_mapping => page_mapping.Page.SeparatorType != page_mapping.Page.AutoSeparatorType))
            {
                // A snapshot is added only when at least one page differs, so an undo entry is not
                // created when nothing would change.
                _jobContext.BatchContext.Batch.AddSnapshot($"Clearing all manual separators", _jobContext.ViewManager.ViewedPageIndex);
                page_mappings = _documentBatch.LookupPages().ToArray();
                foreach (var page_mapping in page_mappings)
                {
                    page_mapping.Page.SeparatorType = page_mapping.Page.AutoSeparatorType;
                }

                await UpdateJobBatchOrLocalBatch(page_mappings);
            }

            return true;
        }

        /// <summary>
        /// Joins the license message parts with spaces, but only for a license with valid syntax
        /// and name that is not of the Time type. Every other case gives an empty string.
        /// </summary>
        private static string BuildLicenseText(AppContext app_context, ILogger logger)
        {
            if (app_context.License.IsValidSyntax && app_context.License.IsValidName && app_context.License.LicenseType != LicenseTypes.Time)
                return string.Join(" ", StartupCommon.GetLicenseMessage(app_context.License, logger));

            return String.Empty;
        }

        /// <summary>
        /// Opens the colour and brightness dialog for the selected pages, or for the viewed page,
        /// and applies the chosen adjustments as enhancements. With no pages it does nothing and
        /// returns true.
        /// </summary>
        public Task<bool> AdjustBrightnessAndColourOfPages()
        {
            // Pending annotations are written into the pages before any enhancement is chosen.
            CommitAnnotationsToPages();
            var selected_pages = SelectedOrViewedPageIndexes()?.ToArray();
            if (selected_pages != null && selected_pages.Any())
            {
                try
                {
                    // A fresh value here is the baseline that the listener callback compares
                    // against while the dialog is open.
                    _currentColourAndBrightness = new ColourAndBrightness();

                    var page = _documentBatch.LookupPage(base.ViewModel.ViewedPageIndex).Page;
                    // Only the viewed page's image is queried. Its bitonal flag decides whether
                    // colour options are offered in the dialog, even when several pages are
                    // selected.
                    var image_info = ImageInfoQuery.GetImageInfo(page.PageReference, _logger);

                    using (var colourAndBrightnessDialog = new ColourAndBrightness_Form(_appContext, _logger))
                    {
                        var colour_and_brightness = colourAndBrightnessDialog.ShowColourAndBrightnessDialog(this, _currentColourAndBrightness, !image_info.IsBitonal, ViewWin32Window);

                        // A null result, or a result with neither part set, is treated as no
                        // change, and the preview is cleared instead.
                        if (colour_and_brightness != null && (colour_and_brightness.ColourIsSet || colour_and_brightness.BrightnessIsSet))
                        {
                            var enhancements = new List<ImageEnhancement>();

                            // The RGB adjustment carries a colour-or-grayscale condition, so the
                            // enhancement code decides per page whether it applies.
                            if (colour_and_brightness.ColourIsSet)
                            {
                                var colour_enhancement = new ImageEnhancement
                                {
                                    Enhancement = new AdjustRgbEnhancement(colour_and_brightness.Red,
                                        colour_and_brightness.Green, colour_and_brightness.Blue),
                                    Condition = new ColourOrGrayscaleCondition()
                                };
                                enhancements.Add(colour_enhancement);
                            }

                            // Brightness uses the always condition and is converted to a 16-bit
                            // value; Convert.ToInt16 throws if the value is outside that range.
                            if (colour_and_brightness.BrightnessIsSet)
                            {
                                var brightness_enhancement = new ImageEnhancement
                                {
                                    Enhancement = new AdjustBrightnessEnhancement(Convert.ToInt16(colour_and_brightness.Brightness)),
                                    Condition = AlwaysEnhanceCondition.Instance
                                };
                                enhancements.Add(brightness_enhancement);
                            }
                            // Colour comes before brightness in the array when both are set. The
                            // finally block still runs when this return hands back the task.
                            return EnhancePages(selected_pages, enhancements.ToArray());
                        }
                        else
                        {
                            ((MainView)View).MainImageXView.PreviewColourAndBrightness(null);
                        }
                    }
                }
                finally
                {
                    // Clearing the shared value ends the comparison baseline once the dialog has
                    // closed, whatever the outcome.
                    _currentColourAndBrightness = null;
                }
            }
            
            return Task.FromResult(true);
        }

        /// <summary>
        /// Called while the dialog is open. It redraws the preview only when the new values differ
        /// from the last ones previewed, then stores them as the new baseline.
        /// </summary>
        void IColourAndBrightnessListener.ColourOrBrightnessChanged(ColourAndBrightness colour_and_brightness)
        {
            if (!colour_and_brightness.HasTheSameValueAs(_currentColourAndBrightness))
            {
                ((MainView)View).MainImageXView.PreviewColourAndBrightness(colour_and_brightness);

                _currentColourAndBrightness = colour_and_brightness;
            }
        }

        /// <summary>
        /// Pastes a clipboard image into the annotation overlay. If the toolbar is hidden it is
        /// shown first, and nothing happens when the clipboard holds no image.
        /// </summary>
        private Task<bool> PasteImageFromClipboard()
        {
            if (Clipboard.ContainsImage())
            {
                if (!base.ViewModel.AnnotationToolbarEnabled)
                {
                    ToggleAnnotationToolbar();
                }

                //check the toolbar has been shown
                if (base.ViewModel.AnnotationToolbarEnabled)
                {
                    // Only an annotation overlay handler can take the pasted image; any other
                    // handler type means no paste.
                    var currentHandler = base.ViewModel.CurrentImageOverlayHandler as AnnotationOverlayHandler;
                    if (currentHandler != null)
                    {
                        var main_view = (MainView)View;
                        // Create a temporary ImageX object.
                        using (var tempImageView = new ImageXView(main_view.MainImageXView.ImagXpress))
                        {
                            // A 1 by 1 white image gives the temporary view an image to paste
                            // into. The image and the view are disposed when the paste is done.
                            using (var tempImage = new ImageX(main_view.MainImageXView.ImagXpress, 1, 1, 1, Color.White))
                            {
                                tempImageView.Image = tempImage;

                                // Paste the contents of the clipboard into the image control.
                                tempImageView.PasteFromClipboard();

                                // Paste into the annotation overlay
                                currentHandler.PasteImage(tempImage);
                            }
                        }
                    }
                }
            }

            return Task.FromResult(true);
        }

        #endregion

        #region UI handlers

        /// <summary>
        /// Responds only to AutoUpdate changes that differ from the job's ShowRemainingFiles
        /// setting. When StartRemainingFilesDisplay writes back the same value, the guard stops it
        /// from saving or restarting again.
        /// </summary>
        private void ImportFolderStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(ViewModel.ImportFolderStatus.AutoUpdate)
                    && _jobContext.Job.ShowRemainingFiles != ViewModel.ImportFolderStatus.AutoUpdate)
                {
                    // The new choice is stored on the job and the application settings are saved,
                    // so it persists.
                    _jobContext.Job.ShowRemainingFiles = ViewModel.ImportFolderStatus.AutoUpdate;
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    if (ViewModel.ImportFolderStatus.AutoUpdate)
                    {
                        StartRemainingFilesDisplay();
                    }
                    else
                    {
                        StopRemainingFilesDisplay();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, because this runs as a property-changed
                // handler.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// The timer recounts the remaining files every 180 seconds at background priority on the
        /// view's dispatcher, so each tick runs on the UI thread and can update the view model.
        /// </summary>
        private DispatcherTimer CreateRemainingFilesTimer()
        {
            var timer = new DispatcherTimer(
                TimeSpan.FromSeconds(180),
                DispatcherPriority.Background,
                (sender, e) =>
                {
                    UpdateRemainingFilesCount();
                },
                View.Dispatcher);

            return timer;
        }
        
        /// <summary>
        /// With the job setting on, it counts once immediately and then starts the lazily created
        /// timer. With the setting off, it shows a prompt. The status is made visible in both
        /// cases.
        /// </summary>
        private void StartRemainingFilesDisplay()
        {
            if (_jobContext.Job.ShowRemainingFiles)
            {
                UpdateRemainingFilesCount();

                _logger.LogDebug("Starting remaining files timer");
                _lazyRemainingFilesTimer.Value.Start();
            }
            else
            {
                ViewModel.ImportFolderStatus.StatusMessage = "(show files remaining)";
                ViewModel.ImportFolderStatus.StatusTooltip = null;
            }

            // Syncs the checkbox to the job setting. Because the values then match, the property
            // handler makes no further change.
            ViewModel.ImportFolderStatus.AutoUpdate = _jobContext.Job.ShowRemainingFiles;
            ViewModel.ImportFolderStatus.Visible = true;
        }

        private void StopRemainingFilesDisplay()
        {
            // The timer is only touched when it already exists and is running, so stopping never
            // creates one.
            if (_lazyRemainingFilesTimer.IsValueCreated && _lazyRemainingFilesTimer.Value.IsEnabled)
            {
                _logger.LogDebug("Stopping remaining files timer");
                _lazyRemainingFilesTimer.Value.Stop();
            }

            ViewModel.ImportFolderStatus.Visible = false;
            ViewModel.ImportFolderStatus.StatusMessage = null;
            ViewModel.ImportFolderStatus.StatusTooltip = null;
        }

        /// <summary>
        /// Counts files only when there is an import folder context and the batch first came from
        /// the scanner. Otherwise the status text stays as it is.
        /// </summary>
        private void UpdateRemainingFilesCount()
        {
            if (_jobContext?.ImportFolderContext != null && _jobContext?.BatchContext?.Batch?.InitialSource == BatchSources.Scanner)
            {
                //update the import folder info with the the new count
                var folder = string.IsNullOrEmpty(_jobContext.ImportFolderContext.SelectedFolder)
                    ? _jobContext.ImportFolderContext.BaseFolder
                    : _jobContext.ImportFolderContext.SelectedFolder;
                ViewModel.ImportFolderStatus.StatusTooltip = folder;

                //check the folder still exists
                if (Directory.Exists(folder))
                {
                    var stopwatch = Stopwatch.StartNew();
                    // The enumerator is built from the job's settings for this folder, and the
                    // count includes subfolders. The time taken goes to the debug log.
                    var enumerator = FileSystemEnumerator.CreateFileSystemEnumeratorFromJob(_jobContext.Job,
                        folder, _logger);
                    var files_remaining = enumerator.FileCountIncludingChildren();
                    stopwatch.Stop();

                    _logger.LogDebug($"{nameof(UpdateRemainingFilesCount)}: {files_remaining} files in {stopwatch.ElapsedMilliseconds}ms");

                    ViewModel.ImportFolderStatus.StatusMessage = $@"{files_remaining} remaining";
                }
                else
                {
                    // A folder that has disappeared is shown as zero remaining instead of raising
                    // an error.
                    ViewModel.ImportFolderStatus.StatusMessage = @"0 remaining (folder deleted)";
                }
            }
        }
        #endregion UI handlers

        #region File menu

        /// <summary>
        /// Closing goes through the application view manager and is marked as requested by the
        /// user.
        /// </summary>
        private void Exit()
        {
            _appViewManager.Close(CloseReason.UserRequested);
        }
        #endregion

        #region Scan menu

        /// <summary>
        /// These enable checks block commands while the presenter is busy. Some also require a
        /// loaded batch, no loaded batch, or a hidden KFI panel.
        /// </summary>
        private bool CanAcquirePagesDefault()
        {
            return !ViewModel.IsBusy;
        }

        private bool CanAfterPageAcquireScanImportDefault()
        {
            return !ViewModel.IsBusy;
        }

        /// <summary>
        /// A full acquire is only allowed when no batch is loaded.
        /// </summary>
        private bool CanAcquirePagesFull()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded;
        }

        /// <summary>
        /// Acquiring is disabled while the KFI panel is shown.
        /// </summary>
        private bool CanAcquirePages()
        {
            return !ViewModel.IsBusy && !ViewModel.ShowKfiPanel;
        }

        /// <summary>
        /// The acquire commands differ only in the batch page action: Append here, Insert for
        /// AcquireImport and Batch for AcquireScanner.
        /// </summary>
        private Task AcquireAndAppendPages()
        {
            return AcquirePagesAsync(BatchPageActions.Append);
        }

        private bool CanAcquireAndReplacePages()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded
                && !ViewModel.ShowKfiPanel;
        }

        private Task AcquireImport()
        {
            return AcquirePagesAsync(BatchPageActions.Insert);
        }

        private bool CanAcquireScanDef()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded
                && !ViewModel.ShowKfiPanel;
        }

        private Task AcquireScanner()
        {
            return AcquirePagesAsync(BatchPageActions.Batch);
        }
        
        private bool CanAddPage()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded
                && !ViewModel.ShowKfiPanel;
        }

        /// <summary>
        /// A new batch is allowed with no batch loaded, or with one loaded when non-job commands
        /// are allowed.
        /// </summary>
        private bool CanNewBatch()
        {
            return !ViewModel.IsBusy && (!ViewModel.BatchIsLoaded || ViewModel.AllowNonJobCommands);
        }
        #endregion

        #region Jobs menu

        private bool CanFinishBatch()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }


        /// <summary>
        /// Starting a job also requires job commands to be allowed.
        /// </summary>
        private bool CanStartJob()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;
        }


        /// <summary>
        /// The job can only be closed after its batch has been closed.
        /// </summary>
        private bool CanCloseJob()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded;
        }

        /// <summary>
        /// Sending and skipping upload both need no loaded batch; sending also needs upload
        /// enabled, and skipping also needs routing enabled.
        /// </summary>
        private bool CanSend()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.UploadEnabled;
        }

        private bool CanSkipUpload()
        {
            return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.RoutingEnabled;
        }

        private bool CanCloseBatch()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        /// <summary>
        /// Closes the incomplete batch with the option that skips the batch import.
        /// </summary>
        private Task CloseIncomplete()
        {
            return UserCloseIncompleteBatchAsync(CloseBatchOptions.NoBatchImport);
        }

        private bool CanExportPages()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanSaveCopy()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanPrint()
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        private bool CanSendMailDefault()
        {
            return !ViewModel.IsBusy;
        }
        #endregion

        #region rotate

        /// <summary>
        /// A -90 degree rotation with the always condition turns every target page left by a
        /// quarter turn, under the label "Rotate Left 90°".
        /// </summary>
        private Task<bool> RotateTargetPagesAntiClockwise90(TargetPages t)
        {
            var enhancement = new[]
            {
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(-90),
                    Condition = AlwaysEnhanceCondition.Instance
                }
            };

            return EnhanceTargetPages("Rotate Left 90°",t, enhancement);
        }

        #endregion

        #region rotate

        /// <summary>
        /// The rotate checks ignore the target-pages argument and depend only on busy state and a
        /// loaded batch.
        /// </summary>
        private bool CanRotateTargetPagesAntiClockwise90(TargetPages a)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        #endregion rotate

        #region rotate

        /// <summary>
        /// Positive 90 degrees turns each target page right by a quarter turn.
        /// </summary>
        private Task<bool> RotateTargetPagesClockwise90(TargetPages t)
        {
            var enhancement = new[]
            {
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(90),
                    Condition = AlwaysEnhanceCondition.Instance
                }
            };
            
            return EnhanceTargetPages("Rotate Right 90°", t, enhancement);
        }

        #endregion

        #region rotate

        private bool CanRotateTargetPagesClockwise90(TargetPages a)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        #endregion rotate

        #region Rotate180

        /// <summary>
        /// A 180 degree rotation turns each target page upside down, again with no per-page
        /// condition.
        /// </summary>
        private Task<bool> RotateTargetPages180(TargetPages t)
        {
            var enhancement = new[]
            {
                new ImageEnhancement
                {
                    Enhancement = new RotateEnhancement(180),
                    Condition = AlwaysEnhanceCondition.Instance
                }
            };
            
            return EnhanceTargetPages("Rotate 180°",t, enhancement);
        }

        #endregion

        #region rotate

        private bool CanRotateTargetPages180(TargetPages a)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        #endregion

        #region rotate

        /// <summary>
        /// The custom angle is asked for from the user and applied by PromptForCustomRotation.
        /// </summary>
        private Task<bool> RotateTargetPagesCustom(TargetPages t)
        {
            return PromptForCustomRotation(t);
        }

        #endregion rotate

        #region rotate

        private bool CanRotateTargetPagesCustom(TargetPages a)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        #endregion rotate

        #region View menu

        private bool CanViewMenuNoJob()
        {
            return !ViewModel.IsBusy;
        }

        /// <summary>
        /// The target-pages argument is not used; view commands that need pages depend only on busy
        /// state and a loaded batch.
        /// </summary>
        private bool CanViewMenus(TargetPages a)
        {
            return !ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }
        #endregion
    }
}
