/*
 * Domain event with no data, marking a submission as complete.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Submission;

public class SubmissionComplete : DomainEvent
{
    public SubmissionComplete() : base()
    {
    }
}
