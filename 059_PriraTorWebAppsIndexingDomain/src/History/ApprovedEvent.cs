/*
 * Records an approval in item history under its class's full name and the acting user.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Domain.History;

public class ApprovedEvent : HistoryEvent
{
    public ApprovedEvent(string user) : base(typeof(ApprovedEvent).FullName, user)
    {
    }
}
