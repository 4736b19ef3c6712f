/*
 * Keeps item claims alive through heartbeats and releases abandoned ones. Heartbeat records a
 * per-item expiry and the claiming user in a dictionary shared by all instances. Clean runs a
 * sweep that loads claimed items from the read model and sends a release command through the
 * mediator for claims that are untracked and stale, or tracked but expired.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.Indexing.Services;

public class ClaimKeepAlive
{
    /// <summary>
    /// Used when no ttl is passed. For example, a heartbeat at 12:00:00 then expires at 12:00:30.
    /// </summary>
    private static readonly TimeSpan DefaultTtl = TimeSpan.FromSeconds(30);

    private readonly IndexingReadContext _readContext;
    private readonly IMediator _mediator;
    private readonly TimeSpan _ttl;

    // One set of tracked claims for the app: the host makes a keep-alive per dependency (each request handler's
    // heartbeats, the scheduled sweep), each with its own read context and mediator.
    private static readonly IDictionary<Guid, (DateTimeOffset expiry, string username)> _claims =
        new ConcurrentDictionary<Guid, (DateTimeOffset expiry, string username)>();
    
    private readonly ILogger _logger = Log.ForContext<ClaimKeepAlive>();


    public ClaimKeepAlive(IndexingReadContext readContext, IMediator mediator, TimeSpan? ttl = null)
    {
        _readContext = readContext;
        _mediator = mediator;
        _ttl = ttl ?? DefaultTtl;
    }

    public async Task Clean(CancellationToken cancellationToken)
    {
        await sweep(cancellationToken);
    }

    public Task Heartbeat(Guid itemId, string username)
    {
        lock (_claims)
        {
            _logger.Debug("Item {itemId} heartbeat received. Updating with new tracking details", itemId);
            // A later heartbeat for the same item replaces its entry, which pushes the expiry
            // forward.
            _claims[itemId] = (DateTimeOffset.UtcNow + _ttl, username);
        }

        return Task.CompletedTask;
    }

    private async Task sweep(CancellationToken cancellationToken)
    {
        // Only enqueued or indexed items that carry a claim are considered. The query is
        // read-only, so the context does not track the loaded entities.
        var claims = await _readContext.Items
            .AsNoTracking()
            .Include(dto => dto.Claimed)
            .Where(item => (item.Status == Status.Enqueued || item.Status == Status.Indexed) &&
                           item.Claimed != null)
            .ToListAsync(cancellationToken);

        foreach (var item in claims)
        {
            // An untracked claim older than 30 seconds is released. A failed release is logged,
            // and a later sweep picks the claim up again. A newer untracked claim falls through
            // and is skipped by the check below.
            if (!_claims.ContainsKey(item.Id) && item.Claimed.Timestamp < DateTimeOffset.UtcNow - TimeSpan.FromSeconds(30))
            {
                _logger.Debug("Claim is not currently tracked. Releasing");
                try
                {
                    await _mediator.Send(new ReleaseClaimCommand(item.Id), cancellationToken);
                    continue;
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Failed to release claim on {itemId}. Continuing, and will be attempted at a later time", item.Id);
                    continue;
                }
            }

            if (!_claims.TryGetValue(item.Id, out var tracked))
            {
                continue;
            }

            // Another user now holds the claim, so only the tracking entry is dropped and nothing
            // is released.
            if (tracked.username != item.Claimed.UserId)
            {
                _logger.Debug("Tracked claim does not match the claim user. Clearing tracked claim");
                _claims.Remove(item.Id);
                continue;
            }

            if (tracked.expiry < DateTimeOffset.UtcNow)
            {
                _logger.Information("Tracked item has expired. Releasing, and clearing tracked claim");
                try
                {
                    await _mediator.Send(new ReleaseClaimCommand(item.Id), cancellationToken);
                }
                catch (Exception e)
                {
                    _logger.Error(e,"Failed to release claim on {itemId}. Untracking optimistically", item.Id);
                }
                // The entry is removed even when the release failed.
                _claims.Remove(item.Id);
            }
            else
            {
                _logger.Debug("Claim still active. No action ");
            }
        }
    }
}
