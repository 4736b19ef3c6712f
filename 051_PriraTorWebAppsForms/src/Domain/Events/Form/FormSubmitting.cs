/*
 * Carries the submission id, which Form stores as SubmissionId and later needs for Reject and
 * RejectFinalisedForm.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormSubmitting : DomainEvent
{
    public FormSubmitting()
    {
    }

    public Guid SubmissionId { get; set; }

    public FormSubmitting(Guid submissionId)
    {
        SubmissionId = submissionId;
    }
}
