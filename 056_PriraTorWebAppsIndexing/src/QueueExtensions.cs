using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;

namespace PriraTor.WebApps.Indexing;

public static class QueueExtensions
{
    /// <summary>
    /// Returns null when no queue type has a matching id. A shared queue named "default" shows only
    /// the type name; other personal and shared queues become "Type - Queue".
    /// </summary>
    public static string ResolveName(this QueueDto queue, IEnumerable<IQueueType> queueTypes)
    {
        var matchingType = queueTypes.FirstOrDefault(q => q.Id == queue.TypeId);
        return matchingType switch
        {
            null => null,
            PersonalQueueType => getCompoundName(queue, (PersonalQueueType)matchingType),
            SharedQueueType => queue.Name == "default"
                ? ((SharedQueueType)matchingType).Name
                : getCompoundName(queue, (SharedQueueType)matchingType),
            _ => queue.Name
        };
    }

    private static string getCompoundName(QueueDto queue, IQueueType sharedQueueType)
    {
        return sharedQueueType.Name + " - " + queue.Name;
    }

    public static string ResolveType(this IQueueType type)
    {
        return type switch
        {
            PersonalQueueType => PersonalQueueType.Type,
            SharedQueueType => SharedQueueType.Type,
            _ => "unknown"
        };
    }

    /// <summary>
    /// Written for the build: the type of the queue, given its queue type (the indexing API's search, 024, names it
    /// from the queue); as <see cref="ResolveType(IQueueType)"/>.
    /// </summary>
    public static string ResolveType(this QueueDto queue, IQueueType type) => type.ResolveType();
}
