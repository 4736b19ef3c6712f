/*
 * Domain event with no data, for the manual review of a submission.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Submission;

public class SubmissionManuallyReview : DomainEvent
{
    
}
