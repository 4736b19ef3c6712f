/*
 * Records that a form was deleted, with the deleting user's id.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.History
{
    public class FormDeletedEvent : HistoryEvent
    {
        public FormDeletedEvent(string userId) : base(typeof(FormDeletedEvent).FullName, userId) {
        }

    }
}
