/*
 * Creates queues: ensures queues exist for one page or every page, or makes a named queue for an
 * IQueueType and returns its Guid.
 */
using PriraTor.WebApps.Administration.Data;
using PriraTor.WebApps.Administration.Pages.Indexing;
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using MediatR;
using PriraTor.WebApps.Administration.Pages.Indexing.Custom;

namespace PriraTor.WebApps.Indexing.Services;

public interface IQueueCreator
{
    /// <summary>
    /// Only pageId is required; user defaults to null and skipLock to false, so the lock is used
    /// unless a caller opts out.
    /// </summary>
    Task EnsureQueuesCreatedForPage(string pageId, CancellationToken cancellationToken = default, IPrincipal user = null, bool skipLock = false);

    Task EnsureQueuesCreatedForAllPages(IPrincipal user, CancellationToken cancellationToken = default);

    Task<Guid> CreateQueueForType (IQueueType type, string queueName, CancellationToken cancellationToken = default);
}
