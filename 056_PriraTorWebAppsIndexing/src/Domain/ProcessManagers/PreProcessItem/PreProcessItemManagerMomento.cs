/*
 * Plain snapshot of PreProcessItemManager's state, filled by CreateMomento and read back by
 * SetMomento; nullable properties stay null until the matching event has been handled.
 */
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using System;

namespace PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;

public class PreProcessItemManagerMomento
{
    public Guid Id { get; set; }
    
    public Guid ItemId { get; set; }
    
    public bool Completed { get; set; }
    public Guid? StageId { get; set; }
    public StageStatus? StageStatus { get; set; }
    public bool Indexed { get; set; }
    public Guid? ActionId { get; set; }
    public Guid? RouteQueueId { get; set; }
    public PreProcessorStatus Status { get; set; }
}
