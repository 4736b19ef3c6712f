/*
 * Base queue configuration; its constructor keeps only the given queue type's Id as TypeId.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Commands;

public abstract class OpenQueueConfiguration
{
    protected OpenQueueConfiguration(IQueueType queueType)
    {
        TypeId = queueType.Id;
    }
    public Guid TypeId { get; }
}
