/*
 * Connects the main image viewer to the job, profile, scanning and annotation code that drives it,
 * by implementing the view-manager interfaces those parts call into. Most callbacks write into the
 * shared ViewModel: window title, page count and index, KFI panel dock and visibility,
 * registration point warnings and scanned pages. Many methods read the shared _job and
 * _documentBatch fields and assume a batch is loaded. Page edits go through the job's batch
 * context when a job exists and otherwise straight onto the local batch, and undo state is
 * refreshed afterwards. Clipboard copy and annotation branding both commit pending annotations
 * before rendering page images with the imaging SDK. Branding then swaps the branded page renders
 * in the repository and refreshes thumbnails.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Kfis.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.AnnotationTools;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Core.Recognition.Text;
using ImageSaveOptions = PriraTor.Images.Drarivan.ImageSaveOptions;
using ImageXView = Drarivan.ImagXpressSdk.ImageXView;
using NotSupportedException = System.NotSupportedException;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// Main page viewer <see cref="PresenterBaseDeprecated{TViewModel, TView}">presenter</see>.
/// </summary>
/// <remarks>
/// Encapsulates the main image viewer.
/// </remarks>
internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
{
    #region PriraTor.Kfis.ViewManagers.IActiveDocumentViewManager and PriraTor.Desktop.Jobs.ViewManagers.IJobViewManager

    /// <summary>
    /// The title is built from the server name, the fixed "Viewer" label and the suffix; if the
    /// config or its server settings are null, the name part is an empty string.
    /// </summary>
    void IJobViewManager.SetMainWindowTitleSuffix(string suffix)
    {
        ViewModel.WindowText = new AppWindowTitle(_appContext.AppConfig?.ServerSettings?.Name ?? string.Empty, "Viewer", suffix).Value;
    }

    Batch? IJobViewManager.DocumentBatch => _documentBatch;

    IBatchRepository? IJobViewManager.BatchRepository => _batchRepository;

    /// <summary>
    /// Applies a new page order or page set given as mappings. With a job, the batch documents are
    /// rebuilt from the mappings using the job's barcode masks, the job's view manager is told, and
    /// the batch is saved. Without a job, the mapped pages become the page list of the local
    /// batch's first document. Both paths finish by reading CanUndo from _documentBatch, so it must
    /// be non-null.
    /// </summary>
    private async Task UpdateJobBatchOrLocalBatch(IList<BatchToDocumentPageMapping> page_mappings)
    {
        if (_job != null)
        {
            DocumentImportManager.UpdateDocumentsOnBatch(_job.BatchContext, () => new DocumentExtendedProperties(), BarcodeMasksFactory.CreateDocumentBarcodeMasks(_job.JobConfiguration), page_mappings);
            await _job.ViewManager.BatchChanged(_job.BatchContext.Batch);
            _job.SaveBatch();
        }
        else
        {
            // Every mapped page goes into the first document. First() throws when the local batch
            // has no documents.
            _documentBatch!.Documents.First().Pages = [.. page_mappings.Select(page_mapping => page_mapping.Page)];
            await this.BatchChanged(_documentBatch);
        }

        // This is read after the change has been applied and reported on either path, so it
        // reflects the edited batch.
        ViewModel.CanUndo = _documentBatch!.CanUndo;
    }
    

    Task IJobViewManager.BatchChanged(Batch batch) => BatchChanged(batch);

    /// <summary>
    /// A null job gives false. Otherwise the result depends only on the Separator flag in the
    /// detection methods.
    /// </summary>
    private bool JobUsesSeparators(JobConfiguration? job)
    {
        return job != null && job.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.Separator);
    }

    /// <summary>
    /// Either the job's separator detection or the app-wide AllowNonBatchSeparators setting permits
    /// insertion. With no job, the setting alone decides.
    /// </summary>
    private bool JobAllowsInsertingSeparators(JobConfiguration? job)
    {
        return this.JobUsesSeparators(job) || _appContext.AppConfig.AllowNonBatchSeparators;
    }

    private bool JobUsesBarcodeSeparators(JobConfiguration? job)
    {
        return job != null && job.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.Barcode);
    }

    /// <summary>
    /// This is the same rule as for plain separators, but it uses the barcode detection flag and
    /// the AllowNonBatchBcrSeparators setting.
    /// </summary>
    private bool JobAllowsInsertingBarcodeSeparators(JobConfiguration? job)
    {
        return this.JobUsesBarcodeSeparators(job) || _appContext.AppConfig.AllowNonBatchBcrSeparators;
    }

    public void FocusOnMainImageIfDocumentLoadedWithoutKfi()
    {
        // Focus moves to the image only when a batch is loaded and the KFI panel is hidden. While
        // the panel shows, focus stays where it is.
        if (this.ViewModel.BatchIsLoaded && !this.ViewModel.ShowKfiPanel)
        {
            FocusOnMainImage();
        }
    }

    private void FocusOnMainImage()
    {
        if (this.View is MainView view)
        {
            // The call is queued at Input priority instead of being called directly, so it runs
            // once the dispatcher reaches that priority. It does nothing unless the view is a
            // MainView.
            view.Dispatcher.InvokeAsync(view.FocusOnMainImage, System.Windows.Threading.DispatcherPriority.Input);
        }
    }

    /// <summary>
    /// Resets all viewer state tied to the batch. A viewed page index of -1 means no page is shown.
    /// Any exception is logged and rethrown, so true is returned only when every step succeeded.
    /// </summary>
    async Task<bool> IJobViewManager.BatchDisposedAsync()
    {
        try
        {
            _documentBatch = null;
            ViewModel.PageCount = 0;
            ViewModel.ViewedPageIndex = -1;
            ViewModel.CanUndo = false;
            ViewModel.CanRedo = false;
            ViewModel.CopiedPages = [];
            ViewModel.AnnotationToolbarEnabled = false;
            this.AnnotationToolbarPresenter.Enabled = false;
            this.StopRemainingFilesDisplay();

            ViewModel.ShowKfiPanel = false;
            ViewModel.RegoPointWarning = null;
            KfiPanelPresenter.DetachContexts();

            // Thumbnail rendering is cancelled and awaited before the page list is emptied and the
            // thumbnail files are deleted, so the deletion starts only after rendering has ended.
            await ThumbnailsPresenter.CancelRenderingAsync();

            ThumbnailsPresenter.UpdatePages([]);
            ThumbnailsPresenter.DeleteThumbnailFiles();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw;
        }
        return true;
    }

    void IJobViewManager.DetermineTargetError(string error_message)
    {
        // The message box is modal and blocks the caller until the user presses OK.
        System.Windows.MessageBox.Show(error_message, "Determine Output Targets Failed",
            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
    }

    #endregion

    #region IJobProfileViewManager

    void IJobProfileViewManager.Lock()
    {
        KfiPanelPresenter.ProcessingLocked();
    }

    void IJobProfileViewManager.Unlock()
    {
        KfiPanelPresenter.ProcessingUnlocked();
    }

    /// <summary>
    /// The dock comes from the processing mode. Frames gives Bottom, and SideFrame gives Left or
    /// Right according to the summary frame location. Any other mode or location leaves the current
    /// dock unchanged. The contexts are attached in every case.
    /// </summary>
    void IJobProfileViewManager.KfiChanged(KfiContext kfi_context, bool allow_change_of_kfi, string[] available_kfi_names)
    {
        // change the panel location if required
        switch (kfi_context.KfiConfiguration.KfiProcessingMode)
        {
            case KfiProcessingModes.Frames:
                ViewModel.KfiPanelDock = KfiPanelDock.Bottom;
                break;
            case KfiProcessingModes.SideFrame:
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

        KfiPanelPresenter.AttachContexts(_job, kfi_context, allow_change_of_kfi, available_kfi_names);
    }

    /// <summary>
    /// Hides the panel and clears the warning in the same way as KfiStopped, but also detaches the
    /// KFI contexts.
    /// </summary>
    void IJobProfileViewManager.SubmitCompleted()
    {
        ViewModel.ShowKfiPanel = false;
        ViewModel.RegoPointWarning = null;
        KfiPanelPresenter.DetachContexts();
        this.ResetSolleVik();
    }

    void IJobProfileViewManager.KfiProcessing(KfiContext kfi_context)
    {
        // now that the batch has been opened, see if we need to display kfi frames
        if (KfiPanelPresenter.KfiContext != kfi_context)
        {
            KfiPanelPresenter.AttachContexts(_job, kfi_context, false);
        }
        ViewModel.ShowKfiPanel = true;
    }

    void IJobProfileViewManager.KfiStopped(KfiContext kfi_context)
    {
        ViewModel.ShowKfiPanel = false;
        ViewModel.RegoPointWarning = null;
        this.ResetSolleVik();
    }

    void IJobProfileViewManager.KfiResumeInput(bool ready_to_submit)
    {
        ((System.Windows.Threading.DispatcherObject)View).Dispatcher.InvokeAsync(() =>
        {
            KfiPanelPresenter.ResumeInput(ready_to_submit);

        }, System.Windows.Threading.DispatcherPriority.ContextIdle);
    }

    void IJobProfileViewManager.SelectPageByIndex(int page_index)
    {
        // This may be called from a worker thread. Invoke marshals the call synchronously, so the
        // caller waits until the page is displayed.
        if (View.Dispatcher.CheckAccess())
        {
            this.DisplayPage(page_index);
        }
        else
        {
            View.Dispatcher.Invoke(() =>
            {
                this.DisplayPage(page_index);
            });
        }
    }

    void IJobProfileViewManager.UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error)
    {
        // The warning appears only when registration points are in use and an error was reported.
        // Every other combination clears it.
        if (using_rego_points && has_rego_point_error)
        {
            ViewModel.RegoPointWarning = new RegoPointWarningViewModel()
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

    /// <summary>
    /// Prompts repeatedly until the user cancels or the filter returns a non-empty name. The
    /// "Enter" or "Change" wording depends on the original suggestion, not on later edits. After an
    /// empty filtered result, the user is warned and the box reopens with that filtered text.
    /// Cancel returns false, and new_name keeps its last value.
    /// </summary>
    bool IKfiUserPrompts.EnterOutputIndexFileBaseName(string suggested_name, CleanseOutputIndexNameDelegate input_filter, out string new_name)
    {
        new_name = suggested_name;
        while (InputBox_Dialog.InputBox($"{(string.IsNullOrEmpty(suggested_name) ? "Enter" : "Change")} the next batch name", ApplicationInstance.ApplicationInfo.ApplicationName, ref new_name, ViewWin32Window) == System.Windows.Forms.DialogResult.OK)
        {
            new_name = input_filter(new_name);
            if (!string.IsNullOrEmpty(new_name))
            {
                return true;
            }
            LoggingNotification.LogWarningAndShowUser("Please enter a valid batch name", ApplicationInstance.ApplicationInfo.ApplicationName);
        }
        return false;
    }

    bool IJobProfileViewManager.RequestMissingBarcodeText(JobBarcodeTypes job_barcode, out string barcode_text)
    {
        barcode_text = string.Empty;
        // An unlisted barcode type falls through to the Document Barcode 1 title.
        var title = job_barcode switch
        {
            JobBarcodeTypes.BatchHeaderBarcode => "Batch Barcode Value was not Found",
            JobBarcodeTypes.DocumentBarcode2 => "Document Barcode 2 Value was not Found",
            _ => "Document Barcode 1 Value was not Found"
        };
        // OK returns true even when the entered text is empty.
        return InputBox_Dialog.InputBox("Please enter the barcode value:", title, ref barcode_text, ViewWin32Window) == System.Windows.Forms.DialogResult.OK;
    }

    void IJobProfileViewManager.ResetViewToFirstPageOfActiveDocument()
    {
        // Takes the first page mapping whose document index equals the active document in the
        // thumbnail panel. If there is none, page 0 is shown.
        var first_page_of_active_document = _job!.BatchContext.Batch.LookupPages().FirstOrDefault(pm => pm.DocumentIndex == this.ThumbnailsPresenter.ViewModel.ActiveDocument);
        this.DisplayPage(first_page_of_active_document?.BatchPageIndex ?? 0);
    }

    void IJobProfileViewManager.WarnUserAboutPagesToQA(IEnumerable<int> page_indexes_to_qa)
    {
        var qa_scope = _job!.JobConfiguration.UseAutoProfiling ? "whole batch" : "first document";
        // Converts zero-based indexes to one-based numbers for display. For example, indexes {0,
        // 4} give "2 pages: 1, 5", and a single index uses "page".
        var index_list = page_indexes_to_qa.Select(i => i + 1).ToArray();
        var num_pages = index_list.Length == 1 ? "page" : $"{index_list.Length} pages";
        // At most eleven numbers are kept. With fifteen pages, the eleventh entry becomes "...",
        // so ten numbers and an ellipsis are shown.
        var list_of_pages = index_list.Take(11).Select(p => p.ToString()).ToArray();
        if (index_list.Length > list_of_pages.Length)
        {
            list_of_pages[list_of_pages.Length - 1] = "...";
        }

        // The viewer jumps to the first page needing QA, which is still zero-based here. First()
        // throws if no indexes are given.
        ViewModel.ViewedPageIndex = page_indexes_to_qa.First();

        LoggingNotification.LogWarningAndShowUser($"Profiling is disabled until QA of the {qa_scope} is complete.\nPlease QA the following {num_pages}: {string.Join(", ", list_of_pages)}", "QA is not Complete");
    }

    void IOdbcImageViewer.OpenWithDefaultProgram(string image_file_path)
    {
        // Shell execution with the "open" verb hands the file to whatever program the operating
        // system associates with its type.
        var startInfo = new System.Diagnostics.ProcessStartInfo
        {
            UseShellExecute = true,
            Verb = "open",
            WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
            FileName = image_file_path
        };
        System.Diagnostics.Process.Start(startInfo);
    }

    void IOdbcImageViewer.ShowInSecondaryViewer(string blob_file_path)
    {
        // This needs a loaded job, because the job configuration goes to the secondary viewer
        // command.
        var open_blob = new OpenBlobWithSecondaryViewer(blob_file_path, _job!.JobConfiguration, _appContext, ItemProgressFactory, ViewWin32Window, _logger);
        open_blob.Execute();
    }

    #endregion IJobProfileViewManager

    #region IScannerSelectionViewManager

    void IScannerSelectionViewManager.ScannerSelected(string scanner_name)
    {
        ViewModel.ScannerSelected = true;
        ViewModel.ScannerName = scanner_name;
    }

    void IScannerSelectionViewManager.ScannerUnselected()
    {
        // The scanner name is reset to an empty string, not null.
        ViewModel.ScannerSelected = false;
        ViewModel.ScannerName = string.Empty;
    }

    #endregion IScannerSelectionViewManager

    #region IScanViewManager

    void IScanViewManager.ScanStarted()
    {
        // The scanned-page list is replaced with a fresh empty one before IsScanning is set.
        // PageScanned appends to it, and ScanCompleted sets it to null, so the list exists only
        // during a scan.
        ViewModel.ScannedPagesForQA = [];
        ViewModel.ScanViewerLayout = _appContext.AppConfig.ScanViewerLayout;
        ViewModel.IsScanning = true;
    }

    void IScanViewManager.PageScanned(int page_number, IFilePageReference page_reference)
    {
        _logger.LogDebug("Displaying scan page #{PageNumber}", page_number);
        // Only the page number and the file path are kept for the scan preview.
        ViewModel.ScannedPagesForQA.Add(new ScanViewPageModel { PageNumber = page_number, Path = page_reference.Path });
    }

    void IScanViewManager.ScanCompleted()
    {
        ViewModel.IsScanning = false;
        ViewModel.ScannedPagesForQA = null;
    }

    #endregion IScanViewManager

    private static ThumbnailPanelDock ConvertToThumbnailPanelDock(PriraTor.Configuration.Models.ThumbnailPanelDock value)
    {
        // Bottom, Right and Top map by name. Left and any other value become Left.
        return value switch
        {
            PriraTor.Configuration.Models.ThumbnailPanelDock.Bottom => ThumbnailPanelDock.Bottom,
            PriraTor.Configuration.Models.ThumbnailPanelDock.Right => ThumbnailPanelDock.Right,
            PriraTor.Configuration.Models.ThumbnailPanelDock.Top => ThumbnailPanelDock.Top,
            _ => ThumbnailPanelDock.Left
        };
    }

    private static PriraTor.Configuration.Models.ThumbnailPanelDock ConvertFromThumbnailPanelDock(ThumbnailPanelDock value)
    {
        // This is the inverse of the mapping above, so a round trip keeps all four docks.
        return value switch
        {
            ThumbnailPanelDock.Bottom => PriraTor.Configuration.Models.ThumbnailPanelDock.Bottom,
            ThumbnailPanelDock.Right => PriraTor.Configuration.Models.ThumbnailPanelDock.Right,
            ThumbnailPanelDock.Top => PriraTor.Configuration.Models.ThumbnailPanelDock.Top,
            _ => PriraTor.Configuration.Models.ThumbnailPanelDock.Left,
        };
    }

    private Task<bool> CopyViewedImageToClipboard(Rectangle selection_area)
    {
        // Pending annotation edits are committed to the pages before the viewed page's reference
        // is read.
        CommitAnnotationsToPages();

        int viewed_page_index = ViewModel.ViewedPageIndex;

        var page_reference = _documentBatch!.Pages().ElementAt(viewed_page_index).PageReference!;

        var successful = CopyImageToClipboard(page_reference, selection_area);

        // The copy runs synchronously, and the result is wrapped in an already completed task.
        return Task.FromResult(successful);
    }

    /// <summary>
    /// Loads one page of the referenced file into a temporary workspace, crops it if a selection is
    /// given, and copies it to the clipboard. Any exception is logged and reported as false. The
    /// workspace and the image are disposed when the method exits.
    /// </summary>
    private bool CopyImageToClipboard(IFilePageReference page_reference, Rectangle selection_area)
    {
        try
        {
            using var notate_workspace = new NotateWorkspace();
            var imag_x_renderer = notate_workspace.ImagXpress;
            var image_x_view = notate_workspace.ImageXView!;
            var notate_xpress = notate_workspace.NotateXpress!;
            // Load options are set before the image is assigned: all layers, native annotation
            // format and Unicode mode.
            notate_xpress.Layers.SetLoadOptions(new Drarivan.NotateXpressSdk.LoadOptions
            {
                AllLayers = true,
                AnnType = AnnotationType.Native,
                UnicodeMode = true
            });
            using var image_x = image_x_view.Image = ImageX.FromFile(imag_x_renderer, page_reference.Path, page_reference.PageNumber);

            if (HasAnnotations(notate_xpress))
            {
                // this seems to be the only way we can load a blank layer.
                notate_xpress.Layers.Brand(24);
                notate_xpress.Layers.Clear();
            }

            // An empty rectangle copies the whole page. Otherwise the image is cropped in place to
            // the selection before copying.
            if (!selection_area.IsEmpty)
            {
                using var processor = new Processor(imag_x_renderer) { Image = image_x_view.Image };
                processor.Crop(selection_area);
            }

            image_x_view.CopyToClipboard(ClipboardFormat.Image);

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Returns true when any layer holds at least one element. Zero layers gives false.
    /// </summary>
    private static bool HasAnnotations(NotateXpress notate_xpress)
    {
        bool has_annotations = Enumerable
            .Range(0, notate_xpress.Layers.Count)
            .Any(i => notate_xpress.Layers[i].Elements.Count > 0);
        return has_annotations;
    }

    IAnnotationTool? IAnnotationViewer.CurrentTool
    {
        get => ViewModel.CurrentAnnotationTool;
        set => ViewModel.CurrentAnnotationTool = value;
    }

    /// <summary>
    /// Throws NotSupportedException when the current overlay handler is null or does not implement
    /// ILayersCode.
    /// </summary>
    ILayersCode IAnnotationViewer.LayerManager => ViewModel.CurrentImageOverlayHandler as ILayersCode
        ?? throw new NotSupportedException("Current image overlay handler does not support ILayersCode");

    Task IAnnotationViewer.BrandAnnotations()
    {
        // Colour, redaction text capture and opaque background all come from the job
        // configuration, and all layers are shown.
        var brand_options = new BrandAnnotationsOptions
        {
            AllowColour = _job!.JobConfiguration.BrandAnnotationsAllowColour,
            CaptureRedactedText = _job.JobConfiguration.GenerateRedactionLogFiles,
            ForceOpaqueBackground = _job.JobConfiguration.BrandAnnotationsAsOpaque,
            ShowAllLayers = true,
        };

        // Passing false brands every page in the batch, not just the displayed one.
        return BrandAnnotations(brand_options, false);
    }

    /// <summary>
    /// Burns annotations into page images. IsBusy stays set for the whole method, including the
    /// early return when branding is disabled, and finally clears it. Branding runs on the thread
    /// pool. Only a successful result with at least one Branded page changes the batch. Otherwise
    /// the batch and undo state are left as they were.
    /// </summary>
    private async Task BrandAnnotations(BrandAnnotationsOptions brand_options, bool displayed_page_only)
    {
        ViewModel.IsBusy = true;

        try
        {
            if (_job!.JobConfiguration.DisableBrandingAnnotations)
            {
                LoggingNotification.LogWarningAndShowUser("Branding annotation is currently disabled for this job.", "Branding Disabled");
                return;
            }

            CommitAnnotationsToPages();

            _logger.LogInformation("Branding annotations");

            int viewed_page_index = ViewModel.ViewedPageIndex;

            var image_save_options = PriraTor.Desktop.Jobs.Rendering.Images.ImageDocumentRenderUtil.ImageSaveOptionsFromJob(_job.JobConfiguration, Drarivan.ImagXpressSdk.ImageXFormat.Tiff);

            List<RedactionSourcePage> source_pages;

            if (displayed_page_only)
            {
                // Only the viewed page is sent, with its batch-wide zero-based index.
                DocumentPage page = _documentBatch!.Pages().ElementAt(viewed_page_index);

                source_pages = [
                    new RedactionSourcePage
                    {
                        PageIndex = viewed_page_index,
                        DocumentPage = page,
                    }
                ];
            }
            else
            {
                // Each source page carries its zero-based position among all pages of the batch.
                source_pages = _documentBatch!.Pages().Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();
            }

            // The extractor is created only when the branding code first reads Value, so no OCR
            // optimiser is built unless text is needed.
            using var lazy_text_extractor = new LazyDisposable<PageTextExtractor>(() => // disposed after tasks run
                new PageTextExtractor(
                    OcrImageOptimiserFactory.Instance.Create(_job.JobConfiguration.UseImageCleanupForOcr), _memoryServices!, _logger)
                {
                    ExtractPdfText = _job.JobConfiguration.ExtractPdfText,
                    OcrLanguage = _job.JobConfiguration.OcrLanguage,
                    OcrPerformance = _job.JobConfiguration.OcrPerformance,
                });

            var result = await Task.Run(() =>
                MarkupUtil.BrandAnnotationsOnPages(source_pages,
                            brand_options,
                            () => lazy_text_extractor.Value,
                            image_save_options, ItemProgressFactory, _logger));

            if (result.Succeeded)
            {
                if (result.Pages.Any(p => p.Outcome == BrandAnnotationsOutcome.Branded))
                {
                    // The snapshot is taken before any page is modified, so undo can return to the
                    // unbranded state.
                    _documentBatch!.AddSnapshot("Branding Annotations", this.ViewModel.ViewedPageIndex);

                    var page_mappings = _documentBatch.LookupPages().ToArray();

                    foreach (var page_result in result.Pages)
                    {
                        if (page_result.Outcome == BrandAnnotationsOutcome.Branded)
                        {
                            // PageNumber is one-based. For example, page 3 maps to index 2 in the
                            // mapping array.
                            var page_index = page_result.PageNumber - 1;
                            var page_mapping = page_mappings[page_index];

                            // The annotations are now part of the image, so the page drops its
                            // annotation data and is marked as branded.
                            page_mapping.Page.AnnotationSource = AnnotationSources.None;
                            page_mapping.Page.AnnotationData = null;
                            page_mapping.Page.AnnotationsBranded = true;

                            // The branded render is stored as page 1 of the file at the saved
                            // path.
                            this._batchRepository!.StoreUpdatedPageRender(_documentBatch, page_mapping.Page, new PriraTor.Documents.Abstractions.FilePageReference { Path = page_result.SavePath, PageNumber = 1 });

                            // The viewer redraws only if the page on screen was one of the branded
                            // pages. Other pages refresh only their thumbnails.
                            if(page_index == viewed_page_index)
                            {
                                this.DisplayPage(page_index);
                            }

                            this.ThumbnailsPresenter.UpdatePage(page_mapping);
                        }
                    }

                    // The job batch is saved once, after every branded page has been stored.
                    if (_job != null)
                    {
                        _job.SaveBatch();
                    }

                    // Undo availability is refreshed after the snapshot and the page updates.
                    this.ViewModel.CanUndo = _documentBatch.CanUndo;
                }
            }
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

    System.Windows.Forms.IWin32Window IAnnotationViewer.ViewWin32Window => ViewWin32Window;

    /// <summary>
    /// Replaces stamp text placeholders using the job's base replacer plus three extra handlers.
    /// The page count comes from the job batch's first output document, the page number is the
    /// viewed page number, and the date is the local time at the call.
    /// </summary>
    string? IAnnotationViewer.ReplaceTextPlaceholders(string? stamp_text)
    {
        // Page count of the first output document, used for the document page count placeholder.
        var page_count = _job!.BatchContext!.Batch.FirstOutputDocument().OutputPages().Count();
        int page_number = this.ViewModel.ViewedPageNumber;

        return JobUtil.JobPlaceholderReplacer(_job.JobConfiguration, _appContext, _logger)
            .RegisterHandler(new DocumentPageCountPlaceholderHandler(page_count))
            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
            .RegisterHandler(new PageNumberPlaceholderHandler(page_number))
            .Replace(stamp_text);
    }
}
