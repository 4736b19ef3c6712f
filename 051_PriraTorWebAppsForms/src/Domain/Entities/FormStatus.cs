/*
 * States a domain form can hold, from saved through approval and deletion.
 */
namespace PriraTor.WebApps.Forms.Domain.Entities;

public enum FormStatus
{
    Saved,
    Submitting,
    Submitted,
    Held,
    Approving,
    Approved,
    Deleted
}
