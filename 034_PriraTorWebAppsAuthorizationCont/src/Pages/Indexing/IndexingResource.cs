/*
 * Builds indexing resource URIs. Page ids are appended as given, while queue and queue-type Guids
 * use the D format: 32 hyphenated digits without braces.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;

public static class IndexingResource
{
    public static string ForPage(string pageId) => "http://webapps.prirator.com/resource/indexing/page#" + pageId;

    public static string ForQueueType(Guid typeId) => $"http://webapps.prirator.com/resource/indexing/queueType#{typeId:D}";

    public static string ForQueue(Guid queueId) => $"http://webapps.prirator.com/resource/indexing/queue#{queueId:D}";
}
