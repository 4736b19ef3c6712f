/*
 * Domain event for a new submission; the constructor fills the submission and form ids, while the
 * user and session ids are filled only through their setters.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Submission;

public class SubmissionCreated : DomainEvent
{
    public SubmissionCreated() : base()
    {
    }

    public SubmissionCreated(Guid submissionId, Guid formId) : base()
    {
        SubmissionId = submissionId;
        FormId = formId;
    }

    public Guid SubmissionId { get; set; }
    public Guid FormId { get; set; }
    
    public string UserId { get; set; }
    
    public string SessionId { get; set; }
}
