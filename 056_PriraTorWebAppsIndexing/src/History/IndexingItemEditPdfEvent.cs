/*
 * Records a PDF edit on an indexing item, keeping the metadata collection the caller passes in
 * unchanged under a fixed event name.
 */
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.History;

public class IndexingItemEditPdfEvent : HistoryEvent
{
    public IndexingItemEditPdfEvent(string userId, IMetadataCollection metadata) : base("PriraTor.WebApps.Indexing.EditPdf", userId)
    {
        Metadata = metadata;
    }
}
