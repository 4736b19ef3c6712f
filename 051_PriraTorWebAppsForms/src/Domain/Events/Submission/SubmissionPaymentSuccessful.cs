/*
 * Domain event with no data, marking that a submission payment succeeded.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Submission;

public class SubmissionPaymentSuccessful : DomainEvent
{
    
}
