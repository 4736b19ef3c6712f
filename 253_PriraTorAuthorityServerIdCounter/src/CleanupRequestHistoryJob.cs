/*
 * Quartz job that trims request history for each ID counter. It lists every counter and asks the
 * repository, one counter at a time, to delete history older than a fixed 15-day window. Errors
 * are logged rather than rethrown, and the run time is always logged at debug level.
 */
using PriraTor.AuthorityServer.IdCounters.Database;
using Microsoft.Extensions.Logging;
using Quartz;
using System.Diagnostics;

namespace PriraTor.AuthorityServer.IdCounters;

internal class CleanupRequestHistoryJob
(
    ILogger<CleanupRequestHistoryJob> logger,
    ICountersRepository counters_repository
) : IJob
{
    private readonly ILogger _logger = logger;
    private readonly ICountersRepository _countersRepository = counters_repository;
    private readonly TimeSpan _retentionPeriod = TimeSpan.FromDays(15);

    public async Task Execute(IJobExecutionContext context)
    {
        var sw = Stopwatch.StartNew();

        try
        {
            // Cutoff is in local time, e.g. a run at 10:00 on day 20 removes entries before 10:00
            // on day 5; it converts implicitly to DateTimeOffset when passed on.
            var delete_before = DateTime.Now - _retentionPeriod;

            var counters = _countersRepository.GetAllIDCounters();
            foreach (var counter in counters)
            {
                // Awaited in sequence; each call has its own catch, so one counter's failure does
                // not stop the others.
                await TryCleanRequestHistory(counter, delete_before);
            }
        }
        catch (Exception ex)
        {
            // Reached when listing the counters fails, which ends the run before any deletion.
            _logger.LogError(ex, ex.ToString());
        }
        finally
        {
            sw.Stop();
            _logger.LogDebug("Cleanup ID Counters request history completed in {ElapsedTime}ms", sw.ElapsedMilliseconds);
        }
    }

    private async Task TryCleanRequestHistory(Contracts.Models.IDCounter counter, DateTimeOffset before_date)
    {
        try
        {
            await _countersRepository.DeleteRequestHistoryBeforeDate(
                counter.CounterName,
                before_date);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }
}
