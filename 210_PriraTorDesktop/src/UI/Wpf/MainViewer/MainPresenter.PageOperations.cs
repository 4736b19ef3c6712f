/*
 * Page-level operations on the open batch for the main viewer: deleting pages, opening pages in a
 * secondary viewer, and running image enhancements such as erase border, crop, binarise and
 * resize. The target pages come from the thumbnail selection, the viewed page or a page-range
 * prompt, and each operation then passes zero-based batch indexes on. The methods share
 * _documentBatch, ViewModel.ViewedPageIndex, the ThumbnailsPresenter selection and the current
 * _job. Deletions can be prompted for, are logged, are recorded in _documentBatch.DeletedPages,
 * and are then written back through UpdateJobBatchOrLocalBatch. The enhancement commands all
 * finish in EnhancePages, and cancelling any of their prompts returns true.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Forms;
	using System.Windows.Interop;

	using PriraTor.Configuration.Models;
	using PriraTor.Core.AnnotateComponents.Drawing;
	using PriraTor.Core.Common.Extensions;
	using PriraTor.Core.Documents;
	using PriraTor.Core.Documents.AnnotateComponents;
	using PriraTor.Core.Imaging;
	using PriraTor.Core.Imaging.RedactionExport;
	using PriraTor.Core.Images;
	using PriraTor.Core.Images.Enhancements;
	using PriraTor.Core.Recognition.Text;
	using PriraTor.Desktop.Common;
	using PriraTor.Desktop.Jobs;
	using PriraTor.Desktop.Jobs.ViewManagers;
	using PriraTor.Desktop.Kfis;
	using PriraTor.Desktop.Logging;
	using PriraTor.Desktop.Scanners;
	using PriraTor.Desktop.UI.WinForms;
	using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
	using PriraTor.Desktop.UI.Wpf.Common;
	using PriraTor.Desktop.UI.Wpf.Controls;
	using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
	using PriraTor.Documents;
	using PriraTor.Documents.Abstractions;
	using PriraTor.Drawing;
	using PriraTor.Images.Enhancements;
	using PriraTor.Images.Enhancements.Drarivan;
	using PriraTor.Images.Toolkits;
	using PriraTor.Kfis.ViewManagers;
	using PriraTor.Primitives.Extensions;
	using PriraTor.UI.Wpf.Framework;

	using Microsoft.Extensions.Logging;

	using NodaTime;

	partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>,
		IActiveDocumentViewManager,
		IJobViewManager,
		IJobProfileViewManager,
		IOdbcImageViewer,
		IKfiUserPrompts,
		IScannerSelectionViewManager,
		IScanViewManager,
		IColourAndBrightnessListener,
		ISearchAndRedactProvider,
		IAnnotationViewer
	{
		/// <summary>
		/// Deletes the given batch page indexes after optional confirmation; returns false only
		/// when the user declines a prompt. Indexes are zero-based batch positions and must all be
		/// valid, since they index the page mappings directly. Each deleted page is recorded with
		/// the given reason.
		/// </summary>
		private async Task<bool> DeletePages(IEnumerable<int> pages_indexes, bool confirm_merge_documents, string reason = "User Deleted Page")
		{
			// The merge check runs on the indexes before they are sorted. If it fails with an
			// exception it also returns false, so the delete is aborted just as if the user had
			// declined.
			if (confirm_merge_documents && !ConfirmMergeOfDocumentsFromDeletingPages(pages_indexes))
			{
				_logger.LogInformation("Aborting delete pages operation");
				return false;
			}

			int[] copied_pages_indexes = pages_indexes.ToArray();

			// The indexes are sorted from highest to lowest so that each RemoveAt on all_mappings
			// leaves the lower indexes still to be removed in place. For example, deleting {1, 3}
			// removes 3 and then 1, and both still point at their original pages.
			copied_pages_indexes = copied_pages_indexes.OrderByDescending(i => i).ToArray();

			// The whole-batch prompt appears only when the number of indexes equals the batch page
			// count. Otherwise the confirmed merge prompt, or no prompt at all, is enough.
			if (copied_pages_indexes.Length == _documentBatch.PageCount() && !ConfirmDeletingBatch())
			{
				_logger.LogInformation("Aborting delete of all pages");
				return false;
			}

			// The snapshot is taken before any mapping is removed, so it captures the batch and
			// the viewed page as they were before the delete.
			_documentBatch.AddSnapshot($"Delete {copied_pages_indexes.Length} Pages", ViewModel.ViewedPageIndex);

			// The page numbers are logged one-based, in descending order. Deleting indexes {0, 2}
			// logs "User deleted 2 pages (3, 1)".
			_logger.LogInformation($"User deleted {copied_pages_indexes.Length} page{(copied_pages_indexes.Length == 1 ? string.Empty : "s")} ({string.Join(", ", copied_pages_indexes.Select(i => $"{i + 1}"))})");

			var all_mappings = _documentBatch.LookupPages().ToList();

			foreach (var page_index in copied_pages_indexes)
			{
				var mapping = all_mappings[page_index];

				all_mappings.RemoveAt(page_index);

				_documentBatch.DeletedPages.Add(new DeletedDocumentPage
				{
					Page = mapping.Page,
					BatchPageIndex = mapping.BatchPageIndex,
					DocumentIndex = mapping.DocumentIndex,
					DocumentPageIndex = mapping.DocumentPageIndex,
					DocumentGuid = mapping.Document.Guid,
					DeletedDate = SystemClock.Instance.GetCurrentInstant(),
					Reason = reason
				});
			}

			// Only the surviving mappings are handed on, and the batch is rebuilt from them. The
			// DeletedPages records keep the page's original positions.
			await UpdateJobBatchOrLocalBatch(all_mappings);

			var initial_page_count = _documentBatch.PageCount();

			// If no pages remain, the incomplete batch is closed rather than trying to display a
			// page.
			if (initial_page_count == 0)
			{
				await UserCloseIncompleteBatchAsync(CloseBatchOptions.None);
			}
			else
			{
				// The old viewed index is clamped into the new range. Viewing page 9 of 10 and
				// deleting the last two pages leaves 8 pages, so page index 7 is shown.
				DisplayPage(ViewModel.ViewedPageIndex.Clamp(0, initial_page_count - 1));

				if (!ThumbnailsPresenter.SelectedPageIndexes.Any())
				{
					// This keeps at least one thumbnail selected after the delete, so that
					// selection-based commands still have a target.
					ThumbnailsPresenter.SelectPages(ViewModel.ViewedPageIndex);
				}
			}

			return true;
		}

		/// <summary>
		/// Shows a Yes/No prompt owned by the application window and returns true only for Yes. The
		/// warning is logged before the prompt is shown.
		/// </summary>
		private bool ConfirmDeletingBatch()
		{
			const string text = "This will delete all remaining pages and cannot be undone - Continue?";

			_logger.LogWarning(text);

			var confirm_delete_batch = System.Windows.MessageBox.Show(
				_appViewManager.Window,
				text,
				PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName,
				MessageBoxButton.YesNo,
				MessageBoxImage.Question) == MessageBoxResult.Yes;
			

			return confirm_delete_batch;
		}

		/// <summary>
		/// Simulates the deletion on cloned documents and returns true when no document would merge
		/// with a neighbour, or when the user accepts the merge warning. Any exception is logged
		/// and returns false.
		/// </summary>
		private bool ConfirmMergeOfDocumentsFromDeletingPages(
			IEnumerable<int> pages_indexes)
		{
			try
			{
				// Descending order keeps each mapping's DocumentPageIndex valid while earlier
				// pages of the same document are removed from the clone.
				var copied_pages_indexes = pages_indexes.OrderByDescending(i => i).ToArray();

				var mappings = _documentBatch.LookupPages().ToList();

				var documents = _documentBatch.Documents
					.Select(i => i.Clone())
					.ToArray();

				var deleted_page_mappings = new List<BatchToDocumentPageMapping>();

				foreach (var page_index in copied_pages_indexes)
				{
					var mapping = mappings[page_index];

					var temp_document = documents[mapping.DocumentIndex];

					temp_document.Pages.RemoveAt(mapping.DocumentPageIndex);

					// Only deleted separator pages of the two kinds are collected for the merge
					// check. Any other page type is removed without further checks.
					switch (mapping.Page.SeparatorType)
					{
						case DocumentSeparators.SeparatorPageColour:
						case DocumentSeparators.SeparatorPage:
							deleted_page_mappings.Add(mapping);
							break;
					}
				}

				var show_warning = false;

				// The loop stops at the first document that would merge. Documents emptied by the
				// deletion are skipped, because they disappear rather than merge.
				for (int document_index = 0; document_index < documents.Length && !show_warning; document_index++)
				{
					if (!documents[document_index].Pages.Any())
					{
						continue;
					}

					var deleted_separator_pages = deleted_page_mappings
						.Where(p => p.DocumentIndex == document_index)
						.ToArray();

					if (!deleted_separator_pages.Any())
					{
						continue;
					}

					foreach (var deleted_page in deleted_separator_pages)
					{
						switch (deleted_page.Page.SeparatorType)
						{
							// A deleted SeparatorPage is checked against the last remaining page
							// of all earlier documents. For example, with documents A[p, p] and
							// B[sep, p], deleting B's separator leaves A's last page p as a
							// non-separator, so the warning is shown.
							case DocumentSeparators.SeparatorPage:
								var preceding_pages = documents
									.Take(document_index)
									.SelectMany(d => d.Pages);

								if (preceding_pages.Any() && preceding_pages.Last().SeparatorType != DocumentSeparators.SeparatorPage)
								{
									// then the preceding page is not a separator so the documents would merge
									show_warning = true;
								}

								break;
							// A deleted SeparatorPageColour is checked the other way round,
							// against the first remaining page of all later documents.
							case DocumentSeparators.SeparatorPageColour:
								var following_pages = documents
									.Skip(document_index + 1)
									.SelectMany(d => d.Pages);

								if (following_pages.Any() && following_pages.First().SeparatorType != DocumentSeparators.SeparatorPageColour)
								{
									// then the following page is not a separator so the documents would merge
									show_warning = true;
								}

								break;
						}
					}
				}

				if (show_warning)
				{
					const string warning = "WARNING: One (or more) of the pages that you have selected to delete is a separator page - this will merge 2 (or more) documents - Continue?";

					_logger.LogWarning(warning);

					var confirm_continue = System.Windows.MessageBox.Show(
						_appViewManager.Window,
						warning,
						PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName,
						MessageBoxButton.YesNo,
						MessageBoxImage.Question) == MessageBoxResult.Yes;

					return confirm_continue;
				}

				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// Returns the selected thumbnail indexes if there are any, otherwise just the viewed page
		/// index.
		/// </summary>
		private int[] SelectedOrViewedPageIndexes()
		{
			if (ThumbnailsPresenter.SelectedPageIndexes.Any())
			{
				return ThumbnailsPresenter.SelectedPageIndexes.ToArray();
			}

			return new[] { ViewModel.ViewedPageIndex };
		}

		private Task<bool> SendPagesTo2ndViewer(
			System.Drawing.Rectangle view_rectangle,
			params int[] page_indexes)
		{
			// Annotations are committed before the page references are read, so the secondary
			// viewer opens pages that include the current annotations.
			CommitAnnotationsToPages();

			// The batch indexes are mapped to page references through a snapshot array of the
			// batch pages. Each index must be within the page count.
			var batch_pages = _documentBatch.Pages().ToArray();

			var page_references = page_indexes
				.Select(i => batch_pages[i].PageReference)
				.ToArray();

			var open_viewer = PriraTor.Desktop.UI.WinForms.SecondaryViewer_Form.ShowSecondaryViewer(
				_appContext,
				ViewWin32Window,
				_logger,
				page_references,
				0,
				true,
				string.Empty,
				view_rectangle,
				true,
				false);

			return Task.FromResult(open_viewer);
		}

		/// <summary>
		/// Runs the common enhancements and then the enhancements of the job's Automatic-source
		/// profile on the given pages. It then optionally deletes blank pages and removes extra
		/// colour separators. Having no job or no profile counts as success.
		/// </summary>
		private async Task<bool> ApplyEnhancementsToPages(IReadOnlyList<int> page_indexes)
		{
			if (_job?.JobConfiguration == null)
			{
				_logger.LogInformation("There is currently no job selected");
				return true;
			}

			var enhancement_profile = _job.JobConfiguration.GetSelectedEnhancementProfile(BatchSources.Automatic, _logger);

			if (NoEnhanceProfileConfiguration.IsInstanceOf(enhancement_profile))
			{
				_logger.LogInformation("There are no job image enhancements configured");
				return true;
			}

			var auto_rotate_image_optimiser = new OcrRotateImageOptimiser(_logger, enhancement_profile.UseAutoRotateEnhanced);

			// The OCR rotate factory is disposed only after every step, including blank-page
			// deletion and separator removal, has finished.
			using (var ocr_rotate_enhancement_factory = new OcrRotateEnhancementFactory(
				_logger, auto_rotate_image_optimiser))
			{
				var enhancements = ImageEnhancements
					.CommonEnhancements(_logger)
					.Concat(ImageEnhancements.EnhancementsForProfile(enhancement_profile, ocr_rotate_enhancement_factory, _logger))
					.ToArray();

				var successful = await EnhancePages(page_indexes, enhancements);

				if (enhancement_profile.DeleteBlankPages)
				{
					// The non-short-circuit & makes every configured step run even after an
					// earlier failure. The result is true only if all the steps succeed.
					successful = successful & await DeleteBlankPages(enhancement_profile);
				}

				if (enhancement_profile.RemoveExtraSeparators)
				{
					successful = successful & await RemoveDuplicateColourSeparators(_documentBatch);
				}

				return successful;
			}
		}

		private Task<bool> RemoveDuplicateColourSeparators(PriraTor.Core.Documents.Batch batch)
		{
			// Selects documents whose pages are all colour separators, unless the document is
			// itself meant to be a colour separator output. All is also true for a document with
			// no pages, but such a document adds no pages here.
			var colour_separator_documents = batch.Documents
				.Where(document => document.Pages.All(page => page.SeparatorType == DocumentSeparators.SeparatorPageColour) &&
				                   document.OutputDocumentType != OutputDocumentTypes.ColourSeparator) // exclude any documents that are intended as colour separator documents
				.ToArray();

			if (colour_separator_documents.Any())
			{
				_logger.LogInformation("Removing {count} duplicate separator pages", colour_separator_documents.Sum(d => d.Pages.Count));

				var document_ids = colour_separator_documents
					.Select(document => document.Guid)
					.ToArray();

				var pages = batch.LookupPages()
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
					})
					.ToList();

				// DeletePages adds the record per page, with the duplicate separator reason, and
				// only once the pages are really deleted.

				pages.Reverse();

				// Only BatchPageIndex is used from the built records. DeletePages sorts the
				// indexes itself, and false skips the merge prompt. The whole-batch prompt can
				// still appear if every page is a colour separator.
				return DeletePages(pages.Select(p => p.BatchPageIndex), false, "Duplicate Separator Page");
			}

			return Task.FromResult(true);
		}

		/// <summary>
		/// Returns a default-constructed profile when there is no job. Otherwise it returns the
		/// job's profile for the batch's initial source, which is not always the Automatic source
		/// used above.
		/// </summary>
		private PriraTor.Configuration.Models.EnhanceProfileConfiguration CurrentEnhanceProfileOrDefault()
		{
			if (_job == null)
			{
				return new PriraTor.Configuration.Models.EnhanceProfileConfiguration();
			}

			var enhance_profile = _job.JobConfiguration.GetSelectedEnhancementProfile(_job.BatchContext.Batch.InitialSource, _logger);

			return enhance_profile;
		}

		private Task<bool> EraseBordersOfPagesWithPrompts()
		{
			// The prompt starts with the profile's EraseBorderPixels value.
			var current_edge_pixels = CurrentEnhanceProfileOrDefault().EraseBorderPixels;

			var prompt_text = current_edge_pixels.ToString();

			var prompting = true;

			// The prompt repeats until a positive integer is entered or the dialog is cancelled.
			// Empty or whitespace input re-prompts without a warning. Cancelling returns true
			// without changing any page.
			while (prompting)
			{
				var result = InputBox_Dialog.InputBox(
					"Erase borders by this many pixels",
					"Erase Border - how many pixels?",
					ref prompt_text,
					ViewWin32Window);

				if (result != DialogResult.OK)
				{
					return Task.FromResult(true);
				}

				if (string.IsNullOrWhiteSpace(prompt_text) == false)
				{
					if (int.TryParse(prompt_text, out current_edge_pixels) && current_edge_pixels > 0)
					{
						prompting = false;
					}
					else
					{
						LoggingNotification.LogWarningAndShowUser(
							"Value is not valid, please try a positive whole number",
							"Invalid value");
					}
				}
			}

			// The pages are chosen only after a valid value has been entered, so cancelling the
			// range prompt still discards that value. A null or empty result ends with true.
			var target_pages = DeterminePagesForImageOperation("Erase Borders")?.ToArray();

			if (target_pages != null && target_pages.Any())
			{
				var enhancements = new[]
				{
					new ImageEnhancement
					{
						Enhancement = new EraseBorderEnhancement(current_edge_pixels),
						Condition = AlwaysEnhanceCondition.Instance
					}
				};

				return EnhancePages(
					target_pages,
					enhancements);
			}

			return Task.FromResult(true);
		}

		private Task<bool> CropBordersOfPagesWithPrompts()
		{
			var enhancement_profile = CurrentEnhanceProfileOrDefault();

			// The starting value comes from the application config, not from the enhancement
			// profile. The profile only supplies the minimum fill percent for auto cropping.
			int current_border_pixel_crop = _appContext.AppConfig.BorderPixelCrop;

			var prompt_text = current_border_pixel_crop.ToString();
			var prompting = true;

			while (prompting)
			{
				var result = InputBox_Dialog.InputBox(

					// ReSharper disable once StringLiteralTypo
					"Use -3 for aggressive auto cropping, -2 for half page white cropping, -1 for half page black cropping, 0 for auto cropping, otherwise > 0 for manual cropping",
					"Remove Border - How many pixels?",
					ref prompt_text,
					ViewWin32Window);

				if (result != DialogResult.OK)
				{
					return Task.FromResult(true);
				}

				if (string.IsNullOrWhiteSpace(prompt_text) == false)
				{
					const int MinimumBorderPixels = -3;

					// The valid values are -3 upward. Per the prompt, -3 to 0 select the automatic
					// cropping modes and any positive value crops that many pixels.
					if (int.TryParse(prompt_text, out current_border_pixel_crop) && current_border_pixel_crop >= MinimumBorderPixels)
					{
						prompting = false;
					}
					else
					{
						LoggingNotification.LogWarningAndShowUser(
							"Value is not valid, please try a whole number that is greater or equal to -3",
							"Invalid value");
					}
				}
			}

			var target_pages = DeterminePagesForImageOperation("Crop Borders")?.ToArray();

			if (target_pages != null && target_pages.Any())
			{
				var enhancements = new[]
				{
					new ImageEnhancement
					{
						Enhancement = new CropBorderEnhancement(
							current_border_pixel_crop,
							enhancement_profile.AutoCropBorderMinimumFillPercent,
							_logger),
						Condition = AlwaysEnhanceCondition.Instance
					}
				};

				return EnhancePages(
					target_pages,
					enhancements);
			}

			return Task.FromResult(true);
		}

		private Task<bool> BinarisePagesWithPrompts(BinariseOption binarise_option)
		{
			if (binarise_option == BinariseOption.Prompt)
			{
				var buttons = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>>
				{
					new CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>(
						"&Auto-Detect",
						BinariseOption.AutoDetect),
					new CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>(
						"Force &Grayscale (8 bit)",
						BinariseOption.ForceGrayscale),
					new CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>(
						"Force &BW",
						BinariseOption.ForceBw),
					new CustomMessageBox_Dialog.CustomMessageBoxButton<BinariseOption>(
						"&Cancel",
						BinariseOption.Prompt)
				};

				// The Cancel button maps back to BinariseOption.Prompt, so getting Prompt again
				// means the user cancelled.
				binarise_option = CustomMessageBox_Dialog.Show(
					_appContext,
					ViewWin32Window,
					"Binarise Pages ... Choose method?:",
					buttons,
					CustomMessageBox_Dialog.CustomMessageBoxIcons.Question,
					-1,
					3,
					string.Empty,
					_logger);

				if (binarise_option == BinariseOption.Prompt)
				{
					return Task.FromResult(true);
				}
			}

			var target_pages = DeterminePagesForImageOperation("Binarise Pages")?.ToArray();

			if (target_pages != null && target_pages.Any())
			{
				var image_enhancement_profile = CurrentEnhanceProfileOrDefault();

				var enhancements = new[]
				{
					new ImageEnhancement
					{
						// This enhancement uses ColourOrGrayscaleCondition rather than
						// AlwaysEnhanceCondition, so whether it is applied to a page depends on
						// that condition.
						Enhancement = new BinariseEnhancement(binarise_option, image_enhancement_profile.AutoBinariseThreshold, _logger),
						Condition = new ColourOrGrayscaleCondition()
					}
				};

				return EnhancePages(
					target_pages,
					enhancements);
			}

			return Task.FromResult(true);
		}

		private Task<bool> ResizePagesWithPrompts()
		{
			var image_enhancement_profile = CurrentEnhanceProfileOrDefault();

			// The width, height and resolution of the viewed page seed the resize dialog, even
			// when other pages are resized. ElementAt throws if the viewed index is outside the
			// batch.
			var image_info = ImageInfoQuery.GetImageInfo(
				_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex)
					.PageReference,
				_logger);

			using (var resize_dialog = new ResizeImageSettings_Dialog(
				_appContext,
				_logger))
			{
				var settings = resize_dialog.ShowDialog(
					ViewWin32Window,
					image_info.ImageWidth,
					image_info.ImageHeight,
					Convert.ToInt32(image_info.ResolutionX),
					Convert.ToInt32(image_info.ResolutionY),
					new ResizeSettings());

				// Null settings mean the dialog was cancelled, and no pages are prompted for or
				// changed.
				if (settings != null)
				{
					var target_pages = DeterminePagesForImageOperation("Resize Pages")?.ToArray();

					if (target_pages != null && target_pages.Any())
					{
						var enhancements = new[]
						{
							new ImageEnhancement
							{
								Enhancement = new ResizeEnhancement(settings, _logger),
								Condition = AlwaysEnhanceCondition.Instance
							}
						};

						return EnhancePages(
							target_pages,
							enhancements);
					}
				}
			}

			return Task.FromResult(true);
		}

		/// <summary>
		/// Maps a TargetPages choice to page indexes. Only UserPrompted shows a prompt, and None or
		/// any unlisted value throws ArgumentException.
		/// </summary>
		private IEnumerable<int> DetermineTargetPageIndexesOrNull(
			string prompt_caption,
			TargetPages target_pages)
		{
			switch (target_pages)
			{
				case TargetPages.Viewed:
					return new[] { ViewModel.ViewedPageIndex };
				case TargetPages.SelectedOrViewed:
					return SelectedOrViewedPageIndexes();
				case TargetPages.UserPrompted:
					return DeterminePagesForImageOperation(prompt_caption);
				case TargetPages.None:
				default:
					throw new ArgumentException($"{nameof(target_pages)} value of {target_pages} is not handled", nameof(target_pages));
			}
		}

		private int[] DeterminePagesForImageOperation(string prompt_caption)
		{
			// A single-page batch always targets page 0 without prompting.
			if (_documentBatch.PageCount() == 1)
			{
				return new[] { 0 };
			}

			// With fewer than two thumbnails selected, the user is asked for a page range. A
			// single selected thumbnail is not used by itself, so it still leads to the prompt.
			if (!ThumbnailsPresenter.SelectedPageIndexes.Skip(1).Any())
			{
				return PromptForPageRange(prompt_caption).ToArray();
			}

			return ThumbnailsPresenter.SelectedPageIndexes.ToArray();
		}
	}
}
