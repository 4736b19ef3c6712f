/*
 * Read-model form states, with the same names and order as the domain FormStatus.
 */
namespace PriraTor.WebApps.Forms.ReadModel.Dtos;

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
