/*
 * A domain event with no fields, so only its type distinguishes it.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class SubmissionFailed : DomainEvent
{
    
}
