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
    // The web app's (089) names for the two states before an end state: made, and running.
    Open = Created,
    InProgress = Running
}
