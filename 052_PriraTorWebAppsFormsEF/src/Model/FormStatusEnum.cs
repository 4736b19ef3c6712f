namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Status column of the Forms read table. The values up to Deleted are the ones the read projectors write
/// (ReadModel.Dtos.FormStatus); Exported is the state the cloud licence statistics count as processed.
/// The administration API (016: the forms list and the forms report) names it FormStatus (an alias in its
/// project file) and lists CampaignFiltered forms among those to review.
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
    Exported,
    CampaignFiltered,
    // The names the forms page and campaign summaries and the forms list (051's read queries) give
    // the same states: a form being filled in (or sent back to its filler), one waiting for review,
    // and an approved one.
    Active = Saved,
    Rejected = Saved,
    Pending = Submitted,
    Completed = Approved,
    // The web app's saved-form cleaner (089) name for a form still being filled in.
    Incomplete = Saved
}
