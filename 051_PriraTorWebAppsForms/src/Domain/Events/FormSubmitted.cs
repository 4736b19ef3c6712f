/*
 * Empty domain event that marks a form as submitted and carries no extra data.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events
{
    public class FormSubmitted: DomainEvent
    {
    }
}
