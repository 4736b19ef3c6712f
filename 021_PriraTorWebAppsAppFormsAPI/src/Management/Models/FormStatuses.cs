/*
 * Lifecycle states of a form and of its output; each member without a value follows on from zero
 * in the order listed.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public enum FormStatus
    {
        Saved = 0,
        Submitting,
        Submitted,
        Held,
        Approving,
        Approved,
        Deleted
    }

    public enum FormOutputStatus
    {
        Created = 0,
        Running ,
        Successful,
        Failed
    }
}
