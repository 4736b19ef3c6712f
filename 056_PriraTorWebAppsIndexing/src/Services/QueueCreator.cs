/*
 * Makes sure the queues an indexing page needs exist in the read model, and creates missing ones
 * by sending CreateQueueCommand through the mediator. Pages come from the page management service
 * and queue types from each page. Both are filtered by permission checks when a user is given.
 * Each queue type is handled by its concrete kind: a shared type is checked for an open queue
 * named default, and a personal type is checked for the user's own queue. Each public method takes
 * one process-wide semaphore unless told to skip it. The all-pages path holds the semaphore and
 * calls the per-page method with skipLock.
 */
using System.Threading;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;
using PriraTor.WebApps.Indexing.Commands;
using System.Security.Claims;
using System.Security.Principal;

namespace PriraTor.WebApps.Indexing.Services;

public class QueueCreator : IQueueCreator
{
  private readonly ILogger _logger;
  private readonly IMediator _mediator;
  private readonly IPageManagementService _pageManagement;
  private readonly IPermissionsService _permissions;
  private readonly IndexingReadContext _readModel;
  /// <summary>
  /// Static, so every instance shares it and queue creation is serialized across the process; with
  /// a count of 1 it is not reentrant, which is why nested calls pass skipLock.
  /// </summary>
  private static readonly SemaphoreSlim Slim = new(1);

  public QueueCreator(IPageManagementService pageManagement, ILogger<QueueCreator> logger, IPermissionsService permissions,
    IndexingReadContext readModel, IMediator mediator)
  {
    _pageManagement = pageManagement;
    _logger = logger;
    _permissions = permissions;
    _readModel = readModel;
    _mediator = mediator;
  }

  /// <summary>
  ///   Determines if the queues exist that we need, and if not create them
  /// </summary>
  public async Task EnsureQueuesCreatedForPage(string pageId, CancellationToken cancellationToken = default, IPrincipal? user = null,
    bool skipLock = false)
  {
    // A caller that already holds Slim must pass skipLock true; waiting again would block forever
    // because the count is 1.
    if (!skipLock)
    {
      await Slim.WaitAsync(cancellationToken);
    }

    try
    {
      var page = _pageManagement.GetPages().GetPage<IIndexingPage>(pageId);

      // A null page, logged as missing or not an indexing page, ends the call without creating
      // anything; the finally block still releases the lock.
      if (page == null)
      {
        _logger.LogDebug("Page {pageId} could not be found, or is not an indexing page", pageId);
        return;
      }

      // This is a deferred sequence, so the permission filter added below only runs when the loop
      // enumerates it.
      var types = page.QueueTypes.Where(q => q.Deleted == false);

      if (user != null)
      {
        // With no user every non-deleted type is kept, but personal types are later skipped
        // because they need a user.
        types = types.Where(t
          => _permissions.Authorize(user, IndexingResource.ForQueueType(t.Id), "http://webapps.prirator.com/authorization/operations/indexing/queueType#view"));
      }


      _logger.LogDebug("Checking, and creating default queues for accesible types; {@types}", types);

      // Only AggregateException is caught and logged along with each inner error; any other
      // exception, such as the ArgumentOutOfRangeException for an unknown type kind, leaves the
      // method after finally releases the lock.
      try
      {
        // Types run one after another, so an exception stops the remaining types of this page.
        foreach (var type in types)
        {
          await createForType(cancellationToken, user, type);
        }
      }
      catch (AggregateException e)
      {
        _logger.LogWarning(e, "Failed to create one or more queue for page");

        foreach (var exception in e.InnerExceptions)
        {
          _logger.LogDebug(exception, "Child error");
        }
      }

      _logger.LogDebug("Types successfuly found, or created");
    }
    finally
    {
      if (!skipLock)
      {
        Slim.Release();
      }
    }
  }

  /// <summary>
  ///   Goes through every page the user may view and ensures its queues exist
  /// </summary>
  public async Task EnsureQueuesCreatedForAllPages(IPrincipal user, CancellationToken cancellationToken = default)
  {
    // Held for the whole loop, which is why each per-page call below passes skipLock.
    await Slim.WaitAsync(cancellationToken);

    try
    {
      // ToList runs the page permission checks once, before any queue work, and lets the ids be
      // logged.
      var pages = getPagesForUser(user).ToList();

      _logger.LogDebug("Found pages; {pages}", pages.Select(p => p.Id));

      try
      {
        _logger.LogDebug("Creating queues for all pages");

        foreach (var page in pages)
        {
          await EnsureQueuesCreatedForPage(page.Id, cancellationToken, user, skipLock: true);
        }

        return;
      }
      catch (AggregateException e)
      {
        _logger.LogWarning(e, "Failed to create one or more queue for page");

        foreach (var exception in e.InnerExceptions)
        {
          _logger.LogDebug(exception, "Child error");
        }

        return;
      }
    }
    finally
    {
      Slim.Release();
    }
  }

  /// <summary>
  /// Dispatches on the concrete type kind; a personal type with no user is skipped, and any other
  /// kind throws.
  /// </summary>
  private async Task createForType(CancellationToken cancellationToken, IPrincipal? user, IQueueType type)
  {
    switch (type)
    {
      case PersonalQueueType personalType:
      {
        if (user != null)
        {
          await createPersonal(personalType, user, cancellationToken);
        }

        break;
      }
      case SharedQueueType:
        await createShared(type, cancellationToken, user);
        break;
      default:
        throw new ArgumentOutOfRangeException(nameof(type));
    }
  }

  /// <summary>
  ///   Creates shared queue for the type if it doesn't already exist
  /// </summary>
  private async Task createShared(IQueueType type, CancellationToken cancellationToken, IPrincipal? user)
  {
    // A shared type counts as present only when a queue of that type named default is not closed,
    // so a closed default queue leads to a new one being created.
    var exists = await queuesForType(type)
      .Where(q => q.Status != QueueStatus.Closed && q.Name == "default")
      .AnyAsync(cancellationToken);

    if (!exists)
    {
      await createForType(type, user, cancellationToken);
    }
  }

  private async Task createPersonal(PersonalQueueType personalQueueType, IPrincipal principal,
    CancellationToken cancellationToken)
  {
    // Anonymous principals are rejected with InvalidOperationException.
    if (principal == null
        || principal.Identity.IsAuthenticated == false)
    {
      throw new InvalidOperationException("Unable to locate personal queue for invalid user");
    }

    // The service-account claim is only checked when the identity is a ClaimsIdentity; other
    // identity kinds go on to get a personal queue.
    if (principal.Identity is ClaimsIdentity c)
    {
      var isServiceAccount = c.HasClaim(c => c.Type == "http://norvetra.prirator.com.au/security/claims/serviceAccount");

      // Ignore creating personal queues for service accounts
      if (isServiceAccount) return;
    }

    var targetQueue = PersonalQueueType.GetQueueForUser(principal);

    // The stored name is lowercased before comparing, so a match needs targetQueue to equal that
    // lowercase form; no status filter applies, so a closed queue still counts as existing.
    var exists = await queuesForType(personalQueueType)
      .Where(q => q.Name.ToLower() == targetQueue)
      .AnyAsync(cancellationToken);

    if (exists) return;

    await createForType(personalQueueType, principal, cancellationToken);
  }

  /// <summary>
  /// Builds the open configuration from the type and user and sends it; the returned id is
  /// discarded and the read model is not awaited here.
  /// </summary>
  private async Task createForType(IQueueType type, IPrincipal? user, CancellationToken cancellationToken)
  {
    if (type == null) throw new ArgumentNullException(nameof(type));

    _ = await _mediator.Send(
      new CreateQueueCommand(getOpenConfiguration(type, user))
      , cancellationToken);
  }

  /// <summary>
  ///   Creates a new queue for the given type
  /// </summary>
  /// <remarks>When calling this method, you don't need to call EnsureQueuesCreated, this is taken care of</remarks>
  public async Task<Guid> CreateQueueForType(IQueueType type, string queueName, CancellationToken cancellationToken)
  {
    // Slim is held across both the command and the read wait, so ensure calls cannot run between
    // creating the queue and its appearing in the read model.
    await Slim.WaitAsync(cancellationToken);

    try
    {
      if (type == null) throw new ArgumentNullException(nameof(type));

      OpenQueueConfiguration config = null;

      // Unlike getOpenConfiguration, here the caller supplies the queue name for both kinds.
      switch (type)
      {
        case PersonalQueueType personalType:
          config = new OpenPersonalQueueConfiguration(personalType, queueName);
          break;
        case SharedQueueType shared:
          config = new OpenSharedQueueConfiguration(shared, queueName);
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(type));
      }

      var queueId = await _mediator.Send(
        new CreateQueueCommand(config)
        , cancellationToken);

      // Waits for the read model to list the new queue before its id is returned.
      await waitForRead(queueId, cancellationToken);

      return queueId;
    }
    finally
    {
      Slim.Release();
    }
  }

  /// <summary>
  /// Determines if the dto has been written to the read db,
  /// polls up to 30s until timeout, throws if it fails to
  /// appear in queue, indcating an issue somewhere along the pipeline
  /// </summary>
  private async Task waitForRead(Guid queueId, CancellationToken cancellationToken)
  {
    // Polling repeats while the query returns false; the delay function gives i*100 ms, e.g. 100,
    // 200, 300 ms for i of 1, 2, 3, within a 30 second limit.
    var result = await PollyHelpers.PollWithTimeout(
      async token =>
        await _readModel.Queues.AsNoTracking().AnyAsync(dto => dto.Id == queueId, token),
        b => b == false,
        TimeSpan.FromSeconds(30), 
        i => TimeSpan.FromMilliseconds(i * 100), 
        cancellationToken
    );
  }

  private static OpenQueueConfiguration getOpenConfiguration(IQueueType type, IPrincipal? user)
  {
    // Personal queues are named from the user via GetQueueForUser; shared queues get a null name.
    return type switch
    {
      PersonalQueueType personalType => new OpenPersonalQueueConfiguration(
        personalType,
        PersonalQueueType.GetQueueForUser(user)
      ),
      SharedQueueType shared => new OpenSharedQueueConfiguration(
        shared,
        null),
      _ => throw new ArgumentOutOfRangeException(nameof(type))
    };
  }

  /// <summary>
  /// Returns IQueryable so the callers' Where and AnyAsync are combined into one database query.
  /// </summary>
  private IQueryable<QueueDto> queuesForType(IQueueType queueType)
    => _readModel.Queues.Where(q => q.TypeId == queueType.Id);

  private IEnumerable<IIndexingPage> getPagesForUser(IPrincipal user)
  {
    // Keeps only indexing pages, filtered lazily by the page view permission.
    return _pageManagement.GetPages().OfType<IIndexingPage>()
      .Where(page =>
        _permissions.Authorize(user, IndexingResource.ForPage(page.Id),
          "http://webapps.prirator.com/authorization/operations/indexing/page#view"));
  }
}
