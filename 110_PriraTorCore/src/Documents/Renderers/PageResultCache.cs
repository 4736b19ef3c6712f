/*
 * Stores page render results under a string key built from the page path and page number, so a
 * page rendered once can be looked up again.
 */
using PriraTor.Collections;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers
{
    public class PageResultCache
    {
        private readonly CaseInsensitiveDictionary<PageRenderResult> _pageResults = [];

        /// <summary>
        /// Example: path a.tif with page 3 gives the key "a.tif-P3".
        /// </summary>
        private string ToKey(IFilePageReference page_reference) => $"{page_reference.Path}-P{page_reference.PageNumber}";
        
		public bool TryGetResult(IFilePageReference page_reference, out PageRenderResult render_result) => _pageResults.TryGetValue(ToKey(page_reference), out render_result);

		public void Add(IFilePageReference page_reference, PageRenderResult render_result) => _pageResults.Add(ToKey(page_reference), render_result);
	}
}
