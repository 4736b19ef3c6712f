/*
 * Domain event carrying a form contact's email and user id.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events;

public class FormContactChanged : DomainEvent
{
    public string Email { get; set; }
    public string UserId { get; set; }
}
