/*
 * Outcome of a repair; RepairNotAttempted, 0, is the default.
 */
namespace PriraTor.Configuration.Validation
{
    public enum RepairStatuses
    {
        RepairNotAttempted,
        RepairSucceeded,
        RepairFailed,
    }
}
