/*
 * Saves the loaded pages to a PDF or TIFF file, runs job commands, and handles the zoom, print,
 * options and acquire commands of the main viewer. Every job-driven command builds a
 * JobActionOptions and goes through PerformJobAction. PerformJobAction creates the shared _job
 * lazily, gives each run a fresh _jobCts, and marks the view model busy until the run ends. After
 * each run it may drop _job again so that the next command builds a new one. The zoom commands
 * only replace ViewModel.SolleVik, and the dialog commands refresh the view model or the user
 * session once their dialog closes. SaveFileAs renders pages through a renderer factory picked
 * from the chosen file extension.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Images;
using PriraTor.Core.Printing;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Auditing.UI;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Printing;
using PriraTor.Desktop.Recognition.Text.UI.WinForms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.HelpAbout;
using PriraTor.Desktop.UI.Wpf.Options;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Native;
using PriraTor.Windows.Wpf;
using Task = System.Threading.Tasks.Task;
using HorizontalAlignment = PriraTor.Drawing.HorizontalAlignment;
using UserControl = System.Windows.Controls.UserControl;
using AdhocOcrDialogOptions = PriraTor.Desktop.Dialogs.AdhocOcrDialogOptions;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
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
        /// <summary>
        /// Returns true when the user cancels the dialog, and the render outcome otherwise, so a
        /// failed save gives false. The work is synchronous and Task.FromResult only wraps the
        /// outcome.
        /// </summary>
        private Task<bool> SaveFileAs()
        {
            using var dialog = new OIFileDialog(FileDialogTypes.SaveFile, false);
            dialog.FilePath = string.Empty;
            dialog.DirectoryPath = _previousSaveAsFolder;
            dialog.AddFileType("PDF [Text Searchable]", "*.pdf");
            dialog.AddFileType("PDF [Image Only]", "*.pdf");
            dialog.AddFileType("TIFF Images", "*.tif");
            dialog.Title = "Store Image";
            dialog.DefaultFilterName = _appContext.AppConfig.DefaultSaveFileType;

            if (dialog.ShowDialog(ViewWin32Window) == System.Windows.Forms.DialogResult.OK)
            {
                _appContext.AppConfig.DefaultSaveFileType = dialog.SelectedFilterName;
                
                var outputFile = dialog.FilePath;
                _logger.LogInformation("User selected to Save As to file '{OutputFile}'", outputFile);

                CommitAnnotationsToPages();
                
                _previousSaveAsFolder = Path.GetDirectoryName(outputFile);
                
                var renderTempFolder = PriraTor.IO.PathUtil.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, "OutputRender");
                // Declared outside the try block so the finally block can dispose it. If an
                // unsupported extension throws first, it is still null and the ?. skips disposal.
                IDocumentRendererFactory rendererFactory = null;
                try
                {
                    IRenderOptions renderOptions;
                    RenderEngines renderEngine = RenderEngines.Unknown;
                    // Lower-casing lets "Scan.TIFF" match ".tiff" and "Out.PDF" match ".pdf". A
                    // typed name such as "x.png" throws, and that exception leaves this method
                    // after the finally block has run.
                    var extension = Path.GetExtension(outputFile).ToLowerInvariant();
                    switch (extension)
                    {
                        case ".pdf":
                            renderEngine = RenderEngines.Mivoza;
                            break;
                        case ".tif":
                        case ".tiff":
                            renderEngine = RenderEngines.Images;
                            break;
                        default:
                            throw new InvalidOperationException(
                                $"No renderer is registered for the extension type '{extension}'");
                    }

                    // The first switch only ever sets Images or Mivoza. This switch turns that
                    // engine into matching render options and a renderer factory.
                    switch (renderEngine)
                    {
                        case RenderEngines.Images: // TIFF
                            // The TIFF factory takes separate options for PDF source pages and
                            // image source pages, plus TIFF save options. The general render
                            // options come from a separate fallback.
                            var imageSaveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                            var pdfRenderOptions = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
                            var imageRenderOptions = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
                            renderOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();

                            rendererFactory =
                                new ImageDocumentRendererFactory(pdfRenderOptions, imageRenderOptions, imageSaveOptions, _logger);
                            break;
                        case RenderEngines.Mivoza: // PDF
                            // Compares the filter name with the current culture, ignoring case.
                            // "PDF [Image Only]" gives false and "PDF [Text Searchable]" gives
                            // true.
                            var createSearchablePdf = dialog.SelectedFilterName.StartsWith("PDF [Text Searchable]",
                                StringComparison.CurrentCultureIgnoreCase);
                            imageSaveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
                            renderOptions = FallbackPdfDocumentRenderUtil.FallbackPdfDocumentRenderOptions(createSearchablePdf);

                            var ocrOptionsExtended = PriraTorOcrOptions.Default();
                            var ocrImageOptimizer = OcrImageOptimiserFactory.Instance.Create(true);
                            // Null-object implementations stand in for the manual OCR zone
                            // selector and the word verifier. The factory also gets default OCR
                            // options and embedded-text extraction mode.
                            rendererFactory = new MivozaPdfDocumentRendererFactory(new NullManualOcrZoneSelector(),
                                new NullOcrWordVerifier(),
                                (PdfDocumentRenderOptions)renderOptions,
                                ocrOptionsExtended,
                                ExtractPdfTextModes.Embedded,
                                null,
                                null,
                                imageSaveOptions,
                                ocrImageOptimizer,
                                _memoryServices,
                                _logger);
                            break;
                        default:
                            throw new InvalidOperationException(
                                $"No renderer handler found for the output type '{extension}'");
                    }

                    // Output to a temporary folder and then move the files rather than output directly to the destination
                    // directory. This will prevent any other application with a FileSystemWatcher from processing
                    // files that are partially saved
                    var createDirectoryResult = DirectoryUtil.Create(renderTempFolder, _logger);
                    // Throwing here skips rendering. The finally block still disposes the factory
                    // and tries to delete the folder.
                    if (createDirectoryResult != FileSystemResult.Success)
                        throw new DirectoryNotFoundException($"Unable to create directory '{renderTempFolder}'");

                    // Set after the switch so that both the TIFF and the PDF options get the same
                    // build folder.
                    renderOptions.TempBuildFolder = renderTempFolder;

                    // Sized with the batch page count to report progress. Both listeners are using
                    // declarations, so they are disposed when the try block ends, before the
                    // finally block runs.
                    using var pageRenderListener =
                        new ProgressPageRenderListener(ItemProgressFactory, _documentBatch.PageCount());
                    using var documentBuildListener = new ProgressDocumentBuilderListener(ItemProgressFactory);
                    // Passes every page of _documentBatch in batch order. CancellationToken.None
                    // means CancelJobAction, which only signals _jobCts, cannot stop this save.
                    var renderResult = DocumentRenderer.Render(_documentBatch.Pages().Select(p => p.PageReference).ToArray(),
                        outputFile,
                        rendererFactory,
                        renderOptions,
                        CancellationToken.None,
                        _logger,
                        null,
                        pageRenderListener,
                        documentBuildListener);

                    // A failed render does not throw. The user sees a warning with the exception
                    // message, or with nothing after the dash if there is no exception, and false
                    // is returned.
                    if (renderResult.Success)
                        _logger.LogInformation("Saved to file '{FilePath}' successfully", outputFile);
                    else
                        LoggingNotification.LogWarningAndShowUser(
                            $"Failed to save file '{outputFile}' - {renderResult.Exception?.Message}", "Save Error");

                    return Task.FromResult(renderResult.Success);
                }
                finally
                {
                    (rendererFactory as IDisposable)?.Dispose();

                    // Because images or PDFs may be exported to this folder, we should not delete all TIFFs in the
                    // folder as that may delete a file that we did not output otherwise we may get a file locked exception.
                    new DebugLoggedSafeDirectoryDeleter(_logger).Delete(renderTempFolder);
                }
            }

            // Reached only when the dialog is not confirmed with OK.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Builds a new Job from the shared services on every call. The presenter registers itself
        /// as the job's view, profile, scan and scanner-selection manager, and KfiPanelPresenter
        /// handles KFI prompts. Callers keep the result in _job.
        /// </summary>
        private Job CreateJobContext()
        {
            return new Job(_appContext,
                _globalCounters,
                _kfiGlobalVariables,
                _eventNotifier,
                _memoryServices,
                _logger)
            {
                ItemProgressFactory = ItemProgressFactory,
                MainWindowHandle = ViewWin32Window,
                MainWindow = _appViewManager.Window,
                ViewManager = this,
                ProfileViewManager = this,
                KfiViewManager = KfiPanelPresenter,
                ScanViewManager = this,
                ScannerSelectionViewManager = this
            };
        }

        /// <summary>
        /// Called by every job-driven command in this class. Errors from processing are logged and
        /// shown in a message box rather than rethrown, so the caller then gets
        /// JobActionResult.None. The finally block always clears IsBusy and refreshes CanUndo, even
        /// after an error.
        /// </summary>
        public async Task<JobActionResult> PerformJobAction(JobActionOptions user_action_params = null)
        {
            if (_job == null)
                _job = CreateJobContext();

            // The previous token source is disposed before it is replaced. CancelJobAction always
            // signals the one that belongs to the current run.
            _jobCts?.Dispose();
            _jobCts = new CancellationTokenSource();

            var result = JobActionResult.None;
            ViewModel.IsBusy = true;
            // A null value is allowed and is passed on to the job unchanged.
            _job.UserAction = user_action_params;

            try
            {
                // Annotations are committed only when a batch is loaded, before the job sees the
                // pages.
                if (ViewModel.BatchIsLoaded)
                    CommitAnnotationsToPages();

                result = await _job.Process(ViewWin32Window.Handle, _jobCts.Token);

                // While the job waits for profiling, the job button screen stays hidden.
                if (result != JobActionResult.AwaitingProfile)
                {
                    // A ReturnToJobButtons result brings back the job buttons even when
                    // CanShowJobButtons is false.
                    if (ViewModel.CanShowJobButtons || result == JobActionResult.ReturnToJobButtons)
                    {
                        _appViewManager.ShowJobButtons();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                System.Windows.MessageBox.Show(ex.Message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs before CanUndo is read. A dropped _job is rebuilt by CreateJobContext on
                // the next call.
                ClearDisconnectedJobContext();
                UpdateUserSessionProperties();
                // Gives false when no batch exists.
                ViewModel.CanUndo = _documentBatch?.CanUndo ?? false;
                ViewModel.IsBusy = false;
            }

            return result;
        }

        /// <summary>
        /// Drops _job when it has no batch context while the presenter's own batch holds documents.
        /// If _documentBatch is null, the lifted comparison null &gt; 0 is false and _job is kept.
        /// </summary>
        private void ClearDisconnectedJobContext()
        {
            if (_job != null && _job.BatchContext == null && _documentBatch?.Documents.Count > 0)
                _job = null;
        }

        /// <summary>
        /// Signals the token handed to the current _job.Process call. Any exception from Cancel,
        /// including those thrown by callbacks registered on the token, is logged and not
        /// propagated.
        /// </summary>
        private void CancelJobAction()
        {
            try
            {
                _logger.LogWarning("Cancelling operation");
                _jobCts?.Cancel();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// In viewing mode, meaning AllowNonJobCommands is true, no job action runs. The user may
        /// only choose to open the job form, and both answers return a completed task.
        /// </summary>
        private Task ProfileDocument(IProfileUserAction profile_action = null)
        {
            if (ViewModel.AllowNonJobCommands)
            {
                var result = System.Windows.MessageBox.Show(
                    "Profiling is disabled for documents opened for viewing. If you wish to profile this document you can reload it for a selected Job using 'Reload' button on the Job Admin form.\n\nWould you like to open the Job Admin form now?", 
                    ApplicationInstance.ApplicationInfo.ApplicationName, 
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    ViewModel.ShowJobForm.Execute(null);
                    return Task.CompletedTask;
                }

                return Task.CompletedTask;
            }
            
            // Both the view model flag and the toolbar presenter are disabled before profiling
            // starts.
            ViewModel.AnnotationToolbarEnabled = false;
            AnnotationToolbarPresenter.Enabled = false;

            return PerformJobAction(new JobActionOptions
            {
                Action = JobUserActions.ProfileDocument,
                ProfileDocument = new JobProfileOptions
                {
                    UserAction = profile_action
                }
            });
        }

        /// <summary>
        /// Uses the same ProfileDocument action with RedirectToEmail set. Unlike ProfileDocument,
        /// it does not check AllowNonJobCommands first.
        /// </summary>
        private Task EmailDocument()
        {
            ViewModel.AnnotationToolbarEnabled = false;
            AnnotationToolbarPresenter.Enabled = false;

            return PerformJobAction(new JobActionOptions
            {
                Action = JobUserActions.ProfileDocument,
                ProfileDocument = new JobProfileOptions
                {
                    RedirectToEmail = true
                }
            });
        }

        /// <summary>
        /// Source pages come from the job's batch and carry each page's annotation data. When _job
        /// is null the ?. chain yields null and an empty list is used. Zoom is reported as enabled
        /// for every zoom type except BestFit.
        /// </summary>
        private PrintDialogOptions CreateViewerPrintOptions(PrintingPages printing_pages)
        {
            var printDialogOptions = new PrintDialogOptions
            {
                PrintPages = printing_pages,
                SourcePages = _job?.BatchContext.Batch.Pages().Select(page => new PrintSourcePage
                {
                    Path = page.PageReference.Path,
                    PageNumber = page.PageReference.PageNumber,
                    AnnotationData = OutputPageAnnotationManager.GetAnnotationData(page, _logger)
                }).ToList() ?? new List<PrintSourcePage>(),
                PageIndex = ViewModel.ViewedPageIndex,
                ZoomEnabled = ViewModel.ActualSolleVik.ZoomType != ZoomTypes.BestFit,
                ZoomFactor = ViewModel.ActualSolleVik.Percentage,
                CropRect = ViewModel.ImageDisplayRectangle
            };
            return printDialogOptions;
        }

        /// <summary>
        /// The dialog is a using declaration, so it is disposed after ShowPrintDialog returns.
        /// </summary>
        private void PrintDocument()
        {
            var printDialogOptions = CreateViewerPrintOptions(PrintingPages.WholeDocument);
            using var dialog = new Print_Dialog(_appContext, printDialogOptions, _logger);
            dialog.ShowPrintDialog(_appViewManager.WindowHandle);
        }

        private async Task<bool> ReloadBatch()
        {
            // For backward compatibility with earlier builds refresh the original source batch file in case asynchronous
            // mode has been activated within the Job context and the batch file is missing
            if (_job?.JobConfiguration == null && _documentBatch != null)
            {
                // Builds a job from the current job configuration and wraps the existing
                // _documentBatch in a batch context, so the reload check below has a configuration
                // to test.
                var currentJob = _appContext.CurrentJob();
                _job = CreateJobContext();
                _job.JobConfiguration = currentJob;
                _job.BatchContext = NonJobBatch.CreateBatchContext(_documentBatch, _batchRepository, currentJob, _appContext, _logger);
            }

            // Returns true once the reload action has run, whatever that action's result. Returns
            // false when there is no job or the batch cannot be reloaded with its job.
            if (_job != null && JobBatchReloadQuery.CanReloadBatchWithJob(_documentBatch, _job.JobConfiguration, _logger))
            {
                await PerformJobAction(new JobActionOptions
                {
                    Action = JobUserActions.ReloadBatch
                });

                return true;
            }
            else
            {
                return false;
            }
        }

        private Task<bool> ZoomIn()
        {
            // Multiplies the current factor by 1.5, with 100 as the upper limit. For example 0.5
            // becomes 0.75, and 80 gives 120, which is capped at 100.
            ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, Math.Min(100, ViewModel.ActualSolleVik.Percentage * 1.5));
            return Task.FromResult(true);
        }

        private Task<bool> ZoomOut()
        {
            // Divides the current factor by 1.5, with 0.05 as the lower limit. For example 0.75
            // becomes 0.5, and 0.06 gives 0.04, which is raised to 0.05.
            ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, Math.Max(0.05, ViewModel.ActualSolleVik.Percentage / 1.5));
            return Task.FromResult(true);
        }

        private Task<bool> ZoomToPercentage(double percentage)
        {
            ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, percentage);
            return Task.FromResult(true);
        }

        private Task<bool> PromptForZoom()
        {
            using var form = new InputZoom_Form(_appContext, _logger);
            var percent = form.ShowZoomPrompt(ViewWin32Window,
                ViewModel.ActualSolleVik.Percentage);

            // A null result means the prompt was dismissed, and the zoom stays as it is.
            return percent == null ? Task.FromResult(true) : ZoomToPercentage(percent.Value);
        }

        private Task<bool> ZoomBestFit()
        {
            // The factor 1 goes with the BestFit zoom type, here and in
            // GetWorkstationDefaultSolleVik.
            ViewModel.SolleVik = new SolleVik(ZoomTypes.BestFit, 1);
            return Task.FromResult(true);
        }

        private Task<bool> ZoomFitToWidth()
        {
            ViewModel.SolleVik = new SolleVik(ZoomTypes.FitToWidth, 1);
            return Task.FromResult(true);
        }

        private void ResetSolleVik()
        {
            ViewModel.SolleVik = GetWorkstationDefaultSolleVik();
        }

        private SolleVik GetWorkstationDefaultSolleVik()
        {
            // FitToWindow true maps to BestFit, and false maps to FitToWidth.
            return _appContext.AppConfig.FitToWindow switch
            {
                true => new SolleVik(ZoomTypes.BestFit, 1),
                _ => new SolleVik(ZoomTypes.FitToWidth, 1)
            };
        }

        /// <summary>
        /// Moves the view clockwise to the next corner: TopLeft, then TopRight, BottomRight,
        /// BottomLeft, and back to TopLeft. Any other region is handled like TopLeft. Errors are
        /// logged, and the method returns true in every case.
        /// </summary>
        private Task<bool> DisplayNextImageCorner()
        {
            try
            {
                ZoomRegions zoomRegion;
                HorizontalAlignment horizontalAlignment;
                switch (ViewModel.ScrollTarget.ZoomRegion)
                {
                    case ZoomRegions.TopLeft:
                    default:
                        zoomRegion = ZoomRegions.TopRight;
                        horizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case ZoomRegions.TopRight:
                        zoomRegion = ZoomRegions.BottomRight;
                        horizontalAlignment = HorizontalAlignment.Right;
                        break;
                    case ZoomRegions.BottomRight:
                        zoomRegion = ZoomRegions.BottomLeft;
                        horizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case ZoomRegions.BottomLeft:
                        zoomRegion = ZoomRegions.TopLeft;
                        horizontalAlignment = HorizontalAlignment.Left;
                        break;
                }

                var imageInfo =
                    ImageInfoQuery.GetImageInfo(ViewModel.ViewedImage, _logger);
                var dpi = VisualTreeHelper.GetDpi(View);
                // Screen DPI divided by the image's vertical resolution. For example a 96 DPI
                // display and a 300 DPI image give 0.32.
                var zoomFactorPercentage =
                    dpi.PixelsPerInchY / imageInfo.ResolutionY;
                ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, zoomFactorPercentage);
                // The horizontal alignment follows the right or left side of the target corner.
                ViewModel.ScrollTarget = new ScrollTarget(zoomRegion, default, horizontalAlignment);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            
            return Task.FromResult(true);
        }

        public void ShowAboutForm()
        {
            // The window position comes from the settings in the config file and defaults to
            // centring on the visible screen area.
            var windowPosition = new WindowPositionFromSettings(_appContext.ConfigFile,
                ViewWin32Window.Handle, _logger, WindowStartPositions.CentreInVisibleScreenArea);
            var dialog = new HelpAboutPresenter(_appContext.License.LicenseLevelShortName,
                windowPosition, _logger);
            dialog.ShowDialog();
        }

        public void ShowWorkstationOptions()
        {
            // Without workstation admin access the method returns at once and no dialog is shown.
            if (!UserSession.Instance.ApplyForAccess(
                    AccessTypes.WorkstationAdmin,
                    _appContext,
                    ViewWin32Window, 
                    out _,
                    _logger)) return;

            // Read before the dialog runs, so the check after it can tell whether the dialog
            // switched the job button interface on.
            var prevUseJobButtons = _appContext.AppConfig.UseJobButtonInterface;
            var windowPosition = new WindowPositionFromSettings(_appContext.ConfigFile,
                ViewWin32Window.Handle, _logger, WindowStartPositions.CentreInVisibleScreenArea);
            var dialog = new OptionsPresenter(_appContext, windowPosition, _globalCounters, _logger);
            dialog.ShowDialog();
            // Job buttons can be shown only while no batch is loaded.
            ViewModel.CanShowJobButtons = _appContext.AppConfig.UseJobButtonInterface && !ViewModel.BatchIsLoaded;
            ViewModel.UseKioskLayout = _appContext.AppConfig.KioskMode != KioskModes.Disabled;
            ViewModel.IsEmbeddedKiosk = _appContext.AppConfig.KioskMode == KioskModes.Embedded;
            UpdateUserSessionProperties();

            // Only go back to buttons if this form changed the state
            if (!prevUseJobButtons && ViewModel.CanShowJobButtons)
            {
                // When the job buttons use a menu page, the button page is reset to the first one,
                // 0.
                if (_appContext.AppConfig.JobButtons.UseJobButtonMenuPage)
                    _appContext.AppConfig.JobButtons.JobButtonPage = 0;

                _appViewManager.ShowJobButtons();
            }

            if (ViewModel.BatchIsLoaded)
            {
                // A missing server name or job name becomes an empty string in the title.
                ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig.ServerSettings?.Name ?? string.Empty, _job?.JobConfiguration?.Name ?? string.Empty).Value;
                ViewModel.AllowInsertingSeparators = JobAllowsInsertingSeparators(_job?.JobConfiguration);
                ViewModel.AllowInsertingBarcodeSeparators = JobAllowsInsertingBarcodeSeparators(_job?.JobConfiguration);
            }
            else
            {
                // With no batch loaded, "Viewer" takes the place of the job name.
                ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig.ServerSettings?.Name ?? string.Empty,
                    "Viewer").Value;
            }

            _appViewManager.WorkstationOptionsChanged();
        }

        public void ShowAuditReports()
        {
            var form = new AuditDatabaseUI(_appContext, _logger);
            form.RunAuditReportingForm(ViewWin32Window);
            // Refreshed after the dialog closes.
            UpdateUserSessionProperties();
        }

        public void ShowLookupsEditor()
        {
            LookupsEditorUtil.RunKfiLookupsForm(_appContext, ViewWin32Window, _logger);
            // Refreshed after the lookups form closes.
            UpdateUserSessionProperties();
        }

        private void ShowAdhocOcrDialog()
        {
            try
            {
                // Without a job, a new JobConfiguration supplies the OCR settings.
                var currentJob = _job?.JobConfiguration ?? new JobConfiguration();
                // Only the pages of the first output document are offered for OCR. Any exception,
                // including one from a null _documentBatch, is caught and logged below.
                var filePageRefs = _documentBatch.FirstOutputDocument()
                    .OutputPages()
                    .Select(p => p.PageReference)
                    .ToList();

                var dialogOptions = new AdhocOcrDialogOptions
                {
                    ExtractPdfText = currentJob.ExtractPdfText,
                    OcrLanguage = currentJob.OcrLanguage,
                    OcrPerformance = currentJob.OcrPerformance,
                    UseImageCleanup = currentJob.UseImageCleanupForOcr
                };

                JobUtil.ShowAdhocOcrDialog(
                    _appContext,
                    dialogOptions, 
                    filePageRefs, 
                    _eventNotifier,
                    ViewWin32Window,
                    ItemProgressFactory,
                    _memoryServices,
                    _logger);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        private Task AcquireNewBatchOrAppendPages()
        {
            // With a batch loaded, pages are appended at the viewed page. Otherwise a new batch is
            // started.
            return ViewModel.BatchIsLoaded
                ? AcquirePagesAsync(BatchPageActions.Append)
                : AcquireNewBatch();
        }

        private async Task AcquireNewBatch()
        {
            // When the product is not licensed, the method returns without running any job action.
            if (!_appViewManager.ProductIsLicensed()) return;
            if (_appContext.License.LicensedOnlyForRouting)
            {
                LoggingNotification.LogWarningAndShowUser(
                    "Access to the PRO module is denied.\r\nThis workstation is licensed for ROUTING only",
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            }
            else
            {
                // With the job button interface on, only the buttons are shown. Otherwise the job
                // form opens and shows the restricted scan tab alone when jobs need a login.
                if (_appContext.AppConfig.UseJobButtonInterface)
                {
                    _appViewManager.ShowJobButtons();
                }
                else
                {
                    await PerformJobAction(new JobActionOptions
                    {
                        Action = JobUserActions.ShowJobForm,
                        ShowJobForm = new ShowJobFormOptions
                        {
                            AlternateTitle = "Operator Action",
                            BatchPageAction = BatchPageActions.New,
                            OnlyShowRestrictedScanTab =
                                UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig),
                            ScanStartingPage = 1
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Behaves like AcquireNewBatch, except that it always restricts the form to the scan tab
        /// and reports the outcome. It returns false when the product is unlicensed or licensed for
        /// routing only.
        /// </summary>
        private async Task<bool> RunJob()
        {
            if (!_appViewManager.ProductIsLicensed())
            {
                return false;
            }

            if (!_appContext.License.LicensedOnlyForRouting)
            {
                await PerformJobAction(new JobActionOptions
                {
                    Action = JobUserActions.ShowJobForm,
                    ShowJobForm = new ShowJobFormOptions
                    {
                        AlternateTitle = "Operator Action",
                        BatchPageAction = BatchPageActions.New,
                        OnlyShowRestrictedScanTab = true,
                        ScanStartingPage = 1
                    }
                });
                
                return true;
            }

            LoggingNotification.LogWarningAndShowUser(
                "Access to the PRO module is denied.\r\nThis workstation is licensed for ROUTING only",
                ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            
            return false;
        }

        private async Task AcquirePagesAsync(BatchPageActions batch_page_action)
        {
            if (!_appViewManager.ProductIsLicensed()) return;

            // Pages are placed relative to the page currently viewed.
            await PerformJobAction(new JobActionOptions
            {
                Action = JobUserActions.AcquirePages,
                AcquirePages = new AcquirePagesOptions
                {
                    BatchPageAction = batch_page_action,
                    TargetPageNumber = ViewModel.ViewedPageNumber
                }
            });
        }

        /// <summary>
        /// Returns true even when the product is unlicensed and no form is shown.
        /// </summary>
        public async Task<bool> ShowJobForm()
        {
            if (_appViewManager.ProductIsLicensed())
            {
                await PerformJobAction(new JobActionOptions
                {
                    Action = JobUserActions.ShowJobForm,
                    ShowJobForm = new ShowJobFormOptions
                    {
                        AlternateTitle = "Admin Jobs",
                        BatchPageAction = BatchPageActions.New,
                        ScanStartingPage = Math.Max(1, ViewModel.ViewedPageNumber)
                    }
                });
            }

            return true;
        }

        private BatchDocument GetActiveDocumentOrNull()
        {
            // Returns null when there is no job or no batch context. Batch.Documents itself is not
            // null-checked.
            return _job?.BatchContext?.Batch.Documents.FirstOrDefault();
        }
    }
}
