/*
 * Record of an item action that failed: the action, the stage with a nullable id, when it was
 * actioned, the error log, and the processor and queue involved.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ItemFailedActionModel
{
    public Guid ActionId { get; set; }
    public string ActionName { get; set; }
    public Guid? StageId { get; set; }
    public string StageType { get; set; }
    public string StageAlias { get; set; }
    public DateTimeOffset ActionedDateTime { get; set; }
    public string ErrorLog { get; set; }
    public Guid ProcessorId { get; set; }
    public Guid QueueId { get; set; }
}
