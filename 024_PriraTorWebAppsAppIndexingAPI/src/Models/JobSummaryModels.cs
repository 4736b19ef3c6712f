/*
 * Status sets for stages and jobs with implicit numbering, so reordering members changes their
 * integer values wherever those values are stored or sent.
 */
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public enum StageStatus
{
    Pending,
    Queued,
    Running,
    Success,
    Skipped,
    Failed,
    Cancelled,
    Split
}

public enum JobStatus
{
    Success,
    Failed,
    Skipped,
    Cancelled,
    Running
}
