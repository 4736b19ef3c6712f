/*
 * Marks a processor as failed. Enqueue starts as true and stays true unless a caller sets it to
 * false.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class Failed : DomainEvent
{
    public Failed()
    {
        Enqueue = true;
    }

    public bool Enqueue { get; set; }
}
