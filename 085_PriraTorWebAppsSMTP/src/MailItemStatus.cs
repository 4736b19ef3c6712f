/*
 * Processing states of a received mail item, matched by name to the storage-layer status.
 */
namespace PriraTor.WebApps.SMTP
{
    public enum MailItemStatus
    {
        Pending,
        Hold,
        Faulted,
        Processed,
        Removed
    }
}
