/*
 * Throttles queue creation per signed-in user. CreateQueuesForUser asks the queue creator to
 * ensure queues for all pages at most once per user every 300 seconds. The time of each user's
 * last successful run is kept in an in-memory concurrent dictionary keyed by user id. Clear
 * empties that dictionary, so the next call for every user runs again.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util;
using Serilog;

namespace PriraTor.WebApps.Web.Helpers.Apps.Indexing;

/// <summary>
///     Yes, this is *very* terrible. However, it was easier than restructuring the app entirely to make this more clear
///     at a later point. I also didn't want to pollute the (small) amount of structure this module has at the moment.
/// </summary>
public class LegacyQueueCreationFacade
{
    private readonly ConcurrentDictionary<string, DateTime> _cache = new();

    private readonly IQueueCreator _queueCreator;

    private readonly ILogger _logger = Log.ForContext<LegacyQueueCreationFacade>();

    /// <summary>
    /// The minimum gap, in seconds, between two queue creations for the same user.
    /// </summary>
    private readonly int _seconds = 300;


    public LegacyQueueCreationFacade(IQueueCreator queueCreator)
    {
        _queueCreator = queueCreator;
    }

    public void Clear()
    {
        _logger.Debug("Clearing queue creation cache.");
        _cache.Clear();
    }

    private DateTime? GetLastRun(string userId)
    {
        if (_cache.TryGetValue(userId, out var lastRun))
        {
            _logger.Debug($"Last run for user {userId} was {lastRun}.");
            return lastRun;
        }

        _logger.Debug($"No last run found for user {userId}.");
        return null;
    }

    private void SetLastRun(string userId, DateTime dateTime)
    {
        _logger.Debug($"Settings last run for user {userId} to {dateTime}.");
        _cache[userId] = dateTime;
    }

    /// <summary>
    /// Example: with a last run at 10:00:00, a call at 10:04:00 is 240 seconds later, under 300, so
    /// this returns false; from 10:05:00 on it returns true. A user with no entry always runs.
    /// </summary>
    private bool ShouldRun(string userId)
    {
        _logger.Debug($"Determining if we should run queue creation for user {userId}.");
        var lastRun = GetLastRun(userId);
        if (lastRun.HasValue)
        {
            var timeDelta = DateTime.Now - lastRun.Value;
            if (timeDelta.TotalSeconds < _seconds)
            {
                _logger.Debug($"Last run was {timeDelta.TotalSeconds} seconds ago, so don't run.");
                return false;
            }
        }

        _logger.Debug("Last run value doesn't exist or has expired, so time to run.");
        return true;
    }

    public async Task CreateQueuesForUser(IPrincipal user)
    {
        // Unauthenticated users are ignored. The run time is recorded only after the queue creator
        // completes, so if it throws nothing is stored and the next call tries again.
        if (user.Identity.IsAuthenticated)
        {
            var userId = IdentityHelper.GetUserId(user);
            if (ShouldRun(userId))
            {
                _logger.Debug($"Attempting to create queues for user {IdentityHelper.GetUserId(user)}");
                await _queueCreator.EnsureQueuesCreatedForAllPages(user, CancellationToken.None);
                SetLastRun(userId, DateTime.Now);
            }
        }
    }
}
