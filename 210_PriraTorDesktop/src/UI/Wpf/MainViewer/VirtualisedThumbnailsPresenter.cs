/*
 * Drives a virtualised thumbnail list for a batch of pages. It builds one VirtualisedThumbnailItem
 * per page, keeps a parallel list of page references indexed the same way, and reports activation,
 * double-click and drop actions as events carrying the index and page reference. Images are
 * rendered lazily through a ThumbnailGenerator, requested when the list loads a row and cancelled
 * when it unloads. A thumbnail size change widens the image column at once and queues a
 * regeneration on the view's dispatcher. That regeneration cancels the generator, deletes its
 * files, replaces it with one at the new size and requests loaded rows again.
 */
using PriraTor.UI.Wpf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.UI.Wpf.Framework;

using Microsoft.Extensions.Logging;

using DataGridLength = System.Windows.Controls.DataGridLength;
using DataGridLengthUnitType = System.Windows.Controls.DataGridLengthUnitType;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using Interlocked = System.Threading.Interlocked;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal class VirtualisedThumbnailsPresenter : PresenterBaseDeprecated<VirtualisedThumbnailsViewModel, VirtualisedThumbnailsView>
{
	private const int DEFAULT_THUMBNAIL_SIZE = 192;
	private readonly ILogger _logger;
	private ThumbnailGenerator _thumbnailGenerator;

	/// <summary>
	/// Parallel to ViewModel.Thumbnails, where entry i is the page shown by thumbnail i. Both lists
	/// must be replaced together.
	/// </summary>
	private List<IFilePageReference> _pages;
	/// <summary>
	/// Set only while UpdatePage reassigns the active item, so the replacement does not look like a
	/// user activation.
	/// </summary>
	private bool _ignoreThumbnailChange;
	/// <summary>
	/// Counts size changes not yet handled, so that many queued dispatcher calls regenerate only
	/// once.
	/// </summary>
	private int _pendingRegenerateThumbnailsCounter;

	public event EventHandler<ActiveThumbnailChangedEventArgs>? ActiveThumbnailChanged;

	public event EventHandler<ThumbnailDoubleClickedEventArgs>? ThumbnailDoubleClicked;

	public event EventHandler<ThumbnailDroppedEventArgs>? ThumbnailDropped;

	public string ThumbnailFolder { get => _thumbnailGenerator.ThumbnailFolder; set => _thumbnailGenerator.ThumbnailFolder = value; }

	public VirtualisedThumbnailsPresenter(List<BatchToDocumentPageMapping> pages, string thumbnail_folder, CancellationToken cancellation_token, ILogger logger)
	{
		_logger = logger;
		_thumbnailGenerator = new ThumbnailGenerator(thumbnail_folder, new Size(DEFAULT_THUMBNAIL_SIZE, DEFAULT_THUMBNAIL_SIZE), logger);

		ViewModel = new VirtualisedThumbnailsViewModel()
		{
			Direction = ThumbnailDirection.Vertical,
			ThumbnailSize = DEFAULT_THUMBNAIL_SIZE,
			ThumbnailImageDoubleClick = Register(new DelegateCommand(OnThumbnailDoubleClicked))
		};

		// Pages are loaded before the first active thumbnail is chosen, and view-model events are
		// attached last.
		UpdatePages(pages);

		ViewModel.ActiveThumbnail = ViewModel.Thumbnails.FirstOrDefault();
		AttachViewModelEvents();
	}

	public void UpdatePages(List<BatchToDocumentPageMapping> pages)
	{
		_pages = pages.Select(p => p.Page.PageReference).ToList();

		ViewModel.Thumbnails.Clear();
		foreach (BatchToDocumentPageMapping p in pages )
		{
			ViewModel.Thumbnails.Add(ThumbnailFromPage(p));
		}

		// The active document comes from the first non-header row. With no such row it falls back
		// to 0.
		ViewModel.ActiveDocument = ViewModel.Thumbnails.FirstOrDefault(t => !t.IsBatchHeader)?.DocumentIndex ?? 0;
	}

	public void UpdatePage(BatchToDocumentPageMapping page_details)
	{
		int i = page_details.BatchPageIndex;
		bool active = i == ActiveThumbnailIndex;

		try
		{
			// Replacing the item leaves ActiveThumbnail pointing at the old object, so it is
			// reassigned below. The flag stops that reassignment from raising
			// ActiveThumbnailChanged, and finally clears it even if the index is out of range.
			_ignoreThumbnailChange = active;
			_pages[i] = page_details.Page.PageReference;
			ViewModel.Thumbnails[i] = ThumbnailFromPage(page_details);

			if (active)
			{
				ViewModel.ActiveThumbnail = ViewModel.Thumbnails[i];
			}
		}
		finally
		{
			_ignoreThumbnailChange = false;
		}
	}

	/// <summary>
	/// -1 when nothing is active or the active item is no longer in the list.
	/// </summary>
	private int ActiveThumbnailIndex => ViewModel.ActiveThumbnail == null ? -1 : ViewModel.Thumbnails.IndexOf(ViewModel.ActiveThumbnail);

	/// <summary>
	/// Converts the one-based BatchPageNumber back to a zero-based page index.
	/// </summary>
	public IEnumerable<int> SelectedPageIndexes => ViewModel.Thumbnails.Where(thumbnail => thumbnail.IsSelected).Select(thumbnail => thumbnail.BatchPageNumber - 1);

	/// <summary>Selects the one page (the viewed page when nothing else is selected).</summary>
	public void SelectPages(int page_index) => SelectPages(new[] { page_index });

	public void SelectPages(IEnumerable<int> page_indexes)
	{
        foreach(var page_index in page_indexes)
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
		// Zero-based mapping indexes become one-based numbers for display. ImagePath and
		// ThumbnailAvailable stay at their defaults until the row loads.
		return new VirtualisedThumbnailItem()
		{
            BatchPageNumber = page_details.BatchPageIndex + 1,
            DocumentIndex = page_details.DocumentIndex,
            DocumentPageNumber = page_details.DocumentPageIndex + 1,
			IsSeparator = page_details.Page.SeparatorType == DocumentSeparators.Document,
			IsBatchHeader = page_details.Document.OutputDocumentType == OutputDocumentTypes.BatchHeader
		};
	}

	protected override void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs? e)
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

            default:
                break;
        }
	}

	public void OnActiveThumbnailChanged()
    {
        if (_ignoreThumbnailChange)
        {
			return;
        }

        // The handler is copied first so the null check and the call use the same delegate.
        // Scrolling only happens after listeners have been told.
        var evt = ActiveThumbnailChanged;
        var vm = ViewModel.ActiveThumbnail;

		if (evt != null && vm != null)
		{
            int i = ViewModel.Thumbnails.IndexOf(vm);

			if ( i > -1)
			{
                var args = new ActiveThumbnailChangedEventArgs()
                {
                    ActiveIndex = i,
                    Page = _pages[i]
                };
                evt(this, args);

                ScrollActiveThumbnailIntoView();
            }
        }
    }

	private void ScrollActiveThumbnailIntoView()
	{
        if (View != null && View.IsLoaded && ViewModel.ActiveThumbnail != null)
        {
            View.ThumbnailList.ScrollIntoView(ViewModel.ActiveThumbnail);
        }
    }

	public void OnThumbnailDoubleClicked()
	{
        var evt = ThumbnailDoubleClicked;
        var thumbnails = ViewModel.ActiveThumbnail;

        if (evt != null && thumbnails != null)
        {
            int i = ViewModel.Thumbnails.IndexOf(thumbnails);
            if (i > -1)
            {
                var args = new ThumbnailDoubleClickedEventArgs()
                {
                    ThumbnailIndex = i,
                    Page = _pages[i],
                };
                evt(this, args);
            }
        }
    }

	/// <summary>
	/// Only forwards the indexes; the listeners perform the reordering.
	/// </summary>
	public void OnThumbnailDropped(int source_index, int dropped_on_index)
    {
        var args = new ThumbnailDroppedEventArgs()
        {
            SourceIndex = source_index,
            DroppedOnIndex = dropped_on_index
        };
        ThumbnailDropped?.Invoke(this, args);        
    }

	private void OnThumbnailSizeChanged()
	{
		UpdateImageColumnWidth();

        if (View != null)
		{
			// Every size change queues its own Background-priority call. For example, three quick
			// changes raise the counter to 3. The first queued call swaps it to 0 and regenerates,
			// and the other two see 0 and return.
			Interlocked.Increment(ref _pendingRegenerateThumbnailsCounter);
            View.Dispatcher.InvokeAsync(RegenerateThumbnailsForPendingResize, DispatcherPriority.Background);
		}
	}

	private void RegenerateThumbnailsForPendingResize()
	{
		int original_counter_value = Interlocked.Exchange(ref _pendingRegenerateThumbnailsCounter, 0);

		if (original_counter_value == 0)
		{
			// Resize has already been handled (we haved dispatched to the Dispatcher for each unhandled resize event)
			return;
		}

		if (_thumbnailGenerator.RenderSize.Width == ViewModel.ThumbnailSize && _thumbnailGenerator.RenderSize.Height == ViewModel.ThumbnailSize)
		{
			// Size hasn't actually changed so don't regenerate thumbnails
			return;
		}

        // This blocks the dispatcher thread until cancellation completes, so no old-size render
        // can finish after its files are deleted.
        _thumbnailGenerator.CancelRenderingAsync().Wait();
        _thumbnailGenerator.DeleteThumbnailFiles();

		ReplaceThumbnailGenerator();

		// Works on a copy of the list, so each item can be reset while the collection stays
		// untouched.
		ViewModel.Thumbnails
			.ToList()
			.ForEach(ResetThumbnailImage);
	}

	private void ResetThumbnailImage(VirtualisedThumbnailItem thumbnail)
	{
		// Technically we could just regenerate the thumbnail, but printPro8 (ImageXView) gets a bit confused if the file
		// it's displaying changes so we'll just set the thumbnail available back to false to get it to redisplay the no image
		// available message in the meantime.
		thumbnail.ThumbnailAvailable = false;
		thumbnail.ImagePath = string.Empty;

		// Rows not loaded now are requested later, when the list loads them.
		if (thumbnail.RowLoaded)
		{
			LoadingThumbnailRow(thumbnail);
		}
	}

	public void LoadingThumbnailRow(VirtualisedThumbnailItem thumbnail)
	{
		// Called the first time the virtualised list requests the data for the given row (thumbnail)
		try
		{
			thumbnail.RowLoaded = true;

            // Any earlier request is cancelled so a stale callback cannot overwrite this row.
            thumbnail.GeneratorRequest?.Cancel();

			var page_number = thumbnail.BatchPageNumber;
			var generatorRequest = new ThumbnailRequest()
			{
				PageNumber = page_number,
				SourcePage = _pages[page_number - 1],
				ReadyCallback = new ThumbnailReadyDelegate((string thumbnail_path) =>
				{
					// An empty path leaves the row showing the no-image state.
					if (!string.IsNullOrEmpty(thumbnail_path))
					{
						thumbnail.ThumbnailAvailable = true;
						thumbnail.ImagePath = thumbnail_path;
					}
				})
			};
			_thumbnailGenerator.RequestThumbnail(generatorRequest);
			thumbnail.GeneratorRequest = generatorRequest;
		}
		catch (Exception ex)
		{
			// Failures are logged and not rethrown, so RowLoaded stays true even when no request
			// was sent.
			_logger.LogError("{ex}", ex);
		}
	}
	public void UnloadingThumbnailRow(VirtualisedThumbnailItem thumbnail)
	{
		// Called when the virtualised list should stop rendering a row - for now we just need to be able to cancel any ThumbnailRequest for the thumbnail which was previously
		//	sent to the ThumbnailGenerator for this row
		try
		{
			thumbnail.GeneratorRequest?.Cancel();
		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
		finally
		{
			// RowLoaded is cleared even when cancelling throws, so a later size change will not
			// re-request this row.
			thumbnail.RowLoaded = false;
		}
	}

	public void CancelRendering()
	{
		_thumbnailGenerator.CancelRendering();

		// regenerate thumbnail generator to ensure the thumbnail size hasn't changed
		ReplaceThumbnailGenerator();
	}

	/// <summary>
	/// Keeps the same folder but disposes the old generator. It builds the new one from the view
	/// model's current size, which may differ from the old render size.
	/// </summary>
	private void ReplaceThumbnailGenerator()
	{
		string thumbnail_folder = _thumbnailGenerator.ThumbnailFolder;
		_thumbnailGenerator.Dispose();

		Size desired_size = new Size(ViewModel.ThumbnailSize, ViewModel.ThumbnailSize);
		_thumbnailGenerator = new ThumbnailGenerator(thumbnail_folder, desired_size, _logger);
	}

	public async Task CancelRenderingAsync()
	{
		await _thumbnailGenerator.CancelRenderingAsync();

		// regenerate thumbnail generator to ensure the thumbnail size hasn't changed
		ReplaceThumbnailGenerator();
	}

	/// <summary>
	/// Unlike CancelRenderingAsync, this leaves the existing generator in place.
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

	internal Task<string> GetThumbnailPath(int page_index)
	{
		// Returns the path already known, which is empty if the thumbnail has not rendered yet, as
		// a completed task.
		return Task.FromResult(ViewModel.Thumbnails[page_index].ImagePath);
	}

	private void UpdateImageColumnWidth()
	{
		try
		{
            if (View != null && View.IsLoaded)
            {
                // Column 0 holds the image, and its pixel width follows ThumbnailSize. Until the
                // view is loaded this step is skipped, and errors are logged.
                View.ThumbnailList.Columns[0].Width
                    = new DataGridLength(ViewModel.ThumbnailSize, DataGridLengthUnitType.Pixel);
            }
        }
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}
	}
}
