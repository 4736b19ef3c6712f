/*
 * This code is one part of the main presenter. It covers several jobs: it rebuilds batch documents
 * after pages are remapped, and it decides whether separator pages may be inserted. It also
 * handles the callbacks that the job, KFI, scan and annotation managers make into the view.
 * Finally, it copies the viewed page to the clipboard and brands annotations into page images.
 * Most methods branch on `_jobContext`: when a job is loaded they work through its batch context
 * and save it, and otherwise they work only on the local `_documentBatch`. The clipboard and
 * branding paths both call `CommitAnnotationsToPages` first, so the rendered image includes
 * annotation edits that are still pending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.UI.Wpf.AnnotationTools;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Kfis.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Control = System.Windows.Forms.Control;
using ImageView = PriraTor.Desktop.UI.Wpf.Controls.ImageView;
using ImageViewPage = PriraTor.Desktop.UI.Wpf.Controls.ImageViewPage;
using IWin32Window = System.Windows.Forms.IWin32Window;
using DialogResult = System.Windows.Forms.DialogResult;
using ThumbnailPanelDock = PriraTor.Desktop.UI.Wpf.ViewModels.ThumbnailPanelDock;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter
        : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>
        , IActiveDocumentViewManager
        , IJobViewManager
        , IJobProfileViewManager
        , IOdbcImageViewer
        , IKfiUserPrompts
        , IScannerSelectionViewManager
        , IScanViewManager
        , ISearchAndRedactProvider
        , IAnnotationViewer
        , IColourAndBrightnessListener
    {
        /// <summary>
        /// Rebuilds documents from an ordered list of page mappings. With a job, the pages are
        /// re-split into documents using the job's barcode masks, the view is told and the batch is
        /// saved. Without a job, every page goes into the first local document. In both paths the
        /// undo state is refreshed afterwards.
        /// </summary>
        private async Task UpdateJobBatchOrLocalBatch(IList<BatchToDocumentPageMapping> page_mappings)
        {
            if (_jobContext != null)
            {
                // The factory lambda gives each document created during the split its own fresh
                // extended-properties object.
                DocumentImportManager.UpdateDocumentsOnBatch(_jobContext.BatchContext, () => new Core.Jobs.Models.DocumentExtendedProperties(), JobManager.GetDocumentBarcodeMasks(_jobContext.Job), page_mappings);

                await _jobContext.ViewManager.BatchChanged(_jobContext.BatchContext.Batch);

                JobManager.SaveBatch(_jobContext);
            }
            else
            {
                // `First()` throws `InvalidOperationException` if the local batch has no
                // documents.
                var first_new_doc = _documentBatch.Documents.First();

                // Replaces the first document's page list outright, in mapping order. For example,
                // three mappings whose pages are C, A and B leave the first document with exactly
                // C, A, B. Any other documents keep their own pages.
                first_new_doc.Pages = page_mappings.Select(page_mapping => page_mapping.Page).ToList();

                await BatchChanged(_documentBatch);
            }

            // This runs after either branch, so the undo button reflects any snapshot the update
            // made.
            ViewModel.CanUndo = _documentBatch.CanUndo;
        }

        Task IJobViewManager.BatchChanged(Batch batch)
        {
            // The explicit interface member only forwards to the presenter's own `BatchChanged`,
            // so job-driven and local changes refresh the view the same way.
            return BatchChanged(batch);
        }

        private bool JobUsesSeparators(JobConfiguration job)
        {
            // A null job counts as not using separators.
            if (job == null)
                return false;
            // `HasFlag` is true even when other detection methods are also set. For example,
            // Separators combined with Barcode still returns true.
            return job.DocumentDetectionMethods().HasFlag(DocumentDetectionMethods.Separators);
        }

        private bool JobAllowsInsertingSeparators(JobConfiguration job)
        {
            // The app-wide setting allows insertion even when the job is null or doesn't use
            // separators.
            return JobUsesSeparators(job) || _appContext.AppConfig.AllowNonBatchSeparators;
        }

        private bool JobUsesBarcodeSeparators(JobConfiguration job)
        {
            if (job == null)
                return false;
            return job.DocumentDetectionMethods().HasFlag(DocumentDetectionMethods.Barcode);
        }

        private bool JobAllowsInsertingBarcodeSeparators(JobConfiguration job)
        {
            // This mirrors the separator check: either the job's barcode detection or the app-wide
            // non-batch barcode setting allows insertion.
            return JobUsesBarcodeSeparators(job) || _appContext.AppConfig.AllowNonBatchBcrSeparators;
        }

        private void FocusOnThumbnailPanel()
        {
            // Focusing is queued at Input priority rather than run directly. The null-conditionals
            // make this a no-op when there is no view or dispatcher.
            View?.Dispatcher?.InvokeAsync(ThumbnailsPresenter.Focus, DispatcherPriority.Input);
        }

        /// <summary>
        /// Clears every piece of batch-related view state when the batch goes away. Any failure is
        /// logged and rethrown, so `true` is returned only when all the steps have completed.
        /// </summary>
        async Task<bool> IJobViewManager.BatchDisposedAsync()
        {
            try
            {
                _documentBatch = null;

                ViewModel.PageCount = 0;
                // -1 is the "no page viewed" value, matching a page count of zero.
                ViewModel.ViewedPageIndex = -1;
                ViewModel.CanUndo = false;
                ViewModel.CanRedo = false;
                ViewModel.CopiedPages = Array.Empty<DocumentPage>();
                ViewModel.AnnotationToolbarEnabled = false;
                AnnotationToolbarPresenter.Enabled = false;
                StopRemainingFilesDisplay();
                ViewModel.ShowKfiPanel = false;
                ViewModel.RegoPointWarning = null;

                KfiPanelPresenter.DetachContexts();

                // Rendering is cancelled and awaited before the thumbnail list is emptied and its
                // files are deleted.
                await ThumbnailsPresenter.CancelRenderingAsync();

                ThumbnailsPresenter.UpdatePages(new List<BatchToDocumentPageMapping>());

                ThumbnailsPresenter.DeleteThumbnailFiles();
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());

                // A bare `throw` rethrows the original exception with its stack trace intact,
                // after it has been logged.
                throw;
            }

            return true;
        }

        void IJobViewManager.DetermineTargetError(string error_message)
        {
            System.Windows.MessageBox.Show(error_message, "Determine Output Targets Failed",
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        void IJobProfileViewManager.Lock()
        {
            KfiPanelPresenter.ProcessingLocked();
        }

        void IJobProfileViewManager.Unlock()
        {
            KfiPanelPresenter.ProcessingUnlocked();
        }

        void IJobProfileViewManager.KfiChanged(KfiContext kfi_context, bool allow_change_of_kfi, string[] available_kfi_names)
        {
            // The panel dock is picked from the KFI mode. `PanelBesideDocument` follows the
            // summary frame location (left or right). Any other mode or location leaves the
            // current dock unchanged.
            switch (kfi_context.KfiConfiguration.KfiProcessingMode)
            {
                case KfiProcessingModes.PanelOverDocument:
                    ViewModel.KfiPanelDock = KfiPanelDock.Bottom;
                    break;
                case KfiProcessingModes.PanelBesideDocument:
                    switch (kfi_context.KfiConfiguration.SummaryFrameLocation)
                    {
                        case SummaryFrameLocations.Left:
                            ViewModel.KfiPanelDock = KfiPanelDock.Left;
                            break;
                        case SummaryFrameLocations.Right:
                            ViewModel.KfiPanelDock = KfiPanelDock.Right;
                            break;
                    }

                    break;
            }

            // Contexts are attached after the dock is set, so the panel is shown with its new
            // placement.
            KfiPanelPresenter.AttachContexts(_jobContext, kfi_context, allow_change_of_kfi, available_kfi_names);
        }

        void IJobProfileViewManager.SubmitCompleted()
        {
            // Unlike `KfiStopped`, submitting also detaches the KFI contexts from the panel, as
            // well as hiding it and clearing the warning.
            ViewModel.ShowKfiPanel = false;
            ViewModel.RegoPointWarning = null;

            KfiPanelPresenter.DetachContexts();

            ResetSolleVik();
        }

        void IJobProfileViewManager.KfiProcessing(KfiContext kfi_context)
        {
            // The panel is reattached only when it holds a different context instance (reference
            // equality). A reattach here never allows a KFI change and supplies no KFI names.
            if (!ReferenceEquals(KfiPanelPresenter.KfiContext, kfi_context))
                KfiPanelPresenter.AttachContexts(_jobContext, kfi_context, false, null);

            ViewModel.ShowKfiPanel = true;
        }

        void IJobProfileViewManager.KfiStopped(KfiContext kfi_context)
        {
            ViewModel.ShowKfiPanel = false;
            ViewModel.RegoPointWarning = null;

            ResetSolleVik();
        }

        void IJobProfileViewManager.KfiResumeInput(bool ready_to_submit)
        {
            // `ContextIdle` priority runs the resume after pending input and rendering work on the
            // UI thread.
            View.Dispatcher.InvokeAsync(() => KfiPanelPresenter.ResumeInput(ready_to_submit), DispatcherPriority.ContextIdle);
        }

        void IJobProfileViewManager.SelectPageByIndex(int page_index)
        {
            // On the UI thread the page is shown directly. From another thread, `Invoke` blocks
            // the caller until the page has been displayed.
            if (View.Dispatcher.CheckAccess())
            {
                DisplayPage(page_index);
            }
            else
            {
                View.Dispatcher.Invoke((() => DisplayPage(page_index)));
            }
        }

        void IJobProfileViewManager.UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error)
        {
            // A warning is shown only when registration points are in use and an error was
            // reported. Every other combination clears it.
            if (using_rego_points && has_rego_point_error)
            {
                ViewModel.RegoPointWarning = new RegoPointWarningViewModel
                {
                    MinimumPointsRequired = minimum_points_required,
                    PointsFound = points_found
                };
            }
            else
            {
                ViewModel.RegoPointWarning = null;
            }
        }

        void IKfiUserPrompts.ZonePageMissingError(string message)
        {
            LoggingNotification.LogWarningAndShowUser(message, ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
        }

        bool IKfiUserPrompts.EnterOutputIndexFileBaseName(string suggested_name, CleanseOutputIndexNameDelegate input_filter, out string new_name)
        {
            // The box opens with the suggested name, and `new_name` keeps the last value if the
            // user cancels.
            new_name = suggested_name;

            // The dialog is shown again until the filtered name is non-empty or the user cancels.
            // The "Enter" or "Change" wording depends only on the original suggestion, so it stays
            // the same across retries.
            while (InputBox_Dialog.InputBox((string.IsNullOrEmpty(suggested_name) ? "Enter" : "Change") + " the next batch name", ApplicationInstance.ApplicationInfo.ApplicationName, ref new_name, ViewWin32Window) == DialogResult.OK)
            {
                // After filtering, the next prompt is prefilled with the cleaned value. For
                // example, input that the filter strips to empty triggers the warning and an empty
                // box.
                new_name = input_filter(new_name);

                if (string.IsNullOrEmpty(new_name))
                    LoggingNotification.LogWarningAndShowUser("Please enter a valid batch name", ApplicationInstance.ApplicationInfo.ApplicationName);
                else

                    return true;
            }
            // This is reached only when the dialog returns something other than OK.
            return false;
        }

        bool IJobProfileViewManager.RequestMissingBarcodeText(JobBarcodeTypes job_barcode, out string barcode_text)
        {
            // The barcode text starts as null, so the input box opens empty.
            barcode_text = null;

            string barcode_title;

            switch (job_barcode)
            {
                case JobBarcodeTypes.Batch:
                    barcode_title = "Batch Barcode Value was not Found";
                    break;
                case JobBarcodeTypes.Document1:
                // `default` shares the Document 1 title, so any unrecognised barcode type is
                // reported as Document Barcode 1.
                default:
                    barcode_title = "Document Barcode 1 Value was not Found";
                    break;
                case JobBarcodeTypes.Document2:
                    barcode_title = "Document Barcode 2 Value was not Found";
                    break;
            }

            return InputBox_Dialog.InputBox("Please enter the barcode value:", barcode_title, ref barcode_text, ViewWin32Window) == DialogResult.OK;
        }

        void IJobProfileViewManager.ResetViewToFirstPageOfActiveDocument()
        {
            // Finds the first batch page that belongs to the thumbnail panel's active document.
            var first_page_of_dp = _jobContext.BatchContext.Batch.LookupPages().FirstOrDefault(pm => pm.DocumentIndex == ThumbnailsPresenter.ViewModel.ActiveDocument);

            // If no page matches that document, the view falls back to batch page 0.
            DisplayPage(first_page_of_dp?.BatchPageIndex ?? 0);
        }

        void IJobProfileViewManager.WarnUserAboutPagesToQA(IEnumerable<int> page_indexes_to_qa)
        {
            // The wording depends on auto-profiling: QA covers the whole batch or only the first
            // document.
            var first_doc_or_batch = _jobContext.Job.UseAutoProfiling ? "whole batch" : "first document";

            // Indexes are zero-based, and the numbers shown to the user are one-based.
            var page_numbers = page_indexes_to_qa.Select(i => i + 1).ToArray();

            var page_count_text = page_numbers.Length == 1 ? "page" : $"{page_numbers.Length} pages";

            // At most eleven numbers are taken, so one more than the ten shown can be detected.
            var page_list =
                page_numbers.Take(11).Select(p => p.ToString()).
                    ToArray();
            
            // When the list was cut short, its eleventh entry becomes "...". For example, 15 pages
            // show "1, 2, …, 10, ...". Exactly 11 pages show all eleven numbers.
            if (page_numbers.Length > page_list.Length)
                page_list[page_list.Length - 1] = "...";
            
            // Moves the viewer to the first page needing QA before the message appears. `First()`
            // throws if the sequence is empty.
            ViewModel.ViewedPageIndex = page_indexes_to_qa.First();
            LoggingNotification.LogWarningAndShowUser(
                $"Profiling is disabled until QA of the {first_doc_or_batch} is complete.\nPlease QA the following {page_count_text}: " +
                string.Join(", ", page_list), "QA is not Complete");
        }

        void IOdbcImageViewer.OpenWithDefaultProgram(string image_file_path)
        {
            // Shell execution with the "open" verb launches whatever program is associated with
            // the file's type.
            var process_startinfo = new ProcessStartInfo
            {
                UseShellExecute = true, Verb = "open", WindowStyle = ProcessWindowStyle.Normal, FileName = image_file_path
            };

            System.Diagnostics.Process.Start(process_startinfo);
        }

        void IOdbcImageViewer.ShowInSecondaryViewer(string blob_file_path)
        {
            new OpenBlobWithSecondaryViewer(blob_file_path, _jobContext.Job, _appContext, ItemProgressFactory, ViewWin32Window, _logger).Execute();
        }

        void IScannerSelectionViewManager.ScannerSelected(string scanner_name)
        {
            ViewModel.ScannerSelected = true;
            ViewModel.ScannerName = scanner_name;
        }

        void IScannerSelectionViewManager.ScannerUnselected()
        {
            ViewModel.ScannerSelected = false;
            ViewModel.ScannerName = null;
        }

        void IScanViewManager.ScanStarted()
        {
            ViewModel.IsScanning = true;
        }

        /// <summary>
        /// Shows each page as it is scanned. It then pumps the dispatcher so the view can redraw
        /// while the scan keeps running on the calling thread.
        /// </summary>
        void IScanViewManager.PageScanned(int page_number, IFilePageReference page_reference)
        {
            _logger.LogInformation($"Displaying scan page #{page_number}");

            ViewModel.CurrentScanPage = new ImageViewPage
            {
                PageNumber = page_reference.PageNumber,
                Path = page_reference.Path
            };

            DoEvents();
        }

        /// <summary>
        /// Runs a nested dispatcher loop until all work queued above Background priority, such as
        /// layout and rendering, has been processed. It must be called on the thread that owns the
        /// dispatcher.
        /// </summary>
        private static void DoEvents()
        {
            object ExitFrame(object f)
            {
                ((DispatcherFrame)f).Continue = false;

                return null;
            }

            var frame = new DispatcherFrame();
            // The Background-priority callback runs only after higher-priority queued items have
            // been processed. It then ends the nested frame that `PushFrame` started.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        void IScanViewManager.ScanCompleted()
        {
            ViewModel.IsScanning = false;
            ViewModel.CurrentScanPage = null;
        }

        /// <summary>
        /// Maps the configuration dock enum to the view-model dock enum. Any unrecognised value
        /// defaults to Left.
        /// </summary>
        private static ThumbnailPanelDock ConvertToThumbnailPanelDock(PriraTor.Configuration.Models.ThumbnailPanelDock value)
        {
            switch (value)
            {
                case PriraTor.Configuration.Models.ThumbnailPanelDock.Bottom:
                    return ThumbnailPanelDock.Bottom;
                case PriraTor.Configuration.Models.ThumbnailPanelDock.Left:
                    return ThumbnailPanelDock.Left;
                case PriraTor.Configuration.Models.ThumbnailPanelDock.Right:
                    return ThumbnailPanelDock.Right;
                case PriraTor.Configuration.Models.ThumbnailPanelDock.Top:
                    return ThumbnailPanelDock.Top;
                default:
                    return ThumbnailPanelDock.Left;
            }
        }

        /// <summary>
        /// This is the reverse of the mapping above, so a known value survives a round trip
        /// unchanged. Unknown values again become Left.
        /// </summary>
        private static PriraTor.Configuration.Models.ThumbnailPanelDock ConvertFromThumbnailPanelDock(ThumbnailPanelDock value)
        {
            switch (value)
            {
                case ThumbnailPanelDock.Bottom:
                    return PriraTor.Configuration.Models.ThumbnailPanelDock.Bottom;
                case ThumbnailPanelDock.Left:
                    return PriraTor.Configuration.Models.ThumbnailPanelDock.Left;
                case ThumbnailPanelDock.Right:
                    return PriraTor.Configuration.Models.ThumbnailPanelDock.Right;
                case ThumbnailPanelDock.Top:
                    return PriraTor.Configuration.Models.ThumbnailPanelDock.Top;
                default:
                    return PriraTor.Configuration.Models.ThumbnailPanelDock.Left;
            }
        }

        /// <summary>
        /// Copies the viewed page, or part of it, to the clipboard. The work is synchronous and
        /// simply wrapped in a completed task.
        /// </summary>
        private Task<bool> CopyViewedImageToClipboard(Rectangle selection_area)
        {
            CommitAnnotationsToPages();

            var viewer_page = ViewModel.ViewedPageIndex;

            // `ElementAt` throws when the viewed index is outside the batch, for example -1 when
            // no page is shown.
            var page_reference = _documentBatch.Pages().ElementAt(viewer_page).PageReference;

            return Task.FromResult(CopyImageToClipboard(page_reference, selection_area));
        }

        /// <summary>
        /// Loads the page into a temporary workspace, burns in any annotations, crops it to the
        /// selection and copies the result as a device-independent bitmap. Any exception is logged
        /// and reported as `false` instead of being thrown.
        /// </summary>
        private bool CopyImageToClipboard(IFilePageReference page_reference, Rectangle selection_area)
        {
            try
            {
                using (var notate_workspace = new NotateWorkspace())
                {
                    var imagx_xpress = notate_workspace.ImagXpress;

                    var image_xview = notate_workspace.ImageXView;

                    var notate_xpress = notate_workspace.NotateXpress;

                    // Load options are set before the image is loaded, asking for every layer in
                    // the native annotation format.
                    notate_xpress.Layers.SetLoadOptions(new Drarivan.NotateXpressSdk.LoadOptions
                    {
                        AllLayers = true,
                        AnnType = AnnotationType.NativeXnot,
                        UnicodeMode = true
                    });

                    // The loaded image is both given to the view and held in `image_x`, so the
                    // `finally` block can dispose it.
                    var image_x = image_xview.Image = ImageX.FromFile(imagx_xpress, page_reference.Path, page_reference.PageNumber);

                    try
                    {
                        if (HasAnnotations(notate_xpress))
                        {
                            // Annotations are merged into the image pixels, then the layers are
                            // cleared so the copy holds only the branded image.
                            notate_xpress.Layers.Brand(24);

                            notate_xpress.Layers.Clear();
                        }

                        // An empty rectangle means no selection, so the whole page is copied.
                        if (!selection_area.IsEmpty)
                        {
                            using (var processor = new Processor(imagx_xpress))
                            {
                                processor.Image = image_xview.Image;

                                // Cropping works on the same image the view holds, so the
                                // clipboard copy reflects the crop.
                                processor.Crop(selection_area);
                            }
                        }
                        
                        image_xview.CopyToClipboard(ClipboardFormat.DibData);
                    }
                    finally
                    {
                        image_x?.Dispose();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());

                return false;
            }
        }

        private static bool HasAnnotations(NotateXpress notate_xpress)
        {
            // Returns true when at least one layer has any elements. With zero layers the range is
            // empty, so the result is false.
            return Enumerable.Range(0, notate_xpress.Layers.Count).Any(i => notate_xpress.Layers[i].Elements.Count > 0);
        }

        IAnnotationTool IAnnotationViewer.CurrentTool
        {
            get => ViewModel.CurrentAnnotationTool;
            set => ViewModel.CurrentAnnotationTool = value;
        }

        /// <summary>
        /// The `as` cast yields null for a handler without `ILayersCode` and for a missing handler.
        /// Both cases throw `NotSupportedException`.
        /// </summary>
        ILayersCode IAnnotationViewer.LayerManager => ViewModel.CurrentImageOverlayHandler as ILayersCode ?? throw new NotSupportedException("Current image overlay handler does not support ILayersCode");

        Task IAnnotationViewer.BrandAnnotations()
        {
            // The options come from the job settings, and all layers are shown. The call below
            // brands every page, not just the viewed one.
            var brand_options = new BrandAnnotationsOptions
            {
                AllowColour = _jobContext.Job.BrandAnnotationsAllowColour,
                CaptureRedactedText = _jobContext.Job.GenerateRedactionLogFiles,
                ForceOpaqueBackground = _jobContext.Job.BrandAnnotationsAsOpaque,
                ShowAllLayers = true
            };
            
            return BrandAnnotations(brand_options, false);
        }

        /// <summary>
        /// Burns annotations into page images off the UI thread and then updates the batch,
        /// thumbnails and undo state. The `finally` block clears the busy flag on every exit,
        /// including the early return when branding is disabled.
        /// </summary>
        private async Task BrandAnnotations(BrandAnnotationsOptions brand_options, bool displayed_page_only)
        {
            ViewModel.IsBusy = true;

            try
            {
                // Don't allow annotations to be written to images when the job says not to.
                if (_jobContext.Job.DisableBrandingAnnotations)
                {
                    LoggingNotification.LogWarningAndShowUser("Branding annotation is currently disabled for this job.", "Branding Disabled");
                    return;
                }

                CommitAnnotationsToPages();

                _logger.LogInformation("Branding annotations");

                // The viewed index is captured before the await, so later comparisons use the page
                // that was on screen when branding began.
                var viewed_page_index = ViewModel.ViewedPageIndex;

                var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_jobContext.Job, ImageXFormat.Bitmap);

                List<RedactionSourcePage> source_pages;

                // Each source page carries its batch-wide index. Displayed-only mode builds a
                // single entry, and otherwise every page in batch order is included.
                if (displayed_page_only)
                {
                    var document_page = _documentBatch.Pages().ElementAt(viewed_page_index);

                    source_pages = new List<RedactionSourcePage>
                    {
                        new RedactionSourcePage
                        {
                            PageIndex = viewed_page_index, DocumentPage = document_page
                        }
                    };
                }
                else
                    source_pages = _documentBatch.Pages().Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();

                // Setup once for all pages if required.

                using (var lazy_text_extractor = new LazyDisposable<PageTextExtractor>(() =>
                    new PageTextExtractor(OcrImageOptimiserFactory.Instance.Create(_jobContext.Job.UseImageCleanupForOcr), _memoryServices, _logger)
                    {
                        ExtractPdfText = _jobContext.Job.ExtractPdfText,
                        OcrLanguage = _jobContext.Job.OcrLanguage,
                        OcrPerformance = _jobContext.Job.OcrPerformance
                    }))
                {

                // Branding runs on a worker thread. The text extractor is built lazily, at most
                // once, and only if branding asks for it, and the `using` block disposes it
                // afterwards.
                var brand_result = await Task.Run(() => MarkupUtil.BrandAnnotationsOnPages(source_pages, brand_options, () => lazy_text_extractor.Value, image_save_options, ItemProgressFactory, _logger));

                if (brand_result.Succeeded)
                {
                    // An undo snapshot is added only when at least one page changed. It is taken
                    // before any page is altered, so undo restores the pre-branding state.
                    if (brand_result.Pages.Any(p => p.Outcome == BrandAnnotationsOutcome.Modified))
                    {
                        _documentBatch.AddSnapshot("Branding Annotations", ViewModel.ViewedPageIndex);

                        var page_mappings = _documentBatch.LookupPages().ToArray();

                        foreach (var brand_page in brand_result.Pages)
                        {
                            if (brand_page.Outcome == BrandAnnotationsOutcome.Modified)
                            {
                                // Result page numbers are one-based. For example, PageNumber 3
                                // maps to `page_mappings[2]`.
                                var page_index = brand_page.PageNumber - 1;

                                var page_mapping = page_mappings[page_index];

                                // Clearing the annotation source and data, and marking the page
                                // branded, stops the same annotations from being shown or branded
                                // again.
                                page_mapping.Page.AnnotationSource = AnnotationSources.None;

                                // The annotations are now branded so shouldn't be displayed.
                                page_mapping.Page.AnnotationData = null;
                                page_mapping.Page.AnnotationsBranded = true;

                                // Each branded result is stored as a single-page file, so its page
                                // number is 1.
                                _batchManager.StoreUpdatedPageRender(_documentBatch, page_mapping.Page,
                                    new FilePageReference {Path = brand_page.SavePath, PageNumber = 1});

                                // If this page was displayed then re-show it.
                                if (page_index == viewed_page_index)
                                {
                                    DisplayPage(page_index);   
                                }
                                

                                // Force thumbnails to be updated.
                                ThumbnailsPresenter.UpdatePage(page_mapping);
                            }
                        }

                        // Only a job batch is saved here, and a local batch stays in memory.
                        if (_jobContext != null)
                            JobManager.SaveBatch(_jobContext);

                        ViewModel.CanUndo = _documentBatch.CanUndo;
                    }
                }

                } // Text Extractor
            }

            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        void IAnnotationViewer.ShowRedactWordsDialog()
        {
            ShowRedactWordsDialog();
        }

        IWin32Window IAnnotationViewer.ViewWin32Window => ViewWin32Window;

        string IAnnotationViewer.ReplaceTextPlaceholders(string stamp_text)
        {
            // Placeholders use the page count of the batch's first output document, the current
            // time and the viewed page number, and the job's own handlers are registered first.
            var doc_page_count = _jobContext.BatchContext.Batch.FirstOutputDocument().OutputPages().Count();

            var view_index = ViewModel.ViewedPageNumber;

            return JobUtil.JobPlaceholderReplacer(_jobContext.Job, _appContext, _logger)
                .RegisterHandler(new DocumentPageCountPlaceholderHandler(doc_page_count))
                .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
                .RegisterHandler(new PageNumberPlaceholderHandler(view_index))
                .Replace(stamp_text);
        }
    }
}
