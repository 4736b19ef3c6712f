/*
 * Records that a form was created, with the creating user's id.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.History
{
    public class FormCreatedEvent : HistoryEvent
    {
        public FormCreatedEvent(string userId) : base(typeof(FormCreatedEvent).FullName, userId) {
        }

    }
}
