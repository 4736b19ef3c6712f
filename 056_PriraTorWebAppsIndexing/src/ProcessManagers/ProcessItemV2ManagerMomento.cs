/*
 * Storage snapshot of ProcessItemV2Manager's state, copied out by CreateMomento and back by
 * SetMomento; the repository clones it through JSON, which relies on these public setters.
 */
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using System;

namespace PriraTor.WebApps.Indexing.ProcessManagers;

public class ProcessItemV2ManagerMomento
{
    public Guid Id { get; set; }
    public bool Completed { get; set; }
    public bool Indexed { get; set; }
    public Status Status { get; set; }
    public Guid ActionId { get; set; }
    public Guid? CurrentStage { get; set; }
    public Guid ItemId { get; set; }
    public Guid? JobId { get; set; }
    public Guid? NextStage { get; set; }
    public StageStatus? StageStatus { get; set; }
}
