/*
 * Holds the init-only outcome of processing fields, with its redirect trigger and an optional
 * exceptions field or job to redirect to.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Kfis.Managers;

public class ProcessFieldsResult
{
    public ProcessFieldsOutcome Outcome { get; init; }
    public RedirectTriggers RedirectTrigger { get; init; }
    public KfiFieldConfiguration? SendToExceptionsField { get; init; }
    public NamedObjectReference<JobConfiguration>? RedirectToJob { get; init; }
}
