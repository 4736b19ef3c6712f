/*
 * Holds the main presenter's page-level operations: confirming deletions, predicting when deleting
 * separator pages would merge documents, sending pages to a secondary viewer, and applying image
 * enhancements to chosen pages. The erase, crop, binarise and resize commands first gather their
 * settings through dialogs. They then resolve target pages with DeterminePagesForImageOperation
 * and pass a one-element ImageEnhancement array to EnhancePages. Cancelling at any prompt returns
 * an already-completed true task, so a cancel counts as success. Profile-driven settings come from
 * the job's enhancement profile when one exists, and otherwise from a new default
 * EnhanceProfileConfiguration.
 */
using System.Windows.Controls;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System.Windows.Forms;
using Cursors=System.Windows.Input.Cursors;
using MessageBox=System.Windows.MessageBox;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.Core.Common;
using PriraTor.Core.Configurations.Binders;
using PriraTor.Core.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Providers;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Processing.Pipeline;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Alerts;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Common;
using PriraTor.Desktop.UI.Wpf.Config;
using PriraTor.Desktop.UI.Wpf.Redaction;
using PriraTor.Desktop.UI.Wpf.Views.Subviews;
using PriraTor.Desktop.UI.Wpf.Windows;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Images.Drawing;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Kfis.Client;
using PriraTor.Kfis.Recognition;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Framework.Commands;
using PriraTor.Configuration.Models;
using PriraTor.Core.Images;
using PriraTor.Core.Jobs.ProcessingContext;
using PriraTor.Core.Nodes;
using Microsoft.Extensions.Logging;
using NodaTime;
using Image = System.Windows.Controls.Image;
using MessageBoxOptions = System.Windows.MessageBoxOptions;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Rectangle = System.Drawing.Rectangle;
using DocumentSeparators = PriraTor.Documents.DocumentSeparators;
using PriraTor.Core.Recognition;
using PriraTor.Ocr;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
    {
        /// <summary>
        /// Returns true only when the user answers Yes. The prompt text is logged as a warning
        /// before the dialog is shown.
        /// </summary>
        private bool ConfirmDeletingBatch()
        {
            var confirm_message = "This will delete all remaining pages and cannot be undone - Continue?";
            _logger.LogWarning(confirm_message);

            return MessageBox.Show(_appViewManager.Window, confirm_message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Predicts whether deleting the given batch-wide page indexes would join neighbouring
        /// documents. It removes the pages from cloned documents and then inspects the separator
        /// pages left on either side of each affected document. Returns true when no merge is
        /// predicted or the user accepts the warning. Returns false when the user declines or any
        /// exception is thrown.
        /// </summary>
        private bool ConfirmMergeOfDocumentsFromDeletingPages(IEnumerable<int> pages_indexes)
        {
            try
            {
                // Batch indexes are processed highest first. Removing a page therefore never
                // shifts the DocumentPageIndex of a page still waiting to be removed from the same
                // document. Example: removing document pages 3 then 1 keeps both indexes valid,
                // but removing 1 first would turn old page 3 into page 2.
                var pages_set = pages_indexes.OrderByDescending(i => i).ToArray();

                // These mappings describe the unmodified layout, which is why removal order
                // matters when they are applied to the clones.
                var pages = _documentBatch.LookupPages().ToList();

                // Simulate deleting page(s), then check for merged documents
                var documents = _documentBatch.Documents.Select(i => i.Clone()).ToArray();
                // Only deleted First or Last separator pages can change a document boundary, so
                // pages with no separator type are not collected.
                var separators_to_delete  = new List<BatchToDocumentPageMapping>();

                // Need to delete pages from last to first otherwise the index through the loop would be incorrect
                foreach (var batch_page_index in pages_set)
                {
                    // An index outside the batch throws here; the catch block then turns that into
                    // a false result.
                    var page = pages[batch_page_index];

                    var document = documents[page.DocumentIndex];
                    document.Pages.RemoveAt(page.DocumentPageIndex);

                    switch (page.Page.SeparatorType)
                    {
                        case DocumentSeparators.First:
                        case DocumentSeparators.Last:
                            separators_to_delete.Add(page);
                            break;
                        case DocumentSeparators.None:
                        default:
                            // do nothing
                            break;
                    }
                }

                var found_merge = false;

                // Scanning stops at the first predicted merge, because one warning covers them
                // all.
                for (var document_index = 0; document_index < documents.Length && !found_merge; document_index++)
                {
                    // check every document index
                    // do not count any documents where we removed every single page as these will be removed anyway

                    if (!documents[document_index].Pages.Any())
                    {
                        continue;
                    }

                    // we are likely to have a lot of pages indexes here
                    // we want to cherry pick the separators pages only to see if any of the documents
                    var doc_seps =
                        separators_to_delete.Where(p => p.DocumentIndex == document_index).ToArray();
                    // A document that lost no separator page cannot cause a merge, so it is
                    // skipped.
                    if (!doc_seps.Any())
                    {
                        continue;
                    }

                    foreach (var separator_to_delete in doc_seps)
                    {
                        switch (separator_to_delete.Page.SeparatorType)
                        {
                            // The pages of all later documents are flattened, so documents emptied
                            // by the deletion are passed over. If the first surviving page after
                            // this document is not a First separator, no boundary marker remains.
                            // Example: A=[p,L], B=[F,q] with L deleted gives no merge, but B=[q]
                            // flags one. If no pages follow, there is nothing to merge with.
                            case DocumentSeparators.Last:
                                // check next document for a first separator page
                                // if its not found then document_index+1 was possibly merged together after separator page is deleted
                                var end_doc = documents.Skip(document_index + 1)
                                    .SelectMany(d => d.Pages)
                                    .ToArray();
                                if (end_doc.Any())
                                {
                                    if (end_doc.First().SeparatorType !=
                                         DocumentSeparators.First)
                                    {
                                        found_merge = true;
                                    }
                                }

                                break;
                            // Mirror of the Last case: the last surviving page before this
                            // document must be a Last separator. When document_index is 0, Take(0)
                            // yields nothing and no merge is flagged.
                            case DocumentSeparators.First:
                                // check previous document for an end separator page
                                // if its not found then document_index-1 (hence we take the documents before the current one) 
                                // was possibly merged, except for the very first document, which has nothing before it
                                var start_doc = documents.Take(document_index)
                                    .SelectMany(d => d.Pages)
                                    .ToArray();
                                if (start_doc.Any())
                                {
                                    if (start_doc.Last().SeparatorType !=
                                         DocumentSeparators.Last)
                                    {
                                        found_merge = true;
                                    }
                                }

                                break;
                            default:
                                // Do nothing, this should only represent first and last separators 
                                break;
                        }
                    }
                }

                if (found_merge)
                {
                    // The same Yes/No confirmation pattern as ConfirmDeletingBatch, shown only
                    // when a merge was predicted.
                    var confirm_message = "WARNING: One (or more) of the pages that you have selected to delete is a separator page - this will merge 2 (or more) documents - Continue?";
                    _logger.LogWarning(confirm_message);

                    return MessageBox.Show(_appViewManager.Window, confirm_message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                }

                return true;
            }
            catch (Exception ex)
            {   
                // Any failure in the simulation is logged and treated as the user not confirming,
                // so the deletion does not go ahead.
                _logger.LogError(ex, ex.ToString());

                return false;
            }
        }



        /// <summary>
        /// Uses the thumbnail selection when it is non-empty, in its own order; otherwise it uses
        /// the single viewed page.
        /// </summary>
        private int[] SelectedOrViewedPageIndexes()
        {
            return ThumbnailsPresenter.SelectedPageIndexes.Any() ? ThumbnailsPresenter.SelectedPageIndexes.ToArray() : new [] { ViewModel.ViewedPageIndex };
        }

        /// <summary>
        /// Annotations are committed before the page references are read. The dialog runs
        /// synchronously, so its result is only wrapped in a completed task.
        /// </summary>
        private  Task<bool>  SendPagesTo2ndViewer(Rectangle view_rectangle, params int[] page_indexes)
        {
            CommitAnnotationsToPages();

            var batch_pages= _documentBatch.Pages().ToArray();

            // Indexes are positions in Pages(); an index outside that range throws here.
            var page_references= page_indexes.Select(i => batch_pages[i].PageReference).ToArray();


            // The viewer opens at position 0 of the passed references, with highlight_last set and
            // the caller's rectangle.
            var result =SecondaryViewer_Form.ShowSecondaryViewer(_appContext, ViewWin32Window, _logger, page_references, 0, highlight_last:true, view_rectangle: view_rectangle);

            return Task.FromResult( result);
        }

        /// <summary>
        /// Applies the job's configured enhancements to the given pages, then optionally deletes
        /// blank pages and removes duplicate separators across the batch. With no job or no
        /// profile, nothing is done and true is returned. Results are combined with &amp;=, so a
        /// later step still runs after an earlier failure, and any single failure makes the overall
        /// result false.
        /// </summary>
        private async Task<bool> ApplyEnhancementsToPages(IReadOnlyList<int> page_indexes)
        {
            if (_jobContext?.Job == null)
            {
                _logger.LogInformation("There is currently no job selected");
                return true;
            }

            var enhancement_profile = JobUtil.GetSelectedEnhancementProfile(_jobContext.Job, BatchSources.Other, _logger);

            if (enhancement_profile == null)
            {
                _logger.LogInformation("There are no job image enhancements configured");
                return true;
            }
            
            // The profile's UseAutoRotateEnhanced flag decides how this optimiser is configured.
            var ocr_rotate_image_optimiser = new OcrRotateImageOptimiser(_logger, enhancement_profile.UseAutoRotateEnhanced);

            // The using declaration keeps the factory alive until the method ends, which covers
            // every awaited step below.
            using var reseed_optimiser= new OcrRotateEnhancementFactory(_logger, ocr_rotate_image_optimiser);

            // The common enhancements come first in the array, followed by those built from the
            // profile.
            var enhancements =ImageEnhancements.CommonEnhancements(_logger).Concat(ImageEnhancements.EnhancementsForProfile(enhancement_profile,reseed_optimiser,_logger)).ToArray();
            
            var success = await EnhancePages(page_indexes, enhancements);

            if (enhancement_profile.DeleteBlankPages)
            {
                // This step receives only the profile and not page_indexes.
                success &= await DeleteBlankPages(enhancement_profile);
            }

            if (enhancement_profile.RemoveExtraSeparators)
            {
                success &= await RemoveDuplicateColourSeparators(_documentBatch);
            }

            return success;
        }

        /// <summary>
        /// Finds documents whose pages are all First separators, skipping XmlOnly output documents,
        /// and deletes every page of those documents. Example: a document made of two
        /// First-separator pages alone is removed. A document with no pages also passes the All
        /// test but adds no pages to delete. Returns a completed true task when nothing matches.
        /// </summary>
        private Task<bool> RemoveDuplicateColourSeparators(Batch batch)
        {
            var documents = batch.Documents
                .Where(document => document.Pages.All(page => page.SeparatorType == DocumentSeparators.First) &&
                                   document.OutputDocumentType != OutputDocumentTypes.XmlOnly)
                .ToArray();

            if (documents.Any())
            {
                _logger.LogInformation("Removing {count} duplicate separator pages", documents.Sum(d => d.Pages.Count));

                // Documents are matched by Guid, so the batch-wide page lookup can be filtered to
                // just their pages.
                var document_ids = documents.Select(document => document.Guid).ToArray();
                var deleted_pages = batch.LookupPages()
                    .Where(page_map => document_ids.Contains(page_map.Document.Guid))
                    .Select(page_map => new DeletedDocumentPage
                    {
                        Page = page_map.Page, 
                        BatchPageIndex = page_map.BatchPageIndex, 
                        DocumentIndex = page_map.DocumentIndex, 
                        DocumentPageIndex = page_map.DocumentPageIndex, 
                        DocumentGuid = page_map.Document.Guid, 
                        DeletedDate = SystemClock.Instance.GetCurrentInstant(), 
                        Reason = "Duplicate Separator Page"
                    }).ToList();

                // DeletePages records each page, with the duplicate separator reason, once it is
                // really deleted.

                deleted_pages.Reverse();

                // The indexes are passed in reverse LookupPages order, with false as the second
                // argument and the reason text as the third.
                return DeletePages(deleted_pages.Select(p => p.BatchPageIndex), 
                    false, "Duplicate Separator Page");
            }

            return Task.FromResult(true);
        }


        /// <summary>
        /// With no job context this falls back to a new default profile. A job context whose
        /// profile lookup returns null also falls back to a new default profile.
        /// </summary>
        private EnhanceProfileConfiguration CurrentEnhanceProfileOrDefault()
        {
            // Unlike ApplyEnhancementsToPages, which asks for the BatchSources.Other profile, this
            // looks the profile up by the batch's initial source.
            return _jobContext == null
                ? new EnhanceProfileConfiguration()
                : JobUtil.GetSelectedEnhancementProfile(_jobContext.Job, _jobContext.BatchContext.Batch.InitialSource, _logger) ?? new EnhanceProfileConfiguration();
        }

        /// <summary>
        /// Asks for an erase width, seeded from the profile's EraseBorderPixels, and repeats until
        /// a positive whole number is given or the dialog is cancelled. Blank input reopens the
        /// dialog without a warning. Example: "0", "-5" and "abc" each show a warning and prompt
        /// again, while "12" is accepted.
        /// </summary>
        private Task<bool> EraseBordersOfPagesWithPrompts()
        {
            var erase_border_pixels= CurrentEnhanceProfileOrDefault().EraseBorderPixels;
            var candidate_erase_border_pixels = erase_border_pixels.ToString();

            var validated_erase_border_pixels = false;
            while (!validated_erase_border_pixels)
            {
                if (InputBox_Dialog.InputBox("Erase borders by this many pixels", "Erase Border - how many pixels?", ref candidate_erase_border_pixels,
                    ViewWin32Window)
                    != DialogResult.OK)
                {
                    return Task.FromResult(true);
                }

                if (string.IsNullOrWhiteSpace(candidate_erase_border_pixels))
                {
                    continue;
                }

                // TryParse overwrites erase_border_pixels even when parsing fails. The loop only
                // ends on a valid value, though, so the value used later is always the validated
                // one.
                if (int.TryParse(candidate_erase_border_pixels, out erase_border_pixels) && erase_border_pixels > 0)
                {
                    validated_erase_border_pixels = true;
                    continue;
                }

                LoggingNotification.LogWarningAndShowUser("Value is not valid, please try a positive whole number", "Invalid value");
            }

            // Pages are chosen only after the width has been settled. A null or empty choice
            // leaves every page unchanged and still returns true.
            var page_indexes = DeterminePagesForImageOperation("Erase Borders")?.ToArray();
            if (page_indexes != null && page_indexes.Any())
            {
                return EnhancePages(page_indexes, new[]
                {
                    new ImageEnhancement
                    {
                        Enhancement = new EraseBorderEnhancement(erase_border_pixels),
                        Condition = AlwaysEnhanceCondition.Instance
                    }
                });
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Asks for a crop value and repeats until a whole number of -3 or more is given, or the
        /// dialog is cancelled. The starting value comes from the app configuration rather than the
        /// profile. The profile supplies only AutoCropBorderMinimumFillPercent for the enhancement.
        /// </summary>
        private Task<bool> CropBordersOfPagesWithPrompts()
        {
            var profile = CurrentEnhanceProfileOrDefault();

            var crop_border_pixels = _appContext.AppConfig.BorderPixelCrop;
            var candidate_crop_border_pixels = crop_border_pixels.ToString();

            bool validated_crop_border_pixels=false;
            while (!validated_crop_border_pixels)
            {
                if (InputBox_Dialog.InputBox(
                    "Use -3 for aggressive auto cropping, -2 for half page white cropping, -1 for half page black cropping, " +
                    "0 for auto cropping, otherwise > 0 for manual cropping", "Remove Border - How many pixels?", ref candidate_crop_border_pixels, ViewWin32Window)
                    != DialogResult.OK)
                {
                    return Task.FromResult(true);
                }

                if (string.IsNullOrWhiteSpace(candidate_crop_border_pixels))
                {
                    continue;
                }

                // Example: "-4" fails the range test and shows a warning, while "-3", "0" and "25"
                // are accepted.
                if (int.TryParse(candidate_crop_border_pixels, out crop_border_pixels) && crop_border_pixels >= -3)
                {
                    validated_crop_border_pixels=true;
                    continue;
                }

                LoggingNotification.LogWarningAndShowUser("Value is not valid, please try a whole number that is greater or equal to -3","Invalid value");
            }

            var page_indexes = DeterminePagesForImageOperation("Crop Borders")?.ToArray();

            if (page_indexes != null && page_indexes.Any())
            {
                return EnhancePages(page_indexes, new[]
                {
                    new ImageEnhancement
                    {
                        Enhancement = new CropBorderEnhancement(crop_border_pixels, profile.AutoCropBorderMinimumFillPercent, _logger),
                        Condition = AlwaysEnhanceCondition.Instance
                    }
                });
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The value Invalid means "ask the user". In the dialog, Cancel maps back to Invalid,
        /// which ends the command with a completed true task. This is the only command here whose
        /// enhancement uses ColourOrGrayscaleCondition instead of AlwaysEnhanceCondition.
        /// </summary>
        private Task<bool> BinarisePagesWithPrompts(BinariseOption binarise_option)
        {
            if (binarise_option == BinariseOption.Invalid)
            {
                var buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>>
                {
                    new ("&Auto-Detect", BinariseOption.Auto),
                    new ("Force &Grayscale (8 bit)", BinariseOption.Grayscale),
                    new ("Force &BW", BinariseOption.BW),
                    new ("&Cancel", BinariseOption.Invalid),
                };

                binarise_option = CustomMessageBox_Dialog.Show(_appContext, ViewWin32Window, $"Binarise Pages ... Choose method?:", buttons, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, -1, 3,"",_logger);

                if (binarise_option == BinariseOption.Invalid)
                {
                    return Task.FromResult(true);
                }
            }

            var page_indexes = DeterminePagesForImageOperation("Binarise Pages")?.ToArray();

            if (page_indexes != null && page_indexes.Any())
            {
                // The profile is read only after pages have been chosen; it supplies
                // AutoBinariseThreshold.
                var profile = CurrentEnhanceProfileOrDefault();

                return EnhancePages(page_indexes, new[]
                {
                    new ImageEnhancement
                    {
                        Enhancement = new BinariseEnhancement(binarise_option, profile.AutoBinariseThreshold, _logger),
                        Condition = new ColourOrGrayscaleCondition()
                    }
                });
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The dialog is seeded with the dimensions and resolution of the currently viewed page. A
        /// null dialog result is treated as cancel and returns true. The pages chosen afterwards
        /// may differ from the page that seeded the dialog.
        /// </summary>
        private Task<bool> ResizePagesWithPrompts()
        {
            var profile = CurrentEnhanceProfileOrDefault();

            // ElementAt uses the zero-based ViewedPageIndex, so it throws if that index is past
            // the end of the batch.
            var image_info = ImageInfoQuery.GetImageInfo(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex).PageReference, _logger);

            using var resize_image_settings_dialog = new ResizeImageSettings_Dialog(_appContext, _logger);

            var result = resize_image_settings_dialog.ShowDialog(ViewWin32Window, image_info.ImageWidth, image_info.ImageHeight,
                System.Convert.ToInt32(image_info.ResolutionX), Convert.ToInt32(image_info.ResolutionY),new ResizeSettings());

            if (result != null)
            { 
                var page_indexes = DeterminePagesForImageOperation("Resize Pages")?.ToArray();
                if (page_indexes != null && page_indexes.Any())
                {
                    return EnhancePages(page_indexes, new[]
                    {
                        new ImageEnhancement
                        {
                            Enhancement = new ResizeEnhancement(result, _logger),
                            Condition = AlwaysEnhanceCondition.Instance
                        }
                    });
                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Maps a TargetPages choice to page indexes. Only UserPrompted can return null, which
        /// happens when the range dialog is cancelled. None and any unlisted value throw
        /// ArgumentException.
        /// </summary>
        private IEnumerable<int>? DetermineTargetPageIndexesOrNull(string prompt_caption, TargetPages target_pages)
        {
            switch (target_pages)
            {
                case TargetPages.Viewed:
                    return new [] {ViewModel.ViewedPageIndex};
                case TargetPages.SelectedOrViewed:
                    return SelectedOrViewedPageIndexes();
                case TargetPages.UserPrompted:
                    return DeterminePagesForImageOperation(prompt_caption);
                case TargetPages.None:
                default:
                    throw new ArgumentException($"{nameof(target_pages)} value of {target_pages} is not handled",nameof(target_pages));
            }
        }

        /// <summary>
        /// A one-page batch targets page 0 without prompting. Two or more selected thumbnails are
        /// used as they stand. Anything else, including a single selected thumbnail, opens the
        /// range prompt.
        /// </summary>
        private int[]? DeterminePagesForImageOperation(string prompt_caption)
        {
            bool MoreThanOnePageSelected()
            {
                // skip the first selected page
                var page_indexes = ThumbnailsPresenter.SelectedPageIndexes.Skip(1);
                // True only when at least two thumbnails are selected.
                return page_indexes.Any();
            }

            if (_documentBatch.PageCount() == 1)
            {
                // 0 => [0]
                return new int[1];
            }

            if (MoreThanOnePageSelected())
            {
                return ThumbnailsPresenter.SelectedPageIndexes.ToArray();
            }

            var prompted_page_indexes = PromptForPageRange(prompt_caption);
            // Null is passed straight through so callers can tell a cancel apart from an empty
            // range.
            if (prompted_page_indexes == null)
            {
                return null;
            }

            return prompted_page_indexes.ToArray();
        }

        /// <summary>
        /// Offers Current, All Pages and Cancel, and inserts First Document at position 1 when the
        /// batch has more than one document. The resulting button order is then Current, First
        /// Document, All Pages, Cancel. Example: a first document of 4 pages yields the range 0 to
        /// 3, because that document always starts at batch index 0.
        /// </summary>
        private IEnumerable<int>? PromptForPageRange(string dialog_message)
        {
            using var prompt = new CustomMessageBox_Dialog(_appContext, _logger);

            var buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>>
            {
                new("Current", Enumerable.Range(ViewModel.ViewedPageIndex, 1),
                    $"The current page - page {ViewModel.ViewedPageNumber}"),
                new("&All Pages", Enumerable.Range(0, _documentBatch.PageCount()),
                    $"All {_documentBatch.PageCount()} pages"),
                new("&Cancel", null),
            };
                
            // With a single document, a First Document button would duplicate All Pages, so it is
            // added only when there are several documents.
            if (_documentBatch.Documents.Count > 1)
            {
                buttons.Insert(
                    1,
                    new CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>(
                        "&First Document",
                        Enumerable.Range(
                            0,
                            _documentBatch.Documents.First().Pages.Count()),
                        $"The first document which contains {_documentBatch.Documents.First().Pages.Count()} pages"));
            }

            return prompt.ShowCustomMessageBoxDialog(ViewWin32Window, dialog_message + " - Choose page range?:", buttons, icon: CustomMessageBox_Dialog.CustomMessageBoxIcons.Question);
        }

    }
}
