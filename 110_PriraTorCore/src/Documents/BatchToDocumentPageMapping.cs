/*
 * Records where one page sits, both in a document and in the batch's running page order.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents
{
    public class BatchToDocumentPageMapping
    {
        public int DocumentIndex { get; set; }
        public int DocumentPageIndex { get; set; }
        public int BatchPageIndex { get; set; }
        public BatchDocument Document { get; set; }
        public required DocumentPage Page { get; init; }
    }
}
