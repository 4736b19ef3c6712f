/*
 * Defines a history event that passes its own type name and the given user id to the base event.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Apps.Events
{
    public class CreatedEvent : HistoryEvent
    {
        public CreatedEvent(string userId)
            : base(nameof(CreatedEvent), userId) { }
    }
}
