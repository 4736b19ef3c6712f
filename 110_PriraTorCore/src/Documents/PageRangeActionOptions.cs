/*
 * Groups a start page number, a page count and a batch page action for a page-range action;
 * nothing here checks the values.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents
{
    public class PageRangeActionOptions
    {
        public int FirstPageNumber { get; set; }
        public int ReplacePageCount { get; set; }
        public BatchPageActions BatchPageAction { get; set; }
    }
}
