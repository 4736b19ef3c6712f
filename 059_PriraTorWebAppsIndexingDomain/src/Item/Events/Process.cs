/*
 * Asks for an item to be processed and carries the ProcessPayload, which holds the metadata, user,
 * action, session and file selection.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Indexing.Domain.Item.Events;

public class Process : DomainEvent
{
    public Process()
    {
    }

    public Process(ProcessPayload processAction)
    {
        ProcessAction = processAction;
    }
    
    public ProcessPayload ProcessAction { get; set; }
}
