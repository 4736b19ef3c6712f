namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Status column of the Forms read table. The values up to Deleted are the ones the read projectors write
/// (ReadModel.Dtos.FormStatus); Exported is the state the cloud licence statistics count as processed.
/// </summary>
public enum FormStatusEnum
{
    Saved,
    Submitting,
    Submitted,
    Held,
    Approving,
    Approved,
    Deleted,
    Exported
}
