/*
 * Domain event with no data, marking that a form's contact was removed.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events;

public class FormContactRemoved : DomainEvent
{
    
}
