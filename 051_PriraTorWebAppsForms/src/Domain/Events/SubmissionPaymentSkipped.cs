/*
 * Domain event with no data, marking that a submission's payment was skipped.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events;

public class SubmissionPaymentSkipped : DomainEvent
{
    
}
