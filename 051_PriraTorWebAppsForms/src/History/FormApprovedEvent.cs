/*
 * Records that a form was approved, with the acting user's id.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.History
{
    public class FormApprovedEvent : HistoryEvent
    {
        public FormApprovedEvent(string userId) : base(typeof(FormApprovedEvent).FullName, userId) {
        }

    }
}
