namespace PriraTor.WebApps.Forms.Domain.Entities;

/// <summary>
/// Lifecycle of a submission; Failed and Successful are the two end states.
/// </summary>
public enum SubmissionStatus
{
    Created,
    Running,
    Successful,
    Failed,
}
