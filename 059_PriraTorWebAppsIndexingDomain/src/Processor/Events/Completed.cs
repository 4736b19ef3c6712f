/*
 * Marks a processor as completed and carries no data of its own.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class Completed : DomainEvent
{
}
