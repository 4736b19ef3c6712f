/*
 * Points the main view at a batch and lists stored batches that can be reopened.
 * UpdateBatchNavigationAsync stores the batch in _documentBatch and refreshes the thumbnails. It
 * then picks the page to display, sets the view model's command flags and source text from
 * _jobContext and the first page, publishes document changes and shows notifications queued on the
 * job context. LookupAvailableBatches is static and works only from the batch history folder,
 * turning each stored record that has a job context into a view model.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Drarivan.ImagXpressSdk;
using PriraTor.Core;
using PriraTor.Core.Abstractions.Automations;
using PriraTor.Core.Automations;
using PriraTor.Core.Basis;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Events;
using PriraTor.Core.Events.Jobs;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Jobs;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.Requests;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Operations.Managers;
using PriraTor.Core.Recognition;
using PriraTor.Desktop.Commands;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.DesktopCommands;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.BatchManager;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Desktop.UI.Wpf.Framework;
using PriraTor.Desktop.UI.Wpf.Models;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.Windows;
using PriraTor.Desktop.Workflow.AuthorityServer;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.AnnotationXml;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using NodaTime.Text;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using DesktopCommandArgs = PriraTor.Core.Jobs.Requests.DesktopCommandArgs;
using Exception = System.Exception;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
    {
        private async Task UpdateBatchNavigationAsync(Batch batch)
        {
            // This compares references, not content. Passing the same Batch object again counts as
            // a refresh, which keeps the viewed page and leaves the annotation toolbar alone; any
            // other instance counts as a new batch.
            var batch_changed = !ReferenceEquals(_documentBatch, batch);

            _documentBatch = batch;
            ResetSolleVik();

            // The pages are materialised once, so the thumbnails, both emptiness checks and the
            // page count all see the same list.
            var pages = _documentBatch.LookupPages().ToList();
            // The folder is set before the pages are handed over, so the thumbnails go under this
            // batch's local folder, which is found by its Guid.
            ThumbnailsPresenter.ThumbnailFolder = PathUtil.Combine(BatchManager.LocalBatchFolder(batch.Guid), "Thumbnails");
            ThumbnailsPresenter.UpdatePages(pages);

            if (!pages.Any())
            {
                // Clear the document being displayed (if there was one).
                DisplayPage(-1);    // Blank page
            }
            else if (batch_changed)
            {
                DisplayPage(0);     // Display the first page
                // The remaining-files display starts only for a new batch that came from a file
                // import; refreshes of the same batch skip it.
                if (_jobContext?.BatchContext?.Batch?.InitialSource is BatchSources.FileImport)
                    StartRemainingFilesDisplay();
            }
            else
            {
                // When the same batch is refreshed, the viewed page stays but is clamped to the
                // last page. For example, viewing index 7 after the batch shrinks to 5 pages
                // displays index 4.
                DisplayPage(Math.Min(ViewModel.ViewedPageIndex, batch.PageCount()-1));
            }
            ViewModel.PageCount = pages.Count;

            if (pages.Any())
            {
                var document_page = _documentBatch.Pages().First();

                // The text comes from the first page only: "(scanned)" for scanner input,
                // otherwise the file name of its source location.
                ViewModel.BatchSourceText = document_page.SourceDocument.SourceFile.Source == FileSources.Scanner ? "(scanned)" : Path.GetFileName(document_page.SourceDocument.SourceFile.SourceDetails.SourceLocation);

                ViewModel.AllowJobCommands = _jobContext?.Job != null;
                ViewModel.AllowNonJobCommands = !ViewModel.AllowJobCommands;
                ViewModel.AllowSeparatorCommands = JobUsesSeparators(_jobContext?.Job);
                ViewModel.AllowInsertingSeparators = JobAllowsInsertingSeparators(_jobContext?.Job);
				ViewModel.AllowInsertingBarcodeSeparators = JobAllowsInsertingBarcodeSeparators(_jobContext?.Job);

                // The toggle can only turn the toolbar on here, because it is skipped when the
                // toolbar is already enabled. It also runs only for a new batch, so a refresh does
                // not reopen a toolbar the user closed.
                if (_jobContext?.Job?.EnableMarkupToolsDuringProfiling == true && !ViewModel.AnnotationToolbarEnabled && batch_changed)
                    ToggleAnnotationToolbar();

                FocusOnThumbnailPanel();

                await PublishDocumentChangesToOutputManager();
            }

            // The queue is drained even when the batch has no pages. Each notification is logged
            // as a warning or as information, then shown in a modal message box, so they appear
            // one at a time.
            while (_jobContext?.PendingNotifications?.Any() == true)
            {
                var (message, caption, warning) = _jobContext.PendingNotifications.Dequeue();
                if (warning)
                    _logger.LogWarning(message);
                else
                    _logger.LogInformation(message);

                MessageBox.Show(message, caption, MessageBoxButton.OK, warning ? MessageBoxImage.Warning : MessageBoxImage.Information);
            }
        }

        internal static IEnumerable<StoredBatchViewModel> LookupAvailableBatches()
        {
            var history_location = ApplicationBuilderAbstractions.BatchHistoryRoot();
            var history_database = new FileSystemDatabase(history_location);

            var batches = history_database.LookupRecords(ApplicationBuilderAbstractions.BatchRecordFilesPattern).OrderBy(d => d.Name);
            // ToArray reads and deserialises every record when the method is called, while the
            // Where and Select below stay deferred until the result is enumerated.
            var storage_models = batches.Select(StoredContextsSupport.ReadStreamValues<PrimaryItemContextStorageModel>).ToArray();
            // Records without a job context are dropped. The counts come from the snapshot at
            // SnapshotIndex, and a record that is not kept is described as "(recovered)". Saved
            // must parse as an extended ISO instant, otherwise reading Value throws.
            return storage_models.Where(batch => batch.JobContext != null).Select(stored_batch => new StoredBatchViewModel
            {
                Guid = stored_batch.BatchContext.Batch.Guid,
                JobName = stored_batch.JobContext.Name,
                Description = stored_batch.HistoryRecord.Kept ? stored_batch.HistoryRecord.KeptReason : "(recovered)",
                SaveDate = InstantPattern.ExtendedIso.Parse(stored_batch.HistoryRecord.Saved).Value.ToDateTimeOffset().LocalDateTime,
                Source = BatchSourceDescription(stored_batch.BatchContext.Batch),
                ByUser = !string.IsNullOrWhiteSpace(stored_batch.HistoryRecord.UserFullName) ? $"{stored_batch.HistoryRecord.UserFullName} ({stored_batch.HistoryRecord.UserName})" : stored_batch.HistoryRecord.UserName,
                DocumentCount = stored_batch.BatchContext.Batch.Snapshots[stored_batch.BatchContext.Batch.SnapshotIndex].Documents.Length,
                PageCount = stored_batch.BatchContext.Batch.Snapshots[stored_batch.BatchContext.Batch.SnapshotIndex].Documents.Sum(document => document.Pages.Length)
            });
        }
    }
}
