/*
 * Carries no data; Form handles it by clearing Held and restoring Submitted.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class HoldOnFormReleased : DomainEvent
{
}
