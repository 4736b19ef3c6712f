/*
 * Records a deletion in item history under its class's full name and the acting user.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Domain.History;

public class DeletedEvent : HistoryEvent
{
    public DeletedEvent(string user) : base(typeof(DeletedEvent).FullName, user)
    {
    }
}
