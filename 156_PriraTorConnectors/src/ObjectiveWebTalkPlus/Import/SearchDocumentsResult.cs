/*
 * Plain data holder carrying a list of documents, a page range, a more-items flag and a long total
 * count.
 */
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    public class SearchDocumentsResult
    {
        public IList<ResponseEDocument> Items { get; set; }
        public PageRange ItemRange { get; set; }
        public bool HasMoreItems { get; set; }
        public long TotalCount { get; set; }
    }
}
