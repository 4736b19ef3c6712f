/*
 * Presents page thumbnails for a batch in a virtualised grid and keeps a list of page references
 * parallel to the view model's thumbnails, so index i in one matches index i in the other. Images
 * are produced lazily: a row that loads requests its thumbnail from the generator, and a row that
 * unloads cancels that request. Changes to the active thumbnail, double-clicks and drops are
 * passed on as events that carry indexes and page references. A change of thumbnail size is
 * coalesced through a counter and a background dispatcher callback, which replaces the generator
 * and resets every image.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
	internal class VirtualisedThumbnailsPresenter : PresenterBaseDeprecated<VirtualisedThumbnailsViewModel, VirtualisedThumbnailsView>
		{
		/// <summary>
		/// Pixel edge of the square render size, also used as the starting ThumbnailSize.
		/// </summary>
		private const int DEFAULT_THUMBNAIL_SIZE = 192;
		private readonly ILogger _logger;
		private ThumbnailGenerator _thumbnailGenerator;
		/// <summary>
		/// Kept index-aligned with ViewModel.Thumbnails; UpdatePages and UpdatePage must change
		/// both together.
		/// </summary>
		private List<IFilePageReference> _pages;
		/// <summary>
		/// Set only while UpdatePage swaps the active item, so that reassigning ActiveThumbnail
		/// raises no ActiveThumbnailChanged event.
		/// </summary>
		private bool _ignoreThumbnailChange;

		/// <summary>
		/// Number of size changes queued since the last regeneration;
		/// RegenerateThumbnailsForPendingResize resets it to zero.
		/// </summary>
		private int _pendingRegenerateThumbnailsCounter;

		public event EventHandler<ActiveThummbnailChangedEventArgs> ActiveThumbnailChanged;
		public event EventHandler<ThumbnailDoubleClickedEventArgs> ThumbnailDoubleClicked;
		public event EventHandler<ThumbnailDroppedEventArgs> ThumbnailDropped;

		public string ThumbnailFolder
			{
			get => _thumbnailGenerator.ThumbnailFolder;
			set => _thumbnailGenerator.ThumbnailFolder = value;
			}
		public VirtualisedThumbnailsPresenter(List<BatchToDocumentPageMapping> pages, string thumbnail_folder, CancellationToken cancellation_token, ILogger logger) 
			{
			_logger = logger;
			_thumbnailGenerator = new ThumbnailGenerator(thumbnail_folder, new Size(DEFAULT_THUMBNAIL_SIZE, DEFAULT_THUMBNAIL_SIZE), logger);

			ViewModel = new VirtualisedThumbnailsViewModel
				{
				Direction = ThumbnailDirection.Vertical,
				ThumbnailSize = DEFAULT_THUMBNAIL_SIZE,
				ThumbnailImageDoubleClick = Register(new DelegateCommand(OnThumbnailDoubleClicked))
				};
			UpdatePages(pages);
			ViewModel.ActiveThumbnail = ViewModel.Thumbnails.FirstOrDefault();
			AttachViewModelEvents();
			}

		/// <summary>
		/// ContainerFromIndex returns null for a row that is not realised, or for index -1, and in
		/// that case nothing is focused; errors are logged, not rethrown.
		/// </summary>
		public void Focus()
			{
			try
				{
				if (View?.IsLoaded ?? false)
					{
					var active_index = ViewModel.Thumbnails.IndexOf(ViewModel.ActiveThumbnail);
					if (View.ThumbnailList.ItemContainerGenerator.ContainerFromIndex(active_index) is DataGridRow active_row)
						{
						active_row.Focus();
						}
					}
				}
			catch (Exception e)
				{
				_logger.LogError(e, e.ToString());
				}
			}

		/// <summary>
		/// A null list leaves both collections empty and ActiveDocument unchanged; otherwise
		/// ActiveDocument becomes the document of the first non-header thumbnail, or 0 if every
		/// item is a batch header.
		/// </summary>
		public void UpdatePages(List<BatchToDocumentPageMapping> pages)
			{
			_pages = pages?.Select(p => p.Page.PageReference).ToList() ?? new List<IFilePageReference>();
			ViewModel.Thumbnails.Clear();
			if (pages != null)
				{
				foreach (var p in pages)
					{
					ViewModel.Thumbnails.Add(ThumbnailFromPage(p));
					}
				ViewModel.ActiveDocument = ViewModel.Thumbnails.FirstOrDefault(t => !t.IsBatchHeader)?.DocumentIndex ?? 0;
				}
			}

		/// <summary>
		/// Replaces one entry in both parallel lists in place; the finally block clears the
		/// suppression flag even if the index is out of range.
		/// </summary>
		public void UpdatePage(BatchToDocumentPageMapping page_details)
			{
			var page_index = page_details.BatchPageIndex;
			bool is_active_page = page_index == ViewModel.Thumbnails.IndexOf(ViewModel.ActiveThumbnail);
			try
				{
				_ignoreThumbnailChange = is_active_page;

				_pages[page_index] = page_details.Page.PageReference;
				ViewModel.Thumbnails[page_index] = ThumbnailFromPage(page_details);
				if (is_active_page)
					{
					ViewModel.ActiveThumbnail = ViewModel.Thumbnails[page_index];
					}
				}
			finally
				{
				_ignoreThumbnailChange = false;
				}
			}

		/// <summary>
		/// BatchPageNumber is 1-based, so a selected thumbnail numbered 3 yields index 2.
		/// </summary>
		public IEnumerable<int> SelectedPageIndexes => ViewModel.Thumbnails.Where(thumbnail => thumbnail.IsSelected).Select(thumbnail => thumbnail.BatchPageNumber - 1);

		/// <summary>
		/// Every index must be in range; a bad one throws partway through and leaves earlier items
		/// selected.
		/// </summary>
		public void SelectPages(IEnumerable<int> page_indexes)
			{
			foreach (var page_index in page_indexes)
				{
				ViewModel.Thumbnails[page_index].IsSelected = true;
				}
			}
		public void UnselectPages(IEnumerable<int> page_indexes)
			{
			foreach (var page_index in page_indexes)
				{
				ViewModel.Thumbnails[page_index].IsSelected = false;
				}
			}
		private VirtualisedThumbnailItem ThumbnailFromPage(BatchToDocumentPageMapping page_details)
			{
			// Numbers are stored 1-based: BatchPageIndex 0 becomes BatchPageNumber 1.
			var item = new VirtualisedThumbnailItem
				{
				BatchPageNumber = page_details.BatchPageIndex + 1,
				DocumentIndex = page_details.DocumentIndex,
				DocumentPageNumber = page_details.DocumentPageIndex + 1,
				IsSeparator = page_details.Page.SeparatorType == DocumentSeparators.ColouredBlank,
				IsBatchHeader = page_details.Document.OutputDocumentType == OutputDocumentTypes.SeparateFilePerBatch // the batch header document detail has always OutputDocumentType set to SeparateFilePerBatch
				};
			return item;
			}

		protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
			base.OnViewModelPropertyChanged(sender, e);

			switch (e?.PropertyName)
				{
				case nameof(VirtualisedThumbnailsViewModel.ActiveThumbnail):
					OnActiveThumbnailChanged();
					break;
				case nameof(VirtualisedThumbnailsViewModel.ThumbnailSize):
					OnThumbnailSizeChanged();
					break;
				}
			}

		/// <summary>
		/// The page is looked up in _pages by the active item's position, and a position of -1
		/// gives a null page. Scrolling happens only when a handler is subscribed.
		/// </summary>
		public void OnActiveThumbnailChanged()
			{
			if (_ignoreThumbnailChange)
				{
				return;
				}

			var handler = ActiveThumbnailChanged;
			var thumbnail = ViewModel.ActiveThumbnail;
			if (handler != null && thumbnail != null)
				{
				var active_index = ViewModel.Thumbnails.IndexOf(ViewModel.ActiveThumbnail);
				var page = active_index > -1 ? _pages[active_index] : null;
				var args = new ActiveThummbnailChangedEventArgs
					{
					ActiveIndex = active_index,
					Page = page
					};
				handler(this, args);

				ScrollActiveThumbnailIntoView();
				}
			}

		private void ScrollActiveThumbnailIntoView()
			{
			if (View != null && View.IsLoaded)
				{
				View.ThumbnailList.ScrollIntoView(ViewModel.ActiveThumbnail);
				}
			}

		public void OnThumbnailDoubleClicked()
			{
			var handler = ThumbnailDoubleClicked;
			var thumbnail = ViewModel.ActiveThumbnail;
			if (handler != null && thumbnail != null)
				{
				var active_index = ViewModel.Thumbnails.IndexOf(ViewModel.ActiveThumbnail);
				var page = active_index > -1 ? _pages[active_index] : null;
				var args = new ThumbnailDoubleClickedEventArgs
					{
					ThumbnailIndex = active_index,
					Page = page
					};
				handler(this, args);
				}
			}
		
		public void OnThumbnailDropped(int source_index, int dropped_on_index)
			{
			var handler = ThumbnailDropped;
			if (handler != null)
				{
				var args = new ThumbnailDroppedEventArgs
					{
					SourceIndex = source_index,
					DroppedOnIndex = dropped_on_index
					};
				handler(this, args);
				}
			}

		/// <summary>
		/// The column width changes at once, but regeneration waits for Background priority, so a
		/// burst of size changes is handled by a single pass.
		/// </summary>
		private void OnThumbnailSizeChanged()
			{
			UpdateImageColumnWidth();

			if (View != null)
				{
				Interlocked.Increment(ref _pendingRegenerateThumbnailsCounter);
				View.Dispatcher.InvokeAsync(RegenerateThumbnailsForPendingResize, DispatcherPriority.Background);
				}
			}

		/// <summary>
		/// Example: three size changes leave the counter at 3. The first callback exchanges it to 0
		/// and regenerates, and the two later callbacks read 0 and return. A pass also returns
		/// early when the generator already renders at the current size.
		/// </summary>
		private void RegenerateThumbnailsForPendingResize() 
			{
			var counter_prior_to_regeneration = Interlocked.Exchange(ref _pendingRegenerateThumbnailsCounter, 0);
			if (counter_prior_to_regeneration == 0)
				{
				return;
				}

			if (_thumbnailGenerator.RenderSize.Width == ViewModel.ThumbnailSize
			    && _thumbnailGenerator.RenderSize.Height == ViewModel.ThumbnailSize)
				{
				return;
				}

			// Blocks until the old generator's rendering stops, then deletes its files before a
			// generator with the new size replaces it.
			_thumbnailGenerator.CancelRenderingAsync().Wait();
			_thumbnailGenerator.DeleteThumbnailFiles();

			ReplaceThumbnailGenerator();

			// ToList iterates over a snapshot of the thumbnails.
			ViewModel.Thumbnails.ToList().ForEach(ResetThumbnailImage);
			}

		/// <summary>
		/// Only rows that are loaded now request a new image; the others request one when they
		/// load.
		/// </summary>
		private void ResetThumbnailImage(VirtualisedThumbnailItem thumbnail)
			{
			thumbnail.ThumbnailAvailable = false;
			thumbnail.ImagePath = null;
			if (thumbnail.RowLoaded)
				{
				LoadingThumbnailRow(thumbnail);
				}
			}

		/// <summary>
		/// Any earlier request for this item is cancelled first. The source page comes from _pages
		/// at BatchPageNumber - 1, and a null path in the callback leaves the item marked
		/// unavailable.
		/// </summary>
		public void LoadingThumbnailRow(VirtualisedThumbnailItem thumbnail)
			{
			try
				{
				thumbnail.RowLoaded = true;
				thumbnail.GeneratorRequest?.Cancel();

				var page_number = thumbnail.BatchPageNumber;
				var request = new ThumbnailRequest
					{
					PageNumber = page_number,
					SourcePage = _pages[page_number - 1],
					ReadyCallback = (thumbnail_path) =>
						{
						if (thumbnail_path != null)
							{
							thumbnail.ThumbnailAvailable = true;
							thumbnail.ImagePath = thumbnail_path;
							}
						}
					};
				_thumbnailGenerator.RequestThumbnail(request);
				thumbnail.GeneratorRequest = request;
				}
			catch (Exception e)
				{
				_logger.LogError(e, e.ToString());
				}
			}

		/// <summary>
		/// RowLoaded is cleared in finally even if cancelling throws, so a later reset does not
		/// re-request an image for a hidden row.
		/// </summary>
		public void UnloadingThumbnailRow(VirtualisedThumbnailItem thumbnail)
			{
			try
				{
				thumbnail.GeneratorRequest?.Cancel();
				}
			catch (Exception e)
				{
				_logger.LogError(e, e.ToString());
				}
			finally
				{
				thumbnail.RowLoaded = false;
				}
			}

		/// <summary>
		/// This and CancelRenderingAsync both install a fresh generator with the same folder and
		/// the current size, so later requests still have a target.
		/// </summary>
		public void CancelRendering()
			{
			_thumbnailGenerator.CancelRendering();
			ReplaceThumbnailGenerator();
			}

		private void ReplaceThumbnailGenerator()
			{
			var old_thumnail_generator = _thumbnailGenerator;
			string thumbnail_folder = old_thumnail_generator.ThumbnailFolder;
			old_thumnail_generator.Dispose();
			var size = new Size(ViewModel.ThumbnailSize, ViewModel.ThumbnailSize);
			_thumbnailGenerator = new ThumbnailGenerator(thumbnail_folder, size, _logger);
			}

		public async Task CancelRenderingAsync()
			{
			await _thumbnailGenerator.CancelRenderingAsync();
			ReplaceThumbnailGenerator();
			}

		/// <summary>
		/// Unlike CancelRenderingAsync, installs no replacement generator.
		/// </summary>
		public async Task CancelRenderingAsyncForExit()
			{
			await _thumbnailGenerator.CancelRenderingAsync();
			}

		internal void DeleteThumbnailFiles()
			{
			_thumbnailGenerator.DeleteThumbnailFiles();
			}

		public void UpdateActiveThumbnail(int thumbnail_page_index)
			{
			ViewModel.ActiveThumbnail = ViewModel.Thumbnails[thumbnail_page_index];
			}

		/// <summary>
		/// Returns a completed task holding the current ImagePath, which stays null until the ready
		/// callback has set it.
		/// </summary>
		internal Task<string> GetThumbnailPath(int page_index)
			{
			return Task<string>.FromResult(ViewModel.Thumbnails[page_index].ImagePath);
			}

		private void UpdateImageColumnWidth()
			{
			try
				{
				if (View != null && View.IsLoaded)
					{
					// The first column holds the images; its pixel width follows ThumbnailSize.
					View.ThumbnailList.Columns[0].Width = new DataGridLength(ViewModel.ThumbnailSize, DataGridLengthUnitType.Pixel);
					}
				}
			catch (Exception e)
				{
				_logger.LogError(e, e.ToString());
				}
			}
		}

	/// <summary>
	/// ActiveIndex is -1 with a null Page when the active item is not in the list.
	/// </summary>
	class ActiveThummbnailChangedEventArgs : EventArgs
		{
		public int ActiveIndex { get; set; }
		public IFilePageReference Page { get; set; }
		}

	class ThumbnailDoubleClickedEventArgs : EventArgs
		{
		public int ThumbnailIndex { get; set; }
		public IFilePageReference Page { get; set; }
		}

	/// <summary>
	/// Both values are passed through unchanged from OnThumbnailDropped.
	/// </summary>
	class ThumbnailDroppedEventArgs: EventArgs
		{
		public int SourceIndex { get; set; }
		public int DroppedOnIndex { get; set; }
		}
	}
