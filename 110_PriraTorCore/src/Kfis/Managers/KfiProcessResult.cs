/*
 * Holds the init-only outcome of processing a KFI, with its redirect trigger and an optional
 * exceptions field or target job.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Kfis.Managers;

public class KfiProcessResult
{
    public KfiProcessOutcome Outcome { get; init; }
    public RedirectTriggers RedirectTrigger { get; init; }
    public KfiFieldConfiguration? SendToExceptionsField { get; init; }
    public NamedObjectReference<JobConfiguration>? RedirectToJob { get; init; }
}
