/*
 * Records that a form was rejected, with the rejecting user's id, and stores the comment text
 * under the metadata key rejectionComment.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Forms.History
{
    public class FormRejectedEvent : HistoryEvent
    {
        public FormRejectedEvent(string userId, string comment) : base(typeof(FormRejectedEvent).FullName, userId)
        {
            Metadata["rejectionComment"] = new SingleMetadataItem("rejectionComment", comment);
        }
    }
}
