/*
 * Progress for page rendering. The item is created with the page count plus one as a numeric
 * argument. Each value is read as pages done, so 3 with 10 pages shows "Rendered page 3 of 10".
 */
using PriraTor.Core.Abstractions.Progress;

namespace PriraTor.Core.Documents.Renderers
{
    public class ProgressPageRenderListener : ProgressDocumentRenderListener
    {
        private readonly int _pageCount;

        public ProgressPageRenderListener(IItemProgressFactory item_progress_factory, int page_count)
            : base(item_progress_factory)
        {
            _pageCount = page_count;
        }

        protected override string CompleteEventText() => "Render Complete";
        
		protected override ItemProgress CreateItemProgress() => _itemProgressFactory.CreateItemProgress("Rendering Document ... Please Wait", $"Rendering {_pageCount} pages", _pageCount + 1, 0);

		protected override string ProgressEventText(int progress_value) => $"Rendered page {progress_value} of {_pageCount}";
	}
}
