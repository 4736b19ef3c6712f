/*
 * Storage snapshot of ProcessItemManager's seven state properties, written by CreateMomento and
 * read by SetMomento; StageId is Guid.Empty until a stage has started.
 */
using PriraTor.WebApps.Indexing.Domain.Processor;
using System;

namespace PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;

public class ProcessItemManagerMomento
{
    public Guid Id { get; set; }
    public bool Completed { get; set; }
    public ProcessorStatus Status { get; set; }
    
    public Guid StageId { get; set; }
    
    public StageStatus StageStatus { get; set; }
    
    public Guid ItemId { get; set; }

    public bool Enqueue { get; set; }
}
