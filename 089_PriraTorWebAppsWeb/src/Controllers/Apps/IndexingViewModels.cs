// Written for the build: the model IndexingController hands its pending-item view (the search-all view's model is
// Models/Apps/Indexing/SearchAllModel.cs, in the namespace the compiled view names).
namespace PriraTor.WebApps.Web.Controllers.Apps;

/// <summary>An item whose processing was started and is not done yet (the page polls the processor).</summary>
public class PendingItemModel
{
    public Guid itemId { get; set; }
    public Guid? sourceQueueId { get; set; }
    public string? filter { get; set; }
    public string pageId { get; set; }
    public Guid processorId { get; set; }
    public bool enqueued { get; set; }
}
