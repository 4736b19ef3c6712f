/*
 * Counts the output pages left after a fixed number of pages is discarded from the input.
 */
using PriraTor.Kfis.Models;


namespace PriraTor.Kfis
{
    public class OutputPageCountWhenDiscardingPages : IOutputPageCountQuery
    {
        private readonly IDocumentPageCollection _inputPages;
        private readonly int _pagesToDiscard;

        public OutputPageCountWhenDiscardingPages(IDocumentPageCollection input_pages, int pages_to_discard)
        {
            _inputPages = input_pages;
            _pagesToDiscard = pages_to_discard;
        }

        public int Query()
        {
            // The result is clamped at zero, e.g. 2 pages with 3 to discard gives 0, not -1.
            return Math.Max(_inputPages.Count - _pagesToDiscard, 0);
        }
    }
}
