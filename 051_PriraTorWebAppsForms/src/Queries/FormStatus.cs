/*
 * Read-side lifecycle states of a form; Saved is the default value.
 */
namespace PriraTor.WebApps.Forms.Queries
{
    public enum FormStatus
    {
        Saved,
        Submitting,
        Submitted,
        Held,
        Processing,
        Processed
    }
}
