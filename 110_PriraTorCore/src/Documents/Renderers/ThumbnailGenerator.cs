/*
 * Renders PNG thumbnails of document pages on one dedicated background thread. RequestThumbnail
 * answers at once when the PNG already exists and otherwise queues the request. The thread takes
 * requests in order and skips cancelled ones. It renders each into ThumbnailFolder at a size
 * fitted to RenderSize and calls the request's callback with the path. CancelRendering stops the
 * loop and closes the queue; CancelRenderingAsync also waits until the thread has left its loop.
 * Callbacks run on the caller's thread for existing files and on the render thread otherwise.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Annotations.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ImagXpressSdk = Drarivan.ImagXpressSdk;
using NotateXpressSdk = Drarivan.NotateXpressSdk;

namespace PriraTor.Core.Documents.Renderers
{
    /// <summary>
    /// An instance of this object takes 'render requests' and processes them on a background thread
    /// </summary>
	public class ThumbnailGenerator : IDisposable
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Backing store for the blocking collection, which makes requests come out first in, first
		/// out.
		/// </summary>
		private readonly ConcurrentQueue<ThumbnailRequest> _queue;
		private readonly BlockingCollection<ThumbnailRequest> _blockingCollection;
		private readonly CancellationTokenSource _cancellationTokenSource;
		/// <summary>
		/// Completed once when the render loop exits, for whatever reason; CancelRenderingAsync
		/// awaits it.
		/// </summary>
		private readonly TaskCompletionSource<bool> _taskCompletionSource;
		/// <summary>
		/// Background thread, so it does not keep the process alive on its own.
		/// </summary>
		private readonly Thread _renderThread;
		private bool _isDisposed;

		public Guid Id { get; } = Guid.NewGuid();

		/// <summary>
		/// Settable, so a change affects every path computed afterwards, both in the existence
		/// check and in rendering.
		/// </summary>
		public string ThumbnailFolder { get; set; }

		public Size RenderSize { get; }

		public ThumbnailGenerator(string thumbnail_folder, Size render_size, ILogger logger)
		{
			_logger = logger;
			ThumbnailFolder = thumbnail_folder;
			RenderSize = render_size;

			_queue = new ConcurrentQueue<ThumbnailRequest>();
			_blockingCollection = new BlockingCollection<ThumbnailRequest>(_queue);
			_cancellationTokenSource = new CancellationTokenSource();
			_taskCompletionSource = new TaskCompletionSource<bool>();
			_renderThread = new Thread(RenderLoop)
			{
				Name = $"ThumbnailRender_{Id:N}",
				IsBackground = true
			};
			// The apartment state can only be set before Start; the thread begins waiting for
			// requests as soon as the constructor ends.
			_renderThread.TrySetApartmentState(ApartmentState.MTA);
			_renderThread.Start();
		}

		/// <summary>
		/// After CancelRendering has closed the collection, adding a request that needs rendering
		/// throws InvalidOperationException.
		/// </summary>
		public void RequestThumbnail(ThumbnailRequest request)
		{
			// Determine the desired result path
			var output_page_path = GetThumbnailPath(request.SourcePage);

			// Only existence is checked, so a PNG left from an earlier run is reused as it is.
			if (File.Exists(output_page_path))
			{
				request.ReadyCallback?.Invoke(output_page_path);
				return;
			}
			
			_blockingCollection.Add(request);
		}

		private void RenderLoop()
		{
			try
			{
				while (!_cancellationTokenSource.IsCancellationRequested)
				{
					// Take blocks until a request arrives or the token is cancelled; cancellation
					// throws OperationCanceledException, caught below, which ends the loop.
					var request = _blockingCollection.Take(_cancellationTokenSource.Token);
					// Cancelled requests are removed from the queue without rendering and without
					// a callback.
					if (!request.IsCancelled)
					{
						// This per-request catch keeps one failing render or callback from ending
						// the loop.
						try
						{
							// Determine the desired result path
							var output_page_path = GetThumbnailPath(request.SourcePage);
							// The path is recomputed here because ThumbnailFolder may have changed
							// since the request was queued; a null return means cancelled or
							// failed, so no callback is made.
							output_page_path = RenderThumbnail(output_page_path, request.SourcePage, _cancellationTokenSource.Token);
							if (output_page_path != null) request.ReadyCallback?.Invoke(output_page_path);
						}
						catch (Exception e)
						{
							_logger.LogError("{ex}", e);
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				_logger.LogInformation("Thumbnail rendering loop cancelled");
			}
			catch (Exception e)
			{
				_logger.LogError("{ex}", e);
			}
			finally
			{
				if (_logger.IsEnabled(LogLevel.Trace))
					_logger.LogTrace("Exiting thumbnail rendering loop. ThreadId={threadId}", Thread.CurrentThread.ManagedThreadId);
				// Set in finally so awaiters are released however the loop ends.
				_taskCompletionSource.SetResult(true);
			}
		}

		/// <summary>
		/// Example: source scan.tif page 2 gives scan_p2.png in ThumbnailFolder. Sources with the
		/// same file name in different folders therefore map to the same thumbnail.
		/// </summary>
		private string GetThumbnailPath(IFilePageReference source_page)=> PathUtil.Combine(ThumbnailFolder, $"{Path.GetFileNameWithoutExtension(source_page.Path)}_p{source_page.PageNumber}.png");
		
		private string RenderThumbnail(string thumbnail_path, IFilePageReference source_page, CancellationToken cancellation_token)
		{
			try
			{
				// Cancellation is checked before the imaging objects are created, so a stopped
				// generator returns without loading the page.
				if (cancellation_token.IsCancellationRequested)
				{
					_logger.LogDebug($"Rendering of {thumbnail_path} cancelled");
					return null;
				}

				// Fresh imaging and annotation objects are made for each thumbnail and disposed
				// when it is done.
				using (var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
				using (var notatexpress = new NotateXpressSdk.NotateXpress())
				{
					if (_logger.IsEnabled(LogLevel.Trace))
						_logger.LogTrace("Rendering thumbnail from {FilePath} page #{PageNumber}. ThreadId={threadId}", source_page.Path, source_page.PageNumber, Thread.CurrentThread.ManagedThreadId);

					var page_has_annotations = new PageHasAnnotationsQuery(imagxpress, notatexpress, source_page).Query();
					if (page_has_annotations)
						return RenderThumbnailWithAnnotations(imagxpress, source_page, thumbnail_path);
					else
						return RenderThumbnailWithoutAnnotations(imagxpress, source_page, thumbnail_path);
				}
			}
			catch (Exception e)
			{
				// Errors raised after cancellation are not logged; every failure returns null.
				if (!cancellation_token.IsCancellationRequested)
				{
					_logger.LogError("{ex}", e);
				}
				return null;
			}
		}

		private string RenderThumbnailWithAnnotations(ImagXpressSdk.ImagXpress imagxpress, IFilePageReference source_page, string thumbnail_path)
		{
			// The full page is loaded first, because annotations are drawn into the image before
			// it is resized.
			using (var page_image = ImagXpressSdk.ImageX.FromFile(imagxpress, source_page.Path, source_page.PageNumber))
			{
				// Do this first so it is available within 'MarkupUtil.BrandAnnotations'
				var annotation_options = new BrandAnnotationsOptions
				{
					AllowColour = true,
					CaptureRedactedText = false,
					ForceOpaqueBackground = false,
					ShowAllLayers = true
				};
				MarkupUtil.BrandAnnotations(imagxpress, page_image, annotation_options, logger: _logger);

				using (var processor = new ImagXpressSdk.Processor(imagxpress, page_image))
				{
					// Lanczos resizing to the aspect-fitted size runs after branding, so the
					// annotations shrink with the page.
					var new_size = CalculateImageSizeToFitThumbnailAndMaintainAspectRatio(page_image);
					processor.Resize(new_size, ImagXpressSdk.ResizeType.LanczosFilter, true, true);
					return SaveThumbnailImage(page_image, thumbnail_path);
				}
			}
		}

		/// <summary>
		/// Fits the image inside RenderSize while keeping its shape. Example: with RenderSize
		/// 200x100 (ratio 2), a 1000x2000 image (ratio 0.5) is narrower, so the width becomes
		/// 100*1000/2000 = 50, giving 50x100. A 3000x1000 image (ratio 3) is wider, so the height
		/// becomes 200*1000/3000 = 66 by integer division, giving 200x66.
		/// </summary>
		private Size CalculateImageSizeToFitThumbnailAndMaintainAspectRatio(ImagXpressSdk.ImageX image)
		{
			var image_ratio = Convert.ToDouble(image.Width) / Convert.ToDouble(image.Height);
			var thumbnail_ratio = Convert.ToDouble(RenderSize.Width) / Convert.ToDouble(RenderSize.Height);
			var new_size = RenderSize;
			if (image_ratio > thumbnail_ratio) // Image is wider than thumbnail 
			{
				new_size.Height = (RenderSize.Width * image.Height) / image.Width;
			}
			else // Image is narrower than thumbnail (or has equal width and height)
			{
				new_size.Width = (RenderSize.Height * image.Width) / image.Height;
			}
			return new_size;
		}

		private string RenderThumbnailWithoutAnnotations(ImagXpressSdk.ImagXpress imagxpress, IFilePageReference source_page, string thumbnail_path)
		{
			// Without annotations, the loader itself resizes to RenderSize, keeping the aspect
			// ratio with anti-aliasing and scaling to gray, so no separate resize step is needed.
			var load_options = new ImagXpressSdk.LoadOptions
			{
				Resize = RenderSize,
				MaintainAspectRatio = true,
				LoadResizeAntiAlias = true,
				ScaleToGray = true
			};

			using (var page_image = ImagXpressSdk.ImageX.FromFile(imagxpress, source_page.Path, source_page.PageNumber, load_options))
			{
				return SaveThumbnailImage(page_image, thumbnail_path);
			}
		}

		/// <summary>
		/// Creates the thumbnail folder if needed and writes PNG; the path is returned so callers
		/// can pass it to the callback.
		/// </summary>
		private string SaveThumbnailImage(ImagXpressSdk.ImageX image, string path)
		{
			// Save the thumbnail to disk
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			var save_options = new ImagXpressSdk.SaveOptions { Format = ImagXpressSdk.ImageXFormat.Png };
			image.Save(path, save_options);
			return path;
		}
		
		public void CancelRendering()
		{
			if (_logger.IsEnabled(LogLevel.Trace))
				_logger.LogTrace("Cancelling thumbnail rendering loop. ThreadId={threadId}", Thread.CurrentThread.ManagedThreadId);
			// Cancelling the token also ends a Take that is already waiting or running.
			_cancellationTokenSource.Cancel();

			// Makes the _blockingCollection.GetConsumingEnumerable blocking call exit the blocking state
			_blockingCollection.CompleteAdding();
		}

		public async Task CancelRenderingAsync()
		{
			CancelRendering();
			// ConfigureAwait(false) lets the wait resume without returning to the caller's
			// context.
			await _taskCompletionSource.Task.ConfigureAwait(false);
			if (_logger.IsEnabled(LogLevel.Trace))
				_logger.LogTrace("Thumbnail rendering loop has exited. ThreadId={threadId}", Thread.CurrentThread.ManagedThreadId);
		}

		public void DeleteThumbnailFiles()
		{
			if (Directory.Exists(ThumbnailFolder))
			{
				// Removes every top-level PNG in the folder, not only those this instance wrote; a
				// file that fails to delete is skipped.
				foreach (var file in Directory.GetFiles(ThumbnailFolder, "*.png", SearchOption.TopDirectoryOnly))
				{
					try
					{
						File.Delete(file);
					}
					catch { }
				}
			}
		}

		#region IDisposable

		/// <summary>
		/// Releases the token source and collection only; it does not stop or wait for the render
		/// thread, which is the job of CancelRendering or CancelRenderingAsync.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					_cancellationTokenSource.Dispose();
					_blockingCollection.Dispose();
				}
				_isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
