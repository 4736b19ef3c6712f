/*
 * Job outcomes with fixed stored numbers; Running is 4, after the finished states.
 */
namespace PriraTor.WebApps.Indexing.ReadModel.Enums;

public enum JobStatus
{
    Success = 0,
    Failed = 1,
    Skipped = 2,
    Cancelled = 3,
    Running = 4
}
