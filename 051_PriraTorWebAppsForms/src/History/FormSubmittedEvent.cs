/*
 * Records that a form was submitted, with its full type name but no user id.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.History
{
    public class FormSubmittedEvent : HistoryEvent
    {
        public FormSubmittedEvent() : base(typeof(FormSubmittedEvent).FullName, null)
        {
        }
    }
}
