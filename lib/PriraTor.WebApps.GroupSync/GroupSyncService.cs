// Written for the build: the group sync service that 016's group handlers take and 089's GeneralModule
// registers as a single instance; the PriraTor.WebApps.GroupSync namespace was not shipped. It runs the
// authentication service's group sync (IAuthenticationService.SyncGroups) one run at a time, keeps the
// last run's status and can cancel the run in progress. Members are those the callers use.
using PriraTor.WebApps.Authentication;
using Serilog;

namespace PriraTor.WebApps.GroupSync;

/// <summary>
/// Whether a sync is running, and a line telling how the current or last one went.
/// </summary>
public class GroupSyncStatus
{
    public bool Running { get; init; }

    public string Status { get; init; }
}

/// <summary>
/// Runs the authentication service's group sync and reports on it.
/// </summary>
public class GroupSyncService
{
    private readonly IAuthenticationService _authenticationService;
    private readonly ILogger _logger = Log.ForContext<GroupSyncService>();
    private readonly object _lock = new();
    private CancellationTokenSource _cancellation;
    private Task _running = Task.CompletedTask;
    private string _status = "Not run";

    public GroupSyncService(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    /// <summary>Whether the authentication service can sync groups at all.</summary>
    public bool CanSync => _authenticationService.CanSyncGroups;

    public GroupSyncStatus GetStatus()
    {
        lock (_lock)
        {
            return new GroupSyncStatus { Running = _cancellation != null, Status = _status };
        }
    }

    /// <summary>
    /// Runs a sync to its end; while one is running, a second call waits for that one instead of
    /// starting another.
    /// </summary>
    public Task RunSync()
    {
        CancellationTokenSource cancellation;
        lock (_lock)
        {
            if (_cancellation != null)
            {
                return _running;
            }

            cancellation = _cancellation = new CancellationTokenSource();
            _status = "Running";
            _running = run(cancellation);
            return _running;
        }
    }

    /// <summary>Cancels the sync in progress, and waits for it to stop.</summary>
    public async Task CancelSync()
    {
        Task running;
        lock (_lock)
        {
            if (_cancellation == null)
            {
                return;
            }

            _cancellation.Cancel();
            running = _running;
        }

        await running;
    }

    private async Task run(CancellationTokenSource cancellation)
    {
        string status;
        try
        {
            await Task.Yield();
            await _authenticationService.SyncGroups(cancellation.Token);
            status = $"Completed {DateTimeOffset.Now:u}";
        }
        catch (OperationCanceledException)
        {
            status = $"Cancelled {DateTimeOffset.Now:u}";
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Group sync failed");
            status = $"Failed {DateTimeOffset.Now:u}: {ex.Message}";
        }

        lock (_lock)
        {
            _status = status;
            _cancellation = null;
        }

        cancellation.Dispose();
    }
}
