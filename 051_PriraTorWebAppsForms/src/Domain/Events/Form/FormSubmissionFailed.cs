/*
 * Carries no data; Form handles it by returning the status from Submitting to Saved.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormSubmissionFailed : DomainEvent
{
}
