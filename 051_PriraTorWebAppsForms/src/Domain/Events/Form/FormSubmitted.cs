/*
 * Carries no data; Form handles it by setting Submitted and clearing any earlier Rejection.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormSubmitted : DomainEvent
{
}
