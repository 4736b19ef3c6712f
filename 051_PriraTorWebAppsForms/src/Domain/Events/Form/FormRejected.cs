/*
 * Carries the rejected submission id, the rejecting user and an optional comment. Form copies the
 * submission id and comment into Rejection and returns to Saved.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormRejected : DomainEvent
{
    public Guid SubmissionId { get; set; }

    public string? Comments { get; set; }

    public string? UserId { get; set; }
    
    public FormRejected()
    {
    }

    public FormRejected(Guid submissionId, string userId)
    {
        SubmissionId = submissionId;
        UserId = userId;
    }
}
