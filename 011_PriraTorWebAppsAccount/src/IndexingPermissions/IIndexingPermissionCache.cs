using System.Security.Principal;

namespace PriraTor.WebApps.IndexingPermissions;

/// <summary>
/// Caches each user's indexing permissions (pages, queue types, queues) and forgets them when
/// something they rest on changes: a manager, a delegate, a group or a queue type.
/// </summary>
public interface IIndexingPermissionCache
{
    Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false);

    Task ClearPermissionsForUser(string userId);

    Task ClearPermissions();

    Task ClearQueueTypePermissions(Guid queueTypeId, string queueName);
}

public interface IUserPermissions
{
    List<IPagePermission> PagePermissions { get; set; }

    string UserId { get; set; }

    bool IsNotificationPermission { get; set; }

    string PersonalQueueName { get; set; }
}

public interface IPagePermission
{
    string PageId { get; set; }

    bool IsManager { get; set; }

    List<IQueueTypePermission> QueueTypePermissions { get; set; }
}

public interface IQueueTypePermission
{
    Guid QueueTypeId { get; set; }

    string QueueTypeName { get; set; }

    bool PersonalQueueType { get; set; }

    List<IQueuePermission> QueuePermissions { get; set; }
}

public interface IQueuePermission
{
    Guid QueueId { get; set; }

    string QueueName { get; set; }

    bool IsManager { get; set; }
}
