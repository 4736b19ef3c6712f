// Written for the build: the models IndexingController hands its search-all and pending-item views.
namespace PriraTor.WebApps.Web.Controllers.Apps;

public class SearchAllModel
{
    public string Term { get; set; }
    public string Constraints { get; set; }
    public string PageIds { get; set; }
    public bool IncludeProcessed { get; set; }
    public bool SearchAllOnLoad { get; set; }
}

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
