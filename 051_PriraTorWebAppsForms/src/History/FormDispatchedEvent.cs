/*
 * Records that a form was dispatched, with no user id, and stores the destination address under
 * the metadata key toAddress.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
namespace PriraTor.WebApps.Forms.History
{
    public class FormDispatchedEvent : HistoryEvent
    {
        public FormDispatchedEvent(string toAddress) : base(typeof(FormDispatchedEvent).FullName, null)
        {
            Metadata["toAddress"] = new SingleMetadataItem("toAddress", toAddress);
        }

    }
}
