/*
 * A queued thumbnail job holding its source page and ready callback. Cancel sets a volatile flag
 * that the render thread checks before rendering.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers
{
    public class ThumbnailRequest
	{
		private volatile bool _isCancelled;

		public int PageNumber { get; set; }

		public required IFilePageReference SourcePage { get; init; }

		public bool IsCancelled => _isCancelled;

		public void Cancel() => _isCancelled = true;

		public required ThumbnailReadyDelegate ReadyCallback { get; init; }
	}
}
