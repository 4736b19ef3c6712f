/*
 * Part of the main presenter and main view: page density analysis, batch display, the list of
 * restorable batches, and two view helpers. ProcessPageForDensity opens one page image and runs a
 * single threshold analysis that can include blank-page and separator-page tests and always
 * includes a full-page test, then stores the results in the batch's extended properties under that
 * page reference. DisplayBatch makes a batch current, refreshes the thumbnails, chooses the page
 * to show, sets the view model's command flags and then shows any queued job notifications.
 * GetRestorableBatches projects stored batches into rows for a restore list. The view part hides
 * the toolbar overflow area and moves focus to the main image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.BatchManager;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using NodaTime.Text;
using ThreadingTasks = System.Threading.Tasks;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;
using ToolBar = System.Windows.Controls.ToolBar;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

#region Presenter

/// <summary>
/// Presenter for the main view.
/// </summary>
internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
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
    /// Processes the specified page for possible blank or separator pages.
    /// </summary>
    /// <param name="page_reference">
    /// Image from a NEL file reference.
    /// </param>
    /// <remarks>
    /// This is designed to be processed in a separate thread to create images earlier for
    /// NELs then analysis them later.
    /// </remarks>
    private void ProcessPageForDensity(IFilePageReference page_reference)
    {
        // With no job loaded, a newly constructed profile is used so that the profile settings
        // below can still be read.
        var enhancement_profile = _job?.EnhancementProfile ?? new('-');
        var job = _job?.JobConfiguration;

        // Filled in by the enabled tests and the full-page test; results for disabled tests are
        // left unset.
        var page_density_details = new ImageDensityDetails();
            
        // The acquired image and the processor are both disposed at the end of this block, so only
        // the computed details outlive it.
        using (var page_image_instance = new FileImageAcquirer(page_reference, _logger))
        using (var image_xpress_processor = new Processor(page_image_instance.ImagXpress))
        {
            image_xpress_processor.Image = page_image_instance.Image;
            var page_bounds = new Rectangle(0, 0, image_xpress_processor.Image.Width, image_xpress_processor.Image.Height);

            var blank_test = enhancement_profile.DeleteBlankPages;

            // Despeckling is requested only when blank-page deletion and improved coloured
            // blank-page deletion are both switched on.
            IProcessorEnhancement[]? blank_page_enhancements =
                blank_test && enhancement_profile.ImproveBlankColouredPageDeletion
                    ? [new DespeckleFineEnhancement()]
                    : null;

            // Enhancements apply only to images with more than 1 bit per pixel, so bitonal pages
            // are analysed without any enhancement.
            var processor_enhancements =
                image_xpress_processor.Image.BitsPerPixel > 1
                    ? blank_page_enhancements
                    : null;

            var separator_test =
                (job?.DocumentDetectionMethods ??
                 DocumentDetectionMethods.Recognise)
                .HasFlag(DocumentDetectionMethods.Separator);

            // SeparatorPageWhitePercent is stored scaled by 100, so it is scaled down to the limit
            // that DocumentImportManager uses. For example, a stored 6000 gives 60, which is at or
            // below 65 and selects a black-page tester with a threshold of 60.
            var separator_white_percent = (job?.SeparatorPageWhitePercent ?? 1000) / 100.0;
            var separator_found_black = separator_white_percent <= 65;
            // The blank test is a white-page tester given 100 minus this value; for example, 95
            // gives a threshold of 5.
            var blank_page_white_percent = Convert.ToDouble(enhancement_profile.BlankPageWhitePercent);
            var analyser_options = new ThresholdAnalyserOptions { AnalyseEntireArea = true };

            if (blank_test)
            {
                // The search area is the profile's horizontal and vertical percentages applied to
                // the page size.
                var blank_search_rectangle =
                    new SearchAreaPercent(page_bounds.Size,
                        new SizeD(enhancement_profile.BlankPageHorizontalAreaPercent,
                            enhancement_profile.BlankPageVerticalAreaPercent))
                    .CalculateRectangle();

                analyser_options.BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(blank_search_rectangle,
                    100.0 - blank_page_white_percent);
            }

            if (separator_test)
            {
                var search_rectangle =
                    new SearchAreaPercent(page_bounds.Size,
                        new SizeD(job.SeparatorPageSearchArea,
                            job.SeparatorPageSearchArea))
                    .CalculateRectangle();

                // Above 65 a white-page tester is used instead; for example, a stored 8000 gives
                // 80, which gives a white tester with threshold 20.
                analyser_options.SeparatorPageOptions = separator_found_black
                    ? ThresholdTesterOptions.CreateBlackPageTester(search_rectangle,
                        separator_white_percent)
                    : ThresholdTesterOptions.CreateWhitePageTester(search_rectangle,
                        100.0 - separator_white_percent);
            }

            // Always added, covering the whole page, whichever other tests are enabled.
            analyser_options.FullPageOptions = ThresholdTesterOptions.CreateWhitePageTester(page_bounds, 100.0);

            var analyser = new BitonalThresholdAnalyser(page_image_instance.ImagXpress, image_xpress_processor,
                processor_enhancements
                , analyser_options);
            var page_results = analyser.AnalyseImage();

            // A test counts as acceptable only when it was enabled and its threshold was
            // reachable.
            var is_blank_acceptable = blank_test && !ThresholdTesterResult.ThresholdUnreachable(page_results.BlankPageResult);
            var is_separator_acceptable = separator_test && !ThresholdTesterResult.ThresholdUnreachable(page_results.SeparatorPageResult);

            if (blank_test)
            {
                page_density_details.BlankPageTestResult =
                    DocumentImportManager.CreateImageDensityResult(page_results.BlankPageResult,
                        enhancement_profile.BlankPageHorizontalAreaPercent,
                        enhancement_profile.BlankPageVerticalAreaPercent,
                        blank_page_white_percent,
                        is_blank_acceptable);
            }
            if (separator_test)
            {
                page_density_details.SeparatorPageTestResult =
                    DocumentImportManager.CreateImageDensityResult(page_results.SeparatorPageResult,
                        job.SeparatorPageSearchArea,
                        job.SeparatorPageSearchArea,
                        separator_white_percent,
                        is_separator_acceptable);
            }

            // The full-page result is always recorded with 100 percent area on both axes, the
            // value 1000 and acceptable set to true.
            page_density_details.FullPageTestResult =
                DocumentImportManager.CreateImageDensityResult(page_results.FullPageResult,
                    100.0M,
                    100.0M,
                    1000, true);
        }

        // If the extended properties are not of this type or hold no dictionary, the computed
        // details are discarded; otherwise the entry for this page reference is replaced.
        var batch_extended_properties = _job?.BatchContext?.Batch.ExtendedProperties as PriraTor.Desktop.Jobs.BatchExtendedProperties;
        if (batch_extended_properties?.ImageDensityDetails != null)
        {
            batch_extended_properties.ImageDensityDetails[page_reference] = page_density_details;
        }
    }

    #region DisplayBatch

    private async ThreadingTasks.Task DisplayBatch(Batch batch)
    {
        // If the same batch is passed again, it is treated as a reload and the current page
        // position is kept.
        bool batch_changed = (_documentBatch != batch); // more than just reloading the current batch?
        _documentBatch = batch;

        ResetSolleVik();

        var page_mappings = _documentBatch.LookupPages().ToList();

        // The thumbnail folder is set before UpdatePages so that thumbnails are placed under this
        // batch's local folder.
        ThumbnailsPresenter.ThumbnailFolder = PathUtil.Combine(BatchRepository.LocalBatchFolder(batch.Guid), "Thumbnails");
        ThumbnailsPresenter.UpdatePages(page_mappings);

        if (!page_mappings.Any())
        {
            // An index of -1 is passed when the batch has no pages.
            DisplayPage(-1);
        }
        else if (batch_changed)
        {
            // A newly displayed batch opens at its first page.
            DisplayPage(0);

            if (_job?.BatchContext?.Batch?.InitialSource == BatchSources.KFI)
            {
                StartRemainingFilesDisplay();
            }
        }
        else
        {
            // On a reload the viewed index is clamped to the last page; for example, index 7 in a
            // batch now holding 5 pages shows index 4.
            DisplayPage(Math.Min(ViewModel.ViewedPageIndex, batch.PageCount() - 1));
        }
        
        ViewModel.PageCount = page_mappings.Count;

        if (page_mappings.Any())
        {
            var first_page = _documentBatch.Pages().First();
            // The source text comes from the first page only: recovered sources show "(scanned)",
            // and other sources show the file name of their source location.
            ViewModel.BatchSourceText = first_page.SourceDocument.SourceFile.Source == FileSources.Recovery ? "(scanned)" : Path.GetFileName(first_page.SourceDocument.SourceFile.SourceDetails.SourceLocation);
            // Job and non-job commands are always opposites, decided by whether a job
            // configuration exists.
            ViewModel.AllowJobCommands = _job?.JobConfiguration != null;
            ViewModel.AllowNonJobCommands = !ViewModel.AllowJobCommands;
            ViewModel.AllowSeparatorCommands = JobUsesSeparators(_job?.JobConfiguration);
            ViewModel.AllowInsertingSeparators = JobAllowsInsertingSeparators(_job?.JobConfiguration);
            ViewModel.AllowInsertingBarcodeSeparators = JobAllowsInsertingBarcodeSeparators(_job?.JobConfiguration);

            // The toggle happens only for a newly displayed batch, so a reload does not switch the
            // toolbar back off.
            if ((_job?.JobConfiguration?.EnableMarkupToolsDuringProfiling ?? false) && !ViewModel.AnnotationToolbarEnabled && batch_changed)
            {
                ToggleAnnotationToolbar();
            }

            await PublishDocumentChangesToOutputManager();
        }

        // Runs after the batch is shown; each queued notification is logged at a level set by its
        // warning flag and shown modally in turn until the queue is empty.
        while (_job?.PendingNotifications?.Any() == true)
        {
            (string message, string caption, bool warning) = _job.PendingNotifications.Dequeue();
            if (warning)
            {
                _logger.LogWarning(message);
            }
            else
            {
                _logger.LogInformation(message);
            }

            MessageBox.Show(message, caption, MessageBoxButton.OK, warning ? MessageBoxImage.Exclamation : MessageBoxImage.Information);
        }
    }

    #endregion DisplayBatch

    #region Restoring batches

    /// <summary>
    /// Only stored batches with a job context are listed.
    /// </summary>
    private List<StoredBatchViewModel> GetRestorableBatches()
    {
        // Unkept batches are described as "(recovered)". The saved time is parsed as an extended
        // ISO instant and converted to local time, so an unparseable value throws. Document and
        // page counts come from the snapshot at SnapshotIndex.
        return _stored_batches
            .Where(batch => batch.JobContext != null)
            .Select(stored_batch => new StoredBatchViewModel
            {
                Guid = stored_batch.BatchContext.Batch.Guid,
                JobName = stored_batch.JobContext.Name,
                Description = stored_batch.HistoryRecord.Kept ? stored_batch.HistoryRecord.KeptReason : "(recovered)",
                SaveDate = InstantPattern.ExtendedIso.Parse(stored_batch.HistoryRecord.Saved).Value.ToDateTimeOffset().LocalDateTime,
                Source = AsSource(stored_batch.BatchContext.Batch),
                ByUser = !string.IsNullOrWhiteSpace(stored_batch.HistoryRecord.UserFullName)
                    ? $"{stored_batch.HistoryRecord.UserFullName} ({stored_batch.HistoryRecord.UserName})"
                    : stored_batch.HistoryRecord.UserName,
                DocumentCount = stored_batch.BatchContext.Batch.Snapshots[stored_batch.BatchContext.Batch.SnapshotIndex].Documents.Length,
                PageCount = stored_batch.BatchContext.Batch.Snapshots[stored_batch.BatchContext.Batch.SnapshotIndex].Documents.Sum(document => document.Pages.Length),
            }).ToList();
    }

    #endregion Restoring batches
}

#endregion Presenter


#region View

/// <summary>
/// Interaction logic for the main view.
/// </summary>
partial class MainView
{
    /// <summary>
    /// Looks up the template part named "OverflowGrid" and collapses it, returning quietly if the
    /// sender is not a ToolBar or the template has no such element.
    /// </summary>
    private void ToolBar_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is not ToolBar toolBar)
        {
            return;
        }

        if (toolBar.Template.FindName("OverflowGrid", toolBar) is not FrameworkElement overflowGrid)
        {
            return;
        }

        overflowGrid.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Sets keyboard focus and the logical focus within the image view's scope, then focuses the
    /// inner IXView control as well.
    /// </summary>
    public void FocusOnMainImage()
    {
        Keyboard.Focus(MainImageXView);
        FocusManager.SetFocusedElement(MainImageXView, MainImageXView);
        MainImageXView.IXView.Focus();
    }
}

#endregion View
