/*
 * Caches each user's indexing permissions in a static dictionary that all instances share, so a
 * tree built once is reused by later requests. GetOrAddPermissions takes a per-user semaphore and
 * returns the cached entry when there is one. Otherwise it builds the entry through
 * createPermissionCache from page, queue-type and queue authorization checks plus queue rows from
 * the read model, and stores it. The clear methods evict one user, the users tied to a queue type,
 * or every entry. Recursive permission mode widens any targeted eviction to the whole cache.
 */
using System.Collections.Concurrent;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.PermissionCache.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using IPage = PriraTor.WebApps.Administration.Pages.IPage;

namespace PriraTor.WebApps.Indexing.PermissionCache;

public class IndexingPermissionCache : IIndexingPermissionCache
{
    /// <summary>
    /// Each Authorize call on this service answers one question: whether the user may manage or
    /// view a page, view a queue type, or view a single queue.
    /// </summary>
    private readonly IPermissionsService _authz;
    private readonly IndexingReadContext _readModel;
    private readonly PriraTor.WebApps.Administration.Pages.IPageManagementService _pageRepository;
    private readonly ILogger<IndexingPermissionCache> _logger;
    private readonly PriraTor.WebApps.Account.Profile.IProfileManagerService _profileManagerService;

    /// <summary>
    /// Static, so every instance shares it; locking by user id serialises work for one user without
    /// blocking other users.
    /// </summary>
    private static CacheLockProvider _lockProvider = new();
        
    /// <summary>
    /// Indexing is a very read heavy application. It is desirable to cache the permissions and only refresh the cache when a change occurs
    /// to indexing related permissions or group membership.
    /// </summary>
    private static ConcurrentDictionary<string, UserPermissions> _permissions = new();

    /// <summary>
    /// Hands out one SemaphoreSlim with a count of one per user id, so it acts as an async mutex
    /// per user. Entries are never removed, so the dictionary holds one semaphore for each distinct
    /// id ever seen.
    /// </summary>
    private class CacheLockProvider
    {
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> lockDictionary = new();

        public async Task WaitAsync(string userId)
        {
            // GetOrAdd may construct a semaphore that is then discarded, but only the first stored
            // instance is kept per key, so all callers for one user wait on the same object.
            await lockDictionary.GetOrAdd(userId, new SemaphoreSlim(1, 1)).WaitAsync();
        }

        public void Release(string userId)
        {
            // Releasing an id that was never waited on does nothing, because no semaphore exists
            // for it.
            if (lockDictionary.TryGetValue(userId, out var semaphore))
            {
                semaphore.Release();
            }
        }
    }
        
    public IndexingPermissionCache(IPermissionsService authz, IndexingReadContext context, PriraTor.WebApps.Administration.Pages.IPageManagementService pageRepository, PriraTor.WebApps.Account.Profile.IProfileManagerService profileManagerService, ILogger<IndexingPermissionCache> logger)
    {
        _authz = authz;
        this._readModel = context;
        this._pageRepository = pageRepository;
        _logger = logger;
        this._profileManagerService = profileManagerService;
    }

    /// <summary>
    /// notificationPermission is only applied when a new entry is built; a cached entry is returned
    /// unchanged whatever the flag says.
    /// </summary>
    public async Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false)
    {
        var userId = user.GetUserId();
            
        // The first locked section only reads the cache; the lock is let go before any build
        // starts.
        await _lockProvider.WaitAsync(userId);
        try
        {
            if (_permissions.TryGetValue(userId, out var userPermissions))
            {
                return userPermissions;
            }
        }
        finally
        {
            _lockProvider.Release(userId);
        }

        // The lock is taken again for the build, so at most one build runs at a time for a given
        // user.
        await _lockProvider.WaitAsync(userId);
        try
        {
            _logger.LogDebug($"Creating new permission cache for user {userId}");

            // The profile manager's cached managed-user data is purged first, because the build
            // reads managed and delegated summaries from that same service.
            _profileManagerService.PurgeManagedUserCache(userId);
            var p  = await createPermissionCache(user, notificationPermission);
            // TryAdd keeps any entry already stored under this id; the freshly built object is
            // returned to this caller either way.
            _permissions.TryAdd(userId, p);
            return p;
        }
        finally
        {
            _lockProvider.Release(userId);
        }
    }

    /// <summary>
    /// Returns the first indexing page whose queue types include the id, or null when no page
    /// matches.
    /// </summary>
    private IIndexingPage getIndexingPage(Guid queueTypeId)
    {
        return _pageRepository.GetPages()
            .OfType<IIndexingPage>()
            .Where(p => p.QueueTypes.Any(qt => qt.Id == queueTypeId))
            .FirstOrDefault();
    }

    /// <summary>
    /// Builds a tree of page permissions that hold queue-type permissions, which in turn hold queue
    /// permissions. Only enabled indexing pages that the user can manage or view are included.
    /// </summary>
    private async Task<UserPermissions> createPermissionCache(IPrincipal user, bool notificationPermission = false)
    {
        // Personal queues below are matched against this personal queue name, never against the
        // queue type's name.
        var newPermissionCache = new UserPermissions(user.GetUserId(), PersonalQueueType.GetQueueForUser(user))
        {
            IsNotificationPermission = notificationPermission
        };
            
        var pages = _pageRepository.GetPages()
            .OfType<IIndexingPage>()
            .Where(y => y.Enabled);
        
        foreach (var page in pages)
        {
            // Manage and View are checked separately. Either one is enough to include the page,
            // but IsManager records only Manage.
            bool isManager = _authz.Authorize(user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.Manage);
            bool isViewer = _authz.Authorize(user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.View);

            if (!isManager && !isViewer)
            {
                continue;
            }
            
            var pagePermission = new PagePermission(page.Id)
            {
                IsManager = isManager,
            };
            newPermissionCache.PagePermissions.Add(pagePermission);
            
            foreach (var queueType in page.QueueTypes)
            {
                var queueTypePermission = new QueueTypePermission(queueType);

                // This viewer flag is only consulted for shared queue types.
                var queueTypeViewer = _authz.Authorize(user, IndexingResource.ForQueueType(queueType.Id), IndexingOperations.QueueType.View);
                
                // For personal queues, use pattern matching to determine queue name.
                // Do not depend on queueType.Name
                if (queueType is PersonalQueueType)
                {
                    // Adds the user's own non-deleted personal queue of this type, matched by
                    // name, without manager rights.
                    var q = await _readModel.Queues.AsNoTracking()
                        .Where(q => q.Status != Queue.DeletedIndicator && q.TypeId == queueType.Id &&
                                    q.Name == newPermissionCache.PersonalQueueName)
                        .Select(q => new QueuePermission
                        {
                            IsManager = false,
                            QueueId = q.Id,
                            QueueName = q.Name
                        })
                        .ToListAsync();
                    queueTypePermission.QueuePermissions.AddRange(q);
                }
                
                // A page manager gets every other non-deleted personal queue of this type, each
                // one marked as manager.
                if (queueType is PersonalQueueType && isManager)
                {
                    var others = await _readModel.Queues.AsNoTracking()
                        .Where(q => q.Status != Queue.DeletedIndicator && q.TypeId == queueType.Id)
                        .Where(q => q.Name != newPermissionCache.PersonalQueueName)
                        .Select(q => new QueuePermission
                        {
                            IsManager = true,
                            QueueId = q.Id,
                            QueueName = q.Name
                        })
                        .ToListAsync();
                    queueTypePermission.QueuePermissions.AddRange(others);
                }
                
                if (queueType is PersonalQueueType && !isManager)
                {
                    // A non-manager gets the personal queues of the profiles they manage. In
                    // recursive mode the recursive summary replaces the direct list, but only
                    // after the direct list was found non-empty, so a user with no direct reports
                    // gets nothing here.
                    var managedProfiles = await _profileManagerService.GetManagedSummaryAsync(user.GetUserId());
                    if (managedProfiles.Any())
                    {
                        List<string> managedEmails = null;
                        if(_profileManagerService.IsRecursivePermissionMode)
                            managedProfiles = await _profileManagerService.GetRecursiveManagedSummaryAsync(user.GetUserId());

                        managedEmails = managedProfiles.Select(y => y.Email.ToLower()).ToList();

                        var managed = await _readModel.Queues.AsNoTracking()
                            .Where(q => q.Status != Queue.DeletedIndicator && q.TypeId == queueType.Id)
                            .Where(q => q.Name != newPermissionCache.PersonalQueueName)
                            .Where(q => managedEmails.Contains(q.Name.ToLower()))
                            .Select(q => new QueuePermission
                            {
                                IsManager = true,
                                QueueId = q.Id,
                                QueueName = q.Name
                            })
                            .ToListAsync();
                        
                        var filtered = managed.ToList();
                        // Each matched queue is kept only if the user also holds View on that
                        // specific queue. This check runs in memory, after the query has returned.
                        filtered = filtered.Where(q =>
                        {
                            return _authz.Authorize(user, IndexingResource.ForQueue(q.QueueId),
                                IndexingOperations.Queue.View);
                        }).ToList();
                        
                        queueTypePermission.QueuePermissions.AddRange(filtered);
                    }
                }

                // Add delegated profile queues
                if (queueType is PersonalQueueType && !isManager)
                {
                    // Delegated profiles follow the same path as managed ones: a lowercase email
                    // match on the queue name, the user's own queue excluded, then a per-queue
                    // View check. No recursive expansion applies here.
                    var delegated = await _profileManagerService.GetDelegatedSummaryAsync(user.GetUserId());
                    if (delegated.Any())
                    {
                        var delegatedEmails = delegated.Select(y => y.Email.ToLower()).ToList();

                        var delegatedQueues = await _readModel.Queues.AsNoTracking()
                            .Where(q => q.Status != Queue.DeletedIndicator && q.TypeId == queueType.Id)
                            .Where(q => q.Name != newPermissionCache.PersonalQueueName)
                            .Where(q => delegatedEmails.Contains(q.Name.ToLower()))
                            .Select(q => new QueuePermission
                            {
                                IsManager = true,
                                QueueId = q.Id,
                                QueueName = q.Name
                            })
                            .ToListAsync();
                        
                        var filteredDelegated = delegatedQueues.ToList();
                        filteredDelegated = filteredDelegated.Where(q =>
                        {
                            return _authz.Authorize(user, IndexingResource.ForQueue(q.QueueId),
                                IndexingOperations.Queue.View);
                        }).ToList();
                        
                        queueTypePermission.QueuePermissions.AddRange(filteredDelegated);
                    }
                }
                
                // For shared queue types, every non-deleted queue of the type is added, and
                // IsManager is copied from the page Manage right.
                if ((isManager || queueTypeViewer) && queueType is SharedQueueType)
                {
                    if (!isManager || queueTypeViewer)
                    {
                        var q = await _readModel.Queues.AsNoTracking()
                            .Where(q => q.Status != Queue.DeletedIndicator && q.TypeId == queueType.Id)
                            .Select(q => new QueuePermission
                            {
                                IsManager = isManager,
                                QueueId = q.Id,
                                QueueName = q.Name
                            })
                            .ToListAsync();
                        
                        queueTypePermission.QueuePermissions.AddRange(q);
                    }
                }
                
                // Queue types that collected no queues are dropped, while the page permission is
                // kept even when it ends up with no queue types.
                if(queueTypePermission.QueuePermissions.Any())
                    pagePermission.QueueTypePermissions.Add(queueTypePermission);
            }
        }
            
        return newPermissionCache;
    }


    /// <summary>
    /// Clears the permissions for just this user
    /// </summary>
    /// <returns></returns>
    public async Task ClearPermissionsForUser(string userId)
    {
        // A null or empty id returns at once without touching the cache or any lock.
        if(string.IsNullOrEmpty(userId))
            return;
        
        _logger.LogDebug($"Clearing indexing permission cache for user {userId}");
        
        await _lockProvider.WaitAsync(userId);
        try
        {
            // The recursive summary reaches profiles managed indirectly, so other users' entries
            // may contain this user's queue; the whole cache is therefore cleared.
            if (_profileManagerService.IsRecursivePermissionMode)
            {
                _permissions.Clear();
            }
            else
            {
                _permissions.TryRemove(userId, out _);
            }
        }
        finally
        {
            _lockProvider.Release(userId);
        }
        
        _logger.LogDebug($"Clearing indexing permission cache for user complete");
    }

    /// <summary>
    /// Empties every user's entry without taking any per-user lock.
    /// </summary>
    public async Task ClearPermissions()
    {
        _logger.LogDebug($"Clearing indexing permission cache");
        _permissions.Clear();
        _logger.LogDebug($"Clearing indexing permission cache complete");
    }

    /// <summary>
    /// Clears permissions that are personal to the queue type (only on managers.)
    /// </summary>
    /// <param name="queueTypeId">The queue type currently being managed, and to remove permissions for.</param>
    /// <returns></returns>
    public async Task ClearQueueTypePermissions(Guid queueTypeId, string queueName)
    {
        // In recursive mode every entry is cleared, as in ClearPermissionsForUser.
        if (_profileManagerService.IsRecursivePermissionMode)
        {
            _permissions.Clear();
            return;
        }

        var page = getIndexingPage(queueTypeId);

        // For a personal queue type, only the owner of queueName and the managers of the page are
        // evicted. Any other queue type clears the whole cache.
        if (page.QueueTypes.FirstOrDefault(y => y.Id == queueTypeId) is PersonalQueueType)
        {
            // Union drops duplicates, so a user who both owns the queue and manages the page is
            // visited once.
            foreach (var p in _permissions.Where(p => p.Value.PersonalQueueName == queueName).Union(
                         _permissions.Where(p => p.Value.PagePermissions.Any(pp => pp.IsManager && pp.PageId == page.Id))))
            {
                // This TryRemove overload removes the key only if its value still equals the pair
                // that was enumerated, so an entry rebuilt in the meantime is kept.
                _permissions.TryRemove(p);
            }
        }
        else
        {
            _permissions.Clear();
        }
    }
}
