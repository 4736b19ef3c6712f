/*
 * Domain event with no data, marking that a form output has started.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Outputs;

public class FormOutputStarted : DomainEvent
{
    
}
