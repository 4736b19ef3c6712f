/*
 * Hands out SQLite token repositories and, on the way, prunes old token log entries at most once
 * per configured interval. Create obtains a repository from the wrapped factory, checks the time
 * since the last cleanup and, if due, deletes old entries before returning it. The last-cleanup
 * time is the only state kept between calls.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using Microsoft.Extensions.Logging;
  using System;
  using System.Threading;
  using PriraTor.Integrations.TokenServices;
  using PriraTor.Integrations.TokenServices.Persistence;
  using PriraTor.Integrations.TokenServices.Persistence.Sqlite;

  internal class ConnectorTokenRepositoryCleanup : ITokenRepositoryFactory
  {

    private readonly ILogger _logger;
    private readonly SqliteTokenRepositoryFactory _factory;
    private readonly ConnectorTokenRepositoryCleanupOptions _options;

    /// <summary>
    /// Null until the first cleanup, so the first Create always triggers one.
    /// </summary>
    private DateTimeOffset? _lastCleanup;

    public ConnectorTokenRepositoryCleanup(ILogger logger, SqliteTokenRepositoryFactory factory, ConnectorTokenRepositoryCleanupOptions options)
    {
      _logger = logger;
      _factory = factory;
      _options = options;
    }

    public ITokenRepository Create()
    {
      var repo = _factory.Create();

      if (CleanupRequired)
      {
        RunCleanup(repo);
      }

      return repo;
    }

    private void RunCleanup(ITokenRepository repository)
    {
      try
      {
        // The cutoff is relative to now; with a 30-day retention, entries older than 30 days
        // before this call are deleted.
        var before_date = DateTimeOffset.Now - _options.LogRetentionPeriod;
        _logger.LogInformation("Deleting token log entries before date '{BeforeDate}'", before_date);
        // Runs synchronously, so Create blocks until deletion finishes; a failure is logged and
        // the repository is still returned.
        repository.DeleteTokenLogsBeforeDateAsync(before_date, CancellationToken.None).GetAwaiter().GetResult();
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, "Cleanup token repository failed");
      }
      finally
      {
        // Set in finally, so a failed cleanup also waits a full interval before being tried again.
        _lastCleanup = DateTimeOffset.UtcNow;
      }
    }

    private bool CleanupRequired
    {
      get
      {
        if (_lastCleanup == null)
        {
          return true;
        }

        // DateTimeOffset subtraction compares instants, so mixing Now with the UtcNow stored above
        // gives the true elapsed time. With a one-hour interval, a cleanup at 10:00 is skipped at
        // 10:30 and repeated after 11:00.
        return (DateTimeOffset.Now - _lastCleanup) > _options.CleanupInterval;
      }
    }

  }


}
