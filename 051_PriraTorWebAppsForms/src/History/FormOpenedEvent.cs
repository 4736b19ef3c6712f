/*
 * Records that a form was opened, with the user id and with the caller's IP address and user agent
 * stored as metadata items of the same names.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
namespace PriraTor.WebApps.Forms.History
{
    public class FormOpenedEvent : HistoryEvent
    {
        public FormOpenedEvent(string userId, string ipAddress, string userAgent) : base(typeof(FormOpenedEvent).FullName, userId)
        {
            Metadata["ipAddress"] = new SingleMetadataItem("ipAddress", ipAddress);
            Metadata["userAgent"] = new SingleMetadataItem("userAgent", userAgent);
        }

    }
}
