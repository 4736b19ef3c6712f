/*
 * Marks a processor as started and carries no data of its own.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Indexing.Domain.Processor.Events;

public class Started : DomainEvent
{
}
