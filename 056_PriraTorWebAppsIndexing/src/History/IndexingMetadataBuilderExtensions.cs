/*
 * Converts pages and queues into nested metadata objects for history entries. The extension
 * methods describe a page or queue that is known. The two factory classes also accept a missing
 * match and fall back to the raw id, so an entry can still name a queue or page that did not
 * resolve.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.History;

public static class IndexingMetadataBuilderExtensions
{
    /// <summary>
    /// The object key defaults to "value" when no id is given; the object holds the page's id and
    /// name.
    /// </summary>
    public static ObjectMetadataItem BuildMetadata(this IIndexingPage indexingPage, string? id = null)
    {
        return new ObjectMetadataItem(id ?? "value")
        {
            new SingleMetadataItem("id", indexingPage.Id),
            new SingleMetadataItem("name", indexingPage.Name)
        };
    }
    
    /// <summary>
    /// The key defaults to "value". The queue id and type id are written as strings through
    /// ToString.
    /// </summary>
    public static ObjectMetadataItem BuildMetadata(this QueueDto queue, string? id = null)
    {
        return new ObjectMetadataItem(id ?? "value")
        {
            new SingleMetadataItem("id", queue.Id.ToString()),
            new SingleMetadataItem("name", queue.Name),
            new SingleMetadataItem("typeId", queue.TypeId.ToString())
        };
    }

    public class PageMetadataFactory
    {
        /// <summary>
        /// When page is null, the id falls back to pageId and the name is null. For example,
        /// ("sourcePage", "p1", null) gives sourcePage{id:"p1", name:null}. The key defaults to
        /// "page".
        /// </summary>
        public static IMetaDataItem BuildMetadata(string? id, string pageId, IIndexingPage? page)
        {
            var value = new ObjectMetadataItem(id ?? "page");
            value.Add(new SingleMetadataItem("id", (page?.Id ?? pageId).ToString()));
            value.Add(new SingleMetadataItem("name", page?.Name));
            return value;
        }
    }

    public class QueueMetadataFactory
    {
        /// <summary>
        /// Delegates to BuildMetadata with the key required rather than optional.
        /// </summary>
        public static IMetaDataItem GetQueue(string id, Guid queueId, QueueDto? queue, IQueueType? queueType)
        {
            return BuildMetadata(id, queueId, queue, queueType);
        }

        public static IMetaDataItem BuildMetadata(string? id, Guid queueId, QueueDto? matched, IQueueType? matchedType)
        {
            // The id prefers the matched queue's id over queueId, the name is null without a
            // match, and the nested "type" object comes from getType. The key defaults to "queue".
            return new ObjectMetadataItem(id ?? "queue")
            {
                new SingleMetadataItem("id", (matched?.Id ?? queueId).ToString()),
                new SingleMetadataItem("name", matched?.Name),
                getType(matched, matchedType)
            };
        }

        private static IMetaDataItem getType(QueueDto? matched, IQueueType? matchedType)
        {
            // The type id prefers the resolved type, then the queue's TypeId; with neither of them
            // it is null.
            var type = new ObjectMetadataItem("type")
            {
                new SingleMetadataItem("id", (matchedType?.Id ?? matched?.TypeId)?.ToString()),
            };

            // Without a resolved type, only the id is written. For example, a found queue whose
            // TypeId matches no page's queue type yields type{id:TypeId}.
            if (matchedType is null)
            {
                return type;
            }

            type.Add(new SingleMetadataItem("name", matchedType.Name));
            // Stores the runtime class name of the queue-type object, not a configured value.
            type.Add(new SingleMetadataItem("type", matchedType.GetType().Name));
            
            return type;
        }
    }
}
