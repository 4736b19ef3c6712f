/*
 * Resolves a target id to either a stored instance or a pool and uploads files there. For an
 * instance, the route is found by id or, failing that, by exact name among the instance's routes.
 * For a pool, members are ranked by the usage service's time-weighted recent traffic, lowest
 * first, and tried in turn until one has the named route and accepts the upload. A successful pool
 * upload records the byte total against that member, and so does a failure to list a member's
 * routes, so later rankings push it back. Failures are logged and then rethrown or turned into
 * InvalidOperationException.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Integrations.PriraTor;

using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

public class PriraTorServerUploadFacade : IPriraTorServerUploadFacade
{
    private readonly IPriraTorServerService _service;
    /// <summary>
    /// Ranks pool members before an upload and records the bytes sent afterwards.
    /// </summary>
    private readonly IPriraTorServerUsageService _usageRepository;
    private readonly ILogger _logger;
    private static readonly ConcurrentDictionary<Guid, DateTimeOffset> InstanceAccess = new ConcurrentDictionary<Guid, DateTimeOffset>();

    public PriraTorServerUploadFacade(IPriraTorServerService service, IPriraTorServerUsageService usageRepository, ILogger<PriraTorServerUploadFacade> logger)
    {
        _service = service;
        _usageRepository = usageRepository;
        _logger = logger;
    }
    
    /// <summary>
    /// Same resolution as Upload below: instance first, then pool by route name.
    /// </summary>
    public async Task UploadToDocumentQueue(Guid targetId,
                                            TargetRoute route,
                                            IFileInfo[] files,
                                            CancellationToken cancellationToken)
    {
        _logger.LogDebug("Uploading to target {targetId} with route {route}", targetId, route);

        var instances = _service.GetInstances();
        var instance = instances.FirstOrDefault(i => i.Id == targetId);
        
        if (instance is not null)
        {
            await uploadToInstance(route, files, cancellationToken, instance);
            return;
        }

        _logger.LogDebug("Target not matched as an instance. Looking for pool");
        // Pools are looked up only after no stored instance matched the id.
        var pool = await _service.GetPool(targetId, cancellationToken);

        if (pool is null)
        {
            _logger.LogWarning("Could not find either pool, or instance with id {id}", targetId);
            throw new InvalidOperationException("Cannot find target instance to upload to");
        }

        // Pool members are matched by route name only, so a target carrying just an id cannot be
        // used for a pool.
        if (route.Name.IsNullOrWhitespace())
        {
            _logger.LogWarning("Target has no named route. Cannot resolve");
            throw new InvalidOperationException("Cannot find target route to upload to");
        }

        await uploadToPool(pool, route.Name, cancellationToken, files);
    }
    
    /// <summary>
    /// Only stored instances are accepted here; there is no pool fallback. A failed upload is
    /// logged with the instance's name and endpoint, then rethrown.
    /// </summary>
    public async Task UploadToDocumentQueue(Guid targetId,
        Guid documentQueueId,
        IFileInfo[] files,
        CancellationToken cancellationToken,
        string subjectName = null)
    {
        _logger.LogDebug("Uploading to target {targetId}", targetId);
        
        // Instances come from a synchronous full listing, searched by id.
        var instances = _service.GetInstances();
        
        var instance = instances.FirstOrDefault(i => i.Id == targetId);

        if (instance is null)
        {
            throw new InvalidOperationException("Cannot find target instance to upload to");
        }

        try
        {
            await _service.UploadToDocumentQueue(instance.Id, documentQueueId, files, cancellationToken, subjectName);
            
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, $"Uploading to instance {instance.Name} - {instance.Endpoint} and document queue {documentQueueId} failed");
            // A bare throw keeps the original exception and stack trace.
            throw;
        }
        
        _logger.LogInformation($"Uploaded files {files.Count()} to {instance.Name} - {instance.Endpoint} - {documentQueueId}");
    }

    /// <summary>
    /// Tries the id as an instance first, then as a pool, and throws InvalidOperationException if
    /// neither matches or a pool target has no route name.
    /// </summary>
    public async Task Upload(Guid targetId,
                             TargetRoute route,
                             IFileInfo[] files,
                             CancellationToken cancellationToken)
    {
        _logger.LogDebug("Uploading to target {targetId} with route {route}", targetId, route);

        var instances = _service.GetInstances();
        var instance = instances.FirstOrDefault(i => i.Id == targetId);
        
        if (instance is not null)
        {
            await uploadToInstance(route, files, cancellationToken, instance);
            return;
        }

        _logger.LogDebug("Target not matched as an instance. Looking for pool");
        var pool = await _service.GetPool(targetId, cancellationToken);

        if (pool is null)
        {
            _logger.LogWarning("Could not find either pool, or instance with id {id}", targetId);
            throw new InvalidOperationException("Cannot find target instance to upload to");
        }

        if (route.Name.IsNullOrWhitespace())
        {
            _logger.LogWarning("Target has no named route. Cannot resolve");
            throw new InvalidOperationException("Cannot find target route to upload to");
        }

        await uploadToPool(pool, route.Name, cancellationToken, files);
    }

    /// <summary>
    /// Route id wins over name; a default TargetRoute has neither and reaches the final branch.
    /// </summary>
    private async Task uploadToInstance(TargetRoute route, IFileInfo[] files, CancellationToken cancellationToken, Instance instance)
    {
        if (route.Id != Guid.Empty)
        {
            _logger.LogDebug("Uploading to target route {routeId} on instance {instanceId}", route.Id, instance.Id);
            await uploadToInstance(instance, route.Id, files, cancellationToken);
        }
        else if (!route.Name.IsNullOrWhitespace())
        {
            _logger.LogDebug("Uploading to target route with name {name} on instance {instanceId}", route.Name, instance.Id);
            // Exact, case-sensitive name match; the first route with that name is used.
            var targetRoute = (await _service.GetRoutes(instance.Id, cancellationToken))
                .FirstOrDefault(r => r.Name == route.Name);

            if (targetRoute is null)
            {
                _logger.LogWarning("Could not find named route {name} on instance {instanceId}", route.Name, instance.Id);
                throw new InvalidOperationException("Route could not be found");
            }

            await uploadToInstance(instance, targetRoute.Id, files, cancellationToken);
        }
        else
        {
            _logger.LogWarning("Target has no route id or name on instance {instanceId}. Cannot resolve", instance.Id);
            throw new InvalidOperationException("Cannot find target route to upload to");
        }
    }

    private async Task uploadToPool(Pool pool, string routeName, CancellationToken cancellationToken, IFileInfo[] files)
    {
        _logger.LogDebug("Uploading to pool {poolId} with target name {routeName}", pool.Id, routeName);

        // Members with the least weighted recent traffic come first; members never seen rank as 0.
        var sortedInstances = _usageRepository.OrderInstancesByFileSize(pool.Members);

        foreach (var member in sortedInstances)
        {
            _logger.LogDebug("Attempting upload to pool member {instanceId}", member);
            // Not inside a try, so a failing instance lookup ends the loop with that exception.
            var instance = await _service.GetInstance(member);
            IEnumerable<Route> routes;
            try
            {
                _logger.LogDebug("Attempting get routes on pool member {member}", member);
                routes = await _service.GetRoutes(member, cancellationToken);
            }
            catch
            {
                _logger.LogDebug("Failed to obtain routes for pool member {member}. Trying next", member);
                // Charging the bytes to a member whose routes could not be read raises its weight,
                // so the next ranking moves it back. The long sum is cast to int, so a total above
                // int.MaxValue wraps.
                _usageRepository.AddFileSizeToInstance(instance.Id, (int)files.Select(i => i.Length).Sum());
                continue;
            }
            
            var instanceRoute = routes.FirstOrDefault(r => r.Name == routeName);

            if (instanceRoute is null)
            {
                // A member lacking the route is skipped without touching its usage.
                _logger.LogDebug("Instance {instanceId} does not contain route {routeName}. Trying next", member, routeName);
                continue;
            }
            try
            {
                await uploadToInstance(instance, instanceRoute.Id, files, cancellationToken);
                // Usage is recorded only after the upload returned, and the first success ends the
                // pool search.
                _usageRepository.AddFileSizeToInstance(instance.Id, (int)files.Select(i => i.Length).Sum());
                return;
            }
            catch (Exception e)
            {
                // The failed member gets no usage entry; the loop moves on to the next one.
                _logger.LogWarning(e, "Failed to upload files to instance {instanceId}. Trying next", instance.Id);
            }
        }

        // Reached when the pool has no members, or when every member lacked the route or failed.
        _logger.LogWarning("Failed to find route {routeName} for any available members in the pool {poolId}", routeName, pool.Id);
        throw new InvalidOperationException("Cannot find available target route in pool to upload to");
    }

    /// <summary>
    /// Sends files to one route id on the instance and logs the outcome with the instance's name
    /// and endpoint; errors are logged and rethrown.
    /// </summary>
    private async Task uploadToInstance(Instance instance, Guid route, IFileInfo[] files, CancellationToken cancellationToken)
    {
        try
        {
            await _service.UploadToRoute(instance.Id, route, files, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e,
                "Uploading to instance {name} - {endpoint} and route {routeId} failed", instance.Name,
                instance.Endpoint, route);
            throw;
        }

        // The files placeholder receives the sequence of full paths, not a count.
        _logger.LogInformation(
            "Uploaded files {files} to {name} - {endpoint} - {routeId}",
            files.Select(i => i.FullName),
            instance.Name,
            instance.Endpoint,
            route);
    }
}
