/*
 * One occurrence of a history event, with its timestamp, user and comments.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class IndexingHistoryEventInstance
{
    public IndexingHistoryEventModel Event { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public IndexingUserModel User { get; set; }
    public string Comments { get; set; }
}
