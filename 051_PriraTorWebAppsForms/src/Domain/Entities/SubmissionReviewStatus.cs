/*
 * Whether a submission's review is undecided, manual or automatic.
 */
namespace PriraTor.WebApps.Forms.Domain.Entities;

public enum SubmissionReviewStatus
{
    Undecided,
    Manual,
    Automatic,
}
